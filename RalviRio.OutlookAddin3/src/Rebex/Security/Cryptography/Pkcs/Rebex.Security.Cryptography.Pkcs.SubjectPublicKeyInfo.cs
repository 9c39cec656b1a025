using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	//
	// 6.1. Subject Public Key Info
	//
	//           SubjectPublicKeyInfo  ::=  SEQUENCE  {
	//                algorithm            AlgorithmIdentifier,
	//                subjectPublicKey     BIT STRING  }
	//

	/// <summary>
	/// Represents an PKCS public key information.
    /// </summary>
    /// <remarks>
    /// This class has been deprecated and will be removed. Use <see cref="PublicKeyInfo"/> class instead.
    /// </remarks>
    [Serializable]
    [ComVisible(false)]
    public class SubjectPublicKeyInfo : PublicKeyInfo
    {

        /// <summary>
        /// Dummy constructor
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This class has been deprecated and will be removed. Use PublicKeyInfo class instead.", true)]
        public SubjectPublicKeyInfo()
        {
        }

        /// <summary>
        /// Dummy constructor with parameter to avoid collisions with RSAParameters constructor
        /// </summary>
        internal SubjectPublicKeyInfo(bool dummy)
        { }

		/// <summary>
		/// Initializes a new instance of the <see cref="SubjectPublicKeyInfo"/> class.
		/// </summary>
		/// <param name="parameters">Public RSA key parameters.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This class has been deprecated and will be removed. Use PublicKeyInfo class instead.", true)]
        public SubjectPublicKeyInfo(RSAParameters parameters)
            : base(parameters)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SubjectPublicKeyInfo"/> class.
		/// </summary>
		/// <param name="parameters">Public DSA key parameters.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This class has been deprecated and will be removed. Use PublicKeyInfo class instead.", true)]
        public SubjectPublicKeyInfo(DSAParameters parameters)
            : base(parameters)
		{
		}
	}
}
