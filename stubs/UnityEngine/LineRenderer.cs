// Stand-in for UnityEngine.LineRenderer (Unity engine): keeps its points, colours and widths.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[2];
		Color m_startColor = Color.white;
		Color m_endColor = Color.white;
		float m_startWidth = 1f;
		float m_endWidth = 1f;

		internal override void OnCloned()
		{
			base.OnCloned();
			m_positions = (Vector3[])m_positions.Clone();
		}

		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref m_positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			m_positions[index] = position;
		}

		public void SetColors(Color start, Color end)
		{
			m_startColor = start;
			m_endColor = end;
		}

		public void SetWidth(float start, float end)
		{
			m_startWidth = start;
			m_endWidth = end;
		}
	}
}
