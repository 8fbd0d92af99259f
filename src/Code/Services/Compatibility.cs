/*
 * Reports device compatibility, and CheckDeviceCompatibility always answers true.
 */
namespace Services
{
	public class Compatibility : Service
	{
		public bool CheckDeviceCompatibility()
		{
			return true;
		}
	}
}
