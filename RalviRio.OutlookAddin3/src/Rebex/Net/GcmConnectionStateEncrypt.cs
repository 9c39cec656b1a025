namespace Rebex.Net
{
	using System;
	using System.Security.Cryptography;
	using Rebex.Helpers;
    using Rebex.Security.Cryptography;

	/// <summary>
	/// Encrypts Connection State write portion.
	/// </summary>
	internal class GcmConnectionStateEncrypt : ConnectionStateWrite
	{
		private readonly IGcmEncryptor _transform;
        private readonly int _blockSize;
        private readonly byte[] _nonce;
        private readonly byte[] _authData;
        private long _sequence;

        /// <summary>
		/// Initializes a new instance of the <see cref="GcmConnectionStateEncrypt"/> class.
		/// </summary>
		public GcmConnectionStateEncrypt(ConnectionStateBase previousState, IGcmEncryptor transform, byte[] nonce, int? compressionLevel)
            : base(previousState, null, compressionLevel)
		{
			_transform = transform;
            // Never below 8, so packets always round to at least 8 bytes even if the transform
            // reports a smaller block.
            _blockSize = Math.Max(_transform.InputBlockSize, 8);

            _nonce = nonce;
            // The 8 bytes at offset 4 of the nonce seed the invocation counter, so the nonce must
            // be at least 12 bytes long.
            _sequence = ByteArrayHelper.ReadInt64(nonce, 4);
            _authData = new byte[4];
        }

        /// <summary>
        /// Encrypts the packet.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="count">The count.</param>
        /// <param name="destination">The destination.</param>
        /// <returns>
        /// Number of bytes that has been produced to the destination.
        /// </returns>
        public override int EncodePacket(byte[] source, int count, byte[] destination)
        {
            count = Compress(source, count, destination);
            // Compression runs first so that the length and padding are computed over the bytes
            // actually sent.
            int length = PreparePacket(destination, count);

            // The counter goes into the nonce before SetIV and is bumped right after, so every
            // packet is encrypted under a different IV.
            ByteArrayHelper.WriteInt64(_nonce, 4, _sequence);
            _sequence += 1;
            _transform.SetIV(_nonce);

            // The 4-byte length field is authenticated but stays in clear; encryption starts at
            // offset 4.
            Array.Copy(destination, 0, _authData, 0, 4);
            _transform.SetAuthData(_authData);
            // The returned length equals the packet length field: padding byte, payload and
            // padding.
            length = _transform.TransformFinalBlock(destination, 4, length, destination, 4);
            _transform.CopyAuthTagTo(destination, 4 + length);

            IncrementSequence();
            // 4 clear length bytes, then the ciphertext, then a 16-byte tag.
            return length + 4 + 16;
        }

        /// <summary>
        /// The payload is expected at offset 5, after the length and padding byte. With a block of
        /// 16 and count 13, padding 2 is under 4, so one more block is added: padding 18, length
        /// 32.
        /// </summary>
        private int PreparePacket(byte[] destination, int count)
        {
            // fill up the buffer to some block size
            int blockSize = (((count / _blockSize) + 1) * _blockSize);
            int padding = blockSize - count - 1;

            if (padding < 4)
            {
                blockSize += _blockSize; // for the padding
                padding += _blockSize;
            }

            int length = count + padding + 1;
            // 16777215 is the largest 24-bit value; larger packets throw before anything is
            // written.
            if (length > 16777215)
            {
                throw new SshException(SshDisconnectReason.ProtocolError, String.Format("Attempt to send a packet that is too long - {0} bytes.", length));
            }

            // write the packet length
            ByteArrayHelper.WriteInt32(destination, 0, length);

            // write the amount of padding etc.
            destination[4] = (byte)padding;

            // fill in the padding
            ArrayUtils.RandomFill(destination, count + 4 + 1, padding);
            return blockSize;
        }

        /// <summary>
        /// Clears all buffers for this connection state and causes any buffered data to be written to the underlying device.
        /// </summary>
        public override void Clear()
        {
            // The transform is released before the base state clears its own buffers.
            _transform.Dispose();
            base.Clear();
        }
    }
}
