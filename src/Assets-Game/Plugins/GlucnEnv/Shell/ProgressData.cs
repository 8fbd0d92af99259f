public abstract class ProgressData
{
	public readonly int order;

	protected ProgressData(int order)
	{
		this.order = order;
	}
}
