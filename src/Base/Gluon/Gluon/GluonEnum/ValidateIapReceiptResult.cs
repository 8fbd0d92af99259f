namespace zenmetor.Gluon
{
	/** The result of the validation of an In-App-Purchase receipt.
	 */
	public enum ValidateIapReceiptResult
	{
		/// <summary>
		/// Codes differ from the same-named ErrorType members: DECODE_FAILED is 2 here and 48
		/// there.
		/// </summary>
		IS_VALID = 0,
		NOT_VALID = 1,
		DECODE_FAILED = 2,
		BAD_BID = 3,
		RETRIEVED_BID_MISMATCH = 4,
		VERIFY_EXCEPTION = 5,
		RETRIEVED_PLAYER_MISMATCH = 6
	}
}
