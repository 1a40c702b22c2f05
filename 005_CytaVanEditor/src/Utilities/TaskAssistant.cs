using System;
using System.Threading.Tasks;

namespace CytaVan.Editor.Utilities
{
	/// <summary>
	/// Runs long jobs (exports) on a worker thread while the main window's busy indicator shows, and
	/// hands the finished task back on the calling (UI) thread.
	/// </summary>
	public static class TaskAssistant
	{
		public static void TaskInNoticeIfNecessary<ResultType>(this Func<ResultType> work, string message, bool isEndless, Action<Task<ResultType>> continuation)
		{
			App.Current.MainWindowCircuit.BusyIndicator.Begin(message, isEndless);
			Task.Factory.StartNew(work).ContinueWith(continuation, TaskScheduler.FromCurrentSynchronizationContext());
		}

		public static void TaskInNoticeIfNecessary(this Action work, string message, bool isEndless, Action<Task> continuation)
		{
			App.Current.MainWindowCircuit.BusyIndicator.Begin(message, isEndless);
			Task.Factory.StartNew(work).ContinueWith(continuation, TaskScheduler.FromCurrentSynchronizationContext());
		}

		/// <summary>When the task ends, <paramref name="completion"/> runs on the calling thread; a fault of either goes to <paramref name="unexpected"/>.</summary>
		public static void TaskIsAwaitedAsynchronously(this Task task, Action completion, Action<Exception> unexpected)
		{
			task.ContinueWith(finished =>
			{
				if (finished.Exception != null) unexpected(finished.Exception);
				try { completion(); }
				catch (Exception exception) { unexpected(exception); }
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}
	}
}
