/*
 * Factory whose Gluon property returns the GluonImpl singleton.
 */
namespace zenmetor.Gluon
{
	public class DefaultGluonFactory : GluonFactory
	{
		public DefaultGluonFactory() { }
		public Gluon Gluon { get { return GluonImpl.Instance; } }
	}
}
