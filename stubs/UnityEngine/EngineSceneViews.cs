// Stand-in for what a scene file holds besides its controller's fields: Resources/Scenes/<scene>.json names the controller of a scene that no class is named after ("controller": a MonoBehaviour's name), the objects the scene holds ("objects": component type names, each a root object of that name; "children": field path of the controller -> names of the child objects laid out under that object, which supply what is asked of them; "components": path -> component type names the object there carries, a path part naming a field, a field of one of the object's components, or a child object) and the handlers its inspector binds ("bindings": field path of the controller -> the controller's method, added to that event list).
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
					EngineSerialization.FillSerializedFields(c);
				}
			}
		}

		/// <summary>Adds to each named event list of the controller the entry the inspector binds: a callback of the controller's method.</summary>
		internal static void Bind(string scene, Component controller)
		{
			JsonElement? view = Read(scene);
			JsonElement bindings;
			if (view == null || !view.Value.TryGetProperty("bindings", out bindings))
			{
				return;
			}
			foreach (JsonProperty binding in bindings.EnumerateObject())
			{
				IList list = Resolve(controller, binding.Name) as IList;
				Type entryType = list == null || !list.GetType().IsGenericType ? null : list.GetType().GetGenericArguments()[0];
				object entry = entryType == null ? null : NewEntry(entryType, controller, binding.Value.GetString());
				if (entry == null)
				{
					Debug.LogWarning("Scene " + scene + ": cannot bind " + binding.Name + " to " + binding.Value.GetString());
					continue;
				}
				list.Add(entry);
			}
		}

		// The value at a path (names joined by '.') from the controller: each name a field of what was reached, else a field
		// of one of its object's components, else a child object of that name.
		static object Resolve(object owner, string path)
		{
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

		// An entry of the list's type made from its constructor that takes one callback, calling the method on the target.
		static object NewEntry(Type entryType, object target, string method)
		{
			foreach (ConstructorInfo ctor in entryType.GetConstructors())
			{
				ParameterInfo[] ps = ctor.GetParameters();
				if (ps.Length != 1 || !typeof(Delegate).IsAssignableFrom(ps[0].ParameterType))
				{
					continue;
				}
				Delegate call = Delegate.CreateDelegate(ps[0].ParameterType, target, method, false, false);
				if (call != null)
				{
					return ctor.Invoke(new object[] { call });
				}
			}
			return null;
		}
	}
}
