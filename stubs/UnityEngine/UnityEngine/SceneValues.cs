// Stand-in for the Unity engine: what a scene file holds beyond blanks (inspector values, prefab layouts, wired events), read from plain lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine.Internal
{
	// One line sets one member of a scene object, as the inspector does:
	//   Target.member[.member...] = value      sets it
	//   Target.event[.member...] += @Object.Method[(args)]   wires the event to a method or property setter
	// Target is a component type (the scene's first object that has one) or an object's path as `show` prints it.
	// A member is a field or property; on an object, a component type name picks that component, `active`
	// sets activeSelf, and another name is a child object. Values:
	//   12, 0.5, true, "text", null, EnumName, (x, y[, z, w])     a literal, or a struct made from numbers
	//   @Target                an object of the scene (as the field's type: the object, or its component)
	//   [v, v]                 an array or list
	//   {key: v, member: v}    a dictionary, or the fields of a [Serializable] class, or a new object (below)
	//   new [Name] [<Type, Child/Type>] [{member: v, member += @Object.Method}]
	//                          a new object under the field's owner (its components: the field's type unless
	//                          given; a "Child/Type" sits on a child), or a ScriptableObject asset
	//   prefab [Name] [<...>] [{...}]   the same as a template that lives outside the scene (a prefab)
	// Inside braces, `@.` is the object being made and `@..` the object whose field holds it.
	internal sealed class SceneValues
	{
		private abstract class Node { }
		private sealed class Literal : Node { public string Text; public bool Quoted; }
		private sealed class Tuple : Node { public List<string> Numbers = new List<string>(); }
		private sealed class Ref : Node { public string Path; public List<Node> Args; }
		private sealed class ListNode : Node { public List<Node> Items = new List<Node>(); }
		private sealed class MapNode : Node { public List<(string key, bool wire, Node value)> Entries = new List<(string, bool, Node)>(); }
		private sealed class Make : Node { public bool Prefab; public string Name; public List<string> Types = new List<string>(); public MapNode Inits; }

		private readonly string text_;
		private int pos_;
		private readonly Stack<Object> self_ = new Stack<Object>();
		private readonly Stack<Object> owners_ = new Stack<Object>();

		private SceneValues(string text)
		{
			text_ = text;
		}

		// Applies the lines in order; a line that can't be applied is logged and passed over.
		public static void Apply(string scene, IEnumerable<string> lines)
		{
			foreach (string line in lines)
			{
				try
				{
					new SceneValues(line).ApplyLine();
				}
				catch (Exception e)
				{
					Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
					Debug.LogError("Scene " + scene + ": can't apply `" + line + "`: " + inner.Message);
				}
			}
		}

		private void ApplyLine()
		{
			string target = ReadPath();
			SkipSpace();
			bool wire = Peek('+');
			Expect(wire ? "+=" : "=");
			Node value = ReadValue();
			SkipSpace();
			if (pos_ < text_.Length)
			{
				throw new FormatException("unexpected `" + text_.Substring(pos_) + "`");
			}
			string[] parts = target.Split('.');
			Object root = FindObject(parts[0]) ?? throw new ArgumentException("no object " + parts[0] + " in the scene");
			Set(root, parts, 1, wire, value, root as Component);
		}

		// ---- Members ----

		private void Set(object current, string[] path, int index, bool wire, Node value, Component owner)
		{
			string name = path[index];
			bool last = index == path.Length - 1;
			if (current is Object unity && !(current is ScriptableObject))
			{
				GameObject go = unity as GameObject ?? ((Component)unity).gameObject;
				if (name == "active" && last)
				{
					bool active = (bool)Convert(value, typeof(bool), owner, name);
					go.SetActive(active);
					if (!active)
					{
						Engine.sceneInactive_.Add(go);
					}
					return;
				}
				if (last && value is Make added && !(unity is Component has && Member(has.GetType(), name) != null) &&
					!go.GetComponents<Component>().Any(x => TypeNamed(x.GetType(), name) || Member(x.GetType(), name) != null))
				{
					// The object's missing component of that type: "Object.Canvas = new".
					Type componentType = ResolveType(name);
					Component component = go.AddComponent(componentType);
					Engine.AddCompanions(go, componentType, null);
					self_.Push(component);
					try
					{
						Init(component, added.Inits, component);
					}
					finally
					{
						self_.Pop();
					}
					return;
				}
				if (!(unity is Component c && Member(c.GetType(), name) != null))
				{
					Component byType = go.GetComponents<Component>().FirstOrDefault(x => TypeNamed(x.GetType(), name));
					Component byMember = go.GetComponents<Component>().FirstOrDefault(x => Member(x.GetType(), name) != null);
					Transform child = go.transform.Find(name);
					if (byType != null && !last)
					{
						Set(byType, path, index + 1, wire, value, byType);
						return;
					}
					if (byMember == null && child != null && !last)
					{
						Set(child.gameObject, path, index + 1, wire, value, owner);
						return;
					}
					current = byMember ?? throw new ArgumentException("no member, component or child " + name + " on " + go.name);
				}
				owner = (Component)current;
			}
			MemberInfo member = Member(current.GetType(), name) ?? throw new ArgumentException("no member " + name + " on " + current.GetType().Name);
			Type type = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
			object held = member is FieldInfo hf ? hf.GetValue(current) : ((PropertyInfo)member).GetValue(current);
			if (wire && last)
			{
				Wire(held as Events.UnityEventBase ?? throw new ArgumentException(name + " is not an event"), value, owner);
				return;
			}
			if (last)
			{
				object old = held;
				held = Convert(value, type, owner, name);
				GameObject blank = old as GameObject ?? (old as Component)?.gameObject;
				if (blank != null && blank.filledBlank_ && blank.name == name && !ReferenceEquals(blank, held as GameObject ?? (held as Component)?.gameObject))
				{
					Engine.ReplaceBlank(blank, held as Object);
				}
			}
			else
			{
				if (held == null || (held is Object missing && missing == null))
				{
					held = typeof(Object).IsAssignableFrom(type) ? Engine.MakeBlank(owner, name, type, 1) : Engine.NewSerializable(type);
				}
				Set(held, path, index + 1, wire, value, owner);
				if (held is Object)
				{
					return;
				}
			}
			if (member is FieldInfo field)
			{
				field.SetValue(current, held);
			}
			else
			{
				((PropertyInfo)member).SetValue(current, held);
			}
		}

		private static MemberInfo Member(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				FieldInfo f = t.GetField(name, flags);
				if (f != null && (f.IsPublic || Engine.IsSerialized(f)))
				{
					return f;
				}
				PropertyInfo p = t.GetProperty(name, flags);
				// A property with a public getter counts as a member here, and setting it runs its
				// setter, whereas Unity's scene serialization fills only serialized fields and
				// never calls property setters.
				if (p != null && p.GetIndexParameters().Length == 0 && (p.GetMethod?.IsPublic ?? false))
				{
					return p;
				}
			}
			return null;
		}

		private static bool TypeNamed(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.Name == name || t.FullName == name)
				{
					return true;
				}
			}
			return false;
		}

		// Wires the event to @Object.Member: a method (with the given arguments, or the event's own) or a
		// property's setter, as a persistent call that Instantiate copies.
		private void Wire(Events.UnityEventBase events, Node value, Component owner)
		{
			Ref call = value as Ref ?? throw new FormatException("an event is wired to @Object.Method");
			int dot = call.Path.StartsWith("..") ? 1 : call.Path.LastIndexOf('.');
			string objectPath = dot == 1 && call.Path.StartsWith("..") ? ".." : dot == 0 ? "." : call.Path.Substring(0, dot);
			string memberName = call.Path.Substring(dot + 1);
			Object found = Find(objectPath);
			GameObject go = found as GameObject ?? (found as Component)?.gameObject ?? throw new ArgumentException("no object " + objectPath);
			Object target = found is Component && (FindMethods(found.GetType(), memberName).Any()) ? found
				: (Object)go.GetComponents<Component>().FirstOrDefault(c => FindMethods(c.GetType(), memberName).Any())
				?? (FindMethods(typeof(GameObject), memberName).Any() ? go : throw new ArgumentException("no method or property " + memberName + " on " + go.name));
			MethodInfo[] methods = FindMethods(target.GetType(), memberName).ToArray();
			MethodInfo method = methods.FirstOrDefault(m => call.Args == null || m.GetParameters().Length == call.Args.Count) ?? methods[0];
			// Any number of fixed arguments of any type are kept here, whereas a persistent call
			// in Unity holds at most one fixed argument, of type int, float, string, bool or
			// Object.
			object[] args = call.Args?.Select((a, i) => Convert(a, method.GetParameters()[i].ParameterType, owner, memberName)).ToArray();
			events.AddPersistentCall(target, method, args);
		}

		private static IEnumerable<MethodInfo> FindMethods(Type type, string name)
		{
			PropertyInfo property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
			if (property?.SetMethod != null)
			{
				return new[] { property.SetMethod };
			}
			return type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == name && !m.IsGenericMethodDefinition)
				.OrderByDescending(m => m.GetParameters().Length);
		}

		// ---- Objects ----

		// `.` is the object being made, `..` the one whose field holds it; else an object of the scene.
		private Object Find(string path)
		{
			Object found = path == "." ? self_.Peek() : path == ".." ? owners_.Peek() : FindObject(path);
			return found ?? throw new ArgumentException("no object " + path + " in the scene");
		}

		// A component type of the scene (its first object that has one), or an object's path or name.
		private static Object FindObject(string path)
		{
			List<GameObject> all = Engine.AllSceneObjects(true);
			if (!path.Contains('/'))
			{
				foreach (GameObject go in all)
				{
					Component c = go.GetComponents<Component>().FirstOrDefault(x => TypeNamed(x.GetType(), path));
					if (c != null)
					{
						return c;
					}
				}
			}
			return all.FirstOrDefault(go => Engine.PathOf(go) == path) ?? all.FirstOrDefault(go => Engine.PathOf(go).EndsWith("/" + path) || go.name == path);
		}

		private static object AsType(Object found, Type type)
		{
			if (found == null || type.IsInstanceOfType(found))
			{
				return found;
			}
			GameObject go = found as GameObject ?? (found as Component)?.gameObject;
			if (type == typeof(GameObject))
			{
				return go;
			}
			return (object)go?.GetComponent(type) ?? throw new ArgumentException(found.name + " has no " + type.Name);
		}

		private object MakeObject(Make make, Type type, Component owner, string name)
		{
			Type main = make.Types.Count > 0 ? ResolveType(make.Types[0].Split('/').Last()) : null;
			Type made = main ?? type;
			if (typeof(ScriptableObject).IsAssignableFrom(made))
			{
				ScriptableObject asset = ScriptableObject.CreateInstance(made);
				asset.name = make.Name ?? name;
				Init(asset, make.Inits, owner);
				return asset;
			}
			if (typeof(Object).IsAssignableFrom(made) && !typeof(Component).IsAssignableFrom(made) && made != typeof(GameObject))
			{
				Object blank = (Object)Activator.CreateInstance(made, true);
				blank.name = make.Name ?? name;
				return blank;
			}
			if (!typeof(Object).IsAssignableFrom(made))
			{
				object plain = Engine.NewSerializable(made);
				Init(plain, make.Inits, owner);
				return plain;
			}
			GameObject go = Engine.MakeObject(owner, make.Name ?? name, type, main, make.Prefab, make.Types.Skip(main != null ? 1 : 0).ToArray());
			Object result = main != null ? go.GetComponent(main) : type == typeof(GameObject) ? go : go.GetComponent(type);
			self_.Push(result);
			owners_.Push(owner);
			try
			{
				Init(result is Component || result is GameObject ? result : go, make.Inits, owner);
			}
			finally
			{
				self_.Pop();
				owners_.Pop();
			}
			return AsType(result ?? go, type);
		}

		private void Init(object target, MapNode inits, Component owner)
		{
			if (inits == null)
			{
				return;
			}
			foreach ((string key, bool wire, Node value) in inits.Entries)
			{
				Set(target, ("." + key).Split('.'), 1, wire, value, target as Component ?? owner);
			}
		}

		internal static Type ResolveType(string name)
		{
			Type type = Engine.ResolveType(name) ?? AppDomain.CurrentDomain.GetAssemblies()
				.Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null);
			return type ?? throw new ArgumentException("no type " + name);
		}

		// ---- Conversion ----

		private object Convert(Node node, Type type, Component owner, string name)
		{
			switch (node)
			{
				case Literal literal:
					return ConvertLiteral(literal, type);
				case Tuple tuple:
					ConstructorInfo ctor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == tuple.Numbers.Count && c.GetParameters().All(p => p.ParameterType.IsPrimitive))
						?? throw new ArgumentException("no " + type.Name + " of " + tuple.Numbers.Count + " numbers");
					return ctor.Invoke(ctor.GetParameters().Select((p, i) => System.Convert.ChangeType(double.Parse(tuple.Numbers[i], CultureInfo.InvariantCulture), p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
				case Ref reference:
					return AsType(Find(reference.Path), type);
				case ListNode list:
					Type element = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : throw new ArgumentException(name + " is not an array or list");
					IList items = type.IsArray ? Array.CreateInstance(element, list.Items.Count) : (IList)Activator.CreateInstance(type);
					for (int i = 0; i < list.Items.Count; i++)
					{
						object item = Convert(list.Items[i], element, owner, name + i);
						if (type.IsArray)
						{
							items[i] = item;
						}
						else
						{
							items.Add(item);
						}
					}
					return items;
				// A map fills a dictionary field here, though Unity's serializer does not save
				// Dictionary fields at all.
				case MapNode map when typeof(IDictionary).IsAssignableFrom(type):
					IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
					Type[] kv = type.GetInterfaces().First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>)).GetGenericArguments();
					foreach ((string key, bool _, Node value) in map.Entries)
					{
						dictionary[ConvertLiteral(new Literal { Text = key }, kv[0])] = Convert(value, kv[1], owner, name + key);
					}
					return dictionary;
				case MapNode map:
					return MakeObject(new Make { Inits = map }, type, owner, name);
				case Make make:
					return MakeObject(make, type, owner, name);
			}
			throw new FormatException("no value");
		}

		private static object ConvertLiteral(Literal literal, Type type)
		{
			string text = literal.Text;
			if (!literal.Quoted && text == "null")
			{
				return null;
			}
			if (type == typeof(string) || type == typeof(object))
			{
				return text;
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, text);
			}
			Type underlying = Nullable.GetUnderlyingType(type) ?? type;
			return System.Convert.ChangeType(text, underlying, CultureInfo.InvariantCulture);
		}

		// ---- Reading ----

		private Node ReadValue()
		{
			SkipSpace();
			if (pos_ >= text_.Length)
			{
				throw new FormatException("a value is missing");
			}
			char ch = text_[pos_];
			switch (ch)
			{
				case '"':
					return new Literal { Text = ReadQuoted(), Quoted = true };
				case '@':
					pos_++;
					Ref reference = new Ref { Path = Peek('"') ? ReadQuoted() : ReadPath() };
					if (Peek('('))
					{
						reference.Args = ReadItems('(', ')');
					}
					return reference;
				case '[':
					return new ListNode { Items = ReadItems('[', ']') };
				case '{':
					return ReadMap();
				case '(':
					Tuple tuple = new Tuple();
					tuple.Numbers.AddRange(ReadItems('(', ')').Cast<Literal>().Select(l => l.Text));
					return tuple;
			}
			string word = ReadPath();
			if (word == "new" || word == "prefab")
			{
				Make make = new Make { Prefab = word == "prefab" };
				SkipSpace();
				if (pos_ < text_.Length && (char.IsLetter(text_[pos_]) || text_[pos_] == '"'))
				{
					make.Name = Peek('"') ? ReadQuoted() : ReadPath();
				}
				if (Peek('<'))
				{
					pos_++;
					do
					{
						SkipSpace();
						make.Types.Add(ReadPath());
						SkipSpace();
					}
					while (pos_ < text_.Length && text_[pos_++] == ',');
					if (text_[pos_ - 1] != '>')
					{
						throw new FormatException("`>` expected");
					}
				}
				if (Peek('{'))
				{
					make.Inits = ReadMap();
				}
				return make;
			}
			return new Literal { Text = word };
		}

		private MapNode ReadMap()
		{
			MapNode map = new MapNode();
			Expect("{");
			while (More('}'))
			{
				string key = Peek('"') ? ReadQuoted() : ReadPath();
				SkipSpace();
				bool wire = Peek('+');
				Expect(wire ? "+=" : ":");
				map.Entries.Add((key, wire, ReadValue()));
				if (Peek(','))
				{
					pos_++;
				}
			}
			pos_++;
			return map;
		}

		private List<Node> ReadItems(char open, char close)
		{
			List<Node> items = new List<Node>();
			Expect(open.ToString());
			while (More(close))
			{
				items.Add(ReadValue());
				if (Peek(','))
				{
					pos_++;
				}
			}
			pos_++;
			return items;
		}

		// A name, number or path: letters, digits and _ . / - + ( ) that a path or type name holds.
		private string ReadPath()
		{
			SkipSpace();
			int start = pos_;
			while (pos_ < text_.Length && (char.IsLetterOrDigit(text_[pos_]) || "_./-".IndexOf(text_[pos_]) >= 0))
			{
				pos_++;
			}
			if (pos_ == start)
			{
				throw new FormatException("a name was expected at `" + text_.Substring(pos_) + "`");
			}
			return text_.Substring(start, pos_ - start);
		}

		private string ReadQuoted()
		{
			StringBuilder sb = new StringBuilder();
			pos_++;
			while (pos_ < text_.Length && text_[pos_] != '"')
			{
				if (text_[pos_] == '\\' && pos_ + 1 < text_.Length)
				{
					pos_++;
					sb.Append(text_[pos_] == 'n' ? '\n' : text_[pos_]);
				}
				else
				{
					sb.Append(text_[pos_]);
				}
				pos_++;
			}
			pos_++;
			return sb.ToString();
		}

		private bool Peek(char ch)
		{
			SkipSpace();
			return pos_ < text_.Length && text_[pos_] == ch;
		}

		// Whether the list or map goes on: it ends at its closing character, and never at the line's end.
		private bool More(char close)
		{
			if (Peek(close))
			{
				return false;
			}
			if (pos_ >= text_.Length)
			{
				throw new FormatException("`" + close + "` expected at the line's end");
			}
			return true;
		}

		private void Expect(string token)
		{
			SkipSpace();
			if (string.CompareOrdinal(text_, pos_, token, 0, token.Length) != 0)
			{
				throw new FormatException("`" + token + "` expected at `" + text_.Substring(Math.Min(pos_, text_.Length)) + "`");
			}
			pos_ += token.Length;
		}

		private void SkipSpace()
		{
			while (pos_ < text_.Length && char.IsWhiteSpace(text_[pos_]))
			{
				pos_++;
			}
		}
	}
}
