using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.ComponentModel;


namespace Rebex.Security.Cryptography
{
    /// <summary>
    /// Implementation of a PKCS#12 key generator.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    [ComVisible(false)]
    public class Pkcs12KeyGenerator : DeriveBytes
    {
        IHashTransform _digest;
        byte[] _salt;
        int _iterationCount;
        byte[] _password;
        int _v;
        byte[] _D;
        byte[] _I;
        byte _id;
        int _start, _end;
        byte[] _buffer;


        /// <summary>
        /// Initializes a new instance of the <see cref="Pkcs12KeyGenerator"/> class by using the specified hashing algorithm type, password, salt value, iteration count, and cryptographic service provider.
        /// </summary>
        /// <param name="alg">The type of hash algorithm to use to generate the PKCS#12 derived key.</param>
        /// <param name="password">The password to derive the key for.</param>
        /// <param name="salt">The key salt value. Fixed-length salt values improve resistance against key dictionary attacks.</param>
        /// <param name="iterations">The number of iterations for the operation.</param>
        /// <param name="id"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This constructor has been deprecated. Please use Pkcs12KeyGenerator(HashingAlgorithmId, string, byte[], int, int) instead.", false)]
        public Pkcs12KeyGenerator(Type alg, string password, byte[] salt, int iterations, int id)
        {
            if (alg == null)
                throw new ArgumentNullException("alg");
            if (!alg.IsSubclassOf(typeof(HashAlgorithm)))
                throw new CryptographicException("The specified type is not a HashAlgorithm.");

            if (password == null)
                throw new ArgumentNullException("password");
            if (salt == null)
                throw new ArgumentNullException("salt");

            // The type needs a public parameterless constructor, otherwise Activator throws.
            _digest = HashingAlgorithm.ToTransform((HashAlgorithm)Activator.CreateInstance(alg));
            Initialize(password, salt, iterations, id);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Pkcs12KeyGenerator"/> class.
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="password"></param>
        /// <param name="salt"></param>
        /// <param name="iterations"></param>
        /// <param name="id"></param>
        public Pkcs12KeyGenerator(HashingAlgorithmId algorithm, string password, byte[] salt, int iterations, int id)
        {
            _digest = new HashingAlgorithm(algorithm).CreateTransform();
            if (password == null)
                throw new ArgumentNullException("password");
            if (salt == null)
                throw new ArgumentNullException("salt");
            Initialize(password, salt, iterations, id);
        }
        
        void Initialize(string password, byte[] salt, int iterations, int id)
        {
            // v is fixed at 64 bytes, the hash block length this derivation assumes.
            _v = 64;
            _id = (byte)id;
            // The password is UTF-16 big-endian with a terminating NUL, so "ab" gives 00 61 00 62
            // 00 00.
            _password = Encoding.BigEndianUnicode.GetBytes(password + '\0');
            _salt = salt;
            _iterationCount = iterations;
            Initialize();
        }

        /// <summary>
        /// Resets the state of the algorithm to its initial value.
        /// </summary>
        void Initialize()
        {
            // (4)
            _D = new byte[_v];
            for (int i = 0; i < _D.Length; i++)
            {
                // D is v copies of the id byte, which selects which kind of material is derived.
                _D[i] = _id;
            }
            // (5)
            var S = Fill(_salt);
            // (6)
            var P = Fill(_password);
            // (7)
            _I = new byte[S.Length + P.Length];
            S.CopyTo(_I, 0);
            P.CopyTo(_I, S.Length);

            if (_buffer != null)
                Array.Clear(_buffer, 0, _buffer.Length);
            _buffer = new byte[_D.Length + _I.Length];
            _start = 0;
            _end = 0;
        }

        /// <summary>
        /// Repeats source to the next multiple of v: a 20-byte source becomes 64 bytes (three full
        /// copies plus 4 bytes); empty gives an empty array.
        /// </summary>
        byte[] Fill(byte[] source)
        {
            if (source == null || source.Length == 0)
                return new byte[0];
            var data = new byte[_v + _v * ((source.Length - 1) / _v)];
            for (int i = 0; i < data.Length; i += source.Length)
                Array.Copy(source, 0, data, i, Math.Min(source.Length, data.Length - i));
            return data;
        }

        /// <summary>
        /// Adds b plus 1 into the b.Length-byte big-endian integer at a[offset], dropping any final
        /// carry, so the result stays within that length.
        /// </summary>
        void Adjust(byte[] a, int offset, byte[] b)
        {
            int i = b.Length - 1;
            // v stays within int range: each step adds at most 255+255 plus a small carry.
            int v = b[i] + a[offset + i] + 1;
            a[offset + i] = (byte)(v & 0xFF);
            while (i > 0)
            {
                i--;
                v = v >> 8;
                v += (b[i] + a[offset + i]);
                a[offset + i] = (byte)(v & 0xFF);
            }
        }

        byte[] Derive()
        {
            // (8), (9)
            var D = new byte[_D.Length + _I.Length];
            _D.CopyTo(D, 0);
            _I.CopyTo(D, _D.Length);

            // (10), (11)
            for (int i = 0; i < _iterationCount; i++)
            {
                _digest.Process(D, 0, D.Length);
                D = _digest.GetHash();
                _digest.Reset();
            }

            var B = Fill(D);

            for (int i = 0; i < _I.Length; i += _v)
            {
                Adjust(_I, i, B);
            }
            return D;
        }

        /// <summary>
        /// Resets the state of the algorithm to its initial value.
        /// </summary>
        public override void Reset()
        {
            Initialize();
        }

        /// <summary>
        /// Returns the requested number of pseudo-random key bytes.
        /// </summary>
        /// <param name="cb">The number of pseudo-random key bytes to generate.</param>
        /// <returns>A byte array filled with pseudo-random key bytes.</returns>
        public override byte[] GetBytes(int cb)
        {
            if (cb <= 0)
                throw new ArgumentOutOfRangeException("cb");
            var output = new byte[cb];

            int l = _end - _start;
            int offset = 0;

            if (l > 0)
            {
                if (cb < l)
                {
                    Array.Copy(_buffer, _start, output, 0, cb);
                    _start += cb;
                    return output;
                }
                Array.Copy(_buffer, _start, output, 0, l);
                offset += l;
                _start = 0;
                _end = 0;
            }

            while (offset < cb)
            {
                var block = Derive();
                int remainder = cb - offset;
                // The block size is the digest length.
                if (remainder > block.Length)
                {
                    Array.Copy(block, 0, output, offset, block.Length);
                    offset += block.Length;
                    continue;
                }
                Array.Copy(block, 0, output, offset, remainder);
                offset += remainder;
                Array.Copy(block, remainder, _buffer, _start, block.Length - remainder);
                _end += block.Length - remainder;
                return output;
            }
            return output;
        }
    }
}
