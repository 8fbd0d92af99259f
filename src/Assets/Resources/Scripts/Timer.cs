/*
 * Periodic timer: Tick adds elapsed time, and Check returns true once the total reaches the
 * period, then resets the total to zero.
 */
namespace Zenmetor.ContractKiller3
{
	public class Timer
	{
		public Timer(float periodMs)
		{
			this.periodMs = periodMs;
		}
		
		public void Tick(float deltaTimeMs)
		{
			this.timer += deltaTimeMs;
		}

		public bool Check()
		{
			if (this.timer >= this.periodMs)
			{
				this.timer = 0;
				return true;
			}

			return false;
		}


		float periodMs;
		float timer;
	}
}
