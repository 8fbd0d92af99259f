using System;

namespace Zenmetor.GameplayUtils
{
	// The effects' own random source: a xorshift sequence of uints and their mapping to [0, 1).
	public class Rand
	{
		private static Rand _instance;
		private uint _state;

		public static Rand instance
		{
			get
			{
				if (_instance == null)
				{
					Init();
				}
				return _instance;
			}
		}

		public static void Init()
		{
			_instance = new Rand();
			_instance._state = (uint)Environment.TickCount | 1u;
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
			return (seed >> 8) / 16777216f;
		}
	}
}
