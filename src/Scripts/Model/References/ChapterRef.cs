/*
 * Describes a chapter and the packs it needs. Caching the reference splits pack_id into packs, and
 * GetStatus asks DLCDownloadManager about that set.
 */
using System;
using Zenmetor.ContractKiller3;
using Zenmetor.Localization;
using Services;
using DLC;

namespace Zenmetor.ContractKiller3.Model
{
    public class ChapterRef : EntityRef, IPackRef
    {
        public string pack_id { get; set; }
        public string[] packs;
        public string unlock_after_mission { get; set; }
        public int order;
        public int episode_id;
        public string lid_episode;

        public string lid_main_text;

        public string lid_size_text;

        public string lid_content_text;

        public string lid_badge_text;
        /// <summary>
        /// The badge text and promo getters return an override stored in the reference under this
        /// chapter's id, and fall back to the field value.
        /// </summary>
        public string Get_lid_badge_text()
        {
            return GetOverrideOrDefault( "lid_badge_text", lid_badge_text );
        }

        public bool promo;
        public bool Get_promo()
        {
            return GetOverrideOrDefault( "promo", promo );
        }

        public string chapter_image_path;
        public string chapter_prefab_path;

        public override void CacheReference(IReference iReference)
        {
            base.CacheReference( iReference );
            // pack_id is a comma list, so "a,b" gives two packs. It must be non-null, and
            // GetStatus relies on this having run.
            packs = pack_id.Split( ",".ToCharArray() );
            foreach( string p in packs )
            {
                var pref = reference.Get<PackRef>(p);
            }
        }

        public AssetBundlePack.Status GetStatus()
        {
            return DLCDownloadManager.GetPacksStatus( packs );
        }
    }
}
