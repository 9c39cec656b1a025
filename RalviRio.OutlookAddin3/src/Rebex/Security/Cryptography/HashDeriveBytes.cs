/*
 * Expands a secret and seed into any number of bytes with HMAC. A starts as the seed; each round
 * replaces A by HMAC(A) and appends HMAC(A + seed) to a buffer. GetBytes returns the first count
 * buffered bytes and keeps the rest for the next call, so successive calls continue one stream
 * until Reset restarts it from the seed.
 */
using System.Security.Cryptography;
using System.Text;
using Rebex.IO;

namespace Rebex.Security.Cryptography
{
	internal class HashDeriveBytes : DeriveBytes
	{
		public HashDeriveBytes(HashingAlgorithmId alg, byte[] secret, byte[] label_seed)
		{
			var hashAlg = new HashingAlgorithm(alg);
			hashAlg.KeyMode = HashingAlgorithmKeyMode.HMAC;
			hashAlg.SetKey(secret);
			_transform = hashAlg.CreateTransform();
			_seed = label_seed;
			_buffer = new EnhancedMemoryStream2();
			Reset();
		}

		public override void Reset()
		{
			_buffer.Clear();
			_a = _seed;
		}

		public override byte[] GetBytes(int count)
		{
			while (_buffer.Length < count)
			{
				_transform.Process(_a, 0, _a.Length);
				_a = _transform.GetHash();
				_transform.Reset();

				_transform.Process(_a, 0, _a.Length);
				_transform.Process(_seed, 0, _seed.Length);
				var temp = _transform.GetHash();
				_transform.Reset();

				_buffer.Write(temp, 0, temp.Length);
			}

			var result = _buffer.GetBytes(0, count);
			_buffer.RemoveFirst(count);
			return result;
		}


		public void Clear()
		{
			_transform.Dispose();
			_a = null;
			_seed = null;
		}

		private byte[] _a;
		private byte[] _seed;
		private IHashTransform _transform;
		private EnhancedMemoryStream2 _buffer;
	}
}
