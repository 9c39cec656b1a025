using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.CryptoServices.MessageIntegrity;
using Rebex.Net.Tls13.CryptoServices.PresharedKey;
using Rebex.Net.Tls13.HandshakeProtocol.Configuration;
using Rebex.Net.Tls13.HandshakeProtocol.Configuration.Negotiators;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.HandshakeProtocol.Messages.Validators;
using Rebex.Net.Tls13.HandshakeProtocol.Parameters;
using Rebex.Net.Tls13.HandshakeProtocol.Processors;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates
{
    /// <summary>
    /// Single Responsibility Object containing overridden services used in connection states.
    /// </summary>
    internal class Tls13ServicesOverrides
    {
        /// <summary>
        /// Every override starts as None, so a fresh instance replaces nothing and the connection
        /// states fall back to their own services.
        /// </summary>
        public Tls13ServicesOverrides()
        {
            // Each property below must be set to None here; a property left out would default to
            // its struct or null value rather than None.
            AeadTransformProvider = Optional<IAeadTransformProvider>.None;
            CertificateService = Optional<ICertificateService>.None;
            HandshakeSecretDeriverProvider = Optional<HandshakeSecretDeriverProvider>.None;
            HashServiceProvider = Optional<IHashServiceProvider>.None;
            KeySchedule = Optional<IKeyScheduleService>.None;
            // KeyScheduleDeriver has a private setter, so outside this class it can only ever be
            // None.
            KeyScheduleDeriver = Optional<IKeyScheduleDeriver>.None;
            PrivatePublicKeyGenerator = Optional<IPrivatePublicKeyPairGenerator>.None;
            VerifyFinishedDataService = Optional<IClientVerifyFinishedDataService>.None;
            HandshakeSerializer = Optional<IHandshakeMessageSerializer>.None;
            HandshakeStateMachineDescriptor = Optional<IHandshakeStateMachineDescriptor>.None;
            PskBinderEntryService = Optional<PskBinderEntryService>.None;
            PskSessionTicketService = Optional<PskSessionTicketService>.None;
        }

        // cryptography primitives
        /// <summary>
        /// AeadTransformProvider, used to create the actual secure channel between client and server.
        /// </summary>
        public Optional<IAeadTransformProvider> AeadTransformProvider { get; set; }

        /// <summary>
        /// Certificate provider interface.
        /// </summary>
        public Optional<ICertificateService> CertificateService { get; set; }

        /// <summary>
        /// HandshakeSecretDeriverProvider
        /// </summary>
        public Optional<HandshakeSecretDeriverProvider> HandshakeSecretDeriverProvider { get; set; }

        /// <summary>
        /// HashService
        /// </summary>
        public Optional<IHashServiceProvider> HashServiceProvider { get; set; }

        /// <summary>
        /// Key scheduler Interface.
        /// </summary>
        public Optional<IKeyScheduleService> KeySchedule { get; set; }

        /// <summary>
        /// <see cref="IKeyScheduleDeriver"/>
        /// </summary>
        public Optional<IKeyScheduleDeriver> KeyScheduleDeriver { get; private set; }

        /// <summary>
        /// Private-Public key pair generator.
        /// </summary>
        public Optional<IPrivatePublicKeyPairGenerator> PrivatePublicKeyGenerator { get; set; }

        /// <summary>
        /// Verify messages hashing service needed for finished message
        /// </summary>
        public Optional<IClientVerifyFinishedDataService> VerifyFinishedDataService { get; set; }

        // Handshake Procesors (there are not services since we need to pass HandshakeConnectionState in constructor)
        /// <summary>
        /// Serializes handshake messages (CR8446.4).
        /// </summary>
        public Optional<IHandshakeMessageSerializer> HandshakeSerializer { get; set; }

        /// <summary>
        /// Dynamically computed Handshake state machine.
        /// </summary>
        /// <returns>
        /// Handshake state machine (server or client).
        /// </returns>
        public Optional<IHandshakeStateMachineDescriptor> HandshakeStateMachineDescriptor { get; set; }

        /// <summary>
        /// GetPskSessionTicketService 
        /// </summary>
        public Optional<PskSessionTicketService> PskSessionTicketService { get; set; }

        /// <summary>
        /// GetPskBinderEntryService
        /// </summary>
        public Optional<PskBinderEntryService> PskBinderEntryService { get; set; }

        /// <summary>
        /// Shared by every caller of Empty; setting a property on it changes the overrides seen by
        /// all of them, so build a new instance for any real override.
        /// </summary>
        private static readonly Tls13ServicesOverrides _empty = new Tls13ServicesOverrides();
        /// <summary>
        /// Singleton instance holding <see cref="None{T}"/>
        /// </summary>
        public static Tls13ServicesOverrides Empty
        {
            get { return _empty; }
        }
    }
}
