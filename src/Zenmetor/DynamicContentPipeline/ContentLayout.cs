namespace Zenmetor.DynamicContentPipeline
{
	// The layout of the content server: the platform's folder name in content urls.
	public static class ContentLayout
	{
		public static string platformDirectory
		{
			get { return "Android"; }
		}
	}
}
