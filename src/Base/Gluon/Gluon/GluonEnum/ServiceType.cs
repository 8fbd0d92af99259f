namespace zenmetor.Gluon
{
	/**
	 * ServiceType
	 *
	 * The different services built into Gluon and/or provided by Gluon
	 */
	public enum ServiceType
	{
		/// <summary>
		/// Values are implicit, so inserting a member shifts every later code; UNKNOWN is currently
		/// 10.
		/// </summary>
		BUS_SERVER,
		EDGE_SERVER,
		CHAT_SERVICE,
		MAIL_SERVICE,
		GROUP_SERVICE,
		PLAYER_SERVICE,
		PLAYER_SERVICE_RDBMS,
		LEADERBOARD_SERVICE,
		METRICS_SERVICE,
		STORE_SERVICE,
		UNKNOWN
	}
}
