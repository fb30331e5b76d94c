// Stands in for the RSG promise library: the consumer side of a promise that carries a value.
using System;

namespace RSG
{
	public interface IPromise<PromisedT>
	{
		int Id { get; }
		PromiseState CurState { get; }
		/// <summary>
		/// Runs a plain step with the value; the returned promise passes the same value on.
		/// </summary>
		IPromise<PromisedT> Then(Action<PromisedT> onResolved);
		/// <summary>
		/// Runs an asynchronous step with the value and waits for the promise it returns.
		/// </summary>
		IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved);
		/// <summary>
		/// Handles a rejection; the returned promise resolves with the value, or with the default
		/// value once the rejection is handled.
		/// </summary>
		IPromise<PromisedT> Catch(Action<Exception> onRejected);
	}
}
