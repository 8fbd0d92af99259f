namespace Zenmetor.DynamicContentPipeline
{
	// Handed to the obsolete/deprecated-binary handlers: lets them stop the running content update.
	public class ForcedUpdateResolver
	{
		public void StopPipeline()
		{
			DynamicContent.Stop();
		}
	}
}
