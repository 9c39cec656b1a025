/*
 * Switches a process-wide unobserved-exception setting on or off: each method sets the TaskTools
 * override flag and then calls the matching TaskTools prevent or restore method.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Runtime.ExceptionServices;

namespace Rebex.Tasks {
	[DebuggerStepThrough]
	internal class Net40UnobservedExceptionHelper {

		static readonly object _lockRoot = new object();

		public static void MarkUnobservedExceptionsAsHandled() {
			// The shared lock keeps each flag write paired with its call when the two methods run
			// at the same time.
			lock(_lockRoot) {
				TaskTools.UseNet40ExceptionsBehaviorOverride = true;
				TaskTools.TryPreventDefaultUnobservedExceptionsBehavior();
			}
		}

		public static void DoNotHandleUnobservedExceptions() {
			lock(_lockRoot) {
				TaskTools.UseNet40ExceptionsBehaviorOverride = false;
				TaskTools.TryRestoreDefaultUnobservedExceptionsBehavior();
			}
		}
	}
}
