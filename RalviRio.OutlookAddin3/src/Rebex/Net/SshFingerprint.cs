using System;
using System.ComponentModel;
using System.Globalization;
using System.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace Rebex.Net
{
	/// <summary>
	/// Represents a fingerprint (hash) of a public key.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	/// <remarks>Instances of this class are immutable.</remarks>
	[global::System.Serializable]
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class SshFingerprint
	{
		/// <summary>
		/// Holds the raw key bytes, not a hash; hashing happens on each ToArray call, so one
		/// fingerprint can be shown with any algorithm.
		/// </summary>
		private readonly byte[] _data;

		private SshFingerprint(byte[] data)
		{
			_data = data;
		}

		/// <summary>
		/// Computes a SSH fingerprint from the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>A SSH fingerprint created from the specified key.</returns>
		/// <exception cref="T:System.ArgumentNullException">
		/// <para><paramref name="key"/> is <see langword="null"/>.</para>
		/// </exception>
		public static SshFingerprint Compute(byte[] key)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			// The array is stored without copying, so later changes to key change this
			// fingerprint.
			return new SshFingerprint(key);
		}

		/// <summary>
		/// Computes a SSH fingerprint from the specified key.
		/// </summary>
		/// <param name="encodedKey">The encoded key.</param>
		/// <returns>A SSH fingerprint created from the specified key.</returns>
		/// <exception cref="T:System.ArgumentNullException">
		/// <para><paramref name="encodedKey"/> is <see langword="null"/>.</para>
		/// </exception>
		/// <exception cref="T:System.ArgumentException">
		/// <para><paramref name="encodedKey"/> does not consist of Base-64 characters.</para>
		/// <para>-or-</para>
		/// <para><paramref name="encodedKey"/> has an invalid length.</para>
		/// </exception>
		public static SshFingerprint FromBase64String(string encodedKey)
		{
			if (encodedKey == null)
			{
				throw new ArgumentNullException("encodedKey");
			}

			byte[] data;
			try
			{
				// The decoded bytes are taken as the key itself, not as a hash of it.
				data = Convert.FromBase64String(encodedKey);
			}
			catch (FormatException)
			{
				// Rethrown as ArgumentException so callers see the documented exception type.
				throw new ArgumentException("Invalid Base-64 encoding.", "encodedKey");
			}
			return new SshFingerprint(data);
		}

		/// <summary>
		/// Returns a fingerprint (hash) as a byte array.
		/// SHA-256 hashing method is used for computing the hash. This method
		/// is equivalent to calling <code>ToArray(SignatureHashAlgorithm.SHA256)</code>.
		/// </summary>
		/// <returns>Fingerprint (hash) as a byte array.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[global::System.Obsolete("ToArray() method has been deprecated. Please use ToArray(SignatureHashAlgorithm) instead.", false)]
		public byte[] ToArray()
		{
			return ToArray(SignatureHashAlgorithm.SHA256);
		}

		/// <summary>
		/// Returns a fingerprint (hash) as a Base-64 string of the SHA-256 hash.
		/// This method is equivalent to calling <code>ToString(SignatureHashAlgorithm.SHA256, true)</code>.
		/// </summary>
		/// <returns>Fingerprint (hash) as a string.</returns>
		public override string ToString()
		{
			// The default form is unpadded Base-64 of SHA-256, unlike ToString(algorithm), which
			// gives hexadecimal.
			return ToString(SignatureHashAlgorithm.SHA256, true);
		}

		/// <summary>
		/// Returns a fingerprint (hash) as a byte array.
		/// </summary>
		/// <param name="algorithm">The algorithm used for computing the hash.</param>
		/// <returns>Fingerprint (hash) as a byte array.</returns>
		public byte[] ToArray(SignatureHashAlgorithm algorithm)
		{
			HashingAlgorithmId hashAlg;
			switch (algorithm)
			{
				case SignatureHashAlgorithm.MD4:
					hashAlg = HashingAlgorithmId.MD4;
					break;
				case SignatureHashAlgorithm.MD5:
					hashAlg = HashingAlgorithmId.MD5;
					break;
				case SignatureHashAlgorithm.SHA1:
					hashAlg = HashingAlgorithmId.SHA1;
					break;
				case SignatureHashAlgorithm.SHA224:
					hashAlg = HashingAlgorithmId.SHA224;
					break;
				case SignatureHashAlgorithm.SHA256:
					hashAlg = HashingAlgorithmId.SHA256;
					break;
				case SignatureHashAlgorithm.SHA384:
					hashAlg = HashingAlgorithmId.SHA384;
					break;
				case SignatureHashAlgorithm.SHA512:
					hashAlg = HashingAlgorithmId.SHA512;
					break;
				default:
					hashAlg = HashingAlgorithmId.None;
					break;
			}

			// The key bytes are hashed afresh on every call; nothing is cached.
			return new HashingAlgorithm(hashAlg | HashingAlgorithmId.ManagedProvider).ComputeHash(_data);
		}

		/// <summary>
		/// Returns a fingerprint (hash) as a string. The string contains
		/// hexadecimal digits separated by colons. For example:
		/// 1a:c1:62:1e:64:cf:cb:b6:51:1b:68:4c:70:12:5c:ee
		/// </summary>
		/// <param name="algorithm">The algorithm used for computing the hash.</param>
		/// <returns>Fingerprint (hash) as a string.</returns>
		public string ToString(SignatureHashAlgorithm algorithm)
		{
			return ToString(algorithm, false);
		}

		/// <summary>
		/// Returns a fingerprint (hash) as a string.
		/// </summary>
		/// <param name="algorithm">The algorithm used for computing the hash.</param>
		/// <param name="base64"><see langword="true"/> to obtain fingerprint as Base-64;
		/// otherwise <see langword="false"/>, the fingerprint is obtained in colon-separated lowercase hexadecimal form.</param>
		/// <returns>Fingerprint (hash) as a string.</returns>
		public string ToString(SignatureHashAlgorithm algorithm, bool base64)
		{
			byte[] result = ToArray(algorithm);
			if (base64)
			{
				// Padding is stripped: a 32-byte SHA-256 hash encodes to 44 characters ending in
				// one '=', so 43 are returned.
				return Convert.ToBase64String(result).TrimEnd('=');
			}
			else
			{
				// BitConverter yields uppercase pairs joined by '-', such as "1A-C1", which
				// becomes "1a:c1"; a 16-byte MD5 hash gives 47 characters.
				return BitConverter.ToString(result).ToLower(CultureInfo.InvariantCulture).Replace('-', ':');
			}
		}
	}
}
