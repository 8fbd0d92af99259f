// Stand-in for UnityEngine.AnimationState (Unity engine): play time of one clip, advanced with scaled time.
namespace UnityEngine
{
	public class AnimationState
	{
		float m_startTime;
		float m_speed = 1f;
		float m_time;

		internal bool m_playing;

		public AnimationClip clip;
		public string name;

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
		}

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public float time
		{
			get { return m_playing ? (Time.time - m_startTime) * m_speed : m_time; }
			set
			{
				m_time = value;
				m_startTime = m_speed != 0f ? Time.time - value / m_speed : Time.time;
			}
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 1f; }
			set { time = value * length; }
		}

		public float speed
		{
			get { return m_speed; }
			set
			{
				float t = time;
				m_speed = value;
				time = t;
			}
		}

		public bool enabled
		{
			get { return IsPlaying; }
			set
			{
				if (value != m_playing)
				{
					float t = time;
					m_playing = value;
					time = t;
				}
			}
		}

		internal bool IsPlaying
		{
			get
			{
				if (m_playing && (m_speed >= 0f ? time >= length : time <= 0f))
				{
					m_time = m_speed >= 0f ? length : 0f;
					m_playing = false;
				}
				return m_playing;
			}
		}

		internal void Play()
		{
			m_playing = true;
			time = m_speed >= 0f ? 0f : length;
		}
	}
}
