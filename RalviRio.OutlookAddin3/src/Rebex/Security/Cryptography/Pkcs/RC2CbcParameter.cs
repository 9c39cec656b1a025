using System.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
    /// <summary>
    /// Represents optional parameters used by <see cref="RC2CbcAlgorithm"/>.
    /// </summary>
    internal class RC2CbcParameter : IAsn1Node
    {
        private readonly IntegerNode _version;
        private readonly OctetStringNode _iv;

        /// <summary>
        /// Initializes a new instance of the <see cref="RC2CbcParameter"/> class.
        /// </summary>
        public RC2CbcParameter()
        {
            _version = new IntegerNode();
            _iv = new OctetStringNode();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RC2CbcParameter"/> class from the specified key length and IV.
        /// </summary>
        /// <param name="keyLength">Length of the RC2 key in bits.</param>
        /// <param name="iv">Initialization vector (IV).</param>
        public RC2CbcParameter(int keyLength, byte[] iv)
        {
            // Maps the key length in bits to the value stored in the version INTEGER: 40 -> 160,
            // 64 -> 120, 128 -> 58. Any other length throws before any field is set. KeyLength
            // reverses this mapping.
            switch (keyLength)
            {
                case 40:
                    keyLength = 160;
                    break;
                case 64:
                    keyLength = 120;
                    break;
                case 128:
                    keyLength = 58;
                    break;
                default:
                    throw new CryptographicException("Invalid RC2 key length encountered.");
            }
            _version = new IntegerNode(keyLength);
            _iv = new OctetStringNode(iv, true);
        }

        /// <summary>
        /// Gets the length of the RC2 key in bits.
        /// </summary>
        /// <value>The length of the RC2 key in bits.</value>
        public int KeyLength
        {
            get
            {
                // Reverses the constructor's mapping. A decoded version outside 120, 58 and 160
                // throws here rather than while decoding.
                var value = _version.ToInt32();
                switch (value)
                {
                    case 120:
                        return 64;
                    case 58:
                        return 128;
                    case 160:
                        return 40;
                }
                throw new CryptographicException("Invalid RC2 key length encountered.");
            }
        }

        /// <summary>
        /// Gets the initialization vector (IV).
        /// </summary>
        /// <value>The initialization vector (IV).</value>
        public byte[] IV
        {
            get { return _iv.Value; }
        }

        void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
        {
            // The parameter must be a constructed SEQUENCE.
            Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
        }

        IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
        {
            // Position 0 is the version and position 1 is the IV. Any further element yields no
            // node.
            switch (position)
            {
                case 0:
                    return _version;
                case 1:
                    return _iv;
            }
            return null;
        }

        void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
        { }

        void IAsn1Node.Finish()
        { }

        void IAsn1Node.Save(Asn1Encoder output)
        {
            // Beg: SEQUENCE {
            output.BeginDer();

            // INTEGER, OCTET STRING
            output.WriteSequence(_version, _iv);

            // End: }
            output.EndDer();
        }
    }
}
