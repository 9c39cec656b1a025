/*
 * Holds the send channel, the TLS receive channel and the handshake controller of one connection
 * and hands them out through properties that throw once disposal has finished. Asynchronous
 * disposal awaits each component's DisposeAsync in turn (sender, then receiver, then handshake
 * controller) and only then sets the disposed flag. Synchronous Dispose blocks on the same
 * asynchronous path, and derived classes can override both the disposal steps and the disposed
 * check.
 */
using System;
using System.Threading.Tasks;
using Rebex.Net.Channels;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;
using Rebex.Utils;

namespace Rebex.Net.Tls13.DataFlow
{
    internal class TlsDataFlowEntryNodes : IDisposableAsync, IDisposable
    {
        private bool _disposed;
        private readonly ISendChannel _sender;
        private readonly ITlsReceiveChannel _receiver;
        private readonly IHandshakeController _handshakeController;

        public TlsDataFlowEntryNodes(ISendChannel sender, ITlsReceiveChannel receiver, IHandshakeController handshakeController)
        {
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }
            if (receiver == null)
            {
                throw new ArgumentNullException(nameof(receiver));
            }
            if (handshakeController == null)
            {
                throw new ArgumentNullException(nameof(handshakeController));
            }

            _sender = sender;
            _receiver = receiver;
            _handshakeController = handshakeController;
            _disposed = false;
        }

        public ISendChannel Sender
        {
            get
            {
                ThrowIfDisposed();
                return _sender;
            }
        }

        public ITlsReceiveChannel Receiver
        {
            get
            {
                ThrowIfDisposed();
                return _receiver;
            }
        }

        public IHandshakeController HandshakeController
        {
            get
            {
                ThrowIfDisposed();
                return _handshakeController;
            }
        }

        public async Task DisposeAsync()
        {
            await DoDispose().ConfigureAwait(false);
        }

        public void Dispose()
        {
            // Wait blocks the calling thread until all three components are disposed, and an
            // exception thrown during disposal reaches the caller wrapped in an
            // AggregateException.
            DisposeAsync().Wait();
        }

        /// <summary>
        /// Does not test _disposed, so each call disposes all three components again.
        /// </summary>
        protected virtual async Task DoDispose()
        {
            await _sender.DisposeAsync().ConfigureAwait(false);
            await _receiver.DisposeAsync().ConfigureAwait(false);
            await _handshakeController.DisposeAsync().ConfigureAwait(false);

            // This runs only after all three awaits complete, so if one of them throws, the flag
            // stays false and the getters keep returning the components.
            _disposed = true;
        }

        protected virtual void ThrowIfDisposed()
        {
            if (_disposed)
            {
                // GetType names the runtime type, so a derived class appears in the exception
                // rather than this base class.
                Tls13Tools.ThrowDisposedException(GetType());
            }
        }
    }
}
