// Stand-in for the Unity engine: Object, the base of everything the engine owns (name, Destroy, Instantiate, fake null).
using System;
using System.Collections.Generic;
using UnityEngine.Internal;

namespace UnityEngine
{
	public class Object
	{
		private static int nextInstanceId_;
		private readonly int instanceId_ = System.Threading.Interlocked.Increment(ref nextInstanceId_);
		private string name_ = "";
		internal bool destroyed_;

		public virtual string name
		{
			get => name_;
			set => name_ = value ?? "";
		}

		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
		public override int GetHashCode() => instanceId_;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed_;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Instantiate(original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			T clone = (T)Engine.Instantiate(original, parent, false);
			Transform t = clone is GameObject go ? go.transform : (clone as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] found = FindObjectsOfType(typeof(T));
			T[] result = new T[found.Length];
			Array.Copy(found, result, found.Length);
			return result;
		}
		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			// The array is of the asked type, so `FindObjectsOfType(typeof(T)) as T[]` works.
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.AllSceneObjects(false))
			{
				// Asking for Object gives only the GameObjects in this stub and skips their
				// components, unlike Unity, which also returns the components.
				if (type == typeof(GameObject) || type == typeof(Object))
				{
					found.Add(go);
					continue;
				}
				foreach (Component c in go.components_)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed_)
					{
						found.Add(c);
					}
				}
			}
			Array result = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}
	}
}
