using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Rebex.Tasks;
using Rebex.Utils.Functional;


namespace Rebex.Net.DataFlow
{
	/// <summary><see cref="IDataFlowNode"/> factory class for actions and transformations.</summary>
	/// <remarks><para><see cref="IDataFlowNode"/> created by this class are very generic.
	/// Depending on uses they can be:
	///   <list type="bullet">
	///     <item><description>sinks (no output data),</description></item>
	///     <item><description>sources (only one <c>default</c> item on input),</description></item>
	///     <item><description>data transformers (regular pipes).</description></item>
	///   </list></para></remarks>
	internal static class DataFlowNodeFactory
	{
		#region Actions

		/// <summary>Create actor node (action must complete (asynchronous), but does not return any result (<see cref="Unit"/>)).</summary>
		/// <typeparam name="TInput">Type of data on input</typeparam>
		/// <param name="action">Action to be executed in item processing.</param>
		/// <param name="completionStrategy">Parallelism strategy to use for action execution.</param>
		/// <returns>Newly created action node.</returns>
		public static IDataFlowInputOutputNode<TInput, Unit> CreateActionNode<TInput>(Func<TInput, Task> action, DataFlowNodeCompletionStrategy completionStrategy)
		{
			// Both the plain and the context-aware callback shapes go straight to the node
			// constructor. Callers that ask for no strategy get
			// DataFlowNodeCompletionStrategy.Slow from the overloads further down.
			return new DataFlowActionNode<TInput>(action, completionStrategy);
		}

		/// <summary>Create action node (action completes asynchronously, returns <see cref="Unit"/>), with input type checking and parallelism strategy.</summary>
		/// <typeparam name="TInput">Type of data on input</typeparam>
		/// <param name="action">Action to be executed in item processing.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <param name="completionStrategy">Parallelism strategy to use.</param>
		/// <returns>Newly created action node.</returns>
		public static IDataFlowInputOutputNode<TInput, Unit> CreateActionNode<TInput>(Func<TInput, Task> action, Func<TInput, IDataFlowContext, bool> canAcceptInput, DataFlowNodeCompletionStrategy completionStrategy)
		{
			// The predicate also receives the item's DataFlow context, so it can refuse an item
			// based on where the item came from as well as what it holds. Overload resolution
			// relies on the predicate's arity (one or two parameters) to tell this from the
			// Func<TInput, bool> variant, so lambdas passed here must declare both parameters.
			return new DataFlowActionNode<TInput>(action, completionStrategy, canAcceptInput);
		}

		/// <summary>Create action node (action completes asynchronously, returns <see cref="Unit"/>), with input type checking and parallelism strategy.</summary>
		/// <typeparam name="TInput">Type of data on input</typeparam>
		/// <param name="action">Action to be executed in item processing.</param>
		/// <param name="completionStrategy">Parallelism strategy to use.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <returns>Newly created action node.</returns>
		public static IDataFlowInputOutputNode<TInput, Unit> CreateActionNode<TInput>(Func<TInput, Task> action, DataFlowNodeCompletionStrategy completionStrategy, Func<TInput, bool> canAcceptInput)
		{
			// The strategy comes before the predicate here, but after it in the context predicate
			// overload above. Callers that swap the two arguments get a different overload or a
			// compile error, never a silent mix-up, because the types differ.
			return new DataFlowActionNode<TInput>(action, completionStrategy, canAcceptInput);
		}

		/// <summary>Create action node (action completes asynchronously, returns <see cref="Unit"/>), with <see cref="IDataFlowContext">DataFlow context</see> propagation and parallelism strategy.</summary>
		/// <typeparam name="TInput">Type of data on input</typeparam>
		/// <param name="itemAction">Item action that take item and <see cref="IDataFlowContext">DataFlow context</see> as parameters.</param>
		/// <param name="completionStrategy">Parallelism strategy to use.</param>
		/// <returns>Newly created action node.</returns>
		public static IDataFlowInputOutputNode<TInput, Unit> CreateActionNode<TInput>(Func<TInput, IDataFlowContext, Task> itemAction, DataFlowNodeCompletionStrategy completionStrategy)
		{
			// The item action receives the DataFlow context of each item, so it can post follow-up
			// items that keep the same context.
			return new DataFlowActionNode<TInput>(itemAction, completionStrategy);
		}

		/// <summary>Create action node (action completes asynchronously, returns <see cref="Unit"/>), with <see cref="IDataFlowContext">DataFlow context</see> propagation, input type checking and parallelism strategy.</summary>
		/// <typeparam name="TInput">Type of data on input</typeparam>
		/// <param name="itemAction">Item action that take item and <see cref="IDataFlowContext">DataFlow context</see> as parameters.</param>
		/// <param name="completionStrategy">Parallelism strategy to use.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <returns>Newly created action node.</returns>
		public static IDataFlowInputOutputNode<TInput, Unit> CreateActionNode<TInput>(Func<TInput, IDataFlowContext, Task> itemAction, DataFlowNodeCompletionStrategy completionStrategy, Func<TInput, bool> canAcceptInput)
		{
			// The item-only predicate is handed over unchanged. Any adaptation to the two-argument
			// form happens inside the node.
			return new DataFlowActionNode<TInput>(itemAction, completionStrategy, canAcceptInput);
		}

		/// <summary>Create action node (action completes asynchronously, returns <see cref="Unit"/>), with <see cref="IDataFlowContext">DataFlow context</see> propagation, input type checking and parallelism strategy.</summary>
		/// <typeparam name="TInput">Type of data on input</typeparam>
		/// <param name="itemAction">Item action that take item and <see cref="IDataFlowContext">DataFlow context</see> as parameters.</param>
		/// <param name="completionStrategy">Parallelism strategy to use.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <returns>Newly created action node.</returns>
		public static IDataFlowInputOutputNode<TInput, Unit> CreateActionNode<TInput>(Func<TInput, IDataFlowContext, Task> itemAction, DataFlowNodeCompletionStrategy completionStrategy, Func<TInput, IDataFlowContext, bool> canAcceptInput)
		{
			// This is the most general action overload: a context-aware action and a context-aware
			// predicate. The shorter overloads below delegate here or to one of its siblings.
			return new DataFlowActionNode<TInput>(itemAction, completionStrategy, canAcceptInput);
		}

		/// <summary>Create action node (action completes asynchronously, returns <see cref="Unit"/>), with input type checking and parallelism strategy.</summary>
		/// <typeparam name="TInput">Type of data on input</typeparam>
		/// <param name="action">Action to be executed in item processing.</param>
		/// <param name="completionStrategy">Parallelism strategy to use.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <returns>Newly created action node.</returns>
		public static IDataFlowInputOutputNode<TInput, Unit> CreateActionNode<TInput>(Func<TInput, Task> action, DataFlowNodeCompletionStrategy completionStrategy, Func<TInput, IDataFlowContext, bool> canAcceptInput)
		{
			// A plain action combined with a context-aware predicate. This covers nodes that
			// filter by context but do not need the context to process an item.
			return new DataFlowActionNode<TInput>(action, completionStrategy, canAcceptInput);
		}

		/// <summary>Create action node (action completes asynchronously, returns <see cref="Unit"/>).</summary>
		/// <typeparam name="TInput">Type of data on input</typeparam>
		/// <param name="action">Action to be executed in item processing.</param>
		/// <returns>Newly created action node.</returns>
		public static IDataFlowInputOutputNode<TInput, Unit> CreateActionNode<TInput>(Func<TInput, Task> action)
		{
			// The default strategy for every overload without an explicit one is Slow. Changing it
			// here does not change the predicate overloads below, which name Slow themselves.
			return CreateActionNode(action, DataFlowNodeCompletionStrategy.Slow);
		}

		/// <summary>Create action node (action completes asynchronously, returns <see cref="Unit"/>), with input type checking.</summary>
		/// <typeparam name="TInput">Type of data on input</typeparam>
		/// <param name="action">Action to be executed in item processing.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <returns>Newly created action node.</returns>
		public static IDataFlowInputOutputNode<TInput, Unit> CreateActionNode<TInput>(Func<TInput, Task> action, Func<TInput, IDataFlowContext, bool> canAcceptInput)
		{
			// This keeps the (action, predicate, strategy) argument order, so it resolves to the
			// overload that takes the context predicate second.
			return CreateActionNode(action, canAcceptInput, DataFlowNodeCompletionStrategy.Slow);
		}
			
		/// <summary>Create action node (action completes asynchronously, returns <see cref="Unit"/>), with input type checking.</summary>
		/// <typeparam name="TInput">Type of data on input</typeparam>
		/// <param name="action">Action to be executed in item processing.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <returns>Newly created action node.</returns>
		public static IDataFlowInputOutputNode<TInput, Unit> CreateActionNode<TInput>(Func<TInput, Task> action, Func<TInput, bool> canAcceptInput)
		{
			// This resolves to the (action, strategy, item predicate) overload. The strategy
			// argument sits in the middle there.
			return CreateActionNode(action, DataFlowNodeCompletionStrategy.Slow, canAcceptInput);
		}
			
		/// <summary>Create action node (action completes asynchronously, returns <see cref="Unit"/>), with <see cref="IDataFlowContext">DataFlow context</see> propagation.</summary>
		/// <typeparam name="TInput">Type of data on input</typeparam>
		/// <param name="itemAction">Item action that take item and <see cref="IDataFlowContext">DataFlow context</see> as parameters.</param>
		/// <returns>Newly created action node.</returns>
		public static IDataFlowInputOutputNode<TInput, Unit> CreateActionNode<TInput>(Func<TInput, IDataFlowContext, Task> itemAction)
		{
			// Same default strategy as the plain-action overload. The context-aware action is kept
			// as it is.
			return CreateActionNode(itemAction, DataFlowNodeCompletionStrategy.Slow);
		}

		/// <summary>Create action node (action completes asynchronously, returns <see cref="Unit"/>), with <see cref="IDataFlowContext">DataFlow context</see> propagation and input type checking.</summary>
		/// <typeparam name="TInput">Type of data on input</typeparam>
		/// <param name="itemAction">Item action that take item and <see cref="IDataFlowContext">DataFlow context</see> as parameters.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <returns>Newly created action node.</returns>
		public static IDataFlowInputOutputNode<TInput, Unit> CreateActionNode<TInput>(Func<TInput, IDataFlowContext, Task> itemAction, Func<TInput, bool> canAcceptInput)
		{
			// A context-aware action with an item-only predicate, defaulting to Slow.
			return CreateActionNode(itemAction, DataFlowNodeCompletionStrategy.Slow, canAcceptInput);
		}
			
		/// <summary>Create action node (action completes asynchronously, returns <see cref="Unit"/>), with <see cref="IDataFlowContext">DataFlow context</see> propagation and input type checking.</summary>
		/// <typeparam name="TInput">Type of data on input</typeparam>
		/// <param name="itemAction">Item action that take item and <see cref="IDataFlowContext">DataFlow context</see> as parameters.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <returns>Newly created action node.</returns>
		public static IDataFlowInputOutputNode<TInput, Unit> CreateActionNode<TInput>(Func<TInput, IDataFlowContext, Task> itemAction, Func<TInput, IDataFlowContext, bool> canAcceptInput)
		{
			// A context-aware action and a context-aware predicate, defaulting to Slow.
			return CreateActionNode(itemAction, DataFlowNodeCompletionStrategy.Slow, canAcceptInput);
		}

		/// <summary>Create debug action node that logs incoming items.</summary>
		/// <param name="log">Destination log.</param>
		/// <returns>Newly created action node.</returns>
		public static IDataFlowInputOutputNode<Object, Unit> CreateDebugLoggerNode(ILog log)
		{
			// The node accepts object, so any item type can be routed here. Its output is Unit,
			// which makes it a sink for debugging.
			return CreateActionNode<object>(
				obj =>
					{
						// A failure while formatting or writing the item must not fault the node
						// and stop the pipeline. It is reported as an error entry instead. A null
						// item throws on ToString and lands in this catch. An exception thrown by
						// the error write itself is not caught and escapes the action.
						try
						{
							// Every entry is written under the fixed "TLS" category at Debug
							// level, whatever the item type.
							log.Write(LogLevel.Debug, "TLS", obj.ToString());
						}
						catch (Exception ex)
						{
							// Only the exception text is logged. The item that caused it is not
							// written again, since formatting it may be exactly what failed.
							log.Write(LogLevel.Error, "TLS", ex.ToString());
						}

						// The work is fully synchronous, so an already completed task is returned
						// instead of allocating an async state machine.
						return TaskTools.CompletedTask;
					}
			);
		}

		#endregion

		#region Transformations

		/// <summary>Create transformation node (with transform state and parallelism strategy).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <typeparam name="TState">Type of transformation state.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item and new state.</param>
		/// <param name="completionStrategy">Parallelism strategy to use.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput, TState>(Func<TInput, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc, DataFlowNodeCompletionStrategy completionStrategy, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// This is the root of the stateful transform overloads without a predicate. The node
			// starts with no predicate of its own, so every item is accepted.
			return new DataFlowTransformNode<TInput, TOutput, TState>(transformFunc, completionStrategy, nextNodes);
		}

		/// <summary>Create transformation node (without transform state, with parallelism strategy).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item.</param>
		/// <param name="completionStrategy">Parallelism strategy to use.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput>(Func<TInput, Task<TOutput>> transformFunc, DataFlowNodeCompletionStrategy completionStrategy, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// Stateless transforms are lifted into the stateful shape with object as the state
			// type. The state passed in is ignored, and a shared sentinel is handed back each
			// time.
			return CreateTransformNode<TInput, TOutput, object>(ToTransformFuncWithIgnoredState(transformFunc), completionStrategy, nextNodes);
		}

		/// <summary>Create transformation node (with transform state, input type checking and parallelism strategy).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <typeparam name="TState">Type of transformation state.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item and new state.</param>
		/// <param name="completionStrategy">Parallelism strategy to use.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput, TState>(Func<TInput, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc, DataFlowNodeCompletionStrategy completionStrategy, Func<TInput, IDataFlowContext, bool> canAcceptInput, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// The context predicate is passed on as given. A null predicate is rejected by the
			// node constructor with ArgumentNullException.
			return new DataFlowTransformNode<TInput, TOutput, TState>(transformFunc, completionStrategy, canAcceptInput, nextNodes);
		}

		/// <summary>Create transformation node (without transform state, with input type checking and parallelism strategy).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item.</param>
		/// <param name="completionStrategy">Parallelism strategy to use.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput>(Func<TInput, Task<TOutput>> transformFunc, DataFlowNodeCompletionStrategy completionStrategy, Func<TInput, IDataFlowContext, bool> canAcceptInput, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// This is the stateless counterpart of the overload above. Only the transform is
			// wrapped; the predicate and targets are passed through unchanged.
			return CreateTransformNode<TInput, TOutput, object>(ToTransformFuncWithIgnoredState(transformFunc), completionStrategy, canAcceptInput, nextNodes);
		}

		/// <summary>Create transformation node (with transform state, input type checking and parallelism strategy).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <typeparam name="TState">Type of transformation state.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item and new state.</param>
		/// <param name="completionStrategy">Parallelism strategy to use.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput, TState>(Func<TInput, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc, DataFlowNodeCompletionStrategy completionStrategy, Func<TInput, bool> canAcceptInput, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// The item-only predicate is adapted to the context form inside the node constructor.
			// It is called only with the item.
			return new DataFlowTransformNode<TInput, TOutput, TState>(transformFunc, completionStrategy, canAcceptInput, nextNodes);
		}

		/// <summary>Create transformation node (without transform state, with input type checking and parallelism strategy).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item.</param>
		/// <param name="completionStrategy">Parallelism strategy to use.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput>(Func<TInput, Task<TOutput>> transformFunc, DataFlowNodeCompletionStrategy completionStrategy, Func<TInput, bool> canAcceptInput, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// Stateless transform with an item-only predicate, lifted to object state like the
			// other stateless overloads.
			return CreateTransformNode<TInput, TOutput, object>(ToTransformFuncWithIgnoredState(transformFunc), completionStrategy, canAcceptInput, nextNodes);
		}

		/// <summary>Create transformation node (with transform state, DataFlow context propagation and parallelism strategy).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <typeparam name="TState">Type of transformation state.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item and new state.</param>
		/// <param name="completionStrategy">Parallelism strategy to use.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput, TState>(Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc, DataFlowNodeCompletionStrategy completionStrategy, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// The context-aware transform receives each item's DataFlow context, so the result can
			// depend on the item's origin.
			return new DataFlowTransformNode<TInput, TOutput, TState>(transformFunc, completionStrategy, nextNodes);
		}

		/// <summary>Create transformation node (with transform state, input type checking, DataFlow context propagation and parallelism strategy).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <typeparam name="TState">Type of transformation state.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item and new state.</param>
		/// <param name="completionStrategy">Parallelism strategy to use.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput, TState>(Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc, DataFlowNodeCompletionStrategy completionStrategy, Func<TInput, IDataFlowContext, bool> canAcceptInput, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// A context-aware transform and a context-aware predicate with an explicit strategy.
			// This is the fullest form of the transform factory.
			return new DataFlowTransformNode<TInput, TOutput, TState>(transformFunc, completionStrategy, canAcceptInput, nextNodes);
		}

		/// <summary>Create transformation node (with transform state, input type checking, DataFlow context propagation and parallelism strategy).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <typeparam name="TState">Type of transformation state.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item and new state.</param>
		/// <param name="completionStrategy">Parallelism strategy to use.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput, TState>(Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc, DataFlowNodeCompletionStrategy completionStrategy, Func<TInput, bool> canAcceptInput, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// A context-aware transform with an item-only predicate.
			return new DataFlowTransformNode<TInput, TOutput, TState>(transformFunc, completionStrategy, canAcceptInput, nextNodes);
		}

		/// <summary>Create transformation node (with transform state).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <typeparam name="TState">Type of transformation state.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item and new state.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput, TState>(Func<TInput, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// The overloads without a strategy default to Slow, the same as the action overloads.
			// Keep the two families consistent if the default changes.
			return new DataFlowTransformNode<TInput, TOutput, TState>(transformFunc, DataFlowNodeCompletionStrategy.Slow, nextNodes);
		}

		/// <summary>Create transformation node (without transform state).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput>(Func<TInput, Task<TOutput>> transformFunc, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// This uses the ignored-state wrapper and the Slow default. The state type is fixed to
			// object.
			return CreateTransformNode<TInput, TOutput, object>(ToTransformFuncWithIgnoredState(transformFunc), DataFlowNodeCompletionStrategy.Slow, nextNodes);
		}

		/// <summary>Create transformation node (with transform state, and input type checking).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <typeparam name="TState">Type of transformation state.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item and new state.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput, TState>(Func<TInput, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc, Func<TInput, IDataFlowContext, bool> canAcceptInput, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// A stateful transform with a context predicate, defaulting to Slow.
			return new DataFlowTransformNode<TInput, TOutput, TState>(transformFunc, DataFlowNodeCompletionStrategy.Slow, canAcceptInput, nextNodes);
		}

		/// <summary>Create transformation node (without transform state, with input type checking).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput>(Func<TInput, Task<TOutput>> transformFunc, Func<TInput, IDataFlowContext, bool> canAcceptInput, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// This delegates to the stateful overload without a strategy, so it inherits the Slow
			// default from there.
			return CreateTransformNode<TInput, TOutput, object>(ToTransformFuncWithIgnoredState(transformFunc), canAcceptInput, nextNodes);
		}

		/// <summary>Create transformation node (with transform state, and input type checking).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <typeparam name="TState">Type of transformation state.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item and new state.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput, TState>(Func<TInput, TState, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc, Func<TInput, bool> canAcceptInput, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// A stateful transform with an item-only predicate, defaulting to Slow.
			return new DataFlowTransformNode<TInput, TOutput, TState>(transformFunc, DataFlowNodeCompletionStrategy.Slow, canAcceptInput, nextNodes);
		}

		/// <summary>Create transformation node (without transform state, with input type checking).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput>(Func<TInput, Task<TOutput>> transformFunc, Func<TInput, bool> canAcceptInput, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// A stateless transform with an item-only predicate. The Slow default comes from the
			// stateful overload it calls.
			return CreateTransformNode<TInput, TOutput, object>(ToTransformFuncWithIgnoredState(transformFunc), canAcceptInput, nextNodes);
		}

		/// <summary>Create transformation node (with transform state and DataFlow context propagation).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <typeparam name="TState">Type of transformation state.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item and new state.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput, TState>(Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// A context-aware stateful transform without a predicate, defaulting to Slow.
			return new DataFlowTransformNode<TInput, TOutput, TState>(transformFunc, DataFlowNodeCompletionStrategy.Slow, nextNodes);
		}
		
		/// <summary>Create transformation node (with transform state, input type checking and DataFlow context propagation).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <typeparam name="TState">Type of transformation state.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item and new state.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput, TState>(Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc, Func<TInput, IDataFlowContext, bool> canAcceptInput, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// A context-aware transform and a context-aware predicate, defaulting to Slow.
			return new DataFlowTransformNode<TInput, TOutput, TState>(transformFunc, DataFlowNodeCompletionStrategy.Slow, canAcceptInput, nextNodes);
		}

		/// <summary>Create transformation node (with transform state, input type checking and DataFlow context propagation).</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <typeparam name="TState">Type of transformation state.</typeparam>
		/// <param name="transformFunc">Transformation function - returns transformed item and new state.</param>
		/// <param name="canAcceptInput">Predicate that decides, whether node accepts incoming object of its input type, or not. Node also can not accept item by its current state.</param>
		/// <param name="nextNodes">Target nodes (nodes to which is the transformation result posted).</param>
		/// <returns>Newly created transformation node.</returns>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateTransformNode<TInput, TOutput, TState>(Func<TInput, TState, IDataFlowContext, Task<TransformFuncResultPair<TState, TOutput>>> transformFunc, Func<TInput, bool> canAcceptInput, params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			// A context-aware transform with an item-only predicate, defaulting to Slow.
			return new DataFlowTransformNode<TInput, TOutput, TState>(transformFunc, DataFlowNodeCompletionStrategy.Slow, canAcceptInput, nextNodes);
		}


		#endregion


		#region Nodes proxies

		/// <summary>Creates lazily initialized node.</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <param name="lazy">Node factory.</param>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateLazyNode<TInput, TOutput>(Lazy<IDataFlowInputOutputNode<TInput, TOutput>> lazy)
		{
			// The proxy is returned at once, and the real node is built only when the Lazy value
			// is first read. This lets nodes be wired to targets that do not exist yet, such as in
			// cycles.
			return new LazyDataFlowNodeProxy<TInput, TOutput>(lazy);
		}

		/// <summary>Creates lazily initialized node.</summary>
		/// <typeparam name="TInput">Type of data on input.</typeparam>
		/// <typeparam name="TOutput">Type of data on output.</typeparam>
		/// <param name="creatorFunc">Node factory.</param>
		public static IDataFlowInputOutputNode<TInput, TOutput> CreateLazyNode<TInput, TOutput>(Func<IDataFlowInputOutputNode<TInput, TOutput>> creatorFunc)
		{
			// Rejected here, before wrapping, so a null factory fails at the call site rather than
			// on the first item sent to the proxy.
			if (creatorFunc == null)
				throw new ArgumentNullException("creatorFunc");

			// Lazy<T>(Func<T>) uses ExecutionAndPublication mode. The factory therefore runs at
			// most once even when items arrive concurrently. If the factory throws, that exception
			// is cached and rethrown on every later access.
			return new LazyDataFlowNodeProxy<TInput, TOutput>(new Lazy<IDataFlowInputOutputNode<TInput, TOutput>>(creatorFunc));
		}

		#endregion

		/// <summary>State returned to <see cref="DataFlowTransformNode{TInput,TOutput,TState}"/> by transform functions that have no state of their own.</summary>
		static private readonly object NULL_TRANSFORM_STATE = new object();

		/// <summary>Converts user transform function (returns task that returns only result, without the state) to internal transform function (with state).</summary>
		/// <param name="originalTransformFunc">User transform function that is to be converted to internal transform func.</param>
		/// <typeparam name="TInput">Type of input item.</typeparam>
		/// <typeparam name="TOutput">Type of output (return) item.</typeparam>
		/// <returns>Transform function that accepts second, ignored parameter.</returns>
		internal static Func<TInput, object, Task<TransformFuncResultPair<object, TOutput>>> ToTransformFuncWithIgnoredState<TInput, TOutput>(
			Func<TInput, Task<TOutput>> originalTransformFunc)
		{
			// The second argument is the state from the previous item. It is discarded, because
			// the wrapped transform has no state.
			return async (input, _) =>
				{
					// ConfigureAwait(false) keeps the continuation off the Windows Forms
					// synchronization context. Pipeline work then does not queue onto the UI
					// thread, and it does not deadlock if that thread is blocked waiting.
					TOutput output = await originalTransformFunc(input).ConfigureAwait(false);
					// The same sentinel object is returned for every item, so the state carried
					// between items is never null and never changes.
					return TransformFuncResultPair.MakeResult(NULL_TRANSFORM_STATE, output);
				};
		}
	}
}
