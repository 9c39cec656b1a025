/*
 * Translates the flag-based settings of TlsParameters into the ordered lists that the TLS 1.3
 * handshake offers: cipher suites, named groups, signature schemes and protocol versions. Each
 * list comes from a fixed master array kept in preference order. A mapping function turns each
 * entry into its legacy flag, and the entry is kept if that flag is allowed and any platform check
 * passes; GetAllowed collects the survivors. An empty result for suites, groups or schemes ends
 * the handshake with a fatal handshake_failure alert, whereas GetProtocolVersions returns an empty
 * array instead.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Rebex.AsyncHelpers;
using Rebex.DataFlow;
using Rebex.IO;
using Rebex.Net;
using Rebex.Net.Channels.StreamAdapters;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Net.Tls13.Compatibility.Handshake;
using Rebex.Net.Tls13.Compatibility.Utils;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Tasks;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.Compatibility
{
    internal static class TlsParametersExtensions
    {
        /// <summary>
        /// True when the configured version flags share at least one bit with the requested ones.
        /// For example, a configuration of TLS12 and TLS13 asked about TLS13 gives true.
        /// </summary>
        public static bool IsAllowedTlsVersion(this TlsParameters tlsParameters, TlsVersion tlsVersion)
        {
            return (tlsParameters.GetVersion() & tlsVersion) != 0;
        }

        /// <summary>
        /// Master list in offering order; GetAllowedCipherSuites keeps this order after filtering.
        /// </summary>
        private static readonly StandardCipherSuite[] ALL_CIPHER_SUITES =
        {
            StandardCipherSuite.TLS_AES_128_GCM_SHA256,
            StandardCipherSuite.TLS_AES_256_GCM_SHA384,
            StandardCipherSuite.TLS_AES_128_CCM_SHA256,
            StandardCipherSuite.TLS_AES_128_CCM_8_SHA256,
            StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256,
        };

        /// <summary>
        /// Only the two AES-GCM suites have a legacy flag; the CCM and ChaCha20 suites fall through
        /// to None.
        /// </summary>
        private static TlsSymmetricCipherSuite ToTlsCipherSuite(StandardCipherSuite suite)
        {
            switch (suite)
            {
                case StandardCipherSuite.TLS_AES_128_GCM_SHA256:
                    return TlsSymmetricCipherSuite.TLS_AES_128_GCM_SHA256;
                case StandardCipherSuite.TLS_AES_256_GCM_SHA384:
                    return TlsSymmetricCipherSuite.TLS_AES_256_GCM_SHA384;
            }

            return TlsSymmetricCipherSuite.None;
        }

        /// <summary>
        /// Master list of key-exchange groups in offering order, with elliptic curves before
        /// finite-field groups.
        /// </summary>
        private static readonly NamedGroup[] ALL_NAMED_GROUPS =
        {
            NamedGroup.secp256r1,
            NamedGroup.secp384r1,
            NamedGroup.secp521r1,
            NamedGroup.x25519,
            NamedGroup.x448,
            NamedGroup.ffdhe2048,
            NamedGroup.ffdhe3072,
            NamedGroup.ffdhe4096,
            NamedGroup.ffdhe6144,
            NamedGroup.ffdhe8192,
        };

        /// <summary>
        /// Maps each group to its legacy flag; x448 has no case and yields None.
        /// </summary>
        private static TlsNamedGroup ToTlsNamedGroup(NamedGroup group)
        {
            switch (group)
            {
                case NamedGroup.secp256r1:
                    return TlsNamedGroup.ECDHE_SECP256R1;
                case NamedGroup.secp384r1:
                    return TlsNamedGroup.ECDHE_SECP384R1;
                case NamedGroup.secp521r1:
                    return TlsNamedGroup.ECDHE_SECP521R1;
                case NamedGroup.x25519:
                    return TlsNamedGroup.ECDHE_X25519;
                case NamedGroup.ffdhe2048:
                    return TlsNamedGroup.DHE_2048;
                case NamedGroup.ffdhe3072:
                    return TlsNamedGroup.DHE_3072;
                case NamedGroup.ffdhe4096:
                    return TlsNamedGroup.DHE_4096;
                case NamedGroup.ffdhe6144:
                    return TlsNamedGroup.DHE_6144;
                case NamedGroup.ffdhe8192:
                    return TlsNamedGroup.DHE_8192;
            }

            return TlsNamedGroup.None;
        }

        /// <summary>
        /// Master list of signature schemes in offering order; GetAllowedSignatureAlgorithms
        /// preserves this order.
        /// </summary>
        private static readonly SignatureScheme[] ALL_SIGNATURE_ALGORITHMS =
        {
            SignatureScheme.ecdsa_secp256r1_sha256,
            SignatureScheme.ecdsa_secp384r1_sha384,
            SignatureScheme.ecdsa_secp521r1_sha512,
            SignatureScheme.rsa_pss_rsae_sha256,
            SignatureScheme.rsa_pss_rsae_sha384,
            SignatureScheme.rsa_pss_rsae_sha512,
            SignatureScheme.rsa_pss_pss_sha256,
            SignatureScheme.rsa_pss_pss_sha384,
            SignatureScheme.rsa_pss_pss_sha512,
            SignatureScheme.ed25519,
            SignatureScheme.ed448,

            // TLS 1.3 disallowed schemes - still has to be ordered by the client in its sig_algs ext
            SignatureScheme.rsa_pkcs1_sha256,
            SignatureScheme.rsa_pkcs1_sha384,
            SignatureScheme.rsa_pkcs1_sha512,
            SignatureScheme.ecdsa_sha1,
            SignatureScheme.rsa_pkcs1_sha1,
        };

        /// <summary>
        /// Maps each scheme to its legacy flag; ed448 is the only entry of the master list without
        /// a case and yields None.
        /// </summary>
        private static TlsSignatureScheme ToTlsSignatureScheme(SignatureScheme scheme)
        {
            switch (scheme)
            {
                case SignatureScheme.rsa_pkcs1_sha256:
                    return TlsSignatureScheme.RSA_PKCS1_SHA256;
                case SignatureScheme.rsa_pkcs1_sha384:
                    return TlsSignatureScheme.RSA_PKCS1_SHA384;
                case SignatureScheme.rsa_pkcs1_sha512:
                    return TlsSignatureScheme.RSA_PKCS1_SHA512;
                case SignatureScheme.ecdsa_secp256r1_sha256:
                    return TlsSignatureScheme.ECDSA_SECP256R1_SHA256;
                case SignatureScheme.ecdsa_secp384r1_sha384:
                    return TlsSignatureScheme.ECDSA_SECP384R1_SHA384;
                case SignatureScheme.ecdsa_secp521r1_sha512:
                    return TlsSignatureScheme.ECDSA_SECP521R1_SHA512;
                case SignatureScheme.rsa_pss_rsae_sha256:
                    return TlsSignatureScheme.RSA_PSS_RSAE_SHA256;
                case SignatureScheme.rsa_pss_rsae_sha384:
                    return TlsSignatureScheme.RSA_PSS_RSAE_SHA384;
                case SignatureScheme.rsa_pss_rsae_sha512:
                    return TlsSignatureScheme.RSA_PSS_RSAE_SHA512;
                case SignatureScheme.ed25519:
                    return TlsSignatureScheme.ED25519;
                case SignatureScheme.rsa_pss_pss_sha256:
                    return TlsSignatureScheme.RSA_PSS_PSS_SHA256;
                case SignatureScheme.rsa_pss_pss_sha384:
                    return TlsSignatureScheme.RSA_PSS_PSS_SHA384;
                case SignatureScheme.rsa_pss_pss_sha512:
                    return TlsSignatureScheme.RSA_PSS_PSS_SHA512;
                case SignatureScheme.rsa_pkcs1_sha1:
                    return TlsSignatureScheme.RSA_PKCS1_SHA1;
                case SignatureScheme.ecdsa_sha1:
                    return TlsSignatureScheme.ECDSA_SHA1;
            }

            return TlsSignatureScheme.None;
        }

        /// <summary>
        /// Keeps the master cipher suites whose legacy flag overlaps AllowedCipherSuites, in master
        /// order, and throws if none remains.
        /// </summary>
        public static StandardCipherSuite[] GetAllowedCipherSuites(this TlsParameters parameters)
        {
            TlsSymmetricCipherSuite allowed = parameters.AllowedCipherSuites;

            return GetAllowed(
                ALL_CIPHER_SUITES,
                suite => (ToTlsCipherSuite(suite) & allowed) != 0,
                "All usable cipher suites have been disabled.");
        }

        public static Rebex.Net.Tls13.HandshakeProtocol.Extensions.NamedGroup[] GetAllowedNamedGroups(this TlsParameters parameters)
        {
            TlsNamedGroup allowed = parameters.AllowedNamedGroups;
            const TlsNamedGroup ffDhGroups = TlsNamedGroup.DHE_2048 | TlsNamedGroup.DHE_3072 | TlsNamedGroup.DHE_4096 | TlsNamedGroup.DHE_6144 | TlsNamedGroup.DHE_8192;
            // When the feature toggle disallows finite-field Diffie-Hellman, all five DHE flags
            // are cleared from this local copy, so the ffdhe groups are filtered out whatever the
            // parameters allow.
            if (Tls13FeatureToggles.Handshake_NamedGroups_AllowFfDh == false)
            {
                allowed &= ~ffDhGroups;
            }

            // Platform support for each curve under TLS 1.3 is queried once here. The result is
            // reused both by the filter below and by the choice of error message.
            bool nistP256Supported = parameters.IsCurveSupported(TlsEllipticCurveId.NistP256, TlsProtocol.TLS13);
            bool nistP384Supported = parameters.IsCurveSupported(TlsEllipticCurveId.NistP384, TlsProtocol.TLS13);
            bool nistP521Supported = parameters.IsCurveSupported(TlsEllipticCurveId.NistP521, TlsProtocol.TLS13);
            bool x25519Supported = parameters.IsCurveSupported(TlsEllipticCurveId.Curve25519, TlsProtocol.TLS13);
            // If at least one of the four curves is supported, an empty result means the
            // configuration disabled them. If none is supported, the message says TLS 1.3 needs
            // elliptic curve support from a plugin on this platform.
            string noAllowedError =
                nistP256Supported | nistP384Supported | nistP521Supported | x25519Supported ?
                "All usable elliptic curves have been disabled." :
                "TLS 1.3 requires elliptic curve cryptography, which needs a plugin on this platform. " +
                "See https://www.rebex.net/kb/elliptic-curve-plugins/ for more information.";

            return GetAllowed(
                ALL_NAMED_GROUPS,
                group =>
                {
                    // A group must first have its legacy flag allowed. The four elliptic curves
                    // then also need platform support, while the remaining groups need nothing
                    // more.
                    if ((ToTlsNamedGroup(group) & allowed) == 0)
                    {
                        return false;
                    }

                    // For instance, with secp256r1 and ffdhe2048 allowed, P-256 unsupported and
                    // the DHE toggle on, only ffdhe2048 is offered.
                    switch (group)
                    {
                        case NamedGroup.secp256r1:
                            return nistP256Supported;
                        case NamedGroup.secp384r1:
                            return nistP384Supported;
                        case NamedGroup.secp521r1:
                            return nistP521Supported;
                        case NamedGroup.x25519:
                            return x25519Supported;
                    }

                    return true;
                },
                noAllowedError);
        }

        /// <summary>
        /// Filters the master scheme list in its order. A scheme needs its legacy flag in
        /// AllowedSignatureSchemes, and the ECDSA schemes also need platform support.
        /// </summary>
        public static Rebex.Net.Tls13.HandshakeProtocol.Extensions.SignatureScheme[] GetAllowedSignatureAlgorithms(this TlsParameters parameters)
        {
            TlsSignatureScheme allowed = parameters.AllowedSignatureSchemes;

            return GetAllowed(
                ALL_SIGNATURE_ALGORITHMS,
                scheme =>
                {
                    if ((ToTlsSignatureScheme(scheme) & allowed) == 0)
                    {
                        return false;
                    }

                    // Each ECDSA scheme asks whether ECDSA is supported with the curve identifier
                    // paired with it. The ed25519 and rsa_pss_pss schemes are always dropped,
                    // whatever the flags say.
                    switch (scheme)
                    {
                        case SignatureScheme.ecdsa_secp256r1_sha256:
                            return parameters.IsAlgorithmSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.2.840.10045.3.1.7");
                        case SignatureScheme.ecdsa_secp384r1_sha384:
                            return parameters.IsAlgorithmSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.3.132.0.34");
                        case SignatureScheme.ecdsa_secp521r1_sha512:
                            return parameters.IsAlgorithmSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.3.132.0.35");
                        case SignatureScheme.ed25519:
                            return false; // not implemented in our TLS 1.2
                        case SignatureScheme.rsa_pss_pss_sha256:
                            return false; // not implemented in our TLS 1.2
                        case SignatureScheme.rsa_pss_pss_sha384:
                            return false; // not implemented in our TLS 1.2
                        case SignatureScheme.rsa_pss_pss_sha512:
                            return false; // not implemented in our TLS 1.2
                    }

                    // The RSA-PSS rsae schemes, the PKCS#1 schemes and the SHA-1 schemes pass as
                    // soon as their flag is allowed.
                    return true;
                },
                "All usable signature algorithms have been disabled.");
        }

        // core of TlsParameters.GetAllowed... methods
        private static TPrivate[] GetAllowed<TPrivate>(TPrivate[] all, Func<TPrivate, bool> isAllowed, string noAllowedError)
        {
            // Evaluates isAllowed once per candidate, in array order, so the result keeps the
            // master preference order.
            List<TPrivate> allowed = new List<TPrivate>();
            foreach (TPrivate candidate in all)
            {
                if (isAllowed(candidate))
                {
                    allowed.Add(candidate);
                }
            }

            // An empty selection is fatal: the TlsException carries a fatal handshake_failure
            // alert with the message chosen by the caller.
            if (allowed.Count == 0)
            {
                throw new TlsException(AlertLevel.Fatal, AlertDescription.HandshakeFailure, noAllowedError);
            }

            return allowed.ToArray();
        }

        /// <summary>
        /// Lists the allowed versions from newest to oldest. For example, TLS10 and TLS12 give TLS
        /// 1.2 followed by TLS 1.0.
        /// </summary>
        public static ProtocolVersion[] GetProtocolVersions(this TlsParameters parameters)
        {
            TlsVersion allowed = parameters.GetVersion();

            List<ProtocolVersion> versions = new List<ProtocolVersion>();
            if ((allowed & TlsVersion.TLS13) != 0)
            {
                versions.Add(ProtocolVersion.TLS1_3);
            }

            if ((allowed & TlsVersion.TLS12) != 0)
            {
                versions.Add(ProtocolVersion.TLS1_2);
            }

            if ((allowed & TlsVersion.TLS11) != 0)
            {
                versions.Add(ProtocolVersion.TLS1_1);
            }

            if ((allowed & TlsVersion.TLS10) != 0)
            {
                versions.Add(ProtocolVersion.TLS1_0);
            }

            // No exception is raised when no listed version is allowed; the array is simply
            // returned empty.
            return versions.ToArray();
        }
    }
}
