using System.Runtime.InteropServices;
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Finds certificates for a subject identifier.
	/// </summary>
	[ComVisible(false)]
	public interface ICertificateFinder
	{
		/// <summary>
		/// Finds the certificate chain of the specified subject.
		/// </summary>
		CertificateChain Find(SubjectIdentifier subjectIdentifier, CertificateStore additionalStore);
	}

	internal interface ICertificateSigner
	{
		AlgorithmIdentifier SignatureAlgorithmIdentifier { get; }
		byte[] Sign(byte[] data);
	}
}
