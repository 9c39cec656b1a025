/*
 * Turns the TLS 1.3 layer's protocol enums into the wider TLS types, checks incoming enum values,
 * and renders them as text for logs and messages. GetTlsCipher builds a TlsCipher from the
 * negotiated version, group and suite, and relies on the private ToTlsProtocol and
 * ToTlsKeyExchangeAlgorithm for two of its fields. The CheckDefined overloads accept a fixed set
 * of values per enum and throw Tls13SemanticException for anything else, with the raw value in hex
 * in the message. The ToString, ToShortString and ToLongString overloads map known values to
 * names. Unknown values become "Unknown" or a hex code from ToHexCode. Every member is static and
 * no state is kept, so calls can come in any order.
 */
using System;

namespace Rebex.Net.Tls13.Utils
{     
   /// <summary>
   /// Must stay a non-nested static class because ToAlertDescription is an extension method on
   /// TlsCertificateAcceptance; all other members are called through the class name.
   /// </summary>
   internal static class Tls13EnumHelper
    {
		/// <summary>
		/// Passes byteSize 0, which no case matches, so it falls to the default four-digit width;
		/// ToShortString and ToLongString for ProtocolVersion depend on that width.
		/// </summary>
		private static string ToHexCode(int value) { return ToHexCode(value, 0); }
		/// <summary>
		/// The hex width is two digits per byte: 1, 2, 3 and 4 give 2, 4, 6 and 8 digits. For
		/// example, value 29 with byteSize 2 yields "0x001D" and with byteSize 1 yields "0x1D". X
		/// widths are only minimums in .NET, so a value too large for the width prints all its
		/// digits, and a negative int prints as eight two's-complement digits.
		/// </summary>
		private static string ToHexCode(int value, int byteSize)
		{
			switch (byteSize)
			{
				case 1:
					return StringUtil.Format("0x{0:X2}", value);

				case 2:
					return StringUtil.Format("0x{0:X4}", value);

				case 3:
					return StringUtil.Format("0x{0:X6}", value);

				case 4:
					return StringUtil.Format("0x{0:X8}", value);

				// Any byteSize other than 1 to 4, including 0 and negatives, is formatted like 2
				// bytes.
				default:
					return StringUtil.Format("0x{0:X4}", value);
			}

		}
        /// <summary>
        /// Takes the chosen suite, version and group and builds a TlsCipher with the bulk cipher,
        /// mode and key size in bytes, plus the mapped protocol and key exchange. For example,
        /// Tls13 with x25519 and TLS_AES_256_GCM_SHA384 gives AES, GCM, key size 32, TLS13 and
        /// ECDHE. The MAC-related fields are left at zero or None.
        /// </summary>
        public static TlsCipher GetTlsCipher(ProtocolVersion tlsVersion, HandshakeProtocol.Extensions.NamedGroup namedGroup, StandardCipherSuite cipherSuite)
        {
            // These defaults remain for any suite the switch below does not list, so such a suite
            // yields a cipher with no algorithm, no mode and key size 0 rather than an exception.
            TlsBulkCipherAlgorithm bulkCipherAlgorithm = TlsBulkCipherAlgorithm.None;
            TlsBulkCipherMode bulkCipherMode = TlsBulkCipherMode.None;
            int keySize = 0;

            switch (cipherSuite)
            {
                // 16 bytes is the 128-bit key in the suite name; the 256-bit GCM suite below uses
                // 32.
                case StandardCipherSuite.TLS_AES_128_GCM_SHA256:
                    bulkCipherAlgorithm = TlsBulkCipherAlgorithm.AES;
                    bulkCipherMode = TlsBulkCipherMode.GCM;
                    keySize = 16;
                    break;

                case StandardCipherSuite.TLS_AES_256_GCM_SHA384:
                    bulkCipherAlgorithm = TlsBulkCipherAlgorithm.AES;
                    bulkCipherMode = TlsBulkCipherMode.GCM;
                    keySize = 32;
                    break;

                // The two CCM suites set only the algorithm and the 16-byte key, so their
                // bulkCipherMode stays None.
                case StandardCipherSuite.TLS_AES_128_CCM_SHA256:
                    bulkCipherAlgorithm = TlsBulkCipherAlgorithm.AES;
                    keySize = 16;
                    break;

                case StandardCipherSuite.TLS_AES_128_CCM_8_SHA256:
                    bulkCipherAlgorithm = TlsBulkCipherAlgorithm.AES;
                    keySize = 16;
                    break;
            }

            // Versions and groups these helpers do not map come back as None and are still stored
            // in the cipher, with no error raised.
            TlsProtocol protocol = ToTlsProtocol(tlsVersion);
            TlsKeyExchangeAlgorithm keyExchangeAlgorithm = ToTlsKeyExchangeAlgorithm(namedGroup);

            // The same keySize is given for both the key size and the effective key size. The MAC
            // algorithm, block size, IV length, MAC key and MAC lengths and the exportable flag
            // are all passed as zero or None. The cipher ID and hash algorithm are the same fixed
            // values for every suite, so callers must not read the suite or its hash from this
            // object.
            TlsCipher cipher = new TlsCipher(
                bulkCipherAlgorithm,
                TlsMacAlgorithm.None,
                bulkCipherMode,
                0,      // block size
                keySize,
                keySize, // effective key size
                0,      // IV length
                0,      // MAC key length
                0,      // MAC length
                0,      // exportable
                protocol,
                keyExchangeAlgorithm,
                TlsCipherSuiteId.NULL,  // cipher ID
                Security.Certificates.SignatureHashAlgorithm.MD5 // hash algorithm
                );

            return cipher;
        }

        /// <summary>
        /// The three secp curves and x25519 map to ECDHE and the five ffdhe groups to DHE. Every
        /// other group falls to None, including x448, even though CheckDefined(NamedGroup) accepts
        /// x448.
        /// </summary>
        private static TlsKeyExchangeAlgorithm ToTlsKeyExchangeAlgorithm(HandshakeProtocol.Extensions.NamedGroup namedGroup)
        {
            switch (namedGroup)
            {
                case HandshakeProtocol.Extensions.NamedGroup.secp256r1:
                case HandshakeProtocol.Extensions.NamedGroup.secp384r1:
                case HandshakeProtocol.Extensions.NamedGroup.secp521r1:
                case HandshakeProtocol.Extensions.NamedGroup.x25519:
                    return TlsKeyExchangeAlgorithm.ECDHE;

                case HandshakeProtocol.Extensions.NamedGroup.ffdhe2048:
                case HandshakeProtocol.Extensions.NamedGroup.ffdhe3072:
                case HandshakeProtocol.Extensions.NamedGroup.ffdhe4096:
                case HandshakeProtocol.Extensions.NamedGroup.ffdhe6144:
                case HandshakeProtocol.Extensions.NamedGroup.ffdhe8192:
                    return TlsKeyExchangeAlgorithm.DHE;

                default:
                    return TlsKeyExchangeAlgorithm.None;
            }
        }

        /// <summary>
        /// Maps the four known versions one to one; any other value, such as one read from the wire
        /// that no case matches, yields None instead of throwing.
        /// </summary>
        private static TlsProtocol ToTlsProtocol(ProtocolVersion tlsVersion)
        {
            switch (tlsVersion)
            {
                case ProtocolVersion.Tls10:
                    return TlsProtocol.TLS10;

                case ProtocolVersion.Tls11:
                    return TlsProtocol.TLS11;

                case ProtocolVersion.Tls12:
                    return TlsProtocol.TLS12;

                case ProtocolVersion.Tls13:
                    return TlsProtocol.TLS13;

                default:
                    return TlsProtocol.None;
            }
        }

        /// <summary>
        /// Converts the certificate acceptance to the corresponding alert description.
        /// </summary>
        public static Tls13.AlertProtocol.AlertDescription ToAlertDescription(this TlsCertificateAcceptance acceptance)
        {
            switch (acceptance)
            {
                // There is no alert for an accepted certificate, so callers may pass only
                // rejection outcomes; passing Accept is a programming error and throws.
                case TlsCertificateAcceptance.Accept:
                    throw new InvalidOperationException("Invalid use of method.");

                // A name mismatch and a failed revocation check both become the generic
                // CertificateUnknown, because neither has a closer alert in the mapping.
                case TlsCertificateAcceptance.CommonNameMismatch:
                    return Tls13.AlertProtocol.AlertDescription.CertificateUnknown;

                case TlsCertificateAcceptance.RevocationCheckFailed:
                    return Tls13.AlertProtocol.AlertDescription.CertificateUnknown;

                // UnsupportedSignatureAlgorithm and Unsupported both map to
                // UnsupportedCertificate.
                case TlsCertificateAcceptance.UnsupportedSignatureAlgorithm:
                    return Tls13.AlertProtocol.AlertDescription.UnsupportedCertificate;

                case TlsCertificateAcceptance.Bad:
                    return Tls13.AlertProtocol.AlertDescription.BadCertificate;

                case TlsCertificateAcceptance.Unsupported:
                    return Tls13.AlertProtocol.AlertDescription.UnsupportedCertificate;

                case TlsCertificateAcceptance.Revoked:
                    return Tls13.AlertProtocol.AlertDescription.CertificateRevoked;

                case TlsCertificateAcceptance.Expired:
                    return Tls13.AlertProtocol.AlertDescription.CertificateExpired;

                case TlsCertificateAcceptance.UnknownAuthority:
                    return Tls13.AlertProtocol.AlertDescription.UnknownCa;
            }
            // Any acceptance value not listed above, including values added to the enum later,
            // also ends here as CertificateUnknown instead of throwing.
            return Tls13.AlertProtocol.AlertDescription.CertificateUnknown;

        }

        /// <summary>
		/// Throws <see cref="Tls13SemanticException" /> if the enum is not defined.
        /// Checks if the specified value is defined.
        /// </summary>
        public static void CheckDefined(HandshakeProtocol.Extensions.NamedGroup value)
        {
            // Exactly ten groups pass: the three secp curves, x25519, x448 and the five ffdhe
            // groups. The brainpool curves that ToShortString can name are not in this list, so
            // they are rejected here.
            if (
                value == HandshakeProtocol.Extensions.NamedGroup.secp256r1 ||
				value == HandshakeProtocol.Extensions.NamedGroup.secp384r1 ||
				value == HandshakeProtocol.Extensions.NamedGroup.secp521r1 ||
				value == HandshakeProtocol.Extensions.NamedGroup.x448 ||
				value == HandshakeProtocol.Extensions.NamedGroup.x25519 ||
				value == HandshakeProtocol.Extensions.NamedGroup.ffdhe2048 ||
				value == HandshakeProtocol.Extensions.NamedGroup.ffdhe3072 ||
				value == HandshakeProtocol.Extensions.NamedGroup.ffdhe4096 ||
				value == HandshakeProtocol.Extensions.NamedGroup.ffdhe6144 ||
				value == HandshakeProtocol.Extensions.NamedGroup.ffdhe8192)
               
            {
                return;
            }
			// The enum value itself is formatted with the X specifier, so the message holds the
			// raw number in hex rather than a name, which is expected since the value is unknown.
			throw new Tls13SemanticException(StringUtil.Format("The value is not defined (0x{0:X}).", value));
        }
        /// <summary>
        /// Has no summary of its own but follows the same contract as the other CheckDefined
        /// overloads: it returns for the 27 alert descriptions listed and throws
        /// Tls13SemanticException for any other value. The list matches the names
        /// ToString(AlertDescription) knows.
        /// </summary>
        public static void CheckDefined(AlertProtocol.AlertDescription value)
        {
            switch (value)
            {
                case AlertProtocol.AlertDescription.CloseNotify:
                case AlertProtocol.AlertDescription.Unexpected_Message:
                case AlertProtocol.AlertDescription.BadRecordMac:
                case AlertProtocol.AlertDescription.RecordOverflow:
                case AlertProtocol.AlertDescription.HandshakeFailure:
                case AlertProtocol.AlertDescription.BadCertificate:
                case AlertProtocol.AlertDescription.UnsupportedCertificate:
                case AlertProtocol.AlertDescription.CertificateRevoked:
                case AlertProtocol.AlertDescription.CertificateExpired:
                case AlertProtocol.AlertDescription.CertificateUnknown:
                case AlertProtocol.AlertDescription.IllegalParameter:
                case AlertProtocol.AlertDescription.UnknownCa:
                case AlertProtocol.AlertDescription.AccessDenied:
                case AlertProtocol.AlertDescription.DecodeError:
                case AlertProtocol.AlertDescription.DecryptError:
                case AlertProtocol.AlertDescription.ProtocolVersion:
                case AlertProtocol.AlertDescription.InsufficientSecurity:
                case AlertProtocol.AlertDescription.InternalError:
                case AlertProtocol.AlertDescription.InappropriateFallback:
                case AlertProtocol.AlertDescription.UserCanceled:
                case AlertProtocol.AlertDescription.MissingExtension:
                case AlertProtocol.AlertDescription.UnsupportedExtension:
                case AlertProtocol.AlertDescription.UnrecognizedName:
                case AlertProtocol.AlertDescription.BadCertificateStatusResponse:
                case AlertProtocol.AlertDescription.UnknownPskIdentity:
                case AlertProtocol.AlertDescription.CertificateRequired:
                case AlertProtocol.AlertDescription.NoApplicationProtocol:
                    return;
                default:
                    // Throwing from default, and not after the switch, has the same effect here:
                    // every listed case returns first.
                    throw new Tls13SemanticException(StringUtil.Format("The value is not defined (0x{0:X}).", value));
            }
        }
        /// <summary>
        /// Throws <see cref="Tls13SemanticException" /> if the enum is not defined.
        /// Checks if the specified value is defined.
        /// </summary>
        public static void CheckDefined(AlertProtocol.AlertLevel value)
        {
            // Only the two levels pass, so any other numeric level read from an alert record makes
            // the caller fail with Tls13SemanticException.
            if (value == AlertProtocol.AlertLevel.Warning || value == AlertProtocol.AlertLevel.Fatal)
            {
                return;
            }
			throw new Tls13SemanticException(StringUtil.Format("The value is not defined (0x{0:X}).", value));
        }
        /// <summary>
        /// Throws <see cref="Tls13SemanticException" /> if the enum is not defined.
        /// Checks if the specified value is defined.
        /// </summary>
        public static void CheckDefined(RecordProtocol.ContentType value)
        {
            // The accepted set is kept in IsDefined alone, so a content type added there is
            // accepted here too.
            if (!IsDefined(value))
            {
				throw new Tls13SemanticException(StringUtil.Format("The value is not defined (0x{0:X}).", value));
            }
        }
        /// <summary>
        /// Returns <c>true</c> if the specified value is defined.
        /// </summary>
        public static bool IsDefined(RecordProtocol.ContentType value)
        {
            // Four content types count as defined. ToString(ContentType) names exactly these four,
            // so a value that passes here never prints as "Unknown".
            if (
                value == RecordProtocol.ContentType.ChangeCipherSpec ||
                value == RecordProtocol.ContentType.Alert ||
                value == RecordProtocol.ContentType.Handshake ||
                value == RecordProtocol.ContentType.ApplicationData)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Throws <see cref="Tls13SemanticException" /> if the enum is not defined.
        /// Checks if the specified value is defined.
        /// </summary>
        public static void CheckDefined(HandshakeProtocol.Extensions.SignatureScheme value)
        {
            // Sixteen schemes pass: the fourteen listed first plus the two SHA-1 schemes below.
            // Every one has a name in ToString(SignatureScheme), which prints others as a
            // four-digit hex code.
            switch (value)
            {

                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pkcs1_sha256:
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pkcs1_sha384:
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pkcs1_sha512:
                case HandshakeProtocol.Extensions.SignatureScheme.ecdsa_secp256r1_sha256:
                case HandshakeProtocol.Extensions.SignatureScheme.ecdsa_secp384r1_sha384:
                case HandshakeProtocol.Extensions.SignatureScheme.ecdsa_secp521r1_sha512:
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pss_rsae_sha256:
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pss_rsae_sha384:
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pss_rsae_sha512:
                case HandshakeProtocol.Extensions.SignatureScheme.ed25519:
                case HandshakeProtocol.Extensions.SignatureScheme.ed448:
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pss_pss_sha256:
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pss_pss_sha384:
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pss_pss_sha512:
                // backward compatibility
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pkcs1_sha1:
                case HandshakeProtocol.Extensions.SignatureScheme.ecdsa_sha1:

                    return;
            }
			throw new Tls13SemanticException(StringUtil.Format("The value is not defined (0x{0:X}).", value));
        }

        /// <summary>
        /// Throws <see cref="Tls13SemanticException" /> if the enum is not defined.
        /// Checks if the specified value is defined.
        /// </summary>
        public static void CheckDefined(HandshakeProtocol.Messages.HandshakeMessageType value)
        {
            // Accepts 14 values: the ten handshake message types, MessageHash and the three pseudo
            // message types. A value that passes here always has a name in
            // ToString(HandshakeMessageType).
            switch (value)
            {
                case HandshakeProtocol.Messages.HandshakeMessageType.ClientHello:
                case HandshakeProtocol.Messages.HandshakeMessageType.ServerHello:
                case HandshakeProtocol.Messages.HandshakeMessageType.NewSessionTicket:
                case HandshakeProtocol.Messages.HandshakeMessageType.EndOfEarlyData:
                case HandshakeProtocol.Messages.HandshakeMessageType.EncryptedExtensions:
                case HandshakeProtocol.Messages.HandshakeMessageType.Certificate:
                case HandshakeProtocol.Messages.HandshakeMessageType.CertificateRequest:
                case HandshakeProtocol.Messages.HandshakeMessageType.CertificateVerify:
                case HandshakeProtocol.Messages.HandshakeMessageType.Finished:
                case HandshakeProtocol.Messages.HandshakeMessageType.KeyUpdate:
                case HandshakeProtocol.Messages.HandshakeMessageType.ClientHandshakeStartPseudoMessage:
                case HandshakeProtocol.Messages.HandshakeMessageType.ClientDisconnectedPseudoMessage:
                case HandshakeProtocol.Messages.HandshakeMessageType.EmptyPseudoMessage:
                case HandshakeProtocol.Messages.HandshakeMessageType.MessageHash:
                    return;
            }
            throw new Tls13SemanticException(StringUtil.Format("The value is not defined (0x{0:X}).", value));
        }

        /// <summary>
        /// Throws <see cref="Tls13SemanticException" /> if the enum is not defined.
        /// Checks if the specified value is defined.
        /// </summary>
        internal static void CheckDefined(HandshakeProtocol.Messages.KeyUpdateRequest value)
        {
            // The value is checked as a byte, so only 0 and 1 pass; 2 or more throws.
            // ToString(KeyUpdateRequest) names two members, and any other value prints as
            // "Unknown".
            if ((byte) value > 1)
                throw new Tls13SemanticException(StringUtil.Format("The value is not defined (0x{0:X}).", value));
        }

        /// <summary>
        /// Throws <see cref="Tls13SemanticException" /> if the enum is not defined.
        /// Checks if the specified value is defined.
        /// </summary>
        internal static void CheckDefined(StandardCipherSuite value)
        {
            // Checks a numeric range and not named members. Every value from 0x1301 to 0x1305
            // inclusive passes, five in all, so 0x1300 and 0x1306 throw. A suite added outside the
            // range would need these bounds changed.
            const int firstValue = 0x1301;
            const int lastValue = 0x1305;
            var intVal = (int)value;
            if (intVal >= firstValue && intVal <= lastValue)
                return;
            throw new Tls13SemanticException(StringUtil.Format("The value is not defined (0x{0:X}).", value));
        }

        /// <summary>
        /// Returns the short string representation.
        /// </summary>
        internal static string ToString(HandshakeProtocol.Messages.KeyUpdateRequest requestUpdate)
        {
            // Returns the member names as text, and "Unknown" for any value outside the two, so it
            // is usable for logging before CheckDefined has run.
            switch (requestUpdate)
            {
                case HandshakeProtocol.Messages.KeyUpdateRequest.UpdateNoRequested:
                    return "UpdateNoRequested";
                case HandshakeProtocol.Messages.KeyUpdateRequest.UpdateRequested:
                    return "UpdateRequested";
                default:
                    return "Unknown";
            } 
        }

        /// <summary>
        /// Returns the short string representation.
        /// </summary>
        internal static string ToString(HandshakeProtocol.Messages.HandshakeMessageType msgType)
        {
            // The pseudo message types print under shorter names that differ from their enum
            // names, for example ClientHandshakeStartPseudoMessage prints as
            // "PseudoClientStartHandshake". Log searches must use the printed form.
            switch (msgType)
            {
                case HandshakeProtocol.Messages.HandshakeMessageType.ClientHello:
                    return "ClientHello";
                case HandshakeProtocol.Messages.HandshakeMessageType.ServerHello:
                    return "ServerHello";
                case HandshakeProtocol.Messages.HandshakeMessageType.NewSessionTicket:
                    return "NewSessionTicket";
                case HandshakeProtocol.Messages.HandshakeMessageType.EndOfEarlyData:
                    return "EndOfEarlyData";
                case HandshakeProtocol.Messages.HandshakeMessageType.EncryptedExtensions:
                    return "EncryptedExtensions";
                case HandshakeProtocol.Messages.HandshakeMessageType.Certificate:
                    return "Certificate";
                case HandshakeProtocol.Messages.HandshakeMessageType.CertificateRequest:
                    return "CertificateRequest";
                case HandshakeProtocol.Messages.HandshakeMessageType.CertificateVerify:
                    return "CertificateVerify";
                case HandshakeProtocol.Messages.HandshakeMessageType.Finished:
                    return "Finished";
                case HandshakeProtocol.Messages.HandshakeMessageType.KeyUpdate:
                    return "KeyUpdate";
                case HandshakeProtocol.Messages.HandshakeMessageType.MessageHash:
                    return "MessageHash";
                case HandshakeProtocol.Messages.HandshakeMessageType.ClientHandshakeStartPseudoMessage:
                    return "PseudoClientStartHandshake";
                case HandshakeProtocol.Messages.HandshakeMessageType.ClientDisconnectedPseudoMessage:
                    return "PseudoClientDisconnect";
                case HandshakeProtocol.Messages.HandshakeMessageType.EmptyPseudoMessage:
                    return "PseudoEmpty";
                default:
                    return "Unknown";
            } 
        }

        /// <summary>
        /// Returns the short string representation.
        /// </summary>
        internal static string ToString(HandshakeProtocol.Messages.LegacyCompressionMethod compressionMethod)
        {
            // Returns lowercase names, unlike the other ToString overloads here. Any other method
            // gives "Unknown" without its number.
            switch (compressionMethod)
            {
                case HandshakeProtocol.Messages.LegacyCompressionMethod.NULL:
                    return "null";
                case HandshakeProtocol.Messages.LegacyCompressionMethod.DEFLATE:
                    return "deflate";
                default:
                    return "Unknown";
            } 
        }

        /// <summary>
        /// Returns the short string representation.
        /// </summary>
        internal static string ToShortString(HandshakeProtocol.Extensions.NamedGroup group)
        {
            // Known groups print under their enum names. An unknown value prints as a four-digit
            // hex code, not "Unknown", so the raw number stays visible in logs.
            switch (group)
            {
                case HandshakeProtocol.Extensions.NamedGroup.secp256r1:
                    return "secp256r1";
                case HandshakeProtocol.Extensions.NamedGroup.secp384r1:
                    return "secp384r1";
                case HandshakeProtocol.Extensions.NamedGroup.secp521r1:
                    return "secp521r1";
                case HandshakeProtocol.Extensions.NamedGroup.x25519:
                    return "x25519";
                case HandshakeProtocol.Extensions.NamedGroup.x448:
                    return "x448";
                case HandshakeProtocol.Extensions.NamedGroup.ffdhe2048:
                    return "ffdhe2048";
                case HandshakeProtocol.Extensions.NamedGroup.ffdhe3072:
                    return "ffdhe3072";
                case HandshakeProtocol.Extensions.NamedGroup.ffdhe4096:
                    return "ffdhe4096";
                case HandshakeProtocol.Extensions.NamedGroup.ffdhe6144:
                    return "ffdhe6144";
                case HandshakeProtocol.Extensions.NamedGroup.ffdhe8192:
                    return "ffdhe8192";                
                default:
                    // The NamedGroup value is read again as a TlsEllipticCurveId, so the three
                    // brainpool curves, which have no NamedGroup member here, still print by name.
                    switch ((TlsEllipticCurveId)group)
                    {
                        case TlsEllipticCurveId.BrainpoolP256R1:
                            return "brainpoolp256r1";
                        case TlsEllipticCurveId.BrainpoolP384R1:
                            return "brainpoolp384r1";
                        case TlsEllipticCurveId.BrainpoolP512R1:
                            return "brainpoolp512r1";
                    }
                    // Any other group becomes four hex digits; for example, a group of 0x1234
                    // prints as "0x1234".
                    return ToHexCode((int)group, 2);
            }
        }

        /// <summary>
        /// Known suites print under their enum names. Other values print as a four-digit hex code,
        /// for example 29 as "0x001D".
        /// </summary>
        internal static string ToShortString(StandardCipherSuite suite)
        {
            switch (suite)
            {
                case StandardCipherSuite.TLS_AES_128_GCM_SHA256:
                    return "TLS_AES_128_GCM_SHA256";
                case StandardCipherSuite.TLS_AES_256_GCM_SHA384:
                    return "TLS_AES_256_GCM_SHA384";
                case StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256:
                    return "TLS_CHACHA20_POLY1305_SHA256";
                case StandardCipherSuite.TLS_AES_128_CCM_SHA256:
                    return "TLS_AES_128_CCM_SHA256";
                case StandardCipherSuite.TLS_AES_128_CCM_8_SHA256:
                    return "TLS_AES_128_CCM_8_SHA256";
                default:
                    return ToHexCode((int) suite, 2);
            };            
        }

        /// <summary>
        /// Gives a readable algorithm description. Unlike ToShortString, unknown suites return
        /// plain "Unknown" with no number.
        /// </summary>
        internal static string ToLongString(StandardCipherSuite suite)
        {
            switch (suite)
            {
                case StandardCipherSuite.TLS_AES_128_GCM_SHA256:
                    return "AES with 128-bit key in GCM mode, SHA256";
                case StandardCipherSuite.TLS_AES_256_GCM_SHA384:
                    return "AES with 256-bit key in GCM mode, SHA384";
                case StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256:
                    return "ChaCha20-Poly1305, SHA256";
                case StandardCipherSuite.TLS_AES_128_CCM_SHA256:
                    return "AES with 128-bit key in CCM mode, SHA256";
                case StandardCipherSuite.TLS_AES_128_CCM_8_SHA256:
                    return "AES with 128-bit key in CCM-8 mode, SHA256";

                default:
                    return "Unknown";
            };
        }

        /// <summary>
        /// Returns the short string representation.
        /// </summary>
        internal static string ToShortString(ProtocolVersion version)
        {
            // Uses underscores, as in "TLS_1.2", while ToLongString uses spaces.
            switch (version)
            {
                case ProtocolVersion.Tls10:
                    return "TLS_1.0";
                case ProtocolVersion.Tls11:
                    return "TLS_1.1";
                case ProtocolVersion.Tls12:
                    return "TLS_1.2";
                case ProtocolVersion.Tls13:
                    return "TLS_1.3";
                default:
                    // Calls the one-argument ToHexCode, so the width is the four-digit default;
                    // for example, 0x0A0B prints as "0x0A0B".
                    return ToHexCode((int)version);
            }
        }

        /// <summary>
        /// Returns the long string representation.
        /// </summary>
        internal static string ToLongString(ProtocolVersion version)
        {
            switch (version)
            {
                case ProtocolVersion.Tls10:
                    return "TLS 1.0";
                case ProtocolVersion.Tls11:
                    return "TLS 1.1";
                case ProtocolVersion.Tls12:
                    return "TLS 1.2";
                case ProtocolVersion.Tls13:
                    return "TLS 1.3";
                default:
					// Uses the same hex form as the short string with "TLS " in front, so 0x0A0B
					// prints as "TLS 0x0A0B".
					return StringUtil.Format("TLS {0}", ToHexCode((int)version));
            }
        }
        /// <summary>
        /// Returns the short string representation.
        /// </summary>
        internal static string ToString(HandshakeProtocol.Extensions.CertificateType type)
        {
            // OpenPGP_RESERVED prints as "OpenPGP", without the suffix.
            switch (type)
            {
                case HandshakeProtocol.Extensions.CertificateType.X509:
                    return "X509";
                case HandshakeProtocol.Extensions.CertificateType.OpenPGP_RESERVED:
                    return "OpenPGP";
                case HandshakeProtocol.Extensions.CertificateType.RawPublicKey:
                    return "RawPublicKey";
                default:
                    return "Unknown";
            }
        }
        /// <summary>
        /// Returns the long string representation.
        /// </summary>
        internal static string ToString(HandshakeProtocol.Extensions.SignatureScheme algorithm)
        {
            // Every scheme CheckDefined(SignatureScheme) accepts has a name here. Any other value
            // prints as a four-digit hex code.
            switch (algorithm)
            {
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pkcs1_sha256:
                    return "rsa_pkcs1_sha256";
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pkcs1_sha384:
                    return "rsa_pkcs1_sha384";
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pkcs1_sha512:
                    return "rsa_pkcs1_sha512";
                case HandshakeProtocol.Extensions.SignatureScheme.ecdsa_secp256r1_sha256:
                    return "ecdsa_secp256r1_sha256";
                case HandshakeProtocol.Extensions.SignatureScheme.ecdsa_secp384r1_sha384:
                    return "ecdsa_secp384r1_sha384";
                case HandshakeProtocol.Extensions.SignatureScheme.ecdsa_secp521r1_sha512:
                    return "ecdsa_secp521r1_sha512";
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pss_rsae_sha256:
                    return "rsa_pss_rsae_sha256";
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pss_rsae_sha384:
                    return "rsa_pss_rsae_sha384";
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pss_rsae_sha512:
                    return "rsa_pss_rsae_sha512";
                case HandshakeProtocol.Extensions.SignatureScheme.ed25519:
                    return "ed25519";
                case HandshakeProtocol.Extensions.SignatureScheme.ed448:
                    return "ed448";
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pss_pss_sha256:
                    return "rsa_pss_pss_sha256";
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pss_pss_sha384:
                    return "rsa_pss_pss_sha384";
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pss_pss_sha512:
                    return "rsa_pss_pss_sha512";
                case HandshakeProtocol.Extensions.SignatureScheme.rsa_pkcs1_sha1:
                    return "rsa_pkcs1_sha1";
                case HandshakeProtocol.Extensions.SignatureScheme.ecdsa_sha1:
                    return "ecdsa_sha1";

                default:
                    return ToHexCode((int)algorithm, 2);
            }
        }
        /// <summary>
        /// Returns the string representation.
        /// </summary>
        internal static string ToString(HandshakeProtocol.Extensions.ExtensionType extensionType)
        {
            // Known TLS 1.3 extensions print under their enum names. The default branch below
            // gives names for two more and falls back to hex.
            switch (extensionType)
            {
                case HandshakeProtocol.Extensions.ExtensionType.ServerName:
                    return "ServerName";
                case HandshakeProtocol.Extensions.ExtensionType.MaxFragmentLength:
                    return "MaxFragmentLength";
                case HandshakeProtocol.Extensions.ExtensionType.StatusRequest:
                    return "StatusRequest";
                case HandshakeProtocol.Extensions.ExtensionType.SupportedGroups:
                    return "SupportedGroups";
                case HandshakeProtocol.Extensions.ExtensionType.SignatureAlgorithms:
                    return "SignatureAlgorithms";
                case HandshakeProtocol.Extensions.ExtensionType.UseSrtp:
                    return "UseSrtp";
                case HandshakeProtocol.Extensions.ExtensionType.Heartbeat:
                    return "Heartbeat";
                case HandshakeProtocol.Extensions.ExtensionType.ApplicationLayerProtocolNegotiation:
                    return "ApplicationLayerProtocolNegotiation";
                case HandshakeProtocol.Extensions.ExtensionType.SignedCertificateTimestamp:
                    return "SignedCertificateTimestamp";
                case HandshakeProtocol.Extensions.ExtensionType.ClientCertificateType:
                    return "ClientCertificateType";
                case HandshakeProtocol.Extensions.ExtensionType.ServerCertificateType:
                    return "ServerCertificateType";
                case HandshakeProtocol.Extensions.ExtensionType.Padding:
                    return "Padding";
                case HandshakeProtocol.Extensions.ExtensionType.KeyShare:
                    return "KeyShare";
                case HandshakeProtocol.Extensions.ExtensionType.PreSharedKey:
                    return "PreSharedKey";
                case HandshakeProtocol.Extensions.ExtensionType.EarlyData:
                    return "EarlyData";
                case HandshakeProtocol.Extensions.ExtensionType.SupportedVersions:
                    return "SupportedVersions";
                case HandshakeProtocol.Extensions.ExtensionType.Cookie:
                    return "Cookie";
                case HandshakeProtocol.Extensions.ExtensionType.PskKeyExchangeModes:
                    return "PskKeyExchangeModes";
                case HandshakeProtocol.Extensions.ExtensionType.CertificateAuthorities:
                    return "CertificateAuthorities";
                case HandshakeProtocol.Extensions.ExtensionType.OidFilters:
                    return "OidFilters";
                case HandshakeProtocol.Extensions.ExtensionType.PostHandshakeAuth:
                    return "PostHandshakeAuth";
                default:
                    // The value is read again as a TlsExtension so ECPointFormats and
                    // RenegotiationInfo, which have no ExtensionType member here, still print by
                    // name.
                    switch ((TlsExtension)extensionType)
                    {
                        case TlsExtension.ECPointFormats:
                            return "ECPointFormats";
                        case TlsExtension.RenegotiationInfo:
                            return "RenegotiationInfo";
                    }
                    // An unlisted extension becomes four hex digits, keeping the raw number
                    // visible in logs.
                    return ToHexCode((int)extensionType, 2);
            }
        }
        /// <summary>
        /// Returns the short string representation.
        /// </summary>
        internal static string ToString(AlertProtocol.AlertDescription alertDescription)
        {
            // Names all 27 descriptions CheckDefined(AlertDescription) accepts. The fallback uses
            // a one-byte hex code.
            switch (alertDescription)
            {
                case AlertProtocol.AlertDescription.CloseNotify:
                    return "CloseNotify";
                // The underscore in the member name is dropped, so this prints as
                // "UnexpectedMessage", matching the style of the other names.
                case AlertProtocol.AlertDescription.Unexpected_Message:
                    return "UnexpectedMessage";
                case AlertProtocol.AlertDescription.BadRecordMac:
                    return "BadRecordMac";
                case AlertProtocol.AlertDescription.RecordOverflow:
                    return "RecordOverflow";
                case AlertProtocol.AlertDescription.HandshakeFailure:
                    return "HandshakeFailure";
                case AlertProtocol.AlertDescription.BadCertificate:
                    return "BadCertificate";
                case AlertProtocol.AlertDescription.UnsupportedCertificate:
                    return "UnsupportedCertificate";
                case AlertProtocol.AlertDescription.CertificateRevoked:
                    return "CertificateRevoked";
                case AlertProtocol.AlertDescription.CertificateExpired:
                    return "CertificateExpired";
                case AlertProtocol.AlertDescription.CertificateUnknown:
                    return "CertificateUnknown";
                case AlertProtocol.AlertDescription.IllegalParameter:
                    return "IllegalParameter";
                case AlertProtocol.AlertDescription.UnknownCa:
                    return "UnknownCa";
                case AlertProtocol.AlertDescription.AccessDenied:
                    return "AccessDenied";
                case AlertProtocol.AlertDescription.DecodeError:
                    return "DecodeError";
                case AlertProtocol.AlertDescription.DecryptError:
                    return "DecryptError";
                case AlertProtocol.AlertDescription.ProtocolVersion:
                    return "ProtocolVersion";
                case AlertProtocol.AlertDescription.InsufficientSecurity:
                    return "InsufficientSecurity";
                case AlertProtocol.AlertDescription.InternalError:
                    return "InternalError";
                case AlertProtocol.AlertDescription.InappropriateFallback:
                    return "InappropriateFallback";
                case AlertProtocol.AlertDescription.UserCanceled:
                    return "UserCanceled";
                case AlertProtocol.AlertDescription.MissingExtension:
                    return "MissingExtension";
                case AlertProtocol.AlertDescription.UnsupportedExtension:
                    return "UnsupportedExtension";
                case AlertProtocol.AlertDescription.UnrecognizedName:
                    return "UnrecognizedName";
                case AlertProtocol.AlertDescription.BadCertificateStatusResponse:
                    return "BadCertificateStatusResponse";
                case AlertProtocol.AlertDescription.UnknownPskIdentity:
                    return "UnknownPskIdentity";
                case AlertProtocol.AlertDescription.CertificateRequired:
                    return "CertificateRequired";
                case AlertProtocol.AlertDescription.NoApplicationProtocol:
                    return "NoApplicationProtocol";

                default:
					// Alert descriptions are formatted with one byte, so 29 prints as "Unknown
					// 0x1D".
					return StringUtil.Format("Unknown {0}", ToHexCode((int)alertDescription, 1));
            }
        }

        /// <summary>
        /// Returns the long string representation.
        /// </summary>
        internal static string ToString(AlertProtocol.AlertLevel value)
        {
            // Only Warning and Fatal have names, the same pair CheckDefined(AlertLevel) accepts.
            switch (value)
            {
                case AlertProtocol.AlertLevel.Warning:
                    return "Warning";
                case AlertProtocol.AlertLevel.Fatal:
                    return "Fatal";

                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Returns the long string representation.
        /// </summary>
        internal static string ToString(AlertProtocol.AlertSource value)
        {
            // Names the two alert sources; any other value prints as "Unknown".
            switch (value)
            {
                case AlertProtocol.AlertSource.Local:
                    return "Local";
                case AlertProtocol.AlertSource.Remote:
                    return "Remote";

                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Returns the short string representation.
        /// </summary>
        internal static string ToString(RecordProtocol.ContentType value)
        {
            // Names the same four content types IsDefined accepts. Other values give "Unknown"
            // with no number; log the raw byte separately if it is needed.
            switch (value)
            {
                case RecordProtocol.ContentType.ChangeCipherSpec:
                    return "ChangeCipherSpec";
                case RecordProtocol.ContentType.Alert:
                    return "Alert";
                case RecordProtocol.ContentType.Handshake:
                    return "Handshake";
                case RecordProtocol.ContentType.ApplicationData:
                    return "ApplicationData";

                default:
                    return "Unknown";
            }
        }
        /// <summary>
        /// Returns the long string representation.
        /// </summary>
        internal static string ToLongString(HandshakeProtocol.Extensions.NamedGroup value)
        {
            // Describes the key exchange behind each group. The secp curves and both X curves are
            // reported as ECDH, and the ffdhe groups as Diffie-Hellman with the prime size in bits
            // from the group name.
            switch (value)
            {
                case HandshakeProtocol.Extensions.NamedGroup.secp256r1:
                    return "ECDH with secp256r1";
                case HandshakeProtocol.Extensions.NamedGroup.secp384r1:
                    return "ECDH with secp384r1";
                case HandshakeProtocol.Extensions.NamedGroup.secp521r1:
                    return "ECDH with secp521r1";
                case HandshakeProtocol.Extensions.NamedGroup.x25519:
                    return "ECDH with X25519";
                case HandshakeProtocol.Extensions.NamedGroup.x448:
                    return "ECDH with X448";
                case HandshakeProtocol.Extensions.NamedGroup.ffdhe2048:
                    return "Diffie-Hellman with 2048-bit prime";
                case HandshakeProtocol.Extensions.NamedGroup.ffdhe3072:
                    return "Diffie-Hellman with 3072-bit prime";
                case HandshakeProtocol.Extensions.NamedGroup.ffdhe4096:
                    return "Diffie-Hellman with 4096-bit prime";
                case HandshakeProtocol.Extensions.NamedGroup.ffdhe6144:
                    return "Diffie-Hellman with 6144-bit prime";
                case HandshakeProtocol.Extensions.NamedGroup.ffdhe8192:
                    return "Diffie-Hellman with 8192-bit prime";
                default:
					// Unknown groups show "Unknown" followed by a four-digit hex code. Brainpool
					// curves are not named here, unlike in ToShortString, so they also print this
					// way.
					return StringUtil.Format("Unknown {0}", ToHexCode((int)value, 2));
            }
        }

    }
}
