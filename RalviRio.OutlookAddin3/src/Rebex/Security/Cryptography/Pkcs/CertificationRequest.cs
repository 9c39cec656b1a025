using System;
using System.IO;
using System.Net;
using System.Collections;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using Rebex.Security.Cryptography.Asn1;
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// PKCS #10 certification request.
	/// </summary>
	[ComVisible(false)]
	public class CertificationRequest : IAsn1Node
	{
		/// <summary>
		/// Encoded request info. Its exact bytes are what gets signed and verified.
		/// </summary>
		private RawNode _certificationRequestInfo;
		private AlgorithmIdentifier _signatureAlgorithm;
		private BitStringNode _signature;
		/// <summary>
		/// Parsed view of the same info. It is the editable source until signing, and it is rebuilt
		/// from the raw bytes on load.
		/// </summary>
		private CertificationRequestInfo _certificationRequestInfoParsed;
		private DistinguishedName _subject;
		/// <summary>
		/// Editable until Sign. It becomes read-only after signing, or when loaded from a request
		/// that carries an extensions attribute.
		/// </summary>
		private CertificateExtensionCollection _certificateExtensions;

		/// <summary>
		/// Initializes a new instance of the <see cref="CertificationRequest"/> class.
		/// </summary>
		/// <param name="subject">Certificate subject.</param>
		/// <param name="publicKey">Subject public key.</param>
		public CertificationRequest(DistinguishedName subject, PublicKeyInfo publicKey)
		{
			if (subject == null)
				throw new System.ArgumentNullException("subject");

			if (publicKey == null)
				throw new System.ArgumentNullException("publicKey");

			// The request is unsigned at this point. The raw info node is created only in Sign.
			_certificationRequestInfoParsed = new CertificationRequestInfo();
			_certificationRequestInfoParsed.Subject = subject;
			_certificationRequestInfoParsed.PublicKeyInfo = publicKey;

			_subject = subject;
			// Starts empty and editable. Entries added before signing are carried into the signed
			// attributes.
			_certificateExtensions = new CertificateExtensionCollection();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CertificationRequest"/> class
		/// from a request data source.
		/// </summary>
		/// <param name="request">The request data.</param>
		public CertificationRequest(byte[] request)
		{
			if (request == null)
				throw new System.ArgumentNullException("request");

			if (request.Length == 0)
				throw new System.ArgumentException("No data.", "request");

			// Input that does not start with the DER SEQUENCE tag is treated as PEM text.
			if (request[0] != 0x30)
			{
				request = DecodeBase64(request);
			}

			Asn1Decoder.Decode(this, request);
		}

		private static byte[] DecodeBase64(byte[] data)
		{
			// Any byte at or above 127 is rejected, so only plain ASCII reaches the string
			// conversion.
			for (int i = 0; i < data.Length; i++)
			{
				if (data[i] >= 127)
				{
					throw new System.Security.Cryptography.CryptographicException("Invalid certification request format.");
				}
			}

			string str = EncodingTools.ASCII.GetString(data, 0, data.Length);

			// Trailing NUL padding and surrounding whitespace are removed so the markers can match
			// at the very start and end.
			str = str.TrimEnd('\0').Trim();

			// Accepts the alternative header wording by rewriting it to the standard one before
			// the marker checks.
			str = str.Replace("NEW CERTIFICATE REQUEST", "CERTIFICATE REQUEST");

			const string beginMark = "-----BEGIN CERTIFICATE REQUEST-----";
			const string endMark = "-----END CERTIFICATE REQUEST-----";

			if (!str.StartsWith(beginMark, StringComparison.Ordinal))
				throw new System.Security.Cryptography.CryptographicException("Invalid certification request format.");

			if (!str.EndsWith(endMark, StringComparison.Ordinal))
				throw new System.Security.Cryptography.CryptographicException("Invalid certification request format.");

			// The body between the markers may still contain line breaks, which FromBase64String
			// skips as whitespace.
			str = str.Substring(beginMark.Length, str.Length - beginMark.Length - endMark.Length);

			try
			{
				return System.Convert.FromBase64String(str);
			}
			catch (System.FormatException ex)
			{
				throw new System.Security.Cryptography.CryptographicException("Invalid Base-64 encoding of a certification request.", ex);
			}
		}

		private void CheckIsSigned()
		{
			if (_signature == null)
			{
				throw new InvalidOperationException("The request has not been signed yet.");
			}
		}

		/// <summary>
		/// Saves this <see cref="CertificationRequest"/> instance to a file specified by its full path
		/// in Base-64-encoded format.
		/// </summary>
		/// <param name="filePath">File path to save the (Base-64-encoded) certification request to.</param>
		public void Save(string filePath)
		{
			if (filePath == null)
				throw new System.ArgumentNullException("filePath");

			// Checked before the file is created, so an unsigned request leaves no empty file
			// behind.
			CheckIsSigned();

			using (Stream fs = Rebex.IO.FileUtil.Create(filePath))
			{
				Save(fs);
			}
		}

		/// <summary>
		/// Saves this <see cref="CertificationRequest"/> instance to a stream
		/// in Base-64-encoded format.
		/// </summary>
		/// <param name="stream">The stream to save the (Base-64-encoded) certification request to.</param>
		public void Save(Stream stream)
		{
			if (stream == null)
				throw new System.ArgumentNullException("stream");

			// Encode throws for an unsigned request before anything is written to the stream.
			byte[] data = this.Encode();

			using (StreamWriter sw = new StreamWriter(new Rebex.IO.WrapperStream(stream, true)))
			{
				sw.WriteLine("-----BEGIN CERTIFICATE REQUEST-----");
				Rebex.Utils.Base64Tools.Encode(sw, data);
				sw.WriteLine("-----END CERTIFICATE REQUEST-----");
			}
		}

		/// <summary>
		/// Validates the certification request.
		/// </summary>
		public bool Validate()
		{
			return Validate(null);
		}

		/// <summary>
		/// Validates the certification request, optionally checking the subject.
		/// </summary>
		/// <param name="subject">Expected certificate subject or null to skip checking subject.</param>
		public bool Validate(DistinguishedName subject)
		{
			if (_signature == null)
			{
				throw new InvalidOperationException("The request has not been signed yet.");
			}

			// The key carried inside the request verifies its own signature.
			using (AsymmetricKeyAlgorithm alg = new AsymmetricKeyAlgorithm())
			{
				alg.ImportKey(_certificationRequestInfoParsed.PublicKeyInfo);
				// Verification uses the stored raw bytes rather than a re-encoding, so a loaded
				// request is checked exactly as received.
				byte[] certificationRequestInfo = _certificationRequestInfo.Value;
				SignatureParameters par = new SignatureParameters();
				// The hash comes from the stored signature algorithm identifier.
				par.HashAlgorithm = _signatureAlgorithm.GetHashingAlgorithmId(true);
				// A bad signature returns false rather than throwing. Only an unsigned request
				// throws.
				if (!alg.VerifyMessage(certificationRequestInfo, _signature.Value, par))
				{
					return false;
				}
			}

			if (subject != null)
			{
				// Subjects count as equal when their string forms are equal.
				if (_certificationRequestInfoParsed.Subject.ToString() != subject.ToString())
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Signs the request using a specified private key and signature hash algorithm.
		/// </summary>
		/// <param name="privateKey">The private key to be used for signing.</param>
		/// <param name="signatureHashAlgorithm">The hash algorithm to be used during signing. This parameter is optional. If not specified, default hash algorithm is used.</param>
		public void Sign(PrivateKeyInfo privateKey, SignatureHashAlgorithm signatureHashAlgorithm)
		{
			if (privateKey == null)
				throw new System.ArgumentNullException("privateKey");

			// Every Sign overload rejects a second signing, because the first one freezes the
			// info.
			if (_signature != null)
			{
				throw new InvalidOperationException("The request has already been signed.");
			}

			using (AsymmetricKeyAlgorithm alg = new AsymmetricKeyAlgorithm())
			{
				alg.ImportKey(privateKey);

				// Must be set before the private Sign runs, because that method reads the hash id
				// from it.
				_signatureAlgorithm = alg.GetSignatureAlgorithmIdentifier(signatureHashAlgorithm);

				Sign(alg);
			}
		}

		/// <summary>
		/// Signs the request using a specified Rebex asymmetric key algorithm instance and signature hash algorithm.
		/// </summary>
		/// <param name="algorithm">The algorithm instance to use; loaded with a key pair.</param>
		/// <param name="signatureHashAlgorithm">The hash algorithm to be used during signing. This parameter is optional. If not specified, default hash algorithm is used.</param>
		public void Sign(AsymmetricKeyAlgorithm algorithm, SignatureHashAlgorithm signatureHashAlgorithm)
		{
			if (algorithm == null)
				throw new System.ArgumentNullException("algorithm");

			if (_signature != null)
			{
				throw new InvalidOperationException("The request has already been signed.");
			}

			_signatureAlgorithm = algorithm.GetSignatureAlgorithmIdentifier(signatureHashAlgorithm);

			Sign(algorithm);
		}

		/// <summary>
		/// Signs the request using a specified standard .NET asymmetric algorithm instance and signature hash algorithm.
		/// </summary>
		/// <param name="algorithm">The algorithm to be used.</param>
		/// <param name="signatureHashAlgorithm">The hash algorithm to be used during signing. This parameter is optional. If not specified, default hash algorithm is used.</param>
		public void Sign(AsymmetricAlgorithm algorithm, SignatureHashAlgorithm signatureHashAlgorithm)
		{
			if (algorithm == null)
				throw new System.ArgumentNullException("algorithm");

			if (_signature != null)
			{
				throw new InvalidOperationException("The request has already been signed.");
			}

			using (AsymmetricKeyAlgorithm alg = AsymmetricKeyAlgorithm.CreateFrom(algorithm, false))
			{
				_signatureAlgorithm = alg.GetSignatureAlgorithmIdentifier(signatureHashAlgorithm);

				Sign(alg);
			}
		}

		private void Sign(AsymmetricKeyAlgorithm alg)
		{
			// Extensions travel inside the signed info as a single attribute. Nothing is added
			// when the collection is empty.
			if (_certificateExtensions.Count > 0)
			{
				byte[] extensionsData = Asn1Encoder.Encode(_certificateExtensions);
				CryptographicAttributeNode certificateExtensionsAttribute = new CryptographicAttributeNode(new ObjectIdentifier("1.2.840.113549.1.9.14"), new byte[][] { extensionsData });
				_certificationRequestInfoParsed.Attributes.Add(certificateExtensionsAttribute);
			}
			// Freezing both collections keeps later edits from drifting away from the signed
			// bytes.
			_certificateExtensions.SetReadOnly();
			_certificationRequestInfoParsed.Attributes.SetReadOnly();

			// Encoded once. The same bytes are both stored for output and passed to the signer.
			byte[] ss = Asn1Encoder.Encode(_certificationRequestInfoParsed);
			_certificationRequestInfo = new RawNode(ss);

			SignatureParameters par = new SignatureParameters();
			par.HashAlgorithm = _signatureAlgorithm.GetHashingAlgorithmId(true);
			byte[] signature = alg.SignMessage(ss, par);
			_signature = new BitStringNode(signature, 0);
		}

		/// <summary>
		/// Gets the subject public key.
		/// </summary>
		public PublicKeyInfo PublicKey
		{
			get { return _certificationRequestInfoParsed.PublicKeyInfo; }
		}

		/// <summary>
		/// This member has been deprecated and will be removed. Use the <see cref="PublicKey"/>
		/// property instead.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("This property has been deprecated and will be removed. Use PublicKey property instead.", true)]
		public SubjectPublicKeyInfo PublicKeyInfo
		{
			get { throw new NotSupportedException("This property is no longer supported. Use PublicKey property instead."); }
		}

		/// <summary>
		/// Gets the certificate subject.
		/// </summary>
		public DistinguishedName Subject
		{
			get
			{
				return _subject;
			}
		}

		/// <summary>
		/// Returns DNS names followed by IP addresses from the first matching extension. Returns
		/// null when there is no such extension or it holds neither kind of name.
		/// </summary>
		public string[] GetAlternativeHostnames()
		{
			CertificateExtension alternativeNamesExtension = null;

			for (int i = 0; i < this._certificateExtensions.Count; i++)
			{
				if (this._certificateExtensions[i].Oid == "2.5.29.17")
				{
					alternativeNamesExtension = this._certificateExtensions[i];
					break;
				}
			}

			if (alternativeNamesExtension == null)
			{
				return null;
			}

			GeneralNameCollection b = new GeneralNameCollection();

			Asn1Decoder.Decode(b, alternativeNamesExtension.Value);

			ArrayList list = new ArrayList();

			// Other kinds of name are ignored.
			foreach (string name in b.GetNames(GeneralNameKind.Dns))
			{
				list.Add(name);
			}

			foreach (IPAddress name in b.GetIPAddresses())
			{
				list.Add(name.ToString());
			}

			if (list.Count == 0)
			{
				return null;
			}

			return (string[])list.ToArray(typeof(string));
		}

		/// <summary>
		/// Gets the cryptographic attributes.
		/// </summary>
		public CryptographicAttributeCollection Attributes
		{
			get
			{
				return _certificationRequestInfoParsed.Attributes;
			}
		}

		/// <summary>
		/// Gets the certificate extensions.
		/// </summary>
		public CertificateExtensionCollection CertificateExtensions
		{
			get
			{
				return _certificateExtensions;
			}
		}

		/// <summary>
		/// DER-encodes this cryptographic object.
		/// </summary>
		/// <returns>A byte array containing the DER (Distinguished Encoding Rules) encoding for this cryptogrphic object.</returns>
		public byte[] Encode()
		{
			// Only a signed request has all three elements available to write.
			CheckIsSigned();
			return Asn1Encoder.Encode(this);
		}

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			switch (position)
			{
				// Positions 0 to 2 are the request info, the signature algorithm and the
				// signature.
				case 0x00000:
					_certificationRequestInfo = new RawNode();
					return _certificationRequestInfo;

				case 0x00001:
					_signatureAlgorithm = new AlgorithmIdentifier();
					return _signatureAlgorithm;

				case 0x00002:
					_signature = new BitStringNode();
					return _signature;

				default:
					return null;
			}
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{
		}

		void IAsn1Node.Finish()
		{
			if (_certificationRequestInfo == null)
			{
				throw new System.Security.Cryptography.CryptographicException("Certificate request info not found in certification request.");
			}

			if (_signatureAlgorithm == null)
			{
				throw new System.Security.Cryptography.CryptographicException("Signature algorithm not found in certification request.");
			}

			if (_signature == null)
			{
				throw new System.Security.Cryptography.CryptographicException("Signature not found in certification request.");
			}

			// The raw info is kept for verification. A second decode of the same bytes yields the
			// parsed fields.
			_certificationRequestInfoParsed = new CertificationRequestInfo();
			Asn1Decoder.Decode(_certificationRequestInfoParsed, _certificationRequestInfo.Value);

			// Loaded requests expose a normalized subject, whereas constructed ones return the
			// name as given.
			_subject = _certificationRequestInfoParsed.Subject.Normalize();

			foreach (CryptographicAttributeNode attr in _certificationRequestInfoParsed.Attributes)
			{
				// The loop never breaks, so if the attribute occurs more than once the last one
				// wins. An attribute with no values is skipped.
				if (attr.Oid.Value == "1.2.840.113549.1.9.14" && attr.Values.Count > 0)
				{
					byte[] exts = attr.Values[0];
					_certificateExtensions = new CertificateExtensionCollection(exts);
					_certificateExtensions.SetReadOnly();
				}
			}

			// A request without the attribute gets an empty collection, so the property is never
			// null after loading.
			_certificateExtensions = _certificateExtensions ?? new CertificateExtensionCollection();
		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
			// Requires all three elements to be set, which Encode ensures through CheckIsSigned.
			output.WriteSequence(_certificationRequestInfo, _signatureAlgorithm, _signature);
		}

	}
}
