// Stand-in for the engine's player loop: first scene, frames and the typed commands (show, call, drag, wait, quit); tests drive it in-process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Internal;

namespace StandInPlayer
{
	public class PlayerHost
	{
		private readonly TextWriter out_;

		public PlayerHost() : this(Console.Out) { }

		public PlayerHost(TextWriter output)
		{
			out_ = output;
		}

		// True once `quit` or Application.Quit has ended the run.
		public bool Quit { get; private set; }

		// Frames are paced by the wall clock (1/30 s each, as the Player runs them), so that the network and
		// the game's timers keep their pace; unpaced, frames run back to back.
		public bool Paced { get; set; } = true;

		private readonly System.Diagnostics.Stopwatch clock_ = new System.Diagnostics.Stopwatch();
		private long frames_;

		// A fresh engine with the scene table registered, then the first scene loaded.
		public void Start(string scene = "Loading", string dataFolder = null)
		{
			Engine.Reset();
			if (dataFolder != null)
			{
				Application.persistentDataPath = Path.GetFullPath(dataFolder);
			}
			LoadGameAssembly();
			SceneTable.Register();
			clock_.Restart();
			frames_ = 0;
			Engine.LoadSceneNow(scene);
		}

		// The scene table names the game's types; their assembly is loaded before the first scene needs them.
		private static void LoadGameAssembly()
		{
			try
			{
				Assembly.Load(new AssemblyName("Client"));
			}
			catch (Exception e) when (e is FileNotFoundException || e is FileLoadException || e is BadImageFormatException)
			{
				Debug.LogWarning("The game assembly Client could not be loaded: " + e.Message);
			}
		}

		public void Step()
		{
			if (!clock_.IsRunning)
			{
				clock_.Restart();
				frames_ = 0;
			}
			frames_++;
			long due = (long)(frames_ * Engine.FrameTime * 1000.0);
			long now = clock_.ElapsedMilliseconds;
			if (Paced && due > now)
			{
				Thread.Sleep((int)(due - now));
			}
			Engine.Step();
			Quit |= Engine.QuitRequested;
		}

		// Runs frames for that many seconds of game time.
		public void Wait(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
			for (int i = 0; i < frames && !Quit; i++)
			{
				Step();
			}
		}

		// Runs frames until the condition holds or the game time runs out; tells whether it held.
		public bool WaitUntil(Func<bool> condition, float maxSeconds)
		{
			float end = Time.time + maxSeconds;
			while (!condition())
			{
				if (Time.time >= end || Quit)
				{
					return false;
				}
				Step();
			}
			return true;
		}

		// Runs one typed command; its output goes to the host's writer.
		public void Execute(string line)
		{
			List<string> words = Split(line);
			if (words.Count == 0)
			{
				return;
			}
			string command = words[0].ToLowerInvariant();
			try
			{
				switch (command)
				{
					case "show":
						out_.Write(Show());
						break;
					case "call":
						if (words.Count < 2)
						{
							out_.WriteLine("usage: call <Type>.<Member> [args]");
							break;
						}
						string result = Call(words[1], words.Skip(2).ToArray());
						if (result != null)
						{
							out_.WriteLine(result);
						}
						break;
					case "wait":
						if (words.Count < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
						{
							out_.WriteLine("usage: wait <seconds>");
							break;
						}
						Wait(seconds);
						break;
					case "drag":
						if (words.Count < 4 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx) ||
							!float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy))
						{
							out_.WriteLine("usage: drag <Type> <dx> <dy>");
							break;
						}
						string dragged = Drag(words[1], new Vector2(dx, dy));
						if (dragged != null)
						{
							out_.WriteLine(dragged);
						}
						break;
					case "quit":
						Application.Quit();
						Quit = true;
						break;
					default:
						out_.WriteLine("unknown command: " + words[0] + " (show, call <Type>.<Member> [args], drag <Type> <dx> <dy>, wait <seconds>, quit)");
						break;
				}
			}
			catch (Exception e)
			{
				out_.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
			}
		}

		// Each active object that shows text (path and text), each active input field, button and toggle.
		public string Show()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("scene " + Engine.ActiveScene);
			foreach (GameObject go in Engine.AllSceneObjects(false))
			{
				foreach (Component c in go.GetComponents<Component>())
				{
					if (c is Behaviour b && !b.enabled)
					{
						continue;
					}
					string kind = UiKind(c.GetType());
					if (kind == null)
					{
						continue;
					}
					string path = Engine.PathOf(go);
					switch (kind)
					{
						case "Text":
						case "TMP_Text":
							sb.AppendLine(path + ": \"" + Read(c, "text") + "\"");
							break;
						case "InputField":
						case "TMP_InputField":
							sb.AppendLine(path + " [input] \"" + Read(c, "text") + "\"");
							break;
						case "Toggle":
							sb.AppendLine(path + " [toggle " + (Read(c, "isOn") == "True" ? "on" : "off") + "]" + (Read(c, "interactable") == "False" ? " (disabled)" : ""));
							break;
						case "Button":
							sb.AppendLine(path + " [button]" + (Read(c, "interactable") == "False" ? " (disabled)" : ""));
							break;
					}
				}
			}
			return sb.ToString();
		}

		// Calls a public method, or sets (with one argument) or reads (with none) a public property or field,
		// on the first active component of the type, or on the object of that path (as `show` prints it);
		// a method that returns IEnumerator runs as a coroutine. `null` passes null.
		public string Call(string target, params string[] args)
		{
			int dot = target.LastIndexOf('.');
			if (dot <= 0 || dot == target.Length - 1)
			{
				return "usage: call <Type>.<Member> [args]";
			}
			string typeName = target.Substring(0, dot);
			string memberName = target.Substring(dot + 1);
			Component component = FindComponent(typeName) ?? FindByPath(typeName, memberName);
			if (component == null)
			{
				return "no active component or object " + typeName;
			}
			Type type = component.GetType();
			MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.Where(m => m.Name == memberName && m.GetParameters().Length == args.Length && !m.IsGenericMethodDefinition)
				.FirstOrDefault(m => TryConvertAll(args, m.GetParameters().Select(p => p.ParameterType).ToArray(), out _));
			if (method != null)
			{
				TryConvertAll(args, method.GetParameters().Select(p => p.ParameterType).ToArray(), out object[] values);
				object returned = method.Invoke(component, values);
				if (returned is IEnumerator routine && component is MonoBehaviour mb)
				{
					mb.StartCoroutine(routine);
					return null;
				}
				return method.ReturnType == typeof(void) ? null : Describe(returned);
			}
			PropertyInfo property = type.GetProperty(memberName, BindingFlags.Instance | BindingFlags.Public);
			FieldInfo field = type.GetField(memberName, BindingFlags.Instance | BindingFlags.Public);
			Type memberType = property?.PropertyType ?? field?.FieldType;
			if (memberType == null)
			{
				return "no public member " + memberName + " with " + args.Length + " argument(s) on " + type.Name;
			}
			if (args.Length == 0)
			{
				return Describe(property != null ? property.GetValue(component) : field.GetValue(component));
			}
			if (args.Length != 1 || !TryConvert(args[0], memberType, out object value))
			{
				return "can't set " + type.Name + "." + memberName + " from " + string.Join(" ", args);
			}
			if (property != null)
			{
				if (!property.CanWrite)
				{
					return type.Name + "." + memberName + " is read-only";
				}
				property.SetValue(component, value);
			}
			else
			{
				field.SetValue(component, value);
			}
			return null;
		}

		// A pointer pressed on the object (a component type, or a path as `show` prints it), moved by (dx, dy) and released:
		// its components' drag handlers get the begin, drag and end events, as the event system sends them.
		public string Drag(string target, Vector2 move)
		{
			GameObject go = (FindComponent(target) ?? FindByPath(target, "gameObject"))?.gameObject;
			if (go == null)
			{
				return "no active component or object " + target;
			}
			PointerEventData data = new PointerEventData(null) { position = move, delta = move };
			go.GetComponents<Component>().OfType<IBeginDragHandler>().ToList().ForEach(h => h.OnBeginDrag(data));
			go.GetComponents<Component>().OfType<IDragHandler>().ToList().ForEach(h => h.OnDrag(data));
			go.GetComponents<Component>().OfType<IEndDragHandler>().ToList().ForEach(h => h.OnEndDrag(data));
			return null;
		}

		// An object path as `show` prints it (`path#n`: the n-th active object of a path that several share, in the
		// order `show` prints them): the first of its components that has a public member of that name.
		private static Component FindByPath(string path, string memberName)
		{
			int hash = path.LastIndexOf('#');
			if (hash < 0 || !int.TryParse(path.Substring(hash + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int n))
			{
				n = 1;
				hash = path.Length;
			}
			path = path.Substring(0, hash);
			foreach (GameObject go in Engine.AllSceneObjects(false))
			{
				if (Engine.PathOf(go) != path || --n > 0)
				{
					continue;
				}
				foreach (Component c in go.GetComponents<Component>())
				{
					if (c.GetType().GetMember(memberName, BindingFlags.Instance | BindingFlags.Public).Length > 0)
					{
						return c;
					}
				}
			}
			return null;
		}

		private static Component FindComponent(string typeName)
		{
			foreach (GameObject go in Engine.AllSceneObjects(false))
			{
				foreach (Component c in go.GetComponents<Component>())
				{
					for (Type t = c.GetType(); t != null; t = t.BaseType)
					{
						if (t.Name == typeName || t.FullName == typeName)
						{
							return c;
						}
					}
				}
			}
			return null;
		}

		// Which UI element a component is, by its engine type's name (the UI types live in the engine stand-in).
		private static string UiKind(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.Namespace == "UnityEngine.UI" && (t.Name == "Text" || t.Name == "InputField" || t.Name == "Button" || t.Name == "Toggle"))
				{
					return t.Name;
				}
				if (t.Namespace == "TMPro" && (t.Name == "TMP_Text" || t.Name == "TMP_InputField"))
				{
					return t.Name;
				}
			}
			return null;
		}

		private static string Read(object target, string member)
		{
			Type type = target.GetType();
			PropertyInfo p = type.GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
			if (p != null && p.GetIndexParameters().Length == 0)
			{
				return Convert.ToString(p.GetValue(target), CultureInfo.InvariantCulture);
			}
			FieldInfo f = type.GetField(member, BindingFlags.Instance | BindingFlags.Public);
			return f != null ? Convert.ToString(f.GetValue(target), CultureInfo.InvariantCulture) : "";
		}

		private static string Describe(object value)
		{
			if (value == null || (value is UnityEngine.Object o && o == null))
			{
				return "null";
			}
			if (value is string s)
			{
				return "\"" + s + "\"";
			}
			if (value is IEnumerable items && !(value is string))
			{
				return "[" + string.Join(", ", items.Cast<object>().Select(Describe)) + "]";
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static bool TryConvertAll(string[] args, Type[] types, out object[] values)
		{
			values = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				if (!TryConvert(args[i], types[i], out values[i]))
				{
					return false;
				}
			}
			return true;
		}

		// Arguments are int, float, bool or string (and enum names or numbers).
		private static bool TryConvert(string text, Type type, out object value)
		{
			value = null;
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (text == "null" && !type.IsValueType)
			{
				return true;
			}
			if (type == typeof(string) || type == typeof(object))
			{
				value = text;
				return true;
			}
			if (type.IsEnum)
			{
				try
				{
					value = Enum.Parse(type, text, true);
					return true;
				}
				catch (ArgumentException)
				{
					return false;
				}
			}
			if (type == typeof(bool))
			{
				if (bool.TryParse(text, out bool b))
				{
					value = b;
					return true;
				}
				return false;
			}
			if (type == typeof(int) && int.TryParse(text, NumberStyles.Integer, inv, out int i))
			{
				value = i;
				return true;
			}
			if (type == typeof(long) && long.TryParse(text, NumberStyles.Integer, inv, out long l))
			{
				value = l;
				return true;
			}
			if (type == typeof(float) && float.TryParse(text, NumberStyles.Float, inv, out float f))
			{
				value = f;
				return true;
			}
			if (type == typeof(double) && double.TryParse(text, NumberStyles.Float, inv, out double d))
			{
				value = d;
				return true;
			}
			if ((type == typeof(byte) || type == typeof(short) || type == typeof(uint)) && long.TryParse(text, NumberStyles.Integer, inv, out long n))
			{
				value = Convert.ChangeType(n, type, inv);
				return true;
			}
			return false;
		}

		// Splits a command line into words; double quotes keep spaces inside a word.
		private static List<string> Split(string line)
		{
			List<string> words = new List<string>();
			StringBuilder current = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char ch in line ?? "")
			{
				if (ch == '"')
				{
					quoted = !quoted;
					any = true;
				}
				else if (char.IsWhiteSpace(ch) && !quoted)
				{
					if (any)
					{
						words.Add(current.ToString());
						current.Clear();
						any = false;
					}
				}
				else
				{
					current.Append(ch);
					any = true;
				}
			}
			if (any)
			{
				words.Add(current.ToString());
			}
			return words;
		}
	}
}
