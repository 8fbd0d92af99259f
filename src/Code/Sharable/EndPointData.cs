/*
 * Maps each Endpoint value to the base URL its configs are fetched from. The map is built lazily
 * on the first GetConfigsUrl call and then cached for the rest of the process. In debug builds,
 * InitURLS checks for flag files or directories named .PROD2, .TEST and .TEST3, in that order, and
 * the first one found remaps some endpoints to the URL of another. Release builds skip every flag
 * check.
 */
using System;
using System.IO;
using AJavaTools;
using System.Collections.Generic;
using zenmetor.Gluon;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{

	public static class EndPointData
	{
		#region Private members

		private static Dictionary<Endpoint, string> URLS = null;

		/// <summary>
		/// The path is built by cutting the package's Android files segment out of the external
		/// files path. For example,
		/// "/storage/emulated/0/Android/data/com.zenmetor.contractkiller3/files" becomes
		/// "/storage/emulated/0/", and adding the suffix gives "/storage/emulated/0/.PROD2". The
		/// property hits the file system on every read, but InitURLS reads it only once per
		/// process.
		/// </summary>
		private static bool SwitchToProd2
		{
			get {
				if(Debug.isDebugBuild) {
					string flagFilePath = AJavaTools.GameInfo.GetExternalFilesPath().Replace("Android/data/com.zenmetor.contractkiller3/files",string.Empty);
					flagFilePath = flagFilePath + ".PROD2";
					bool switchFlag = System.IO.File.Exists(flagFilePath) || Directory.Exists(flagFilePath);
					ADebug.Log("DDD: switchFlag to PROD2 = " + switchFlag.ToString());
					return switchFlag;
				} else { return false; }
			}
		}

		private static bool SwitchToTest
		{
			get {
				if(Debug.isDebugBuild) {
					string flagFilePath = AJavaTools.GameInfo.GetExternalFilesPath().Replace("Android/data/com.zenmetor.contractkiller3/files",string.Empty);
					flagFilePath = flagFilePath + ".TEST";
					bool switchFlag = System.IO.File.Exists(flagFilePath) || Directory.Exists(flagFilePath);
					ADebug.Log("DDD: switchFlag to TEST = " + switchFlag.ToString());
					return switchFlag;
				} else { return false; }
			}
		}

		private static bool SwitchToTest3
		{
			get {
				if(Debug.isDebugBuild) {
					string flagFilePath = AJavaTools.GameInfo.GetExternalFilesPath().Replace("Android/data/com.zenmetor.contractkiller3/files",string.Empty);
					flagFilePath = flagFilePath + ".TEST3";
					bool switchFlag = System.IO.File.Exists(flagFilePath) || Directory.Exists(flagFilePath);
					ADebug.Log("DDD: switchFlag to TEST3 = " + switchFlag.ToString());
					return switchFlag;
				} else { return false; }
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// If props.endPoint has no entry in URLS, both the log line and the return statement use
		/// the indexer, which throws KeyNotFoundException.
		/// </summary>
		public static string GetConfigsUrl(GameProperties props)
		{
			// init URLS if this is not done up to now

			if( URLS == null ) {
				InitURLS();
			}

			GlucnDebug.LogError("[EndPointData.GetConfigsUrl][endPoint] " + props.endPoint + " [Url] " + URLS[props.endPoint]);
			return URLS [props.endPoint];
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Only LOCAL and PROD get a URL directly. Any other key exists only if one of the debug
		/// switches below adds it.
		/// </summary>
		private static void InitURLS()
		{
			URLS = new Dictionary<Endpoint, string> {
				{Endpoint.LOCAL, "http://configs.example/china_android/stage/CK3/5.0.0"},
				{Endpoint.PROD,"http://configs.example/china_android/live/CK3/5.0.0"}
			};

			// Check if a debug flag file redirects one endpoint to another

			if(SwitchToProd2) {
				// The Remove calls run before Add because Dictionary.Add throws on a duplicate
				// key.
				URLS.Remove(Endpoint.TEST);
				URLS.Remove(Endpoint.TEST3);
				string prod2Url = string.Empty;
				URLS.TryGetValue(Endpoint.PROD2, out prod2Url);
				URLS.Add(Endpoint.TEST,prod2Url);
				URLS.Add(Endpoint.TEST3,prod2Url);
			} else if(SwitchToTest) {
				URLS.Remove(Endpoint.PROD2);
				string testUrl = string.Empty;
				URLS.TryGetValue(Endpoint.TEST, out testUrl);
				URLS.Add(Endpoint.PROD2,testUrl);
			} else if(SwitchToTest3) {
				URLS.Remove(Endpoint.PROD2);
				string test3Url = string.Empty;
				URLS.TryGetValue(Endpoint.TEST3, out test3Url);
				URLS.Add(Endpoint.PROD2,test3Url);
			}

			// These lookups use TryGetValue, so logging an endpoint that has no entry does not
			// throw.
			string url_PROD2 = string.Empty;
			URLS.TryGetValue(Endpoint.PROD2, out url_PROD2);
			ADebug.Log("DDD: EndPoint for Prod2 = " + url_PROD2);

			string url_TEST = string.Empty;
			URLS.TryGetValue(Endpoint.TEST, out url_TEST);
			ADebug.Log("DDD: EndPoint for Test = " + url_TEST);

			string url_TEST3 = string.Empty;
			URLS.TryGetValue(Endpoint.TEST3, out url_TEST3);
			ADebug.Log("DDD: EndPoint for Test3 = " + url_TEST3);
		}

		#endregion
	}
}
