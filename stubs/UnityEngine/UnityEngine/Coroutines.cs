// Stand-in for the Unity engine: Time, coroutine handles and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// Game time advances by the host's fixed step; the real-time clock is the unscaled game time, so that
	// tests that step frames see the same waits as the Player paced by the wall clock.
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup => unscaledTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			// deltaTime is the step times timeScale with no cap here, unlike Unity, which clamps
			// deltaTime to maximumDeltaTime.
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			unscaledTime = 0f;
			unscaledDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait
		{
			NextFrame,
			Seconds,
			EndOfFrame,
			Routine,
			Operation
		}

		internal readonly MonoBehaviour owner_;
		internal readonly IEnumerator routine_;
		internal readonly Stack<IEnumerator> stack_ = new Stack<IEnumerator>();
		internal bool done_;
		internal Wait wait_;
		internal int frame_;
		internal float until_;
		internal Coroutine awaited_;
		internal AsyncOperation operation_;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			owner_ = owner;
			routine_ = routine;
			stack_.Push(routine);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds_;
		public WaitForSeconds(float seconds) { seconds_ = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private float until_ = -1f;

		public WaitForSecondsRealtime(float time) { waitTime = time; }

		public float waitTime { get; set; }

		public override bool keepWaiting
		{
			get
			{
				if (until_ < 0f)
				{
					until_ = Time.realtimeSinceStartup + waitTime;
				}
				bool waiting = Time.realtimeSinceStartup < until_;
				if (!waiting)
				{
					until_ = -1f;
				}
				return waiting;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> predicate_;
		public WaitUntil(Func<bool> predicate) { predicate_ = predicate; }
		public override bool keepWaiting => !predicate_();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> predicate_;
		public WaitWhile(Func<bool> predicate) { predicate_ = predicate; }
		public override bool keepWaiting => predicate_();
	}

	// An operation that finishes later; a coroutine that yields it resumes once isDone.
	public class AsyncOperation : YieldInstruction
	{
		private bool isDone_;
		private Action<AsyncOperation> completed_;

		public virtual bool isDone => isDone_;
		public bool allowSceneActivation { get; set; } = true;

		public event Action<AsyncOperation> completed
		{
			add
			{
				if (isDone)
				{
					value?.Invoke(this);
				}
				else
				{
					completed_ += value;
				}
			}
			remove => completed_ -= value;
		}

		internal void Complete()
		{
			isDone_ = true;
			Action<AsyncOperation> handlers = completed_;
			completed_ = null;
			handlers?.Invoke(this);
		}
	}
}
