// Stand-in for the Unity engine: Resources, loading the files of Assets/Resources.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		public static string Folder => Path.Combine(Application.dataPath, "Resources");

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		// A ScriptableObject type reads <path>.json; a TextAsset reads <path>.<any extension>; null where there is no file.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string basePath = Path.Combine(Folder, path.Replace('/', Path.DirectorySeparatorChar));
			if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract)
			{
				string json = basePath + ".json";
				if (!File.Exists(json))
				{
					return null;
				}
				ScriptableObject so = ScriptableObject.CreateInstance(systemTypeInstance);
				JsonUtility.FromJsonOverwrite(File.ReadAllText(json), so);
				so.name = Path.GetFileName(path);
				return so;
			}
			string file = FindFile(basePath);
			if (file == null)
			{
				return null;
			}
			Object result = null;
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				result = new TextAsset(File.ReadAllBytes(file));
			}
			else if (systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Texture))
			{
				Texture2D texture = new Texture2D(1, 1);
				texture.LoadImage(File.ReadAllBytes(file));
				result = texture;
			}
			else if (systemTypeInstance == typeof(Sprite))
			{
				Texture2D texture = new Texture2D(1, 1);
				// The sprite is a blank 1x1 texture whatever the file holds, unlike Unity, which
				// loads the image.
				result = Sprite.Create(texture, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
			}
			else if (systemTypeInstance == typeof(AudioClip))
			{
				// The clip is empty and the file's sound is not read, unlike Unity.
				result = new AudioClip();
			}
			if (result != null)
			{
				result.name = Path.GetFileName(path);
			}
			return result;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Folder, path);
			if (!Directory.Exists(dir))
			{
				return new T[0];
			}
			return Directory.GetFiles(dir)
				.Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f))))
				.Where(o => o != null)
				.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Frees nothing and completes at once, unlike Unity.
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}

		private static string FindFile(string basePath)
		{
			string dir = Path.GetDirectoryName(basePath);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			string name = Path.GetFileName(basePath);
			return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
		}
	}
}
