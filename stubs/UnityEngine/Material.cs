// Stand-in for UnityEngine.Material (Unity engine): keeps its shader, colours, floats, textures and matrices.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, object> m_props = new Dictionary<string, object>();

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_props = new Dictionary<string, object>(source.m_props);
		}

		internal Material()
		{
		}

		internal override void OnCloned()
		{
			m_props = new Dictionary<string, object>(m_props);
		}

		T Get<T>(string prop, T fallback)
		{
			object v;
			return m_props.TryGetValue(prop, out v) && v is T ? (T)v : fallback;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return Get("_MainTex_Offset", Vector2.zero); }
			set { m_props["_MainTex_Offset"] = value; }
		}

		public void SetColor(string propertyName, Color value)
		{
			m_props[propertyName] = value;
		}

		public Color GetColor(string propertyName)
		{
			return Get(propertyName, Color.white);
		}

		public void SetFloat(string propertyName, float value)
		{
			m_props[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			return Get(propertyName, 0f);
		}

		public void SetTexture(string propertyName, Texture value)
		{
			m_props[propertyName] = value;
		}

		public Texture GetTexture(string propertyName)
		{
			return Get<Texture>(propertyName, null);
		}

		public void SetMatrix(string propertyName, Matrix4x4 value)
		{
			m_props[propertyName] = value;
		}

		public string GetTag(string tag, bool searchFallbacks)
		{
			return "";
		}
	}
}
