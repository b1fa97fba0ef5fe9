// Stand-in for what a scene file holds besides its controller's fields: Resources/Scenes/<scene>.json names the controller of a scene that no class is named after ("controller": a MonoBehaviour's name) and the object that carries it ("root", else the scene's name), the objects the scene holds ("objects": component type names, each a root object of that name, or objects described as a prefab is; "children": field path of the controller -> names of the child objects laid out under that object, which supply what is asked of them; "components": path -> component type names the object there carries (a script marked to start hidden hides it), a path part naming a field, a field of one of the object's components, or a child object, "" the controller; "arrays": path of an array field -> names of the child objects laid out under the object holding it (those "children" laid out already are taken), whose components of the element type the array holds, or, for a plain serializable class, which lay out one element each), the values it sets ("values": path of a field or property -> value; "inactive": paths of the objects that start hidden; "prefabs": paths of the objects that are prefabs its scripts copy, assets outside the scene that never wake), the handlers its inspector binds ("bindings": path of an event list -> "Method", "path:Method" or "Method(arguments)", an argument naming a field or property path read when the handler runs, or a list of them, added to that list) and the objects two of its scripts share ("links": field path, its last part a field of the object reached or of one of its components -> the path whose object that field holds).
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class EngineSceneViews
	{
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static JsonElement? Read(string scene)
		{
			string file = Path.Combine(Resources.RootFolder, "Scenes", scene + ".json");
			if (!File.Exists(file))
			{
				return null;
			}
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			{
				return doc.RootElement.Clone();
			}
		}

		/// <summary>The controller class that the scene's view names (a scene whose controller is a class used by several scenes); null when none.</summary>
		internal static Type Controller(string scene)
		{
			JsonElement? view = Read(scene);
			JsonElement controller;
			if (view == null || !view.Value.TryGetProperty("controller", out controller))
			{
				return null;
			}
			Type type = EngineWorld.FindTypeByName(controller.GetString());
			if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type))
			{
				Debug.LogWarning("Scene " + scene + ": no MonoBehaviour " + controller.GetString());
				return null;
			}
			return type;
		}

		/// <summary>The name of the object that carries the scene's controller: the view's "root", else the scene's name.</summary>
		internal static string RootName(string scene)
		{
			JsonElement? view = Read(scene);
			JsonElement root;
			return view != null && view.Value.TryGetProperty("root", out root) ? root.GetString() : scene;
		}

		/// <summary>Makes the objects the scene holds (before its controller wakes, as a scene's objects all exist then).</summary>
		internal static void MakeObjects(string scene)
		{
			JsonElement? view = Read(scene);
			JsonElement objects;
			if (view == null || !view.Value.TryGetProperty("objects", out objects))
			{
				return;
			}
			foreach (JsonElement e in objects.EnumerateArray())
			{
				if (e.ValueKind == JsonValueKind.Object)
				{
					// an object described as a prefab is ({"name", "components": type -> field values, "children"})
					GameObject described = new GameObject(e.GetProperty("name").GetString());
					EngineSerialization.Describe(described, e);
					EngineWorld.WakeTree(described);
					continue;
				}
				string typeName = e.GetString();
				Type type = EngineWorld.FindTypeByName(typeName);
				if (type == null || !typeof(Component).IsAssignableFrom(type))
				{
					Debug.LogWarning("Scene " + scene + ": no component type " + typeName);
					continue;
				}
				GameObject go = new GameObject(typeName);
				Component c = EngineWorld.AddComponentRaw(go, type);
				if (!(c is null))
				{
					EngineSerialization.FillSerializedFields(c);
				}
				EngineWorld.WakeTree(go);
			}
		}

		/// <summary>Lays out under each named object of the controller the child objects the scene file puts there.</summary>
		internal static void MakeChildren(string scene, Component controller)
		{
			JsonElement? view = Read(scene);
			JsonElement children;
			if (view == null || !view.Value.TryGetProperty("children", out children))
			{
				return;
			}
			foreach (JsonProperty parent in children.EnumerateObject())
			{
				GameObject go = AsGameObject(Resolve(controller, parent.Name));
				if (go is null)
				{
					Debug.LogWarning("Scene " + scene + ": no object at " + parent.Name);
					continue;
				}
				foreach (JsonElement name in parent.Value.EnumerateArray())
				{
					EngineSerialization.SupplyChild(go, name.GetString());
				}
			}
		}

		/// <summary>Puts on each object named by a path from the controller the components the scene file gives it (before the scene wakes).</summary>
		internal static void AddComponents(string scene, Component controller)
		{
			JsonElement? view = Read(scene);
			JsonElement components;
			if (view == null || !view.Value.TryGetProperty("components", out components))
			{
				return;
			}
			foreach (JsonProperty entry in components.EnumerateObject())
			{
				GameObject go = AsGameObject(Resolve(controller, entry.Name));
				foreach (JsonElement e in entry.Value.EnumerateArray())
				{
					Type type = EngineWorld.FindTypeByName(e.GetString());
					Component c = go is null || type == null || !typeof(Component).IsAssignableFrom(type) ? null : EngineWorld.AddComponentRaw(go, type);
					if (c is null)
					{
						Debug.LogWarning("Scene " + scene + ": cannot put " + e.GetString() + " at " + entry.Name);
						continue;
					}
					if (EngineSerialization.IsDefaultInactive(type))
					{
						go.SetActiveRaw(false);
					}
					// a script the scene puts on an object has its fields filled as a scene's are, however deep the object lies
					go.m_fillDepth = 0;
					EngineSerialization.FillSerializedFields(c);
				}
			}
		}

		/// <summary>Fills each named array field (after the components are put) with child objects laid out under the object holding it.</summary>
		internal static void FillArrays(string scene, Component controller)
		{
			JsonElement? view = Read(scene);
			JsonElement arrays;
			if (view != null && view.Value.TryGetProperty("arrays", out arrays))
			{
				FillArrays(arrays, controller, "Scene " + scene);
			}
		}

		/// <summary>Fills each array field named by a path from the root (a scene's controller, a prefab's object) with the child
		/// objects of those names under the object holding it: the ones it has, else new ones laid out there.</summary>
		internal static void FillArrays(JsonElement arrays, object root, string where)
		{
			foreach (JsonProperty entry in arrays.EnumerateObject())
			{
				object owner;
				FieldInfo f = FieldAt(root, entry.Name, out owner);
				if (f == null || !f.FieldType.IsArray || AsGameObject(owner) is null)
				{
					Debug.LogWarning(where + ": no array at " + entry.Name);
					continue;
				}
				Type et = f.FieldType.GetElementType();
				Array array = Array.CreateInstance(et, entry.Value.GetArrayLength());
				int i = 0;
				foreach (JsonElement e in entry.Value.EnumerateArray())
				{
					Transform had = AsGameObject(owner).transform.Find(e.GetString());
					GameObject child = had != null ? had.gameObject : EngineSerialization.SupplyChild(AsGameObject(owner), e.GetString());
					array.SetValue(et == typeof(GameObject) ? child : typeof(Component).IsAssignableFrom(et) ? child.GetComponent(et) : PlainValue(et, child), i++);
				}
				f.SetValue(owner, array);
			}
		}

		// An element of a plain serializable class laid out as the object: its scene objects (components, GameObjects) are
		// children named after its fields, its other fields empty values.
		static object PlainValue(Type type, GameObject go)
		{
			object value = Activator.CreateInstance(type, true);
			foreach (FieldInfo f in type.GetFields(AnyInstance))
			{
				if (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))
				{
					GameObject child = EngineSerialization.SupplyChild(go, f.Name);
					f.SetValue(value, f.FieldType == typeof(GameObject) ? child : (object)child.GetComponent(f.FieldType));
				}
			}
			EngineSerialization.FillPlainObject(value, 0);
			return value;
		}

		/// <summary>Sets what the scene file sets besides objects (before the scene wakes): each "values" path from the controller,
		/// its last part a field or property of the object reached or of one of its components, to the value given; each object of
		/// "inactive" starts hidden, each of "prefabs" is an asset outside the scene (a row a list copies).</summary>
		internal static void SetValues(string scene, Component controller)
		{
			JsonElement? view = Read(scene);
			JsonElement values;
			if (view != null && view.Value.TryGetProperty("values", out values))
			{
				foreach (JsonProperty entry in values.EnumerateObject())
				{
					object owner;
					FieldInfo f = FieldAt(controller, entry.Name, out owner);
					PropertyInfo p = f != null ? null : PropertyAt(controller, entry.Name, out owner);
					if (f != null)
					{
						SetField(f, owner, EngineJson.Convert(entry.Value, f.FieldType));
					}
					else if (p != null)
					{
						p.SetValue(owner, EngineJson.Convert(entry.Value, p.PropertyType), null);
					}
					else
					{
						Debug.LogWarning("Scene " + scene + ": no value at " + entry.Name);
					}
				}
			}
			JsonElement inactive;
			if (view != null && view.Value.TryGetProperty("inactive", out inactive))
			{
				foreach (JsonElement path in inactive.EnumerateArray())
				{
					GameObject go = AsGameObject(Resolve(controller, path.GetString()));
					if (go is null)
					{
						Debug.LogWarning("Scene " + scene + ": no object at " + path.GetString());
						continue;
					}
					go.SetActiveRaw(false);
				}
			}
			JsonElement prefabs;
			if (view != null && view.Value.TryGetProperty("prefabs", out prefabs))
			{
				foreach (JsonElement path in prefabs.EnumerateArray())
				{
					GameObject go = AsGameObject(Resolve(controller, path.GetString()));
					if (go is null)
					{
						Debug.LogWarning("Scene " + scene + ": no object at " + path.GetString());
						continue;
					}
					MakeAsset(go);
				}
			}
		}

		static void MakeAsset(GameObject go)
		{
			go.m_isAsset = true;
			foreach (Transform child in go.transform)
			{
				MakeAsset(child.gameObject);
			}
		}

		// The property that a path from the root names (its last name) on what the path before it reaches, else on one of that
		// object's components, as FieldAt finds a field.
		static PropertyInfo PropertyAt(object root, string path, out object owner)
		{
			int dot = path.LastIndexOf('.');
			string name = path.Substring(dot + 1);
			object o = dot < 0 ? root : Resolve(root, path.Substring(0, dot));
			owner = o;
			PropertyInfo p = o == null ? null : o.GetType().GetProperty(name, AnyInstance);
			if (p == null && AsGameObject(o) != null)
			{
				foreach (Component c in AsGameObject(o).GetComponents<Component>())
				{
					p = c.GetType().GetProperty(name, AnyInstance);
					if (p != null && p.CanWrite)
					{
						owner = c;
						break;
					}
				}
			}
			return p != null && p.CanWrite ? p : null;
		}

		/// <summary>Points each named field at what another path from the controller reaches: one scene object that two scripts reference
		/// (a GameObject field the object of a component reached, a component field that object's component of its type).</summary>
		internal static void Link(string scene, Component controller)
		{
			JsonElement? view = Read(scene);
			JsonElement links;
			if (view == null || !view.Value.TryGetProperty("links", out links))
			{
				return;
			}
			foreach (JsonProperty link in links.EnumerateObject())
			{
				object owner;
				FieldInfo f = FieldAt(controller, link.Name, out owner);
				object value = Resolve(controller, link.Value.GetString());
				if (f != null && !f.FieldType.IsInstanceOfType(value) && AsGameObject(value) != null)
				{
					// a field of an object's other type holds that object (a GameObject) or its component of the type, as a scene's do
					value = f.FieldType == typeof(GameObject) ? AsGameObject(value) : (object)AsGameObject(value).GetComponent(f.FieldType);
				}
				if (f == null || value == null || !f.FieldType.IsInstanceOfType(value))
				{
					Debug.LogWarning("Scene " + scene + ": cannot link " + link.Name + " to " + link.Value.GetString());
					continue;
				}
				SetField(f, owner, value);
			}
		}

		// Sets a field the scene file names; the blank object the stand-in made only to fill it (a child named after the field)
		// goes, as the scene has no such object.
		static void SetField(FieldInfo f, object owner, object value)
		{
			GameObject blank = AsGameObject(f.GetValue(owner));
			f.SetValue(owner, value);
			if (blank is null || !blank.m_fillerMade || blank.name != f.Name || blank.transform.parent != AsGameObject(owner)?.transform)
			{
				return;
			}
			for (Transform t = AsGameObject(value)?.transform; !(t is null); t = t.parent)
			{
				if (t == blank.transform)
				{
					return;
				}
			}
			EngineWorld.DestroyNow(blank);
		}

		/// <summary>Adds to each named event list (a field path from the controller: a button's onClick, a tween's onFinished, an
		/// input's onChange) the entries the inspector binds: "Method", "path:Method" (a method of a component of the object at the
		/// path), either with arguments as "Method(a, b)", each converted to its parameter's type (a field or property path from the
		/// controller is read when the entry runs); one or a list of them.</summary>
		internal static void Bind(string scene, Component controller)
		{
			JsonElement? view = Read(scene);
			JsonElement bindings;
			if (view != null && view.Value.TryGetProperty("bindings", out bindings))
			{
				Bind(bindings, controller, "Scene " + scene);
			}
		}

		/// <summary>The same for the bindings of a described prefab, its paths and methods from the root of each copy made of it.</summary>
		internal static void Bind(JsonElement bindings, object controller, string where)
		{
			foreach (JsonProperty binding in bindings.EnumerateObject())
			{
				IList list = Resolve(controller, binding.Name) as IList;
				Type entryType = list == null || !list.GetType().IsGenericType ? null : list.GetType().GetGenericArguments()[0];
				foreach (JsonElement e in binding.Value.ValueKind == JsonValueKind.Array ? (System.Collections.Generic.IEnumerable<JsonElement>)binding.Value.EnumerateArray() : new JsonElement[] { binding.Value })
				{
					object entry = entryType == null ? null : NewEntry(entryType, controller, e.GetString());
					if (entry == null)
					{
						Debug.LogWarning(where + ": cannot bind " + binding.Name + " to " + e.GetString());
						continue;
					}
					// a copy of a copy already holds the entry its original had
					if (!list.Contains(entry))
					{
						list.Add(entry);
					}
				}
			}
		}

		// The field that a path from the controller names (its last name), and the owner that holds it: what the path
		// before it reaches, else one of that object's components.
		static FieldInfo FieldAt(object controller, string path, out object owner)
		{
			int dot = path.LastIndexOf('.');
			string name = path.Substring(dot + 1);
			owner = dot < 0 ? controller : Resolve(controller, path.Substring(0, dot));
			FieldInfo f = owner == null ? null : FindField(owner.GetType(), name);
			if (f == null && AsGameObject(owner) != null)
			{
				foreach (Component c in AsGameObject(owner).GetComponents<Component>())
				{
					f = FindField(c.GetType(), name);
					if (f != null)
					{
						owner = c;
						break;
					}
				}
			}
			return f;
		}

		// The value at a path (names joined by '.') from the controller: each name a field of what was reached, else a field
		// of one of its object's components, else a child object of that name.
		static object Resolve(object owner, string path)
		{
			if (path.Length == 0)
			{
				return owner;
			}
			foreach (string part in path.Split('.'))
			{
				if (owner == null)
				{
					return null;
				}
				FieldInfo f = FindField(owner.GetType(), part);
				owner = f != null ? f.GetValue(owner) : Step(AsGameObject(owner), part);
			}
			return owner;
		}

		static object Step(GameObject go, string name)
		{
			if (go is null)
			{
				return null;
			}
			foreach (Component c in go.GetComponents<Component>())
			{
				FieldInfo f = FindField(c.GetType(), name);
				if (f != null)
				{
					return f.GetValue(c);
				}
			}
			foreach (Transform child in go.transform)
			{
				if (child.name == name)
				{
					return child.gameObject;
				}
			}
			return null;
		}

		static GameObject AsGameObject(object o)
		{
			return o is GameObject ? (GameObject)o : o is Component ? ((Component)o).gameObject : null;
		}

		static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, AnyInstance | BindingFlags.DeclaredOnly);
				if (f != null)
				{
					return f;
				}
			}
			return null;
		}

		// The arguments of a binding as they read now: a word naming a field or property from the controller (a parameter that the
		// inspector binds to an object's member) is the member's value, any other word itself.
		static string[] Current(object controller, string[] words)
		{
			string[] now = new string[words.Length];
			for (int i = 0; i < words.Length; i++)
			{
				object owner;
				FieldInfo f = FieldAt(controller, words[i], out owner);
				PropertyInfo p = f != null ? null : PropertyAt(controller, words[i], out owner);
				object value = f != null ? f.GetValue(owner) : p != null ? p.GetValue(owner, null) : words[i];
				now[i] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			return now;
		}

		// An entry of the list's type: for a script's method without parameters, made from its (script, method name) constructor,
		// as the inspector keeps it, so that a copy of the object calls its own script; else from its constructor that takes one
		// callback, calling the bound method with its arguments.
		static object NewEntry(Type entryType, object controller, string binding)
		{
			int colon = binding.IndexOf(':');
			object at = colon < 0 ? controller : Resolve(controller, binding.Substring(0, colon));
			string call = binding.Substring(colon + 1);
			int open = call.IndexOf('(');
			string method = (open < 0 ? call : call.Substring(0, open)).Trim();
			string[] words = open < 0 ? new string[0] : call.Substring(open + 1).TrimEnd().TrimEnd(')').Split(',');
			for (int i = 0; i < words.Length; i++)
			{
				words[i] = words[i].Trim().Trim('"');
			}
			object target = null;
			MethodInfo m = null;
			object[] args = null;
			// the component the path names first, then every script of its object (the inspector offers the methods of each)
			ArrayList candidates = new ArrayList();
			if (at is Component)
			{
				candidates.Add(at);
			}
			if (!(AsGameObject(at) is null))
			{
				candidates.AddRange(AsGameObject(at).GetComponents<Component>());
			}
			foreach (object candidate in candidates)
			{
				for (Type t = candidate.GetType(); t != null && m == null; t = t.BaseType)
				{
					foreach (MethodInfo mi in t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly))
					{
						args = mi.Name == method ? EngineWorld.ConvertWords(Current(controller, words), mi.GetParameters()) : null;
						if (args != null)
						{
							m = mi;
							target = candidate;
							break;
						}
					}
				}
			}
			if (m == null)
			{
				return null;
			}
			ConstructorInfo named = entryType.GetConstructor(new Type[] { typeof(MonoBehaviour), typeof(string) });
			if (m.GetParameters().Length == 0 && target is MonoBehaviour && named != null)
			{
				return named.Invoke(new object[] { target, method });
			}
			Action invoke = delegate() { EngineWorld.InvokeArgs(target, m, EngineWorld.ConvertWords(Current(controller, words), m.GetParameters()) ?? args); };
			foreach (ConstructorInfo ctor in entryType.GetConstructors())
			{
				ParameterInfo[] ps = ctor.GetParameters();
				if (ps.Length == 1 && typeof(Delegate).IsAssignableFrom(ps[0].ParameterType))
				{
					return ctor.Invoke(new object[] { Delegate.CreateDelegate(ps[0].ParameterType, invoke.Target, invoke.Method) });
				}
			}
			return null;
		}
	}
}
