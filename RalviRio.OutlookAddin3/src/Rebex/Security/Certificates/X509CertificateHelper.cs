using System;
using System.Security.Cryptography.X509Certificates;
using System.Security;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Provides an extension methods for <see cref="X509Certificate2"/> class adding missing functionality.
	/// </summary>
	internal static class X509CertificateHelper
	{
		/// <summary>
		/// Returns an <see cref="IntPtr"/> object representing the unmanaged handle of the <see cref="X509Certificate"/> object.
		/// </summary>
		/// <param name="certificate">An <see cref="X509Certificate"/> object.</param>
		/// <returns>A <see cref="IntPtr"/> object representing the unmanaged handle of the <see cref="X509Certificate"/> object.</returns>
		[SecuritySafeCritical]
#pragma warning disable IDE1006 // Naming Styles
		public static IntPtr GetHandle(this X509Certificate certificate)
#pragma warning restore IDE1006 // Naming Styles
		{
			// Returns the certificate's own handle without duplicating it, so it must not be used
			// after the certificate is reset or disposed.
			return certificate.Handle;
		}

		/// <summary>
		/// Return a byte array containing the raw bytes of the issuer distinguished name.
		/// </summary>
		/// <param name="certificate">An <see cref="X509Certificate2"/> object.</param>
		/// <returns>A byte array containing the raw bytes of the issuer distinguished name.</returns>
		public static byte[] GetRawIssuer(this X509Certificate2 certificate)
		{
			// Gives the DER-encoded issuer name, not its display string. A null certificate throws
			// NullReferenceException, because extension methods do no null check.
			return certificate.IssuerName.RawData;
		}
	}
}
