using System;
using System.IO;
using Rebex.Security.Cryptography;

namespace Rebex.Net
{
	/// <summary>
	/// Hashes the shared secret together with caller data; each subclass decides how the secret is
	/// encoded and processed.
	/// </summary>
	internal abstract class SshKeyMaterialDeriver
	{
		public abstract byte[] GetHash(byte[] prepend, byte[] append);

		public abstract void Dispose();

		public SshSecurityParametersDeriver GetSecurityParametersDeriver(byte[] H, byte[] session_id)
		{
			return new SshSecurityParametersDeriver(this, H, session_id);
		}
	}

	/// <summary>
	/// Security parameters deriver is a specialized class used for
	/// generation of RFC 4253 SSH key material.
	/// <para>
	/// The approach is quite interesting - in NIST terminology, this deriver
	/// is a named KDF (rather than counter mode KDF or feedback KDF) that works in
	/// type 1 double-pipeline scheme.
	/// </para>
	/// </summary>
	internal class SshSecurityParametersDeriver
	{
		private readonly SshKeyMaterialDeriver _deriver;
		private readonly byte[] _h;
		private readonly byte[] _sessionId;

		public SshSecurityParametersDeriver(SshKeyMaterialDeriver deriver, byte[] H, byte[] session_id)
		{
			_deriver = deriver;
			_h = H;
			_sessionId = session_id;
		}

		/// <summary>
		/// Builds K1 = HASH(K, H, X, session_id), then K2 = HASH(K, H, K1), then K3 = HASH(K, H,
		/// K1, K2), and truncates the result. With SHA-256 and length 40, K1 supplies 32 bytes and
		/// K2 supplies 8.
		/// </summary>
		public byte[] DeriveKey(char X, int length)
		{
			if (length == 0)
			{
				// A zero length returns at once without hashing.
				return new byte[0];
			}

			// initial secret: K1 = KDF(K, H, X, session_id)
			// subsequent secret iterands: Ki = KDF(K, H, Kprev)

			MemoryStream workStream = new MemoryStream();
			workStream.Write(_h, 0, _h.Length);
			workStream.WriteByte((byte)X);
			workStream.Write(_sessionId, 0, _sessionId.Length);

			byte[] result = _deriver.GetHash(null, workStream.ToArray());

			// reset work stream to contain only hash
			workStream.SetLength(_h.Length);

			byte[] retVal = new byte[length];
			int copyIndex = 0;
			while (true)
			{
				// copy bytes
				int toCopy = Math.Min(result.Length, length - copyIndex);
				Array.Copy(result, 0, retVal, copyIndex, toCopy);
				copyIndex += toCopy;

				// is work done?
				if (copyIndex == length)
				{
					break;
				}

				// The stream keeps growing, so each new block hashes H followed by every earlier
				// block.
				workStream.Write(result, 0, result.Length);
				result = _deriver.GetHash(null, workStream.ToArray());
			}

			return retVal;
		}
	}

	internal class SshKeyMaterialDeriverRaw : SshKeyMaterialDeriver
	{
		private readonly IHashTransform _transform;
		private readonly byte[] _secret;
		private readonly byte[] _length;

		public SshKeyMaterialDeriverRaw(HashingAlgorithmId algId, byte[] secret)
		{
			_transform = new HashingAlgorithm(algId).CreateTransform();
			_secret = secret;
			// The secret length is hashed before the secret as four big-endian bytes, so 32
			// becomes 00 00 00 20.
			_length = BitConverter.GetBytes(secret.Length);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(_length, 0, _length.Length);
			}
		}

		public override byte[] GetHash(byte[] prepend, byte[] append)
		{
			if (prepend != null)
			{
				_transform.Process(prepend, 0, prepend.Length);
			}

			_transform.Process(_length, 0, _length.Length);
			_transform.Process(_secret, 0, _secret.Length);

			if (append != null)
			{
				_transform.Process(append, 0, append.Length);
			}

			byte[] result = _transform.GetHash();
			// The transform is reset after each hash so the same instance can serve the next call.
			_transform.Reset();
			return result;
		}

		public override void Dispose()
		{
			_transform.Dispose();
		}
	}

	internal class SshKeyMaterialDeriverProxy : SshKeyMaterialDeriver
	{
		private readonly KeyMaterialDeriver _deriver;
		private readonly AsymmetricKeyAlgorithm _algorithm;
		private readonly HashingAlgorithmId _hashAlg;
		private byte[] _length;

		public SshKeyMaterialDeriverProxy(KeyMaterialDeriver deriver, AsymmetricKeyAlgorithm algorithm, HashingAlgorithmId hashAlg)
		{
			_deriver = deriver;
			_algorithm = algorithm;
			_hashAlg = hashAlg;
			_length = new byte[0]; // default without length
		}

		/// <summary>
		/// For example, SetLength(32, -1) gives the bytes 00 00 00 21 00, and SetLength(32, 1)
		/// gives 00 00 00 1F. Only the low byte of length is written.
		/// </summary>
		public void SetLength(int length, int padding)
		{
			if (padding < 0)
			{
				// block cipher, therefore padding in kdf is negative
				padding = -padding;
				length += padding; // to_compute = (this hash length + padding) = length
			}
			else
			{
				// stream cipher, therefore padding in kdf is positive
				length -= padding; // this hash length = length - padding = length
				padding = 0; // for memory allocation
			}
			_length = new byte[4 + padding]; // 4 bytes for length, + possibly padding bytes
			_length[3] = (byte)length; // cipher specification guarantees maximum length < 256, therefore simple encoding is fine
		}

		public override byte[] GetHash(byte[] prepend, byte[] append)
		{
			byte[] secret;
			if (prepend == null)
			{
				secret = _length; // perfectly safe to give it away to user (will not be modified)
			}
			else
			{
				// The prepend is followed by the length bytes, and the combination is passed as
				// the secret prefix.
				secret = new byte[prepend.Length + _length.Length];
				Array.Copy(prepend, secret, prepend.Length);
				_length.CopyTo(secret, prepend.Length);
			}

			var derivParams = new KeyDerivationParameters();
			derivParams.KeyDerivationFunction = "HASH";
			derivParams.HashAlgorithm = _hashAlg;
			derivParams.SecretPrepend = secret;
			derivParams.SecretAppend = append;

			return _deriver.DeriveKeyMaterial(derivParams);
		}

		public override void Dispose()
		{
			// This proxy owns both the deriver and the algorithm and disposes them together.
			_deriver.Dispose();
			_algorithm.Dispose();
		}
	}
}
