// Stand-in for AGlucnTools.IAP (vendor's Android Java bridge tools): the carrier billing SDK; every purchase is answered not paid (cancelled), unless a test asked for a paid answer.
using System;
using UnityEngine;

public static partial class AGlucnTools
{
	public static class IAP
	{
		public static event Action<string, bool> onPurchaseAnswered;

		static bool testPaidNext;

		public static void TestAnswerNextPurchasePaid()
		{
			testPaidNext = true;
		}

		public static bool GetIsSdkSoundEnabled()
		{
			return true;
		}

		public static void BuyProduct(string productId)
		{
			bool paid = testPaidNext;
			testPaidNext = false;
			Debug.Log("[AGlucnTools.IAP] " + productId + (paid ? ": paid (test)" : ": cancelled"));
			if (onPurchaseAnswered != null)
			{
				onPurchaseAnswered(productId, paid);
			}
		}

		public static void SdkExitGame()
		{
			Application.Quit();
		}

		public static void SdkViewMoreGame()
		{
			Debug.Log("[AGlucnTools.IAP] more games: no store here");
		}
	}
}
