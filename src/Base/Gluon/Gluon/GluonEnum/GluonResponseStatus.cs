namespace zenmetor.Gluon
{
	/** GluonResponseStatus
	 *
	 * Determines the status of the given response.
	 */
	public enum GluonResponseStatus
	{
		/// <summary>
		/// SUCCESS is 0, so a default-initialized status reads as success.
		/// </summary>
		SUCCESS, 			///The response was a valid response and can be accessed
		FAILURE				///The response was not a valid response and contains failure information
	}
}
