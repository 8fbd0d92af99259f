namespace Zenmetor.Localization
{
	// A string id whose text is looked up in the string table (Strings) when it is shown.
	public class LocalizedString
	{
		private readonly string _id;

		public LocalizedString(string id)
		{
			_id = id;
		}

		public override string ToString()
		{
			return Strings.GetString(_id);
		}
	}
}
