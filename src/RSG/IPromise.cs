/*
 * The consumer side of a promise with no value. Callers chain continuations with Then, Catch and
 * Finally, each returning a new promise, or end a chain with Done. Id and CurState give its
 * identity and state.
 */
using System;
using System.Collections.Generic;

namespace RSG
{
	/**
	 * The standard interface of a promise returned from `.Then()` and `.Catch` functions
	 */
	public interface IPromise
	{
		int Id { get; }
		PromiseState CurState { get; }
		IPromise WithName(string name);
		/// <summary>
		/// Done returns nothing, so no step can be chained after it.
		/// </summary>
		void Done(Action onResolved, Action<Exception> onRejected);
		void Done(Action onResolved);
		void Done();
		IPromise Catch(Action<Exception> onRejected);
		/// <summary>
		/// Overloads taking a Func wait for the promise it returns, so an asynchronous step can
		/// follow; overloads taking an Action run a plain step.
		/// </summary>
		IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved);
		IPromise Then(Func<IPromise> onResolved);
		IPromise Then(Action onResolved);
		/// <summary>
		/// Overloads with onRejected also handle a rejection at this step.
		/// </summary>
		IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved, Action<Exception> onRejected);
		IPromise Then(Func<IPromise> onResolved, Action<Exception> onRejected);
		IPromise Then(Action onResolved, Action<Exception> onRejected);

		//--- Any Settle Branch
		/// If all of the promises in the list of promises are resolved this promise is resolved.
		/// If any of the promises are rejected this promise is rejected.
		IPromise ThenAll(Func<IEnumerable<IPromise>> chain);
		/// If all of the promises in the list of promises are resolved this promise is resolved.
		/// If any of the promises are rejected this promise is rejected.
		IPromise<IEnumerable<ConvertedT>> ThenAll<ConvertedT>(Func<IEnumerable<IPromise<ConvertedT>>> chain);
		/// If all of the promises in the list of promises are resolved this promise is resolved.
		/// If any of the promises are rejected this promise is rejected.
		IPromise ThenSequence(Func<IEnumerable<Func<IPromise>>> chain);

		//--- First Settled Branch
		/// Returns a promise that resolves or rejects as soon as one of the promises
		/// in the enumerable resolves or rejects, with the value or reason from that promise.
		IPromise ThenRace(Func<IEnumerable<IPromise>> chain);
		/// <summary>
		/// Typed form of ThenRace, settling with the first typed promise's value.
		/// </summary>
		IPromise<ConvertedT> ThenRace<ConvertedT>(Func<IEnumerable<IPromise<ConvertedT>>> chain);

		//--- Always branches
		/// Always branch.
		/// Equivalent to `Then(onComplete, onComplete)` 
		/// or the ECMAScript proposed `Finally()`;
		IPromise Finally(Action onComplete);
		/// <summary>
		/// Runs the given promise-returning step whether this promise resolved or rejected.
		/// </summary>
		IPromise Finally(Func<IPromise> onResolved);
		IPromise<ConvertedT> Finally<ConvertedT>(Func<IPromise<ConvertedT>> onComplete);
	}
}
