using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Rebex.AsyncHelpers;
using Rebex.Helpers;
using Rebex.Net.DataFlow.Helpers;
using Rebex.Tasks;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.DataFlow
{
	/// <summary>
	/// Represent basic <see cref="IDataFlowInputOutputNode{TInput,TOutput}"/> class.
	/// </summary>
	/// <typeparam name="TInput">Input type of the node.</typeparam>
	/// <typeparam name="TOutput">Output type of the node.</typeparam>
	/// <typeparam name="TState">Type of the intermediate result value used by node.</typeparam>
	internal abstract class DataFlowNodeBase<TInput, TOutput, TState> : DataFlowNodeBase,
		IDataFlowInputOutputNode<TInput, TOutput>
	{
		private static class State
		{
			public const int New = 1;
			public const int Running = 2;
			public const int CancellationRequested = 3;
			public const int Completed = 4;
			public const int ChangingState = 5;
			public const int Faulted = 6;
			public const int WaitingForStart = 7;
		}

		private readonly Func<TInput, IDataFlowContext, bool> _canAcceptInputFunc;
		private readonly TaskCompletionSource<object> _completedTcs;
		private readonly DataFlowNodeCompletionStrategy _completionStrategy;
		private readonly Rebex.Utils.ThreadSafeMinimalisticList<IDataFlowInputNode<TOutput>> _nextNodesList;
		private readonly Func<string> _createNodeNameFunc;
		private readonly CancellationTokenSource _cts;
		private readonly int _currentNodeId;
		private string _friendlyName;
		private Task _processingTask;
		private int _startCallsCount;
		private int _state;
		private readonly TaskCompletionSource<object> _startTcs;

		/// <summary>
		/// INTERNAL ONLY.
		/// </summary>
		protected abstract Task<TransformFuncResultPair<TState, TOutput>> ProcessItem(
			ValueDataFlowContextPair<TInput> item,
			TState lastState);

		/// <summary>
		/// INTERNAL ONLY.
		/// </summary>
		protected DataFlowNodeBase(Func<TInput, IDataFlowContext, bool> canAcceptInput,
			DataFlowNodeCompletionStrategy completionStrategy,
			params IDataFlowInputNode<TOutput>[] nextNodes)
		{
			if (nextNodes == null) throw new ArgumentNullException(nameof(nextNodes));

			_completionStrategy = completionStrategy;

			// A default strategy value is treated as Slow.
			if (_completionStrategy == default)
			{
				_completionStrategy = DataFlowNodeCompletionStrategy.Slow;
			}

			_canAcceptInputFunc = canAcceptInput ?? ((TInput _, IDataFlowContext __) => true);

			_nextNodesList = new ThreadSafeMinimalisticList<IDataFlowInputNode<TOutput>>();
			nextNodes.Run(node =>
			{
				_nextNodesList.Add(node);
			});

			ProducerConsumerCollection = new SimpleAsyncProducerConsumerCollection<ValueDataFlowContextPair<TInput>>();

			_completedTcs = new TaskCompletionSource<object>();
			_cts = new CancellationTokenSource();
			_state = State.New;
			_startCallsCount = 0;
			_currentNodeId = GetNextNodeId();
			_createNodeNameFunc = createNodeNameImpl;
			// The generated name is built once and cached; it depends only on the type and node
			// id, which do not change.
			_createNodeNameFunc = FuncUtils.Memoize(_createNodeNameFunc);
			_startTcs = new TaskCompletionSource<object>();
		}

		/// <summary>
		/// INTERNAL ONLY.
		/// </summary>
		protected DataFlowNodeBase(Func<TInput, bool> canAcceptInput,
			params IDataFlowInputNode<TOutput>[] nextNodes)
		: this((input, _) => canAcceptInput(input), DataFlowNodeCompletionStrategy.Slow,nextNodes)
		{ }

		/// <summary>
		/// INTERNAL ONLY.
		/// </summary>
		protected DataFlowNodeBase(params IDataFlowInputNode<TOutput>[] nextNodes)
			: this((input) => true, nextNodes)
		{ }

		/// <summary>
		/// INTERNAL ONLY.
		/// </summary>
		protected DataFlowNodeBase( [NotNull] Optional<IDataFlowInputNode<TOutput>> nextNode)
			: this((input) => true, nextNode.AsEnumerable().ToArray())
		{
		}

		/// <summary>
		/// INTERNAL ONLY.
		/// </summary>
		protected DataFlowNodeBase([NotNull]  Func<TInput, bool> canAcceptInput,Optional<IDataFlowInputNode<TOutput>> nextNode)
			: this(canAcceptInput,nextNode.AsEnumerable().ToArray())
		{
		}

		/// <summary>
		/// INTERNAL ONLY.
		/// </summary>
		protected DataFlowNodeBase([NotNull] Func<TInput, IDataFlowContext, bool> canAcceptInput, Optional<IDataFlowInputNode<TOutput>> nextNode)
			: this(canAcceptInput, DataFlowNodeCompletionStrategy.Slow,nextNode.AsEnumerable().ToArray())
		{
		}

		/// <summary>
		/// INTERNAL ONLY.
		/// </summary>
		protected CancellationToken NodeCancellationToken => _cts.Token;

		/// <summary>
		/// INTERNAL ONLY.
		/// </summary>
		protected IAsyncProducerConsumerCollection<ValueDataFlowContextPair<TInput>> ProducerConsumerCollection
		{
			get;
			private set;
		}

		/// <summary>
		/// INTERNAL ONLY.
		/// </summary>
		protected virtual bool IsLeafNode => false;

		/// <summary>
		/// INTERNAL ONLY.
		/// </summary>
		protected Task Started => _startTcs.Task;

		/// <summary>
		/// Connect a data flow node
		/// which has to process output from current node.
		/// </summary>
		public void ConnectToNode(IDataFlowInputNode<TOutput> connectNode)
		{
			if (connectNode == null) throw new ArgumentNullException(nameof(connectNode));

			// Nodes can be connected only while New, and never to a leaf node; ChangingState
			// blocks a concurrent Start during the add.
			if (!changeState(State.New,State.ChangingState) || IsLeafNode)
				throw new InvalidOperationException();
			_nextNodesList.Add(connectNode);
			if (!changeState(State.ChangingState,State.New))
				throw new InvalidOperationException();
		}

		/// <summary>
		/// Start operation on a node.
		/// </summary>
		public void Start()
		{
			try
			{
				// A repeated Start only counts the call; each Start needs a matching Complete or
				// SetFaulted before the node really stops.
				if(isRunRequested() || isRunning())
				{
					incrementStartCalls();
					return;
				}

				if (!changeState(State.New,State.WaitingForStart))
					throw new InvalidOperationException("Could not start node. " + Name);

				incrementStartCalls();

				// Next nodes are started first so they already accept input when this node begins
				// forwarding output.
				_nextNodesList.Run(node =>
				{
					node.Start();
				});

				DoStartProcessing();

				if (!changeState(State.WaitingForStart,State.Running))
					throw new InvalidOperationException("Could not start node. " + Name);
			}
			catch (Exception exception)
			{
				// On failure the exception wins because TrySetException runs before TrySetResult
				// in finally; on success only TrySetResult takes effect. Either way Started always
				// completes, so the processing loop never waits forever.
				_startTcs.TrySetException(exception);
				throw;
			}
			finally
			{
				_startTcs.TrySetResult(null);
			}
		}

		/// <summary>
		/// Express that any write operations on a node are complete
		/// </summary>
		public void Complete()
		{
			stopNode(node => node.Complete(),
				() => _completedTcs.TrySetResult(null));
		}

		/// <summary>
		/// Move node into faulted state. All internal and external IO operations
		/// will be immediately stopped.
		/// </summary> 
		/// <param name="exception">Exception which caused node faulting.</param> 
		public void SetFaulted(Exception exception)
		{
			stopNode(node => node.SetFaulted(exception),
				() => _completedTcs.TrySetException(exception));
		}

		/// <summary>
		/// Accept and process input data in asynchronous manner.
		/// </summary>
		public Task AcceptInputAsync(TInput input, IDataFlowContext dataFlowContext)
		{
			var pair = createInputPair(input, dataFlowContext);
			return ProducerConsumerCollection.AddAsync(pair);
		}

		/// <summary>
		/// Accept and process input data synchronously.
		/// </summary>
		/// <param name="input">Input which will be commited to the node.</param>
		/// <param name="dataFlowContext">Node data flow context object.</param>
		public void AcceptInput(TInput input, IDataFlowContext dataFlowContext)
		{
			var pair = createInputPair(input, dataFlowContext);
			ProducerConsumerCollection.Add(pair);
		}

		/// <summary>
		/// Validate if node can accept input and process it.
		/// </summary>
		/// <param name="input">Input value which will be compared with acceptable inputs values</param>
		/// <param name="dataFlowContext">Context of current data flow</param>
		public virtual bool CanAcceptInput(TInput input, IDataFlowContext dataFlowContext)
		{
			// Only a running node accepts input, whatever the acceptance function says.
			if (!isRunning()) return false;

			return _canAcceptInputFunc(input, dataFlowContext);
		}

		/// <summary>
		/// Return collections of data flow nodes
		/// which has to process output from current node.
		/// </summary>
		public System.Collections.Generic.IEnumerable<IDataFlowNode> NextNodes => _nextNodesList.ToArray();

		/// <summary>
		/// Container which will be setlled as 'FriendlyName' setting in request .
		/// Request may contains more data operations, so 'FriendlyName' can be used for
		/// easy identification which operation went wrong.
		/// </summary>
		public string Name
		{
			// A name set by the caller takes priority; otherwise the generated "Node:Type<TInput,
			// TOutput, TState> - Id: #n" is used.
			get => _friendlyName ?? _createNodeNameFunc();
			set
			{
				if (string.IsNullOrEmpty(value)) throw new ArgumentException(nameof(value));
				_friendlyName = value;
			}
		}

		/// <summary>
		/// Represent node completation.
		/// </summary>
		public Task Completed => _completedTcs.Task;

		/// <summary>
		/// Return node main task processing.
		/// </summary>
		public Task GetMainProcessingTask()
		{
			return DoGetNodeProcessingMainTask();
		}

		/// <inheritdoc />
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// INTERNAL ONLY.
		/// </summary>
		protected virtual string CreateNodeName()
		{
			return createNodeNameImpl();
		}

		/// <summary>
		/// INTERNAL ONLY.
		/// </summary>
		protected virtual Task DoGetNodeProcessingMainTask()
		{
			return _processingTask;
		}

		/// <summary>
		/// INTERNAL ONLY.
		/// </summary>
		protected virtual void DoStartProcessing()
		{
			// The loop waits on Started, so no item is taken before Start has finished starting
			// the next nodes and switched this node to Running.
			_processingTask = System.Threading.Tasks.TaskExtensions.Unwrap(TaskTools.Run<Task>(async () =>
			{
				var state = default(TState);
				var valueDataFlowContextPair = default(ValueDataFlowContextPair<TInput>);

				await Started.ConfigureAwait(false);

				try
				{
					try
					{
						// Cancellation comes only from stopNode; an OperationCanceledException
						// thrown by TakeAsync or by ProcessItem ends the current item and the loop
						// then re-checks the token.
						while (!NodeCancellationToken.IsCancellationRequested)
						{
							try
							{
								valueDataFlowContextPair = await ProducerConsumerCollection
									.TakeAsync(NodeCancellationToken)
									.ConfigureAwait(false);

								state = await transformInputToOutput(valueDataFlowContextPair, state)
									.ConfigureAwait(false);
							}
							catch (OperationCanceledException)
							{
								//in case that data processing was cancelled
								//clean remaining data and propagate transfrom state data to next node(s)
							}
						}

						//handle cancellation token 
						var allRemainingInputs = ProducerConsumerCollection.ToArray();
						await propagateRemainingDataToOutputNodes(allRemainingInputs, state)
							.ConfigureAwait(false);
					}
					catch (Exception ex)
					{
						// This transition succeeds only from Running; it lets canRunFinishLogic,
						// called by SetFaulted below, take the Faulted path regardless of start
						// counts.
						changeState(State.Running, State.Faulted);

						// Only the item that was being processed gets the exception stored; other
						// queued requests are just cancelled.
						if (valueDataFlowContextPair.IsValid)
						{
							var request = valueDataFlowContextPair.DataFlowContext.Request;
							request.StoreException(ex);
							request.CancelRequest();
						}

						tryCancelRemainingRequests();
						SetFaulted(ex);
					}
				}
				finally
				{
					try
					{
						// The state is disposed after the loop ends, on success and on fault, and
						// a failing Dispose must not replace the node's outcome.
						if (state is IDisposable)
							(state as IDisposable).Dispose();
					}
					catch
					{
					}
				}
			}));
		}

		private void stopNode([NotNull] Action<IDataFlowNode> childNodeAction,
			[NotNull] Action completeAction)
		{
			if(!canRunFinishLogic())
			{
				return;
			}

			cancelProcessing();

			// Cleanup waits for the processing task, so remaining items are drained before the
			// queue is disposed and the next nodes are stopped.
			GetMainProcessingTask().SafeContinueWith((_) =>
			{
				try
				{
					tryCancelRemainingRequests();

					ProducerConsumerCollection.Dispose();

					_nextNodesList.Run(node =>
					{
						try
						{
							childNodeAction(node);
						}
						catch (Exception)
						{
							//exceptions will be handeled by other nodes
						}
					});
				}
				catch (Exception)
				{
					// exceptions will be handeled by other nodes
				}
				finally
				{
					// Completed is set before completeAction so that anyone woken by the Completed
					// task sees the final state.
					changeState(State.CancellationRequested,State.Completed);

					completeAction();
				}
			});
		}

		private void tryCancelRemainingRequests()
		{
			try
			{
				var remaining = ProducerConsumerCollection.ToArray();
				remaining.Do(pair =>
				{
					var request = pair.DataFlowContext.Request;
					try
					{
						request.CancelRequest();
					}
					catch (Exception ex)
					{
						FuncUtils.WithExceptionGuard(() =>
						{
							request.StoreException(ex);
						});
					}
				});
			}
			catch (Exception)
			{
				//if somebody has made our job here, then do nothing
			}
		}

		/// <summary>
		/// Decides which stop call performs the shutdown. A faulted node always stops. Otherwise
		/// every Start call must be matched by one stop call, and only the call that brings the
		/// count to zero stops the node; with the Fast strategy the first stop call from Running
		/// stops it at once.
		/// </summary>
		private bool canRunFinishLogic()
		{
			if (changeState(State.Faulted,State.CancellationRequested))
				return true;

			int startCalls = decrementStartCalls();

			if (_completionStrategy == DataFlowNodeCompletionStrategy.Fast)
				if (changeState(State.Running,State.CancellationRequested))
					return true;

			// More stops than starts: the count is restored to its value before this call (for
			// example -1 back to 0) only if it is still 0, and the caller gets an exception.
			if(startCalls < 0)
			{
				Interlocked.CompareExchange(ref _startCallsCount, startCalls, 0);
				throw new InvalidOperationException("Could not stop node. Ensure that node was started. " + Name);
			}

			return startCalls == 0 && changeState(State.Running,State.CancellationRequested);
		}

		private string createNodeNameImpl()
		{

			var tInput = typeof (TInput).Name;
			var tOutput = typeof (TOutput).Name;
			var tState = typeof (TState).Name;
			var nodeFullName = getNodeFullName(GetType().Name, tInput, tOutput, tState);

			return $"Node:{nodeFullName} - Id: #{_currentNodeId}";
		}

		private static string getNodeFullName([NotNull]string nodeName, [NotNull]string tInput, [NotNull]string tOutput, [NotNull]string tState)
		{
			var seperator = ", ";
			var open = "<";
			var close = ">";
			return nodeName + open + tInput + seperator + tOutput + seperator + tState + close;
		}

		private int incrementStartCalls()
		{
			return Interlocked.Increment(ref _startCallsCount);
		}

		private int decrementStartCalls()
		{
			return Interlocked.Decrement(ref _startCallsCount);
		}

		private void cancelProcessing()
		{
			_cts.Cancel();
		}

		private bool isRunning()
		{
			return readCurrentState() == State.Running;
		}

		/// <summary>request start</summary>
		private bool isRunRequested()
		{
			return readCurrentState() == State.WaitingForStart;
		}

		private int readCurrentState()
		{
			// A compare-exchange with equal values reads the state atomically without changing it.
			return Interlocked.CompareExchange(ref _state,0,0);
		}

		private bool changeState(int oldState, int newState)
		{
			return Interlocked.CompareExchange(ref _state, newState, oldState) == oldState;
		}

		private async Task propagateRemainingDataToOutputNodes(
			[NotNull] System.Collections.Generic.IEnumerable<ValueDataFlowContextPair<TInput>> remainingItems,
			TState lastState)
		{
			var currentLastState = lastState;

			foreach (var remainingItem in remainingItems)
				try
				{
					 currentLastState = await transformInputToOutput(remainingItem, currentLastState).ConfigureAwait(false);
				}
				catch (Exception exception)
				{
					//notify request with exception
					remainingItem.DataFlowContext.Request.CompleteRequest(exception);
				}
		}

		private async Task<TState> transformInputToOutput(ValueDataFlowContextPair<TInput> contextValuePair,
			TState lastState)
		{
			TransformFuncResultPair<TState, TOutput> transformResult = default(TransformFuncResultPair<TState, TOutput>);
			Exception raisedException = null;
			var networkContext = contextValuePair.DataFlowContext;

			try
			{
				// A failing ProcessItem completes the request with the error and rethrows, which
				// makes the main loop fault the node; during the final drain the error is caught
				// per item instead.
				transformResult = await ProcessItem(contextValuePair, lastState).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				raisedException = ex;
				contextValuePair.DataFlowContext.Request.CompleteRequest(ex);
				throw;
			}
			finally
			{
				// History is written on success and on failure; with a failure the exception is
				// recorded, not the outputs.
				trySaveThisStepToHistory(transformResult, networkContext, raisedException);
			}

			var transformedData = transformResult.Outputs;
			await propagateTransformedData(transformedData, networkContext).ConfigureAwait(false);

			return transformResult.TransformState;
		}

		private void trySaveThisStepToHistory(
			TransformFuncResultPair<TState, TOutput> transformFuncResultPair,
			IDataFlowContext networkContext,
			Exception raisedException)
		{
			if(networkContext == null || !networkContext.DataFlowHistoryEnabled)
			{
				return;
			}

			if(raisedException != null)
			{
				networkContext.PushToHistory(this, raisedException);
			}
			else
			{
				networkContext.PushToHistory(this, transformFuncResultPair.Outputs);
			}
		}

		private async Task propagateTransformedData(
			[NotNull] System.Collections.Generic.IEnumerable<TOutput> transformedData,
			IDataFlowContext dataFlowContext)
		{
			// Every output goes to every next node that accepts it. Once a next node has completed
			// and refuses an item, the request is cancelled and the error fails this item.
			foreach (var transformedItem in transformedData)
				foreach (var node in _nextNodesList)
				{
					if (node.CanAcceptInput(transformedItem, dataFlowContext))
					{
						await node.AcceptInputAsync(transformedItem, dataFlowContext).ConfigureAwait(false);
					}
					else if (node.Completed.IsCompleted)
					{
						// cancel whole operation
						dataFlowContext.Request.CancelRequest();
						throw new DataFlowException($"Critical dataflow error - {Name}. Next node {node.Name} is completed.");
					}
				}
		}

		/// <summary>
		/// Input is refused while New. With the Fast strategy items are still accepted after
		/// stopping starts, so a draining upstream node can still forward to this one.
		/// </summary>
		private ValueDataFlowContextPair<TInput> createInputPair(TInput input, IDataFlowContext dataFlowContext)
		{
			int state = readCurrentState();

			if(state == State.New)
			{
				throw new InvalidOperationException("Could not add item. Node does not running.");
			}
			else if (state != State.Running && _completionStrategy != DataFlowNodeCompletionStrategy.Fast)
			{
				throw new InvalidOperationException("Could not add item. Node does not running.");
			}

			return ValueDataFlowContextPair.MakePair(input, dataFlowContext);
		}
	}
}
