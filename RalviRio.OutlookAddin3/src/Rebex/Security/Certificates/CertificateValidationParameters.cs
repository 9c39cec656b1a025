using System.Runtime.InteropServices;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Encapsulates parameters of the operation to validate certificate chain.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	/// <preliminary/>
	[ComVisible(false)]
	public class CertificateValidationParameters
	{
		/// <summary>
		/// Gets or sets the validation options.
		/// </summary>
		/// <value>A combination of values of the <see cref="ValidationOptions" /> enumeration.</value>
		/// <preliminary/>
		public ValidationOptions Options
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the revocation mode.
		/// </summary>
		/// <value>The revocation mode.</value>
		internal RevocationMode RevocationMode
		{
			get;
			set;
		}

		/// <summary>
		/// Instantiates new CertificateValidationParameters with default values for all parameters.
		/// </summary>
		public CertificateValidationParameters()
			: this(ValidationOptions.None, Rebex.Security.Certificates.RevocationMode.ExcludeRootCertificate)
		{
		}

		/// <summary>
		/// RevocationMode can only be set through this internal constructor. The public one uses no
		/// options and excludes the root certificate from revocation checks.
		/// </summary>
		internal CertificateValidationParameters(ValidationOptions options, RevocationMode mode)
		{
			this.Options = options;
			this.RevocationMode = mode;
		}
	}
}
