/*
 * Parses a pack's flags string into key/value pairs once the shared reference is cached, then
 * answers whether the pack carries the localization flag and which locales that flag lists.
 * CacheReference must run before IsLocalization or ContainsLocale, because the dictionary stays
 * empty until then.
 */
using System;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
    public class PackRef : EntityRef
    {
        private const string PAIRS_SEPARATOR = ";";
        private const string PAIR_SEPARATOR = "=";
        private const string LOCALIZATION_FLAG = "loc";

        private const string LOCALE_SEPARATOR = ",";

        public int size;
        public string flags;
        private Dictionary<string, string> _flags = new Dictionary<string, string>();

        public override void CacheReference(IReference iReference)
        {
            base.CacheReference(iReference);
            // A null flags string leaves the dictionary empty, so both queries return false.
            if (flags != null)
            {
                ParseFlags();
            }
        }

        public bool IsLocalization()
        {
            return _flags.ContainsKey(LOCALIZATION_FLAG);
        }

        public bool ContainsLocale( string locale )
        {
            if(IsLocalization())
            {
                // The flag value is a comma list. For example, "en,de" makes ContainsLocale("de")
                // true, and the match is exact and case-sensitive.
                string[] locales = _flags[LOCALIZATION_FLAG].Split(new string[] { LOCALE_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
                foreach(string l in locales )
                {
                    if (l == locale)
                        return true;
                }
            }
            return false;
        }

        private void ParseFlags()
        {
            string[] pairs = flags.Split( new string[]{ PAIRS_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
            foreach( string pair in pairs )
            {
                ParsePair(pair);
            }
        }

        private void ParsePair( string pair )
        {
            // Split drops empty pieces, so "loc=en=x" keeps only loc as en, and "loc=" has no
            // value and is skipped. A repeated key keeps its last value.
            string [] propertyValue = pair.Split( new string[]{ PAIR_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
            if (propertyValue.Length > 1)
                _flags[propertyValue[0]] = propertyValue[1];
        }
    }
}
