using System.Runtime.InteropServices;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Encapsulates parameters of the operation to bind a certificate to a private key.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	/// <preliminary/>
	[ComVisible(false)]
	public class CertificateKeyParameters
	{
		/// <summary>
		/// Instantiates new CertificateKeyParameters with default values for all parameters.
		/// </summary>
		public CertificateKeyParameters()
		{
		}
	}
}
