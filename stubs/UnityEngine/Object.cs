// Stand-in for UnityEngine.Object: name, instance id, Destroy at the end of the frame with Unity's "fake null", Instantiate and the object finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextInstanceId = 1;

		int m_instanceId;
		string m_name = string.Empty;
		internal bool m_destroyed;
		internal bool m_destroyPending;

		public Object()
		{
			m_instanceId = s_nextInstanceId++;
		}

		/// <summary>The object's name; a component's name is its GameObject's name.</summary>
		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}

		internal virtual string GetObjectName()
		{
			return m_name;
		}

		internal virtual void SetObjectName(string value)
		{
			m_name = value ?? string.Empty;
		}

		public int GetInstanceID()
		{
			return m_instanceId;
		}

		internal void NewInstanceId()
		{
			m_instanceId = s_nextInstanceId++;
		}

		/// <summary>A member-by-member copy with its own instance id (Instantiate of an asset).</summary>
		internal Object CloneShallow()
		{
			Object copy = (Object)MemberwiseClone();
			copy.NewInstanceId();
			copy.m_destroyed = false;
			copy.m_destroyPending = false;
			return copy;
		}

		/// <summary>False once the object has been destroyed; such an object compares equal to null.</summary>
		internal bool IsAlive
		{
			get { return !m_destroyed; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object otherObject = other as Object;
			if (otherObject is null && other != null)
			{
				return false;
			}
			return CompareBaseObjects(this, otherObject);
		}

		public override int GetHashCode()
		{
			return m_instanceId;
		}

		static bool CompareBaseObjects(Object a, Object b)
		{
			bool aNull = a is null;
			bool bNull = b is null;
			if (aNull && bNull)
			{
				return true;
			}
			if (bNull)
			{
				return !a.IsAlive;
			}
			if (aNull)
			{
				return !b.IsAlive;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y)
		{
			return CompareBaseObjects(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !CompareBaseObjects(x, y);
		}

		public static implicit operator bool(Object exists)
		{
			return !CompareBaseObjects(exists, null);
		}

		/// <summary>Destroys the object at the end of the current frame (a GameObject with its children and components).</summary>
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		/// <summary>Destroys the object once t seconds of game time have passed, at the end of that frame.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (obj is null || obj.m_destroyed)
			{
				return;
			}
			EngineWorld.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj is null || obj.m_destroyed)
			{
				return;
			}
			EngineWorld.DestroyNow(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		/// <summary>Keeps the object's whole hierarchy (from its root) alive across non-additive scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go is null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (go is null || go.m_destroyed)
			{
				return;
			}
			go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		/// <summary>A copy of original: for a GameObject (or a component) the whole tree with its components'
		/// serialized field values, references inside the tree pointing at the copies; Awake/OnEnable run on the copy.</summary>
		public static Object Instantiate(Object original)
		{
			return EngineSerialization.Instantiate(original, null, false, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return EngineSerialization.Instantiate(original, null, false, position, rotation);
		}

		/// <summary>The first live object of the type in the scene, on an active GameObject; null when there is none.</summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineWorld.FindObjects(type, true))
			{
				return o;
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectOfType(typeof(T)) as T;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> found = EngineWorld.FindObjects(typeof(T), true);
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = (T)found[i];
			}
			return result;
		}
	}
}
