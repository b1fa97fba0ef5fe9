// Stand-in for Unity's AssetBundle: a bundle file opens as a blank bundle whose assets are blank placeholders of the asked type.
using System;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		/// <summary>The bundle in the file; null when there is no such file, as in Unity.</summary>
		public static AssetBundle CreateFromFile(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			AssetBundle bundle = new AssetBundle();
			bundle.name = Path.GetFileNameWithoutExtension(path);
			return bundle;
		}

		/// <summary>The named asset as the type: a prefab placeholder for a GameObject, else a blank asset.</summary>
		public Object Load(string name, Type type)
		{
			if (type == typeof(GameObject))
			{
				return EngineSerialization.MakePrefabPlaceholder(name);
			}
			return EngineSerialization.BlankAsset(type, name);
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}
}
