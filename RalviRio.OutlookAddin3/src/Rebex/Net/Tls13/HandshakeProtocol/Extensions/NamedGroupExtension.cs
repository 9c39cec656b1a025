using System;
using System.Collections.Generic;
using Rebex.IO;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    /// <summary>
    /// Supported-groups extension that holds a non-empty list of named groups; a default instance
    /// is not valid and cannot be serialized.
    /// </summary>
    internal struct NamedGroupExtension : IEquatable <NamedGroupExtension>
    {
        [ReadOnlyField]
        private ArrayView<NamedGroup> _list;

        [ReadOnlyField]
        private bool _isValid;

        public NamedGroupExtension(ArrayView<NamedGroup> list)
            : this()
        {
            // An empty list is rejected here, so every valid instance writes at least one group.
            if (list.IsEmpty) {
                throw new ArgumentNullException("list");
            }

            _list = list;
            _isValid = true;
        }

        public bool IsValid
        {
            get { return _isValid; }
        }

        public ArrayView<NamedGroup> List
        {
            get { return _list; }
        }

        public static implicit operator Extension(NamedGroupExtension namedGroupExtension)
        {
            return namedGroupExtension.ToTlsGenericExtension();
        }

        public static explicit operator NamedGroupExtension(Extension extension)
        {
            return ToSpecificExtension(extension);
        }

        public static NamedGroupExtension ToSpecificExtension(Extension extension)
        {
            if (extension.ExtensionType != ExtensionType.SupportedGroups) {
                throw new InvalidCastException();
            }

            // The extension data starts with its own two-byte total length, followed by the
            // two-byte vector length and then the two-byte group codes.
            IBigEndianDataReader packetStream = new PacketStream(extension.ExtensionData);
            // One group needs at least two bytes of body, so a total below 2 is malformed.
            if (packetStream.ReadUInt16() < 2) {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            var namedGroupBytesSize = packetStream.ReadUInt16();
            // The vector length must be even because each group is a 16-bit code; the MaxValue
            // test can never fire for a ushort.
            if (namedGroupBytesSize < 2 || namedGroupBytesSize > UInt16.MaxValue || isInvalidNamedGroupByteSize(namedGroupBytesSize)) {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            // For example, a vector length of 6 gives 3 groups.
            var numberOfNamedGroups = namedGroupBytesSize / 2;
            var namedGroupList = packetStream.ReadArray(readNamedGroup, numberOfNamedGroups);

            // Trailing bytes after the declared vector make the whole extension malformed.
            if (!packetStream.IsPositionAtEnd()) {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            return new NamedGroupExtension(namedGroupList);
        }

        
        private static NamedGroup readNamedGroup(IBigEndianDataReader reader)
        {
            return (NamedGroup) reader.ReadUInt16();
        }

        private static bool isInvalidNamedGroupByteSize(ushort namedGroupBytesSize)
        {
            return namedGroupBytesSize%2 != 0;
        }

        public Extension ToTlsGenericExtension()
        {
            if (!IsValid) {
                Tls13Tools.ThrowObjectIsNotValid<NamedGroupExtension>();
            }

            var namedGroupList = List;
            // Each group takes two bytes, so 3 groups give a vector length of 6 and a total size
            // of 8, counting the vector's own length prefix.
            var namedGroupLength = (ushort) (namedGroupList.Count*2);
            var extensionFullSize = (ushort) (namedGroupLength + 2);

            // The locals are captured so that the write callback does not depend on this struct
            // copy.
            return new Extension<NamedGroupExtension>(ExtensionType.SupportedGroups, this, packetStream => {
                packetStream.Write(extensionFullSize);
                packetStream.Write(namedGroupLength);
                namedGroupList.Run(namedGroup => packetStream.Write((ushort) namedGroup));
            }, extensionFullSize);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(NamedGroupExtension other)
        {
            return List.Equals(other.List);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to this instance.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) {
                return false;
            }
            return obj is NamedGroupExtension && Equals((NamedGroupExtension) obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            return List.GetHashCode();
        }
    }
}
