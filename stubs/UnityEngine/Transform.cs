// Stand-in for UnityEngine.Transform (Unity engine): hierarchy and TRS composed through the parents; Find on a placeholder makes the missing children blank.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 m_localPosition = Vector3.zero;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;
		Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		internal Transform()
		{
			hasChanged = true;
		}

		public bool hasChanged { get; set; }

		void MarkChanged()
		{
			hasChanged = true;
			foreach (Transform c in m_children)
			{
				c.MarkChanged();
			}
		}

		internal void CopyLocal(Transform t)
		{
			m_localPosition = t.m_localPosition;
			m_localRotation = t.m_localRotation;
			m_localScale = t.m_localScale;
		}

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set
			{
				m_localPosition = value;
				MarkChanged();
			}
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set
			{
				m_localRotation = value;
				MarkChanged();
			}
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set
			{
				m_localScale = value;
				MarkChanged();
			}
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return (object)m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_localRotation * Vector3.Scale(m_localScale, p) + m_localPosition;
			return (object)m_parent == null ? v : m_parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if ((object)m_parent != null)
			{
				p = m_parent.InverseTransformPoint(p);
			}
			return DivScale(Quaternion.Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
		}

		static Vector3 DivScale(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return (object)m_parent == null ? this : m_parent.root; }
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == (object)m_parent)
			{
				return;
			}
			for (Transform t = p; (object)t != null; t = t.m_parent)
			{
				if ((object)t == (object)this)
				{
					throw new InvalidOperationException("A transform can not be its own ancestor.");
				}
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			List<Component> before = PlayerLoop.ActiveBehaviours(gameObject);
			SetParentRaw(p);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScale = (object)p == null ? scale : DivScale(scale, p.lossyScale);
			}
			PlayerLoop.ActivityChanged(gameObject, before);
		}

		internal void SetParentRaw(Transform p)
		{
			if ((object)m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = p;
			if ((object)p != null)
			{
				p.m_children.Add(this);
			}
			MarkChanged();
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_children.Count)
			{
				throw new UnityException("Transform child out of bounds");
			}
			return m_children[index];
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if ((object)t == null)
				{
					return null;
				}
				Transform found = null;
				if (part == "..")
				{
					found = t.m_parent;
				}
				else
				{
					foreach (Transform c in t.m_children)
					{
						if (c.name == part)
						{
							found = c;
							break;
						}
					}
				}
				if ((object)found == null && part != ".." && t.gameObject.m_placeholder)
				{
					GameObject blank = new GameObject(part, t.gameObject.m_asset);
					blank.m_placeholder = true;
					blank.transform.SetParentRaw(t);
					found = blank.transform;
				}
				t = found;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; (object)t != null; t = t.m_parent)
			{
				if ((object)t == (object)p)
				{
					return true;
				}
			}
			return false;
		}

		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}
	}
}
