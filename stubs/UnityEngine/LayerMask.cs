// Stand-in for UnityEngine.LayerMask (Unity engine): Unity's built-in layers and the game's user layers (HUD, Bomb).
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "HUD", "Bomb" };

		int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask m;
			m.m_Mask = intVal;
			return m;
		}

		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(s_names, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < s_names.Length ? s_names[layer] : "";
		}
	}
}
