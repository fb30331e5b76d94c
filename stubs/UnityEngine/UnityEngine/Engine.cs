// Stand-in for the Unity engine: its run time (objects, life cycle, frame loop, coroutines, Invoke, scenes, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Internal
{
	public static class Engine
	{
		// The fixed step of game time that the host runs frames at.
		public const float FrameTime = 1f / 30f;

		// How deep the serialized-field filling of scene components goes.
		public const int FillDepth = 3;

		private static readonly List<GameObject> roots_ = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours_ = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines_ = new List<Coroutine>();
		private static readonly List<InvokeEntry> invokes_ = new List<InvokeEntry>();
		private static readonly List<KeyValuePair<Object, float>> destroys_ = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<string, List<string>> sceneTable_ = new Dictionary<string, List<string>>();
		private static readonly Dictionary<string, List<string>> sceneValues_ = new Dictionary<string, List<string>>();
		// The scene's root objects that its values leave inactive (the others wake once the values are set).
		internal static readonly HashSet<GameObject> sceneInactive_ = new HashSet<GameObject>();
		private static readonly List<KeyValuePair<string, string>> companions_ = new List<KeyValuePair<string, string>>();
		private static readonly Dictionary<string, Type> typeCache_ = new Dictionary<string, Type>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> methodCache_ = new Dictionary<(Type, string, int), MethodInfo>();
		private static readonly List<KeyValuePair<GameObject, Component>> templates_ = new List<KeyValuePair<GameObject, Component>>();
		private static string pendingScene_;
		private static bool inFrame_;

		public static bool QuitRequested { get; private set; }
		public static string ActiveScene { get; private set; } = "";

		// ---- Scene table ----

		// Registers a scene: its root entries, in order (see LoadSceneNow).
		public static void RegisterScene(string sceneName, params string[] entries)
		{
			sceneTable_[sceneName] = new List<string>(entries);
		}

		// Registers what the scene file holds beyond blanks, as lines of SceneValues, applied in order once the
		// scene's objects are made and filled, before they wake.
		public static void RegisterSceneValues(string sceneName, params string[] lines)
		{
			sceneValues_[sceneName] = new List<string>(lines);
		}

		// Registers a component that the scene's objects carry beside every component of the given type (or of a
		// type derived from it), as the scene files put one there: e.g. ("UIController", "DialogProvider"); a
		// companion written "Name/Type" sits on a child object of that name: ("Button", "Text/TextMeshProUGUI").
		public static void RegisterCompanion(string forTypeName, string companionTypeName)
		{
			KeyValuePair<string, string> rule = new KeyValuePair<string, string>(forTypeName, companionTypeName);
			if (!companions_.Contains(rule))
			{
				companions_.Add(rule);
			}
		}

		internal static void AddCompanions(GameObject go, Type added, List<Component> created)
		{
			foreach (KeyValuePair<string, string> rule in companions_)
			{
				bool applies = false;
				for (Type t = added; t != null && !applies; t = t.BaseType)
				{
					applies = t.Name == rule.Key || t.FullName == rule.Key;
				}
				int slash = rule.Value.IndexOf('/');
				string childName = slash >= 0 ? rule.Value.Substring(0, slash) : null;
				string typeName = rule.Value.Substring(slash + 1);
				Type companion = applies ? ResolveType(typeName) ?? typeof(Object).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName) : null;
				if (companion == null)
				{
					continue;
				}
				GameObject holder = go;
				if (childName != null)
				{
					if (go.GetComponentInChildren(companion, true) != null)
					{
						continue;
					}
					holder = new GameObject(childName, true);
					SetParent(holder.transform, go.transform, false);
				}
				if (holder.GetComponent(companion) == null)
				{
					Component c = AddComponent(holder, companion);
					if (c != null)
					{
						created?.Add(c);
					}
				}
			}
		}

		internal static void LoadScene(string sceneName)
		{
			if (inFrame_)
			{
				pendingScene_ = sceneName;
			}
			else
			{
				LoadSceneNow(sceneName);
			}
		}

		// Destroys every object not kept by DontDestroyOnLoad, then creates the scene's root components (each on
		// its own object with a Canvas and CanvasScaler, as the scene's UI would sit under one), fills their
		// serialized fields and wakes them.
		public static void LoadSceneNow(string sceneName)
		{
			if (!sceneTable_.TryGetValue(sceneName, out List<string> typeNames))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it is not in the scene table");
				return;
			}
			foreach (GameObject root in roots_.ToArray())
			{
				if (!root.keptOnLoad_)
				{
					DestroyNow(root);
				}
			}
			foreach (KeyValuePair<GameObject, Component> template in templates_.ToArray())
			{
				if (Object.IsNull(template.Value))
				{
					templates_.Remove(template);
					DestroyNow(template.Key);
				}
			}
			ActiveScene = sceneName;

			List<Component> created = new List<Component>();
			List<GameObject> objects = new List<GameObject>();
			foreach (string entry in typeNames)
			{
				// "Type" is an object named after the type, with a Canvas and its scaler; "Name: TypeA, TypeB" an
				// object of that name with those components ("Main Camera" is tagged MainCamera).
				int colon = entry.IndexOf(':');
				string objectName = colon >= 0 ? entry.Substring(0, colon).Trim() : null;
				string[] names = (colon >= 0 ? entry.Substring(colon + 1) : entry).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				GameObject go = null;
				foreach (string rawName in names)
				{
					// "Child/Type" is a component on a child object of that name (made once).
					string[] parts = rawName.Trim().Split('/');
					string typeName = parts[parts.Length - 1];
					Type type = ResolveType(typeName) ?? typeof(Object).Assembly.GetType("UnityEngine." + typeName);
					if (type == null || !typeof(Component).IsAssignableFrom(type))
					{
						Debug.Log("Scene " + sceneName + ": no component type " + typeName + " in the build, skipped");
						continue;
					}
					if (go == null)
					{
						go = new GameObject(objectName ?? type.Name, false);
						objects.Add(go);
						if (objectName == null)
						{
							AddComponent(go, typeof(Canvas));
							Type scaler = typeof(Object).Assembly.GetType("UnityEngine.UI.CanvasScaler");
							if (scaler != null)
							{
								AddComponent(go, scaler);
							}
						}
						else if (objectName == "Main Camera")
						{
							go.tag = "MainCamera";
						}
					}
					GameObject holder = Child(go, parts);
					created.Add(AddComponent(holder, type));
					AddCompanions(holder, type, created);
				}
			}
			foreach (Component c in created)
			{
				FillFields(c, 0);
			}
			sceneInactive_.Clear();
			if (sceneValues_.TryGetValue(sceneName, out List<string> values))
			{
				SceneValues.Apply(sceneName, values);
			}
			foreach (GameObject go in objects)
			{
				go.SetActive(!sceneInactive_.Contains(go));
			}
			Debug.Log("Loaded scene " + sceneName);
		}

		// Finds a type by full or plain name in the loaded assemblies.
		public static Type ResolveType(string name)
		{
			if (typeCache_.TryGetValue(name, out Type cached))
			{
				return cached;
			}
			Type found = null;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = asm.GetType(name, false);
				if (found != null)
				{
					break;
				}
			}
			if (found == null)
			{
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try
					{
						types = asm.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						types = e.Types.Where(t => t != null).ToArray();
					}
					found = types.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
					if (found != null)
					{
						break;
					}
				}
			}
			if (found != null)
			{
				typeCache_[name] = found;
			}
			return found;
		}

		// ---- Frame loop ----

		public static void Step() => Step(FrameTime);

		// Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, destroys, scene load.
		public static void Step(float deltaTime)
		{
			inFrame_ = true;
			try
			{
				Time.Advance(deltaTime);
				foreach (MonoBehaviour mb in behaviours_.ToArray())
				{
					if (!mb.started_ && mb.awoken_ && mb.isActiveAndEnabled)
					{
						mb.started_ = true;
						CallMessage(mb, "Start");
					}
				}
				foreach (MonoBehaviour mb in behaviours_.ToArray())
				{
					if (mb.started_ && mb.isActiveAndEnabled)
					{
						CallMessage(mb, "Update");
					}
				}
				RunInvokes();
				RunCoroutines(false);
				foreach (MonoBehaviour mb in behaviours_.ToArray())
				{
					if (mb.started_ && mb.isActiveAndEnabled)
					{
						CallMessage(mb, "LateUpdate");
					}
				}
				RunCoroutines(true);
				RunDestroys();
			}
			finally
			{
				inFrame_ = false;
			}
			if (pendingScene_ != null)
			{
				string scene = pendingScene_;
				pendingScene_ = null;
				LoadSceneNow(scene);
			}
		}

		internal static void RequestQuit()
		{
			QuitRequested = true;
			foreach (MonoBehaviour mb in behaviours_.ToArray())
			{
				CallMessage(mb, "OnApplicationQuit");
			}
		}

		// Destroys everything, kept objects too, and sets the clock back: a clean engine for the next test.
		public static void Reset()
		{
			foreach (GameObject root in roots_.ToArray())
			{
				DestroyNow(root);
			}
			foreach (KeyValuePair<GameObject, Component> template in templates_.ToArray())
			{
				DestroyNow(template.Key);
			}
			templates_.Clear();
			roots_.Clear();
			behaviours_.Clear();
			coroutines_.Clear();
			invokes_.Clear();
			destroys_.Clear();
			pendingScene_ = null;
			inFrame_ = false;
			QuitRequested = false;
			ActiveScene = "";
			Time.Reset();
		}

		// ---- Registry and hierarchy ----

		internal static void AddRoot(GameObject go) => roots_.Add(go);

		internal static int RootIndex(GameObject go) => roots_.IndexOf(go);

		// The objects of the scene (templates excluded) in hierarchy order; inactive ones only if asked.
		public static List<GameObject> AllSceneObjects(bool includeInactive)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject root in roots_.ToArray())
			{
				AddTree(root, includeInactive, result);
			}
			return result;
		}

		private static void AddTree(GameObject go, bool includeInactive, List<GameObject> result)
		{
			if (go.destroyed_ || (!includeInactive && !go.activeSelf_))
			{
				return;
			}
			result.Add(go);
			foreach (Transform child in go.transform.children_.ToArray())
			{
				AddTree(child.gameObject_, includeInactive, result);
			}
		}

		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent_; t != null; t = t.parent_)
			{
				path = t.gameObject_.name + "/" + path;
			}
			return path;
		}

		internal static List<T> Collect<T>(GameObject go, bool recurse, bool includeInactive, bool firstOnly)
		{
			List<T> result = new List<T>();
			foreach (Component c in Collect(go, typeof(T), recurse, includeInactive, firstOnly))
			{
				result.Add((T)(object)c);
			}
			return result;
		}

		internal static List<Component> Collect(GameObject go, Type type, bool recurse, bool includeInactive, bool firstOnly)
		{
			List<Component> result = new List<Component>();
			CollectInto(go, type, recurse, includeInactive, firstOnly, result);
			return result;
		}

		private static void CollectInto(GameObject go, Type type, bool recurse, bool includeInactive, bool firstOnly, List<Component> result)
		{
			if (go.destroyed_ || (recurse && !includeInactive && !go.activeInHierarchy))
			{
				return;
			}
			foreach (Component c in go.components_)
			{
				if (!c.destroyed_ && type.IsInstanceOfType(c))
				{
					result.Add(c);
					if (firstOnly)
					{
						return;
					}
				}
			}
			if (!recurse)
			{
				return;
			}
			foreach (Transform child in go.transform.children_.ToArray())
			{
				CollectInto(child.gameObject_, type, true, includeInactive, firstOnly, result);
				if (firstOnly && result.Count > 0)
				{
					return;
				}
			}
		}

		internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
		{
			if (parent == t.parent_ && (parent != null || roots_.Contains(t.gameObject_) || t.gameObject_.isTemplate_))
			{
				return;
			}
			if (parent != null && parent.IsChildOf(t))
			{
				Debug.LogError("Cannot make " + t.name + " a child of its own child " + parent.name);
				return;
			}
			GameObject go = t.gameObject_;
			bool wasActive = go.activeInHierarchy;
			Vector3 position = t.position;
			Quaternion rotation = t.rotation;
			Vector3 scale = t.lossyScale;
			if (t.parent_ != null)
			{
				t.parent_.children_.Remove(t);
			}
			else
			{
				roots_.Remove(go);
			}
			t.parent_ = parent;
			if (parent != null)
			{
				parent.children_.Add(t);
			}
			else if (!go.isTemplate_)
			{
				roots_.Add(go);
			}
			if (worldPositionStays)
			{
				Vector3 parentScale = parent != null ? parent.lossyScale : Vector3.one;
				t.position = position;
				t.rotation = rotation;
				t.localScale = new Vector3(
					parentScale.x != 0f ? scale.x / parentScale.x : scale.x,
					parentScale.y != 0f ? scale.y / parentScale.y : scale.y,
					parentScale.z != 0f ? scale.z / parentScale.z : scale.z);
			}
			t.hasChanged = true;
			HandleActiveChanged(go, wasActive);
		}

		internal static void SetSiblingIndex(Transform t, int index)
		{
			if (t.parent_ == null && t.gameObject_.isTemplate_)
			{
				return;
			}
			if (t.parent_ != null)
			{
				List<Transform> list = t.parent_.children_;
				list.Remove(t);
				list.Insert(Math.Max(0, Math.Min(index, list.Count)), t);
			}
			else
			{
				roots_.Remove(t.gameObject_);
				roots_.Insert(Math.Max(0, Math.Min(index, roots_.Count)), t.gameObject_);
			}
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject_.keptOnLoad_ = true;
			}
		}

		// ---- Components and life cycle ----

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go.destroyed_)
			{
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return go.transform;
			}
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: " + type.Name + " can't be added to " + go.name);
				return null;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (required != null && !required.IsAbstract && go.GetComponent(required) == null)
					{
						AddComponent(go, required);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject_ = go;
			go.components_.Add(c);
			if (c is MonoBehaviour mb)
			{
				behaviours_.Add(mb);
				if (go.activeInHierarchy)
				{
					Wake(mb);
				}
			}
			return c;
		}

		private static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed_ || !mb.gameObject_.activeInHierarchy)
			{
				return;
			}
			if (!mb.awoken_)
			{
				mb.awoken_ = true;
				CallMessage(mb, "Awake");
			}
			if (mb.enabled && !mb.enableCalled_ && !mb.destroyed_ && mb.gameObject_.activeInHierarchy)
			{
				mb.enableCalled_ = true;
				CallMessage(mb, "OnEnable");
			}
		}

		private static void Sleep(MonoBehaviour mb)
		{
			if (mb.enableCalled_)
			{
				mb.enableCalled_ = false;
				CallMessage(mb, "OnDisable");
			}
		}

		internal static void HandleActiveChanged(GameObject go, bool wasActive)
		{
			bool active = go.activeInHierarchy;
			if (active == wasActive)
			{
				return;
			}
			if (active)
			{
				ActivateTree(go);
			}
			else
			{
				DeactivateTree(go);
			}
		}

		private static void ActivateTree(GameObject go)
		{
			foreach (Component c in go.components_.ToArray())
			{
				if (c is MonoBehaviour mb && go.activeInHierarchy)
				{
					Wake(mb);
				}
			}
			foreach (Transform child in go.transform.children_.ToArray())
			{
				if (child.gameObject_.activeSelf_ && go.activeInHierarchy)
				{
					ActivateTree(child.gameObject_);
				}
			}
		}

		private static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.components_.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					Sleep(mb);
					StopAllCoroutines(mb);
				}
			}
			foreach (Transform child in go.transform.children_.ToArray())
			{
				if (child.gameObject_.activeSelf_)
				{
					DeactivateTree(child.gameObject_);
				}
			}
		}

		internal static void HandleEnabledChanged(Behaviour behaviour)
		{
			if (!(behaviour is MonoBehaviour mb) || mb.gameObject_ == null || !mb.gameObject_.activeInHierarchy || mb.destroyed_)
			{
				return;
			}
			if (mb.enabled)
			{
				Wake(mb);
			}
			else
			{
				Sleep(mb);
			}
		}

		// Finds a parameterless-or-n-parameter method by name on the type or its bases below MonoBehaviour.
		public static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			(Type, string, int) key = (type, name, parameterCount);
			if (methodCache_.TryGetValue(key, out MethodInfo cached))
			{
				return cached;
			}
			MethodInfo found = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
				if (found != null)
				{
					break;
				}
			}
			methodCache_[key] = found;
			return found;
		}

		// Calls an engine message (Awake, Start, Update, ...) if the object has it; a Start that returns
		// IEnumerator runs as a coroutine. Exceptions are logged, as the engine does.
		public static void CallMessage(Object target, string message)
		{
			MethodInfo method = FindMethod(target.GetType(), message, 0);
			if (method == null)
			{
				return;
			}
			try
			{
				object result = method.Invoke(target, null);
				if (result is IEnumerator routine && target is MonoBehaviour mb)
				{
					StartCoroutine(mb, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		// ---- Destroy ----

		internal static void Destroy(Object obj, float delay)
		{
			if (Object.IsNull(obj))
			{
				return;
			}
			destroys_.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
		}

		private static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> pair in destroys_.ToArray())
			{
				if (pair.Value <= Time.time)
				{
					destroys_.Remove(pair);
					DestroyNow(pair.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
			{
				return;
			}
			if (obj is GameObject go)
			{
				Transform t = go.transform;
				if (t.parent_ != null)
				{
					t.parent_.children_.Remove(t);
				}
				else
				{
					roots_.Remove(go);
				}
				DestroyTree(go);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Sleep(mb);
					if (mb.awoken_)
					{
						CallMessage(mb, "OnDestroy");
					}
					Forget(mb);
				}
				c.gameObject_?.components_.Remove(c);
				c.destroyed_ = true;
			}
			else
			{
				if (obj is ScriptableObject)
				{
					CallMessage(obj, "OnDisable");
					CallMessage(obj, "OnDestroy");
				}
				obj.destroyed_ = true;
			}
		}

		private static void DestroyTree(GameObject go)
		{
			if (go.destroyed_)
			{
				return;
			}
			bool active = go.activeInHierarchy;
			foreach (Component c in go.components_.ToArray())
			{
				if (c is MonoBehaviour mb && active)
				{
					Sleep(mb);
				}
			}
			go.destroyed_ = true;
			foreach (Component c in go.components_.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.awoken_)
					{
						CallMessage(mb, "OnDestroy");
					}
					Forget(mb);
				}
				c.destroyed_ = true;
			}
			foreach (Transform child in go.transform.children_.ToArray())
			{
				DestroyTree(child.gameObject_);
			}
		}

		private static void Forget(MonoBehaviour mb)
		{
			StopAllCoroutines(mb);
			CancelInvoke(mb, null);
			behaviours_.Remove(mb);
		}

		// ---- Coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (owner.destroyed_ || owner.gameObject_ == null || !owner.gameObject_.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			coroutines_.Add(co);
			Advance(co);
			return co;
		}

		private static void Advance(Coroutine co)
		{
			while (!co.done_)
			{
				IEnumerator top = co.stack_.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.done_)
				{
					return;
				}
				if (!more)
				{
					co.stack_.Pop();
					if (co.stack_.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				object yielded = top.Current;
				co.wait_ = Coroutine.Wait.NextFrame;
				co.frame_ = Time.frameCount;
				switch (yielded)
				{
					case null:
						return;
					case WaitForSeconds seconds:
						co.wait_ = Coroutine.Wait.Seconds;
						co.until_ = Time.time + seconds.seconds_;
						return;
					case WaitForEndOfFrame _:
						co.wait_ = Coroutine.Wait.EndOfFrame;
						return;
					case Coroutine other:
						if (other.done_)
						{
							continue;
						}
						co.wait_ = Coroutine.Wait.Routine;
						co.awaited_ = other;
						return;
					case AsyncOperation operation:
						if (operation.isDone)
						{
							continue;
						}
						co.wait_ = Coroutine.Wait.Operation;
						co.operation_ = operation;
						return;
					case IEnumerator nested:
						co.stack_.Push(nested);
						continue;
					default:
						return;
				}
			}
		}

		private static bool IsReady(Coroutine co, bool endOfFrame)
		{
			switch (co.wait_)
			{
				case Coroutine.Wait.NextFrame: return Time.frameCount > co.frame_;
				case Coroutine.Wait.Seconds: return Time.frameCount > co.frame_ && Time.time >= co.until_;
				case Coroutine.Wait.EndOfFrame: return endOfFrame;
				case Coroutine.Wait.Routine: return co.awaited_.done_;
				case Coroutine.Wait.Operation: return co.operation_.isDone;
				default: return true;
			}
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines_.ToArray())
			{
				if (!co.done_ && (co.wait_ == Coroutine.Wait.EndOfFrame) == endOfFrame && IsReady(co, endOfFrame))
				{
					Advance(co);
				}
			}
		}

		private static void Finish(Coroutine co)
		{
			co.done_ = true;
			coroutines_.Remove(co);
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine.owner_ == owner)
			{
				Finish(routine);
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in coroutines_.ToArray())
			{
				if (co.owner_ == owner && co.routine_ == routine)
				{
					Finish(co);
				}
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in coroutines_.ToArray())
			{
				if (co.owner_ == owner && co.routine_.GetType().Name.StartsWith("<" + methodName + ">"))
				{
					Finish(co);
				}
			}
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines_.ToArray())
			{
				if (co.owner_ == owner)
				{
					Finish(co);
				}
			}
		}

		// ---- Invoke ----

		private sealed class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public float At;
			public float Rate;
		}

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay, float repeatRate)
		{
			invokes_.Add(new InvokeEntry { Owner = owner, Method = methodName, At = Time.time + Math.Max(0f, delay), Rate = repeatRate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string methodName)
		{
			invokes_.RemoveAll(e => e.Owner == (object)owner && (methodName == null || e.Method == methodName));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName) =>
			invokes_.Any(e => e.Owner == (object)owner && (methodName == null || e.Method == methodName));

		private static void RunInvokes()
		{
			foreach (InvokeEntry entry in invokes_.ToArray())
			{
				if (!invokes_.Contains(entry) || entry.At > Time.time)
				{
					continue;
				}
				if (entry.Rate >= 0f)
				{
					entry.At += Math.Max(entry.Rate, FrameTime / 2f);
				}
				else
				{
					invokes_.Remove(entry);
				}
				if (Object.IsNull(entry.Owner))
				{
					invokes_.Remove(entry);
					continue;
				}
				MethodInfo method = FindMethod(entry.Owner.GetType(), entry.Method, 0);
				if (method == null)
				{
					Debug.LogError("Trying to Invoke method: " + entry.Owner.GetType().Name + "." + entry.Method + " couldn't be called.");
					invokes_.Remove(entry);
					continue;
				}
				try
				{
					method.Invoke(entry.Owner, null);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException ?? e);
				}
			}
		}

		// ---- Serialized fields: scene filling and Instantiate ----

		internal static bool IsSerialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
			(f.IsPublic || f.IsDefined(typeof(SerializeField), true));

		private static IEnumerable<FieldInfo> InstanceFields(Type type, Type stopAt)
		{
			for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					yield return f;
				}
			}
		}

		private static bool IsEngineType(Type type) => type.Assembly == typeof(Object).Assembly;

		private static bool IsBlankable(Type type) =>
			type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsGenericTypeDefinition);

		private static readonly Dictionary<string, Type> inferred_ = new Dictionary<string, Type>();

		// The game's concrete component types, from the assemblies that reference the engine.
		private static IEnumerable<Type> GameComponentTypes()
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm == typeof(Object).Assembly || !asm.GetReferencedAssemblies().Any(a => a.Name == typeof(Object).Assembly.GetName().Name))
				{
					continue;
				}
				Type[] types;
				try
				{
					types = asm.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types.Where(t => t != null).ToArray();
				}
				foreach (Type t in types)
				{
					if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
					{
						yield return t;
					}
				}
			}
		}

		private static int CommonPrefix(string a, string b)
		{
			int n = 0;
			while (n < a.Length && n < b.Length && a[n] == b[n])
			{
				n++;
			}
			return n;
		}

		private static Type Closest(Type owner, IEnumerable<Type> candidates) =>
			candidates.OrderByDescending(t => CommonPrefix(t.Name, owner.Name)).ThenBy(t => t.Name, StringComparer.Ordinal).FirstOrDefault();

		// What a scene file would have put in a field whose declared type can't be made as it is: for an
		// abstract engine type, its usual concrete UI type (TextMeshProUGUI for TMP_Text, Button for Selectable,
		// Image for a graphic); for an abstract game type, the concrete game type that derives from it (the one
		// whose name is closest to the owner's); for a GameObject template of a component built on a generic base (a list over T), the
		// game component built on another generic type over the same T (its list item).
		private static Type InferFieldType(Type owner, string fieldName, Type declared, bool template)
		{
			string key = owner.FullName + "/" + fieldName;
			if (inferred_.TryGetValue(key, out Type known))
			{
				return known;
			}
			Type result = declared;
			if (declared != typeof(GameObject) && declared.IsAbstract && IsEngineType(declared))
			{
				string concrete = declared.Name == "TMP_Text" ? "TMPro.TextMeshProUGUI" : declared.Name == "Selectable" ? "UnityEngine.UI.Button" : "UnityEngine.UI.Image";
				result = typeof(Object).Assembly.GetType(concrete);
				result = result != null && declared.IsAssignableFrom(result) ? result : null;
			}
			else if (declared != typeof(GameObject) && declared.IsAbstract)
			{
				result = Closest(owner, GameComponentTypes().Where(declared.IsAssignableFrom));
			}
			else if (declared == typeof(GameObject) && template)
			{
				List<Type> ownerGenerics = new List<Type>();
				for (Type t = owner; t != null; t = t.BaseType)
				{
					if (t.IsGenericType)
					{
						ownerGenerics.Add(t);
					}
				}
				if (ownerGenerics.Count > 0)
				{
					Type[] args = ownerGenerics[0].GetGenericArguments();
					HashSet<Type> ownerDefs = new HashSet<Type>(ownerGenerics.Select(g => g.GetGenericTypeDefinition()));
					Type item = Closest(owner, GameComponentTypes().Where(c =>
					{
						bool match = false;
						for (Type t = c; t != null; t = t.BaseType)
						{
							if (t.IsGenericType)
							{
								if (ownerDefs.Contains(t.GetGenericTypeDefinition()))
								{
									return false;
								}
								match |= t.GetGenericArguments().SequenceEqual(args);
							}
						}
						return match;
					}));
					result = item ?? declared;
				}
			}
			inferred_[key] = result;
			return result;
		}

		// Fills each null serialized GameObject/Component field of a game component with a blank object
		// named after the field (see MakeBlank); engine components keep theirs as they are.
		internal static void FillFields(Component component, int depth)
		{
			// A component reached again from nearer the scene's roots is filled again from there.
			if (IsEngineType(component.GetType()) || depth >= component.fillDepth_)
			{
				return;
			}
			if (component.fillDepth_ == int.MaxValue)
			{
				FillPlainFields(component, typeof(MonoBehaviour), 0);
			}
			component.fillDepth_ = depth;
			if (depth >= FillDepth)
			{
				return;
			}
			foreach (FieldInfo f in InstanceFields(component.GetType(), typeof(MonoBehaviour)))
			{
				// A field hidden from the inspector is one no scene can set: it stays null, as the scripts expect.
				if (!IsSerialized(f) || !IsBlankable(f.FieldType) || f.IsDefined(typeof(HideInInspector), true))
				{
					continue;
				}
				if (f.GetValue(component) is Object current && !Object.IsNull(current))
				{
					// What it holds was reached from deeper before: it is filled again from here (a prefab as a prefab).
					if (current is Component held)
					{
						bool template = held.transform.root.gameObject_.isTemplate_;
						prefabFill_ += template ? 1 : 0;
						FillFields(held, depth + 1);
						prefabFill_ -= template ? 1 : 0;
					}
					continue;
				}
				Object value = MakeBlank(component, f.Name, f.FieldType, depth);
				if (value != null)
				{
					f.SetValue(component, value);
				}
			}
		}

		// A [Serializable] class of the game or of the engine (the runtime's own collections other than List<T>
		// are not serialized by the engine).
		private static bool IsSerializableClass(Type type) =>
			type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) &&
			!typeof(Delegate).IsAssignableFrom(type) && !type.ContainsGenericParameters &&
			type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly &&
			!(type.Namespace ?? "").StartsWith("System");

		// A new instance as the deserializer makes one: by its parameterless constructor where it has one.
		internal static object NewSerializable(Type type)
		{
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		}

		// An engine asset type that a scene would have referenced and that can be made blank (Sprite, Font,
		// AudioClip, TextAsset, SpriteAtlas, font assets...); textures and materials need arguments and stay null.
		private static bool IsBlankAsset(Type type) =>
			typeof(Object).IsAssignableFrom(type) && IsEngineType(type) && !type.IsAbstract && type != typeof(GameObject) &&
			!typeof(Component).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;

		// As the engine's deserializer leaves them: a null serialized string is "", a null array or list is empty,
		// a null field of a [Serializable] class (a UnityEvent too) holds a new instance, filled the same way, a
		// null engine asset is a blank asset named after the field; then OnAfterDeserialize is called.
		internal static void FillPlainFields(object target, Type stopAt, int depth)
		{
			if (depth > 7)
			{
				return;
			}
			foreach (FieldInfo f in InstanceFields(target.GetType(), stopAt))
			{
				if (!IsSerialized(f))
				{
					continue;
				}
				Type ft = f.FieldType;
				object value = f.GetValue(target);
				if (value == null)
				{
					if (ft == typeof(string))
					{
						f.SetValue(target, "");
					}
					else if (ft.IsArray && ft.GetArrayRank() == 1)
					{
						f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					{
						f.SetValue(target, Activator.CreateInstance(ft));
					}
					else if (IsSerializableClass(ft))
					{
						value = NewSerializable(ft);
						f.SetValue(target, value);
						FillPlainFields(value, typeof(object), depth + 1);
					}
					else if (IsBlankAsset(ft))
					{
						Object asset = (Object)Activator.CreateInstance(ft);
						asset.name = f.Name;
						f.SetValue(target, asset);
					}
				}
				else if (IsSerializableClass(ft) && !IsEngineType(ft))
				{
					FillPlainFields(value, typeof(object), depth + 1);
				}
			}
			if (target is ISerializationCallbackReceiver receiver && !IsEngineType(target.GetType()))
			{
				try
				{
					receiver.OnAfterDeserialize();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		// Above zero while a prefab (a template or a copy of one) is filled: a prefab holds its own parts, never
		// the scene's objects.
		private static int prefabFill_;

		// A field named ...Prefab or ...Template gets a template (a prefab: it lives outside the scene and never runs);
		// a field of a game component type first takes the scene's existing object of that type (not in a
		// prefab); else a new object named after the field, under the owner.
		internal static Object MakeBlank(Component owner, string fieldName, Type type, int depth)
		{
			bool template = fieldName.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase) || fieldName.EndsWith("Template", StringComparison.OrdinalIgnoreCase);
			if (!template && prefabFill_ == 0 && type != typeof(GameObject) && !IsEngineType(type))
			{
				foreach (GameObject go in AllSceneObjects(true))
				{
					Component existing = go.GetComponent(type);
					// Two fields of one component name two panels: what the owner holds already is not shared again.
					if (existing != null && !InstanceFields(owner.GetType(), typeof(MonoBehaviour)).Any(f => ReferenceEquals(f.GetValue(owner), existing)))
					{
						FillFields(existing, depth + 1);
						return existing;
					}
				}
			}
			Type made = InferFieldType(owner.GetType(), fieldName, type, template);
			if (made == null)
			{
				return null;
			}
			GameObject blank = NewBlank(owner, fieldName, template);
			blank.filledBlank_ = true;
			Object result = blank;
			if (made != typeof(GameObject))
			{
				Component added = AddComponent(blank, made);
				AddCompanions(blank, made, null);
				result = type == typeof(GameObject) ? (Object)blank : added;
			}
			prefabFill_ += template ? 1 : 0;
			foreach (Component c in blank.components_.ToArray())
			{
				FillFields(c, depth + 1);
			}
			prefabFill_ -= template ? 1 : 0;
			if (typeof(Transform).IsAssignableFrom(type) && !(result is Transform))
			{
				return null;
			}
			return result;
		}

		// A new object named after the field: under its owner, or a template (a prefab) kept as long as the owner.
		private static GameObject NewBlank(Component owner, string name, bool template)
		{
			GameObject blank = new GameObject(name, true);
			if (template)
			{
				roots_.Remove(blank);
				blank.isTemplate_ = true;
				templates_.Add(new KeyValuePair<GameObject, Component>(blank, owner));
			}
			else if (owner != null)
			{
				SetParent(blank.transform, owner.transform, false);
			}
			return blank;
		}

		// The child object at the path of names (all but the last, a type name), made where missing.
		private static GameObject Child(GameObject go, string[] path)
		{
			for (int i = 0; i < path.Length - 1; i++)
			{
				Transform child = go.transform.Find(path[i]);
				if (child == null)
				{
					child = new GameObject(path[i], true).transform;
					SetParent(child, go.transform, false);
				}
				go = child.gameObject;
			}
			return go;
		}

		// A blank that the filling made for a field and that a scene's value replaces: every field that holds it
		// (or one of its components) holds the replacement instead, and the blank is destroyed.
		internal static void ReplaceBlank(GameObject blank, Object replacement)
		{
			GameObject go = replacement as GameObject ?? (replacement as Component)?.gameObject;
			List<GameObject> all = AllSceneObjects(true);
			foreach (KeyValuePair<GameObject, Component> template in templates_)
			{
				all.AddRange(Collect(template.Key, typeof(Transform), true, true, false).Select(t => t.gameObject));
			}
			foreach (Component c in all.SelectMany(holder => holder.components_).Where(c => !IsEngineType(c.GetType())).ToArray())
			{
				foreach (FieldInfo f in InstanceFields(c.GetType(), typeof(MonoBehaviour)))
				{
					object value = f.GetValue(c);
					if (ReferenceEquals(value, blank) || (value is Component held && ReferenceEquals(held.gameObject_, blank)))
					{
						f.SetValue(c, f.FieldType == typeof(GameObject) ? go : go?.GetComponent(f.FieldType));
					}
				}
			}
			DestroyNow(blank);
		}

		// An object that a scene's values make for a field (see SceneValues): its main component (given, or the
		// field's type as the filling infers it) with its companions, the other components ("Child/Type" on a
		// child object), then its fields filled as a scene's are.
		internal static GameObject MakeObject(Component owner, string name, Type declared, Type main, bool template, string[] others)
		{
			Type made = main ?? (owner != null ? InferFieldType(owner.GetType(), name, declared, template) : declared);
			GameObject go = NewBlank(owner, name, template);
			List<KeyValuePair<GameObject, string>> parts = new List<KeyValuePair<GameObject, string>>();
			if (made != null && made != typeof(GameObject))
			{
				parts.Add(new KeyValuePair<GameObject, string>(go, made.FullName));
			}
			foreach (string other in others)
			{
				string[] names = other.Split('/');
				parts.Add(new KeyValuePair<GameObject, string>(Child(go, names), names[names.Length - 1]));
			}
			foreach (KeyValuePair<GameObject, string> part in parts)
			{
				Type type = SceneValues.ResolveType(part.Value);
				if (part.Key.GetComponent(type) == null)
				{
					AddComponent(part.Key, type);
				}
				AddCompanions(part.Key, type, null);
			}
			prefabFill_ += template ? 1 : 0;
			foreach (Component c in Collect(go, typeof(Component), true, true, false))
			{
				FillFields(c, 1);
			}
			prefabFill_ -= template ? 1 : 0;
			return go;
		}

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if (Object.IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			if (original is GameObject || original is Component)
			{
				GameObject go = original as GameObject ?? ((Component)original).gameObject;
				Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				CloneObject(go, parent, worldPositionStays, map);
				return (Object)map[original];
			}
			Object copy = original is ScriptableObject ? ScriptableObject.CreateInstance(original.GetType()) : (Object)Activator.CreateInstance(original.GetType(), true);
			foreach (FieldInfo f in InstanceFields(original.GetType(), typeof(Object)))
			{
				f.SetValue(copy, f.GetValue(original));
			}
			copy.name = original.name + "(Clone)";
			return copy;
		}

		// As the engine copies a hierarchy: every child object with its components and their serialized
		// field values; a reference to an object or component inside the copied hierarchy points at its copy,
		// one outside it stays; each copy keeps its original's activeSelf (the copy's root wakes last).
		private static GameObject CloneObject(GameObject original, Transform parent, bool worldPositionStays, Dictionary<object, object> map)
		{
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(original, null, map, pairs);
			clone.name = original.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				CopyFields(pair.Key, pair.Value, map);
			}
			if (parent != null)
			{
				SetParent(clone.transform, parent, worldPositionStays);
			}
			prefabFill_++;
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				FillFields(pair.Value, 0);
			}
			prefabFill_--;
			clone.SetActive(original.activeSelf_);
			return clone;
		}

		// The copies of the object and its children, inactive at the root, with new components of the same types.
		private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject clone = new GameObject(original.name, parent != null && original.activeSelf_);
			clone.tag = original.tag;
			clone.layer = original.layer;
			if (parent != null)
			{
				SetParent(clone.transform, parent, false);
			}
			CopyTransform(original.transform, clone.transform);
			map[original] = clone;
			map[original.transform] = clone.transform;
			foreach (Component c in original.components_)
			{
				if (c is Transform || c.destroyed_)
				{
					continue;
				}
				Component target = clone.components_.FirstOrDefault(x => x.GetType() == c.GetType() && !map.ContainsValue(x)) ?? AddComponent(clone, c.GetType());
				if (target != null)
				{
					map[c] = target;
					pairs.Add(new KeyValuePair<Component, Component>(c, target));
				}
			}
			foreach (Transform child in original.transform.children_)
			{
				if (!child.gameObject_.destroyed_)
				{
					CloneTree(child.gameObject_, clone.transform, map, pairs);
				}
			}
			return clone;
		}

		private static void CopyTransform(Transform from, Transform to)
		{
			if (from is RectTransform a && to is RectTransform b)
			{
				b.anchorMin = a.anchorMin;
				b.anchorMax = a.anchorMax;
				b.pivot = a.pivot;
				b.sizeDelta = a.sizeDelta;
				b.anchoredPosition3D = a.anchoredPosition3D;
			}
			else
			{
				to.localPosition = from.localPosition;
			}
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
		}

		// A game component's serialized fields; all fields of an engine component that hold values, strings,
		// objects, events or arrays and lists of them (its other run-time state stays its own).
		private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			bool engine = IsEngineType(from.GetType());
			if (from is Behaviour fb && to is Behaviour tb)
			{
				tb.enabled = fb.enabled;
			}
			Type stopAt = from is MonoBehaviour ? typeof(MonoBehaviour) : from is Behaviour ? typeof(Behaviour) : typeof(Component);
			foreach (FieldInfo f in InstanceFields(from.GetType(), stopAt))
			{
				object value = f.GetValue(from);
				if (f.IsLiteral || (!engine && !IsSerialized(f)))
				{
					continue;
				}
				if (value is UnityEngine.Events.UnityEventBase events && f.IsInitOnly)
				{
					events.CopyPersistentTo((UnityEngine.Events.UnityEventBase)f.GetValue(to), map);
					continue;
				}
				Type ft = f.FieldType;
				bool copied = !engine || ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || value is UnityEngine.Events.UnityEventBase ||
					value is Array || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>));
				if (copied && !f.IsInitOnly)
				{
					f.SetValue(to, CopyValue(value, map, 0));
				}
			}
			to.AfterCopy();
		}

		// A serialized value as the copy holds it: objects mapped, arrays, lists, dictionaries and [Serializable]
		// classes copied with their elements, events with their scene-wired calls.
		internal static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			if (value is Object o)
			{
				return map.TryGetValue(o, out object mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (value is UnityEngine.Events.UnityEventBase events)
			{
				UnityEngine.Events.UnityEventBase copy = (UnityEngine.Events.UnityEventBase)Activator.CreateInstance(t, true);
				events.CopyPersistentTo(copy, map);
				return copy;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
				}
				return copy;
			}
			if (depth > 7 || t.GetConstructor(Type.EmptyTypes) == null && !IsSerializableClass(t))
			{
				return value;
			}
			if (value is IDictionary dictionary)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry entry in dictionary)
				{
					copy[CopyValue(entry.Key, map, depth + 1)] = CopyValue(entry.Value, map, depth + 1);
				}
				// As serialized: a dictionary that keeps its pairs in serialized arrays has them there.
				(copy as ISerializationCallbackReceiver)?.OnBeforeSerialize();
				return copy;
			}
			if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map, depth + 1));
				}
				return copy;
			}
			if (!IsSerializableClass(t))
			{
				return value;
			}
			object result = NewSerializable(t);
			foreach (FieldInfo f in InstanceFields(t, typeof(object)))
			{
				if (IsSerialized(f))
				{
					f.SetValue(result, CopyValue(f.GetValue(value), map, depth + 1));
				}
			}
			return result;
		}
	}
}
