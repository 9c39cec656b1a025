/*
 * Carries the outcome of one handshake transition: the next state and its id, and the messages to
 * send, each paired with a key schedule result. It also holds an optional certificate chain, PSK
 * session ticket and cipher. Every overload chains down to the five-argument constructor taking
 * message pairs, which fills omitted parts with None or an empty view; the properties are assigned
 * only there.
 */
using System;
using System.Linq;

using Rebex.Net.Tls13.CryptoServices.PresharedKey;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Security.Certificates;
using Rebex.Utils;
using Rebex.Utils.Functional;

using JetBrains.Annotations;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates
{
   internal class HandshakeTransitionResult
   {
      #region Initialization

      public HandshakeTransitionResult(IHandshakeConnectionState nextState, ArrayView<HandshakeMessageBase> toSendMessages)
         : this(nextState, toSendMessages, Optional<CertificateChain>.None)
      {
      }

      public HandshakeTransitionResult(IHandshakeConnectionState nextState, ArrayView<HandshakeMessageBase> toSendMessages, Optional<CertificateChain> certificate)
         : this(nextState, toSendMessages, certificate, Optional<TlsCipher>.None)
      {
      }

      /// <summary>
      /// Wraps each plain message in a pair whose key schedule is nextState.LastTlsSecrets. The
      /// two-argument pair constructor is used, so these pairs neither own nor dispose that
      /// schedule; ToArray runs the wrapping immediately, once per message.
      /// </summary>
      public HandshakeTransitionResult(IHandshakeConnectionState nextState, ArrayView<HandshakeMessageBase> toSendMessages, Optional<CertificateChain> certificate, Optional<TlsCipher> tlsCipher)
         : this(nextState, toSendMessages.Select((message) => new HandshakeMessageKeyScheduleResultPair(message, nextState.LastTlsSecrets))
                                         .ToArray(),
                certificate, Optional<PskSessionTicket>.None, tlsCipher)
      {
      }

      public HandshakeTransitionResult([NotNull] IHandshakeConnectionState nextState)
         : this(nextState, Optional<TlsCipher>.None)
      {
      }

      /// <summary>
      /// A transition that sends no messages and carries no certificate, optionally reporting a
      /// cipher.
      /// </summary>
      public HandshakeTransitionResult([NotNull] IHandshakeConnectionState nextState, Optional<TlsCipher> tlsCipher)
         : this(nextState, ArrayView<HandshakeMessageBase>.Empty, Optional<CertificateChain>.None, tlsCipher)
      {
      }

      public HandshakeTransitionResult([NotNull] IHandshakeConnectionState nextState, Optional<CertificateChain> certificate)
         : this(nextState, ArrayView<HandshakeMessageBase>.Empty, certificate)
      {
      }

      public HandshakeTransitionResult([NotNull] IHandshakeConnectionState nextState, [NotNull] HandshakeMessageBase toSendMessage)
         : this(nextState, toSendMessage, Optional<CertificateChain>.None)
      {
      }

      /// <summary>
      /// The single message becomes a one-element array that is passed on as the message list.
      /// </summary>
      public HandshakeTransitionResult([NotNull] IHandshakeConnectionState nextState, [NotNull] HandshakeMessageBase toSendMessage,
                                       Optional<CertificateChain> certificate)
         : this(nextState, new[] { toSendMessage }, certificate)
      {
         if (toSendMessage == null)
         {
            throw new ArgumentNullException(nameof(toSendMessage));
         }
      }

      public HandshakeTransitionResult(IHandshakeConnectionState nextState, ArrayView<HandshakeMessageKeyScheduleResultPair> messageWithKeySchedulePairs)
         : this(nextState, messageWithKeySchedulePairs, Optional<CertificateChain>.None, Optional<PskSessionTicket>.None, Optional<TlsCipher>.None)
      {
      }

      /// <summary>
      /// The id and LastTlsSecrets are read from nextState once here, so they reflect that state at
      /// construction time. Null optionals are replaced with None so readers can match on them
      /// without null checks, and the message view is stored as given.
      /// </summary>
      public HandshakeTransitionResult(IHandshakeConnectionState nextState, ArrayView<HandshakeMessageKeyScheduleResultPair> messageWithKeySchedulePairs, Optional<CertificateChain> certificate, Optional<PskSessionTicket> pskTicket, Optional<TlsCipher> tlsCipher)
      {
         if (nextState == null)
         {
            throw new ArgumentNullException(nameof(nextState));
         }

         NextState = nextState;
         NextStateId = nextState.StateId;
         LastSeenTlsSecretsInState = nextState.LastTlsSecrets;
         ToBeSendMessages = messageWithKeySchedulePairs;
         Certificate = certificate ?? Optional<CertificateChain>.None;
         PskTicket = pskTicket ?? Optional<PskSessionTicket>.None;
         Cipher = tlsCipher ?? Optional<TlsCipher>.None;
      }

      /// <summary>
      /// A transition that delivers only a PSK session ticket, with no messages, certificate or
      /// cipher.
      /// </summary>
      public HandshakeTransitionResult(IHandshakeConnectionState nextState, Optional<PskSessionTicket> pskTicketOptional)
         : this(nextState, ArrayView<HandshakeMessageKeyScheduleResultPair>.Empty, Optional<CertificateChain>.None, pskTicketOptional, Optional<TlsCipher>.None)
      {
      }

      public HandshakeTransitionResult(IHandshakeConnectionState connectedState, ArrayView<HandshakeMessageKeyScheduleResultPair> handshakeMessageKeyScheduleResultPairs, Optional<CertificateChain> serverCertificate)
         : this(connectedState, handshakeMessageKeyScheduleResultPairs, serverCertificate, Optional<PskSessionTicket>.None, Optional<TlsCipher>.None)
      {
      }

      #endregion

      #region Properties

      public Optional<PskSessionTicket> PskTicket { get; private set; }
      public Optional<TlsCipher> Cipher { get; private set; }
      public HandshakeState NextStateId { get; private set; }
      public IHandshakeConnectionState NextState { get; private set; }
      /// <summary>
      /// Pairs built here from plain messages never own their key schedule; pairs passed in
      /// directly keep the ownership they were created with.
      /// </summary>
      public ArrayView<HandshakeMessageKeyScheduleResultPair> ToBeSendMessages { get; private set; }
      public Optional<CryptoServices.KeySchedule.KeyScheduleResultBase> LastSeenTlsSecretsInState { get; private set; }
      public Optional<CertificateChain> Certificate { get; private set; }

      #endregion

      #region Overrides of Object.ToString()

      /// <summary>
      /// Only the next state id appears; messages, secrets, certificate and cipher are left out of
      /// the text.
      /// </summary>
      public override string ToString()
      {
         return $"NextState: {NextStateId}";
      }

      #endregion
   }
}
