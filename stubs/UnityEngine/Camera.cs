// Stand-in for UnityEngine.Camera (Unity engine): keeps its settings and does the projection maths; Render draws nothing.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.tag == "MainCamera")
					{
						return c;
					}
				}
				return null;
			}
		}

		public float pixelWidth
		{
			get { return targetTexture != null ? targetTexture.width : Screen.width; }
		}

		public float pixelHeight
		{
			get { return targetTexture != null ? targetTexture.height : Screen.height; }
		}

		public float aspect
		{
			get { return pixelWidth / pixelHeight; }
		}

		public void Render()
		{
		}

		// Half extents of the view at distance 1 (perspective) or of the box (orthographic).
		Vector2 HalfExtents()
		{
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtents();
			float scale = orthographic || p.z == 0f ? 1f : 1f / p.z;
			return new Vector3(0.5f + p.x * scale / (2f * half.x), 0.5f + p.y * scale / (2f * half.y), p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtents();
			float scale = orthographic ? 1f : position.z;
			Vector3 p = new Vector3((position.x - 0.5f) * 2f * half.x * scale, (position.y - 0.5f) * 2f * half.y * scale, position.z);
			return transform.position + transform.rotation * p;
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewportPoint(position);
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, farClipPlane));
			return new Ray(near, far - near);
		}
	}
}
