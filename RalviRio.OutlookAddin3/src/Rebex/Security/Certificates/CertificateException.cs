using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// The exception that is thrown when there is an error validating the certificate chain.
	/// </summary>
	[Serializable]
	[ComVisible(false)]
	public class CertificateException : CryptographicException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CertificateException"/>
		/// class with serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		/// <exception cref="ArgumentNullException"><paramref name="info"/> is <b>null</b>.</exception>
		/// <exception cref="SerializationException">The class name is <b>null</b> or <see cref="Exception.HResult"/> is zero (0).</exception>
		public CertificateException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="System.Security.Cryptography.CryptographicException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		public CertificateException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="System.Security.Cryptography.CryptographicException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception. If the <paramref name="innerException"/> parameter is not a <see langword="null" /> reference, the current exception is raised in a <see langword="catch" /> block that handles the inner exception.</param>
		public CertificateException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
