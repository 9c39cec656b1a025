/*
 * Advances the TLS 1.3 key schedule: early traffic secrets from a pre-shared key, then handshake,
 * application and resumption secrets. Each later step takes the previous KeyScheduleResultBase as
 * input, and most steps also take the hash service that supplies the transcript hash.
 */
using System;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.CryptoServices.KeySchedule
{
    internal interface IKeyScheduleService : IDisposable
    {
        KeyScheduleResultBase GenerateClientEarlyTrafficSecret(EndPointRole role, InputKeyingMaterial psk, IHashService hashService);

        KeyScheduleResultBase GenerateApplicationSecrets(KeyScheduleResultBase lastKeyScheduleResult, IHashService hashService);

        KeyScheduleResultBase GenerateResumptionMasterSecret(KeyScheduleResultBase lastKeyScheduleResult, IHashService hashService);

        /// <summary>
        /// The key pair and the named group may both be absent, as in a pre-shared-key-only
        /// exchange with no key share.
        /// </summary>
        KeyScheduleResultBase GenerateHandshakeSecrets(KeyScheduleResultBase lastKeyScheduleResult, IHashService hashService, Optional<PrivatePublicKeyPair> privatePublicKeyPair, NamedGroup? namedGroup, StandardCipherSuite cipherSuite);

        KeyScheduleResultBase UpgradeToFullHandshakeSecrets(KeyScheduleResultBase lastKeyScheduleResult);
        KeyScheduleResultBase RegenerateApplicationSecrets(KeyScheduleResultBase lastKeyScheduleResult);
    }
}
