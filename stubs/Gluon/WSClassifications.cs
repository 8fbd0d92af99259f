// Stand-in for zenmetor.Gluon.WSClassifications (vendor's Gluon server SDK): log message classes.
namespace zenmetor.Gluon
{
	public enum WSClassifications
	{
		CLASS_USER
	}
}
