// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (enable state, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Internal;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObject_;
		internal int fillDepth_ = int.MaxValue;

		public GameObject gameObject => gameObject_;
		public Transform transform => gameObject_?.transform;

		public override string name
		{
			get => !ReferenceEquals(gameObject_, null) ? gameObject_.name : base.name;
			set { if (!ReferenceEquals(gameObject_, null)) gameObject_.name = value; else base.name = value; }
		}

		public string tag
		{
			get => gameObject_.tag;
			set => gameObject_.tag = value;
		}

		/// <summary>
		/// Only compares the strings, so a tag that is not defined just gives false here, whereas
		/// Unity also logs an error for it.
		/// </summary>
		public bool CompareTag(string tag) => gameObject_.tag == tag;

		public T GetComponent<T>() => gameObject_.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject_.GetComponent(type);
		public T[] GetComponents<T>() => gameObject_.GetComponents<T>();
		public void GetComponents<T>(List<T> results) => gameObject_.GetComponents(results);
		public Component[] GetComponents(Type type) => gameObject_.GetComponents(type);
		public T GetComponentInChildren<T>() => gameObject_.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => gameObject_.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type) => gameObject_.GetComponentInChildren(type);
		public Component GetComponentInChildren(Type type, bool includeInactive) => gameObject_.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>() => gameObject_.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject_.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(List<T> results) => gameObject_.GetComponentsInChildren(results);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => gameObject_.GetComponentsInChildren(includeInactive, results);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => gameObject_.GetComponentsInChildren(type, includeInactive);
		public T GetComponentInParent<T>() => gameObject_.GetComponentInParent<T>();
		public T GetComponentInParent<T>(bool includeInactive) => gameObject_.GetComponentInParent<T>(includeInactive);
		public Component GetComponentInParent(Type type) => gameObject_.GetComponentInParent(type);

		// Called on a copy made by Instantiate once its fields are copied, before it wakes.
		internal virtual void AfterCopy() { }
	}

	public class Behaviour : Component
	{
		private bool enabled_ = true;

		public bool enabled
		{
			get => enabled_;
			set
			{
				if (enabled_ == value)
				{
					return;
				}
				enabled_ = value;
				Engine.HandleEnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled => enabled_ && !destroyed_ && gameObject_ != null && gameObject_.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken_;
		internal bool enableCalled_;
		internal bool started_;

		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			System.Reflection.MethodInfo method = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)method.Invoke(this, value == null ? null : new[] { value }));
		}

		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
		public void StopCoroutine(string methodName) => Engine.StopCoroutine(this, methodName);
		public void StopAllCoroutines() => Engine.StopAllCoroutines(this);

		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Engine.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
		public bool IsInvoking() => Engine.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
	}
}
