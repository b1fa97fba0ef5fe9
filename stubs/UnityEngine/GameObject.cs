// Stand-in for Unity's GameObject: a named node of the scene with a Transform, components, active state, tag, layer and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		Transform m_transform;
		bool m_activeSelf = true;
		string m_tag = "Untagged";
		int m_layer;

		internal bool m_dontDestroyOnLoad;
		// An asset (a prefab placeholder from Resources): outside the scene, never updated.
		internal bool m_isAsset;
		// Stands for content nobody wrote down (a prefab placeholder, its copies, objects made for serialized
		// fields): asked for a component or a child it does not have, it supplies one.
		internal bool m_supplies;
		// Made by the stand-in to fill a serialized field (or supplied as a missing child), not by the game.
		internal bool m_fillerMade;
		// How deep below the object that started the filling this object is.
		internal int m_fillDepth;
		// The root object a scene load made for the scene (it stands in for the scene file's root object, so it supplies too).
		internal bool m_sceneRoot;
		// The handlers a described prefab's inspector binds, bound again on each copy of it.
		internal System.Text.Json.JsonElement? m_bindings;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_isAsset = asset;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!asset)
			{
				EngineWorld.Register(this);
			}
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return m_tag; }
			set { m_tag = value ?? "Untagged"; }
		}

		public bool CompareTag(string tag)
		{
			return m_tag == tag;
		}

		public int layer
		{
			get { return m_layer; }
			set { m_layer = value; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		/// <summary>Active itself and all its parents.</summary>
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; !(t is null); t = t.m_parent)
				{
					if (!t.m_gameObject.m_activeSelf)
					{
						return false;
					}
				}
				return !m_destroyed && !m_isAsset;
			}
		}

		/// <summary>Activating runs Awake (first time) and OnEnable on the components that become active;
		/// deactivating runs OnDisable and stops their coroutines.</summary>
		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed)
			{
				return;
			}
			EngineWorld.ChangeActivation(this, delegate { m_activeSelf = value; });
		}

		internal void SetActiveRaw(bool value)
		{
			m_activeSelf = value;
		}

		public static GameObject Find(string name)
		{
			return EngineWorld.FindGameObject(name);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds the component (and the ones its [RequireComponent] asks for); Awake and OnEnable run at once when the object is active.</summary>
		public Component AddComponent(Type componentType)
		{
			return EngineWorld.AddComponent(this, componentType);
		}

		public Component AddComponent(string className)
		{
			Type t = EngineWorld.FindTypeByName(className);
			if (t == null || !typeof(Component).IsAssignableFrom(t))
			{
				Debug.LogError("AddComponent: no component class named " + className);
				return null;
			}
			return AddComponent(t);
		}

		internal Component FindOwnComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(Type type)
		{
			Component found = FindOwnComponent(type);
			if (found is null && m_supplies)
			{
				found = EngineSerialization.Supply(this, type);
			}
			return found;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			EngineWorld.CollectInChildren(this, type, includeInactive, found, true);
			if (found.Count > 0)
			{
				return found[0];
			}
			return m_supplies ? EngineSerialization.Supply(this, type) : null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; !(t is null); t = t.m_parent)
			{
				// Unity skips inactive objects here; the stand-in looks at them too.
				Component c = t.m_gameObject.FindOwnComponent(type);
				if (!(c is null))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return EngineWorld.ToArray<T>(GetComponents(typeof(T)));
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return EngineWorld.ToArray<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			EngineWorld.CollectInChildren(this, type, includeInactive, found, false);
			return found.ToArray();
		}

		public T[] GetComponentsInParent<T>()
		{
			return GetComponentsInParent<T>(false);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<Component> found = new List<Component>();
			for (Transform t = m_transform; !(t is null); t = t.m_parent)
			{
				if (includeInactive || t.m_gameObject.activeInHierarchy)
				{
					foreach (Component c in t.m_gameObject.m_components)
					{
						if (!c.m_destroyed && c is T)
						{
							found.Add(c);
						}
					}
				}
			}
			return EngineWorld.ToArray<T>(found.ToArray());
		}

		public void SendMessage(string methodName)
		{
			EngineWorld.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			EngineWorld.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			EngineWorld.SendMessage(this, methodName, null, false, options);
		}

		// Unity 4's shortcut properties: the component of that kind, null when there is none.
		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}
	}
}
