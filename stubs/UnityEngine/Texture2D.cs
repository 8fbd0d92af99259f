// Stand-in for UnityEngine.Texture2D (Unity engine): keeps its pixels.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color[] m_pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_pixels = new Color[width * height];
		}

		internal Texture2D() : this(1, 1)
		{
		}

		internal override void OnCloned()
		{
			m_pixels = (Color[])m_pixels.Clone();
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
			{
				m_pixels[y * width + x] = color;
			}
		}

		public Color GetPixel(int x, int y)
		{
			return x >= 0 && y >= 0 && x < width && y < height ? m_pixels[y * width + x] : Color.clear;
		}

		public void Apply()
		{
		}
	}
}
