/*
 * Wraps the TLS 1.3 record data flow as a byte-stream channel. Caller sends, receives, key changes
 * and data-available queries become self messages on one actor node, so the buffer queues, pending
 * requests and current key schedule are changed from message handlers run by that node rather than
 * on caller threads. Sends become SendDataRequests fed to the send node. Receives first drain
 * decrypted data buffered from earlier records; otherwise they feed a ReceiveDataRequest to the
 * receive node, and further receives wait in a queue until it returns. Results come back on the
 * same actor node and complete each request's task source. Start must precede message handling,
 * ShutdownAsync sends close_notify, and disposal drains and completes every node in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Rebex.AsyncHelpers;
using Rebex.Net.Channels;
using Rebex.Net.Channels.Internal;
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Net.Tls13.Compatibility.Services;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.RecordProtocol;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.DataFlow
{
	internal partial class TlsDataFlowChannel : ITlsDataFlowChannel, IChannel, ISendChannel, IChannelLifecycle, IDisposable, IDisposableAsync, IReceiveChannel, ITlsReceiveChannel, IDataAvailableProvider
	{
		/// <summary>
		/// Serializes all channel work: caller operations and data-flow results both arrive here as
		/// Tls13Result&lt;IChannelMessage&gt; and run one handler at a time through
		/// reactToNewChannelMessage.
		/// </summary>
		private readonly DataFlowActorNodeDecorator<Tls13Result<IChannelMessage>> _actorMessageNode;
		private readonly Func<Task> _dataFlowCompletedTaskFunc;
		/// <summary>
		/// Turned on at construction and turned off in DoDisposeAsync just before completion is
		/// propagated to the actor node, so the actor node is kept from completing earlier.
		/// </summary>
		private readonly OnOffSwitch _disableActorNodeCompletion;
		private readonly PseudoChannelLifecycle _channelLifecycle;
		private readonly ILog _log;
		private readonly IDataFlowInputNode<object> _loggerNode;
		private readonly Func<IDataRequest, IDataFlowContext> _networkContextFactory;
		private readonly Func<Tls13Error, IDataFlowContext, Task> _propagateErrorFunc;
		/// <summary>
		/// Decrypted application-data chunks not yet copied to a caller buffer, in arrival order.
		/// </summary>
		private readonly Queue<ArrayView<byte>> _receivedDataQueue;
		private readonly IDataFlowInputNode<Tls13Result<ReceiveDataRequest>> _receiveNode;
		/// <summary>
		/// Receive calls that arrived while a network receive was already outstanding, replayed in
		/// order by handleNextReceiveRequestAsync.
		/// </summary>
		private readonly Queue<DataRequestParams> _receiveRequestParametersQueue;
		/// <summary>
		/// Requests handed to the send or receive node and not yet answered; cancelPendingRequests
		/// uses it to cancel outstanding receives on shutdown.
		/// </summary>
		private readonly List<DataRequest> _requestsInProgress;
		private readonly IDataFlowInputNode<Tls13Result<SendDataRequest>> _sendNode;
		private readonly ChannelTimeoutInfo _timeouts;
		private readonly int _tlsConnectionId;
		/// <summary>
		/// True while a ReceiveDataRequest is with the receive node; it makes new receives queue
		/// instead of issuing a second request.
		/// </summary>
		private bool _isReceiveInProgress;
		/// <summary>
		/// Current traffic keys used for new requests; replaced only from actor handlers
		/// (ChangeSecrets and the key-switching SendAsync) and disposed at the end of
		/// DoDisposeAsync.
		/// </summary>
		private Optional<KeyScheduleResultBase> _keyScheduleResult;
		/// <summary>
		/// Unread tail of the chunk being consumed by FillBufferWithReceivedData;
		/// _lastUsedReceivedDataOriginal keeps the whole dequeued view so the full buffer, not a
		/// slice, is released.
		/// </summary>
		private ArrayView<byte> _lastUsedReceivedData;
		private ArrayView<byte> _lastUsedReceivedDataOriginal;
		private int _requestIdCounter;
		/// <summary>
		/// Task of the most recently scheduled send, awaited by ShutdownAsync so close_notify is
		/// not sent ahead of pending application data.
		/// </summary>
		private readonly AtomicReference<Task> _lastSendTask;
		private readonly string DISPOSE_MESSAGE = StringUtil.Format("TLS 1.3: Cannot access a disposed instance ({0}).", new object[] { typeof(TlsDataFlowChannel).FullName });

		public TlsDataFlowChannel(TlsDataFlowChannelData tlsDataFlowChannelData)
		{
			if (tlsDataFlowChannelData == null)
			{
				throw new ArgumentNullException("tlsDataFlowChannelData");
			}
			_tlsConnectionId = tlsDataFlowChannelData.TlsConnectionId;
			_channelLifecycle = new PseudoChannelLifecycle();
			_receiveNode = tlsDataFlowChannelData.ReceiveNode;
			_sendNode = tlsDataFlowChannelData.SendNode;
			_loggerNode = tlsDataFlowChannelData.LoggerNode;
			_log = tlsDataFlowChannelData.Log;
			_networkContextFactory = tlsDataFlowChannelData.NetworkContextFactory;
			// Wrapped in an exception guard, so a failing propagation does not escape from the
			// error paths that call it.
			_propagateErrorFunc = FuncUtils.ToTaskExceptionGuardFunc<Tls13Error, IDataFlowContext>(tlsDataFlowChannelData.PropagateErrorFunc);
			_timeouts = tlsDataFlowChannelData.Tl13ChannelSettings.Timeouts;
			_receivedDataQueue = new Queue<ArrayView<byte>>();
			_lastUsedReceivedData = _lastUsedReceivedDataOriginal = ArrayView<byte>.Empty;
			_dataFlowCompletedTaskFunc = tlsDataFlowChannelData.GetDataFlowCompletedTaskFunc;
			_disableActorNodeCompletion = new OnOffSwitch();
			_disableActorNodeCompletion.On();
			// The action node handles each message; AsActorNode adds a completion action that does
			// nothing and a fault handler that feeds an internal-error alert back into the same
			// node.
			_actorMessageNode = DataFlowNodeFactory.CreateActionNode<Tls13Result<IChannelMessage>>(
					new Func<Tls13Result<IChannelMessage>, IDataFlowContext, Task>(reactToNewChannelMessage),
					DataFlowNodeCompletionStrategy.Fast)
				.AsActorNode(
					new Func<Task>(() => TaskTools.CompletedTask),
					new Func<Exception, Task>(reactToFaultedChannelNotification),
					_disableActorNodeCompletion);
			_requestIdCounter = 0;
			_keyScheduleResult = Optional<KeyScheduleResultBase>.None;
			_receiveRequestParametersQueue = new Queue<DataRequestParams>();
			_requestsInProgress = new List<DataRequest>();
			_isReceiveInProgress = false;
			_lastSendTask = new AtomicReference<Task>(TaskTools.CompletedTask);
		}

		public int TlsConnectionId
		{
			get
			{
				ThrowIfDisposed();
				return _tlsConnectionId;
			}
		}

		public string Name
		{
			get
			{
				ThrowIfDisposed();
				return "TlsDataFlowChannel (1.3): ";
			}
		}

		/// <summary>
		/// Like the other accessors below, it throws once the channel is disposed instead of
		/// handing out a field.
		/// </summary>
		protected PseudoChannelLifecycle ChannelLifecycle
		{
			get
			{
				ThrowIfDisposed();
				return _channelLifecycle;
			}
		}

		protected IDataFlowInputNode<Tls13Result<IChannelMessage>> ActorMessageNode
		{
			get
			{
				ThrowIfDisposed();
				return _actorMessageNode;
			}
		}

		protected IDataFlowInputNode<object> LoggerNode
		{
			get
			{
				ThrowIfDisposed();
				return _loggerNode;
			}
		}

		protected Func<IDataRequest, IDataFlowContext> NetworkContextFactory
		{
			get
			{
				ThrowIfDisposed();
				return _networkContextFactory;
			}
		}

		protected Queue<ArrayView<byte>> ReceivedDataQueue
		{
			get
			{
				ThrowIfDisposed();
				return _receivedDataQueue;
			}
		}

		protected IDataFlowInputNode<Tls13Result<ReceiveDataRequest>> ReceiveNode
		{
			get
			{
				ThrowIfDisposed();
				return _receiveNode;
			}
		}

		protected IDataFlowInputNode<Tls13Result<SendDataRequest>> SendNode
		{
			get
			{
				ThrowIfDisposed();
				return _sendNode;
			}
		}

		protected Func<Task> DataFlowCompletedTaskFunc
		{
			get
			{
				ThrowIfDisposed();
				return _dataFlowCompletedTaskFunc;
			}
		}

		protected Optional<KeyScheduleResultBase> KeyScheduleResult
		{
			get
			{
				ThrowIfDisposed();
				return _keyScheduleResult;
			}
		}

		/// <summary>
		/// Entry point through which the data flow delivers send and receive results back to this
		/// channel.
		/// </summary>
		public IDataFlowInputNode<Tls13Result<IChannelMessage>> DataFlowNode
		{
			get
			{
				ThrowIfDisposed();
				return _actorMessageNode;
			}
		}

		/// <summary>
		/// Empty segments complete with 0 without touching the actor. The send task is recorded
		/// before scheduling so a concurrent ShutdownAsync waits for it. The key schedule is read
		/// inside the actor message, so a ChangeSecrets queued earlier applies to this data.
		/// </summary>
		public virtual Task<int> SendAsync(ArraySegment<byte> data)
		{
			ThrowIfDisposed();
			ThrowIfSendStopped();
			if (data.Count == 0)
			{
				return TaskTools.CompletedTaskIntZero;
			}
			PreventInliningTaskCompletionSource<int> sendTcs = new PreventInliningTaskCompletionSource<int>();
			_lastSendTask.SetValue(sendTcs.Task);
			return ScheduleSelfMessage(new Func<Task>(async () =>
			{
				try
				{
					ThrowIfDisposed();
					ThrowIfSendStopped();
					Optional<KeyScheduleResultBase> keySchedule = _keyScheduleResult;
					await InitiateSendAsync(new SendDataInfo(data, ContentType.ApplicationData), keySchedule, sendTcs, CancellationToken.None).ConfigureAwait(false);
				}
				catch (Exception ex)
				{
					sendTcs.TrySetException(ex);
					throw;
				}
			}), sendTcs, ScheduledOperationTaskType.FinalResultTask);
		}

		/// <summary>
		/// Only the first caller runs the close sequence; later callers just await the shared
		/// ShutdownTask. Errors are logged, and the finally block always completes ShutdownTask so
		/// waiters are released even when close_notify fails or times out.
		/// </summary>
		public virtual async Task ShutdownAsync()
		{
			ThrowIfDisposed();
			if (!_channelLifecycle.BeginShutdown())
			{
				await _channelLifecycle.ShutdownTask.ConfigureAwait(false);
				return;
			}
			try
			{
				try
				{
					_log.Write(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - awaiting last send task.");
					// The guard absorbs a failed earlier send, so a send error does not stop the
					// close_notify from being attempted.
					await FuncUtils.WithTaskExceptionGuard(new Func<Task>(() => _lastSendTask.Value)).ConfigureAwait(false);
					PreventInliningTaskCompletionSource<int> beginShutdownTcs = new PreventInliningTaskCompletionSource<int>();
					await ScheduleSelfMessage(new Func<Task>(() => SendCloseNotifyAlert(beginShutdownTcs)), beginShutdownTcs, ScheduledOperationTaskType.FinalResultTask).ConfigureAwait(false);
					// ShutdownTask is completed by the close_notify send result or its error
					// handling; CleanUpTimeout bounds the wait.
					await _channelLifecycle.ShutdownTask.WithTimeout(_timeouts.CleanUpTimeout).ConfigureAwait(false);
				}
				catch (Exception ex)
				{
					LogExtensions.WriteFormat(_log, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Exception while shutdown: {0}", new object[] { ex });
				}
			}
			finally
			{
				_channelLifecycle.CompleteShutdownTask();
			}
		}

		/// <summary>
		/// Zero-length buffers complete with 0 immediately; otherwise the receive goes through the
		/// actor with the configured ReceiveTimeout and no caller cancellation token.
		/// </summary>
		public virtual Task<int> ReceiveAsync(ArraySegment<byte> data)
		{
			ThrowIfDisposed();
			if (data.Count == 0)
			{
				return TaskTools.CompletedTaskIntZero;
			}
			return receiveCommon((ArrayView<byte>)data, ScheduledOperationTaskType.FinalResultTask, CancellationToken.None, _timeouts.ReceiveTimeout);
		}

		/// <summary>
		/// Blocks the calling thread until the asynchronous dispose has finished.
		/// </summary>
		public void Dispose()
		{
			DisposeAsync().Wait();
		}

		/// <summary>
		/// DoDisposeAsync yields the channel's DisposeTask; the first timeout bounds the dispose
		/// run itself, the second bounds waiting on the dispose task, which a repeated call gets
		/// from the first call.
		/// </summary>
		public async Task DisposeAsync()
		{
			Task disposeTask = await DoDisposeAsync().WithTimeout(_timeouts.CleanUpTimeout).ConfigureAwait(false);
			await disposeTask.WithTimeout(_timeouts.CleanUpTimeout).ConfigureAwait(false);
		}

		/// <summary>
		/// Result of a network receive. Application data is buffered and copied into the caller's
		/// buffer; other content types (such as handshake records) complete the request with a
		/// surrogate length, or, if the caller was asking for application data, restart the receive
		/// with the same task source so the caller keeps waiting.
		/// </summary>
		public virtual async Task HandleMessageAsync(IChannelDataReceivedMessage receivedMessage)
		{
			ThrowIfDisposed();
			ThrowIfNotStarted();
			if (receivedMessage == null)
			{
				throw new ArgumentNullException("receivedMessage");
			}
			if (receivedMessage.Request.RequestType == DataRequestType.Other)
			{
				// Requests of type Other carry no payload for this channel and always finish with
				// -1.
				receivedMessage.Request.CompleteRequest(-1);
				return;
			}
			ReceiveDataRequest request = receivedMessage.Request as ReceiveDataRequest;
			Exception error = null;
			try
			{
				_channelLifecycle.MinOneIoSocketOperationSuccessful = true;
				ArrayView<byte> data = receivedMessage.Data;
				int dataLength = 0;
				if (receivedMessage.ContentType == ContentType.ApplicationData)
				{
					if (data.IsEmpty)
					{
						_log.Write(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Received empty application data.");
					}
					EnqueueReceivedData(data);
					// A request with an empty user buffer is a probe: if data is now buffered, it
					// reports 1 instead of copying anything, and the data stays queued for a later
					// ReceiveAsync.
					dataLength = shouldStoreSurrogateDataLengthForEmptyReceiveRequest(request, dataLength) ? 1 : FillBufferWithReceivedData(receivedMessage.Request.UserBuffer);
					// Ownership of the system buffers passes to the received-data queue, which
					// releases them once consumed; the other branch releases them at once because
					// nothing was queued.
					request.DisownSystemBuffers();
				}
				else
				{
					dataLength = getSurrogateDataLengthForReceivedData(request);
					request.ReleaseSystemBuffers();
					if (isRequestForApplicationData(request))
					{
						// Returns without completing the request: the new receive uses the
						// caller's task source, so that caller sees only application data.
						await InitiateReceiveAsync(request.UserBuffer, _keyScheduleResult, request.TaskCompletionSource.UnsafeGetValue(), request.CancellationToken, request.Timeout).ConfigureAwait(false);
						return;
					}
				}
				request.CompleteRequest(dataLength);
				// The current network receive has finished, so the next queued receive, if any,
				// can start.
				await handleNextReceiveRequestAsync().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				error = ex;
			}
			if (error != null)
			{
				await onUnknownException(error, request.TaskCompletionSource).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// A finished send: releases the request's buffers and completes it with the byte count
		/// reported by the send node.
		/// </summary>
		public virtual async Task HandleMessageAsync(IChannelDataSendMessage sendMessage)
		{
			ThrowIfDisposed();
			ThrowIfNotStarted();
			if (sendMessage == null)
			{
				throw new ArgumentNullException("sendMessage");
			}
			SendDataRequest request = sendMessage.Request;
			Exception error = null;
			try
			{
				_channelLifecycle.MinOneIoSocketOperationSuccessful = true;
				request.ReleaseSystemBuffers();
				request.CompleteRequest(sendMessage.BytesSent);
			}
			catch (Exception ex)
			{
				error = ex;
			}
			if (error != null)
			{
				await onUnknownException(error, request.TaskCompletionSource).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Runs a scheduled self message. A failure invalidates the whole channel and then faults
		/// the message's own task source, so the scheduling caller observes the error.
		/// </summary>
		public virtual async Task HandleMessageAsync(IRunFuncMessage message)
		{
			ThrowIfDisposed();
			ThrowIfNotStarted();
			Exception error = null;
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}
			try
			{
				await message.Run().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				error = ex;
			}
			if (error != null)
			{
				await onUnknownException(error, (Optional<PreventInliningTaskCompletionSource<int>>)message.Tcs).ConfigureAwait(false);
				message.Tcs.TrySetException(error);
			}
		}

		/// <summary>
		/// Sends a record with an optional key schedule for this data and an optional one to
		/// install after it. With stopSend the shutdown task source doubles as the send's result,
		/// so shutdown completes when this record is sent; sending is stopped afterward even if the
		/// send failed.
		/// </summary>
		public virtual Task<int> SendAsync(SendDataInfo sendDataInfo, Optional<KeyScheduleResultBase> dataKeySchedule, Optional<KeyScheduleResultBase> newKeyScheduleAfterSend, bool stopSend)
		{
			ThrowIfDisposed();
			ThrowIfSendStopped();
			bool failed = false;
			try
			{
				if (sendDataInfo.RawData.IsEmpty)
				{
					if (stopSend)
					{
						// Nothing to send, so the requested stop is satisfied by completing the
						// shutdown task directly.
						_channelLifecycle.CompleteShutdownTask();
					}
					return TaskTools.CompletedTaskIntZero;
				}
				PreventInliningTaskCompletionSource<int> tcs = stopSend ? _channelLifecycle.ShutdownTcs : new PreventInliningTaskCompletionSource<int>();
				_lastSendTask.SetValue(tcs.Task);
				return ScheduleSelfMessage(new Func<Task>(async () =>
				{
					try
					{
						ThrowIfDisposed();
						ThrowIfSendStopped();
						Optional<KeyScheduleResultBase> keySchedule = dataKeySchedule.OrElse(_keyScheduleResult);
						await InitiateSendAsync(sendDataInfo, keySchedule, tcs, CancellationToken.None).ConfigureAwait(false);
						// Installed only after the record was handed to the send node, so this
						// record used the old keys and everything later uses the new ones.
						_keyScheduleResult = newKeyScheduleAfterSend.OrElse(_keyScheduleResult);
					}
					catch (Exception ex)
					{
						// The error goes only to the task source and is not rethrown, so a failed
						// send here does not invalidate the channel.
						tcs.TrySetException(ex);
					}
					finally
					{
						if (stopSend)
						{
							_channelLifecycle.StopSending();
						}
					}
				}), tcs, ScheduledOperationTaskType.FinalResultTask);
			}
			catch (Exception)
			{
				failed = true;
				throw;
			}
			finally
			{
				// Scheduling threw before the send started; completing the shutdown task keeps
				// callers waiting on it from hanging.
				if (failed & stopSend)
				{
					_channelLifecycle.CompleteShutdownTask();
				}
			}
		}

		public Task<int> SendAsync(SendDataInfo sendDataInfo, Optional<KeyScheduleResultBase> dataKeySchedule, Optional<KeyScheduleResultBase> newKeyScheduleAfterSend)
		{
			return SendAsync(sendDataInfo, dataKeySchedule, newKeyScheduleAfterSend, false);
		}

		/// <summary>
		/// Issues a receive with an empty buffer, which drives record processing (for example
		/// during the handshake) without asking for application data.
		/// </summary>
		public virtual Task<int> RequestReceiveAsync(ScheduledOperationTaskType scheduledOperationTaskType)
		{
			return RequestReceiveAsync(scheduledOperationTaskType, _timeouts.ReceiveTimeout);
		}

		public Task<int> RequestReceiveAsync(ScheduledOperationTaskType scheduledOperationTaskType, TimeSpan receiveTimeout)
		{
			ThrowIfDisposed();
			return receiveCommon(ArrayView<byte>.Empty, scheduledOperationTaskType, CancellationToken.None, receiveTimeout);
		}

		/// <summary>
		/// Creates the handshake request and its data-flow context, and registers the request as in
		/// progress through the actor before the context is returned, so cancelPendingRequests can
		/// cancel it.
		/// </summary>
		public virtual async Task<IDataFlowContext> CreateDataFlowContextForHandshakeAsync()
		{
			ThrowIfDisposed();
			ThrowIfNotStarted();
			HandshakeStartDataRequest handshakeStartDataRequest = CreateHandshakeRequest();
			IDataFlowContext context = _networkContextFactory(handshakeStartDataRequest);
			await ScheduleSelfMessage(new Func<Task>(async () =>
			{
				try
				{
					await HandleAddRequestInProgress(handshakeStartDataRequest).ConfigureAwait(false);
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex);
					throw;
				}
			}), ScheduledOperationTaskType.FinalResultTask).ConfigureAwait(false);
			return context;
		}

		/// <summary>
		/// The assignment runs as an actor message queued with the sends and receives;
		/// QueueOperationTask returns once it is queued, not when it has run.
		/// </summary>
		public virtual Task ChangeSecrets(Optional<KeyScheduleResultBase> newSecrets)
		{
			return ScheduleSelfMessage(new Func<Task>(() =>
			{
				_keyScheduleResult = newSecrets;
				return TaskTools.CompletedTask;
			}), ScheduledOperationTaskType.QueueOperationTask);
		}

		/// <summary>
		/// Counts buffered plaintext on the actor: the sum of all queued chunks plus the unread
		/// tail of the current chunk, e.g. queued chunks of 5 and 3 bytes with 2 bytes left in the
		/// current one give 10.
		/// </summary>
		Task<int> IDataAvailableProvider.GetDataAvailableCount()
		{
			ThrowIfDisposed();
			PreventInliningTaskCompletionSource<int> dataAvailableTcs = new PreventInliningTaskCompletionSource<int>();
			return ScheduleSelfMessage(new Func<Task>(() =>
			{
				ThrowIfDisposed();
				if (hasReceivedData())
				{
					int count = _receivedDataQueue.Sum(view => view.Count) + _lastUsedReceivedData.Count;
					dataAvailableTcs.SetResult(count);
				}
				else
				{
					dataAvailableTcs.SetResult(0);
				}
				return TaskTools.CompletedTask;
			}), dataAvailableTcs, ScheduledOperationTaskType.FinalResultTask);
		}

		/// <summary>
		/// Starts the receive, send and logger nodes; throws if the lifecycle refuses to begin a
		/// start. The actor node is not started here.
		/// </summary>
		public virtual void Start()
		{
			ThrowIfDisposed();
			if (!_channelLifecycle.BeginStartDataFlow())
			{
				throw new InvalidOperationException("Could not start node. ");
			}
			_receiveNode.Start();
			_sendNode.Start();
			_loggerNode.Start();
			_channelLifecycle.EndStartDataFlow();
		}

		public override string ToString()
		{
			ThrowIfDisposed();
			return string.Format("Name: {0} - ReceiveNode name: {1} - SendNode name: {2} - ConnectionId: {3} - RequestId {4}", new object[]
			{
				Name,
				Tls13ObjectExtensions.NullAwareToString(_receiveNode),
				Tls13ObjectExtensions.NullAwareToString(_sendNode),
				_tlsConnectionId,
				_requestIdCounter
			});
		}

		/// <summary>
		/// Sends close_notify unless sending is already stopped or close_notify was switched off
		/// (after a downgrade-required error); in that case both task sources finish with -1. The
		/// alert travels as an error result attached to a send request, which HandleDataFlowError
		/// recognizes as this channel's own alert.
		/// </summary>
		protected async Task SendCloseNotifyAlert(PreventInliningTaskCompletionSource<int> beginShutdownTcs)
		{
			PreventInliningTaskCompletionSource<int> shutdownTcs = _channelLifecycle.ShutdownTcs;
			try
			{
				if (!_channelLifecycle.SendAllowed || !_channelLifecycle.SendCloseNotifySwitch.IsOn)
				{
					beginShutdownTcs.TrySetResult(-1);
					shutdownTcs.TrySetResult(-1);
					return;
				}
				Tls13Result<SendDataRequest> shutdownError = CreateShutDownError();
				SendDataRequest request = CreateSendDataRequest(createCloseNotifySendInfo(shutdownError.Error.Alert), Optional<KeyScheduleResultBase>.None, beginShutdownTcs, CancellationToken.None);
				await SendRequestAsync(shutdownError, request).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				beginShutdownTcs.TrySetException(ex);
				shutdownTcs.TrySetException(ex);
			}
		}

		protected Tls13Result<SendDataRequest> CreateShutDownError()
		{
			return Tls13ResultExtensions.ToTls13Result<SendDataRequest>(new Tls13Error(createCloseNotifyAlert()));
		}

		/// <summary>
		/// Only the first Complete or SetFaulted call does anything; each node is completed under
		/// its own exception guard so one failing node does not prevent completing the others.
		/// </summary>
		protected virtual void Complete()
		{
			ThrowIfDisposed();
			ThrowIfNotStarted();
			if (!_channelLifecycle.CompleteOrFaultDataFlow())
			{
				return;
			}
			setNodeCompleted(_sendNode);
			setNodeCompleted(_receiveNode);
			setNodeCompleted(_loggerNode);
		}

		protected virtual void SetFaulted(Exception exception)
		{
			ThrowIfDisposed();
			ThrowIfNotStarted();
			if (!_channelLifecycle.CompleteOrFaultDataFlow())
			{
				return;
			}
			setNodeFaulted(_receiveNode, exception);
			setNodeFaulted(_sendNode, exception);
			setNodeFaulted(_loggerNode, exception);
		}

		/// <summary>
		/// Both bookkeeping methods mutate a plain List and are meant to run on the actor; they
		/// return completed tasks.
		/// </summary>
		protected virtual Task HandleAddRequestInProgress(DataRequest dataRequest)
		{
			_requestsInProgress.Add(dataRequest);
			return TaskTools.CompletedTask;
		}

		protected virtual Task HandleRemoveRequestInProgress(DataRequest dataRequest)
		{
			_requestsInProgress.Remove(dataRequest);
			return TaskTools.CompletedTask;
		}

		protected virtual HandshakeStartDataRequest CreateHandshakeRequest()
		{
			CancellationTokenSource cts = new CancellationTokenSource();
			return new HandshakeStartDataRequest(default(ArrayView<byte>), _tlsConnectionId, GetNextRequestId(), cts);
		}

		protected virtual void EnqueueReceivedData(ArrayView<byte> responseData)
		{
			_receivedDataQueue.Enqueue(responseData);
		}

		/// <summary>
		/// Satisfies the receive from buffered data when possible and completes at once with the
		/// copied count. Otherwise a new ReceiveDataRequest goes to the receive node and
		/// _isReceiveInProgress is set; its result later arrives as a channel message.
		/// </summary>
		protected virtual async Task InitiateReceiveAsync(ArrayView<byte> data, Optional<KeyScheduleResultBase> dataKeySchedule, PreventInliningTaskCompletionSource<int> tcs, CancellationToken cancellationToken, TimeSpan receiveTimeout)
		{
			ThrowIfDisposed();
			ThrowIfReceiveStopped();
			int receivedCount = FillBufferWithReceivedData(data);
			if (receivedCount != 0)
			{
				tcs.TrySetResult(receivedCount);
				return;
			}
			// A probe with receiving stopped has nothing left to wait for, so it throws; a request
			// with a buffer goes on to the receive node.
			if (data.IsEmpty && !ChannelLifecycle.ReceiveAllowed)
			{
				_channelLifecycle.ThrowIfReceiveStopped(new Func<Exception, Exception>(Tls13Exception.CreateGeneralTls13Exception));
			}
			ReceiveDataRequest request = CreateReceiveDataRequest(data, dataKeySchedule, tcs, cancellationToken, receiveTimeout);
			Tls13Result<ReceiveDataRequest> resultRequest = Tls13ResultExtensions.ToTls13Result<ReceiveDataRequest>(request);
			IDataFlowContext context = _networkContextFactory(request);
			if (!_receiveNode.CanAcceptInput(resultRequest, context))
			{
				throw Tls13Exception.CreateGeneralTls13Exception(new InvalidOperationException("ReceiveAsync - could not accept input."));
			}
			// The request is logged and recorded as in progress before it is handed to the receive
			// node, so it is already tracked when its result arrives.
			await writeToLog(resultRequest, context).ConfigureAwait(false);
			await HandleAddRequestInProgress(request).ConfigureAwait(false);
			await _receiveNode.AcceptInputAsync(resultRequest, context).ConfigureAwait(false);
			_isReceiveInProgress = true;
		}

		/// <summary>
		/// Returns the dispose task instead of awaiting it so repeated calls can wait on the first.
		/// The order matters: shut down and send close_notify, stop communication, cancel pending
		/// requests through the actor, complete or fault the data-flow nodes, wait for the data
		/// flow, let the actor node complete and drain, then release buffers and the key schedule
		/// once no handler can touch them.
		/// </summary>
		protected async Task<Task> DoDisposeAsync()
		{
			try
			{
				try
				{
					if (!_channelLifecycle.IsFirstDisposeCall())
					{
						return _channelLifecycle.DisposeTask;
					}
					if (!_channelLifecycle.WasStartCalled)
					{
						_log.Write(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Start was not called.");
						// Complete and SetFaulted require a started channel, so an unstarted
						// channel is started here just to be torn down.
						Start();
					}
					_log.Write(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Shutting down.");
					await FuncUtils.WithTaskExceptionGuard(new Func<Task>(ShutdownAsync)).ConfigureAwait(false);
					_log.Write(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Stopping communication.");
					_channelLifecycle.StopCommunication();
					_log.Write(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Scheduling cancel.");
					await FuncUtils.WithTaskExceptionGuard(new Func<Task>(scheduleCancelPendingTasks)).ConfigureAwait(false);
					_log.Write(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Completing DataFlow.");
					// If the channel was invalidated earlier, the recorded exception faults the
					// nodes; otherwise they complete normally.
					_channelLifecycle.ChannelException.Match(
						new Action<Exception>(exception => FuncUtils.WithExceptionGuard(new Action(() => SetFaulted(exception)))),
						new Action(() => FuncUtils.WithExceptionGuard(new Action(Complete))));
					_log.Write(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Awaiting DataFlow main task.");
					await FuncUtils.WithTaskExceptionGuard(_dataFlowCompletedTaskFunc).ConfigureAwait(false);
					_log.Write(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Completing actor node.");
					_disableActorNodeCompletion.Off();
					await FuncUtils.WithTaskExceptionGuard(new Func<Task>(_actorMessageNode.PropagateCompleteAction)).ConfigureAwait(false);
					_log.Write(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Awaiting actor node.");
					await FuncUtils.WithTaskExceptionGuard(new Func<Task>(() => _actorMessageNode.Completed)).ConfigureAwait(false);
					_log.Write(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Releasing buffers.");
					releaseReceiveBuffers();
					_log.Write(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Destroying schedule.");
					_keyScheduleResult.Match(
						new Action<KeyScheduleResultBase>(schedule =>
						{
							// The key schedule must be enabled for disposal before Dispose is
							// called.
							schedule.EnableDispose();
							schedule.Dispose();
						}),
						new Action(() => { }));
				}
				catch (Exception ex)
				{
					LogExtensions.WriteFormat(_log, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Exception while disposing: {0}", new object[] { ex });
					try
					{
						SetFaulted(ex);
					}
					catch (Exception faultException)
					{
						LogExtensions.WriteFormat(_log, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Exception while setting faulted: {0}", new object[] { faultException });
					}
				}
			}
			finally
			{
				// Always completes the dispose task, even after an error, so callers of
				// DisposeAsync are not left waiting.
				if (!_channelLifecycle.DisposeTask.IsCompleted)
				{
					_channelLifecycle.CompleteDisposeTask();
				}
			}
			return _channelLifecycle.DisposeTask;
		}

		protected void ThrowIfDisposed()
		{
			_channelLifecycle.ThrowIfDisposed<TlsDataFlowChannel>(DISPOSE_MESSAGE);
		}

		protected void ThrowIfNotStarted()
		{
			_channelLifecycle.ThrowIfNotStartCalled(new Func<Exception, Exception>(Tls13Exception.CreateGeneralTls13Exception));
		}

		protected void ThrowIfSendStopped()
		{
			_channelLifecycle.ThrowIfSendStopped(new Func<Exception, Exception>(Tls13Exception.CreateGeneralTls13Exception));
		}

		/// <summary>
		/// Receiving is still allowed while buffered plaintext remains, so data read before a
		/// close_notify can still be consumed.
		/// </summary>
		protected void ThrowIfReceiveStopped()
		{
			if (hasReceivedData())
			{
				return;
			}
			_channelLifecycle.ThrowIfReceiveStopped(new Func<Exception, Exception>(Tls13Exception.CreateGeneralTls13Exception));
		}

		/// <summary>
		/// Maps a data-flow error to a request outcome: this channel's own close_notify stops
		/// sending and completes with -1; a downgrade-required error disables the outgoing
		/// close_notify; a closed receive channel completes with 0; a peer close_notify on a
		/// receive stops receiving, replies with close_notify once, and completes with 0; a user
		/// cancel on a receive moves on to the next queued receive; any other error invalidates the
		/// channel.
		/// </summary>
		protected virtual async Task HandleDataFlowError(Tls13Error error, DataRequest dataRequest)
		{
			Exception unknownException = null;
			try
			{
				LogExtensions.WriteFormat(_log, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - An exception occurred: {0}", new object[] { error });
				Exception preparedException = error.PrepareExceptionForDataRequest(dataRequest);
				bool isCloseNotifyAlert = error.IsCloseNotifyAlert();
				if (isOurCloseNotifyAlert(dataRequest, isCloseNotifyAlert))
				{
					_channelLifecycle.StopSending();
					dataRequest.CompleteRequest(-1);
					return;
				}
				if (error.IsDowngradeRequiredError())
				{
					_channelLifecycle.SendCloseNotifySwitch.Off();
				}
				if (error.IsReceiveChannelClosedError())
				{
					dataRequest.CompleteRequest(0);
					return;
				}
				if (error.HasUserOperationCanceledException(dataRequest) | isCloseNotifyAlert)
				{
					if (dataRequest.RequestType == DataRequestType.Receive)
					{
						if (isCloseNotifyAlert)
						{
							_channelLifecycle.StopReceiving();
							PreventInliningTaskCompletionSource<int> closeNotifyInnerTcs = new PreventInliningTaskCompletionSource<int>();
							if (_channelLifecycle.BeginShutdown())
							{
								// BeginShutdown succeeds only for the first shutdown, so the reply
								// close_notify is sent at most once; QueueOperationTask avoids
								// waiting here for the alert to finish.
								await ScheduleSelfMessage(new Func<Task>(() => SendCloseNotifyAlert(closeNotifyInnerTcs)), closeNotifyInnerTcs, ScheduledOperationTaskType.QueueOperationTask).ConfigureAwait(false);
							}
							dataRequest.CompleteRequest(0);
						}
						else
						{
							await handleNextReceiveRequestAsync().ConfigureAwait(false);
						}
					}
				}
				else
				{
					await onUnknownException(preparedException, dataRequest.TaskCompletionSource).ConfigureAwait(false);
				}
				// Reached for the cancel and peer close_notify cases as well as unknown errors; a
				// receive completed with 0 above has already finished.
				dataRequest.CompleteRequest(preparedException);
			}
			catch (Exception ex)
			{
				unknownException = ex;
			}
			if (unknownException != null)
			{
				await onUnknownException(unknownException, dataRequest.TaskCompletionSource).ConfigureAwait(false);
				dataRequest.CompleteRequest(unknownException);
			}
		}

		/// <summary>
		/// If the actor node cannot accept input (completed or faulted), the failure is propagated
		/// as a TLS error and thrown. Otherwise the message is queued; FinalResultTask waits for
		/// the given task source, QueueOperationTask returns 0 as soon as the message is queued.
		/// </summary>
		protected virtual async Task<int> ScheduleSelfMessage(RunFuncMessage selfMessage, PreventInliningTaskCompletionSource<int> tcs, ScheduledOperationTaskType scheduledReturnTaskType)
		{
			if (!_actorMessageNode.CanAcceptInput((Tls13Result<IChannelMessage>)selfMessage, new EmptyDataFlowContext()))
			{
				Exception innerException = _actorMessageNode.Completed.IsFaulted
					? (Exception)_actorMessageNode.Completed.Exception
					: new InvalidOperationException();
				Tls13Exception exception = Tls13Exception.CreateGeneralTls13Exception(innerException);
				await _propagateErrorFunc((Tls13Error)(Exception)exception, EmptyDataFlowContext.Instance).ConfigureAwait(false);
				throw exception;
			}
			_actorMessageNode.AcceptInput((Tls13Result<IChannelMessage>)selfMessage, new EmptyDataFlowContext());
			Task<int> resultTask = scheduledReturnTaskType == ScheduledOperationTaskType.FinalResultTask
				? tcs.Task
				: TaskTools.CompletedTaskIntZero;
			return await resultTask.ConfigureAwait(false);
		}

		protected virtual Task<int> ScheduleSelfMessage(Func<Task> selfMessage, PreventInliningTaskCompletionSource<int> tcs, ScheduledOperationTaskType scheduledReturnTaskType)
		{
			return ScheduleSelfMessage(new RunFuncMessage(selfMessage), tcs, scheduledReturnTaskType);
		}

		/// <summary>
		/// Uses the message's own task source as the result, for operations that do not complete a
		/// caller-supplied one.
		/// </summary>
		protected virtual Task<int> ScheduleSelfMessage(Func<Task> selfMessage, ScheduledOperationTaskType scheduledReturnTaskType)
		{
			RunFuncMessage message = new RunFuncMessage(selfMessage);
			return ScheduleSelfMessage(message, message.Tcs, scheduledReturnTaskType);
		}

		/// <summary>
		/// Rejects empty data; callers filter zero-length sends before reaching here.
		/// </summary>
		protected virtual async Task InitiateSendAsync(SendDataInfo sendDataInfo, Optional<KeyScheduleResultBase> dataKeySchedule, PreventInliningTaskCompletionSource<int> tcs, CancellationToken cancellationToken)
		{
			ThrowIfDisposed();
			ThrowIfSendStopped();
			if (sendDataInfo == null)
			{
				throw new ArgumentNullException("sendDataInfo");
			}
			if (sendDataInfo.RawData.IsEmpty)
			{
				throw new ArgumentException("data");
			}
			SendDataRequest request = CreateSendDataRequest(sendDataInfo, dataKeySchedule, tcs, cancellationToken);
			Tls13Result<SendDataRequest> resultRequest = Tls13ResultExtensions.ToTls13Result<SendDataRequest>(request);
			await SendRequestAsync(resultRequest, request).ConfigureAwait(false);
		}

		/// <summary>
		/// Logs and registers the request before handing it to the send node, mirroring the receive
		/// path.
		/// </summary>
		protected async Task SendRequestAsync(Tls13Result<SendDataRequest> resultRequest, SendDataRequest request)
		{
			IDataFlowContext context = _networkContextFactory(request);
			if (!_sendNode.CanAcceptInput(resultRequest, context))
			{
				throw Tls13Exception.CreateGeneralTls13Exception(new InvalidOperationException("SendAsync - could not accept input."));
			}
			await writeToLog(resultRequest, context).ConfigureAwait(false);
			await HandleAddRequestInProgress(request).ConfigureAwait(false);
			await _sendNode.AcceptInputAsync(resultRequest, context).ConfigureAwait(false);
		}

		/// <summary>
		/// Each request gets a fresh id and its own data-flow token source, linked with the
		/// caller's token, so the channel can cancel a single request.
		/// </summary>
		protected virtual SendDataRequest CreateSendDataRequest(SendDataInfo sendDataInfo, Optional<KeyScheduleResultBase> dataKeySchedule, PreventInliningTaskCompletionSource<int> tcs, CancellationToken cancellationToken)
		{
			int requestId = GetNextRequestId();
			DataFlowCtsCombinedCancellationTokenPair tokens = CreateLinkedCancelTokens(cancellationToken);
			return new SendDataRequest(sendDataInfo, _tlsConnectionId, requestId, dataKeySchedule, tcs, tokens.CombinedCts.Token, tokens.DataFlowCts, _timeouts.SendTimeoutInMs);
		}

		/// <summary>
		/// Lets the message act on this channel; a failure invalidates the channel and is rethrown
		/// as a TLS exception.
		/// </summary>
		protected virtual async Task HandleDataFlowResponse(IChannelMessage message)
		{
			Exception error = null;
			try
			{
				await message.ProcessMessage(this).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				error = ex;
			}
			if (error != null)
			{
				await onUnknownException(error, Optional<PreventInliningTaskCompletionSource<int>>.None).ConfigureAwait(false);
				throw Tls13Exception.CreateGeneralTls13Exception(error);
			}
		}

		/// <summary>
		/// Copies buffered chunks into the buffer until it is full or data runs out. Example:
		/// queued chunks of 5 and 3 bytes, buffer of 6: all 5 are copied and that chunk released,
		/// then 1 byte of the next, leaving 2 bytes in _lastUsedReceivedData for the next call;
		/// returns 6. An empty buffer copies nothing and returns 0.
		/// </summary>
		protected virtual int FillBufferWithReceivedData(ArrayView<byte> requestOutputBuffer)
		{
			int totalCopied = 0;
			ArrayView<byte> remaining = requestOutputBuffer;
			while (!remaining.IsEmpty && hasReceivedData())
			{
				if (_lastUsedReceivedData.IsEmpty)
				{
					_lastUsedReceivedData = _lastUsedReceivedDataOriginal = _receivedDataQueue.Dequeue();
				}
				int count = Math.Min(remaining.Count, _lastUsedReceivedData.Count);
				_lastUsedReceivedData.Slice(0, count).CopyTo(remaining);
				totalCopied += count;
				remaining = remaining.Slice(count);
				_lastUsedReceivedData = _lastUsedReceivedData.Slice(count);
				if (_lastUsedReceivedData.IsEmpty)
				{
					ArrayViewExtensions.Release(_lastUsedReceivedDataOriginal);
					_lastUsedReceivedDataOriginal = ArrayView<byte>.Empty;
				}
			}
			return totalCopied;
		}

		/// <summary>
		/// Atomic increment, so the first id is 1.
		/// </summary>
		protected virtual int GetNextRequestId()
		{
			return Interlocked.Increment(ref _requestIdCounter);
		}

		protected virtual ReceiveDataRequest CreateReceiveDataRequest(ArrayView<byte> data, Optional<KeyScheduleResultBase> dataKeySchedule, PreventInliningTaskCompletionSource<int> tcs, CancellationToken cancellationToken, TimeSpan receiveTimeout)
		{
			int requestId = GetNextRequestId();
			DataFlowCtsCombinedCancellationTokenPair tokens = CreateLinkedCancelTokens(cancellationToken);
			// The receive timeout is converted to whole milliseconds for the request.
			return new ReceiveDataRequest(data, _tlsConnectionId, requestId, dataKeySchedule, tcs, tokens.CombinedCts.Token, tokens.DataFlowCts, (int)receiveTimeout.TotalMilliseconds);
		}

		/// <summary>
		/// True for a probe request with nothing copied while buffered data exists.
		/// </summary>
		private bool shouldStoreSurrogateDataLengthForEmptyReceiveRequest(ReceiveDataRequest originalRequest, int dataLength)
		{
			return originalRequest.HasEmptyUserDataBuffer && dataLength == 0 && hasReceivedData();
		}

		/// <summary>
		/// A non-application-data result reports 1 if the request received data, otherwise -1.
		/// </summary>
		private static int getSurrogateDataLengthForReceivedData(ReceiveDataRequest originalRequest)
		{
			if (!originalRequest.WasDataReceived)
			{
				return -1;
			}
			return 1;
		}

		/// <summary>
		/// Turns a fault of the actor node into an internal-error alert fed back into the same
		/// node.
		/// </summary>
		private async Task reactToFaultedChannelNotification(Exception exception)
		{
			await _actorMessageNode.AcceptInputAsync((Tls13Result<IChannelMessage>)Tls13Error.CreateInternalServerErrorAlert((Optional<Exception>)exception), EmptyDataFlowContext.Instance).ConfigureAwait(false);
		}

		/// <summary>
		/// Handles each actor message. Messages for a request that has already completed are
		/// dropped. Otherwise the request leaves the in-progress list and the result is routed to
		/// error or response handling; any exception invalidates the channel and fails the request.
		/// The request's data-flow token source is always disposed at the end.
		/// </summary>
		private async Task reactToNewChannelMessage(Tls13Result<IChannelMessage> resultMessage, IDataFlowContext context)
		{
			DataRequest dataRequest = context.Request as DataRequest;
			Exception error = null;
			try
			{
				if (dataRequest.Task.IsCompleted)
				{
					return;
				}
				await HandleRemoveRequestInProgress(dataRequest).ConfigureAwait(false);
				await resultMessage.Match<Task>(
					new Func<Tls13Error, Task>(tlsError => HandleDataFlowError(tlsError, dataRequest)),
					new Func<IChannelMessage, Task>(HandleDataFlowResponse)).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				error = ex;
			}
			try
			{
				if (error != null)
				{
					await onUnknownException(error, dataRequest.TaskCompletionSource).ConfigureAwait(false);
					dataRequest.CompleteRequest(error);
				}
			}
			finally
			{
				dataRequest.DataFlowCts.Dispose();
			}
		}

		private static bool isOurCloseNotifyAlert(IDataRequest dataRequest, bool isCloseNotifyAlert)
		{
			return isCloseNotifyAlert && dataRequest.RequestType == DataRequestType.Send;
		}

		/// <summary>
		/// Logging failures are swallowed so a logger fault never fails a send or receive.
		/// </summary>
		private async Task writeToLog(object toLogData, IDataFlowContext networkContext)
		{
			try
			{
				await _loggerNode.AcceptInputAsync(toLogData, networkContext).ConfigureAwait(false);
			}
			catch (Exception)
			{
			}
		}

		private static DataFlowCtsCombinedCancellationTokenPair CreateLinkedCancelTokens(CancellationToken cancellationToken)
		{
			CancellationTokenSource dataFlowCts = new CancellationTokenSource();
			CancellationTokenSource combinedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, dataFlowCts.Token);
			return new DataFlowCtsCombinedCancellationTokenPair(dataFlowCts, combinedCts);
		}

		/// <summary>
		/// Runs the cancellation on the actor because the queues it clears are only changed there.
		/// </summary>
		private async Task scheduleCancelPendingTasks()
		{
			await ScheduleSelfMessage(new Func<Task>(() =>
			{
				cancelPendingRequests();
				return TaskTools.CompletedTask;
			}), ScheduledOperationTaskType.FinalResultTask).ConfigureAwait(false);
		}

		/// <summary>
		/// Stops all I/O, cancels pending work, records the exception so disposal faults the nodes,
		/// completes the shutdown task, then propagates the error to the data flow.
		/// </summary>
		private async Task makeChannelInvalid(Exception ex)
		{
			try
			{
				try
				{
					_channelLifecycle.StopCommunication();
					cancelPendingRequests();
				}
				catch (Exception invalidateException)
				{
					LogExtensions.WriteFormat(_log, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Exception while invalidating channel: {0}", new object[] { invalidateException });
				}
			}
			finally
			{
				_channelLifecycle.ChannelException = (Optional<Exception>)ex;
				_channelLifecycle.CompleteShutdownTask();
			}
			await _propagateErrorFunc((Tls13Error)ex, EmptyDataFlowContext.Instance).ConfigureAwait(false);
		}

		private static void setNodeFaulted(IDataFlowNode node, Exception ex)
		{
			FuncUtils.WithExceptionGuard(new Action(() => node.SetFaulted(ex)));
		}

		private static void setNodeCompleted(IDataFlowNode node)
		{
			FuncUtils.WithExceptionGuard(new Action(node.Complete));
		}

		/// <summary>
		/// Every unexpected failure goes through here: the error is logged, the channel
		/// invalidated, and, when a task source is given, it is faulted with the error wrapped as a
		/// TLS exception.
		/// </summary>
		private async Task onUnknownException(Exception ex, Optional<PreventInliningTaskCompletionSource<int>> tcs)
		{
			LogExtensions.WriteFormat(_log, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - An exception occurred: {0}", new object[] { ex });
			Tls13Exception exception = Tls13Exception.WrapAsTls13Exception(ex);
			await makeChannelInvalid(ex).ConfigureAwait(false);
			tcs.Match(
				new Action<PreventInliningTaskCompletionSource<int>>(validTcs => validTcs.TrySetException(exception)),
				new Action(() => { }));
		}

		/// <summary>
		/// Queued receives are cancelled directly; in-progress requests other than sends are
		/// cancelled through their data-flow token sources. Sends are not cancelled here.
		/// </summary>
		private void cancelPendingRequests()
		{
			_receiveRequestParametersQueue.Run(new Action<DataRequestParams>(pair => pair.Tcs.TrySetCanceled()));
			_requestsInProgress
				.Where(request => request.RequestType != DataRequestType.Send)
				.Run(new Action<DataRequest>(request => request.DataFlowCts.Cancel()));
			_receiveRequestParametersQueue.Clear();
			_requestsInProgress.Clear();
		}

		/// <summary>
		/// Starts queued receives in order until one has to wait on the network
		/// (_isReceiveInProgress set again) or the queue is empty. Receives satisfied from buffered
		/// data complete immediately and the loop continues; e.g. with 10 bytes buffered and queued
		/// buffers of 4 and 8, both finish, with 4 and 6 bytes. Already completed task sources are
		/// skipped.
		/// </summary>
		private async Task handleNextReceiveRequestAsync()
		{
			PreventInliningTaskCompletionSource<int> currentTcs = null;
			Exception error = null;
			try
			{
				_isReceiveInProgress = false;
				while (!_isReceiveInProgress && _receiveRequestParametersQueue.Count != 0)
				{
					DataRequestParams requestParams = _receiveRequestParametersQueue.Dequeue();
					currentTcs = requestParams.Tcs;
					if (currentTcs.Task.IsCompleted)
					{
						continue;
					}
					await InitiateReceiveAsync(requestParams.UserBuffer, _keyScheduleResult, requestParams.Tcs, requestParams.CancellationToken, requestParams.ReceiveTimeout).ConfigureAwait(false);
				}
			}
			catch (Exception ex)
			{
				error = ex;
			}
			if (error != null)
			{
				await onUnknownException(error, (Optional<PreventInliningTaskCompletionSource<int>>)currentTcs).ConfigureAwait(false);
			}
		}

		private static bool isRequestForApplicationData(IDataRequest originalRequest)
		{
			return !originalRequest.HasEmptyUserDataBuffer;
		}

		/// <summary>
		/// Runs on the actor. While a network receive is outstanding, the call is queued with its
		/// buffer, timeout and token; otherwise it starts at once. An error faults the caller's
		/// task and is rethrown to the actor's error handling.
		/// </summary>
		private Task<int> receiveCommon(ArrayView<byte> buffer, ScheduledOperationTaskType operationTaskType, CancellationToken cancellationToken, TimeSpan receiveTimeout)
		{
			PreventInliningTaskCompletionSource<int> receiveTcs = new PreventInliningTaskCompletionSource<int>();
			return ScheduleSelfMessage(new Func<Task>(() =>
			{
				try
				{
					ThrowIfDisposed();
					ThrowIfReceiveStopped();
					if (_isReceiveInProgress)
					{
						DataRequestParams requestParams = new DataRequestParams(buffer, receiveTcs, cancellationToken, receiveTimeout);
						_receiveRequestParametersQueue.Enqueue(requestParams);
						return TaskTools.CompletedTask;
					}
					Optional<KeyScheduleResultBase> keySchedule = _keyScheduleResult;
					return InitiateReceiveAsync(buffer, keySchedule, receiveTcs, cancellationToken, receiveTimeout);
				}
				catch (Exception ex)
				{
					receiveTcs.TrySetException(ex);
					throw;
				}
			}), receiveTcs, operationTaskType);
		}

		private bool hasReceivedData()
		{
			return !_lastUsedReceivedData.IsEmpty || _receivedDataQueue.Count > 0;
		}

		/// <summary>
		/// Releases the partly consumed chunk's original buffer and every chunk still queued;
		/// called only after the actor node has completed.
		/// </summary>
		private void releaseReceiveBuffers()
		{
			ArrayViewExtensions.Release(_lastUsedReceivedDataOriginal);
			while (_receivedDataQueue.Count > 0)
			{
				ArrayViewExtensions.Release(_receivedDataQueue.Dequeue());
			}
		}

		private static Alert createCloseNotifyAlert()
		{
			return new Alert(AlertLevel.Warning, AlertDescription.CloseNotify);
		}

		/// <summary>
		/// Pairs the request's own token source, used to cancel it from the channel, with the token
		/// source linked to the caller's token; the first one must not be null.
		/// </summary>
		private struct DataFlowCtsCombinedCancellationTokenPair
		{
			public DataFlowCtsCombinedCancellationTokenPair(CancellationTokenSource dataFlowCts, CancellationTokenSource combinedCts)
				: this()
			{
				if (dataFlowCts == null)
				{
					throw new ArgumentNullException("dataFlowCts");
				}
				CombinedCts = combinedCts;
				DataFlowCts = dataFlowCts;
			}

			public CancellationTokenSource DataFlowCts { get; private set; }

			public CancellationTokenSource CombinedCts { get; private set; }
		}
	}
}
