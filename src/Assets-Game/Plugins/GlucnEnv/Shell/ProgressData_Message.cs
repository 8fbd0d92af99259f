public class ProgressData_Message : ProgressData
{
	public readonly string text;

	public ProgressData_Message(int order, string text) : base(order)
	{
		this.text = text;
	}
}
