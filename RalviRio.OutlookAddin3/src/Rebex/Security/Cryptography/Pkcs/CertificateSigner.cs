/*
 * Produces PKCS-format signatures either with a certificate's key or with a bare asymmetric key,
 * and exposes the signature algorithm identifier chosen at construction. Each constructor sets
 * only one of the two key holders. Sign uses the certificate when present and otherwise the key,
 * taking the hash algorithm from the stored identifier.
 */
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography.Pkcs
{
    internal class CertificateSigner: ICertificateSigner
    {
        private readonly Certificate _ca;
        private readonly AsymmetricKeyAlgorithm _asymmetric;

        private readonly AlgorithmIdentifier _signatureAlgorithm;
        public AlgorithmIdentifier SignatureAlgorithmIdentifier { get { return _signatureAlgorithm; } }
     
        public CertificateSigner(AsymmetricKeyAlgorithm algorithm, SignatureHashAlgorithm? signatureHashAlgorithm)
        {
            _asymmetric = algorithm;
            _signatureAlgorithm = algorithm.GetSignatureAlgorithmIdentifier(signatureHashAlgorithm);
        }

        public CertificateSigner(Certificate certificationAuthority, SignatureHashAlgorithm? signatureHashAlgorithm)
        {
            _ca = certificationAuthority;
            // The identifier combines the certificate's key algorithm with the requested hash,
            // which may be null.
            _signatureAlgorithm = AlgorithmIdentifier.CreateSignatureAlgorithm(certificationAuthority.GetKeyAlgorithmIdentifier(), signatureHashAlgorithm);
        }

        public byte[] Sign(byte[] data)
        {
            var ha = _signatureAlgorithm.GetHashingAlgorithmId(true);
            var p = new SignatureParameters();
            p.HashAlgorithm = ha;
            p.Format = SignatureFormat.Pkcs;

            if (_ca != null)
                return _ca.SignMessage(data, p);
            else
                return _asymmetric.SignMessage(data, p);
        }
    }
}
