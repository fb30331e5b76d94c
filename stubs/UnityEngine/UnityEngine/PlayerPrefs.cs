// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private sealed class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		private static readonly object lock_ = new object();
		private static Store store_;

		public static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		public static void SetInt(string key, int value) => Change(s => { Remove(s, key); s.Ints[key] = value; });
		public static void SetFloat(string key, float value) => Change(s => { Remove(s, key); s.Floats[key] = value; });
		public static void SetString(string key, string value) => Change(s => { Remove(s, key); s.Strings[key] = value ?? ""; });

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) { lock (lock_) return Load().Ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) { lock (lock_) return Load().Floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) { lock (lock_) return Load().Strings.TryGetValue(key, out string v) ? v : defaultValue; }

		public static bool HasKey(string key)
		{
			lock (lock_)
			{
				Store s = Load();
				return s.Ints.ContainsKey(key) || s.Floats.ContainsKey(key) || s.Strings.ContainsKey(key);
			}
		}

		public static void DeleteKey(string key) => Change(s => Remove(s, key));

		public static void Save()
		{
			lock (lock_)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
				File.WriteAllText(FilePath, JsonSerializer.Serialize(Load(), new JsonSerializerOptions { WriteIndented = true }));
			}
		}

		// Forgets the cached values, so the next read comes from the (new) data folder.
		internal static void Unload()
		{
			lock (lock_)
			{
				store_ = null;
			}
		}

		/// <summary>
		/// Each set or delete writes the whole file to disk at once, unlike Unity, which keeps
		/// changes in memory until Save is called or the application quits.
		/// </summary>
		private static void Change(System.Action<Store> change)
		{
			lock (lock_)
			{
				change(Load());
				Save();
			}
		}

		private static void Remove(Store s, string key)
		{
			s.Ints.Remove(key);
			s.Floats.Remove(key);
			s.Strings.Remove(key);
		}

		private static Store Load()
		{
			if (store_ == null)
			{
				store_ = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
			}
			return store_;
		}
	}
}
