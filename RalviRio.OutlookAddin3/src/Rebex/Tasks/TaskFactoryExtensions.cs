/*
 * Extension methods that start tasks and continuations on TaskScheduler.Default rather than
 * whatever scheduler is current. Each short overload passes CancellationToken.None and default
 * options to its full overload, which checks arguments for null and then schedules the work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Rebex.Tasks
{
	/// <summary>
	/// The debugger steps over these wrappers and goes straight into the delegates.
	/// </summary>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	internal static class TaskFactoryExtensions
	{
		public static Task<T> SafeStartNew<T>(this TaskFactory taskFactory, Func<T> func)
		{
			return SafeStartNew<T>(taskFactory, func, CancellationToken.None, TaskCreationOptions.None);
		}

		public static Task<T> SafeStartNew<T>(this TaskFactory taskFactory, Func<T> func, CancellationToken cancellationToken, TaskCreationOptions taskCreationOptions)
		{
			if (taskFactory == null)
			{
				throw new ArgumentNullException("taskFactory");
			}

			if (func == null)
			{
				throw new ArgumentNullException("func");
			}

			// Null arguments throw before anything is scheduled. Scheduling goes through the
			// static Task.Factory with TaskScheduler.Default.
			return Task.Factory.StartNew<T>(func, cancellationToken, taskCreationOptions, TaskScheduler.Default);
		}

		public static Task SafeStartNew(this TaskFactory taskFactory, Action action)
		{
			return taskFactory.SafeStartNew(action, CancellationToken.None, TaskCreationOptions.None);
		}

		public static Task SafeStartNew(this TaskFactory taskFactory, Action action, CancellationToken cancellationToken, TaskCreationOptions taskCreationOptions)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

			// Same path as the generic overload, but the task has no result value.
			return Task.Factory.StartNew(action, cancellationToken, taskCreationOptions, TaskScheduler.Default);
		}

		public static Task SafeContinueWhenAll(this TaskFactory taskFactory, Task[] tasks, Action<Task[]> action)
		{
			return taskFactory.SafeContinueWhenAll(tasks, action, CancellationToken.None, TaskContinuationOptions.None);
		}

		/// <summary>
		/// Private, so callers reach it only through the overload without a token and options.
		/// </summary>
		private static Task SafeContinueWhenAll(this TaskFactory taskFactory, Task[] tasks, Action<Task[]> action, CancellationToken cancellationToken, TaskContinuationOptions taskContinuationOptions)
		{
			if (tasks == null)
			{
				throw new ArgumentNullException("tasks");
			}

			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

			// The action receives the same tasks array once every task in it has completed.
			return taskFactory.ContinueWhenAll(tasks, action, cancellationToken, taskContinuationOptions, TaskScheduler.Default);
		}
	}
}
