// Stand-in for RSG C-Sharp-Promise's IPromise / IPromise<T>: the members the game calls.
using System;

namespace RSG
{
	/// <summary>
	/// A promise of a value of type PromisedT.
	/// </summary>
	public interface IPromise<PromisedT>
	{
		/// <summary>Runs onResolved with the value; the result settles when onResolved has run.</summary>
		IPromise Then(Action<PromisedT> onResolved);

		/// <summary>Chains a promise returned by onResolved; the result settles as that promise does.</summary>
		IPromise Then(Func<PromisedT, IPromise> onResolved);

		/// <summary>Chains a value-promise returned by onResolved.</summary>
		IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved);

		/// <summary>Handles a rejection of this promise or of any promise before it in the chain.</summary>
		IPromise Catch(Action<Exception> onRejected);

		/// <summary>Ends the chain: an unhandled rejection goes to Promise.UnhandledException.</summary>
		void Done(Action<PromisedT> onResolved, Action<Exception> onRejected);
	}

	/// <summary>
	/// A promise with no value.
	/// </summary>
	public interface IPromise
	{
		IPromise Then(Action onResolved);
		IPromise Then(Func<IPromise> onResolved);
		IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved);
		IPromise Catch(Action<Exception> onRejected);
		void Done();
		void Done(Action onResolved, Action<Exception> onRejected);
	}

	public enum PromiseState
	{
		Pending,
		Rejected,
		Resolved,
	}

	/// <summary>
	/// Arguments of Promise.UnhandledException.
	/// </summary>
	public class ExceptionEventArgs : EventArgs
	{
		public ExceptionEventArgs(Exception exception)
		{
			Exception = exception;
		}

		public Exception Exception { get; private set; }
	}
}
