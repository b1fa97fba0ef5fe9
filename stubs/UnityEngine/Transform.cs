// Stand-in for Unity's Transform: parent and children, lookup by path, and a simple placement (world position = parent's world position + local position scaled by the parents' scales; rotations are stored values).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1,
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition = new Vector3(0f, 0f, 0f);
		Quaternion m_localRotation = new Quaternion(0f, 0f, 0f, 1f);
		Vector3 m_localScale = new Vector3(1f, 1f, 1f);

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		/// <summary>Moves this object under parent (null: to the scene root), keeping its world placement when worldPositionStays.</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, m_parent))
			{
				return;
			}
			for (Transform t = parent; !(t is null); t = t.m_parent)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("SetParent: " + name + " cannot become a child of its own descendant");
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			GameObject go = m_gameObject;
			EngineWorld.ChangeActivation(go, delegate
			{
				if (!(m_parent is null))
				{
					m_parent.m_children.Remove(this);
				}
				m_parent = parent;
				if (!(parent is null))
				{
					parent.m_children.Add(this);
				}
			});
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = parent is null ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
				m_localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
			}
		}

		internal void SetParentRaw(Transform parent)
		{
			if (!(m_parent is null))
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = parent;
			if (!(parent is null))
			{
				parent.m_children.Add(this);
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (!(t.m_parent is null))
				{
					t = t.m_parent;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_children.Count)
			{
				throw new UnityException("Transform child out of bounds");
			}
			return m_children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(m_children).GetEnumerator();
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; !(t is null); t = t.m_parent)
			{
				if (ReferenceEquals(t, parent))
				{
					return true;
				}
			}
			return false;
		}

		public void SetSiblingIndex(int index)
		{
			// This stub leaves a root object where it is, while Unity also reorders the scene's
			// root objects.
			if (m_parent is null)
			{
				return;
			}
			List<Transform> siblings = m_parent.m_children;
			siblings.Remove(this);
			siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
		}

		/// <summary>The descendant at a path of child names joined by '/', inactive ones included; null when there is none.
		/// Under a placeholder the missing children of the path are supplied.</summary>
		public Transform Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform child in t.m_children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next is null)
				{
					if (!t.m_gameObject.m_supplies)
					{
						return null;
					}
					next = EngineSerialization.SupplyChild(t.m_gameObject, part).transform;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		/// <summary>The product of the scales of this object and its parents.</summary>
		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_localScale;
				for (Transform t = m_parent; !(t is null); t = t.m_parent)
				{
					s = Vector3.Scale(s, t.m_localScale);
				}
				return s;
			}
		}

		/// <summary>
		/// In this stub the parents' rotations play no part: the world position is the parent's
		/// world position plus the local position scaled by the parents' scales, and the setter
		/// undoes that same sum, while Unity also rotates the local position by the parent's
		/// rotation.
		/// </summary>
		public Vector3 position
		{
			get
			{
				if (m_parent is null)
				{
					return m_localPosition;
				}
				return m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition);
			}
			set
			{
				if (m_parent is null)
				{
					m_localPosition = value;
					return;
				}
				Vector3 offset = value - m_parent.position;
				Vector3 s = m_parent.lossyScale;
				m_localPosition = new Vector3(Div(offset.x, s.x), Div(offset.y, s.y), Div(offset.z, s.z));
			}
		}

		public Quaternion rotation
		{
			get
			{
				return m_parent is null ? m_localRotation : m_parent.rotation * m_localRotation;
			}
			set
			{
				m_localRotation = m_parent is null ? value : Inverse(m_parent.rotation) * value;
			}
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0f, 0f, 1f); }
		}

		/// <summary>Local point to world: the world position plus the point scaled by the world scale.</summary>
		public Vector3 TransformPoint(Vector3 position)
		{
			// Unity also rotates the point by this object's world rotation before adding it; this
			// stub only scales it.
			return this.position + Vector3.Scale(lossyScale, position);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Matrix4x4 localToWorldMatrix
		{
			get { return Matrix4x4.TRS(position, rotation, lossyScale); }
		}

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);
		}

		public void Rotate(Vector3 eulerAngles)
		{
			Rotate(eulerAngles, Space.Self);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
			{
				m_localRotation = m_localRotation * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
		}

		/// <summary>Turns the forward axis towards the point.</summary>
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
		}

		static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n <= 0f)
			{
				return new Quaternion(0f, 0f, 0f, 1f);
			}
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
	}
}
