namespace Services
{
	// Where the player is sent when the server asks for a newer game version.
	public static class ForcedUpdate
	{
		public static string GetUpdateURL()
		{
			return GlucnUpdate.Instance.UpdateUrl;
		}
	}
}
