/*
 * Describes one store item: prices, sale, level locks, badges, icons, visibility and pack. Each
 * setting has a Get_ method that returns a per-id override from the shared reference when one
 * exists, and the field otherwise. Overrides go through the reference set by CacheReference, so no
 * getter works before caching. Refresh then looks up the override-aware item, category and pack
 * ids in the reference.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class StoreItemRef : EntityRef, ILocRef, IOverridableRef, IPackRef
    {
        //overrides
        public string item_id;
        public string category_id;
        public int order;
        public int amount;

        public string lid_amounts;
        public string lid_info;
        public string lid_badge_text;
        public string lid_category_badge_text;

        public string badge_color;
        public string badge_text_color;

        public string category_badge_color;
        public string category_badge_text_color;

        public string lid_store_badge_text;
        public string lid_box_badge_text;

        public int sale_order;
        public int sale_percent;

        /// <summary>
        /// Each currency suffix has a price, a new price and a level lock, and each of these has
        /// its own getter and override key.
        /// </summary>
        public int price_SC;
        public int price_HC;
        public int price_TC;

        public int new_price_SC;
        public int new_price_HC;
        public int new_price_TC;

        public int level_lock_SC;
        public int level_lock_HC;
        public int level_lock_TC;

        public string icon_large_path;
        public string icon_small_path;

        /// <summary>
        /// pack_id is a property, and its override key is "pack_id". Refresh looks up a pack only
        /// when the overridden value is non-empty.
        /// </summary>
        public string pack_id { get; set; }
        public string icon_pack_id { get; set; }

        public bool hidden;
        public string hidden_before_mission;
        public string hidden_after_mission;

        public bool redirect_enabled;

        public int timer;
        
        /// <summary>
        /// The override keys are the field names, such as "price_SC" for Get_price_SC. Renaming a
        /// field without its key string unlinks it from stored overrides.
        /// </summary>
        public string Get_item_id()
        {
            return GetOverrideOrDefault("item_id", item_id);
        }

        public string Get_category_id()
        {
            return GetOverrideOrDefault("category_id", category_id);
        }

        /// <summary>
        /// Numeric and bool getters pass the field as the default, so with no override Get_order
        /// returns order unchanged.
        /// </summary>
        public int Get_order()
        {
            return GetOverrideOrDefault("order", order);
        }

        public int Get_amount()
        {
            return GetOverrideOrDefault("amount", amount);
        }

        public string lid { get; set; }

        /// <summary>
        /// lid is overridable too, so read it through Get_lid rather than the property to see
        /// overrides.
        /// </summary>
        public string Get_lid()
        {
            return GetOverrideOrDefault("lid", lid);
        }

        public string Get_lid_amounts()
        {
            return GetOverrideOrDefault("lid_amounts", lid_amounts);
        }

        public string Get_lid_info()
        {
            return GetOverrideOrDefault("lid_info", lid_info);
        }

        public string Get_lid_badge_text()
        {
            return GetOverrideOrDefault("lid_badge_text", lid_badge_text);
        }

        public string Get_lid_category_badge_text()
        {
            return GetOverrideOrDefault("lid_category_badge_text", lid_category_badge_text);
        }

        public string Get_badge_color()
        {
            return GetOverrideOrDefault("badge_color", badge_color);
        }

        public string Get_badge_text_color()
        {
            return GetOverrideOrDefault("badge_text_color", badge_text_color);
        }

        public string Get_category_badge_color()
        {
            return GetOverrideOrDefault("category_badge_color", category_badge_color);
        }

        public string Get_category_badge_text_color()
        {
            return GetOverrideOrDefault("category_badge_text_color", category_badge_text_color);
        }

        public string Get_lid_store_badge_text()
        {
            return GetOverrideOrDefault("lid_store_badge_text", lid_store_badge_text);
        }

        public string Get_lid_box_badge_text()
        {
            return GetOverrideOrDefault("lid_box_badge_text", lid_box_badge_text);
        }

        public int Get_sale_order()
        {
            return GetOverrideOrDefault("sale_order", sale_order);
        }

        public int Get_sale_percent()
        {
            return GetOverrideOrDefault("sale_percent", sale_percent);
        }

        public int Get_price_SC()
        {
            return GetOverrideOrDefault("price_SC", price_SC);
        }

        public int Get_price_HC()
        {
            return GetOverrideOrDefault("price_HC", price_HC);
        }

        public int Get_price_TC()
        {
            return GetOverrideOrDefault("price_TC", price_TC);
        }

        public int Get_new_price_SC()
        {
            return GetOverrideOrDefault("new_price_SC", new_price_SC);
        }

        public int Get_new_price_HC()
        {
            return GetOverrideOrDefault("new_price_HC", new_price_HC);
        }

        public int Get_new_price_TC()
        {
            return GetOverrideOrDefault("new_price_TC", new_price_TC);
        }

        public int Get_level_lock_SC()
        {
            return GetOverrideOrDefault("level_lock_SC", level_lock_SC);
        }

        public int Get_level_lock_HC()
        {
            return GetOverrideOrDefault("level_lock_HC", level_lock_HC);
        }

        public int Get_level_lock_TC()
        {
            return GetOverrideOrDefault("level_lock_TC", level_lock_TC);
        }

        public string Get_icon_large_path()
        {
            return GetOverrideOrDefault("icon_large_path", icon_large_path);
        }

        public string Get_icon_small_path()
        {
            return GetOverrideOrDefault("icon_small_path", icon_small_path);
        }

        /// <summary>
        /// The pack and icon pack use separate keys, so each can be overridden independently.
        /// </summary>
        public string Get_pack_id()
        {
            return GetOverrideOrDefault("pack_id", pack_id);
        }

        public string Get_icon_pack_id()
        {
            return GetOverrideOrDefault("icon_pack_id", icon_pack_id);
        }

        /// <summary>
        /// hidden and the two mission ids below are only returned here, and this class applies no
        /// rule that combines them.
        /// </summary>
        public bool Get_hidden()
        {
            return GetOverrideOrDefault("hidden", hidden);
        }

        public string Get_hidden_before_mission()
        {
            return GetOverrideOrDefault("hidden_before_mission", hidden_before_mission);
        }

        public string Get_hidden_after_mission()
        {
            return GetOverrideOrDefault("hidden_after_mission", hidden_after_mission);
        }

        public bool Get_redirect_enabled()
        {
            return GetOverrideOrDefault("redirect_enabled", redirect_enabled);
        }

        public int Get_timer()
        {
            return GetOverrideOrDefault("timer", timer);
        }

        public override void CacheReference( IReference iReference )
        {
            // Only stores the reference. The id lookups happen in Refresh, which must run after
            // this.
            base.CacheReference( iReference );
        }

        public virtual void Refresh()
        {
            string itemId = Get_item_id();
            // Uses the override-aware ids, so an overridden item_id or category_id is the one
            // looked up.
            EntityRef itemRef = this.reference.Get<EntityRef>( itemId );

            string categoryId = Get_category_id();
            CategoryRef categoryRef = this.reference.Get<CategoryRef>( categoryId );

            string packId = Get_pack_id();
            // A null or empty pack id skips the pack lookup.
            if ( !string.IsNullOrEmpty( packId ) )
            {
                PackRef packRef = this.reference.Get<PackRef>( packId );
            }
        }
    }
}
