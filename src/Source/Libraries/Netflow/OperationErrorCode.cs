namespace Services
{
	// Error codes of an operation; other values are the Gluon error types cast to this type.
	public enum OperationErrorCode
	{
		NO_ERROR = 0
	}
}
