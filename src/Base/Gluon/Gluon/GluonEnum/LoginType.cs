namespace zenmetor.Gluon
{
    /** LoginType
	 * The type of login to perform on a login request.
	 */
    public enum LoginType
    {
        DEVICE,				///Login using a anonymous device credential
        FACEBOOK,				///Login using a facebook credential
        EMAIL,					///Login using a email credential
        /// <summary>
        /// NONE is 3, so the default value 0 means DEVICE, not NONE.
        /// </summary>
        NONE
    }
}
