/*
 * Maps the edge endpoint from Env.ids to a fixed URL through a static table filled once by the
 * static constructor.
 */
using System;
using System.Collections.Generic;
using zenmetor.Gluon;
namespace Zenmetor.ContractKiller3
{
	public static class ZenmetorOnConfig
	{
		private static Dictionary<Endpoint, string> Urls;
		static ZenmetorOnConfig(){
			Urls = new Dictionary<Endpoint, string>{
            	{Endpoint.LOCAL, "http://edge-test.example:8015/edgeServer" },
            	{Endpoint.PROD, "http://edge-prod.example:8015/edgeServer"}
			};
		}
		public static String GetEdgeDistributorUrl()
		{
			// This value comes from the server's environment config in
			// Env.ProcessEnvironmentConfig, not from props.endPoint; an endpoint with no table
			// entry throws KeyNotFoundException.
			Endpoint endpoint = Env.ids.zenmetorOnEndPoint;
			GlucnDebug.LogError ("[GluonConfig.GetEdgeDistributorUrl][endPoint] "+endpoint+" [Url] "+Urls[endpoint]);
			return Urls[endpoint];
		}
  }
}
