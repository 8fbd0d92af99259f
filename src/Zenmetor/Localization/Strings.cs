// The maker's string table: Resources/Localization/<Locale> (a JSON object id -> text) when present,
// otherwise the id itself is the text.
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.JSON;

namespace Zenmetor.Localization
{
	public static class Strings
	{
		public const string LID_ABOUT_TITLE = "LID_ABOUT_TITLE";
		public const string LID_CANNOT_FIND_OPPONENT_MESSAGE = "LID_CANNOT_FIND_OPPONENT_MESSAGE";
		public const string LID_CANNOT_FIND_OPPONENT_TITLE = "LID_CANNOT_FIND_OPPONENT_TITLE";
		public const string LID_CN_ERROR_TITLE = "LID_CN_ERROR_TITLE";
		public const string LID_CREDITS_MESSAGE = "LID_CREDITS_MESSAGE";
		public const string LID_CREDITS_TITLE = "LID_CREDITS_TITLE";
		public const string LID_LEADER_BOARD_SCREEN_TITLE = "LID_LEADER_BOARD_SCREEN_TITLE";
		public const string LID_LOCK_EXPIRED_MESSAGE = "LID_LOCK_EXPIRED_MESSAGE";
		public const string LID_LOCK_EXPIRED_TITLE = "LID_LOCK_EXPIRED_TITLE";
		public const string LID_LONG_RANGE_ASSAULT = "LID_LONG_RANGE_ASSAULT";
		public const string LID_PVP_LANDING_SCREEN_TITLE = "LID_PVP_LANDING_SCREEN_TITLE";
		public const string LID_PVP_MATCHUP_SCREEN_TITLE = "LID_PVP_MATCHUP_SCREEN_TITLE";
		public const string LID_SECRET_TITLE = "LID_SECRET_TITLE";
		public const string LID_SETTINGS_SCREEN_TITLE = "LID_SETTINGS_SCREEN_TITLE";
		public const string LID_SHORT_RANGE_ASSAULT = "LID_SHORT_RANGE_ASSAULT";
		public const string LID_STORE_CATEGORIES_SCREEN_TITLE = "LID_STORE_CATEGORIES_SCREEN_TITLE";
		public const string power_coeff_for_hard_pvp = "power_coeff_for_hard_pvp";

		static string locale = "en";
		static Dictionary<string, string> table;

		public static string Locale
		{
			get { return locale; }
			set
			{
				locale = value;
				table = null;
			}
		}

		public static string GetString(string id)
		{
			if (id == null)
			{
				return null;
			}
			if (table == null)
			{
				var asset = Resources.Load<TextAsset>("Localization/" + locale);
				table = asset != null ? JSONCodec.Decode<Dictionary<string, string>>(asset.text) : new Dictionary<string, string>();
			}
			string text;
			return table.TryGetValue(id, out text) ? text : id;
		}

		public static string GetStringFormat(string id, params object[] args)
		{
			return string.Format(GetString(id), args);
		}

		public static string GetParticularString(string context, string id, params object[] args)
		{
			return args.Length == 0 ? GetString(id) : GetStringFormat(id, args);
		}

		public static string GetParticularStringFormat(string context, string id, params object[] args)
		{
			return GetStringFormat(id, args);
		}
	}
}
