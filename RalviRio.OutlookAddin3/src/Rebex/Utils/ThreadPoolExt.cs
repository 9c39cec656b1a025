using System;
using System.Threading;

namespace Rebex.Utils
{
	internal class ThreadPoolExt
	{
		#region Public Methods

		/// <summary>
		/// Returns whether the item was queued. Failures inside action are never reported to the
		/// caller.
		/// </summary>
		public static bool QueueWorkItem(Action action)
		{
			return ThreadPool.QueueUserWorkItem(_ =>
			   {
				   try
				   {
					   action();
				   }
				   // don't crash the whole program
				   catch { }
			   });
		}

		public static bool QueueWorkItem(WaitCallback waitCallback)
		{
			return QueueWorkItem(waitCallback, state: null);
		}

		/// <summary>
		/// Queue a method for execution in the thread pool.
		/// </summary>
		/// <param name="waitCallback">Method containing the code to execute.</param>
		/// <param name="state">Method parameter.</param>
		/// <returns>True if successful.</returns>
		public static bool QueueWorkItem(WaitCallback waitCallback, object state)
		{
			// This overload catches nothing, so an exception escaping waitCallback is unhandled on
			// the pool thread.
			return ThreadPool.QueueUserWorkItem(waitCallback, state);
		}

		#endregion Public Methods
	}
}
