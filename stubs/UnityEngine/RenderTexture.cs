// Stand-in for UnityEngine.RenderTexture (Unity engine): a render target that nothing renders into.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public int depth;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public void Release()
		{
		}
	}
}
