/*
 * Encrypts with ChaCha20 and authenticates the ciphertext it produces. After TransformFinalBlock,
 * the caller gets the tag through CopyAuthTagTo.
 */
using System;
using System.Security.Cryptography;
using Rebex.Utils;

namespace Rebex.Security.Cryptography.Symmetric
{
    internal class AeadChacha20Poly1305Encryptor : AeadChacha20Poly1305TransformBase, IGcmEncryptor
    {
        public AeadChacha20Poly1305Encryptor(byte[] key) : 
            base(key, AuthenticationMode.AuthenticateOutput) { }

        /// <summary>
        /// Writes the tag at offset and returns its length. Calling it before the final block
        /// computes the tag early, and after that further transforms throw.
        /// </summary>
        public int CopyAuthTagTo(byte[] buffer, int offset)
        {
            var mac = GetAuthTag();
            Array.Copy(mac, 0, buffer, offset, mac.Length);

            return mac.Length;
        }
    }
}
