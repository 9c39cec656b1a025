/*
 * Shared ChaCha20-Poly1305 AEAD logic. The constructor checks the key; SetIV and SetAuthData set
 * the nonce and the associated data. The first transform then builds the Poly1305 authenticator
 * and the ChaCha20 stream from them. Each transform encrypts and feeds the ciphertext into
 * Poly1305 in 16-byte blocks, and the mode only chooses whether that ciphertext is the input
 * (decrypting) or the output (encrypting). TransformFinalBlock adds the length block, stores the
 * tag and then calls the subclass hook. Reset drops the per-message state but keeps the key, nonce
 * and associated data.
 */
using System;
using System.Security.Cryptography;
using Rebex.Utils;

namespace Rebex.Security.Cryptography.Symmetric
{
    internal abstract class AeadChacha20Poly1305TransformBase : IGcmTransform
    {
        protected enum AuthenticationMode
        {
            AuthenticateInput,
            AuthenticateOutput
        }

        private readonly AuthenticationMode _authMode;
        /// <summary>
        /// Kept by reference, not copied, so Dispose also zeroes the caller's array.
        /// </summary>
        private readonly byte[] _key;

        private Poly1305Managed _authenticator;
        private ChaCha20TransformManaged _encryptor; 
        private byte[] _aad;
        private long _ciphertextLength;
        /// <summary>
        /// Non-null once the tag is computed; while set, Transform throws until Reset clears it.
        /// </summary>
        private byte[] _mac;
        private byte[] _nonce;

        protected AeadChacha20Poly1305TransformBase(byte[] key, AuthenticationMode authMode)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (key.Length != 32)
            {
                throw new ArgumentException("Key must be exactly " + 32 + " bytes long.");
            }

            _authMode = authMode;
            _key = key;
        }

        public bool CanReuseTransform
        {
            get { return true; }
        }

        public bool CanTransformMultipleBlocks
        {
            get { return true; }
        }

        public int InputBlockSize
        {
            // Reads the ChaCha20 transform, which exists only after the first transform since its
            // creation and clear-out happen in EnsureInitialized and Reset.
            get { return _encryptor.InputBlockSize; }
        }

        public int OutputBlockSize
        {
            get { return _encryptor.OutputBlockSize; }
        }

        public void Dispose()
        {
            Reset();
            Array.Clear(_key, 0, _key.Length);
        }

        public byte[] GetAuthTag()
        {
            // Computes the tag on first call and caches it; calling it in mid-message therefore
            // ends the message.
            return _mac ?? (_mac = FinalizeMac());
        }

        public void Reset()
        {
            _authenticator = null;
            _ciphertextLength = 0;
            _encryptor = null;
            _mac = null;
        }

        public void SetAuthData(byte[] data)
        {
            _aad = data;
            Reset();
        }

        public void SetIV(byte[] nonce)
        {
            if (nonce == null)
            {
                throw new ArgumentNullException("nonce");
            }

            if (nonce.Length != 12)
            {
                throw new ArgumentException("Nonce length must be exactly " + 12 + " bytes", "nonce");
            }

            _nonce = nonce;
            // Resetting here makes the next transform derive a new Poly1305 key and a new
            // keystream from this nonce.
            Reset();
        }

        public void SetIV(byte[] constant, byte[] iv)
        {
            if (constant == null)
            {
                throw new ArgumentNullException("constant");
            }

            if (iv == null)
            {
                throw new ArgumentNullException("iv");
            }

            if (constant.Length + iv.Length != 12)
            {
                throw new ArgumentException("The sum of lengths of both parameters but be equal to " + 12);
            }

            // Joins the fixed part and the per-message part; for example, a 4-byte constant fills
            // nonce bytes 0-3 and an 8-byte iv fills bytes 4-11.
            var nonce = new byte[12];
            Array.Copy(constant, nonce, constant.Length);
            Array.Copy(iv, 0, nonce, constant.Length, iv.Length);

            SetIV(nonce);
        }

        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            return Transform(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
        }

        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            var result = new byte[inputCount];
            TransformFinalBlock(inputBuffer, inputOffset, inputCount, result, 0);

            return result;
        }

        public int TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            var ret = Transform(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            // Stores the tag in _mac before OnTransformFinished runs, so the hook's GetAuthTag
            // returns it without processing the length block a second time.
            FinalizeMac();
            OnTransformFinished();

            return ret;
        }

        protected virtual void OnTransformFinished()
        { }

        private int Transform(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            if (_mac != null)
            {
                throw new InvalidOperationException("Encryption has already been finalized");
            }

            // Needs SetIV to have run first, because both keys are derived from _nonce.
            EnsureInitialized();

            int bytesRead;
            switch (_authMode)
            {
                // Decrypting hashes the ciphertext before transforming it, so a buffer used in
                // place still holds ciphertext when it is hashed.
                case AuthenticationMode.AuthenticateInput:
                    // authenticate input buffer
                    Authenticate(inputBuffer, inputOffset, inputCount);

                    // encrypt
                    bytesRead = _encryptor.TransformFinalBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                    break;

                // Encrypting hashes the output after it is written, using inputCount as its length
                // because the stream cipher keeps input and output the same size.
                case AuthenticationMode.AuthenticateOutput:
                    // encrypt
                    bytesRead = _encryptor.TransformFinalBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);

                    // authenticate output buffer
                    Authenticate(outputBuffer, outputOffset, inputCount);
                    break;

                default:
                    throw new NotSupportedException();
            }

            // This running total becomes the second field of the final length block.
            _ciphertextLength += inputCount;

            return bytesRead;
        }

        private void Authenticate(byte[] buf, int offset, int count)
        {
            // Full 16-byte blocks go in one call and any tail is zero-padded to 16 bytes; for
            // example, count 37 processes 32 bytes directly and pads the last 5 into one block.
            var chunkCount = count / 16;
            if (chunkCount > 0)
            {
                _authenticator.Process(buf, offset, chunkCount * 16);
            }

            var rest = count % 16;
            if (rest > 0)
            {
                var padded = Pad16(new ArrayView<byte>(buf, offset + chunkCount * 16, rest));
                _authenticator.Process(padded, 0, 16);
            }
        }

        protected virtual void EnsureInitialized()
        {
            if (_authenticator == null)
            {
                // The Poly1305 key comes from the key and the nonce, and the payload keystream
                // starts at block counter 1.
                var polyKey = ChaCha20TransformManaged.GeneratePoly1305Key(_key, _nonce);
                _authenticator = new Poly1305Managed(polyKey);
                _authenticator.Initialize();

                // process padded aad
                if (_aad != null)
                {
                    // Associated data is zero-padded to a multiple of 16 and processed in 16-byte
                    // steps before any ciphertext.
                    var paddedAad = Pad16(_aad);

                    for (var i = 0; i < paddedAad.Length; i += 16)
                    {
                        _authenticator.Process(paddedAad, i, 16);
                    }
                }

                _encryptor = new ChaCha20TransformManaged(_key, _nonce, 1);
            }
        }

        private byte[] FinalizeMac()
        {
            // The length block holds the associated-data length in bytes 0-7 and the ciphertext
            // length in bytes 8-15, both little-endian 64-bit. For example, 13 bytes of AAD and
            // 100 of ciphertext give 13 and 100; null AAD counts as 0.
            var lengths = new byte[16];
            ByteArrayHelper.WriteUInt64LE(lengths, 0, (ulong)(_aad == null ? 0 : _aad.Length));
            ByteArrayHelper.WriteUInt64LE(lengths, 8, (ulong)_ciphertextLength);

            _authenticator.Process(lengths, 0, 16);
            _mac = _authenticator.GetHash();

            return _mac;
        }

        private static byte[] Pad16(ArrayView<byte> buf)
        {
            // Input that is already aligned, including empty input, is returned through AsArray
            // without padding.
            if (buf.Count % 16 == 0)
            {
                return buf.AsArray();
            }

            // Rounds up to the next multiple of 16; for example, 20 bytes give a 32-byte array
            // whose last 12 bytes stay zero.
            var padded = new byte[(buf.Count / 16 + 1) * 16];
            buf.CopyTo(padded);

            return padded;
        }
    }
}
