// Stand-in for zenmetor.Gluon.Logging (vendor's Gluon server SDK): logging settings; the formatter is kept, the stand-in's lines are written plain.
namespace zenmetor.Gluon
{
	public static class Logging
	{
		public static object DefaultFormatter;
	}
}
