// Stand-in for RSG C-Sharp-Promise's Promise (no value): settling, chaining, Sequence/All/Race.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
	/// <summary>
	/// A promise with no value. Callbacks run synchronously when it settles; a callback added
	/// after it settled runs at once. A rejection passes down the chain until a Catch handles it.
	/// </summary>
	public class Promise : IPromise
	{
		/// <summary>
		/// Raised for a rejection that reaches Done() unhandled. With no subscriber it is logged.
		/// </summary>
		public static event EventHandler<ExceptionEventArgs> UnhandledException;

		private PromiseState m_state = PromiseState.Pending;
		private Exception m_rejection;
		private List<Action> m_resolveHandlers = new List<Action>();
		private List<Action<Exception>> m_rejectHandlers = new List<Action<Exception>>();

		public Promise()
		{
		}

		public void Resolve()
		{
			if (m_state != PromiseState.Pending)
			{
				// A second settle throws InvalidOperationException in this stub. RSG also throws
				// here, but with an exception of another type, so a catch written for one type
				// misses the other.
				throw new InvalidOperationException("Attempt to resolve a promise that is already " + m_state);
			}
			m_state = PromiseState.Resolved;
			var handlers = m_resolveHandlers;
			ClearHandlers();
			foreach (var handler in handlers)
			{
				handler();
			}
		}

		public void Reject(Exception ex)
		{
			if (m_state != PromiseState.Pending)
			{
				throw new InvalidOperationException("Attempt to reject a promise that is already " + m_state, ex);
			}
			m_state = PromiseState.Rejected;
			m_rejection = ex;
			var handlers = m_rejectHandlers;
			ClearHandlers();
			foreach (var handler in handlers)
			{
				handler(ex);
			}
		}

		private void ClearHandlers()
		{
			m_resolveHandlers = new List<Action>();
			m_rejectHandlers = new List<Action<Exception>>();
		}

		private void AddHandlers(Action onResolved, Action<Exception> onRejected)
		{
			switch (m_state)
			{
			case PromiseState.Resolved:
				onResolved();
				break;
			case PromiseState.Rejected:
				onRejected(m_rejection);
				break;
			default:
				m_resolveHandlers.Add(onResolved);
				m_rejectHandlers.Add(onRejected);
				break;
			}
		}

		public IPromise Then(Action onResolved)
		{
			var result = new Promise();
			AddHandlers(() =>
			{
				try
				{
					onResolved();
				}
				catch (Exception ex)
				{
					result.Reject(ex);
					return;
				}
				result.Resolve();
			}, result.Reject);
			return result;
		}

		public IPromise Then(Func<IPromise> onResolved)
		{
			var result = new Promise();
			AddHandlers(() =>
			{
				IPromise next;
				try
				{
					next = onResolved();
				}
				catch (Exception ex)
				{
					result.Reject(ex);
					return;
				}
				if (next == null)
				{
					result.Reject(new NullReferenceException("A Then callback returned null instead of a promise."));
					return;
				}
				next.Done(result.Resolve, result.Reject);
			}, result.Reject);
			return result;
		}

		public IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved)
		{
			var result = new Promise<ConvertedT>();
			AddHandlers(() =>
			{
				IPromise<ConvertedT> next;
				try
				{
					next = onResolved();
				}
				catch (Exception ex)
				{
					result.Reject(ex);
					return;
				}
				if (next == null)
				{
					result.Reject(new NullReferenceException("A Then callback returned null instead of a promise."));
					return;
				}
				next.Done(result.Resolve, result.Reject);
			}, result.Reject);
			return result;
		}

		public IPromise Catch(Action<Exception> onRejected)
		{
			var result = new Promise();
			AddHandlers(result.Resolve, ex =>
			{
				try
				{
					onRejected(ex);
				}
				catch (Exception ex2)
				{
					result.Reject(ex2);
					return;
				}
				result.Resolve();
			});
			return result;
		}

		public void Done()
		{
			AddHandlers(() => { }, ex => PropagateUnhandledException(this, ex));
		}

		public void Done(Action onResolved, Action<Exception> onRejected)
		{
			AddHandlers(() =>
			{
				try
				{
					onResolved();
				}
				catch (Exception ex)
				{
					PropagateUnhandledException(this, ex);
				}
			}, ex =>
			{
				try
				{
					onRejected(ex);
				}
				catch (Exception ex2)
				{
					PropagateUnhandledException(this, ex2);
				}
			});
		}

		internal static void PropagateUnhandledException(object sender, Exception ex)
		{
			var handler = UnhandledException;
			if (handler != null)
			{
				handler(sender, new ExceptionEventArgs(ex));
			}
			else
			{
				// With no subscriber, this stub logs the rejection as an error. RSG raises the
				// event only when someone has subscribed and otherwise drops the exception
				// silently.
				UnityEngine.Debug.LogError("Unhandled promise rejection: " + ex);
			}
		}

		public static IPromise Resolved()
		{
			var promise = new Promise();
			promise.Resolve();
			return promise;
		}

		/// <summary>
		/// Calls each function after the promise of the one before has resolved; rejects with the
		/// first rejection and skips the rest.
		/// </summary>
		public static IPromise Sequence(params Func<IPromise>[] fns)
		{
			return Sequence((IEnumerable<Func<IPromise>>)fns);
		}

		public static IPromise Sequence(IEnumerable<Func<IPromise>> fns)
		{
			IPromise chain = Resolved();
			foreach (var fn in fns)
			{
				chain = chain.Then(fn);
			}
			return chain;
		}
	}
}
