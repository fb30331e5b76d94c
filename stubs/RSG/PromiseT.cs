// Stands in for the RSG promise library: a promise of a value, settled once by Resolve or Reject.
using System;
using System.Collections.Generic;

namespace RSG
{
	/// <summary>
	/// Handlers run at once when the promise is already settled, else when it settles, in the
	/// order they were added. A step that throws rejects the promise it returned.
	/// </summary>
	public class Promise<PromisedT> : IPromise<PromisedT>, IPendingPromise<PromisedT>
	{
		private readonly List<Action<PromisedT>> resolveHandlers_ = new List<Action<PromisedT>>();
		private readonly List<Action<Exception>> rejectHandlers_ = new List<Action<Exception>>();
		private PromisedT value_;
		private Exception rejection_;

		public Promise()
		{
			Id = Promise.NextId();
		}

		public int Id { get; private set; }
		public PromiseState CurState { get; private set; }

		public void Resolve(PromisedT value)
		{
			if (CurState != PromiseState.Pending)
			{
				throw new InvalidOperationException(string.Format("Promise {0} is already {1}", Id, CurState));
			}
			CurState = PromiseState.Resolved;
			value_ = value;
			Action<PromisedT>[] handlers = resolveHandlers_.ToArray();
			resolveHandlers_.Clear();
			rejectHandlers_.Clear();
			foreach (Action<PromisedT> handler in handlers)
			{
				handler(value);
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

		private void Subscribe(Action<PromisedT> onResolved, Action<Exception> onRejected)
		{
			if (CurState == PromiseState.Resolved)
			{
				onResolved(value_);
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
		/// The returned promise passes on the same value in this stub, whereas the RSG library's
		/// Then with an Action returns a non-generic IPromise that carries no value.
		/// </summary>
		public IPromise<PromisedT> Then(Action<PromisedT> onResolved)
		{
			Promise<PromisedT> result = new Promise<PromisedT>();
			Subscribe(
				value =>
				{
					try
					{
						onResolved(value);
					}
					catch (Exception e)
					{
						result.Reject(e);
						return;
					}
					result.Resolve(value);
				},
				ex => result.Reject(ex));
			return result;
		}

		public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved)
		{
			Promise<ConvertedT> result = new Promise<ConvertedT>();
			Subscribe(
				value =>
				{
					IPromise<ConvertedT> next;
					try
					{
						next = onResolved(value);
					}
					catch (Exception e)
					{
						result.Reject(e);
						return;
					}
					next.Then(converted => result.Resolve(converted)).Catch(ex => result.Reject(ex));
				},
				ex => result.Reject(ex));
			return result;
		}

		public IPromise<PromisedT> Catch(Action<Exception> onRejected)
		{
			Promise<PromisedT> result = new Promise<PromisedT>();
			Subscribe(
				value => result.Resolve(value),
				ex =>
				{
					try
					{
						onRejected(ex);
					}
					catch (Exception e)
					{
						result.Reject(e);
						return;
					}
					result.Resolve(default(PromisedT));
				});
			return result;
		}

		/// <summary>
		/// Resolves with every value, in the order of the promises, once all have resolved;
		/// rejects with the first rejection.
		/// </summary>
		public static IPromise<IEnumerable<PromisedT>> All(IEnumerable<IPromise<PromisedT>> promises)
		{
			Promise<IEnumerable<PromisedT>> result = new Promise<IEnumerable<PromisedT>>();
			List<IPromise<PromisedT>> list = new List<IPromise<PromisedT>>(promises);
			PromisedT[] values = new PromisedT[list.Count];
			int remaining = list.Count;
			if (remaining == 0)
			{
				result.Resolve(values);
			}
			for (int i = 0; i < list.Count; i++)
			{
				int index = i;
				list[i].Then(value =>
				{
					values[index] = value;
					remaining--;
					if (remaining == 0 && result.CurState == PromiseState.Pending)
					{
						result.Resolve(values);
					}
				}).Catch(ex =>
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
		/// Settles like the first of the promises to settle.
		/// </summary>
		internal static IPromise<PromisedT> Race(IEnumerable<IPromise<PromisedT>> promises)
		{
			// In this stub an empty sequence leaves the result pending for good. The RSG library
			// instead throws InvalidOperationException when Race is given no promises.
			Promise<PromisedT> result = new Promise<PromisedT>();
			foreach (IPromise<PromisedT> promise in promises)
			{
				promise.Then(value =>
				{
					if (result.CurState == PromiseState.Pending)
					{
						result.Resolve(value);
					}
				}).Catch(ex =>
				{
					if (result.CurState == PromiseState.Pending)
					{
						result.Reject(ex);
					}
				});
			}
			return result;
		}
	}
}
