/*
 * Reference record pairing an asset path and a tag with a pack id.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class OptionalAssetRef : EntityRef, IPackRef
    {
        public string path;
        public string tag;

        public string pack_id { get; set; }
    }
}
