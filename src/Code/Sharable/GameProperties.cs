/*
 * A ScriptableObject asset that holds startup settings: the endpoint, asset-bundle use, online
 * mode, a device id and in-app purchase settings. Load reads it from Resources, and because it
 * uses an "as" cast, a missing asset or one of the wrong type gives null.
 */
using UnityEngine;
using zenmetor.Gluon;

namespace Zenmetor.ContractKiller3 {
    public class GameProperties : ScriptableObject {

        private const string ASSET_PATH = "Config/GameProperties";

        public Endpoint endPoint = Endpoint.DEV;
        public bool UseAssetBundles = true;
        public bool Online = false;
        public bool SauronsEye = false;
        public string UDID;
        public InAppPurchasesProps InAppPurchases = new InAppPurchasesProps();
        public static GameProperties Load() {
            return Resources.Load(ASSET_PATH) as GameProperties;
        }
    }
}
