/*
 * Decrypts ChaCha20-Poly1305 data and checks the received tag once the final block is done. The
 * tag must be given through SetAuthTag before the first transform. If it does not match,
 * TransformFinalBlock throws a CryptographicException.
 */
using System;
using System.Security.Cryptography;
using Rebex.Utils;

namespace Rebex.Security.Cryptography.Symmetric
{
    internal class AeadChacha20Poly1305Decryptor : AeadChacha20Poly1305TransformBase, IGcmDecryptor
    {
        private byte[] _expectedMac;

        public AeadChacha20Poly1305Decryptor(byte[] key) : 
            base(key, AuthenticationMode.AuthenticateInput) { }

        public void SetAuthTag(byte[] buffer, int offset, int count)
        {
            Common.CheckBuffer(buffer, "buffer", offset, "offset", count, "count");

            if (count != 16)
            {
                throw new ArgumentException("Authentication tag must be exactly " + 16 + " bytes long.");
            }

            // Copies the tag, so later changes to the caller's buffer don't affect the check.
            _expectedMac = new ArrayView<byte>(buffer, offset, count).ToArray();
        }

        protected override void EnsureInitialized()
        {
            base.EnsureInitialized();

            if (_expectedMac == null)
            {
                throw new InvalidOperationException("Authentication tag is not set.");
            }
        }

        protected override void OnTransformFinished()
        {
            var computedMac = GetAuthTag();

            // The comparison runs in constant time over the computed tag's length; _expectedMac is
            // always 16 bytes here.
            if (!ByteArrayHelper.CompareConstantTime(computedMac, 0, this._expectedMac, 0, computedMac.Length))
            {
                throw new CryptographicException("Authentication tag check failed.");
            }
        }
    }
}
