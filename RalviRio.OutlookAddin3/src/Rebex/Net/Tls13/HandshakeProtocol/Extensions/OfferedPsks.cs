/*
 * Models the offered pre-shared keys: a list of PskIdentity entries and a parallel list of
 * PskBinderEntry values of equal count, with reading, writing and length calculation in TLS wire
 * form. FromTlsStream reads two length-prefixed vectors and hands them to the constructor, which
 * checks each element's validity. ToTlsStream writes the identities vector first and the binders
 * vector last, so the binders occupy the final GetBindersVectorLength bytes of the output.
 */
using System;
using System.Linq;
using Rebex.IO;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal struct OfferedPsks : IEquatable<OfferedPsks>
    {
        [ReadOnlyField]
        private ArrayView<PskIdentity> _identities;

        [ReadOnlyField]
        private ArrayView<PskBinderEntry> _binders;

        [ReadOnlyField]
        private bool _isValid;

        public OfferedPsks(ArrayView<PskIdentity> identities, ArrayView<PskBinderEntry> binders) : this()
        {
            if (identities.IsEmpty || identities.Any(identity => !identity.IsValid)) {
                throw new ArgumentException("identities");
            }

            if (binders.IsEmpty || binders.Any(entry => !entry.IsValid)) {
                throw new ArgumentException("binders");
            }

            // Identities and binders pair up by index, so the counts must match.
            if (identities.Count != binders.Count) {
                throw new ArgumentException("Identities and binders should have same length.");
            }

            _identities = identities;
            _binders = binders;
            _isValid = true;
        }

        public ArrayView<PskIdentity> Identities
        {
            get { return _identities; }
        }

        public ArrayView<PskBinderEntry> Binders
        {
            get { return _binders; }
        }

        public bool IsValid
        {
            get { return _isValid; }
        }

        public bool Equals(OfferedPsks other)
        {
            return Identities.Equals(other.Identities) && Binders.Equals(other.Binders);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) {
                return false;
            }
            return obj is OfferedPsks && Equals((OfferedPsks) obj);
        }

        public override int GetHashCode()
        {
            return (Identities.GetHashCode()*397) ^ Binders.GetHashCode();
        }

        public int GetTlsLength()
        {
            throwIfNotValid();
            // Each vector carries a 2-byte length before its entries; for example, one 10-byte
            // identity (16 bytes) and one 32-byte binder (33 bytes) give 2 + 16 + 2 + 33 = 53.
            return 2 + getIdentitiesTlsLength() + 2 + getBindersTlsLength();
        }

        public void ToTlsStream(PacketStream stream)
        {
            if (stream == null) {
                throw new ArgumentNullException("stream");
            }

            throwIfNotValid();
            writeIdentities(stream);
            stream.Write(getBindersTlsLength());
            _binders.Run(entry => entry.ToTlsStream(stream));
        }

        public static OfferedPsks FromTlsStream(IBigEndianDataReader bigEndianDataReader)
        {
            if (bigEndianDataReader == null) {
                throw new ArgumentNullException("bigEndianDataReader");
            }

            var identitiesLength = bigEndianDataReader.ReadUInt16();
            // The smallest identity entry is 2 length bytes + 1 identity byte + 4 age bytes = 7,
            // so a shorter vector cannot hold one.
            if (identitiesLength < 7 || identitiesLength > UInt16.MaxValue) {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }
            var identities = bigEndianDataReader.ReadTlsArrayView(PskIdentity.FromTlsStream,identitiesLength);

            var bindersTotalLength = bigEndianDataReader.ReadUInt16();
            // The smallest binder entry is 1 length byte + 32 binder bytes = 33.
            if (bindersTotalLength < 33 || bindersTotalLength > UInt16.MaxValue) {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }
            var binders = bigEndianDataReader.ReadTlsArrayView(PskBinderEntry.FromTlsStream,bindersTotalLength);

            return new OfferedPsks(identities, binders);
        }

        public int GetBindersVectorLength()
        {
            // With the example above this is 2 + 33 = 35, the size of the trailing binders vector
            // including its length prefix.
            return 2 + getBindersTlsLength();
        }

        private void writeIdentities(PacketStream stream)
        {
            stream.Write(getIdentitiesTlsLength());
            _identities.Run(identity => identity.ToTlsStream(stream));
        }

        private void throwIfNotValid()
        {
            if (!IsValid) {
                Tls13Tools.ThrowObjectIsNotValid<OfferedPsks>();
            }
        }

        private ushort getBindersTlsLength()
        {
            // The sum is cast to ushort to match the 2-byte length prefix it is written as.
            return (ushort) _binders.Sum(entry => entry.GetTlsLength());
        }

        private ushort getIdentitiesTlsLength()
        {
            return (ushort) _identities.Sum(identity => identity.GetTlsLength());
        }
    }
}
