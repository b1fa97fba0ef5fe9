// Stand-in for Unity's PlayerPrefs: int, float and string values by key, kept in PlayerPrefs.json in
// Application.persistentDataPath; read on first use and written on every change, so they outlive the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FILE_NAME = "PlayerPrefs.json";

		// The file's shape: one table per value type, so each key keeps the type it was set with.
		sealed class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions s_jsonOptions = new JsonSerializerOptions
		{
			WriteIndented = true,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
		};
		static readonly object s_lock = new object();
		static Store s_store;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
		}

		// The values, loaded from the file on first use.
		static Store Values
		{
			get
			{
				if (s_store == null)
				{
					s_store = Load();
				}
				return s_store;
			}
		}

		static Store Load()
		{
			string path = FilePath;
			if (!File.Exists(path))
			{
				return new Store();
			}
			try
			{
				return JsonSerializer.Deserialize<Store>(File.ReadAllText(path), s_jsonOptions) ?? new Store();
			}
			catch (JsonException e)
			{
				Debug.LogWarning("PlayerPrefs: unreadable " + path + ", starting empty: " + e.Message);
				return new Store();
			}
		}

		// Writes all values to the file (through a temporary file, so a crash leaves the old or the new file whole).
		static void Write()
		{
			string path = FilePath;
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				string temp = path + ".tmp";
				File.WriteAllText(temp, JsonSerializer.Serialize(Values, s_jsonOptions));
				File.Move(temp, path, true);
			}
			catch (IOException e)
			{
				throw new PlayerPrefsException("Could not save PlayerPrefs to " + path + ": " + e.Message);
			}
			catch (UnauthorizedAccessException e)
			{
				throw new PlayerPrefsException("Could not save PlayerPrefs to " + path + ": " + e.Message);
			}
		}

		// Drops the key from every table, so that setting it with another type replaces it.
		static void Remove(string key)
		{
			Values.Ints.Remove(key);
			Values.Floats.Remove(key);
			Values.Strings.Remove(key);
		}

		public static void SetInt(string key, int value)
		{
			lock (s_lock)
			{
				Remove(key);
				Values.Ints[key] = value;
				Write();
			}
		}

		public static void SetFloat(string key, float value)
		{
			lock (s_lock)
			{
				Remove(key);
				Values.Floats[key] = value;
				Write();
			}
		}

		public static void SetString(string key, string value)
		{
			lock (s_lock)
			{
				Remove(key);
				Values.Strings[key] = value ?? string.Empty;
				Write();
			}
		}

		/// <summary>The int set for the key, else defaultValue (also when the key holds another type).</summary>
		public static int GetInt(string key, int defaultValue)
		{
			lock (s_lock)
			{
				int value;
				return Values.Ints.TryGetValue(key, out value) ? value : defaultValue;
			}
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			lock (s_lock)
			{
				float value;
				return Values.Floats.TryGetValue(key, out value) ? value : defaultValue;
			}
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static string GetString(string key, string defaultValue)
		{
			lock (s_lock)
			{
				string value;
				return Values.Strings.TryGetValue(key, out value) ? value : defaultValue;
			}
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static bool HasKey(string key)
		{
			lock (s_lock)
			{
				return Values.Ints.ContainsKey(key) || Values.Floats.ContainsKey(key) || Values.Strings.ContainsKey(key);
			}
		}

		public static void DeleteKey(string key)
		{
			lock (s_lock)
			{
				Remove(key);
				Write();
			}
		}

		public static void DeleteAll()
		{
			lock (s_lock)
			{
				s_store = new Store();
				Write();
			}
		}

		/// <summary>Stand-in only: forgets the values held in memory, so the next use reads the file again
		/// (as a new process would).</summary>
		public static void ForgetCache()
		{
			lock (s_lock)
			{
				s_store = null;
			}
		}
	}
}
