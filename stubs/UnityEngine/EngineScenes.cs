// Stand-in for Unity's scene loading: no scene files; a scene is one root object named after it carrying its controller (the class whose static SceneName is the name, else the MonoBehaviour named <name>Main or <name>), plus what Resources/Scenes/<name>.json names (EngineSceneViews), loaded at the end of a frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineScenes
	{
		sealed class LoadRequest
		{
			public string Name;
			public bool Additive;
			public AsyncOperation Operation;
		}

		static readonly List<LoadRequest> s_requests = new List<LoadRequest>();
		// build indexes, in the order scenes are first named; the title comes first and the home screen second
		static readonly List<string> s_sceneNames = new List<string> { "Title", "Home" };
		static Dictionary<string, Type> s_sceneNameTypes;
		static int s_loadedLevel = -1;
		static string s_loadedLevelName = string.Empty;

		internal static int LoadedLevel
		{
			get { return s_loadedLevel; }
		}

		internal static string LoadedLevelName
		{
			get { return s_loadedLevelName; }
		}

		internal static int IndexOf(string name)
		{
			int i = s_sceneNames.IndexOf(name);
			if (i < 0)
			{
				s_sceneNames.Add(name);
				i = s_sceneNames.Count - 1;
			}
			return i;
		}

		internal static string NameOf(int index)
		{
			if (index < 0 || index >= s_sceneNames.Count)
			{
				Debug.LogError("Scene with build index " + index + " is not known");
				return null;
			}
			return s_sceneNames[index];
		}

		internal static void Request(string name, bool additive, AsyncOperation op)
		{
			if (string.IsNullOrEmpty(name))
			{
				if (op != null)
				{
					op.m_isDone = true;
				}
				return;
			}
			IndexOf(name);
			LoadRequest r = new LoadRequest();
			r.Name = name;
			r.Additive = additive;
			r.Operation = op;
			s_requests.Add(r);
		}

		internal static void Reset()
		{
			s_requests.Clear();
			s_loadedLevel = -1;
			s_loadedLevelName = string.Empty;
		}

		/// <summary>Loads the scenes asked for before this call (ones asked for while loading wait for the next frame).</summary>
		internal static void ProcessLoads()
		{
			if (s_requests.Count == 0)
			{
				return;
			}
			LoadRequest[] batch = s_requests.ToArray();
			s_requests.Clear();
			foreach (LoadRequest r in batch)
			{
				Load(r.Name, r.Additive);
				if (r.Operation != null)
				{
					r.Operation.m_isDone = true;
				}
			}
		}

		static void Load(string name, bool additive)
		{
			Debug.Log("Loading scene " + name + (additive ? " (additive)" : string.Empty));
			if (!additive)
			{
				foreach (GameObject root in EngineWorld.Roots())
				{
					if (!root.m_dontDestroyOnLoad)
					{
						EngineWorld.DestroyNow(root);
					}
				}
				s_loadedLevel = IndexOf(name);
				s_loadedLevelName = name;
			}
			Type controller = EngineSceneViews.Controller(name) ?? ControllerOf(name);
			EngineSceneViews.MakeObjects(name);
			if (controller == null)
			{
				Debug.Log("Scene " + name + " has no controller class: loaded an empty scene");
			}
			else
			{
				GameObject root = new GameObject(EngineSceneViews.RootName(name));
				// the scene file's root object carries what the scene's scripts ask of it (a UIRoot, ...)
				root.m_supplies = true;
				root.m_sceneRoot = true;
				Component c = EngineWorld.AddComponentRaw(root, controller);
				if (!(c is null))
				{
					EngineSerialization.FillSerializedFields(c);
					EngineSceneViews.MakeChildren(name, c);
					EngineSceneViews.AddComponents(name, c);
					EngineSceneViews.FillArrays(name, c);
					EngineSceneViews.Link(name, c);
					EngineSceneViews.SetValues(name, c);
					EngineSceneViews.Bind(name, c);
				}
				EngineWorld.WakeTree(root);
			}
			if (!additive)
			{
				// Unity 4 sends OnLevelWasLoaded to the scripts of the active objects after a level load
				int level = s_loadedLevel;
				foreach (Object o in EngineWorld.FindObjects(typeof(Component), true))
				{
					Component comp = (Component)o;
					if (!comp.m_destroyed && comp.m_awoken)
					{
						EngineWorld.CallMessage(comp, "OnLevelWasLoaded", level, true);
					}
				}
			}
		}

		/// <summary>The controller class of a scene: the MonoBehaviour whose static SceneName is the name,
		/// else the one named name + "Main", else the one named name (ignoring case); null when there is none.</summary>
		internal static Type ControllerOf(string name)
		{
			if (s_sceneNameTypes == null)
			{
				s_sceneNameTypes = new Dictionary<string, Type>();
				foreach (Type t in EngineWorld.GameTypes())
				{
					if (!IsController(t))
					{
						continue;
					}
					MemberInfo[] members = t.GetMember("SceneName", MemberTypes.Field | MemberTypes.Property, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
					if (members.Length == 0)
					{
						continue;
					}
					string sceneName = null;
					try
					{
						FieldInfo f = members[0] as FieldInfo;
						PropertyInfo p = members[0] as PropertyInfo;
						if (f != null)
						{
							sceneName = (f.IsLiteral ? f.GetRawConstantValue() : f.GetValue(null)) as string;
						}
						else if (p != null && p.GetIndexParameters().Length == 0)
						{
							sceneName = p.GetValue(null, null) as string;
						}
					}
					catch (Exception e)
					{
						Debug.LogWarning("SceneName of " + t.Name + " could not be read: " + (e.InnerException ?? e).Message);
					}
					if (sceneName != null && !s_sceneNameTypes.ContainsKey(sceneName))
					{
						s_sceneNameTypes[sceneName] = t;
					}
				}
			}
			Type found;
			if (s_sceneNameTypes.TryGetValue(name, out found))
			{
				return found;
			}
			Type byMain = null;
			Type byName = null;
			foreach (Type t in EngineWorld.GameTypes())
			{
				if (!IsController(t))
				{
					continue;
				}
				if (byMain == null && string.Equals(t.Name, name + "Main", StringComparison.OrdinalIgnoreCase))
				{
					byMain = t;
				}
				if (byName == null && string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					byName = t;
				}
			}
			return byMain ?? byName;
		}

		static bool IsController(Type t)
		{
			return typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition;
		}
	}
}
