namespace Zenmetor.GameplayUtils
{
	// Shared pseudo-random source of the visual effects: a xorshift sequence of seeds and a
	// stateless hash of a seed into [0, 1).
	public class Rand
	{
		public static Rand instance = new Rand();

		private uint _state = 2463534242u;

		public static void Init()
		{
			instance = new Rand();
			instance._state ^= (uint)System.Environment.TickCount | 1u;
		}

		public uint uintValue
		{
			get
			{
				_state ^= _state << 13;
				_state ^= _state >> 17;
				_state ^= _state << 5;
				return _state;
			}
		}

		public static float GetFloatValue(uint seed)
		{
			seed ^= seed >> 16;
			seed *= 0x7feb352du;
			seed ^= seed >> 15;
			seed *= 0x846ca68bu;
			seed ^= seed >> 16;
			return (seed >> 8) / 16777216f;
		}
	}
}
