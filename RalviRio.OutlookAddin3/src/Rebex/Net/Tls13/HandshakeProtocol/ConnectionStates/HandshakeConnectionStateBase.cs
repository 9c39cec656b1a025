/*
 * Provides the shared base for TLS 1.3 handshake states, each bound to one state id, one endpoint
 * role and one connection id. The first state of a connection builds fresh collections. Each later
 * state is built from its predecessor and shares that state's message queue, history stack,
 * secrets dictionary and PSK ticket list. The public HandleMessage overloads reject a disposed
 * state or a null message, then call a virtual DoHandleMessage inside an exception guard, and most
 * defaults answer with an unexpected-message alert. StoreMessage queues every message and feeds
 * the non-pseudo ones into the transcript hash until two Finished messages have been counted.
 * Disposing a later state disposes its predecessor in turn, and only the first state of the chain
 * releases the shared secrets and messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.CryptoServices.PresharedKey;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.HandshakeProtocol.Processors;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates {
    /// <summary>
    /// Equality and hash codes depend only on the state id and the TLS connection id, so two
    /// separate instances with equal ids compare equal.
    /// </summary>
    internal abstract class HandshakeConnectionStateBase
        : IHandshakeConnectionState, IDisposable, IEquatable<HandshakeConnectionStateBase> {

        #region private fields

        /// <summary>
        /// The fields from here through the state id are set once in the constructor and never
        /// change afterwards.
        /// </summary>
        private readonly EndPointRole _endPointRole;
        private readonly IHandshakeConnectionStateFactory _handshakeConnectionStateFactory;
        private readonly IHandshakeMessageSerializer _messageSerializer;
        private readonly HandshakeState _stateId;
        private bool _disposed;

        // mutable fields
        private int _finishedMessagesCount;
        /// <summary>
        /// An Optional that holds a running transcript hash. This state disposes it only when
        /// _isHashServiceOwner is set.
        /// </summary>
        private Optional<IHashService> _hashService;
        /// <summary>
        /// Shared by every state in one chain. Each constructor pushes its own instance, so the top
        /// of the stack is the most recently built state.
        /// </summary>
        private Stack<IHandshakeConnectionState> _history;
        /// <summary>
        /// Copied from the predecessor rather than shared, so giving this state a new value leaves
        /// the earlier state's value unchanged.
        /// </summary>
        private Optional<KeyScheduleResultBase> _lastTlsSecret;
        private ILog _log;
        /// <summary>
        /// Shared by every state in the chain and kept in arrival order. Pseudo messages are held
        /// here too, but they never reach the hash.
        /// </summary>
        private Queue<HandshakeMessageBase> _messages;
        private Optional<IHandshakeConnectionState> _previousState;
        /// <summary>
        /// A value of -1 means not yet assigned. The TlsConnectionId setter accepts a new value
        /// only while the field still holds -1.
        /// </summary>
        private long _tlsConnectionId;
        /// <summary>
        /// Holds at most one entry per key schedule type. The dictionary is shared, so removing or
        /// adding an entry through any state affects the whole chain.
        /// </summary>
        private IDictionary<KeyScheduleType, KeyScheduleResultBase> _tlsSecrets;
        /// <summary>
        /// A single list instance shared by reference through the whole chain.
        /// </summary>
        private ThreadSafeMinimalisticList<PskTicketWithKeySchedule> _pskTickets;
        private Optional<PskTicketWithKeySchedule> _selectedPskTicket;

        // owner
        private bool _isHashServiceOwner;

        #endregion private fields

        /// <summary>
        ///     Does not assume ownership of hash service.
        ///     Using constructor for subsequent states.
        /// </summary>
        protected HandshakeConnectionStateBase(IHandshakeConnectionStateFactory handshakeConnectionStateFactory,
                                               IHandshakeMessageSerializer messageSerializer,
                                               HandshakeConnectionStateBase previousState,
                                               HandshakeState currentStateId)
            : this(handshakeConnectionStateFactory, messageSerializer, previousState.EndPointRole, currentStateId,
                   previousState.HashService, previousState.TlsConnectionId, previousState) {
            // The private constructor marks this state as owner whenever the inherited hash
            // service is present. Clearing the flag leaves disposal of that service to the state
            // that received it through the first-state constructor or the HashService setter.
            _isHashServiceOwner = false;
        }

        /// <summary>
        /// Both public paths lead here. A previous state means a chained state, and None means the
        /// first state of a connection.
        /// </summary>
        private HandshakeConnectionStateBase(IHandshakeConnectionStateFactory handshakeConnectionStateFactory,
                                             IHandshakeMessageSerializer messageSerializer,
                                             EndPointRole endPointRole,
                                             HandshakeState stateId,
                                             Optional<IHashService> hashService,
                                             long tlsConnectionId,
                                             Optional<HandshakeConnectionStateBase> previousState) {
            if (handshakeConnectionStateFactory == null)
                throw new ArgumentNullException("handshakeConnectionStateFactory");
            if (messageSerializer == null)
                throw new ArgumentNullException("messageSerializer");
            if (endPointRole == EndPointRole.Unknown)
                throw new ArgumentException("endPointRole");
            if (stateId == HandshakeState.Unknown)
                throw new ArgumentException("state");
            if (hashService == null)
                throw new ArgumentNullException("hashService");

            _handshakeConnectionStateFactory = handshakeConnectionStateFactory;
            _messageSerializer = messageSerializer;
            _endPointRole = endPointRole;
            _stateId = stateId;

            _hashService = hashService;
            // The state becomes owner only when a hash service is actually supplied. With None,
            // this state has nothing to dispose.
            _isHashServiceOwner = hashService.Match((service) => true, () => false);

            // Reference-type collections are shared rather than copied, so a message stored
            // through any state in the chain is visible to all of them. The finished-message count
            // and the last secret are copied by value.
            previousState.Match(state => {
                _previousState = state;

                _messages = state._messages;
                _history = state._history;

                _lastTlsSecret = state.LastTlsSecrets;
                _finishedMessagesCount = state._finishedMessagesCount;

                _tlsSecrets = state._tlsSecrets;
                _log = state.Log;

                _pskTickets = state._pskTickets;
                // This goes through the property setter, which checks the disposed flag. That
                // check is harmless here because the flag is still false during construction.
                SelectedPskTicket = state.SelectedPskTicket;
            }, () => {
                // A first state starts with an empty queue, history, secrets dictionary and ticket
                // list, and a Finished count of zero.
                _messages = new Queue<HandshakeMessageBase>();
                _previousState = Optional.None<IHandshakeConnectionState>();
                _history = new Stack<IHandshakeConnectionState>();

                _lastTlsSecret = new Optional<KeyScheduleResultBase>();
                _finishedMessagesCount = 0;
                _tlsSecrets = new Dictionary<KeyScheduleType, KeyScheduleResultBase>();

                _pskTickets = new ThreadSafeMinimalisticList<PskTicketWithKeySchedule>();
                SelectedPskTicket = Optional<PskTicketWithKeySchedule>.None;
            });

            // The push comes after the collections are assigned, so a first state pushes onto its
            // own new stack and a chained state pushes onto the inherited one.
            _history.Push(this);

            _tlsConnectionId = tlsConnectionId;
        }

        /// <summary>
        /// This is the constructor for the first state of a connection. Passing -1 as the
        /// connection id lets the TlsConnectionId setter assign the real id later.
        /// </summary>
        protected HandshakeConnectionStateBase(IHandshakeConnectionStateFactory handshakeConnectionStateFactory,
                                               IHandshakeMessageSerializer messageSerializer,
                                               EndPointRole endPointRole,
                                               HandshakeState stateId,
                                               long tlsConnectionId,
                                               Optional<IHashService> hashService)
            : this(handshakeConnectionStateFactory, messageSerializer, endPointRole, stateId,
                   hashService, tlsConnectionId, Optional<HandshakeConnectionStateBase>.None) {
        }

        #region IDisposable

        /// <summary>
        /// Repeated calls do nothing. Any exception thrown by Dispose(bool) is logged at Verbose
        /// level and swallowed, and the state is marked disposed even when cleanup fails.
        /// </summary>
        public void Dispose() {
            if (_disposed)
                return;

            try {
                Dispose(true);
            }
            catch (Exception e) {
                (_log ?? NullLogWriter.Instance).WriteFormat(LogLevel.Verbose, "TLS", "HandshakeConnectionState - Exception while disposing: {0}", e);
            }
            finally {
                // Clearing the log after the catch block means the fallback on the catch path
                // still had the configured log writer available.
                _log = null;
                _disposed = true;
            }
        }

        #endregion IDisposable

        #region IEquatable

        /// <summary>
        /// Only this instance is checked for disposal. The other instance's fields are read
        /// directly, so a disposed argument does not throw.
        /// </summary>
        public bool Equals(HandshakeConnectionStateBase other) {
            ThrowIfDisposed();

            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // The message queues and secrets are ignored here. Two states with the same state id
            // and connection id are equal even if their histories differ.
            return _stateId == other._stateId && _tlsConnectionId == other._tlsConnectionId;
        }

        #endregion IEquatable

        #region IHandshakeConnectionState

        /// <summary>
        /// The getter returns the Optional itself. A state without a hash service returns None
        /// rather than null.
        /// </summary>
        public Optional<IHashService> HashService {
            get {
                ThrowIfDisposed();
                return _hashService;
            }
            protected set {
                ThrowIfDisposed();
                // A newly supplied service is brought up to date by feeding it, in order, every
                // stored non-pseudo message up to and including the second Finished. For example,
                // a queue of [start pseudo, ClientHello, ServerHello] hashes ClientHello and then
                // ServerHello.
                _hashService = value.Select((IHashService service) => {
                                                return getHandshakeMessagesForTranscriptHash()
                                                        .Aggregate(service,
                                                                   (hashService, message) => {
                                                                       hashService.HashData(
                                                                           message.TranscriptRawData);
                                                                       return hashService;
                                                                   });
                                            });
                // Setting a value makes this state the owner, so Dispose will release the service.
                // Setting None gives up ownership.
                _isHashServiceOwner = value.IsSome;
            }
        }

        /// <summary>
        /// Never returns null. When no log has been assigned, or after disposal clears it, the
        /// getter falls back to the null log writer.
        /// </summary>
        public ILog Log {
            get {
                ThrowIfDisposed();
                return _log ?? NullLogWriter.Instance;
            }
            internal set {
                ThrowIfDisposed();
                _log = value;
            }
        }

        protected IHandshakeConnectionStateFactory HandshakeConnectionStateFactory {
            get {
                ThrowIfDisposed();
                return _handshakeConnectionStateFactory;
            }
        }

        /// <summary>
        /// The caller receives the shared list itself, not a copy, so changes made through it are
        /// seen by every state in the chain.
        /// </summary>
        public ThreadSafeMinimalisticList<PskTicketWithKeySchedule> PskTickets {
            get {
                ThrowIfDisposed();
                return _pskTickets;
            }
        }

        /// <summary>
        /// Every HandleMessage overload follows the same pattern. A disposed state or a null
        /// message throws directly to the caller, while any exception inside the DoHandleMessage
        /// override is turned into an internal-error alert result.
        /// </summary>
        public Tls13Result<HandshakeTransitionResult> HandleMessage(ClientHandshakeStartPseudoMessage message) {
            ThrowIfDisposed();

            if (message == null) {
                throw new ArgumentNullException("message");
            }

            // The guard surrounds only the dispatch, so the argument and disposal exceptions above
            // are not converted into alerts.
            return FuncUtils.WithExceptionGuard(() => DoHandleMessage(message),
                                                exception =>
                                                    Tls13Error
                                                        .CreateInternalServerErrorAlert(exception));
        }

        public Tls13Result<HandshakeTransitionResult> HandleMessage(KeyUpdateMessage message) {
            ThrowIfDisposed();

            if (message == null) {
                throw new ArgumentNullException("message");
            }

            return FuncUtils.WithExceptionGuard(() => DoHandleMessage(message),
                                                exception =>
                                                    Tls13Error
                                                        .CreateInternalServerErrorAlert(exception));
        }

        public Tls13Result<HandshakeTransitionResult> HandleMessage(CertificateRequestMessage message) {
            ThrowIfDisposed();

            if (message == null) {
                throw new ArgumentNullException("message");
            }

            return FuncUtils.WithExceptionGuard(() => DoHandleMessage(message),
                                                exception =>
                                                    Tls13Error
                                                        .CreateInternalServerErrorAlert(exception));
        }

        public Tls13Result<HandshakeTransitionResult> HandleMessage(CertificateMessage message) {
            ThrowIfDisposed();

            if (message == null) {
                throw new ArgumentNullException("message");
            }

            return FuncUtils.WithExceptionGuard(() => DoHandleMessage(message),
                                                exception =>
                                                    Tls13Error
                                                        .CreateInternalServerErrorAlert(exception));
        }

        public Tls13Result<HandshakeTransitionResult> HandleMessage(CertificateVerifyMessage message) {
            ThrowIfDisposed();

            if (message == null) {
                throw new ArgumentNullException("message");
            }

            return FuncUtils.WithExceptionGuard(() => DoHandleMessage(message),
                                                exception =>
                                                    Tls13Error
                                                        .CreateInternalServerErrorAlert(exception));
        }

        public Tls13Result<HandshakeTransitionResult> HandleMessage(ServerHelloMessage message) {
            ThrowIfDisposed();

            if (message == null) {
                throw new ArgumentNullException("message");
            }

            return FuncUtils.WithExceptionGuard(() => DoHandleMessage(message),
                                                exception =>
                                                    Tls13Error
                                                        .CreateInternalServerErrorAlert(exception));
        }

        public Tls13Result<HandshakeTransitionResult> HandleMessage(EncryptedExtensionsMessage message) {
            ThrowIfDisposed();

            if (message == null) {
                throw new ArgumentNullException("message");
            }

            return FuncUtils.WithExceptionGuard(() => DoHandleMessage(message),
                                                exception =>
                                                    Tls13Error
                                                        .CreateInternalServerErrorAlert(exception));
        }

        public Tls13Result<HandshakeTransitionResult> HandleMessage(FinishedMessage message) {
            ThrowIfDisposed();

            if (message == null) {
                throw new ArgumentNullException("message");
            }

            return FuncUtils.WithExceptionGuard(() => DoHandleMessage(message),
                                                exception =>
                                                    Tls13Error
                                                        .CreateInternalServerErrorAlert(exception));
        }

        public Tls13Result<HandshakeTransitionResult> HandleMessage(NewSessionTicketMessage message) {
            ThrowIfDisposed();

            if (message == null) {
                throw new ArgumentNullException("message");
            }

            return FuncUtils.WithExceptionGuard(() => DoHandleMessage(message),
                                                exception =>
                                                    Tls13Error
                                                        .CreateInternalServerErrorAlert(exception));
        }

        public Tls13Result<HandshakeTransitionResult> HandleMessage(ClientHelloMessage message) {
            ThrowIfDisposed();

            if (message == null) {
                throw new ArgumentNullException("message");
            }

            return FuncUtils.WithExceptionGuard(() => DoHandleMessage(message),
                                                exception =>
                                                    Tls13Error
                                                        .CreateInternalServerErrorAlert(exception));
        }

        public Tls13Result<HandshakeTransitionResult> HandleMessage(EndOfEarlyDataMessage message) {
            ThrowIfDisposed();

            if (message == null) {
                throw new ArgumentNullException("message");
            }

            return FuncUtils.WithExceptionGuard(() => DoHandleMessage(message),
                                                exception =>
                                                    Tls13Error
                                                        .CreateInternalServerErrorAlert(exception));
        }

        /// <summary>
        /// Unlike most message types, this one has a base handler that moves the state to
        /// ClientDisconnected instead of rejecting the message.
        /// </summary>
        public Tls13Result<HandshakeTransitionResult> HandleMessage(ClientDisconnectedPseudoMessage message) {
            ThrowIfDisposed();

            if (message == null) {
                throw new ArgumentNullException("message");
            }

            return FuncUtils.WithExceptionGuard(() => DoHandleMessage(message),
                                                exception =>
                                                    Tls13Error
                                                        .CreateInternalServerErrorAlert(exception));
        }

        /// <summary>
        /// The lookup uses the dictionary shared across the chain, so secrets stored by an earlier
        /// state are found here as well.
        /// </summary>
        public virtual Optional<KeyScheduleResultBase> TryGetTlsSecrets(KeyScheduleType keyScheduleType) {
            ThrowIfDisposed();
            return _tlsSecrets.TryGetValue(keyScheduleType);
        }

        /// <summary>
        /// Returns the entry that was removed without disposing it, so the caller becomes
        /// responsible for it. A missing key leaves the dictionary unchanged.
        /// </summary>
        public virtual Optional<KeyScheduleResultBase> RemoveTlsSecrets(KeyScheduleType keyScheduleType) {
            ThrowIfDisposed();

            var secrets = TryGetTlsSecrets(keyScheduleType);
            _tlsSecrets.Remove(keyScheduleType);

            return secrets;
        }

        /// <summary>
        /// Disposes every stored secret, empties the shared dictionary and clears LastTlsSecrets.
        /// This affects all states that share the dictionary.
        /// </summary>
        public void DestroyAllSecrets() {
            ThrowIfDisposed();

            _tlsSecrets.Run(pair => pair.Value.Dispose());
            _tlsSecrets.Clear();

            // The setter does nothing to the dictionary when given an empty value. Here it only
            // resets the last-secret field.
            LastTlsSecrets = new Optional<KeyScheduleResultBase>();
        }

        /// <summary>
        /// Setting a value also stores it in the shared dictionary under its own type and replaces
        /// any earlier entry of that type.
        /// </summary>
        public Optional<KeyScheduleResultBase> LastTlsSecrets {
            get {
                ThrowIfDisposed();
                return _lastTlsSecret;
            }
            protected set {
                ThrowIfDisposed();

                _lastTlsSecret = value;
                _lastTlsSecret.Match(secrets => {
                                         // The earlier entry is removed first because
                                         // Dictionary.Add throws on a duplicate key. The removed
                                         // entry is not disposed here.
                                         RemoveTlsSecrets(secrets.Type);
                                         _tlsSecrets.Add(secrets.Type, secrets);
                                     },
                                     () => { });
            }
        }

        /// <summary>
        /// The id can be written only once. For example, with an initial value of -1, setting 5
        /// succeeds, then setting 6 throws InvalidOperationException.
        /// </summary>
        public long TlsConnectionId {
            get {
                ThrowIfDisposed();
                return _tlsConnectionId;
            }
            protected set {
                ThrowIfDisposed();

                if (_tlsConnectionId != -1)
                    throw new InvalidOperationException();
                // A negative value is rejected, so -1 can never be assigned again through this
                // setter.
                if (value < 0)
                    throw new ArgumentException("value");

                _tlsConnectionId = value;
            }
        }

        /// <summary>
        /// Stack enumeration is last-in-first-out, so this yields the newest state first and the
        /// first state of the chain last.
        /// </summary>
        public IEnumerable<IHandshakeConnectionState> History {
            get {
                ThrowIfDisposed();
                return _history;
            }
        }

        public Optional<IHandshakeConnectionState> PreviousState {
            get {
                ThrowIfDisposed();
                return _previousState;
            }
        }

        /// <summary>
        /// Enumerates the shared queue in the order messages were stored, including pseudo
        /// messages.
        /// </summary>
        public IEnumerable<HandshakeMessageBase> HandshakeMessages {
            get {
                ThrowIfDisposed();
                return _messages;
            }
        }

        public EndPointRole EndPointRole {
            get {
                ThrowIfDisposed();
                return _endPointRole;
            }
        }

        public HandshakeState StateId {
            get {
                ThrowIfDisposed();
                return _stateId;
            }
        }

        // helper method
        public virtual IEnumerable<TMessage> GetHandshakeMessages<TMessage>()
            where TMessage : HandshakeMessageBase {
            // These helpers skip the disposed check and filter the shared queue by runtime type.
            return _messages.OfType<TMessage>();
        }

        // helper method
        public virtual Optional<TMessage> GetHandshakeMessage<TMessage>()
            where TMessage : HandshakeMessageBase {
            // SingleOrDefault throws InvalidOperationException when the queue holds more than one
            // message of the requested type.
            return _messages.OfType<TMessage>().SingleOrDefault();
        }

        public IHandshakeMessageSerializer MessageSerializer {
            get {
                ThrowIfDisposed();
                return _messageSerializer;
            }
        }

        /// <summary>
        /// The setter is public, and the value is copied into each later state at construction
        /// rather than shared with it.
        /// </summary>
        public Optional<PskTicketWithKeySchedule> SelectedPskTicket {
            get {
                ThrowIfDisposed();
                return _selectedPskTicket;
            }
            set {
                ThrowIfDisposed();
                _selectedPskTicket = value;
            }
        }

        /// <summary>
        /// The runtime types must match exactly, so two different state subclasses never compare
        /// equal even when their ids match.
        /// </summary>
        public override bool Equals(object obj) {
            ThrowIfDisposed();
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return obj.GetType() == GetType() && Equals((HandshakeConnectionStateBase) obj);
        }

        /// <summary>
        /// Combines the same two fields that Equals compares, and unchecked arithmetic lets
        /// overflow wrap. For example, state id 3 and connection id 5 give (3*397)^5 = 1191^5 =
        /// 1186.
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                var hashCode = (int) _stateId;
                hashCode = (hashCode * 397) ^ _tlsConnectionId.GetHashCode();
                return hashCode;
            }
        }

        public override string ToString() {
            return string.Format("StateId: {0}", _stateId);
        }

        /// <summary>
        /// Every message is queued, but only non-pseudo messages stored before the second Finished
        /// are hashed and counted. For example, after both Finished messages are counted, a
        /// NewSessionTicket is queued but not hashed.
        /// </summary>
        public virtual Tls13Result<Unit> StoreMessage(HandshakeMessageBase handshakeMessage) {
            if (handshakeMessage == null) {
                throw new ArgumentNullException("handshakeMessage");
            }
            // The count is taken from this state's own field. A message stored through another
            // state in the chain does not change this state's count.
            if (!(handshakeMessage.IsPseudoMessage || isTranscriptHashFinished())) {
                _hashService.Match(
                                   service => service.HashData(
                                                               handshakeMessage.TranscriptRawData),
                                   () => { });
                // A Finished message is counted only when it is also hashed, so the count stops at
                // two.
                if (handshakeMessage.Header.MessageType == HandshakeMessageType.Finished) {
                    _finishedMessagesCount++;
                }
            }
            _messages.Enqueue(handshakeMessage);

            return Unit.Default;
        }

        /// <summary>
        /// Writes the serialized view back onto the message's RawData and returns the same
        /// instance, so the message is changed in place.
        /// </summary>
        public virtual Tls13Result<HandshakeMessageBase> SerializeMessage(HandshakeMessageBase handshakeMessage) {
            var view = MessageSerializer.Serialize(handshakeMessage);
            handshakeMessage.RawData = view;
            return handshakeMessage;
        }

        #endregion IHandshakeConnectionState

        #region Protected methods

        /// <summary>
        /// Almost every public member calls this first. The message helpers, StoreMessage,
        /// SerializeMessage, GetHashCode and ToString do not.
        /// </summary>
        protected virtual void ThrowIfDisposed() {
            if (_disposed) {
                Tls13Tools.ThrowDisposedException(GetType());
            }
        }

        /// <summary>
        /// A state that is already ClientDisconnected returns itself. Any other state asks the
        /// factory to build a ClientDisconnected state chained from this one.
        /// </summary>
        protected virtual Tls13Result<HandshakeTransitionResult>
                DoHandleMessage(ClientDisconnectedPseudoMessage message) {
            return StateId == HandshakeState.ClientDisconnected
                           ? new HandshakeTransitionResult(this)
                           : new HandshakeTransitionResult(
                                 HandshakeConnectionStateFactory.CreateState(this,
                                                                             HandshakeState
                                                                                 .ClientDisconnected));
        }

        /// <summary>
        /// This default, and each one below except the start pseudo message, rejects the message
        /// with an unexpected-message alert named after its type. A state must override the
        /// handlers for the messages it accepts.
        /// </summary>
        protected virtual Tls13Result<HandshakeTransitionResult>
                DoHandleMessage(CertificateRequestMessage message) {
            return
                Tls13Error.CreateUnexpectedMessageAlert(Tls13EnumHelper.ToString(message.Header.MessageType));
        }

        protected virtual Tls13Result<HandshakeTransitionResult> DoHandleMessage(CertificateMessage message) {
            return
                Tls13Error.CreateUnexpectedMessageAlert(Tls13EnumHelper.ToString(message.Header.MessageType));
        }

        protected virtual Tls13Result<HandshakeTransitionResult>
                DoHandleMessage(CertificateVerifyMessage message) {
            return
                Tls13Error.CreateUnexpectedMessageAlert(Tls13EnumHelper.ToString(message.Header.MessageType));
        }

        protected virtual Tls13Result<HandshakeTransitionResult> DoHandleMessage(ServerHelloMessage message) {
            return
                Tls13Error.CreateUnexpectedMessageAlert(Tls13EnumHelper.ToString(message.Header.MessageType));
        }

        protected virtual Tls13Result<HandshakeTransitionResult> DoHandleMessage(FinishedMessage message) {
            return
                Tls13Error.CreateUnexpectedMessageAlert(Tls13EnumHelper.ToString(message.Header.MessageType));
        }

        protected virtual Tls13Result<HandshakeTransitionResult>
                DoHandleMessage(NewSessionTicketMessage message) {
            return
                Tls13Error.CreateUnexpectedMessageAlert(Tls13EnumHelper.ToString(message.Header.MessageType));
        }

        protected virtual Tls13Result<HandshakeTransitionResult>
                DoHandleMessage(ClientHelloMessage message) {
            return
                Tls13Error.CreateUnexpectedMessageAlert(Tls13EnumHelper.ToString(message.Header.MessageType));
        }

        protected virtual Tls13Result<HandshakeTransitionResult>
                DoHandleMessage(EndOfEarlyDataMessage message) {
            return
                Tls13Error.CreateUnexpectedMessageAlert(Tls13EnumHelper.ToString(message.Header.MessageType));
        }

        protected virtual Tls13Result<HandshakeTransitionResult>
                DoHandleMessage(ClientHandshakeStartPseudoMessage message) {
            // The start pseudo message carries no wire type to report, so its default is an
            // internal-error alert with no exception attached.
            return Tls13Error.CreateInternalServerErrorAlert(Optional<Exception>.None);
        }

        protected virtual Tls13Result<HandshakeTransitionResult> DoHandleMessage(KeyUpdateMessage message) {
            return
                Tls13Error.CreateUnexpectedMessageAlert(Tls13EnumHelper.ToString(message.Header.MessageType));
        }

        protected virtual Tls13Result<HandshakeTransitionResult>
                DoHandleMessage(EncryptedExtensionsMessage message) {
            return
                Tls13Error.CreateUnexpectedMessageAlert(Tls13EnumHelper.ToString(message.Header.MessageType));
        }
        /*
         * Checks only that toBeCheckedExtensions contains only known extensions
         * and no incompatible duplicate extension pair.
         */

        protected Tls13Result<Unit> CheckMessageExtensions(ArrayView<Extension> knownExtensions,
                                                           ArrayView<Extension> toBeCheckedExtensions) {
            // Groups the extensions by type so that any repeated type can be found.
            var incompatibleExtensions = toBeCheckedExtensions.GroupBy(extension => extension.ExtensionType)
                                                              .ToArray();
            var incompatibleGrouping =
                incompatibleExtensions.FirstOrDefault(grouping => grouping.Count() > 1);
            // Duplicates are checked before unknown types. For example, [KeyShare, KeyShare,
            // SupportedVersions] fails here with an illegal-parameter alert that names KeyShare.
            if (incompatibleExtensions.Any(grouping => grouping.Count() > 1)
                && incompatibleGrouping != null) {
                return
                    Tls13Error.CreateIllegalParameterAlert(
                                                           $"HandshakeConnectionStateBase/{nameof(CheckMessageExtensions)} - " +
                                                           $"Unexpected number of extensions {Tls13EnumHelper.ToString(incompatibleGrouping.Key)}" +
                                                           $". Expected 1 instance.");
            }

            // This is the set difference of extension types. For example, checking
            // [SupportedVersions, Cookie] against known [SupportedVersions] leaves [Cookie], which
            // produces an unsupported-extension alert.
            var unknownExtensions = toBeCheckedExtensions.Select(extension => extension.ExtensionType)
                                                         .Except(
                                                                 knownExtensions.Select(
                                                                                        extension =>
                                                                                        extension
                                                                                            .ExtensionType))
                                                         .ToArray();

            // An empty list, or one whose types all appear in the known list, passes the check.
            if (!unknownExtensions.Any()) {
                return Unit.Default;
            }

            return
                Tls13Error.CreateUnsupportedExtensionAlert(Tls13EnumHelper.ToString(
                                                                                unknownExtensions.First()));
        }

        /// <summary>
        /// Relies on the shared queue holding exactly one start pseudo message. An override service
        /// set in its handshake settings is used in preference to the default.
        /// </summary>
        protected ICertificateService SelectCertificateService(ICertificateService defaultService) {
            return
                GetHandshakeMessage<ClientHandshakeStartPseudoMessage>()
                    .UnsafeGetValue()
                    .HandshakeSettings
                    .OverrideCertificateService.GetValueOrElse(defaultService);
        }

        /// <summary>
        /// In a chain A→B→C, disposing C releases its own hash service if it owns one and then
        /// disposes B, which disposes A. Only A, which has no predecessor, disposes and clears the
        /// shared secrets and messages.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                if (_isHashServiceOwner) {
                    _hashService.Match(service => service.Dispose(), () => { });
                }
                _previousState.Match(state => state.Dispose(),
                                     () => {
                                         _tlsSecrets.Values.Run(secret => secret.EnableDispose()
                                                                                .Dispose());
                                         _tlsSecrets.Clear();
                                         _messages.Run(message => message.Dispose());
                                         _messages.Clear();
                                     });
            }
        }

        /// <summary>
        /// Evaluated lazily, so the work happens only while the HashService setter enumerates it.
        /// Each Finished message is yielded before the loop stops at the second one.
        /// </summary>
        private IEnumerable<HandshakeMessageBase> getHandshakeMessagesForTranscriptHash() {
            int finishedMessagesCount = 0;
            foreach (HandshakeMessageBase message in HandshakeMessages) {
                if (message.IsPseudoMessage) {
                    continue;
                }
                yield return message;
                if (message.Header.MessageType == HandshakeMessageType.Finished) {
                    finishedMessagesCount++;
                }
                if (finishedMessagesCount == 2) {
                    yield break;
                }
            }
            // This line is reached only when the whole queue is walked, which means fewer than two
            // Finished messages were found. It then overwrites this state's count.
            _finishedMessagesCount = finishedMessagesCount;
        }

        /// <summary>
        /// Two counted Finished messages mark the end of the transcript, and after that
        /// StoreMessage stops hashing.
        /// </summary>
        private bool isTranscriptHashFinished() {
            return _finishedMessagesCount == 2;
        }

        #endregion Protected methods
    }
}
