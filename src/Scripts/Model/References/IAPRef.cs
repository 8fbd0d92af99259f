namespace Zenmetor.ContractKiller3.Model
{
	public class IAPRef : EntityRef
	{
		public string product_id;
		public float default_price;
		public string store_item_id;
		public float sale_ratio;
		public float bonus_percent;
		public string most_popular_text_lid;
		public bool hidden_if_donator;

		public string Get_product_id()
		{
			return GetOverrideOrDefault("product_id", product_id);
		}

		public float Get_default_price()
		{
			return GetOverrideOrDefault("default_price", default_price);
		}

		public string Get_store_item_id()
		{
			return GetOverrideOrDefault("store_item_id", store_item_id);
		}

		public float Get_sale_ratio()
		{
			return GetOverrideOrDefault("sale_ratio", sale_ratio);
		}

		public float Get_bonus_percent()
		{
			return GetOverrideOrDefault("bonus_percent", bonus_percent);
		}

		public string Get_most_popular_text_lid()
		{
			return GetOverrideOrDefault("most_popular_text_lid", most_popular_text_lid);
		}

		public bool Get_hidden_if_donator()
		{
			return GetOverrideOrDefault("hidden_if_donator", hidden_if_donator);
		}
	}
}
