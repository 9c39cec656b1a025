/*
 * Keeps a certificate's raw encoded bytes, its raw issuer bytes and a private key, so a store can
 * later rebuild certificate objects and match entries by issuer or by the whole certificate.
 */
namespace Rebex.Security.Certificates
{
    internal struct CertificateWrapper
    {
        private readonly Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo _privateKey;
        private readonly byte[] _rawCertData;
        private readonly byte[] _rawIssuer;

        public CertificateWrapper(System.Security.Cryptography.X509Certificates.X509Certificate2 cert, Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKey)
        {
            this._privateKey = privateKey;
            // Only raw byte arrays are kept, not the passed certificate object.
            this._rawCertData = cert.GetRawCertData();
            this._rawIssuer = X509CertificateHelper.GetRawIssuer(cert);
        }

        public Certificate CreateCertificate(CertificateStore store)
        {
            // The third argument is true only when the store is not emulated.
            return Certificate.CreateFromStore(this._rawCertData, this._privateKey, !store.IsEmulated);
        }

        public System.Security.Cryptography.X509Certificates.X509Certificate2 CreateInnerCertificate()
        {
            // Each call builds a new object from the stored bytes.
            return new System.Security.Cryptography.X509Certificates.X509Certificate2(this._rawCertData);
        }

        public bool CompareRawIssuer(byte[] rawIssuer)
        {
            return Rebex.Security.Cryptography.Asn1.IntegerNode.Compare(rawIssuer, this._rawIssuer);
        }

        public bool CompareRawCertData(byte[] rawCertData)
        {
            return Rebex.Security.Cryptography.Asn1.IntegerNode.Compare(rawCertData, this._rawCertData);
        }

        public byte[] GetRawCertData()
        {
            // Returns the stored array itself, so changes by the caller affect later comparisons.
            return this._rawCertData;
        }
    }
}
