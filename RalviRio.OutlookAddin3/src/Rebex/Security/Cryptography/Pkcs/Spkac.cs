/*
 * Parses and checks a signed public key and challenge (SPKAC) request. SignedPublicKeyAndChallenge
 * is decoded as an ASN.1 sequence of three children: the inner structure kept as its raw encoding,
 * the signature algorithm, and the signature bit string. When the outer Finish runs, the raw inner
 * encoding is decoded a second time into PublicKeyAndChallenge, which holds the public key info
 * and the challenge string. Validate first verifies the signature over the raw inner bytes with
 * the embedded key, then compares the challenge.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using Rebex.Security.Cryptography.Asn1;

#pragma warning disable 1591 // Missing XML comment

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Inner sequence of public key info and challenge string, filled by the ASN.1 decoder through
	/// CreateNode.
	/// </summary>
	internal class PublicKeyAndChallenge : IAsn1Node
	{
		PublicKeyInfo _spki;
		StringNode _challenge;

		internal PublicKeyAndChallenge()
		{
		}

		public string Challenge
		{
			get { return _challenge.ToString(); }
		}

		public RSAParameters GetRSAParameters()
		{
			return _spki.GetRSAParameters();
		}

		public PublicKeyInfo PublicKeyInfo
		{
			get { return _spki; }
		}

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			// Children are matched by position alone, and their type is not checked here; any
			// element after the second gets null.
			switch (position)
			{
				case 0:
					_spki = new PublicKeyInfo();
					return _spki;
				case 1:
					_challenge = new StringNode();
					return _challenge;
				default:
					return null;
			}
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{
		}

		/// <summary>
		/// Both elements are required, so a sequence with fewer than two children throws here.
		/// </summary>
		void IAsn1Node.Finish()
		{
			if (_spki == null)
				throw new CryptographicException("Public key info not found in public key and challenge.");

			if (_challenge == null)
				throw new CryptographicException("Challenge not found in public key and challenge.");
		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
			output.WriteSequence(_spki, _challenge);
		}
	}

	/// <summary>
	/// Provides functionality for processing signed public key and challenge requests (SPKAC).
	/// </summary>
	[ComVisible(false)]
	public class SignedPublicKeyAndChallenge : IAsn1Node
	{
		/// <summary>
		/// Kept unparsed so the signature can be checked against the exact bytes that were signed.
		/// </summary>
		Asn1.RawNode _publicKeyAndChallenge;
		AlgorithmIdentifier _signatureAlgorithm;
		BitStringNode _signature;
		PublicKeyAndChallenge _publicKeyAndChallengeParsed;

		public SignedPublicKeyAndChallenge(byte[] request)
		{
			// Decoding happens in the constructor, so a request that lacks a required element
			// throws CryptographicException here rather than later.
			Asn1Decoder.Decode(this, request);
		}

		public bool Validate(string challenge)
		{
			using (var key = new AsymmetricKeyAlgorithm())
			{
				key.ImportKey(_publicKeyAndChallengeParsed.PublicKeyInfo);

				var parameters = new SignatureParameters();
				// The hash for verification comes from the request's own signature algorithm
				// identifier.
				parameters.HashAlgorithm = _signatureAlgorithm.GetHashingAlgorithmId(true);
				var pkacRaw = _publicKeyAndChallenge.Value;
				// The signature is checked first, so a bad signature returns false before the
				// challenge is compared.
				if (!key.VerifyMessage(pkacRaw, _signature.Value, parameters))
					return false;
			}

			// String inequality is an ordinal, case-sensitive comparison, so the challenge must
			// match exactly.
			if (_publicKeyAndChallengeParsed.Challenge != challenge)
				return false;

			return true;
		}

		public PublicKeyInfo PublicKey
		{
			get { return _publicKeyAndChallengeParsed.PublicKeyInfo; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		[Obsolete("This property has been deprecated and will be removed. Use PublicKey property instead.", true)]
		public SubjectPublicKeyInfo PublicKeyInfo
		{
			get { throw new NotSupportedException("This property is no longer supported. Use PublicKey property instead."); }
		}

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			switch (position)
			{
				case 0:
					_publicKeyAndChallenge = new Asn1.RawNode();
					return _publicKeyAndChallenge;
				case 1:
					_signatureAlgorithm = new AlgorithmIdentifier();
					return _signatureAlgorithm;
				case 2:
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
			if (_publicKeyAndChallenge == null)
				throw new CryptographicException("Public key and challenge not found in SPKAC.");

			if (_signatureAlgorithm == null)
				throw new CryptographicException("Signature algorithm not found in SPKAC.");

			if (_signature == null)
				throw new CryptographicException("Signature not found in SPKAC.");

			// The second decoding pass runs only after all three outer elements are confirmed
			// present.
			_publicKeyAndChallengeParsed = new PublicKeyAndChallenge();
			Asn1Decoder.Decode(_publicKeyAndChallengeParsed, _publicKeyAndChallenge.Value);
		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
			output.WriteSequence(_publicKeyAndChallenge, _signatureAlgorithm, _signature);
		}
	}
}
