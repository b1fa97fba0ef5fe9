// Stand-in for the Loom threading helper: work on a worker thread, callbacks back on the engine's main thread.
using System;
using System.Threading.Tasks;
using UnityEngine;

public static class Loom
{
	/// <summary>
	/// Runs action on a worker thread; an exception it throws is logged. The engine's next
	/// frame waits for it, so what it queues runs on that frame.
	/// </summary>
	public static void RunAsync(Action action)
	{
		var work = Task.Run(() =>
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		});
		Player.TrackBackgroundWork(work);
	}

	/// <summary>
	/// Runs action on the main thread at the engine's next frame.
	/// </summary>
	public static void QueueOnMainThread(Action action)
	{
		Player.QueueOnMainThread(action);
	}
}
