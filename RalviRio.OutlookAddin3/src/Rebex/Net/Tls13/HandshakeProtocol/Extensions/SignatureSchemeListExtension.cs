/*
 * Converts a TLS 1.3 signature_algorithms extension between its typed form, a list of
 * SignatureScheme values, and the generic Extension that carries raw bytes. ToSpecificExtension
 * parses data that starts with a two-byte total length, then a two-byte list length, then two
 * bytes per scheme, and rejects anything malformed. ToTlsGenericExtension goes the other way: it
 * returns an Extension whose writer delegate emits those same fields. The implicit and explicit
 * operators just route to these two methods, so a cast can throw on bad data.
 */
using System;
using System.Linq;

using Rebex.IO;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal struct SignatureSchemeListExtension : IEquatable<SignatureSchemeListExtension>
    {
        /// <summary>
        /// Only the public constructor sets this, so default(SignatureSchemeListExtension) stays
        /// invalid and ToTlsGenericExtension refuses to encode it.
        /// </summary>
        [ReadOnlyField]
        private bool _isValid; //bool defaults to false
        [ReadOnlyField]
        private ArrayView<SignatureScheme> _supportedSignatureAlgorithms;

        public SignatureSchemeListExtension(ArrayView<SignatureScheme> supportedSignatureAlgorithms)
        {
            // An empty list is refused, so every valid instance holds at least one scheme and
            // encodes to at least four data bytes.
            if (supportedSignatureAlgorithms.IsEmpty)
            {
                throw new ArgumentNullException(nameof(supportedSignatureAlgorithms));
            }
            _supportedSignatureAlgorithms = supportedSignatureAlgorithms;
            _isValid = true;
        }

        public ArrayView<SignatureScheme> SupportedSignatureAlgorithms => _supportedSignatureAlgorithms;

        public bool IsValid => _isValid;

        public static implicit operator Extension(SignatureSchemeListExtension signatureSchemeListExtension)
        {
            return signatureSchemeListExtension.ToTlsGenericExtension();
        }

        public static explicit operator SignatureSchemeListExtension(Extension extension)
        {
            return ToSpecificExtension(extension);
        }

        public static SignatureSchemeListExtension ToSpecificExtension(Extension extension)
        {
            // Only signature_algorithms extensions convert; any other type fails as a cast, and
            // the explicit operator surfaces the same exception.
            if (extension.ExtensionType != Messages.ExtensionType.SignatureAlgorithms)
            {
                throw new InvalidCastException();
            }

            //extracting the data from generic extension
            var readerStream = new PacketStream(extension.ExtensionData);

            // One scheme needs 2 bytes of list length plus 2 bytes of scheme, so a declared data
            // length below 4 cannot hold a non-empty list; trailing bytes are caught by the
            // end-of-stream check below.
            if (((IBigEndianDataReader)readerStream).ReadUInt16() < 4)
            {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            ushort totalSupportedSignatureAlgorithmsByteCount = ((IBigEndianDataReader)readerStream).ReadUInt16();

            // The list must hold at least one two-byte scheme in an even number of bytes, so a
            // list length of 5 is rejected while 6 gives three schemes.
            if (totalSupportedSignatureAlgorithmsByteCount < 2 || totalSupportedSignatureAlgorithmsByteCount > ushort.MaxValue - 1 || isInvalidTotalBytesSupportedSignatureAlgorithmsByteCount(totalSupportedSignatureAlgorithmsByteCount))
            {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            int supportedSignatureAlgorithmsCount = totalSupportedSignatureAlgorithmsByteCount / 2;

            SignatureScheme[] supportedSignatureAlgorithms = readerStream.ReadArray<SignatureScheme>(readSignatureScheme, supportedSignatureAlgorithmsCount);

            // The stream must end exactly where the last scheme ends.
            if (!readerStream.IsPositionAtEnd())
            {
                throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
            }

            //the data is parsed if we get here
            return new SignatureSchemeListExtension(supportedSignatureAlgorithms);
        }

        public Extension ToTlsGenericExtension()
        {
            if (!IsValid)
            {
                Tls13Tools.ThrowObjectIsNotValid<SignatureSchemeListExtension>();
            }

            ArrayView<SignatureScheme> signatureSchemes = SupportedSignatureAlgorithms;

            // Example: two schemes give a list length of 4 and a data length of 6, and the writer
            // emits 2 + 2 + 4 = 8 bytes; both ushort casts assume the counts fit.
            ushort signatureSchemesLength = (ushort)(signatureSchemes.Count * 2);
            ushort extensionDataLength = (ushort)(signatureSchemesLength + 2);

            // The delegate captures the view and both lengths now and writes each scheme as its
            // 16-bit value when the Extension is later serialized.
            return new Extension<SignatureSchemeListExtension>(ExtensionType.SignatureAlgorithms, this, stream =>
            {
                //serizalizing own content into data
                stream.Write(extensionDataLength);
                stream.Write(signatureSchemesLength);
                signatureSchemes.Run(scheme => stream.Write((ushort)scheme));
            }, extensionDataLength);
        }

        #region Equals, GetHashCode
        /// <summary>
        /// Equality and the hash depend only on the scheme list and delegate to ArrayView's own
        /// Equals and GetHashCode.
        /// </summary>
        public bool Equals(SignatureSchemeListExtension other)
        {
            return SupportedSignatureAlgorithms.Equals(other.SupportedSignatureAlgorithms);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return obj is SignatureSchemeListExtension && Equals((SignatureSchemeListExtension)obj);
        }

        public override int GetHashCode()
        {
            return SupportedSignatureAlgorithms.GetHashCode();
        }
        #endregion

        #region Private methods

        private static bool isInvalidTotalBytesSupportedSignatureAlgorithmsByteCount(ushort totalSupportedSignatureAlgorithmsByteCount)
        {
            return totalSupportedSignatureAlgorithmsByteCount % 2 != 0;
        }

        private static SignatureScheme readSignatureScheme(IBigEndianDataReader reader)
        {
            return (SignatureScheme)reader.ReadUInt16();
        }

        #endregion

    }
}
