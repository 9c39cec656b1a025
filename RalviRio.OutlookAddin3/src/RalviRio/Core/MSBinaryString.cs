using System;

namespace RalviRio.Core
{
    /// <summary>
    /// An immutable string of bytes, such as a session id or a lock token. Its text form is Base64.
    /// </summary>
    [Serializable]
    public struct MSBinaryString
    {
        public static readonly MSBinaryString Empty = new MSBinaryString(new byte[0]);

        private readonly byte[] _bytes;

        public MSBinaryString(byte[] bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException("bytes");
            _bytes = (byte[])bytes.Clone();
        }

        /// <summary>
        /// Parses the Base64 text form written by ToString.
        /// </summary>
        public MSBinaryString(string base64)
        {
            if (base64 == null)
                throw new ArgumentNullException("base64");
            _bytes = Convert.FromBase64String(base64);
        }

        public byte[] ToArray()
        {
            return _bytes == null ? new byte[0] : (byte[])_bytes.Clone();
        }

        public override string ToString()
        {
            return _bytes == null ? string.Empty : Convert.ToBase64String(_bytes);
        }
    }
}
