/*
 * Maps the countable item kinds to string ids and back by their enum names.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public static class CountableItem
    {
        public enum Type
        {
            sc,
            hc,
            medkit,
            knife,
            frag_grenade,
            emp_grenade,
            tc,
            one_energy_recharger,
            full_energy_recharger,
            law_rocket,
            sticky_grenade,
            time
        }

        public static string id(Type itemType)
        {
            return itemType.ToString();
        }

        public static Type fromString(string str)
        {
            // Enum.Parse is case-sensitive here and throws on an unknown name, so IsCountable can
            // check an id first.
            return (Type)System.Enum.Parse(typeof(Type), str);
        }

        /**<summary> Nothing else, but items, that can be selected </summary>*/
        public static bool IsCountable( string itemId )
        {
            // Compares against every enum name, so "medkit" is countable but "Medkit" is not.
            foreach(Type type in System.Enum.GetValues(typeof(Type)))
            {
                if ( id(type) == itemId )
                    return true;
            }
            return false;
        }
    }
}
