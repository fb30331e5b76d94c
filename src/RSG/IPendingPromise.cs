/*
 * The producer side of a promise: each has an id and is resolved with or without a value, and
 * rejection comes from IRejectable.
 */
namespace RSG
{
	/**
	 * A non-typed version of Pending Promise
	 */
	public interface IPendingPromise : IRejectable
	{
		int Id { get; }
		void Resolve();
	}

	/**
	 * The standard interface of a PendingPromises that is returned from `Promise.Resolved` and `Promise.New`
	 */
	public interface IPendingPromise<PromisedT> : IRejectable
	{
		int Id { get; }
		void Resolve(PromisedT value);
	}
}
