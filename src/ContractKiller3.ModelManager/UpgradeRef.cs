/*
 * Upgrade record tied to one item by upgradable_item_id, carrying a main parameter id and value
 * plus extra parameters read from convertedList during caching. Add folds another upgrade's
 * contributions to this record's parameter into parameter_value, and GetAll selects every upgrade
 * for an item.
 */
using System.Collections.Generic;
using System;

namespace Zenmetor.ContractKiller3.Model
{
    public abstract class UpgradeRef : TreeNodeRef, ILevelRef, IPowerRef
    {
        public int power { get; set; }

        public int level { get; set; }

        //parameters
        public string upgradable_item_id;

        public string parameter_id;
        public float parameter_value;
        public int tier;

        public string convertedList;
        public List<AdditionalUpgradeParameter> upgradeParameters = new List<AdditionalUpgradeParameter>();

        public class AdditionalUpgradeParameter
        {
            public string a_parameter_id;
            public float a_parameter_value;
        }

        public override void CacheReference(IReference reference)
        {
            base.CacheReference(reference);
            upgradeParameters = RefUtils.ReadAll<AdditionalUpgradeParameter>(convertedList);

            var ur = reference.GetAll<UpgradeRequirementsRef>().Find(r=>r.upgradable_item_id == upgradable_item_id);           

        }

        /// <summary>
        /// Example: parameter_id "x" with value 5; adding an upgrade with x=3 and extras x=2, y=1
        /// gives 10, and y is ignored. Mutates this record.
        /// </summary>
        public void Add(UpgradeRef upgradeRef)
        {
            if(upgradeRef.parameter_id == parameter_id)
            {
                parameter_value += upgradeRef.parameter_value;    
            }
            foreach (var param in upgradeRef.upgradeParameters)
            {
                if(param.a_parameter_id == parameter_id)
                {
                    parameter_value += param.a_parameter_value;
                }
            }
        }

        /// <summary>
        /// Needs every UpgradeRef to have a non-null upgradable_item_id, or the Equals call throws.
        /// </summary>
        public static List<UpgradeRef> GetAll(IReference reference,string itemId)
        {
            return reference.GetAll<UpgradeRef>().FindAll(r=>r.upgradable_item_id.Equals(itemId));
        }
    }
}
