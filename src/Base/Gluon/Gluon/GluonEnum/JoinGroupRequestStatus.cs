namespace zenmetor.Gluon
{
	/**
	 * Status values for requesting to join a group, may be pending, accepted, rejected, or in error
	 */
	public enum JoinGroupRequestStatus
	{
		/// <summary>
		/// PENDING is 0, so a default-initialized status reads as pending, not as an error.
		/// </summary>
		PENDING,
		ACCEPTED,
		REJECTED,
		ERROR
	}
}
