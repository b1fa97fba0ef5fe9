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

		public PromiseState CurState { get { return m_state; } }

		public Promise()
		{
		}

		/// <summary>
		/// Runs resolver at once with this promise's Resolve and Reject; an exception it throws
		/// rejects the promise.
		/// </summary>
		public Promise(Action<Action<PromisedT>, Action<Exception>> resolver)
		{
			try
			{
				resolver(Resolve, Reject);
			}
			catch (Exception ex)
			{
				Reject(ex);
			}
		}

		public void Resolve(PromisedT value)
		{
			if (m_state != PromiseState.Pending)
			{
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

		public void Done()
		{
			AddHandlers(value => { }, ex => Promise.PropagateUnhandledException(this, ex));
		}

		public void Done(Action<PromisedT> onResolved)
		{
			Done(onResolved, ex => Promise.PropagateUnhandledException(this, ex));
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

		public static IPromise<PromisedT> Rejected(Exception ex)
		{
			var promise = new Promise<PromisedT>();
			promise.Reject(ex);
			return promise;
		}

		/// <summary>
		/// Resolves with all the values, in the order of the promises, when every promise has
		/// resolved; rejects with the first rejection.
		/// </summary>
		public static IPromise<IEnumerable<PromisedT>> All(params IPromise<PromisedT>[] promises)
		{
			return All((IEnumerable<IPromise<PromisedT>>)promises);
		}

		public static IPromise<IEnumerable<PromisedT>> All(IEnumerable<IPromise<PromisedT>> promises)
		{
			var list = promises.ToList();
			var result = new Promise<IEnumerable<PromisedT>>();
			var values = new PromisedT[list.Count];
			var remaining = list.Count;
			if (remaining == 0)
			{
				result.Resolve(values);
				return result;
			}
			for (var i = 0; i < list.Count; i++)
			{
				var index = i;
				list[i].Done(value =>
				{
					values[index] = value;
					remaining--;
					if (remaining == 0 && result.CurState == PromiseState.Pending)
					{
						result.Resolve(values);
					}
				}, ex =>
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
		/// Settles as the first of the promises to settle.
		/// </summary>
		public static IPromise<PromisedT> Race(params IPromise<PromisedT>[] promises)
		{
			return Race((IEnumerable<IPromise<PromisedT>>)promises);
		}

		public static IPromise<PromisedT> Race(IEnumerable<IPromise<PromisedT>> promises)
		{
			var list = promises.ToList();
			if (list.Count == 0)
			{
				throw new InvalidOperationException("At least 1 input promise must be provided for Race");
			}
			var result = new Promise<PromisedT>();
			foreach (var promise in list)
			{
				promise.Done(value =>
				{
					if (result.CurState == PromiseState.Pending)
					{
						result.Resolve(value);
					}
				}, ex =>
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
