using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;


namespace Rebex.Net.DataFlow
{
	/// <summary>DataFlow node that performs item transformation.
	/// Each incoming item is processed (transformed) and the transformation result is posted into target nodes.</summary>
	/// <typeparam name="TInput">Type of input parameter.</typeparam>
	/// <typeparam name="TOutput">Type of posted output parameter.</typeparam>
	/// <typeparam name="TState">Type of node state.</typeparam>
	internal class DataFlowTransformNode<TInput, TOutput, TState> : DataFlowNodeBase<TInput, TOutput, TState>
	{
		#region Implementation variables

		/// <summary>Records transform callback of this transform node.</summary>
		private readonly Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> _transformFunc;

		#endregion

		#region Constructors

		/// <summary>Create new transform node.</summary>
		/// <param name="transformFunc">Transform callback to use.</param>
		/// <param name="completionStrategy">Strategy for parallel processing of incoming items.</param>
		/// <param name="nextNodes">Target nodes to send transformed items to.</param>
		public DataFlowTransformNode(
			Func<TInput, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
			DataFlowNodeCompletionStrategy completionStrategy,
			params IDataFlowInputNode<TOutput>[] nextNodes)
			: this((output, state, _) => transformFunc(output, state), completionStrategy, nextNodes)
		{
		}

		/// <summary>Create new transform node with custom <see cref="IDataFlowContext">DataFlow context</see> input predicate.</summary>
		/// <param name="transformFunc">Transform callback to use.</param>
		/// <param name="completionStrategy">Strategy for parallel processing of incoming items.</param>
		/// <param name="canAcceptInput">Item/<see cref="IDataFlowContext">DataFlow context</see> predicate - false means input is not accepted.</param>
		/// <param name="nextNodes">Target nodes to send transformed items to.</param>
		public DataFlowTransformNode(
			Func<TInput, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
			DataFlowNodeCompletionStrategy completionStrategy,
			Func<TInput, IDataFlowContext, bool> canAcceptInput,
			params IDataFlowInputNode<TOutput>[] nextNodes)
			: this((output, state, _) => transformFunc(output, state), completionStrategy, canAcceptInput, nextNodes)
		{
			// The predicate is rejected at construction rather than on the first item.
			if (canAcceptInput == null)
				throw new ArgumentNullException("canAcceptInput");
		}

		/// <summary>Create new transform node with custom input predicate.</summary>
		/// <param name="transformFunc">Transform callback to use.</param>
		/// <param name="completionStrategy">Strategy for parallel processing of incoming items.</param>
		/// <param name="canAcceptInput">Item predicate - false means input is not accepted.</param>
		/// <param name="nextNodes">Target nodes to send transformed items to.</param>
		public DataFlowTransformNode(
			Func<TInput, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
			DataFlowNodeCompletionStrategy completionStrategy,
			Func<TInput, bool> canAcceptInput,
			params IDataFlowInputNode<TOutput>[] nextNodes)
			: this((output, state, _) => transformFunc(output, state), completionStrategy, canAcceptInput, nextNodes)
		{
			// The predicate is checked here as well, so construction with a null item predicate
			// fails immediately with ArgumentNullException.
			if (canAcceptInput == null)
				throw new ArgumentNullException("canAcceptInput");
		}
		
		/// <summary>Create new transform node with <see cref="IDataFlowContext">DataFlow context</see> aware transform callback.</summary>
		/// <param name="transformFunc">Transform callback to use.</param>
		/// <param name="completionStrategy">Strategy for parallel processing of incoming items.</param>
		/// <param name="nextNodes">Target nodes to send transformed items to.</param>
		public DataFlowTransformNode(
			Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
			DataFlowNodeCompletionStrategy completionStrategy,
			params IDataFlowInputNode<TOutput>[] nextNodes)
			: this(transformFunc, completionStrategy, (input, __) => true, nextNodes)
		{
		}

		/// <summary>Create new transform node with <see cref="IDataFlowContext">DataFlow context</see> aware transform callback and input predicate.</summary>
		/// <param name="transformFunc">Transform callback to use.</param>
		/// <param name="completionStrategy">Strategy for parallel processing of incoming items.</param>
		/// <param name="canAcceptInput">Item/<see cref="IDataFlowContext">DataFlow context</see> predicate - false means input is not accepted.</param>
		/// <param name="nextNodes">Target nodes to send transformed items to.</param>
		public DataFlowTransformNode(Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState,TOutput>>> transformFunc,
			DataFlowNodeCompletionStrategy completionStrategy,
			Func<TInput, IDataFlowContext, bool> canAcceptInput,
			params IDataFlowInputNode<TOutput>[] nextNodes)
			: base(canAcceptInput, completionStrategy, nextNodes)
		{
			// Both callbacks are required. A missing one would otherwise surface only when an item
			// is processed, far from where the node was built.
			if (transformFunc == null)
				throw new ArgumentNullException("transformFunc");
			if (canAcceptInput == null)
				throw new ArgumentNullException("canAcceptInput");

			// The transform is stored once and never replaced. Every item is processed by this
			// same callback.
			_transformFunc = transformFunc;

		}

		/// <summary>Create new transform node with <see cref="IDataFlowContext">DataFlow context</see> aware transform callback and item predicate.</summary>
		/// <param name="transformFunc">Transform callback to use.</param>
		/// <param name="completionStrategy">Strategy for parallel processing of incoming items.</param>
		/// <param name="canAcceptInput">Item predicate - false means input is not accepted.</param>
		/// <param name="nextNodes">Target nodes to send transformed items to.</param>
		public DataFlowTransformNode(Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc,
			DataFlowNodeCompletionStrategy completionStrategy,
			Func<TInput, bool> canAcceptInput,
			params IDataFlowInputNode<TOutput>[] nextNodes)
			: this(transformFunc, completionStrategy, (item, __) => canAcceptInput(item), nextNodes)
		{
			// The predicate is only captured by the adapting lambda and is not called during
			// construction. Without this check, a null predicate would throw only when the first
			// item arrives.
			if (canAcceptInput == null)
				throw new ArgumentNullException("canAcceptInput");
		}

		#endregion

		#region Item processing

		/// <summary>Processes (transforms) one incoming item.</summary>
		/// <param name="item">Input object with its DataFlow context.</param>
		/// <param name="lastState">Node state from previous item processing.</param>
		/// <returns>Transformation result together with the state which is going to be used for subsequent item processing.</returns>
		protected override async Task<TransformFuncResultPair<TState, TOutput>> ProcessItem(ValueDataFlowContextPair<TInput> item, TState lastState)
		{
			// Both the item and its DataFlow context are passed, so context-aware callbacks can
			// see where the item came from. The context is dropped only by the wrappers that the
			// item-only constructors build.
			TransformFuncResultPair<TState, TOutput> transformFuncResultPair = await _transformFunc(item.Input, lastState, item.DataFlowContext).ConfigureAwait(false);

			// The pair is returned unchanged. The base class takes its state as lastState for the
			// next item and posts its output to the target nodes. A transform that returns a fresh
			// state each time therefore controls what the next call sees.
			return transformFuncResultPair;
		}

		#endregion
	}
}
