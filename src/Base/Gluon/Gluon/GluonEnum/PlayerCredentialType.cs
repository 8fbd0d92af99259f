namespace zenmetor.Gluon
{
	/** PlayerCredentialType
	 *
	 * Represents the different types of PlayerCredential values that can be attached to the user.
	 * Compare to LoginType to get an idea of what this looks like.
	 */
	public enum PlayerCredentialType
	{
		/// <summary>
		/// The order differs from LoginType: FACEBOOK is 3 here but 1 there, and there is no NONE.
		/// Convert by name.
		/// </summary>
		LOCAL = 0,		///Device/Anonymous/locally generated credentials
		EMAIL,			///E-Mail based credentials
		TWITTER,		///Twitter based credentials
		FACEBOOK,		///Facebook credentials
		NICKNAME		///A nickname "credential"
	}
}
