/*
 * Supplies a fixed, hard-coded list of packs instead of reading A/B-testing data. Each pack's url
 * is just its id plus ".version", with no base url and no platform directory. Sizes still come
 * from the size provider. The order of the AddPack calls is the order of the list that
 * GetAssetBundlePacks returns, and each Collect call appends the whole list again.
 */
using System.Collections.Generic;

namespace DLC
{
    public class ABTestingPacksProviderOffline : IAssetBundlePacksProvider
    {
        private IAssetBundlePacksSizeProvider _sizeProvider;

        private List<AssetBundlePackData> _packsData = new List<AssetBundlePackData>();

        public ABTestingPacksProviderOffline(IAssetBundlePacksSizeProvider sizeProvider)
        {
            _sizeProvider = sizeProvider;
        }

        public void Collect()
        {
            // assault
            AddPack("weapons_pack");
            // The location packs, the store-icon packs and the first shared pack are listed under
            // the assault heading, even though their ids do not start with "Assault".
            AddPack("location_rs_pack");
            AddPack("location_sh_pack");
            AddPack("location_ts_pack");
            AddPack("Storeicons_assault_pack");
            AddPack("Storeicons_energy_pack");
            AddPack("Storeicons_heavy_pack");
            AddPack("Storeicons_sniper_pack");
            AddPack("Assault_Commando_XM7Reskin1_pack");
            AddPack("Assault_Demon_H17_pack");
            AddPack("Assault_Kraken_AK200_pack");
            AddPack("Assault_Kraken_AK200Reskin1_pack");
            AddPack("Assault_Kraken_AK200Reskin2_pack");
            AddPack("Assault_Kraken_AK200Reskin3_pack");
            AddPack("Assault_Kraken_AK200Reskin4_pack");
            AddPack("Assault_Kraken_Elite_pack");
            AddPack("Assault_Raptor_Elite_pack");
            AddPack("Assault_Raptor_MAR21_pack");
            AddPack("Assault_Raptor_MAR21Reskin1_pack");
            AddPack("Assault_Viper_Elite_pack");
            AddPack("Assault_Viper_X72Reskin1_pack");
            AddPack("Assault_XM8_pack");
            // heavy
            AddPack("Heavy_ACR_88_pack");
            AddPack("Heavy_ACR_Elite_pack");
            AddPack("Heavy_ACR88Reskin2_pack");
            AddPack("Heavy_ACR88Reskin3_pack");
            AddPack("Heavy_Godhammer_pack");
            AddPack("Heavy_GodhammerReskin1_pack");
            AddPack("Heavy_Hellfire_Elite_pack");
            AddPack("Heavy_Hellfire_pack");
            AddPack("Heavy_Mortara_M75_pack");
            AddPack("Heavy_RP9_Elite_pack");
            AddPack("Heavy_RP9_LMG_pack");
            AddPack("Heavy_RP9_LMGReskin2_pack");
            // sniper
            AddPack("Sniper_DSR1_Elite_pack");
            AddPack("Sniper_DSR1_pack");
            AddPack("Sniper_HKSL9_pack");
            AddPack("Sniper_Talon_SR9Reskin1_pack");
            AddPack("Sniper_HKSL9UrbanCamo_pack");
            AddPack("Sniper_Longshot_50_pack");
            AddPack("Sniper_Longshot_50Reskin1_pack");
            AddPack("Sniper_Longshot_50Reskin2_pack");
            AddPack("Sniper_Longshot_50Reskin3_pack");
            AddPack("Sniper_Longshot_50Reskin4_pack");
            AddPack("Sniper_Longshot_Elite_pack");
            AddPack("Sniper_Ranger_338LMReskin1_pack");
            AddPack("Sniper_Scout_M390Reskin1_pack");
            AddPack("Sniper_Sparhawk_SR308_pack");
            // tesla
            AddPack("Tesla_rifle_T1_pack");
            AddPack("Tesla_rifle_T2_Elite_pack");
            AddPack("Tesla_rifle_T2_pack");
            AddPack("Tesla_rifle_M-25_TerminatorReskin2_pack");
            AddPack("Tesla_rifle_T3_Elite_pack");
            AddPack("Tesla_rifle_T3_pack");
            AddPack("Tesla_rifle_TR3Reskin2_pack");
            AddPack("Tesla_rifle_T4_Elite_pack");
            AddPack("Tesla_rifle_T4_pack");
            AddPack("Tesla_rifle_T5_Elite_pack");
            AddPack("Tesla_rifle_T5_pack");
            AddPack("Tesla_rifle_TR4Reskin2_pack");
            AddPack("Tesla_rifle_TR4Reskin3_pack");
        }

        public List<IAssetBundlePack> GetAssetBundlePacks()
        {
            // As in the online provider, each call wraps every stored entry in a new
            // AssetBundlePack.
            return _packsData.ConvertAll<IAssetBundlePack>(data => new AssetBundlePack(data));
        }

        private void AddPack(string packId)
        {
            // For example, "Sniper_DSR1_pack" gets the url "Sniper_DSR1_pack.version". Because
            // that url has no directory part, the streaming-assets check looks for
            // "AssetBundles/Sniper_DSR1_pack.version", and the index is created for that bare
            // name.
            _packsData.Add(new AssetBundlePackData(packId, packId + ".version", _sizeProvider.GetSize(packId)));
        }
    }
}
