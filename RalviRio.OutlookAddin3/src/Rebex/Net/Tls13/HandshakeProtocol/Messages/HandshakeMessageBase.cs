/*
 * Serves as the shared base for TLS 1.3 handshake messages, holding an optional header, the raw
 * wire bytes and a disposed flag. When no header was supplied, the first read of Header builds one
 * from the subclass's GetMessageType and GetTlsLength. Assigning RawData also hands its first four
 * bytes to the header, creating the header first if needed. TriggerTransition checks its argument
 * and then lets the subclass call the state's matching HandleMessage overload.
 */
using System;

using Rebex.Net.Misc;
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
    internal abstract class HandshakeMessageBase : IDisposable
    {
        private bool _disposed;
        private HandshakeMessageHeader _header;
        private ArrayView<byte> _rawData;

        protected HandshakeMessageBase(HandshakeMessageHeader header)
        {
            _header = header;
            _disposed = false;
        }

        protected HandshakeMessageBase() :
            this(default)
        {
        }

        public HandshakeMessageHeader Header
        {
            get {
                ThrowIfDisposed();

                // Parsed messages keep the header they came with; locally built ones compute it
                // here once and reuse it.
                return _header ?? (_header = CreateHeader());
            }
        }

        public virtual ArrayView<byte> RawData
        {
            get {
                ThrowIfDisposed();

                return _rawData;
            }
            set {
                ThrowIfDisposed();

                _rawData = value;
                // This must run after _rawData is set, because it slices the new value and may
                // trigger header creation.
                setHeaderRawData();
            }
        }

        public virtual ArrayView<byte> TranscriptRawData
        {
            get {
                ThrowIfDisposed();

                // Subclasses may override this to supply the bytes that enter the handshake
                // transcript; by default they are the raw message bytes.
                return RawData;
            }
        }

        public virtual bool IsPseudoMessage
        {
            get {
                ThrowIfDisposed();

                return false;
            }
        }


        public void Dispose()
        {
            Dispose(true);
            // The flag is set only after Dispose(true) returns, so an override of Dispose(bool)
            // can still use members guarded by ThrowIfDisposed.
            _disposed = true;
        }

        public virtual Tls13Result<HandshakeTransitionResult> TriggerTransition(IHandshakeConnectionState connectionState)
        {
            ThrowIfDisposed();

            if (connectionState == null)
            {
                throw new ArgumentNullException("connectionState");
            }

            return DoTriggerTransition(connectionState);
        }

        public override string ToString()
        {
            ThrowIfDisposed();

            return GetMessageName();
        }

        public abstract string GetMessageName();


        protected virtual HandshakeMessageHeader CreateHeader()
        {
            ThrowIfDisposed();

            // GetTlsLength is narrowed to UInt24, the three-byte length field of a handshake
            // header.
            return new HandshakeMessageHeader(GetMessageType(), (UInt24)GetTlsLength());
        }

        protected virtual void Dispose(bool disposing)
        {
            // nothing to dispose
        }

        protected virtual void ThrowIfDisposed()
        {
            if (_disposed)
            {
                Tls13Tools.ThrowDisposedException(GetType());
            }
        }

        private void setHeaderRawData()
        {
            // A handshake message starts with a type byte and a three-byte length, so the first
            // four raw bytes are the header. An empty raw view clears the header's copy.
            Header.RawData = _rawData.IsEmpty ? ArrayView<byte>.Empty : _rawData.Slice(0, 4);
        }

        protected abstract int GetTlsLength();
        protected abstract HandshakeMessageType GetMessageType();
        protected abstract Tls13Result<HandshakeTransitionResult> DoTriggerTransition(IHandshakeConnectionState connectionState);
    }
}
