namespace zenmetor.Gluon
{
	/**
	 * TestUser
	 *
	 * A test user, representing a possible testing account
	 */
	public enum TestUser
	{
		/// <summary>
		/// The implicit values 0 to 3 sit one below the numeral in each name.
		/// </summary>
		TESTUSER_1,
		TESTUSER_2,
		TESTUSER_3,
		TESTUSER_4
	}
}
