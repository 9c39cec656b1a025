using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Net.Channels;
using Rebex.Net.Tls13.Compatibility.Services;
using Rebex.Net.Tls13.CryptoServices.PresharedKey;
using Rebex.Net.Tls13.DataFlow;
using Rebex.Net.Tls13.HandshakeProtocol;
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Certificates;
using Rebex.Tasks;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13
{
	internal class Tls13Channel : ITlsChannel,
		IRemoteCertificateProvider,
		IDataAvailableProvider,
		ISocketOwner,
		IPskSessionTicketHolder,
		ITlsCipherInfoProvider
	{
		#region Data members

		/// <summary>
		/// Helper field used to generate unique ids for instances of this type.
		/// </summary>
		static int _instanceCount = 0;

		private readonly ITlsDataFlowEntryNodesFactory _dataFlowEntryNodesFactory;

		private readonly Tls13ChannelSettings _channelSettings;

		/// <summary>
		/// Contains unique id of this <see cref="Tls13Channel"/> instance.
		/// Each <see cref="Tls13Channel"/> instance is automatically assigned unique id during its construction.
		/// </summary>
		private readonly int _instanceId;

		/// <summary>
		/// Writer which logs data into the configured log file.
		/// If no logging should take place, <see cref="NullLogWriter.Instance"/> is used.
		/// </summary>
		private readonly ILog _log;

		private readonly IChannel _lowerLayer;

		/// <summary>
		/// Maintained for performance reasons to not create a completed task every time
		/// <see cref="LowerLayer"/> is called.
		/// </summary>
		private readonly Task<IChannel> _lowerLayerTask;

		private readonly Func<Optional<IDataAvailableProvider>>
			_getLowerLayerProviderFunc;

		private readonly Func<Optional<IDataAvailableProvider>>
			_getTlsLayerProviderFunc;

		/// <summary>
		/// Determines whether the current <see cref="Tls13Channel"/> instance has been disposed.
		/// </summary>
		private bool _disposed;

		private IHandshakeController _handshakeController;

		private ITlsReceiveChannel _receiver;

		private ISendChannel _sender;

		private TlsDataFlowEntryNodes _tlsDataFlow;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13Channel"/> class with the specified lower-layer channel,
		/// TLS data-flow entry points factory, and TLS channel settings.
		/// </summary>
		/// <param name="lowerLayer">The lower-layer channel.</param>
		/// <param name="dataFlowEntryNodesFactory">TLS data flow entry nodes factory.
		/// Must not be <see langword="null" />.</param>
		/// <param name="tls13ChannelSettings">TLS channel settings which should be used by this TLS channel instance. Must not be <see langword="null" />.</param>
		/// <exception cref="ArgumentNullException"><paramref name="lowerLayer" /> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="dataFlowEntryNodesFactory" /> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="tls13ChannelSettings" /> is <see langword="null" />.</exception>
		public Tls13Channel(
			IChannel lowerLayer,
			ITlsDataFlowEntryNodesFactory dataFlowEntryNodesFactory,
			Tls13ChannelSettings tls13ChannelSettings)
			: this(lowerLayer, dataFlowEntryNodesFactory, NullLogWriter.Instance, tls13ChannelSettings)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Tls13Channel" /> class with the specified lower-layer channel,
		/// TLS data-flow entry points factory, a log writer and TLS channel settings.
		/// </summary>
		/// <param name="lowerLayer">The lower-layer channel.</param>
		/// <param name="dataFlowEntryNodesFactory">TLS data flow entry nodes factory.
		/// Must not be <see langword="null" />.</param>
		/// <param name="log">Log writer used for logging. Can be <see langword="null" />.</param>
		/// <param name="channelSettings">TLS channel settings which should be used by this TLS channel instance. Must not be <see langword="null" />.</param>
		/// <exception cref="ArgumentNullException"><paramref name="lowerLayer" /> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="dataFlowEntryNodesFactory" /> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="channelSettings" /> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentException">
		/// <paramref name="channelSettings" /> do not allow the TLS 1.3 protocol version.
		/// </exception>
		public Tls13Channel(
			IChannel lowerLayer,
			ITlsDataFlowEntryNodesFactory dataFlowEntryNodesFactory,
			ILog log,
			Tls13ChannelSettings channelSettings)
		{
			if (lowerLayer == null)
				throw new ArgumentNullException(nameof(lowerLayer));

			if (dataFlowEntryNodesFactory == null)
				throw new ArgumentNullException(nameof(dataFlowEntryNodesFactory));

			if (channelSettings == null)
				throw new ArgumentNullException(nameof(channelSettings));

			// The settings may list several protocol versions. Construction is refused unless TLS
			// 1.3 is among them, since this channel speaks only TLS 1.3.
			if (!channelSettings.ProtocolVersions.Any(version => version == ProtocolVersion.Tls13))
				throw new ArgumentException(@"TLS 1.3 is not allowed.", nameof(channelSettings));

			_instanceId = getInstanceId();
			_lowerLayer = lowerLayer;
			_dataFlowEntryNodesFactory = dataFlowEntryNodesFactory;
			_channelSettings = channelSettings;

			// The lower layer is fixed for the life of the channel, so a single completed task is
			// created once and returned on every LowerLayer access.
			_lowerLayerTask = lowerLayer
				.AsTask();

			// A null log is replaced with the no-op writer, so later _log calls never need a null
			// check.
			_log = log ?? NullLogWriter.Instance;

			// The lower-layer provider lookup is wrapped by FuncUtils.Memoize, so the result of
			// the first call is reused on later calls.
			_getLowerLayerProviderFunc = getDataAvailableLowerLayerProvider;
			_getLowerLayerProviderFunc = FuncUtils
				.Memoize(_getLowerLayerProviderFunc);

			_getTlsLayerProviderFunc = getDataAvailableTlsLayerProvider;
			_getLowerLayerProviderFunc = FuncUtils
				.Memoize(_getLowerLayerProviderFunc);

			// Must run after _instanceId, _log and _channelSettings are assigned, because the
			// factory receives Id, the log and the settings. Id calls ThrowIfDisposed, which
			// passes here because _disposed still has its default value of false.
			createDataFlow(lowerLayer);

			_disposed = false;
		}

		/// <summary>
		/// Initiates TLS client handshake.
		/// </summary>
		/// <param name="handshakeSettings">The handshake settings. Must not be <see langword="null" />.</param>
		/// <returns><see cref="Task"/> that represents asynchronous operation.</returns>
		/// <exception cref="ObjectDisposedException"><see cref="Tls13Channel" /> instance is disposed.</exception>
		public virtual Task StartHandshakeAsync(HandshakeSettings handshakeSettings)
		{
			ThrowIfDisposed();

			// Only starts the handshake. Callers that need it finished should await
			// HandshakeCompleted, or rely on the send and receive methods, which await it
			// themselves.
			return _handshakeController
				.StartHandshakeAsync(handshakeSettings);
		}

		/// <summary>
		/// Requests asynchronous receive operation.
		/// </summary>
		/// <returns><see cref="Task{TResult}"/> which represents the pending operation.</returns>
		/// <exception cref="ObjectDisposedException"><see cref="Tls13Channel" /> instance is disposed.</exception>
		public async Task<int> RequestReceiveAsync(ScheduledOperationTaskType scheduledOperationTaskType)
		{
			ThrowIfDisposed();

			// Application data can only flow once the handshake has finished. A failed or faulted
			// handshake task therefore propagates its exception here, and the receiver is never
			// reached.
			await _handshakeController
				.HandshakeTask
				.ConfigureAwait(false);

			return await _receiver
				.RequestReceiveAsync(scheduledOperationTaskType)
				.ConfigureAwait(false);
		}

		/// <summary>
		/// Requests the asynchronous receive operation with the specified timeout.
		/// </summary>
		/// <param name="scheduledOperationTaskType">Type of the scheduled operation.</param>
		/// <param name="receiveTimeout">Timeout of the receive operation.</param>
		/// <returns><see cref="Task{TResult}"/> which represents the pending operation.</returns>
		/// <exception cref="ObjectDisposedException"><see cref="Tls13Channel" /> instance is disposed.</exception>
		public async Task<int> RequestReceiveAsync(ScheduledOperationTaskType scheduledOperationTaskType, TimeSpan receiveTimeout)
		{
			ThrowIfDisposed();

			await _handshakeController
				.HandshakeTask
				.ConfigureAwait(false);

			return await _receiver
				.RequestReceiveAsync(scheduledOperationTaskType, receiveTimeout)
				.ConfigureAwait(false);
		}

		/// <summary>
		/// Receives application data into provided buffer once the handshake is done.
		/// </summary>
		/// <param name="data">Buffer where data should be received into.</param>
		/// <returns>Number of received bytes.</returns>
		/// <exception cref="ObjectDisposedException"><see cref="Tls13Channel" /> instance is disposed.</exception>
		public virtual async Task<int> ReceiveAsync(ArraySegment<byte> data)
		{
			ThrowIfDisposed();

			await _handshakeController
				.HandshakeTask
				.ConfigureAwait(false);

			return await _receiver
				.ReceiveAsync(data)
				.ConfigureAwait(false);
		}

		/// <summary>
		/// Sends application data asynchronously once the handshake is done.
		/// </summary>
		/// <returns>Number of successfully sent bytes.</returns>
		/// <exception cref="ObjectDisposedException"><see cref="Tls13Channel" /> instance is disposed.</exception>
		public virtual async Task<int> SendAsync(ArraySegment<byte> data)
		{
			ThrowIfDisposed();

			// A send issued before the handshake finishes waits here, instead of reaching the
			// sender while keys are still being negotiated.
			await _handshakeController
				.HandshakeTask
				.ConfigureAwait(false);

			return await _sender
				.SendAsync(data)
				.ConfigureAwait(false);
		}

		protected void ThrowIfDisposed()
		{
			if (_disposed)
				Tls13Tools.ThrowDisposedException(GetType());
		}

		/// <summary>
		/// Asynchronously shuts down the secure connection.
		/// </summary>
		/// <returns><see cref="Task" /> that represents asynchronous operation.</returns>
		/// <exception cref="ObjectDisposedException"><see cref="Tls13Channel" /> instance is disposed.</exception>
		public virtual async Task ShutdownAsync()
		{
			ThrowIfDisposed();

			_log.Write(LogLevel.Verbose, "TLS", "Tls13Channel - shutting down.");

			// shutdown tlsDataFlow
			await FuncUtils
				.WithTaskExceptionGuard(_sender.ShutdownAsync)
				.ConfigureAwait(false);

			// shutdown lower layer
			await FuncUtils
				.WithTaskExceptionGuard(async () =>
				{
					_log.Write(LogLevel.Verbose, "TLS", "Tls13Channel - shutting down lower layer.");

					var lowerLayer = await LowerLayer.ConfigureAwait(false);
					await lowerLayer.ShutdownAsync().ConfigureAwait(false);
				})
				.ConfigureAwait(false);
		}

		/// <summary>
		/// Releases all resources associated with this <see cref="Tls13Channel"/>.
		/// </summary>
		public virtual void Dispose()
		{
			// Blocks the calling thread until the asynchronous disposal finishes. Exceptions are
			// already caught inside DisposeAsync, so this wait itself does not surface shutdown
			// errors.
			DisposeAsync().Wait();
		}

		/// <summary>
		/// Releases the resources used by the <see cref="Tls13Channel"/> asynchronously.
		/// </summary>
		/// <returns><see cref="Task" /> that represents asynchronous operation.</returns>
		public virtual async Task DisposeAsync()
		{
			// Each step is guarded separately, so a failing shutdown still lets the data flow and
			// the lower layer be disposed. The finally block marks the instance disposed even if
			// an exception escapes. A second call skips all the work.
			try
			{
				if (!_disposed)
				{
					// shutdown the connection
					await FuncUtils
						.WithTaskExceptionGuard(ShutdownAsync)
						.ConfigureAwait(false);

					// dispose tlsDataFlow
					await FuncUtils
						.WithTaskExceptionGuard(_tlsDataFlow.DisposeAsync)
						.ConfigureAwait(false);

					// dispose lower layer
					await FuncUtils
						.WithTaskExceptionGuard(
							async () =>
							{
								_log.Write(LogLevel.Verbose, "TLS", "Tls13Channel - Disposing LowerLayer.");

								// LowerLayer is read while _disposed is still false. Reading it
								// after the finally block has run would throw
								// ObjectDisposedException.
								var lowerLayer = await LowerLayer.ConfigureAwait(false);
								await lowerLayer.DisposeAsync().ConfigureAwait(false);
							}).ConfigureAwait(false);
				}
			}
			catch (Exception ex)
			{
				_log.WriteFormat(
					LogLevel.Verbose,
					"TLS",
					"Tls13Channel - Exception while disposing LowerLayer: {0}",
					ex);
			}
			finally
			{
				_disposed = true;
			}
		}

		#endregion

		#region IDataAvailableProvider Members

		/// <summary>
		/// Returns the number of bytes available for reading in the current TLS 1.3 layer.
		/// </summary>
		/// <returns>Number of bytes available for reading in the current TLS 1.3 layer.</returns>
		async Task<int> IDataAvailableProvider.GetDataAvailableCount()
		{
			ThrowIfDisposed();

			return await getDataAvailableProvider()
				.GetDataAvailableCount()
				.ConfigureAwait(false);
		}

		#endregion

		#region IRemoteCertificateProvider methods

		/// <summary>
		/// Gets the remote certificate chain of this <see cref="Tls13Channel"/>.
		/// </summary>
		/// <returns>The remote certificate chain, if available.</returns>
		Task<Optional<CertificateChain>> IRemoteCertificateProvider.GetRemoteCertificate()
		{
			ThrowIfDisposed();

			return _handshakeController
				.GetRemoteCertificate();
		}

		#endregion

		#region IPskSessionTicketHolder members

		/// <summary>
		/// Obtains session ticket to be used in next session (PSK) as PreharedKey.
		/// </summary>
		/// <returns><see cref="Task"/> which contains obtained session ticket.</returns>
		public async Task<ArrayView<PskSessionTicket>> GetPskSessionTickets()
		{
			ThrowIfDisposed();

			// Tickets and the negotiated cipher are only known after the handshake. Both getters
			// therefore await it first and rethrow its failure.
			await _handshakeController
				.HandshakeTask
				.ConfigureAwait(false);

			return await _handshakeController
				.GetPskSessionTickets()
				.ConfigureAwait(false);
		}

		#endregion

		#region ITlsCipherInfoProvider members

		/// <summary>
		/// Obtains selected cipher, which can be used to determine negotiated
		/// key exchange algorithm, server/client authentication and
		/// encryption methods.
		/// </summary>
		/// <returns><see cref="Task"/> which contains <see cref="TlsCipher"/> used in this TLS session.</returns>
		public async Task<Optional<TlsCipher>> GetTlsCipher()
		{
			ThrowIfDisposed();

			await _handshakeController
				.HandshakeTask
				.ConfigureAwait(false);

			return await _handshakeController
				.GetTlsCipher()
				.ConfigureAwait(false);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the ID that was assigned to this instance of the <see cref="Tls13Channel"/> type.
		/// This ID is unique per <see cref="Tls13Channel"/> instance.
		/// </summary>
		public int Id
		{
			get
			{
				ThrowIfDisposed();

				return _instanceId;
			}
		}

		/// <summary>
		/// Gets lower-level channel.
		/// </summary>
		public Task<IChannel> LowerLayer
		{
			get
			{
				ThrowIfDisposed();

				return _lowerLayerTask;
			}
		}

		/// <summary>
		/// Gets the task which completes when the whole TLS handshake is done.
		/// </summary>
		public Task HandshakeCompleted
		{
			get
			{
				ThrowIfDisposed();

				return _handshakeController.HandshakeTask;
			}
		}

		/// <summary>
		/// Gets the handshake state of the current <see cref="Tls13Channel"/> instance.
		/// </summary>
		public Task<HandshakeState> TlsHandshakeState
		{
			get
			{
				ThrowIfDisposed();

				return _handshakeController.GetHandshakeStateAsync();
			}
		}

		/// <summary>
		/// Contains Rebex socket which is owned by this <see cref="Tls13Channel" />.
		/// </summary>
		Optional<ISocket> ISocketOwner.RebexSocket
		{
			get
			{
				ThrowIfDisposed();

				// Join flattens the nested optional, so the result is None either when the lower
				// layer is not a socket owner or when the owner holds no socket.
				return getLowerLayerSocketOwner()
					.Select(owner =>
					{
						return owner.RebexSocket;
					})
					.Join();
			}
		}

		/// <summary>
		/// Contains .Net socket which is currently owned by this <see cref="Tls13Channel" />.
		/// </summary>
		Optional<System.Net.Sockets.Socket> ISocketOwner.NetSocket
		{
			get
			{
				ThrowIfDisposed();

				return getLowerLayerSocketOwner()
					.Select(owner =>
					{
						return owner.NetSocket;
					})
					.Join();
			}
		}

		#endregion

		#region Private methods
		
		private static int getInstanceId()
		{
			// Interlocked keeps ids unique when channels are created on several threads at once.
			// The first instance gets 1.
			return Interlocked.Increment(ref _instanceCount);
		}

		private void createDataFlow(IChannel lowerLayer)
		{
			// The sender, receiver and handshake controller all come from this one data flow.
			// Disposing _tlsDataFlow in DisposeAsync therefore releases all three together.
			_tlsDataFlow = _dataFlowEntryNodesFactory
				.CreateTlsDataFlow(lowerLayer, Id, _log, _channelSettings);

			_sender = _tlsDataFlow.Sender;
			_receiver = _tlsDataFlow.Receiver;
			_handshakeController = _tlsDataFlow.HandshakeController;
		}

		/// <summary>
		/// Gets a sequence of exactly zero or one elements of type <see cref="ISocketOwner"/>.
		/// </summary>
		/// <returns>An optional whose content is equal to an instance of <see cref="ISocketOwner"/>
		/// if the type of the object wrapped by the current channel is of type <see cref="ISocketOwner"/>.
		/// Otherwise, undefined.</returns>
		private Optional<ISocketOwner> getLowerLayerSocketOwner()
		{
			// Socket access is only available when the lower layer itself owns a socket. Otherwise
			// both socket properties return None.
			var owner = _lowerLayer as ISocketOwner;

			if (owner != null)
				return Optional.Some(owner);

			return Optional<ISocketOwner>.None;
		}

		private IDataAvailableProvider getDataAvailableProvider()
		{
			// Before the handshake completes, the count comes from the lower layer, because no
			// decrypted application data exists yet. Afterwards it comes from the TLS receiver.
			// Whichever side does not implement IDataAvailableProvider falls back to a provider
			// that reports zero.
			if (!HandshakeCompleted.IsCompleted)
				return _getLowerLayerProviderFunc
					.Invoke()
					.GetValueOrElse(ZeroDataAvailableProvider.Instance);

			return _getTlsLayerProviderFunc
				.Invoke()
				.GetValueOrElse(ZeroDataAvailableProvider.Instance);
		}

		private Optional<IDataAvailableProvider> getDataAvailableLowerLayerProvider()
		{
			var owner = _lowerLayer as IDataAvailableProvider;

			if (owner != null)
				return Optional.Some(owner);

			return Optional<IDataAvailableProvider>.None;
		}

		private Optional<IDataAvailableProvider> getDataAvailableTlsLayerProvider()
		{
			// The receiver is only probed for IDataAvailableProvider after the handshake has
			// completed; see getDataAvailableProvider.
			var owner = _receiver as IDataAvailableProvider;

			if (owner != null)
				return Optional.Some(owner);

			return Optional<IDataAvailableProvider>.None;
		}
		#endregion
	}
}
