/*
 * Promises settled by elapsed time or a predicate, advanced by Update with deltaTime; Cancel stops
 * a pending one.
 */
using System;

namespace RSG
{
	public interface IPromiseTimer
	{
		IPromise WaitFor(float seconds);
		IPromise WaitUntil(Func<TimeData, bool> predicate);
		IPromise WaitWhile(Func<TimeData, bool> predicate);

		void Update(float deltaTime);

		bool Cancel(IPromise promise);
	}
}
