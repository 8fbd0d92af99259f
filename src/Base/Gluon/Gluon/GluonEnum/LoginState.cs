namespace zenmetor.Gluon
{
	/** LoginState
	 * The current login state of the user.
	 */
	public enum LoginState
	{
		/// <summary>
		/// LOGIN_IN_PROGRESS is 0 and is what a default-initialized state holds.
		/// </summary>
		LOGIN_IN_PROGRESS,		///The user is currently logging in
		ALREADY_LOGGED_IN,		///The user is already logged in
		ERROR					///An error occured, the user is not logged in.
	}
}
