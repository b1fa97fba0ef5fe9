// Stand-in for what Unity's serialization gives a script: the serialized fields a scene or prefab would have set (filled here with existing or new placeholder objects), prefab placeholders that supply what is asked of them, and Instantiate's copy of an object tree with its serialized field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	internal static class EngineSerialization
	{
		/// <summary>How many levels of objects are made below the one whose fields are filled.</summary>
		const int MaxFillDepth = 3;
		const int MaxValueDepth = 7;
		const BindingFlags DeclaredInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<Type, List<FieldInfo>> s_serializedFields = new Dictionary<Type, List<FieldInfo>>();
		static readonly Dictionary<Type, List<FieldInfo>> s_engineFields = new Dictionary<Type, List<FieldInfo>>();

		// ---- which fields Unity serializes ----

		static bool IsEngineBase(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject);
		}

		static bool IsEngineType(Type t)
		{
			return t.Namespace == "UnityEngine";
		}

		static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
			{
				return false;
			}
			return IsSerializableType(f.FieldType, 0);
		}

		static bool IsSerializableType(Type t, int depth)
		{
			if (depth > 2)
			{
				return false;
			}
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsValueType)
			{
				return !t.IsGenericType || Nullable.GetUnderlyingType(t) == null;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
			}
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		/// <summary>The serialized fields of a script type, base classes' first (the engine's own classes excluded).</summary>
		static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> fields;
			if (s_serializedFields.TryGetValue(type, out fields))
			{
				return fields;
			}
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
			{
				chain.Insert(0, t);
			}
			fields = new List<FieldInfo>();
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(DeclaredInstance))
				{
					if (IsSerializedField(f))
					{
						fields.Add(f);
					}
				}
			}
			s_serializedFields[type] = fields;
			return fields;
		}

		/// <summary>Fields of the engine stand-in's own component classes (Camera, Renderer, ...): all of them are state to copy.</summary>
		static List<FieldInfo> EngineFields(Type type)
		{
			List<FieldInfo> fields;
			if (s_engineFields.TryGetValue(type, out fields))
			{
				return fields;
			}
			fields = new List<FieldInfo>();
			for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
			{
				if (!IsEngineType(t))
				{
					continue;
				}
				foreach (FieldInfo f in t.GetFields(DeclaredInstance))
				{
					if (!f.IsStatic && !f.IsLiteral)
					{
						fields.Add(f);
					}
				}
			}
			s_engineFields[type] = fields;
			return fields;
		}

		// ---- filling serialized fields ----

		/// <summary>Sets the serialized fields of a new scene controller (or a component supplied by a placeholder) as a scene
		/// would: components and GameObjects from an existing standalone object of the type, else from a new child named after
		/// the field (filled the same way, a few levels deep); other assets as blank placeholders; null strings, arrays, lists and
		/// serializable classes as empty values.</summary>
		internal static void FillSerializedFields(Component c)
		{
			Fill(c, c.m_gameObject.m_fillDepth);
		}

		static void Fill(Component c, int depth)
		{
			if (IsEngineType(c.GetType()))
			{
				return;
			}
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				object current = f.GetValue(c);
				Object currentObject = current as Object;
				if (current != null && (currentObject is null || currentObject.IsAlive))
				{
					continue;
				}
				object value = FillValue(c, f.FieldType, f.Name, depth);
				if (value != null)
				{
					f.SetValue(c, value);
				}
			}
		}

		static object FillValue(Component owner, Type ft, string fieldName, int depth)
		{
			if (ft == typeof(GameObject))
			{
				return depth < MaxFillDepth ? MakeChild(owner.m_gameObject, fieldName, depth + 1) : null;
			}
			if (typeof(Component).IsAssignableFrom(ft))
			{
				Component existing = FindStandalone(ft);
				if (!(existing is null))
				{
					return existing;
				}
				if (depth >= MaxFillDepth || ft.IsAbstract || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour))
				{
					return null;
				}
				GameObject child = MakeChild(owner.m_gameObject, fieldName, depth + 1);
				if (ft == typeof(Transform))
				{
					return child.transform;
				}
				if (IsDefaultInactive(ft))
				{
					child.SetActiveRaw(false);
				}
				Component comp = EngineWorld.AddComponentRaw(child, ft);
				if (!(comp is null))
				{
					Fill(comp, depth + 1);
				}
				return comp;
			}
			if (typeof(Object).IsAssignableFrom(ft))
			{
				return BlankAsset(ft, fieldName);
			}
			return EmptyValue(ft, 0, true);
		}

		/// <summary>What Unity's deserializer leaves in a field that holds nothing: "" for a string, an empty array or list,
		/// a new instance of a serializable class (whose asset fields, when it fills a component's field, get blank
		/// placeholders as the component's own do, a few levels deep).</summary>
		static object EmptyValue(Type ft, int depth, bool blankAssets)
		{
			if (ft == typeof(string))
			{
				return string.Empty;
			}
			if (ft.IsArray)
			{
				return Array.CreateInstance(ft.GetElementType(), 0);
			}
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Activator.CreateInstance(ft);
			}
			if (ft.IsClass && depth < MaxValueDepth)
			{
				object o = NewInstance(ft);
				if (o != null)
				{
					FillPlainObject(o, depth + 1, blankAssets);
				}
				return o;
			}
			return null;
		}

		internal static void FillPlainObject(object o, int depth, bool blankAssets = false)
		{
			foreach (FieldInfo f in SerializedFields(o.GetType()))
			{
				if (blankAssets && !(f.GetValue(o) is null))
				{
					FillNested(f.GetValue(o), depth + 1);
				}
				else if (f.GetValue(o) is null && blankAssets && depth <= MaxFillDepth && IsAssetType(f.FieldType))
				{
					f.SetValue(o, BlankAsset(f.FieldType, f.Name));
				}
				else if (f.GetValue(o) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
				{
					object v = EmptyValue(f.FieldType, depth, blankAssets);
					if (v != null)
					{
						f.SetValue(o, v);
					}
				}
			}
		}

		/// <summary>What a described prefab's field values leave out, in the serializable-class values they hold (and the items
		/// of their lists): filled as a component's own fields are.</summary>
		static void FillNested(object v, int depth)
		{
			if (v == null || v is Object || v is string || v.GetType().IsValueType || depth > MaxValueDepth)
			{
				return;
			}
			IList list = v as IList;
			if (list != null)
			{
				foreach (object item in list)
				{
					FillNested(item, depth);
				}
				return;
			}
			if (IsSerializableType(v.GetType(), 0))
			{
				FillPlainObject(v, depth, true);
			}
		}

		/// <summary>An engine asset (texture, clip, text, ...), not an object of the scene.</summary>
		static bool IsAssetType(Type t)
		{
			return typeof(Object).IsAssignableFrom(t) && t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t);
		}

		static object NewInstance(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
			catch (Exception e)
			{
				Debug.LogWarning("could not make a " + t.Name + ": " + (e.InnerException ?? e).Message);
				return null;
			}
		}

		internal static bool IsDefaultInactive(Type t)
		{
			foreach (object a in t.GetCustomAttributes(true))
			{
				if (a.GetType().Name == "DefaultInactive")
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>A component of the type on a standalone root object made by the game or a scene load
		/// (not a placeholder or an object made to fill a field).</summary>
		static Component FindStandalone(Type type)
		{
			foreach (GameObject go in EngineWorld.AllObjects)
			{
				if (go.m_destroyed || go.m_fillerMade || (go.m_supplies && !go.m_sceneRoot) || !(go.transform.m_parent is null))
				{
					continue;
				}
				Component c = go.FindOwnComponent(type);
				if (!(c is null))
				{
					return c;
				}
			}
			return null;
		}

		static GameObject MakeChild(GameObject parent, string name, int depth)
		{
			GameObject child = new GameObject(name, parent.m_isAsset);
			child.m_fillerMade = true;
			child.m_supplies = true;
			child.m_fillDepth = depth;
			child.transform.SetParentRaw(parent.transform);
			return child;
		}

		/// <summary>A blank stand-in for an asset field (texture, clip, material, ...); a field of type Object gets a prefab placeholder.</summary>
		internal static Object BlankAsset(Type type, string name)
		{
			if (type == typeof(Object))
			{
				return MakePrefabPlaceholder(name);
			}
			if (type.IsAbstract)
			{
				return null;
			}
			Object o;
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				ScriptableObject so = ScriptableObject.CreateRaw(type);
				if (so != null)
				{
					FillPlainObject(so, 0);
					so.Wake();
				}
				o = so;
			}
			else
			{
				o = NewInstance(type) as Object;
				if (!(o is null) && o.GetInstanceID() == 0)
				{
					o.NewInstanceId();
				}
			}
			if (!(o is null))
			{
				o.name = name;
			}
			return o;
		}

		// ---- placeholders ----

		/// <summary>A prefab as an asset: an empty GameObject outside the scene that supplies what is asked of it.</summary>
		internal static GameObject MakePrefabPlaceholder(string name)
		{
			GameObject go = new GameObject(name, true);
			go.m_supplies = true;
			return go;
		}

		/// <summary>A prefab that an asset bundle describes: its tag, whether it supplies what is asked of it ("supplies": false, as a prefab
		/// holding only the components given), its components with the field values given (the rest filled as a
		/// placeholder's are), its children, each a placeholder that still supplies what is asked of it (a child named as an object
		/// the components' fields were given describes that object), its arrays of objects ("arrays", as a scene view's) and the
		/// handlers its inspector binds ("bindings", as a scene view's, bound on each copy).</summary>
		internal static GameObject MakeDescribedPrefab(string name, JsonElement description)
		{
			GameObject go = MakePrefabPlaceholder(name);
			Describe(go, description);
			JsonElement arrays;
			if (description.TryGetProperty("arrays", out arrays))
			{
				EngineSceneViews.FillArrays(arrays, go, "Prefab " + name);
			}
			JsonElement bindings;
			if (description.TryGetProperty("bindings", out bindings))
			{
				go.m_bindings = bindings.Clone();
			}
			return go;
		}

		internal static void Describe(GameObject go, JsonElement description)
		{
			JsonElement tag;
			if (description.TryGetProperty("tag", out tag))
			{
				go.tag = tag.GetString();
			}
			JsonElement active;
			if (description.TryGetProperty("active", out active))
			{
				go.SetActiveRaw(active.GetBoolean());
			}
			JsonElement supplies;
			if (description.TryGetProperty("supplies", out supplies))
			{
				go.m_supplies = supplies.GetBoolean();
			}
			JsonElement components;
			if (description.TryGetProperty("components", out components))
			{
				foreach (JsonProperty p in components.EnumerateObject())
				{
					Type type = EngineWorld.FindTypeByName(p.Name);
					if (type == null || !typeof(Component).IsAssignableFrom(type))
					{
						Debug.LogWarning("Prefab " + go.name + ": no component type " + p.Name);
						continue;
					}
					// an object laid out for a field already carries the field's script: the description sets that one
					Component c = go.FindOwnComponent(type) ?? EngineWorld.AddComponentRaw(go, type);
					if (c is null)
					{
						continue;
					}
					EngineJson.SetFields(c, p.Value);
					Fill(c, go.m_fillDepth);
					foreach (FieldInfo f in SerializedFields(type))
					{
						FillNested(f.GetValue(c), 1);
					}
				}
			}
			JsonElement children;
			if (description.TryGetProperty("children", out children))
			{
				int filled = go.transform.childCount;
				foreach (JsonElement child in children.EnumerateArray())
				{
					string name = child.GetProperty("name").GetString();
					Transform field = null;
					for (int i = 0; i < filled && field is null; i++)
					{
						field = go.transform.GetChild(i).name == name ? go.transform.GetChild(i) : null;
					}
					Describe(field is null ? SupplyChild(go, name) : field.m_gameObject, child);
				}
			}
		}

		/// <summary>The component asked of a placeholder object: added, its serialized fields filled, then woken.</summary>
		internal static Component Supply(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface
				|| type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || type == typeof(Transform)
				|| type == typeof(TerrainCollider) // asked only to tell the ground apart; a supplied one would make any object ground
				|| go.m_destroyed)
			{
				return null;
			}
			Component c = EngineWorld.AddComponentRaw(go, type);
			if (c is null)
			{
				return null;
			}
			Fill(c, go.m_fillDepth);
			if (!go.m_isAsset)
			{
				EngineWorld.WakeTree(go);
			}
			return c;
		}

		/// <summary>A missing child asked of a placeholder by name: a new (placeholder) child.</summary>
		internal static GameObject SupplyChild(GameObject parent, string name)
		{
			GameObject child = new GameObject(name, parent.m_isAsset);
			child.m_fillerMade = true;
			child.m_supplies = true;
			child.m_fillDepth = parent.m_fillDepth;
			child.transform.SetParentRaw(parent.transform);
			return child;
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (original is null || !original.IsAlive)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if (source is null && original is Component)
			{
				source = ((Component)original).m_gameObject;
			}
			if (source is null)
			{
				Object copy = original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(source, map, pairs);
			root.name = source.name + "(Clone)";
			// a copy is a root of its own: what it supplies is filled as a prefab's would be, however deep its original lay
			root.m_fillDepth = 0;
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				CopyFields(pair.Key, pair.Value, map);
			}
			root.m_bindings = source.m_bindings;
			if (root.m_bindings != null)
			{
				EngineSceneViews.Bind(root.m_bindings.Value, root, "Prefab " + source.name);
			}
			if (!(parent is null))
			{
				root.transform.SetParentRaw(parent);
				if (worldSpace)
				{
					root.transform.position = source.transform.position;
					root.transform.rotation = source.transform.rotation;
				}
			}
			if (position.HasValue)
			{
				root.transform.position = position.Value;
			}
			if (rotation.HasValue)
			{
				root.transform.rotation = rotation.Value;
			}
			EngineWorld.WakeTree(root);
			return ReferenceEquals(original, source) ? root : (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.name, false);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.SetActiveRaw(source.activeSelf);
			copy.m_supplies = source.m_supplies;
			copy.m_fillerMade = source.m_fillerMade;
			copy.m_fillDepth = source.m_fillDepth;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.m_components)
			{
				if (c is Transform || c.m_destroyed)
				{
					continue;
				}
				Component cc = EngineWorld.AttachNew(copy, c.GetType());
				if (cc is null)
				{
					continue;
				}
				Behaviour b = c as Behaviour;
				if (b != null)
				{
					((Behaviour)cc).SetEnabledRaw(b.enabled);
				}
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in source.transform.m_children)
			{
				if (child.m_gameObject.m_destroyed)
				{
					continue;
				}
				GameObject childCopy = CopyTree(child.m_gameObject, map, pairs);
				childCopy.transform.SetParentRaw(copy.transform);
			}
			return copy;
		}

		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in EngineFields(source.GetType()))
			{
				object v = f.GetValue(source);
				f.SetValue(copy, IsSerializableType(f.FieldType, 0) ? CloneValue(v, map, 0) : v);
			}
			foreach (FieldInfo f in SerializedFields(source.GetType()))
			{
				if (IsEngineType(f.DeclaringType))
				{
					continue;
				}
				f.SetValue(copy, CloneValue(f.GetValue(source), map, 0));
			}
		}

		static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
			{
				return null;
			}
			Object o = v as Object;
			if (!(o is null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string)
			{
				return v;
			}
			if (depth > MaxValueDepth)
			{
				return null;
			}
			if (t.IsArray)
			{
				Array source = (Array)v;
				Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue(CloneValue(source.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList source = (IList)v;
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in source)
				{
					copy.Add(CloneValue(item, map, depth + 1));
				}
				return copy;
			}
			if (IsSerializableType(t, 0))
			{
				object copy = NewInstance(t);
				if (copy == null)
				{
					return null;
				}
				foreach (FieldInfo f in SerializedFields(t))
				{
					f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
				}
				return copy;
			}
			return v;
		}
	}
}
