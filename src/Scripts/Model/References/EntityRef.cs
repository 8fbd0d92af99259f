/*
 * Base for the reference records: each carries an id and a refClass string, sorts by id, and reads
 * per-id overrides through the IReference given to CacheReference.
 */
using System;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
    public class EntityRef : IComparable
    {
        public string id;
        public string refClass;
        public IReference reference;

        /// <summary>
        /// Non-EntityRef arguments compare as equal. Otherwise the order is the culture-aware
        /// comparison of the ids, and id must be non-null.
        /// </summary>
        public virtual int CompareTo( object another )
        {
            EntityRef another_ =  another as EntityRef;
            if( another_ == null )
                return 0;
            return id.CompareTo(another_.id);
        }

        /// <summary>
        /// Each overload passes this record's id and the property name to the shared reference,
        /// which returns an override or the given default. The reference is null until
        /// CacheReference runs, so these cannot be used before it.
        /// </summary>
        protected string GetOverrideOrDefault(string propertyName, string defaultValue)
        {
            return reference.GetOverrideOrDefault(id, propertyName, defaultValue);
        }

        protected int GetOverrideOrDefault(string propertyName, int defaultValue)
        {
            return reference.GetOverrideOrDefault(id, propertyName, defaultValue);
        }

        protected float GetOverrideOrDefault(string propertyName, float defaultValue)
        {
            return reference.GetOverrideOrDefault(id, propertyName, defaultValue);
        }

        protected bool GetOverrideOrDefault(string propertyName, bool defaultValue)
        {
            return reference.GetOverrideOrDefault(id, propertyName, defaultValue);
        }

        protected DateTime GetOverrideOrDefault(string propertyName, DateTime defaultValue)
        {
            return reference.GetOverrideOrDefault(id, propertyName, defaultValue);
        }

        protected List<string> GetOverrideOrDefault(string propertyName, List<string> defaultValue)
        {
            return reference.GetOverrideOrDefault(id, propertyName, defaultValue);
        }

        public virtual void CacheReference(IReference iReference)
        {
            // Subclasses override this to parse their raw fields. They call the base first so that
            // reference is set before they use it.
            reference = iReference;
        }
    }
}
