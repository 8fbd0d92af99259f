// Stand-in for UnityEngine.AnimationCurve (Unity engine): keys evaluated with Unity's Hermite interpolation, clamped outside.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationCurve
	{
		List<Keyframe> m_keys = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys)
		{
			foreach (Keyframe k in keys)
			{
				AddKey(k);
			}
		}

		public AnimationCurve()
		{
		}

		public Keyframe[] keys
		{
			get { return m_keys.ToArray(); }
			set
			{
				m_keys.Clear();
				foreach (Keyframe k in value)
				{
					AddKey(k);
				}
			}
		}

		public int length
		{
			get { return m_keys.Count; }
		}

		public Keyframe this[int index]
		{
			get { return m_keys[index]; }
		}

		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < m_keys.Count && m_keys[i].time < key.time)
			{
				i++;
			}
			if (i < m_keys.Count && m_keys[i].time == key.time)
			{
				return -1;
			}
			m_keys.Insert(i, key);
			return i;
		}

		public int AddKey(float time, float value)
		{
			return AddKey(new Keyframe(time, value));
		}

		public float Evaluate(float time)
		{
			int n = m_keys.Count;
			if (n == 0)
			{
				return 0f;
			}
			if (time <= m_keys[0].time)
			{
				return m_keys[0].value;
			}
			if (time >= m_keys[n - 1].time)
			{
				return m_keys[n - 1].value;
			}
			int i = 1;
			while (m_keys[i].time < time)
			{
				i++;
			}
			Keyframe k0 = m_keys[i - 1];
			Keyframe k1 = m_keys[i];
			float dt = k1.time - k0.time;
			float t = (time - k0.time) / dt;
			float t2 = t * t;
			float t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * k0.outTangent * dt + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * k1.inTangent * dt;
		}
	}
}
