// Stand-in for UnityEngine.Animation (Unity engine): plays named clips; a played clip ends after its length (a blank one at once).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_states = new List<AnimationState>();
		AnimationClip m_clip;

		internal override void OnCloned()
		{
			m_states = new List<AnimationState>();
		}

		public AnimationClip clip
		{
			get
			{
				if (m_clip == null)
				{
					m_clip = new AnimationClip();
					m_clip.name = "default";
				}
				return m_clip;
			}
			set { m_clip = value; }
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in m_states)
				{
					if (s.name == name)
					{
						return s;
					}
				}
				AnimationClip c = name == clip.name ? clip : new AnimationClip();
				c.name = name;
				AnimationState state = new AnimationState(c, name);
				m_states.Add(state);
				return state;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_states)
				{
					if (s.IsPlaying)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			return this[name].IsPlaying;
		}

		public bool Play()
		{
			return Play(clip.name);
		}

		public bool Play(string animation)
		{
			Stop();
			this[animation].Play();
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState s in m_states)
			{
				s.enabled = false;
			}
		}

		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return m_states.ToArray().GetEnumerator();
		}
	}
}
