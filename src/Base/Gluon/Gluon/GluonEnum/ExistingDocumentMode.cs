namespace zenmetor.Gluon
{
	// Behavior mode on Save when a document with the same DocumentKey already exists.
	public enum ExistingDocumentMode
	{
		/// <summary>
		/// Only REPLACE is set explicitly; the rest follow as 1, 2 and 3.
		/// </summary>
		REPLACE = 0,
		OVERWRITE,
		ABORT,
		IGNORE
	}
}
