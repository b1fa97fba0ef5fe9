// Stand-in for Unity's Application: scene loading by name (each scene is one root object carrying its controller class), the data folders (GAME_DATA_DIR), frame rate, URLs and quitting.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string s_persistentDataPath;
		static int s_targetFrameRate = -1;

		public static void LoadLevel(string name)
		{
			EngineScenes.Request(name, false, null);
		}

		public static void LoadLevel(int index)
		{
			EngineScenes.Request(EngineScenes.NameOf(index), false, null);
		}

		public static void LoadLevelAdditive(string name)
		{
			EngineScenes.Request(name, true, null);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			EngineScenes.Request(name, true, op);
			return op;
		}

		/// <summary>The index of the last scene loaded non-additively (scenes get indexes in the order they are first loaded,
		/// after Title = 0 and Home = 1).</summary>
		public static int loadedLevel
		{
			get { return EngineScenes.LoadedLevel; }
		}

		public static string loadedLevelName
		{
			get { return EngineScenes.LoadedLevelName; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		/// <summary>The program's folder (Resources/ and StreamingAssets/ sit in it).</summary>
		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(dataPath, "StreamingAssets"); }
		}

		/// <summary>The folder named by the GAME_DATA_DIR environment variable, else ~/.local/share/game-client; created on first use.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
				{
					string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					if (string.IsNullOrEmpty(dir))
					{
						dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-client");
					}
					dir = Path.GetFullPath(dir);
					Directory.CreateDirectory(dir);
					s_persistentDataPath = dir;
				}
				return s_persistentDataPath;
			}
		}

		/// <summary>The "cache" folder inside persistentDataPath; created on first use.</summary>
		public static string temporaryCachePath
		{
			get
			{
				string dir = Path.Combine(persistentDataPath, "cache");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary>Forgets the data folder so that the next use reads GAME_DATA_DIR again.</summary>
		internal static void ResetDataPath()
		{
			s_persistentDataPath = null;
		}

		public static int targetFrameRate
		{
			get { return s_targetFrameRate; }
			set { s_targetFrameRate = value; }
		}

		/// <summary>No browser here: the URL is logged.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}
}
