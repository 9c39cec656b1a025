/*
 * Holds an optional client chain and an optional server chain. A null argument is replaced by
 * None, so neither property is null after construction.
 */
using Rebex.Security.Certificates;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.CryptoServices
{
    internal class ClientServerCertificatePair
    {
        public ClientServerCertificatePair(Optional<CertificateChain> clientCertificate, Optional<CertificateChain> serverCertificate)
        {
            ClientCertificate = clientCertificate ?? Optional<CertificateChain>.None;
            ServerCertificate = serverCertificate ?? Optional<CertificateChain>.None;
        }

        public Optional<CertificateChain> ClientCertificate { get; private set; }
        public Optional<CertificateChain> ServerCertificate { get; private set; }
    }
}
