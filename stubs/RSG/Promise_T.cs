// Stand-in for RSG C-Sharp-Promise's Promise<T>: settling with a value, chaining, All/Race.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
	/// <summary>
	/// A promise of a value. Callbacks run synchronously when it settles; a callback added after
	/// it settled runs at once. A rejection passes down the chain until a Catch handles it.
	/// </summary>
	public class Promise<PromisedT> : IPromise<PromisedT>
	{
		private PromiseState m_state = PromiseState.Pending;
		private PromisedT m_value;
		private Exception m_rejection;
		private List<Action<PromisedT>> m_resolveHandlers = new List<Action<PromisedT>>();
		private List<Action<Exception>> m_rejectHandlers = new List<Action<Exception>>();

		public Promise()
		{
		}

		public void Resolve(PromisedT value)
		{
			if (m_state != PromiseState.Pending)
			{
				// As in the valueless stub, settling twice throws InvalidOperationException here,
				// where RSG throws an exception of another type.
				throw new InvalidOperationException("Attempt to resolve a promise that is already " + m_state);
			}
			m_state = PromiseState.Resolved;
			m_value = value;
			var handlers = m_resolveHandlers;
			ClearHandlers();
			foreach (var handler in handlers)
			{
				handler(value);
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
			m_resolveHandlers = new List<Action<PromisedT>>();
			m_rejectHandlers = new List<Action<Exception>>();
		}

		private void AddHandlers(Action<PromisedT> onResolved, Action<Exception> onRejected)
		{
			switch (m_state)
			{
			case PromiseState.Resolved:
				onResolved(m_value);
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

		public IPromise Then(Action<PromisedT> onResolved)
		{
			var result = new Promise();
			AddHandlers(value =>
			{
				try
				{
					onResolved(value);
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

		public IPromise Then(Func<PromisedT, IPromise> onResolved)
		{
			var result = new Promise();
			AddHandlers(value =>
			{
				IPromise next;
				try
				{
					next = onResolved(value);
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

		public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved)
		{
			var result = new Promise<ConvertedT>();
			AddHandlers(value =>
			{
				IPromise<ConvertedT> next;
				try
				{
					next = onResolved(value);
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
			AddHandlers(value => result.Resolve(), ex =>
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

		public void Done(Action<PromisedT> onResolved, Action<Exception> onRejected)
		{
			AddHandlers(value =>
			{
				try
				{
					onResolved(value);
				}
				catch (Exception ex)
				{
					// This goes through Promise's propagation, so a failure with no
					// UnhandledException subscriber is logged as an error here, where RSG would
					// drop it silently.
					Promise.PropagateUnhandledException(this, ex);
				}
			}, ex =>
			{
				try
				{
					onRejected(ex);
				}
				catch (Exception ex2)
				{
					Promise.PropagateUnhandledException(this, ex2);
				}
			});
		}

		public static IPromise<PromisedT> Resolved(PromisedT value)
		{
			var promise = new Promise<PromisedT>();
			promise.Resolve(value);
			return promise;
		}
	}
}
