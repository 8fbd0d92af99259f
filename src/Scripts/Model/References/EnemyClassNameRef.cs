/*
 * Pairs an enemy class string with a lid.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class EnemyClassNameRef : EntityRef, ILocRef
    {
        public string enemy_class;

        public string lid { get; set; }
    }
}
