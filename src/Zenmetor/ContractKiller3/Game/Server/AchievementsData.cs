/*
 * Stores per-achievement progress for the saved game state. AchievementsData keeps a list of
 * AchievementProgress objects and looks them up by achievement type. On first use it creates one
 * through AchievementProgress.Create, which picks a subclass from the achievement's property kind.
 * Each subclass reads the string passed to Update in its own way: countable progress adds parsed
 * integers, integer progress overwrites a value, and string progress collects distinct entries in
 * a separator-joined string. GetPercentage measures that stored progress against a target that is
 * also passed as a string.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Game.Server
{
    [Serializable]
    public class AchievementProgress
    {
        /// <summary>
        /// Achievement type this progress belongs to. Create sets it after construction, and
        /// AchievementsData matches on it when looking entries up.
        /// </summary>
        public AchievementRef.Type  _type;
        private class Logger: LoggerSingleton<Logger>
		{
			public Logger()
			{
				SetLoggerName("Achievements.AchievementProgress");
			}
		}

        public AchievementRef.Type Type()
        {
            return _type;
        }

        /// <summary>
        /// Maps the achievement's property kind to a subclass. For any kind other than Countable,
        /// Integer or String it returns null and sets no type.
        /// </summary>
        public static AchievementProgress Create(AchievementRef.Type achievementType)
        {
            var prop = AchievementRef.GetAchievementPropByType(achievementType);
            AchievementProgress progress = null;
            switch (prop)
            {
                case AchievementRef.Prop.Countable:
                    progress = new AchievementProgress_Countable();
                    break;
                case AchievementRef.Prop.Integer:
                    progress = new AchievementProgress_Integer();
                    break;
                case AchievementRef.Prop.String:
                    progress = new AchievementProgress_String();
                    break;
                default:
                    break;
            }
            if (progress != null)
            {
                progress._type = achievementType;
            }
            return progress;
        }

        /// <summary>
        /// The base version ignores the data; each subclass overrides it with its own
        /// interpretation.
        /// </summary>
        public virtual void Update(string data)
        {
        }

        
        /// <summary>
        /// The base version returns 0. Subclasses parse achievementParameter as a target and report
        /// progress against it as a percentage.
        /// </summary>
        public virtual float GetPercentage(string achievementParameter)
        {
            return 0.0f;
        }

    	
    }
    [Serializable]
    public class AchievementProgress_Countable : AchievementProgress
    {
        /// <summary>
        /// Running total of every value passed to Update.
        /// </summary>
        public int _count;
        private class Logger: LoggerSingleton<Logger>
		{
			public Logger()
			{
				SetLoggerName("Achievements.AchievementProgress_Countable");
			}
		}

        public override void Update(string data)
        {
            // Data that parses to zero or more is also forwarded to
            // GlucnAchievementsManager.Accumulate. A negative value skips that call but is still
            // added to _count below. Data that is not numeric makes int.Parse throw.
            if (!String.IsNullOrEmpty(data) && (int.Parse(data) >= 0) )
            {
                GlucnAchievementsManager.Accumulate(GlucnAchievementsManager.ParseType(Type()), int.Parse(data));
            }

            if (!String.IsNullOrEmpty(data))
            {
                _count += int.Parse(data);
            }
        }

        /// <summary>
        /// achievementParameter is the target count. For example, _count 3 against "12" gives 100 *
        /// 3 / 12 = 25. The result is not capped, so counts past the target give more than 100.
        /// </summary>
        public override float GetPercentage(string achievementParameter)
        {
            int count = int.Parse(achievementParameter);
            return 100.0f * _count / count;
        }
    }
    [Serializable]
    public class AchievementProgress_Integer : AchievementProgress
    {
        public int _value;
        private class Logger: LoggerSingleton<Logger>
		{
			public Logger()
			{
				SetLoggerName("Achievements.AchievementProgress_Integer");
			}
		}

        public override void Update(string data)
		{
			// Each update replaces the stored value rather than adding to it.
			_value = int.Parse(data);
		}
    	
		public override float GetPercentage(string achievementParameter)
        {
            int value = int.Parse(achievementParameter);
            // For example, _value 5 against "20" gives 100 * 5 / 20 = 25.
            return 100.0f * _value / value;
        }
    }
    [Serializable]
    public class AchievementProgress_String : AchievementProgress
    {
        /// <summary>
        /// Backing store for _strings, which holds every recorded entry joined with SEPARATOR.
        /// </summary>
        private string _cachedStrings = null;
        /// <summary>
        /// Split form of _strings. GetElements rebuilds it whenever _cacheValid is false.
        /// </summary>
        private List<string> _cachedElements = null;
        private bool _cacheValid = false;
        const string SEPARATOR = ", ";
		
        /// <summary>
        /// Never returns null: reading it replaces a null backing value with an empty string.
        /// </summary>
        public string _strings 
        {
            get
            {
                if (_cachedStrings == null)
                {
                    _cachedStrings = string.Empty;
                }
                return _cachedStrings;
            }
            set
            {
                _cachedStrings = value;
            }
        }	
		
		private class Logger: LoggerSingleton<Logger>
		{
			public Logger()
			{
				SetLoggerName("Achievements.AchievementProgress_String");
			}
		}

        public override void Update(string data)
        {
			Debug.LogError("AchievementProgress_String  Update() called!");
            // The first entry is stored as it is. Later entries are appended only if they are not
            // already present, so duplicates are ignored. Every change clears _cacheValid so that
            // the next lookup splits the string again.
            if (String.IsNullOrEmpty(_strings))
            {
                _strings = data;
                _cacheValid = false;
            }
            else if (!ElementExist(data))
            {
                _strings = _strings + SEPARATOR + data;
                _cacheValid = false;
            }
        }

        /// <summary>
        /// All or nothing: returns 100 if the parameter is one of the recorded entries, otherwise
        /// 0.
        /// </summary>
        public override float GetPercentage(string achievementParameter)
        {
            return ElementExist(achievementParameter)? 100.0f: 0.0f;
        }
        private bool ElementExist(string element)
        {
            return GetElements().Contains(element);
        }

        /// <summary>
        /// Splits lazily and reuses the list until the next change. For example, "a, b" becomes
        /// ["a", "b"].
        /// </summary>
        private List<string> GetElements()
        {
            if (!_cacheValid)
            {
                string[] elementsArray = _strings.Split(new string[] { SEPARATOR }, StringSplitOptions.None);	
                _cachedElements = new List<string>(elementsArray);
                _cacheValid = true;
            }
            return _cachedElements;
        }
    }

    [Serializable]
    public class AchievementsData 
    {
        [SerializeField]
        List<AchievementProgress> _achievements = new List<AchievementProgress>();

        /// <summary>
        /// Returns the first entry whose type matches, or null if there is none.
        /// </summary>
        public AchievementProgress GetProgress(AchievementRef.Type achievementType)
        {
            return _achievements.Find((AchievementProgress p) => p.Type() == achievementType);
        }

        /// <summary>
        /// A newly created entry is added to the list, so later calls for the same type find it
        /// instead of creating another.
        /// </summary>
        public AchievementProgress GetOrCreateProgress(AchievementRef.Type achievementType)
        {
            var result = GetProgress(achievementType);
            if (result == null)
            {
                result = AchievementProgress.Create(achievementType);
                _achievements.Add(result);
            }
            return result;
        }

        /// <summary>
        /// Drops all progress; the next GetOrCreateProgress call starts each type from scratch.
        /// </summary>
        public void ResetAll()
        {
            _achievements.Clear();
        }
    }
}
