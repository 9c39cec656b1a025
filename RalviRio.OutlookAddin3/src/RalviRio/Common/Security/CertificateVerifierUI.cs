using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace RalviRio.Common.Security.CertificateVerifierUI
{
	/// <summary>
	/// Tells the user that the server's certificate was refused and why.
	/// </summary>
	internal static class RemoteCertificateInvalidDialog
	{
		public static void ShowDialog(IWin32Window owner, X509Certificate2 certificate, ValidationState validationState)
		{
			string reason;
			switch (validationState)
			{
				case ValidationState.Revoked:
					reason = SR.ExCertificateIsRevoked;
					break;
				case ValidationState.Expired:
					reason = SR.ExCertificateIsExpired;
					break;
				case ValidationState.RevocationStatusUnknown:
					reason = SR.ExCertificateRevocationStatusUnknown;
					break;
				default:
					reason = SR.ExTlsInternalTrustFailure;
					break;
			}

			MessageBox.Show(owner, reason + "\n\n" + Describe(certificate), certificate.GetNameInfo(X509NameType.SimpleName, false),
				MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		internal static string Describe(X509Certificate2 certificate)
		{
			return "Subject: " + certificate.Subject + "\nIssuer: " + certificate.Issuer +
				"\nValid: " + certificate.NotBefore + " - " + certificate.NotAfter +
				"\nThumbprint: " + certificate.Thumbprint;
		}
	}

	/// <summary>
	/// Asks the user whether a server certificate that is not trusted shall be accepted.
	/// </summary>
	internal static class RemoteCertificateValidationDialog
	{
		public static bool ShowDialog(IWin32Window owner, X509Certificate2 certificate)
		{
			return MessageBox.Show(owner,
				"The server's certificate is not trusted. Accept it?\n\n" + RemoteCertificateInvalidDialog.Describe(certificate),
				certificate.GetNameInfo(X509NameType.SimpleName, false),
				MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
		}
	}
}
