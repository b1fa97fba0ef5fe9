// Stand-in for Unity's Component and Behaviour: a part attached to a GameObject, forwarding lookups and messages to it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;
		internal bool m_started;
		internal bool m_enableCalled;
		internal bool m_startQueued;
		// while its Awake runs (a wake asked for meanwhile waits for it to end)
		internal bool m_inAwake;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject is null ? null : m_gameObject.transform; }
		}

		internal override string GetObjectName()
		{
			return m_gameObject is null ? base.GetObjectName() : m_gameObject.name;
		}

		internal override void SetObjectName(string value)
		{
			if (m_gameObject is null)
			{
				base.SetObjectName(value);
			}
			else
			{
				m_gameObject.name = value;
			}
		}

		/// <summary>Whether this component takes part in the frame (Behaviours also need to be enabled).</summary>
		internal virtual bool IsEnabledForLifecycle
		{
			get { return true; }
		}

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_gameObject.CompareTag(tag);
		}

		public Component GetComponent(Type type)
		{
			return m_gameObject.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInParent<T>()
		{
			return m_gameObject.GetComponentInParent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_gameObject.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_gameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			m_gameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			m_gameObject.SendMessage(methodName, value);
		}

		// Unity 4's shortcut properties: the GameObject's component of that kind.
		public Renderer renderer
		{
			get { return m_gameObject.renderer; }
		}

		public Rigidbody rigidbody
		{
			get { return m_gameObject.rigidbody; }
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		/// <summary>Enabled behaviours get Start/FixedUpdate/Update/LateUpdate; turning it on or off calls OnEnable/OnDisable while the GameObject is active.</summary>
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
				{
					return;
				}
				m_enabled = value;
				EngineWorld.OnBehaviourEnabledChanged(this);
			}
		}

		internal void SetEnabledRaw(bool value)
		{
			m_enabled = value;
		}

		internal override bool IsEnabledForLifecycle
		{
			get { return m_enabled; }
		}
	}
}
