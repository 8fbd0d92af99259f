/*
 * Stores a location's integer x and y coordinates under its id.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class LocationRef : EntityRef
    {
        public int x;
        public int y;
    }
}
