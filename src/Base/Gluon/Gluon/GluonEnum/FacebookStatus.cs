/*
 * Stages of a Facebook login; ERROR is zero, so it is the default value.
 */
namespace zenmetor.Gluon
{
    public enum FacebookStatus
    {
        ERROR = 0,
        NOT_STARTED,
        LOGGING_IN,
        COMPLETE
    }
}
