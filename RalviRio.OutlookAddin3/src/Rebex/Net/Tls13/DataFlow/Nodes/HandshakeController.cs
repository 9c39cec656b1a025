/*
 * Drives a TLS 1.3 handshake as a dataflow node. A start pseudo-message is pushed into the
 * handshake message node, and transition results come back through an internal actor node, which
 * records the remote certificate, the cipher, the handshake state and PSK session tickets. One
 * task completion source, installed by the first start call, carries the handshake outcome.
 * Connected states complete it successfully, while disconnected states, errors, Complete and
 * disposal fault it. Once it has completed, later results only add PSK tickets. Disposal completes
 * the node, turns off the actor's completion switch and propagates completion before marking the
 * object disposed.
 */
namespace Rebex.Net.Tls13.DataFlow.Nodes {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net.Security;
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;
	using System.Threading.Tasks;
	using Rebex.AsyncHelpers;
	using Rebex.Net;
	using Rebex.Net.DataFlow;
	using Rebex.Net.Tls13.AlertProtocol;
	using Rebex.Net.Tls13.CryptoServices.Ecdh;
	using Rebex.Net.Tls13.CryptoServices.Kdf;
	using Rebex.Net.Tls13.CryptoServices.PresharedKey;
	using Rebex.Net.Tls13.HandshakeProtocol;
	using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
	using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
	using Rebex.Net.Tls13.HandshakeProtocol.Messages;
	using Rebex.Net.Tls13.Utils;
	using Rebex.Security.Certificates;
	using Rebex.Tasks;
	using Rebex.Utils;
	using Rebex.Utils.Functional;
	using Rebex.Utils.Logging;

	internal class HandshakeController : IHandshakeController {

		/// <summary>
		/// Null until StartHandshakeAsync installs a source. A non-null value means a handshake has
		/// started, and its task is the handshake outcome, completed at most once through the
		/// TrySet calls.
		/// </summary>
		private readonly AtomicReference<PreventInliningTaskCompletionSource<Object>> _atomicHandshakeTcs;
		/// <summary>
		/// Turned on here and passed to the actor node along with its completion callbacks.
		/// DoDisposeAsync turns it off before propagating completion.
		/// </summary>
		private readonly OnOffSwitch _disableActorCompletionSwitch;
		/// <summary>
		/// Complete and SetFaulted forward to the actor only when On() reports true.
		/// </summary>
		private readonly OnOffSwitch _endCalledSwitch;
		private readonly IDataFlowInputNode<Tls13Result<HandshakeMessageBase>> _handshakeMessageNode;
		private readonly DataFlowActorNodeDecorator<Tls13Result<HandshakeTransitionResult>> _handshakeResultNodeActor;
		private readonly ITlsDataFlowChannel _tlsDataFlowChannel;

		/// <summary>
		/// Shared, already completed task with no certificate, returned until a handshake result
		/// supplies one.
		/// </summary>
		private static readonly Task<Optional<CertificateChain>> NONE_REMOTE_CERTIFICATE_TASK = TaskTools.FromResult(Optional.None<CertificateChain>());

		private volatile Boolean _disposed;
		private HandshakeState _handshakeState;
		/// <summary>
		/// Null means the counter is not initialized. isLastHandshakeMessageForLastReceive sets it
		/// from the request and resets it to null after it reaches zero.
		/// </summary>
		private Int32? _messagesFromLastReceiveCounter;
		private Task<Optional<CertificateChain>> _remoteCertificateTask;
		private readonly ThreadSafeMinimalisticList<PskSessionTicket> _pskSessionTickets;
		private Optional<TlsCipher> _tlsCipher;


		public HandshakeController(ITlsDataFlowChannel tlsDataFlowChannel, IDataFlowInputNode<Tls13Result<HandshakeMessageBase>> handshakeMessageNode) {
			if(tlsDataFlowChannel == null)
				throw new ArgumentNullException(nameof(tlsDataFlowChannel));
			if(handshakeMessageNode == null)
				throw new ArgumentNullException(nameof(handshakeMessageNode));

			this._tlsDataFlowChannel = tlsDataFlowChannel;
			this._handshakeMessageNode = handshakeMessageNode;
			this._disableActorCompletionSwitch = new OnOffSwitch();
			this._disableActorCompletionSwitch.On();
			// Each input runs handleHandshakeResult. When the actor completes or faults, an
			// internal error alert, carrying the exception if there is one, is fed back in, so a
			// handshake that is still pending fails instead of hanging.
			this._handshakeResultNodeActor = new DataFlowActionNode<Tls13Result<HandshakeTransitionResult>>(
				this.handleHandshakeResult, DataFlowNodeCompletionStrategy.Fast) {
				Name = "DataflowHandshakeController"
			}.AsActorNode(() => 
				this.enqueueCompleteHandshakeTask(Optional.None<Exception>()),
				exception => 
				this.enqueueCompleteHandshakeTask(Optional.Some(exception)),
				this._disableActorCompletionSwitch);

			this._handshakeState = HandshakeState.Unknown;

			this._atomicHandshakeTcs = new AtomicReference<PreventInliningTaskCompletionSource<Object>>();
			this._disposed = false;
			this._endCalledSwitch = new OnOffSwitch();
			this._messagesFromLastReceiveCounter = null;
			this._remoteCertificateTask = NONE_REMOTE_CERTIFICATE_TASK;
			this._pskSessionTickets = new ThreadSafeMinimalisticList<PskSessionTicket>();
			this._tlsCipher = Optional.None<TlsCipher>();
		}


		public virtual Task<HandshakeState> GetHandshakeStateAsync() {
			ThrowIfDisposed();
			return this._handshakeState.AsTask();
		}


		private async Task initHandshakeAsync(HandshakeSettings handshakeSettings) {
			var context = await this._tlsDataFlowChannel
				.CreateDataFlowContextForHandshakeAsync()
				.ConfigureAwait(false);

			// The cast to the base message type makes ToTls13Result produce the result type the
			// message node expects.
			var handshakeMessageResult = ((HandshakeMessageBase)new ClientHandshakeStartPseudoMessage(handshakeSettings))
				.ToTls13Result();
			if(!this._handshakeMessageNode.CanAcceptInput(handshakeMessageResult, context))
				throw new Tls13HandshakeException("Could not start handshake. Handshake dataflow node rejected initial message.");
			
			try {
				await this._handshakeMessageNode.AcceptInputAsync(handshakeMessageResult, context)
					.ConfigureAwait(false);
			}
			catch(Exception e) {
				// A failure to accept faults the handshake source instead of propagating, so the
				// await below surfaces it as a Tls13HandshakeException.
				this.trySetHandshakeException(e);
			}

			// The caller's task finishes only when the handshake outcome is set, not when the
			// start message has been accepted.
			await this._atomicHandshakeTcs.Value.Task
				.ConfigureAwait(false);
		}


		public virtual Task StartHandshakeAsync(HandshakeSettings handshakeSettings) {
			this.ThrowIfDisposed();
			if(handshakeSettings == null)
				throw new ArgumentNullException(nameof(handshakeSettings));

			// Only the caller that installs the source runs initHandshakeAsync. Any other caller
			// gets the existing task, and its settings are ignored.
			var oldTcs = this._atomicHandshakeTcs.Value;	// read current state
			if(oldTcs != null)
				return oldTcs.Task;
			// The predicate lets the swap succeed only while the slot is still null, so two
			// concurrent callers cannot both start a handshake.
			if(this._atomicHandshakeTcs.TrySetValue(	// replace Null with real TCS
				new PreventInliningTaskCompletionSource<Object>(),
				(oldValue, _) => oldValue == null)) {
				return this.initHandshakeAsync(handshakeSettings);
			}
			return this._atomicHandshakeTcs.Value.Task;	// set concurrently by another caller
		}


		/// <summary>
		/// Gets the completion task for the handshake process.
		/// </summary>
		public Task HandshakeTask {
			get {
				this.ThrowIfDisposed();

				var tcs = this._atomicHandshakeTcs.Value;
				if(tcs == null) {
					throw new InvalidOperationException(
						"Handshake task is not available. Use method StartHandshakeAsync first!");
				}
				return tcs.Task;
			}
		}


		/// <summary>
		/// Stores the ticket of a successful result that carries one. Error results and results
		/// without a ticket are ignored.
		/// </summary>
		private Task tryReadPskTicket(Tls13Result<HandshakeTransitionResult> handshakeResult) {
			handshakeResult.Match(
				error => {},
				result => {
					result.PskTicket.Match(
						ticket => this._pskSessionTickets.Add(ticket),
						() => {});
				});
			return TaskTools.CompletedTask;
		}


		/// <summary>
		/// The certificate and cipher are stored before the state update and the completion
		/// attempt, so they are already available once the handshake task completes.
		/// </summary>
		private async Task processHandshakeTransitionResult(HandshakeTransitionResult handshakeResult, IDataFlowContext context) {
			try {
				var nextState = handshakeResult.NextStateId;

				await this.tryReadCertificate(handshakeResult)
					.ConfigureAwait(false);

				await this.tryReadTlsCipher(handshakeResult)
					.ConfigureAwait(false);

				this._handshakeState = nextState;
				this.tryCompleteHandshakeTask();

				// A result that completes the handshake may also carry a ticket. Otherwise, after
				// the last message of the current receive, another receive is requested so the
				// handshake can progress.
				if(this.HandshakeTask.IsCompleted)
					await this.tryReadPskTicket(handshakeResult)
						.ConfigureAwait(false);
				else if(this.isLastHandshakeMessageForLastReceive(context)) {
					await ((ITlsReceiveChannel)this._tlsDataFlowChannel).RequestReceiveAsync(
						ScheduledOperationTaskType.QueueOperationTask)
						.ConfigureAwait(false);
				}
			}
			catch(Exception exception) {
				this.trySetHandshakeException(exception);
			}
		}


		private async Task handleHandshakeResult(Tls13Result<HandshakeTransitionResult> handshakeResult, IDataFlowContext context) {
			this.ThrowIfDisposed();

			try {
				// Results that arrive before any handshake has started are dropped. After
				// completion, only PSK tickets are taken from them.
				if(this._atomicHandshakeTcs.Value == null)
					return;
				if(this._atomicHandshakeTcs.Value.Task.IsCompleted) {
					await this.tryReadPskTicket(handshakeResult)
						.ConfigureAwait(false);
					return;
				}
				
				// An error result becomes a handshake failure, and a success result advances the
				// state.
				await handshakeResult.Match(
					error => this.makeHandshakeExceptionFromTls13Error(error, context.Request),
					result => this.processHandshakeTransitionResult(result, context))
					.ConfigureAwait(false);
			}
			catch(Exception exception) {
				context.Log.Write(LogLevel.Error, "TLS", "An error occurred during handshake:", exception);
				this.trySetHandshakeException(exception);
			}
		}


		private Task tryReadTlsCipher(HandshakeTransitionResult handshakeResult) {
			if(handshakeResult.Cipher.IsSome) {
				this._tlsCipher = handshakeResult.Cipher;
			}
			
			return TaskTools.CompletedTask;
		}


		private async Task tryReadCertificate(HandshakeTransitionResult handshakeResult) {
			var remoteCertificate = handshakeResult.Certificate;
			if(remoteCertificate.IsSome) {
				// The previous certificate task is awaited before it is replaced. Its initial
				// value is already complete.
				await this._remoteCertificateTask
					.ConfigureAwait(false);
				this._remoteCertificateTask = TaskTools.FromResult(remoteCertificate);
			}
		}


		public Task<Optional<CertificateChain>> GetRemoteCertificate() {
			this.ThrowIfDisposed();
			return this._remoteCertificateTask;
		}


		public Task<Optional<TlsCipher>> GetTlsCipher() {
			this.ThrowIfDisposed();
			return this._tlsCipher.AsTask();
		}


		/// <summary>
		/// The counter starts at the request's MaxRefCount and drops by one per message. For
		/// example, with 3 it goes 2, 1, 0, so only the third call returns true, and the counter
		/// resets to null for the next request.
		/// </summary>
		private bool isLastHandshakeMessageForLastReceive(IDataFlowContext context) {
			if(this._messagesFromLastReceiveCounter == null) {
				// initialize counter by the number of handshake messages
				// expected from the last receive request.
				this._messagesFromLastReceiveCounter = context.Request.MaxRefCount;
			}

			// sub one by one until zero.
			this._messagesFromLastReceiveCounter = this._messagesFromLastReceiveCounter - 1;
			if(this._messagesFromLastReceiveCounter != 0)
				return false;

			// last handshake message received since last dataflow receive.
			this._messagesFromLastReceiveCounter = null;
			return true;
		}


		private void tryCompleteHandshakeTask() {

			// Any other state leaves the handshake task pending.
			switch (this._handshakeState) {

				case HandshakeState.ClientConnected:
				case HandshakeState.ServerConnected:
					this._atomicHandshakeTcs.Value.TrySetResult(null);
					break;

				case HandshakeState.ClientDisconnected:
				case HandshakeState.ServerDisconnected:
					// A disconnect faults the task with a generic "Handshake failed." exception
					// that has no inner exception.
					this.trySetHandshakeException(innerException: null);
					break;
			}
		}


		public virtual void Start() {
			this.ThrowIfDisposed();
			this._handshakeResultNodeActor.Start();
		}


		public virtual void Complete() {
			this.ThrowIfDisposed();

			try {
				// Faults the handshake if it is still pending. This has no effect once it has
				// already completed.
				this.trySetHandshakeException(innerException: null);

				if(this._endCalledSwitch.On()) {
					this._handshakeResultNodeActor.Complete();
				}
			}
			catch (Exception e) {
				this.trySetHandshakeException(e);
			}
		}


		public virtual void SetFaulted(Exception exception) {
			this.ThrowIfDisposed();

			try {
				if(this._endCalledSwitch.On()) {
					this._handshakeResultNodeActor.SetFaulted(exception);
				}
			}
			catch (Exception e) {
				this.trySetHandshakeException(e);
			}
		}


		/// <summary>
		/// Routes end-of-input through the actor itself, so handleHandshakeResult turns the alert
		/// into a handshake failure via makeHandshakeExceptionFromTls13Error.
		/// </summary>
		private async Task enqueueCompleteHandshakeTask(Optional<Exception> exception) {
			await this._handshakeResultNodeActor
				.AcceptInputAsync(
					Tls13Error.CreateInternalServerErrorAlert(exception),
					EmptyDataFlowContext.Instance)
				.ConfigureAwait(false);
		}


		public virtual Task AcceptInputAsync(Tls13Result<HandshakeTransitionResult> input, IDataFlowContext dataFlowContext) {
			this.ThrowIfDisposed();
			return this._handshakeResultNodeActor.AcceptInputAsync(input, dataFlowContext);
		}


		public void AcceptInput(Tls13Result<HandshakeTransitionResult> input, IDataFlowContext dataFlowContext) {
			this.ThrowIfDisposed();
			this._handshakeResultNodeActor.AcceptInput(input, dataFlowContext);
		}


		public virtual bool CanAcceptInput(Tls13Result<HandshakeTransitionResult> input, IDataFlowContext dataFlowContext) {
			this.ThrowIfDisposed();
			return this._handshakeResultNodeActor.CanAcceptInput(input, dataFlowContext);
		}


		private async Task makeHandshakeExceptionFromTls13Error(Tls13Error error, IDataRequest request) {
			try {
				// For a downgrade-required error, the request's task is awaited under an exception
				// guard before the handshake is failed.
				if(error.IsDowngradeRequiredError()) {
					await FuncUtils.WithTaskExceptionGuard(() => request.Task)
						.ConfigureAwait(false);
				}
				// The error's own exception is preferred. Otherwise a Tls13Exception is built from
				// the alert text, or from "Handshake failed." when there is no alert.
				var exception = error.Exception
					.GetValueOrElse(
						new Tls13Exception(error.Alert.Match(
							alert => alert.ToString(),
							() => "Handshake failed.")));
				this.trySetHandshakeException(exception);
			}
			catch (Exception e) {
				this.trySetHandshakeException(e);
			}
		}

		
		public async Task DisposeAsync() {
			await this.DoDisposeAsync()
				.ConfigureAwait(false);
		}


		/// <summary>
		/// Order matters: Complete runs first and the disposed flag is set last, so the guarded
		/// calls made here still pass ThrowIfDisposed.
		/// </summary>
		protected virtual async Task DoDisposeAsync() {
			FuncUtils.WithExceptionGuard(this.Complete);
			this._disableActorCompletionSwitch.Off();
			await FuncUtils.WithTaskExceptionGuard(this._handshakeResultNodeActor.PropagateCompleteAction)
				.ConfigureAwait(false);
			this._pskSessionTickets.Clear();
			this._disposed = true;
		}


		/// <summary>
		/// Does nothing before a start or after completion. Every failure is wrapped in a
		/// Tls13HandshakeException, with the given exception as its inner exception.
		/// </summary>
		private void trySetHandshakeException(Exception innerException) {
			var tcs = this._atomicHandshakeTcs.Value;
			if(tcs == null || tcs.Task.IsCompleted)
				return;

			if(innerException != null) {
				// log this error - not reported later, would be lost
				Tls13Tools.DebugWrite("Handshake task completed - exception: ", innerException);
			}

			var exception = new Tls13HandshakeException("Handshake failed.", innerException);
			this._atomicHandshakeTcs.Value.TrySetException(exception);
		}


		protected virtual void ThrowIfDisposed() {
			if(this._disposed)
				Tls13Tools.ThrowDisposedException(this.GetType());
		}


		/// <summary>
		/// Nothing is connected, and NextNodes is empty, so this node is the end of the flow.
		/// </summary>
		public void ConnectToNode(IDataFlowInputNode<Unit> connectNode) {
			this.ThrowIfDisposed();
		}


		public String Name {
			get {
				this.ThrowIfDisposed();
				return this._handshakeResultNodeActor.Name;
			}
			set {
				this.ThrowIfDisposed();
				this._handshakeResultNodeActor.Name = value;
			}
		}


		public Task Completed {
			get {
				this.ThrowIfDisposed();
				return this._handshakeResultNodeActor.SurrogateTask;
			}
		}


		public Task<ArrayView<PskSessionTicket>> GetPskSessionTickets() {
			this.ThrowIfDisposed();
			// Returns a snapshot copy, so tickets added later do not appear in it.
			return this._pskSessionTickets.ToArray().Slice().AsTask();
		}


		public void Dispose() {
			// Blocks the calling thread until asynchronous disposal finishes.
			this.DisposeAsync().Wait();
		}


		public override String ToString() {
			this.ThrowIfDisposed();
			return string.Format("{0} : {1}", this.Name, this._handshakeResultNodeActor);
		}


		public IEnumerable<IDataFlowNode> NextNodes {
			get {
				this.ThrowIfDisposed();
				return Enumerable.Empty<IDataFlowNode>();
			}
		}
	}

}
