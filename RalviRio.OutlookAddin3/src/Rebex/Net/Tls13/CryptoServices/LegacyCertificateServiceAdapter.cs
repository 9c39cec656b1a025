/*
 * Routes TLS 1.3 certificate requests and checks to the certificate request handler and verifier
 * set in TlsParameters, passing the owning TlsSocket to both.
 */
using System;

using Rebex.Security.Certificates;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices
{
	internal class LegacyCertificateServiceAdapter : CertificateService
	{
		public LegacyCertificateServiceAdapter(TlsSocket socket, TlsParameters parameters)
		{
			if (socket == null)
			{
				throw new ArgumentNullException("socket");
			}
			if (parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}

			_socket = socket;
			_parameters = parameters;
		}

		public override CertificateChain GetEndpointCertificate(ArrayView<DistinguishedName> distinguishedNames, EndPointRole endPointRole)
		{
			// endPointRole is not used; the distinguished names are turned into an array for the
			// handler.
			return _parameters.CertificateRequestHandler.Request(_socket, distinguishedNames.AsArray());
		}

		public override TlsCertificateAcceptance VerifyCertificate(CertificateChain certificateChain, ServerName commonName)
		{
			ThrowIfDisposed();

			// An invalid ServerName reaches the verifier as an empty string.
			string serverName = commonName.IsValid ? (string)commonName : string.Empty;
			return _parameters.CertificateVerifier.Verify(_socket, serverName, certificateChain);
		}

		private readonly TlsSocket _socket;
		private readonly TlsParameters _parameters;
	}
}
