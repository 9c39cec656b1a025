/*
 * Holds the inputs for one key-schedule derivation. One constructor takes an explicit context and
 * output length for label expansion. The other takes a transcript hash, passes it on as the
 * context with length zero, and also keeps it for Hash, which DeriveSecret reads. All values are
 * set only during construction.
 */
using System;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Security.Cryptography;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices.KeySchedule
{
    internal class KeyScheduleDeriverParameters
    {
        [ReadOnlyField] private MessagesHash _messagesHash;
        [ReadOnlyField] private Secret _secret;
        [ReadOnlyField] private Label _label;
        [ReadOnlyField] private Context _context;

        public KeyScheduleDeriverParameters(
            Secret secret,
            Label label,
            Context context,
            int length,
            HashingAlgorithm hmac)
        {
            // Rejects negative lengths but allows zero, which the hash constructor always passes.
            if (length < 0)
                throw new ArgumentOutOfRangeException("length");

            _secret = secret;
            _label = label;
            _context = context;
            Length = length;
            Hmac = hmac;
        }

        public KeyScheduleDeriverParameters(
            Secret secret,
            Label label,
            MessagesHash messagesHash,
            HashingAlgorithm hmac)
            : this(secret, label, (Context)messagesHash, 0, hmac)
        {
            // Runs after the chained constructor has already stored the cast context. If the hash
            // is invalid, the object is never returned.
            messagesHash.ThrowIfNotValid();
            _messagesHash = messagesHash;
        }

        public Secret Secret
        {
            get { return _secret; }
        }

        public Label Label
        {
            get { return _label; }
        }

        public Context Context
        {
            get { return _context; }
        }

        public int Length { get; private set; }

        public HashingAlgorithm Hmac { get; private set; }

        /// <summary>
        /// Keeps its default value unless the MessagesHash constructor was used.
        /// </summary>
        public MessagesHash Hash
        {
            get { return _messagesHash; }
        }
    }
}
