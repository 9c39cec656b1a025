// Stands in for the mail library's classes the common library calls and no file of the first
// commit holds: Rebex.Security.Certificates.Certificate (PFX load, save as DER/Base64/PFX) over
// System.Security.Cryptography.X509Certificates, Rebex.Net.ICertificateVerifier with the
// CertificateVerifier.Default/AcceptAll verifiers, and Rebex.Net.TlsException (its file,
// src/Rebex/Net/TlsException.cs, needs the library's TLS alert types, which are not in the build).
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Rebex.Security.Certificates;

namespace Rebex.Security.Certificates
{
	public class Certificate
	{
		private readonly X509Certificate2 _certificate;

		private Certificate(X509Certificate2 certificate)
		{
			_certificate = certificate;
		}

		public static Certificate LoadPfx(byte[] data, string password)
		{
			return new Certificate(new X509Certificate2(data, password, X509KeyStorageFlags.Exportable));
		}

		public void Save(Stream output, CertificateFormat format, string password)
		{
			byte[] data;
			switch (format)
			{
				case CertificateFormat.Pfx:
					data = _certificate.Export(X509ContentType.Pfx, password);
					break;
				case CertificateFormat.Base64Der:
					data = System.Text.Encoding.ASCII.GetBytes("-----BEGIN CERTIFICATE-----\r\n" +
						Convert.ToBase64String(_certificate.RawData, Base64FormattingOptions.InsertLineBreaks) +
						"\r\n-----END CERTIFICATE-----\r\n");
					break;
				default:
					data = _certificate.RawData;
					break;
			}
			output.Write(data, 0, data.Length);
		}

		public void Save(string fileName, CertificateFormat format)
		{
			using (var output = File.Create(fileName))
			{
				Save(output, format, null);
			}
		}
	}
}

namespace Rebex.Net
{
	/// <summary>
	/// Decides whether a server's certificate is accepted for the given server name.
	/// </summary>
	public interface ICertificateVerifier
	{
		bool Verify(string commonName, X509Certificate2 certificate);
	}

	public static class CertificateVerifier
	{
		public static readonly ICertificateVerifier Default = new ChainVerifier();

		public static readonly ICertificateVerifier AcceptAll = new AcceptAllVerifier();

		private sealed class ChainVerifier : ICertificateVerifier
		{
			public bool Verify(string commonName, X509Certificate2 certificate)
			{
				using (var chain = new X509Chain())
				{
					if (!chain.Build(certificate))
					{
						return false;
					}
				}
				return string.IsNullOrEmpty(commonName) ||
					string.Equals(certificate.GetNameInfo(X509NameType.DnsName, false), commonName, StringComparison.OrdinalIgnoreCase);
			}
		}

		private sealed class AcceptAllVerifier : ICertificateVerifier
		{
			public bool Verify(string commonName, X509Certificate2 certificate)
			{
				return true;
			}
		}
	}

	[Serializable]
	public class TlsException : Exception
	{
		public TlsException(string message) : base(message)
		{
		}

		public TlsException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
