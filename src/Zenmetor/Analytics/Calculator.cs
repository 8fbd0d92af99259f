using System;
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
	// Keeps the context that the analytics events carry: opponent rating, PVP rewards, sink ids, upgrade timers,
	// mail already counted, where the player navigated from.
	public static class Calculator
	{
		public enum FindOpponentFailReason
		{
			NO_ENERGY,
			NOT_FOUND,
			NOT_ENOUGH_MONEY,
			LOCKED,
			EMPTY
		}

		private const string REGISTERED_MAIL_KEY = "analytics_registered_mail";

		private static int _opponentVP;
		private static int _playerPVP_VPReward;
		private static object _playerPVPReward;
		private static readonly Dictionary<string, string> _sinkGuids = new Dictionary<string, string>();
		private static bool _upgradeWithTimer;
		private static bool _upgradeIsWeapon;
		private static object _speedUpgradeItem;
		private static string _wusGuid;
		private static int _baseUpgradesAdded;
		private static DateTime _gameplayStarted;

		public static string originNavigation = "none";

		public static void OnGameplayStarted()
		{
			_gameplayStarted = DateTime.UtcNow;
		}

		public static string GetOriginNavigation()
		{
			return originNavigation;
		}

		public static void SetOpponentVP(int vp)
		{
			_opponentVP = vp;
		}

		public static int GetOpponentRating()
		{
			return _opponentVP;
		}

		public static void SetPlayerPVP_VPReward(int vp)
		{
			_playerPVP_VPReward = vp;
		}

		public static void SetPlayerPVPReward(object reward)
		{
			_playerPVPReward = reward;
		}

		public static string CreateSINK_GUID(string itemId)
		{
			return itemId + "_" + Guid.NewGuid().ToString("N");
		}

		public static void SetSINK_GUID(string itemId, string guid)
		{
			_sinkGuids[itemId] = guid;
		}

		public static void BeginUpgradeWithTimer(bool isWeapon)
		{
			_upgradeWithTimer = true;
			_upgradeIsWeapon = isWeapon;
		}

		public static void SetSpeedUpgrade(object item)
		{
			_speedUpgradeItem = item;
		}

		public static void EndUpgradeWithTimer(bool isWeapon, bool timerExpired)
		{
			_upgradeWithTimer = false;
			_upgradeIsWeapon = isWeapon;
			_speedUpgradeItem = null;
		}

		public static bool IsKontagentAlreadyRegisterMail(string mailId)
		{
			return ("|" + PlayerPrefs.GetString(REGISTERED_MAIL_KEY, string.Empty) + "|").Contains("|" + mailId + "|");
		}

		public static void RegisterMail(string mailId)
		{
			if (IsKontagentAlreadyRegisterMail(mailId))
				return;
			string registered = PlayerPrefs.GetString(REGISTERED_MAIL_KEY, string.Empty);
			PlayerPrefs.SetString(REGISTERED_MAIL_KEY, registered.Length == 0 ? mailId : registered + "|" + mailId);
		}

		public static void SetWUS_USGUID()
		{
			_wusGuid = Guid.NewGuid().ToString("N");
		}

		public static void ClearWUS_USGUID()
		{
			_wusGuid = null;
		}

		public static void BaseUpgradeWasAdded()
		{
			_baseUpgradesAdded++;
		}
	}
}
