namespace DLC
{
	public interface IAssetBundlePacksSizeProvider
	{
		int GetSize(string packId);
	}
}
