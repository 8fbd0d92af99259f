namespace DLC
{
	public interface IAssetBundlePackData
	{
		string id { get; }
		string url { get; }
		int size { get; }
	}
}
