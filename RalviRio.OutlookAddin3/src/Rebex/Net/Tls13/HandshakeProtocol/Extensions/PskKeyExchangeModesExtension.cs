/*
 * Carries the list of PSK key-exchange modes, each stored as one byte, and converts it between the
 * generic Extension and a typed list. Callers query it through IsPskOnlyKeAllowed and
 * IsPskDheKeAllowed, which both scan the same list. Conversions in both directions are implicit,
 * so assigning from an Extension of another type or with a malformed body throws.
 */
using System;
using System.Linq;
using Rebex.IO;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal struct PskKeyExchangeModesExtension : IEquatable<PskKeyExchangeModesExtension>
    {
        [ReadOnlyField]
        private bool _isValid;

        [ReadOnlyField]
        private ArrayView<PskKeyExchangeMode> _keModes;

        public PskKeyExchangeModesExtension(ArrayView<PskKeyExchangeMode> keModes) : this()
        {
            // An empty list is rejected, so a valid instance allows at least one mode.
            if (keModes.IsEmpty) {
                throw new ArgumentException("keModes");
            }

            _keModes = keModes;
            _isValid = true;
        }

        public ArrayView<PskKeyExchangeMode> KeModes
        {
            get { return _keModes; }
        }

        public bool IsValid
        {
            get { return _isValid; }
        }

        public bool IsPskOnlyKeAllowed()
        {
            return isModeAllowed(PskKeyExchangeMode.psk_ke);
        }

        public bool IsPskDheKeAllowed()
        {
            return isModeAllowed(PskKeyExchangeMode.psk_dhe_ke);
        }

        private bool isModeAllowed(PskKeyExchangeMode mode)
        {
            // This is a linear scan: duplicates in the list change nothing, and a mode value
            // unknown to the enum never matches.
            return _keModes.Any(kemode => kemode.Equals(mode));
        }

        public static implicit operator PskKeyExchangeModesExtension(Extension extension)
        {
            return ToSpecificExtension(extension);
        }

        public static PskKeyExchangeModesExtension ToSpecificExtension(Extension extension)
        {
            if (extension.ExtensionType != ExtensionType.PskKeyExchangeModes) {
                throw new InvalidCastException();
            }

            IBigEndianDataReader packetStream = new PacketStream(extension.ExtensionData);

            // The 2-byte extension size must be at least 1, enough for the mode-count byte.
            if (packetStream.ReadUInt16() < 1) {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            var kemodesLength = packetStream.ReadByte();
            // Each mode is one byte, so the byte length is also the item count; a zero count
            // yields an empty list, which the constructor rejects with ArgumentException.
            var kemodesList = packetStream.ReadArray<PskKeyExchangeMode>(readPskKeyExchangeMode, kemodesLength);

            // Bytes left after the listed modes make the body invalid.
            if (!packetStream.IsPositionAtEnd()) {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            return new PskKeyExchangeModesExtension(kemodesList);
        }

        private static PskKeyExchangeMode readPskKeyExchangeMode(IBigEndianDataReader reader)
        {
            return (PskKeyExchangeMode) reader.ReadByte();
        }

        public static implicit operator Extension(PskKeyExchangeModesExtension keyShareHelloRetryRequest)
        {
            return keyShareHelloRetryRequest.ToTlsGenericExtension();
        }

        public Extension ToTlsGenericExtension()
        {
            if (!IsValid) {
                Tls13Tools.ThrowObjectIsNotValid<PskKeyExchangeModesExtension>();
            }

            // The list is copied to a local because the lambda below, inside a struct, cannot
            // capture this.
            var kexModes = KeModes;
            var kexDataSize = kexModes.Count;
            // For two modes, kexDataSize is 2 and extensionSize is 3, and the body written is the
            // 2-byte size 3, the count byte 2 and the two mode bytes.
            var extensionSize = (ushort) (kexDataSize + 1);
            return new Extension<PskKeyExchangeModesExtension>(
                ExtensionType.PskKeyExchangeModes, this, packetStream => {
                packetStream.Write(extensionSize);
                packetStream.Write((byte)kexDataSize);
                kexModes.Run(mode => packetStream.Write((byte)mode));
            }, extensionSize);
        }

        public bool Equals(PskKeyExchangeModesExtension other)
        {
            return KeModes.Equals(other.KeModes);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) {
                return false;
            }
            return obj is PskKeyExchangeModesExtension && Equals((PskKeyExchangeModesExtension) obj);
        }

        public override int GetHashCode()
        {
            return KeModes.GetHashCode();
        }
    }
}
