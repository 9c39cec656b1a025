/*
 * Creates the client-side TLS 1.3 handshake state objects. The constructor takes each crypto and
 * serialization service from the supplied overrides or from a default. It wires shared instances,
 * such as the key schedule deriver and the hash service provider, into the services that depend on
 * them. It then fills a table that maps each HandshakeState to a lambda building that state from
 * the previous one. CreateClientInitialState starts a handshake at ClientStart, and every state
 * receives this factory so it can later ask CreateState for its successor; Dispose releases the
 * services and empties the table, after which both creation methods throw.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.CryptoServices.MessageIntegrity;
using Rebex.Net.Tls13.CryptoServices.PresharedKey;
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client;
using Rebex.Net.Tls13.HandshakeProtocol.Processors;
using Rebex.Net.Tls13.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates
{
   internal class HandshakeConnectionStateFactory : IHandshakeConnectionStateFactory, IDisposable
   {
      #region Fields

      private readonly IAeadTransformProvider _aeadTransformProvider;
      private readonly ICertificateService _certificateService;
      /// <summary>
      /// Maps each of the nine client states to a builder that takes the previous state; only these
      /// keys can be created, and the map is emptied on dispose.
      /// </summary>
      private readonly ConcurrentDictionary<HandshakeState, Func<HandshakeConnectionStateBase, HandshakeConnectionStateBase>> _factories;
      private readonly HandshakeSecretDeriverProvider _handshakeSecretDeriverProvider;
      private readonly IHandshakeMessageSerializer _handshakeSerializer;
      private readonly IHashServiceProvider _hashServiceProvider;
      private readonly IKeyScheduleService _keyScheduleService;
      private readonly IKeyScheduleDeriver _keyScheduleDeriver;
      private readonly IPrivatePublicKeyPairGenerator _privatePublicKeyGenerator;
      private readonly IClientVerifyFinishedDataService _verifyFinishedDataService;
      private readonly IPskSessionTicketService _pskSessionTicketService;
      private readonly IPskBinderEntryService _binderEntryService;
      private bool _disposed;

      #endregion

      #region Initialization

      public HandshakeConnectionStateFactory(Tls13ServicesOverrides servicesOverrides)
      {
         // Each GetValueOrElse argument is constructed before the call, so a default instance is
         // built even when an override exists. The deriver, hash provider, secret deriver provider
         // and AEAD provider are assigned first because the default key schedule service below
         // receives them. The finished-data, ticket and binder services reuse the same instances.
         _keyScheduleDeriver = servicesOverrides.KeyScheduleDeriver.GetValueOrElse(new KeyScheduleDeriver());
         _hashServiceProvider = servicesOverrides.HashServiceProvider.GetValueOrElse(new HashServiceProvider());
         _handshakeSecretDeriverProvider = servicesOverrides.HandshakeSecretDeriverProvider.GetValueOrElse(new HandshakeSecretDeriverProvider());
         _aeadTransformProvider = servicesOverrides.AeadTransformProvider.GetValueOrElse(new AeadTransformProvider());
         // An overridden key schedule service is used as supplied, so it need not share the
         // deriver and providers held in these fields.
         _keyScheduleService = servicesOverrides.KeySchedule.GetValueOrElse(new KeyScheduleService(_keyScheduleDeriver, _handshakeSecretDeriverProvider, _hashServiceProvider,
                                                                                         _aeadTransformProvider));
         _privatePublicKeyGenerator = servicesOverrides.PrivatePublicKeyGenerator.GetValueOrElse(new PrivatePublicKeyPairGenerator());
         _verifyFinishedDataService = servicesOverrides.VerifyFinishedDataService.GetValueOrElse(new VerifyFinishedDataService(_keyScheduleDeriver, _hashServiceProvider));
         _certificateService = servicesOverrides.CertificateService.GetValueOrElse(new CertificateService());
         _handshakeSerializer = servicesOverrides.HandshakeSerializer.GetValueOrElse(createHandshakeSerializer());
         _pskSessionTicketService = servicesOverrides.PskSessionTicketService.GetValueOrElse(new PskSessionTicketService(_keyScheduleDeriver, _hashServiceProvider, _keyScheduleService));
         _binderEntryService = servicesOverrides.PskBinderEntryService.GetValueOrElse(new PskBinderEntryService(_hashServiceProvider,
                                                                                                                _keyScheduleDeriver));
         // The builders read the fields, so every state created by this factory shares the same
         // service instances. ClientStart ignores its argument because it is the first state, and
         // it alone gets a fresh RandomBytesGenerator on each creation.
         var tableToFactories = new Dictionary<HandshakeState, Func<HandshakeConnectionStateBase, HandshakeConnectionStateBase>>
         {
            { HandshakeState.ClientStart, 
               (_) => new ClientStartState(this, _handshakeSerializer, -1, new RandomBytesGenerator(), _privatePublicKeyGenerator, _pskSessionTicketService, _binderEntryService) },
            { HandshakeState.ClientWaitForServerHello, 
               (previousState) => new ClientWaitForServerHelloState(this, previousState, _handshakeSerializer, _privatePublicKeyGenerator, _hashServiceProvider, _keyScheduleService, _binderEntryService) },
            { HandshakeState.ClientWaitForEncryptedExtensions, 
               (previousState) => new ClientWaitForEncryptedExtensionsState(this, previousState, _handshakeSerializer) },
            { HandshakeState.ClientWaitForCertificateRequestOrCertificate, 
               (previousState) => new ClientWaitForCertificateRequestOrCertificateState(this, _handshakeSerializer, previousState) },
            { HandshakeState.ClientWaitForCertificate, 
               (previousState) => new ClientWaitForCertificateState(this, previousState, _handshakeSerializer, HandshakeState.ClientWaitForCertificate) },
            { HandshakeState.ClientWaitForCertificateVerify, 
               (previousState) => new ClientWaitForCertificateVerifyState(this, previousState, _handshakeSerializer, _certificateService) },
            { HandshakeState.ClientWaitForFinished, 
               (previousState) => new ClientWaitForFinishedState(this, previousState, _handshakeSerializer, _keyScheduleService, _verifyFinishedDataService, _certificateService) },
            { HandshakeState.ClientConnected,
               (previousState) => new ClientConnectedState(this, previousState, _handshakeSerializer, _keyScheduleService, _certificateService, _verifyFinishedDataService, _pskSessionTicketService, _hashServiceProvider)},
            { HandshakeState.ClientDisconnected,
               (previousState) => new ClientDisconnectedState(this, previousState, _handshakeSerializer) }
         };
         // Copied into a ConcurrentDictionary so lookups can run concurrently; after this the
         // table changes only through Clear on dispose.
         _factories = new ConcurrentDictionary<HandshakeState, Func<HandshakeConnectionStateBase, HandshakeConnectionStateBase>>(tableToFactories);

         _disposed = false;
      }

      /// <summary>
      /// Each service is then whatever Tls13ServicesOverrides.Empty supplies, or the default where
      /// it supplies none.
      /// </summary>
      public HandshakeConnectionStateFactory() : this(Tls13ServicesOverrides.Empty)
      {
      }

      #endregion

      #region Other

      /// <summary>
      /// The log is checked before the disposed check, so a null log throws ArgumentNullException
      /// even on a disposed factory. The ClientStart builder receives a null previous state. The
      /// new state is tied to tlsConnectionId and given the log before it is returned.
      /// </summary>
      public virtual IHandshakeConnectionState CreateClientInitialState(int tlsConnectionId, ILog log)
      {
         if (log == null)
         {
            throw new ArgumentNullException(nameof(log));
         }

         ThrowIfDisposed();

         // The ClientStart builder always returns a ClientStartState, so this as cast yields a
         // non-null value.
         var start = createState(null, HandshakeState.ClientStart) as ClientStartState;
         start.AssociateWithTlsConnection(tlsConnectionId);
         start.Log = log;
         return start;
      }

      /// <summary>
      /// previousState must derive from HandshakeConnectionStateBase, or the cast throws
      /// InvalidCastException; a null previousState is passed on to the builder unchanged.
      /// newStateId must be one of the keys registered in the constructor.
      /// </summary>
      public virtual IHandshakeConnectionState CreateState(IHandshakeConnectionState previousState, HandshakeState newStateId)
      {
         ThrowIfDisposed();

         return createState((HandshakeConnectionStateBase)previousState, newStateId);
      }

      #endregion

      #region IDisposable implementation

      /// <summary>
      /// Repeated calls return at once. The flag is set only after Dispose(bool) completes, so if a
      /// service disposal throws, the factory is not marked disposed.
      /// </summary>
      public void Dispose()
      {
         if (_disposed)
         {
            return;
         }

         Dispose(true);
         _disposed = true;
      }

      protected virtual void ThrowIfDisposed()
      {
         if (_disposed)
         {
            Tls13Tools.ThrowDisposedException(GetType());
         }
      }

      /// <summary>
      /// Disposes every service this factory holds, including any supplied through the overrides,
      /// so those instances belong to the factory once passed in. Clearing the table afterwards
      /// leaves createState with no builders.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
         if (disposing)
         {
            _aeadTransformProvider.Dispose();
            _certificateService.Dispose();
            _handshakeSecretDeriverProvider.Dispose();
            _hashServiceProvider.Dispose();
            _keyScheduleService.Dispose();
            _keyScheduleDeriver.Dispose();
            _privatePublicKeyGenerator.Dispose();
            _verifyFinishedDataService.Dispose();
            _pskSessionTicketService.Dispose();
            _binderEntryService.Dispose();
            _factories.Clear();
         }
      }

      #endregion

      #region Helpers

      /// <summary>
      /// Precondition: newStateId must be a registered key, because the builder returned by the
      /// lookup is invoked directly with the previous state.
      /// </summary>
      private IHandshakeConnectionState createState(HandshakeConnectionStateBase previousState, HandshakeState newStateId)
      {
         Func<HandshakeConnectionStateBase, HandshakeConnectionStateBase> factory;
         _factories.TryGetValue(newStateId, out factory);

         return factory(previousState);
      }

      /// <summary>
      /// Builds one serializer for each of ten handshake message types and hands the map to a
      /// HandshakeMessageSerializerSelector. That selector is itself an
      /// IHandshakeMessageSerializer, so states use one object for every message type.
      /// </summary>
      private static IHandshakeMessageSerializer createHandshakeSerializer()
      {
         var serializers = new Dictionary<Messages.HandshakeMessageType, IHandshakeMessageSerializer>
         {
            { Messages.HandshakeMessageType.Certificate, new CertificateSerializer() },
            { Messages.HandshakeMessageType.CertificateRequest, new CertificateRequestSerializer() },
            { Messages.HandshakeMessageType.CertificateVerify, new CertificateVerifySerializer() },
            { Messages.HandshakeMessageType.ClientHello, new ClientHelloSerializer() },
            { Messages.HandshakeMessageType.ServerHello, new ServerHelloSerializer() },
            { Messages.HandshakeMessageType.EncryptedExtensions, new EncryptedExtensionsSerializer() },
            { Messages.HandshakeMessageType.EndOfEarlyData, new EndOfEarlyDataSerializer() },
            { Messages.HandshakeMessageType.Finished, new FinishedSerializer() },
            { Messages.HandshakeMessageType.KeyUpdate, new KeyUpdateSerializer() },
            { Messages.HandshakeMessageType.NewSessionTicket, new NewSessionTicketSerializer() }
         };

         return new HandshakeMessageSerializerSelector(new ConcurrentDictionary<Messages.HandshakeMessageType, IHandshakeMessageSerializer>(serializers));
      }

      #endregion
   }
}
