namespace zenmetor.Gluon
{
	/**
	 * Different presence types
	 */
	public enum PresenceType
	{
		/// <summary>
		/// ONLINE is 0 and is what a default-initialized presence holds.
		/// </summary>
		ONLINE,
		OFFLINE,
		EITHER
	}
}
