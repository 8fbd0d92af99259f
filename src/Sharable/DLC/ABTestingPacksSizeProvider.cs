/*
 * Looks up a pack's size in the loaded reference data by pack id. It returns -1 when no PackRef
 * with that id exists, and callers store that value as the pack's size.
 */
using ContractKiller3 = Zenmetor.ContractKiller3;
using Zenmetor.DynamicContentPipeline;

namespace DLC
{
    public class ABTestingPacksSizeProvider : IAssetBundlePacksSizeProvider
    {
        public int GetSize(string packId)
        {
            var packRef = Env.play.reference.Find<ContractKiller3.Model.PackRef>(packId);
            if (packRef == null)
            {
                return -1;
            }

            return packRef.size;
        }
    }
}
