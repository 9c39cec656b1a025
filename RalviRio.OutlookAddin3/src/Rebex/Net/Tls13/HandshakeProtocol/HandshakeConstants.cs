/*
 * Holds fixed values for the TLS 1.3 handshake: two 8-byte sequences named for the server hello
 * random, a set of Label objects built from fixed text, and a SHA-256 digest of the ASCII text
 * "HelloRetryRequest". Every field is static and created once when the class is first used, so all
 * callers read the same values. The labels are private and reached only through read-only getter
 * properties, while the byte arrays and the digest are public fields.
 */
namespace Rebex.Net.Tls13.HandshakeProtocol {
    using System.Text;
    using Rebex.Net.Tls13.PseudoRandomComputation;
    using Rebex.Security.Cryptography;
    using Rebex.Utils;

    /// <summary>
    ///     Provides handy enum restricted constants required for handshake message-exchange.
    /// </summary>
    internal static class HandshakeConstants {
        /// <summary>
        /// These eight bytes match the sequence below in every position except the last, which is
        /// 0x01 here and 0x00 there, so a comparison that looks only at the first seven bytes
        /// cannot tell them apart.
        /// </summary>
        public static readonly byte[] SERVER_HELLO_RANDOM_NEGOTIATING_TLS12 = {
            0x44, 0x4F, 0x57, 0x4E, 0x47, 0x52, 0x44, 0x01
        };

        public static readonly byte[] SERVER_HELLO_RANDOM_NEGOTIATING_TLS11 = {
            0x44, 0x4F, 0x57, 0x4E, 0x47, 0x52, 0x44, 0x00
        };

        /// <summary>
        /// Each text is wrapped in a Label from the pseudo-random computation code. The fields are
        /// marked ReadOnlyField and only the getters below expose them, and nothing in this static
        /// class assigns them again.
        /// </summary>
        [ReadOnlyField] private static Label _clientEarlyTrafficLabel = new Label("tls13 c e traffic");
        [ReadOnlyField] private static Label _clientHandshakeTrafficLabel = new Label("tls13 c hs traffic");
        [ReadOnlyField] private static Label _serverHandshakeTrafficLabel = new Label("tls13 s hs traffic");
        [ReadOnlyField] private static Label _clientApplicationTrafficLabel = new Label("tls13 c ap traffic");
        [ReadOnlyField] private static Label _serverApplicationTrafficLabel = new Label("tls13 s ap traffic");
        [ReadOnlyField] private static Label _trafficUpdateLabel = new Label("tls13 traffic upd");
        [ReadOnlyField] private static Label _derivedLabel = new Label("tls13 derived");
        [ReadOnlyField] private static Label _keyLabel = new Label("tls13 key");
        [ReadOnlyField] private static Label _ivLabel = new Label("tls13 iv");
        [ReadOnlyField] private static Label _finishedLabel = new Label("tls13 finished");

        [ReadOnlyField] private static Label _resBinderLabel = new Label("tls13 res binder");
        [ReadOnlyField] private static Label _resMasterLabel = new Label("tls13 res master");
        [ReadOnlyField] private static Label _resumptionLabel = new Label("tls13 resumption");

        /// <summary>
        /// This is computed once during static initialization by hashing the 17 ASCII bytes of
        /// "HelloRetryRequest" with SHA-256. The result is 32 bytes, the same length as the hello
        /// random that ClientHelloDeserializer reads.
        /// </summary>
        public static byte[] HELLO_RETRY_REQUEST_RANDOM_HASH = HashingAlgorithm.ComputeHash(
            HashingAlgorithmId.SHA256,
            Encoding.ASCII.GetBytes("HelloRetryRequest")
        );

        public static Label ClientEarlyTrafficLabel {
            get { return _clientEarlyTrafficLabel; }
        }

        public static Label ClientHandshakeTrafficLabel {
            get { return _clientHandshakeTrafficLabel; }
        }

        public static Label ServerHandshakeTrafficLabel {
            get { return _serverHandshakeTrafficLabel; }
        }

        public static Label ClientApplicationTrafficLabel {
            get { return _clientApplicationTrafficLabel; }
        }

        public static Label ServerApplicationTrafficLabel {
            get { return _serverApplicationTrafficLabel; }
        }

        public static Label TrafficUpdateLabel {
            get { return _trafficUpdateLabel; }
        }

        public static Label DerivedLabel {
            get { return _derivedLabel; }
        }

        public static Label KeyLabel {
            get { return _keyLabel; }
        }

        public static Label IvLabel {
            get { return _ivLabel; }
        }

        public static Label FinishedLabel {
            get { return _finishedLabel; }
        }

        public static Label ResBinderLabel {
            get { return _resBinderLabel; }
        }

        public static Label ResMasterLabel {
            get { return _resMasterLabel; }
        }

        public static Label ResumptionLabel {
            get { return _resumptionLabel; }
        }
    }
}
