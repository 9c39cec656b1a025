/*
 * Client handshake state that handles the server's EncryptedExtensions message. It stores the
 * message and compares its extensions with those of the latest ClientHello. It then enforces the
 * early-data rules against the latest ServerHello. Finally it chooses the next state. A
 * ServerHello with a pre-shared key leads straight to ClientWaitForFinished. Otherwise the client
 * waits for the server's Certificate.
 */
using System;
using System.Linq;
using Rebex.Net.Tls13.HandshakeProtocol.ContentSerializers;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.HandshakeProtocol.Processors;
using Rebex.Net.Tls13.KeyExchange;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Net.Tls13.QuerySet;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils.Functional;
// ReSharper disable IdentifierTypo
// ReSharper disable StringLiteralTypo

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client
{
    internal class ClientWaitForEncryptedExtensionsState : HandshakeConnectionStateBase
    {
        public ClientWaitForEncryptedExtensionsState(
            IHandshakeConnectionStateFactory handshakeConnectionStateFactory,
            HandshakeConnectionStateBase previousState,
            IHandshakeMessageSerializer handshakeSerializer)
            : base(handshakeConnectionStateFactory, handshakeSerializer, previousState, HandshakeState.ClientWaitForEncryptedExtensions)
        {
        }

        protected override Tls13Result<HandshakeTransitionResult> DoHandleMessage(EncryptedExtensionsMessage message)
        {
            // Extension checks and the early-data check run after storing, against the last
            // ClientHello and ServerHello; either check failing stops the chain before a new state
            // is created.
            return
                StoreMessage(message)
                    .Select(storeMessageResult => new { storeMessageResult, clientHello = GetHandshakeMessages<ClientHelloMessage>().Last() })
                    .Select(a => new { a, serverHello = GetHandshakeMessages<ServerHelloMessage>().Last() })
                    .SelectMany(
                        a => CheckMessageExtensions(a.a.clientHello.Extensions, message.Extensions),
                        (a, checkExtensionsResult) => new { a, checkExtensionsResult })
                    .SelectMany(
                        a => checkPskEarlyData(message, a.a.serverHello),
                        (a, checkPskEarlyDataResult) => new { a, checkPskEarlyDataResult })
                    .Select(a => new { a, newState = selectNewState(a.a.a.serverHello) })
                    .Select(a => new HandshakeTransitionResult(a.newState));
        }

        /// <summary>
        /// TLS 1.3 allows early_data in EncryptedExtensions only when the server accepted the first
        /// offered PSK. For example, no early_data passes at once. Early_data without a ServerHello
        /// PSK fails. Early_data with SelectedIdentity 1 fails, and with SelectedIdentity 0 it
        /// passes.
        /// </summary>
        private static Tls13Result<Unit> checkPskEarlyData(EncryptedExtensionsMessage message, ServerHelloMessage serverHello)
        {
            bool isEarlyDataExtension = message.HasExtension(ExtensionType.EarlyData);

            if (!isEarlyDataExtension)
                return Unit.Default;

            bool hasPresharedKeyExtension = serverHello.HasPresharedKeyExtension;

            if (isEarlyDataExtension && !hasPresharedKeyExtension)
                return
                    Tls13Error.CreateIllegalParameterAlert(
                        "ClientWaitForEncryptedExtensionsState/checkPskEarlyData - Server sends EarlyDataIndication extension, but ServerHello does not contain PresharedKeyExtension.");

            // Reached only when the ServerHello has a PSK extension; Single throws if it holds
            // more than one PreSharedKey extension.
            PresharedKeyExtension psk = serverHello.GetExtensions(ExtensionType.PreSharedKey).Single().AsTypedExtension <PresharedKeyExtension>();
            ushort agreedPskIdentity = psk.SelectedIdentity;

            if (isEarlyDataExtension && agreedPskIdentity != 0)
                return
                    Tls13Error.CreateIllegalParameterAlert(
                        "ClientWaitForEncryptedExtensionsState/checkPskEarlyData - ServerHello PresharedKeyExtension.SelectedIdentity is not 0,but server sends early_data extension.");

            return Unit.Default;
        }

        /// <summary>
        /// In PSK mode the server sends no Certificate or CertificateVerify, so those waiting
        /// states are skipped.
        /// </summary>
        private IHandshakeConnectionState selectNewState(ServerHelloMessage serverHelloMessage)
        {
            return HandshakeConnectionStateFactory.CreateState(this, usingPskMode(serverHelloMessage) ? HandshakeState.ClientWaitForFinished : HandshakeState.ClientWaitForCertificate);
        }

        /// <summary>
        /// Only the presence of the PreSharedKey extension in the ServerHello decides the mode.
        /// </summary>
        private static bool usingPskMode(ServerHelloMessage serverHelloMessage)
        {
            return serverHelloMessage.HasPresharedKeyExtension;
        }
    }
}
