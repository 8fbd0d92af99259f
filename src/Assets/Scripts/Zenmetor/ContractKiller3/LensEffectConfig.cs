/*
 * Asset naming which layers occlude lens effects; Load gives null when the resource is missing or
 * of another type.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class LensEffectConfig : ScriptableObject
    {
        public LayerMask LensOccluderLayerMask;

        public static LensEffectConfig Load(string filename)
        {
            return Resources.Load(filename) as LensEffectConfig;
        }
    }
}
