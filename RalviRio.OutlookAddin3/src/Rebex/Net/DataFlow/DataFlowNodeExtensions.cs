using System;
using System.Threading.Tasks;
using Rebex.AsyncHelpers;
using Rebex.Utils.Functional;


namespace Rebex.Net.DataFlow
{
	/// <summary>Methods extending the behaviour of data flow nodes.</summary>
	internal static class DataFlowNodeExtensions
	{
		/// <summary>Decorates node with actor node features (termination call forwarding).</summary>
		/// <typeparam name="TInput">Input data type.</typeparam>
		/// <param name="originalMode">Original node that will be decorated.</param>
		/// <param name="completeAction">Call action parameterless termination handler.</param>
		/// <param name="faultedAction">Call action termination handler with exception.</param>
		/// <param name="surrogateActionsSwitch">Actions are called only if on-off switch is on.</param>
		/// <returns>Decorated node.</returns>
		public static DataFlowActorNodeDecorator<TInput> AsActorNode<TInput>(
			this IDataFlowInputOutputNode<TInput, Unit> originalMode,
			Func<Task> completeAction,
			Func<Exception, Task> faultedAction,
			OnOffSwitch surrogateActionsSwitch)
			=> new DataFlowActorNodeDecorator<TInput>(originalMode, completeAction, faultedAction, surrogateActionsSwitch);
	}
}
