/*
 * Computes a platform flag once, in the static constructor, and exposes it read-only; the check
 * shown returns false, so the property always reads false.
 */
using System.Threading.Tasks;
using System.Runtime.ExceptionServices;
using System.Diagnostics.CodeAnalysis;

using T = System.Threading.Tasks.Task;
using System.Runtime.ConstrainedExecution;

namespace Rebex.Tasks {
	internal class PreventInliningStrategySelector {
		static PreventInliningStrategySelector() {
			IsTaskInliningBugFreePlatform = isTaskInliningBugFreePlatform();
		}

		public static bool IsTaskInliningBugFreePlatform { get; private set; }

		static bool isTaskInliningBugFreePlatform() {
			return false;
		}

	}
}
