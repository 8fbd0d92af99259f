/*
 * Links a mission type to the prefab path of its icon.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class MissionIconRef : EntityRef
    {
        public string prefab_path;
        public MissionType mission_type;
    }
}
