// Stand-in for the core of Unity's player: the list of live objects, the lifecycle messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy) found by name through reflection, messages, destruction and the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineWorld
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Component> s_components = new List<Component>();
		static readonly List<Component> s_startQueue = new List<Component>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> s_delayedDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<ValueTuple<Type, string, Type>, MethodInfo> s_messageCache = new Dictionary<ValueTuple<Type, string, Type>, MethodInfo>();
		static Dictionary<string, Type> s_typesByName;
		static List<Type> s_gameTypes;

		const BindingFlags DeclaredInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// ---- registry ----

		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
		}

		internal static IEnumerable<GameObject> AllObjects
		{
			get { return s_objects; }
		}

		internal static List<GameObject> Roots()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in s_objects)
			{
				if (!go.m_destroyed && go.transform.m_parent is null)
				{
					roots.Add(go);
				}
			}
			return roots;
		}

		/// <summary>Live scene objects of the type: GameObjects, or components (on active GameObjects when activeOnly).</summary>
		internal static List<Object> FindObjects(Type type, bool activeOnly)
		{
			List<Object> found = new List<Object>();
			if (type == typeof(GameObject) || type == typeof(Object))
			{
				foreach (GameObject go in s_objects)
				{
					if (!go.m_destroyed && (!activeOnly || go.activeInHierarchy))
					{
						found.Add(go);
					}
				}
				if (type == typeof(GameObject))
				{
					return found;
				}
			}
			foreach (Component c in s_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c) && (!activeOnly || c.m_gameObject.activeInHierarchy))
				{
					found.Add(c);
				}
			}
			return found;
		}

		/// <summary>GameObject.Find: a name, or a path of names from a root joined by '/'; active objects only. A name may end in
		/// "#n", the n-th (from 1) of the active objects of that name that lie side by side (list rows, icons).</summary>
		internal static GameObject FindGameObject(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			int n;
			if (name.IndexOf('/') < 0)
			{
				name = SplitIndex(name, out n);
				foreach (GameObject go in s_objects)
				{
					if (!go.m_destroyed && go.name == name && go.activeInHierarchy && --n <= 0)
					{
						return go;
					}
				}
				return null;
			}
			string[] parts = name.TrimStart('/').Split('/');
			string rootName = SplitIndex(parts[0], out n);
			foreach (GameObject root in Roots())
			{
				if (root.name != rootName || !root.activeInHierarchy || --n > 0)
				{
					continue;
				}
				GameObject hit = FindPath(root.transform, parts, 1);
				if (!(hit is null) || n == 0)
				{
					return hit;
				}
			}
			return null;
		}

		static GameObject FindPath(Transform t, string[] parts, int index)
		{
			if (index == parts.Length)
			{
				return t.m_gameObject;
			}
			int n;
			string name = SplitIndex(parts[index], out n);
			foreach (Transform child in t.m_children)
			{
				if (child.name == name && child.m_gameObject.activeSelf && --n <= 0)
				{
					GameObject hit = FindPath(child, parts, index + 1);
					if (!(hit is null) || n == 0)
					{
						return hit;
					}
				}
			}
			return null;
		}

		// "name#n" -> name, and n (0 when the name gives none: the first that leads on)
		static string SplitIndex(string part, out int n)
		{
			int hash = part.LastIndexOf('#');
			if (hash > 0 && int.TryParse(part.Substring(hash + 1), out n) && n > 0)
			{
				return part.Substring(0, hash);
			}
			n = 0;
			return part;
		}

		internal static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> found, bool firstOnly)
		{
			if (!includeInactive && !go.activeInHierarchy && !go.m_isAsset)
			{
				return;
			}
			foreach (Component c in go.m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
				{
					found.Add(c);
					if (firstOnly)
					{
						return;
					}
				}
			}
			foreach (Transform child in go.transform.m_children)
			{
				CollectInChildren(child.m_gameObject, type, includeInactive, found, firstOnly);
				if (firstOnly && found.Count > 0)
				{
					return;
				}
			}
		}

		internal static T[] ToArray<T>(Component[] components)
		{
			T[] result = new T[components.Length];
			for (int i = 0; i < components.Length; i++)
			{
				result[i] = (T)(object)components[i];
			}
			return result;
		}

		/// <summary>A type of the game (or the stand-ins) by its name or full name.</summary>
		internal static Type FindTypeByName(string name)
		{
			if (s_typesByName == null)
			{
				Dictionary<string, Type> map = new Dictionary<string, Type>();
				foreach (Type t in GameTypes())
				{
					if (!map.ContainsKey(t.Name))
					{
						map[t.Name] = t;
					}
					if (t.FullName != null)
					{
						map[t.FullName] = t;
					}
				}
				s_typesByName = map;
			}
			Type found;
			return s_typesByName.TryGetValue(name, out found) ? found : null;
		}

		/// <summary>The types of the program's own assemblies (not the framework's).</summary>
		internal static List<Type> GameTypes()
		{
			if (s_gameTypes != null)
			{
				return s_gameTypes;
			}
			List<Type> types = new List<Type>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				string an = a.GetName().Name;
				if (a.IsDynamic || an.StartsWith("System", StringComparison.Ordinal) || an.StartsWith("Microsoft", StringComparison.Ordinal)
					|| an == "mscorlib" || an == "netstandard")
				{
					continue;
				}
				Type[] ts;
				try
				{
					ts = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					ts = e.Types;
				}
				foreach (Type t in ts)
				{
					if (t != null)
					{
						types.Add(t);
					}
				}
			}
			s_gameTypes = types;
			return types;
		}

		// ---- components and lifecycle ----

		/// <summary>Attaches a new component without running any message (RequireComponent's parts come first).</summary>
		internal static Component AddComponentRaw(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
			{
				Debug.LogError("AddComponent: cannot add " + (type == null ? "null" : type.Name) + " to " + go.name);
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				{
					if (required != null && typeof(Component).IsAssignableFrom(required) && !required.IsAbstract
						&& required != type && go.FindOwnComponent(required) is null)
					{
						AddComponentRaw(go, required);
					}
				}
			}
			return AttachNew(go, type);
		}

		/// <summary>Attaches a new component of exactly this type, nothing else (for copies).</summary>
		internal static Component AttachNew(GameObject go, Type type)
		{
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			c.m_gameObject = go;
			go.m_components.Add(c);
			if (!go.m_isAsset)
			{
				s_components.Add(c);
			}
			return c;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go.m_destroyed)
			{
				return null;
			}
			int before = go.m_components.Count;
			Component c = AddComponentRaw(go, type);
			if (c is null)
			{
				return null;
			}
			// the component and the ones RequireComponent added with it
			for (int i = before; i < go.m_components.Count; i++)
			{
				WakeComponent(go.m_components[i]);
			}
			return c;
		}

		/// <summary>Awake (once) and OnEnable for a component on an active GameObject; queues its Start.</summary>
		internal static void WakeComponent(Component c)
		{
			if (c.m_destroyed || c.m_inAwake || c.m_gameObject.m_isAsset || !c.m_gameObject.activeInHierarchy)
			{
				return;
			}
			if (!c.m_awoken)
			{
				c.m_awoken = true;
				c.m_inAwake = true;
				try
				{
					CallMessage(c, "Awake");
				}
				finally
				{
					c.m_inAwake = false;
				}
			}
			if (!c.m_destroyed && c.IsEnabledForLifecycle && !c.m_enableCalled && c.m_gameObject.activeInHierarchy)
			{
				c.m_enableCalled = true;
				CallMessage(c, "OnEnable");
			}
			if (!c.m_started && !c.m_startQueued)
			{
				c.m_startQueued = true;
				s_startQueue.Add(c);
			}
		}

		static void SleepComponent(Component c)
		{
			if (c.m_enableCalled)
			{
				c.m_enableCalled = false;
				CallMessage(c, "OnDisable");
			}
		}

		/// <summary>Wakes every component of the active objects of the tree, parents before children.</summary>
		internal static void WakeTree(GameObject go)
		{
			if (go.m_destroyed || !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.m_components.ToArray())
			{
				WakeComponent(c);
			}
			foreach (Transform child in go.transform.m_children.ToArray())
			{
				WakeTree(child.m_gameObject);
			}
		}

		static void CollectTree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.m_children)
			{
				CollectTree(child.m_gameObject, into);
			}
		}

		/// <summary>Runs a change of active state or parent, then the OnEnable/OnDisable (and first Awake) of the objects whose
		/// activeInHierarchy it changed.</summary>
		internal static void ChangeActivation(GameObject go, Action change)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			bool[] before = new bool[tree.Count];
			for (int i = 0; i < tree.Count; i++)
			{
				before[i] = tree[i].activeInHierarchy;
			}
			change();
			if (go.m_isAsset || go.m_destroyed)
			{
				return;
			}
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject node = tree[i];
				bool now = node.activeInHierarchy;
				if (before[i] && !now)
				{
					foreach (Component c in node.m_components.ToArray())
					{
						SleepComponent(c);
					}
					EngineCoroutines.StopAllOn(node);
				}
			}
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject node = tree[i];
				if (!before[i] && node.activeInHierarchy)
				{
					foreach (Component c in node.m_components.ToArray())
					{
						WakeComponent(c);
					}
				}
			}
		}

		internal static void OnBehaviourEnabledChanged(Behaviour b)
		{
			if (b.m_destroyed || b.m_gameObject is null || !b.m_gameObject.activeInHierarchy || !b.m_awoken)
			{
				return;
			}
			if (b.enabled)
			{
				WakeComponent(b);
			}
			else
			{
				SleepComponent(b);
			}
		}

		// ---- messages ----

		/// <summary>The method a message of that name reaches on the type: declared on it or a base, any access.
		/// With an argument: a one-parameter method taking it, else a parameterless one.</summary>
		internal static MethodInfo FindMessage(Type type, string name, bool withArgument, object argument)
		{
			// the argument's type decides the method (void: a null argument; EngineWorld: no argument)
			ValueTuple<Type, string, Type> key = new ValueTuple<Type, string, Type>(type, name,
				withArgument ? (argument == null ? typeof(void) : argument.GetType()) : typeof(EngineWorld));
			MethodInfo found;
			if (s_messageCache.TryGetValue(key, out found))
			{
				return found;
			}
			MethodInfo noArg = null;
			MethodInfo oneArg = null;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(DeclaredInstance))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
					{
						continue;
					}
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && noArg == null)
					{
						noArg = m;
					}
					else if (ps.Length == 1 && oneArg == null && withArgument)
					{
						Type pt = ps[0].ParameterType;
						if (argument == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(argument))
						{
							oneArg = m;
						}
					}
				}
				if (noArg != null || oneArg != null)
				{
					// the most derived declaration wins, as with overriding
					break;
				}
			}
			found = oneArg ?? noArg;
			s_messageCache[key] = found;
			return found;
		}

		/// <summary>Invokes the method; an exception inside it is logged and swallowed, as Unity does.</summary>
		internal static object InvokeRaw(object target, MethodInfo method, object argument)
		{
			try
			{
				return method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		/// <summary>Calls a message on the component if it has it; one returning IEnumerator starts as a coroutine. True when it had it.</summary>
		internal static bool CallMessage(Component c, string name, object argument = null, bool withArgument = false)
		{
			MethodInfo m = FindMessage(c.GetType(), name, withArgument, argument);
			if (m == null)
			{
				return false;
			}
			object result = InvokeRaw(c, m, argument);
			IEnumerator routine = result as IEnumerator;
			if (routine != null && c is MonoBehaviour && !c.m_destroyed)
			{
				((MonoBehaviour)c).StartCoroutine(routine);
			}
			return true;
		}

		internal static bool SendMessage(GameObject go, string methodName, object value, bool withArgument, SendMessageOptions options)
		{
			bool received = false;
			if (!go.m_destroyed)
			{
				foreach (Component c in go.m_components.ToArray())
				{
					if (!c.m_destroyed && !(c is Transform))
					{
						received |= CallMessage(c, methodName, value, withArgument);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
			return received;
		}

		/// <summary>A message with arguments given as text (the player's send, a scene's binding): each component's method of
		/// that name whose parameters take the words, each converted to its parameter's type (a single string parameter takes
		/// the whole text). True when one received it.</summary>
		internal static bool SendMessageText(GameObject go, string methodName, string text, string[] words)
		{
			bool received = false;
			foreach (Component c in go.m_components.ToArray())
			{
				if (c.m_destroyed || c is Transform)
				{
					continue;
				}
				if (words.Length == 0)
				{
					received |= CallMessage(c, methodName);
					continue;
				}
				MethodInfo found = null;
				for (Type t = c.GetType(); t != null && t != typeof(object) && found == null; t = t.BaseType)
				{
					object[] args = null;
					foreach (MethodInfo m in t.GetMethods(DeclaredInstance))
					{
						ParameterInfo[] ps = m.GetParameters();
						if (m.Name != methodName || m.IsGenericMethodDefinition || ps.Length == 0)
						{
							continue;
						}
						args = ps.Length == 1 && ps[0].ParameterType == typeof(string) ? new object[] { text } : ConvertWords(words, ps);
						if (args != null)
						{
							found = m;
							break;
						}
					}
					if (found != null)
					{
						received = true;
						IEnumerator routine = InvokeArgs(c, found, args) as IEnumerator;
						if (routine != null && c is MonoBehaviour && !c.m_destroyed)
						{
							((MonoBehaviour)c).StartCoroutine(routine);
						}
					}
				}
				if (found == null)
				{
					// a method without parameters takes the message whatever its text, as SendMessage does
					received |= CallMessage(c, methodName);
				}
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
			return received;
		}

		internal static object[] ConvertWords(string[] words, ParameterInfo[] ps)
		{
			if (words.Length != ps.Length)
			{
				return null;
			}
			object[] args = new object[words.Length];
			for (int i = 0; i < words.Length; i++)
			{
				Type pt = ps[i].ParameterType;
				try
				{
					args[i] = pt == typeof(string) ? words[i]
						: pt.IsEnum ? Enum.Parse(pt, words[i], true)
						: Convert.ChangeType(words[i], pt, System.Globalization.CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
					return null;
				}
			}
			return args;
		}

		internal static object InvokeArgs(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (delay > 0f)
			{
				s_delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			if (!obj.m_destroyPending)
			{
				obj.m_destroyPending = true;
				s_destroyQueue.Add(obj);
			}
		}

		/// <summary>Destroys the objects whose Destroy was asked for (delayed ones once their time has come).</summary>
		internal static void ProcessDestroys()
		{
			for (int i = 0; i < s_delayedDestroys.Count; i++)
			{
				if (Time.time >= s_delayedDestroys[i].Value)
				{
					Object o = s_delayedDestroys[i].Key;
					s_delayedDestroys.RemoveAt(i--);
					if (!o.m_destroyed)
					{
						ScheduleDestroy(o, 0f);
					}
				}
			}
			while (s_destroyQueue.Count > 0)
			{
				Object[] batch = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object o in batch)
				{
					o.m_destroyPending = false;
					if (!o.m_destroyed)
					{
						DestroyNow(o);
					}
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (!(go is null))
			{
				DestroyGameObject(go);
				return;
			}
			Component c = obj as Component;
			if (!(c is null))
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed.");
					return;
				}
				if (c.m_gameObject is null)
				{
					c.m_destroyed = true;
					return;
				}
				bool wasActive = c.m_gameObject.activeInHierarchy;
				if (wasActive)
				{
					SleepComponent(c);
				}
				if (c.m_awoken)
				{
					CallMessage(c, "OnDestroy");
				}
				if (c is MonoBehaviour)
				{
					EngineCoroutines.StopAll((MonoBehaviour)c);
				}
				c.m_destroyed = true;
				c.m_gameObject.m_components.Remove(c);
				s_components.Remove(c);
				return;
			}
			obj.m_destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject node in tree)
			{
				if (node.activeInHierarchy)
				{
					foreach (Component c in node.m_components.ToArray())
					{
						SleepComponent(c);
					}
				}
			}
			foreach (GameObject node in tree)
			{
				foreach (Component c in node.m_components.ToArray())
				{
					if (c.m_awoken && !c.m_destroyed)
					{
						CallMessage(c, "OnDestroy");
					}
				}
				EngineCoroutines.StopAllOn(node);
			}
			go.transform.SetParentRaw(null);
			foreach (GameObject node in tree)
			{
				node.m_destroyed = true;
				foreach (Component c in node.m_components)
				{
					c.m_destroyed = true;
					s_components.Remove(c);
				}
				s_objects.Remove(node);
			}
		}

		// ---- the frame ----

		/// <summary>Start for the components woken since the last frame (enabled and active ones; the others wait).</summary>
		static void RunStarts()
		{
			for (int pass = 0; pass < 8 && s_startQueue.Count > 0; pass++)
			{
				Component[] batch = s_startQueue.ToArray();
				s_startQueue.Clear();
				foreach (Component c in batch)
				{
					c.m_startQueued = false;
					if (c.m_destroyed || c.m_started)
					{
						continue;
					}
					if (!c.m_gameObject.activeInHierarchy || !c.IsEnabledForLifecycle)
					{
						// Start waits until it is enabled again (WakeComponent queues it then)
						continue;
					}
					c.m_started = true;
					CallMessage(c, "Start");
				}
			}
		}

		static void RunUpdates(string message)
		{
			foreach (Component c in s_components.ToArray())
			{
				if (!c.m_destroyed && c.m_started && c.IsEnabledForLifecycle && c.m_gameObject.activeInHierarchy)
				{
					CallMessage(c, message);
				}
			}
		}

		/// <summary>One frame: Start, FixedUpdate, the physics step (trigger and contact messages), Update, coroutines, LateUpdate, end-of-frame coroutines, destruction, scene loads, the finger's next phase.</summary>
		internal static void RunFrame()
		{
			Time.Advance();
			RunStarts();
			RunUpdates("FixedUpdate");
			EnginePhysics.Step();
			RunUpdates("Update");
			EngineCoroutines.Run(false);
			RunUpdates("LateUpdate");
			ProcessDestroys();
			EngineCoroutines.Run(true);
			ProcessDestroys();
			EngineScenes.ProcessLoads();
			ProcessDestroys();
			Input.EndFrame();
		}

		/// <summary>Destroys every object (running OnDisable/OnDestroy) and forgets pending work.</summary>
		internal static void Clear()
		{
			foreach (GameObject root in Roots())
			{
				DestroyGameObject(root);
			}
			s_objects.Clear();
			s_components.Clear();
			s_startQueue.Clear();
			s_destroyQueue.Clear();
			s_delayedDestroys.Clear();
			EngineCoroutines.Clear();
		}
	}
}
