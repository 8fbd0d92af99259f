namespace zenmetor.Gluon
{
	/** LogLevel
	 *
	 * Represents how verbose logging should be
	 */
	public enum LogLevel
	{
		/// <summary>
		/// Ordered from most to least verbose, 0 to 3, so a level works as a numeric threshold.
		/// </summary>
		LOG_LEVEL_DEBUG, 		///Extremely detailed status updates, this is the most verbose logging mode
		LOG_LEVEL_INFO, 		///Generic up-to-date status updates
		LOG_LEVEL_WARN,			///Warnings, generally error conditions that can continue operation
		LOG_LEVEL_ERROR 		///Errors, very bad conditions, may restart or halt operation
	}
}
