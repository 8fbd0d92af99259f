public class ProgressData_Pack : ProgressData
{
	public readonly float progress;
	public readonly string packId;

	public ProgressData_Pack(int order, float progress, string packId) : base(order)
	{
		this.progress = progress;
		this.packId = packId;
	}
}
