// Stands in for the RSG promise library: a promise with no value, settled once by Resolve or Reject.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace RSG
{
	/// <summary>
	/// Handlers run at once when the promise is already settled, else when it settles, in the
	/// order they were added. A step that throws rejects the promise it returned.
	/// </summary>
	public class Promise : IPromise, IPendingPromise, IPromiseInfo
	{
		private static int lastId_;

		private readonly List<Action> resolveHandlers_ = new List<Action>();
		private readonly List<Action<Exception>> rejectHandlers_ = new List<Action<Exception>>();
		private Exception rejection_;

		public Promise()
		{
			Id = NextId();
		}

		public int Id { get; private set; }
		public string Name { get; private set; }
		public PromiseState CurState { get; private set; }

		internal static int NextId()
		{
			return ++lastId_;
		}

		public IPromise WithName(string name)
		{
			Name = name;
			return this;
		}

		public void Resolve()
		{
			if (CurState != PromiseState.Pending)
			{
				throw new InvalidOperationException(string.Format("Promise {0} is already {1}", Id, CurState));
			}
			CurState = PromiseState.Resolved;
			Action[] handlers = resolveHandlers_.ToArray();
			resolveHandlers_.Clear();
			rejectHandlers_.Clear();
			foreach (Action handler in handlers)
			{
				handler();
			}
		}

		public void Reject(Exception ex)
		{
			if (CurState != PromiseState.Pending)
			{
				throw new InvalidOperationException(string.Format("Promise {0} is already {1}", Id, CurState));
			}
			CurState = PromiseState.Rejected;
			rejection_ = ex;
			Action<Exception>[] handlers = rejectHandlers_.ToArray();
			resolveHandlers_.Clear();
			rejectHandlers_.Clear();
			foreach (Action<Exception> handler in handlers)
			{
				handler(ex);
			}
		}

		private void Subscribe(Action onResolved, Action<Exception> onRejected)
		{
			if (CurState == PromiseState.Resolved)
			{
				onResolved();
			}
			else if (CurState == PromiseState.Rejected)
			{
				onRejected(rejection_);
			}
			else
			{
				resolveHandlers_.Add(onResolved);
				rejectHandlers_.Add(onRejected);
			}
		}

		/// <summary>
		/// Runs a plain step, then resolves result, or rejects it with what the step threw.
		/// </summary>
		private static void RunStep(Promise result, Action step)
		{
			try
			{
				if (step != null)
				{
					step();
				}
			}
			catch (Exception e)
			{
				result.Reject(e);
				return;
			}
			result.Resolve();
		}

		#region Done

		/// <summary>
		/// A rejection that no handler takes is thrown to whoever settled the promise.
		/// </summary>
		public void Done(Action onResolved, Action<Exception> onRejected)
		{
			((Promise)Then(onResolved, onRejected)).Subscribe(() => { }, ex => ExceptionDispatchInfo.Capture(ex).Throw());
		}

		public void Done(Action onResolved)
		{
			Done(onResolved, null);
		}

		/// <summary>
		/// As with the two-handler overload, a rejection that no handler takes is rethrown here,
		/// unlike RSG, which passes it to the static Promise.UnhandledException event instead.
		/// </summary>
		public void Done()
		{
			Done(null, null);
		}

		#endregion

		#region Then and Catch

		public IPromise Catch(Action<Exception> onRejected)
		{
			return Then((Action)null, onRejected);
		}

		public IPromise Then(Action onResolved)
		{
			return Then(onResolved, null);
		}

		public IPromise Then(Action onResolved, Action<Exception> onRejected)
		{
			Promise result = new Promise();
			Subscribe(
				() => RunStep(result, onResolved),
				ex =>
				{
					if (onRejected == null)
					{
						result.Reject(ex);
					}
					else
					{
						RunStep(result, () => onRejected(ex));
					}
				});
			return result;
		}

		public IPromise Then(Func<IPromise> onResolved)
		{
			return Then(onResolved, null);
		}

		public IPromise Then(Func<IPromise> onResolved, Action<Exception> onRejected)
		{
			Promise result = new Promise();
			Subscribe(
				() =>
				{
					IPromise next;
					try
					{
						next = onResolved();
					}
					catch (Exception e)
					{
						result.Reject(e);
						return;
					}
					next.Then(() => result.Resolve(), ex => result.Reject(ex));
				},
				ex =>
				{
					if (onRejected == null)
					{
						result.Reject(ex);
					}
					else
					{
						RunStep(result, () => onRejected(ex));
					}
				});
			return result;
		}

		public IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved)
		{
			return Then(onResolved, null);
		}

		public IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved, Action<Exception> onRejected)
		{
			Promise<ConvertedT> result = new Promise<ConvertedT>();
			Subscribe(
				() =>
				{
					IPromise<ConvertedT> next;
					try
					{
						next = onResolved();
					}
					catch (Exception e)
					{
						result.Reject(e);
						return;
					}
					next.Then(value => result.Resolve(value)).Catch(ex => result.Reject(ex));
				},
				ex =>
				{
					if (onRejected == null)
					{
						result.Reject(ex);
						return;
					}
					try
					{
						onRejected(ex);
					}
					catch (Exception e)
					{
						result.Reject(e);
						return;
					}
					result.Resolve(default(ConvertedT));
				});
			return result;
		}

		#endregion

		#region All, sequence and race

		/// <summary>
		/// Resolves when every promise has resolved; rejects with the first rejection.
		/// </summary>
		public static IPromise All(IEnumerable<IPromise> promises)
		{
			Promise result = new Promise();
			List<IPromise> list = new List<IPromise>(promises);
			int remaining = list.Count;
			if (remaining == 0)
			{
				result.Resolve();
			}
			foreach (IPromise promise in list)
			{
				promise.Then(
					() =>
					{
						remaining--;
						if (remaining == 0 && result.CurState == PromiseState.Pending)
						{
							result.Resolve();
						}
					},
					ex =>
					{
						if (result.CurState == PromiseState.Pending)
						{
							result.Reject(ex);
						}
					});
			}
			return result;
		}

		/// <summary>
		/// This is private in this stub and reached only through ThenSequence, while RSG offers
		/// Promise.Sequence as a public static method.
		/// </summary>
		private static IPromise Sequence(IEnumerable<Func<IPromise>> steps)
		{
			Promise start = new Promise();
			start.Resolve();
			IPromise last = start;
			foreach (Func<IPromise> step in steps)
			{
				last = last.Then(step);
			}
			return last;
		}

		/// <summary>
		/// This is private in this stub and reached only through ThenRace, while RSG offers
		/// Promise.Race as a public static method.
		/// </summary>
		private static IPromise Race(IEnumerable<IPromise> promises)
		{
			Promise result = new Promise();
			foreach (IPromise promise in promises)
			{
				promise.Then(
					() =>
					{
						if (result.CurState == PromiseState.Pending)
						{
							result.Resolve();
						}
					},
					ex =>
					{
						if (result.CurState == PromiseState.Pending)
						{
							result.Reject(ex);
						}
					});
			}
			return result;
		}

		public IPromise ThenAll(Func<IEnumerable<IPromise>> chain)
		{
			return Then(() => All(chain()));
		}

		public IPromise<IEnumerable<ConvertedT>> ThenAll<ConvertedT>(Func<IEnumerable<IPromise<ConvertedT>>> chain)
		{
			return Then(() => Promise<ConvertedT>.All(chain()));
		}

		public IPromise ThenSequence(Func<IEnumerable<Func<IPromise>>> chain)
		{
			return Then(() => Sequence(chain()));
		}

		public IPromise ThenRace(Func<IEnumerable<IPromise>> chain)
		{
			return Then(() => Race(chain()));
		}

		public IPromise<ConvertedT> ThenRace<ConvertedT>(Func<IEnumerable<IPromise<ConvertedT>>> chain)
		{
			return Then(() => Promise<ConvertedT>.Race(chain()));
		}

		#endregion

		#region Finally

		public IPromise Finally(Action onComplete)
		{
			return Catch(ex => { }).Then(onComplete);
		}

		public IPromise Finally(Func<IPromise> onResolved)
		{
			return Catch(ex => { }).Then(onResolved);
		}

		public IPromise<ConvertedT> Finally<ConvertedT>(Func<IPromise<ConvertedT>> onComplete)
		{
			return Catch(ex => { }).Then(onComplete);
		}

		#endregion
	}
}
