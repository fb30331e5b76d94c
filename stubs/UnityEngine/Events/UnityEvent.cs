// Stand-in for the Unity engine: UnityEngine.Events, events that keep and call their listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	[Serializable]
	public abstract class UnityEventBase
	{
		private protected readonly List<Delegate> listeners_ = new List<Delegate>();

		// The calls that a scene wires in the inspector: a method or property setter of an object, with the
		// arguments given there, or with the event's own arguments where none are given.
		private readonly List<(Object target, MethodInfo method, object[] args)> persistent_ = new List<(Object, MethodInfo, object[])>();

		internal void AddPersistentCall(Object target, MethodInfo method, object[] args) => persistent_.Add((target, method, args));

		// A copy made by Instantiate keeps the wired calls (a target inside the copied hierarchy is its copy)
		// and none of the listeners that scripts added.
		internal void CopyPersistentTo(UnityEventBase copy, IDictionary<object, object> map)
		{
			foreach ((Object target, MethodInfo method, object[] args) call in persistent_)
			{
				object[] args = call.args?.Select(a => a is Object o && map.TryGetValue(o, out object m) ? m : a).ToArray();
				copy.persistent_.Add((map.TryGetValue(call.target, out object t) ? (Object)t : call.target, call.method, args));
			}
		}

		// The wired calls run before the listeners, as the engine runs them; a destroyed target is passed over.
		private protected void InvokePersistent(params object[] eventArgs)
		{
			foreach ((Object target, MethodInfo method, object[] args) call in persistent_.ToArray())
			{
				if (call.target == null)
				{
					continue;
				}
				try
				{
					call.method.Invoke(call.target, call.args ?? (call.method.GetParameters().Length == 0 ? null : eventArgs));
				}
				catch (TargetInvocationException e) when (e.InnerException != null)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
		}

		public void RemoveAllListeners() => listeners_.Clear();

		private protected void Add(Delegate call)
		{
			if (call != null)
			{
				listeners_.Add(call);
			}
		}

		private protected void Remove(Delegate call)
		{
			int index = listeners_.FindLastIndex(d => Equals(d, call));
			if (index >= 0)
			{
				listeners_.RemoveAt(index);
			}
		}

		// Listeners are called in the order they were added; a copy is taken so a listener may remove itself.
		private protected Delegate[] Snapshot() => listeners_.ToArray();
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		public void RemoveListener(UnityAction call) => Remove(call);
		public void Invoke()
		{
			InvokePersistent();
			foreach (Delegate d in Snapshot())
			{
				((UnityAction)d)();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
		public void RemoveListener(UnityAction<T0> call) => Remove(call);
		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0);
			foreach (Delegate d in Snapshot())
			{
				((UnityAction<T0>)d)(arg0);
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => Add(call);
		public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
		public void Invoke(T0 arg0, T1 arg1)
		{
			InvokePersistent(arg0, arg1);
			foreach (Delegate d in Snapshot())
			{
				((UnityAction<T0, T1>)d)(arg0, arg1);
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
		public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
		public void Invoke(T0 arg0, T1 arg1, T2 arg2)
		{
			InvokePersistent(arg0, arg1, arg2);
			foreach (Delegate d in Snapshot())
			{
				((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
			}
		}
	}
}
