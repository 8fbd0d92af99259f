// Stand-in for UnityEngine.Behaviour (Unity engine): the enabled flag, with OnEnable/OnDisable when it changes.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
				{
					return;
				}
				m_enabled = value;
				PlayerLoop.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_enabled && IsAlive && gameObject.activeInHierarchy; }
		}
	}
}
