using System;

namespace Zenmetor.DynamicContentPipeline
{
	// Resolves the player's A/B test variant through the game's Gluon server.
	public class GluonABTestingResolver
	{
		public readonly string cgsCode;
		public readonly int timeout;

		public GluonABTestingResolver(string cgsCode, int timeout)
		{
			this.cgsCode = cgsCode;
			this.timeout = timeout;
		}

		// The Gluon SDK of this build offers no A/B testing call, so a resolution can only fail.
		public void Resolve(Action<DynamicContent.Resolution> onResolved, Action<Exception> onFail)
		{
			onFail(new NotSupportedException("A/B testing resolution through Gluon is not available (cgs " + cgsCode + ")"));
		}
	}
}
