// Stand-in for UnityEngine.Renderer (Unity engine): keeps its materials ("materials" gives per-renderer copies, as Unity does).
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_shared = new Material[0];
		bool m_instanced;

		public bool enabled = true;

		internal override void OnCloned()
		{
			m_shared = (Material[])m_shared.Clone();
			m_instanced = false;
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_shared.Clone(); }
			set
			{
				m_shared = value != null ? (Material[])value.Clone() : new Material[0];
				m_instanced = false;
			}
		}

		public Material[] materials
		{
			get
			{
				if (!m_instanced)
				{
					for (int i = 0; i < m_shared.Length; i++)
					{
						if (m_shared[i] != null)
						{
							Material copy = new Material(m_shared[i]);
							copy.name = m_shared[i].name + " (Instance)";
							m_shared[i] = copy;
						}
					}
					m_instanced = true;
				}
				return (Material[])m_shared.Clone();
			}
			set { sharedMaterials = value; }
		}

		public Material material
		{
			get
			{
				if (m_shared.Length == 0)
				{
					m_shared = new Material[] { new Material() };
					m_instanced = true;
				}
				return materials[0];
			}
			set { sharedMaterials = new Material[] { value }; }
		}
	}
}
