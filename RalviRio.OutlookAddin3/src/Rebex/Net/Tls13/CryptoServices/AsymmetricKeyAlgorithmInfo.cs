/*
 * Describes an asymmetric key as an algorithm id plus either a key size or an elliptic curve,
 * never both. The constructor that is called sets the matching Has flag to true and the other to
 * false, so callers should check HasKeySize or HasEllipticCurveName before reading KeySize or
 * EllipticCurve.
 */
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13.CryptoServices
{
    /// <summary>
    /// Information about the key based on the key wrapper class.
    /// </summary>
    internal class AsymmetricKeyAlgorithmInfo
    {
        public AsymmetricKeyAlgorithmInfo(AsymmetricKeyAlgorithmId asymmetricKeyAlgorithmId, KeySize keySize)
        {
            AsymmetricKeyAlgorithmId = asymmetricKeyAlgorithmId;
            KeySize = keySize;
            HasKeySize = true;
            HasEllipticCurveName = false;
        }

        public AsymmetricKeyAlgorithmInfo(AsymmetricKeyAlgorithmId asymmetricKeyAlgorithmId, EllipticCurve ellipticCurve)
        {
            AsymmetricKeyAlgorithmId = asymmetricKeyAlgorithmId;
            EllipticCurve = ellipticCurve;
            HasEllipticCurveName = true;
            HasKeySize = false;
        }

        public bool HasEllipticCurveName { get; private set; }

        public AsymmetricKeyAlgorithmId AsymmetricKeyAlgorithmId { get; private set; }

        /// <summary>
        /// Stays at its default value when the key-size constructor is used.
        /// </summary>
        public EllipticCurve EllipticCurve { get; private set; }

        public KeySize KeySize { get; private set; }

        public bool HasKeySize { get; private set; }
    }
}
