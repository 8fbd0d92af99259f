// Stand-in for AJavaTools.Properties (vendor's Android Java bridge tools): the build flavour, neither Amazon nor T Store.
namespace AJavaTools
{
	public static class Properties
	{
		public static bool IsBuildAmazon()
		{
			return false;
		}

		public static bool IsBuildTStore()
		{
			return false;
		}
	}
}
