// Stand-in for the Unity engine: GameObject, a named, activatable holder of components in the transform hierarchy.
using System;
using System.Collections.Generic;
using UnityEngine.Internal;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components_ = new List<Component>();
		internal bool activeSelf_ = true;
		internal bool keptOnLoad_;
		internal bool isTemplate_;
		internal bool filledBlank_;
		private Transform transform_;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		internal GameObject(string name, bool active)
		{
			this.name = name;
			activeSelf_ = active;
			// A new GameObject here always gets a RectTransform as its transform, while in Unity a
			// GameObject created from script gets a plain Transform, so code that checks for
			// RectTransform will find one here and not in Unity.
			transform_ = new RectTransform();
			transform_.gameObject_ = this;
			components_.Add(transform_);
			Engine.AddRoot(this);
		}

		public Transform transform => transform_;
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is accepted as a tag in this stub, whereas Unity throws when a tag is set
		/// that is not defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public bool activeSelf => activeSelf_;

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed_ || isTemplate_)
				{
					return false;
				}
				Transform parent = transform_.parent_;
				return activeSelf_ && (parent == null || parent.gameObject_.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelf_ == value || destroyed_)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			activeSelf_ = value;
			Engine.HandleActiveChanged(this, wasActive);
		}

		public bool CompareTag(string tag) => this.tag == tag;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (Component c in components_)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed_)
				{
					return c;
				}
			}
			return null;
		}

		public bool TryGetComponent<T>(out T component)
		{
			component = GetComponent<T>();
			return component != null;
		}

		public T[] GetComponents<T>() => Engine.Collect<T>(this, false, true, false).ToArray();
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(Engine.Collect<T>(this, false, true, false)); }
		public Component[] GetComponents(Type type) => Engine.Collect(this, type, false, true, false).ToArray();

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> found = Engine.Collect(this, type, true, includeInactive, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Engine.Collect<T>(this, true, includeInactive, false).ToArray();
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(Engine.Collect<T>(this, true, includeInactive, false)); }
		public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Engine.Collect(this, type, true, includeInactive, false).ToArray();

		public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
		public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
		public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);
		public Component GetComponentInParent(Type type, bool includeInactive)
		{
			for (Transform t = transform_; t != null; t = t.parent_)
			{
				if (!includeInactive && !t.gameObject_.activeInHierarchy)
				{
					continue;
				}
				Component c = t.gameObject_.GetComponent(type);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			for (Transform t = transform_; t != null; t = t.parent_)
			{
				if (includeInactive || t.gameObject_.activeInHierarchy)
				{
					found.AddRange(Engine.Collect<T>(t.gameObject_, false, true, false));
				}
			}
			return found.ToArray();
		}

		public static GameObject Find(string name)
		{
			// A name, or a path of names separated by '/'; a leading '/' anchors the path at a root.
			string path = name.TrimStart('/');
			bool rooted = name.StartsWith("/");
			foreach (GameObject go in Engine.AllSceneObjects(false))
			{
				string full = Engine.PathOf(go);
				if (full == path || (!rooted && full.EndsWith("/" + path)))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// An undefined tag simply gives an empty array here (and null from FindGameObjectWithTag),
		/// unlike Unity, which throws an exception for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.AllSceneObjects(false))
			{
				if (go.tag == tag)
				{
					found.Add(go);
				}
			}
			return found.ToArray();
		}

		internal void SetTransform(Transform t)
		{
			transform_ = t;
		}
	}
}
