/*
 * Frames, protects and unframes SSH binary packets, and wraps a socket so that only one
 * asynchronous receive can be pending at a time. Each connection state handles one direction: the
 * write states compress a payload, pad it and then MAC and encrypt it into a caller's buffer,
 * while the read states take one packet in three ordered calls (DecryptHeader, DecodeHeader,
 * DecodePacket). Three layouts exist: MAC over plaintext then encrypt, encrypt then MAC with a
 * plaintext length, and ChaCha20 with Poly1305. A new state takes the packet sequence number from
 * the state it replaces. It also keeps that state's compression-started flag when both are the
 * same direction and compression is configured.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Rebex.Helpers;
using Rebex.IO.Compression;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Symmetric;

namespace Rebex.Net
{
	/// <summary>Provides components of a socket connection.</summary>
	[ComVisible(false)]
	public class SocketInformation
	{
		/// <summary>
		/// The endpoint getters read through to this socket on each call rather than caching the
		/// values.
		/// </summary>
		private readonly ISocket _socket;

		/// <summary>Gets the local endpoint.</summary>
		public EndPoint LocalEndPoint
		{
			get { return _socket.LocalEndPoint; }
		}

		/// <summary>Gets the remote endpoint.</summary>
		public EndPoint RemoteEndPoint
		{
			get { return _socket.RemoteEndPoint; }
		}

		/// <summary>Initializes a new instance of the <see cref="SocketInformation"/> class.</summary>
		/// <param name="socket">The socket.</param>
		public SocketInformation(ISocket socket)
		{
			_socket = socket;
		}
	}

	// this is used so that we implement only as much as we use
	internal class SocketWrapper
	{
		/// <summary>
		/// Exposes only blocking send, a single pending asynchronous receive, shutdown and close
		/// over the underlying socket.
		/// </summary>
		private readonly Socket _socket;

		public EndPoint LocalEndPoint
		{
			get { return _socket.LocalEndPoint; }
		}

		public EndPoint RemoteEndPoint
		{
			get { return _socket.RemoteEndPoint; }
		}

		public SocketWrapper(Socket socket)
		{
			_socket = socket;
		}

		public void Send(byte[] buffer, int offset, int count)
		{
			_socket.Send(buffer, offset, count, SocketFlags.None);
		}

		/// <summary>
		/// Guarded by a lock on the socket in ReceiveAsync; it is true from the start of a receive
		/// until its callback is about to run.
		/// </summary>
		private bool _receiving;
		private Action<SocketException, int> _receiveCallback;

		private void ReceiveCallback(SocketException error, int bytesReceived)
		{
			// The stored callback is captured and the pending state is cleared before the call, so
			// the callback can start the next receive without getting the "already pending"
			// exception.
			var receiveCallback = _receiveCallback;
			// allow for immediate call to ReceiveAsync from the callback
			_receiveCallback = null;
			_receiving = false;
			receiveCallback(error, bytesReceived);
		}

		/// <summary>
		/// Completion handler for BeginReceive. It turns every outcome into an (error, count) pair:
		/// a disposed socket becomes a Shutdown error, a SocketException is passed on, and any
		/// other exception becomes a SocketException with code -1. In each failure case the count
		/// is 0.
		/// </summary>
		private void ReceiveAsync(IAsyncResult ar)
		{
			int bytesReceived;
			SocketException error;
			try
			{
				bytesReceived = _socket.EndReceive(ar);
				error = null;
			}
			catch (ObjectDisposedException)
			{
				bytesReceived = 0;
				error = new SocketException((int)SocketError.Shutdown);
			}
			catch (SocketException ex)
			{
				bytesReceived = 0;
				error = ex;
			}
			catch (Exception)
			{
				bytesReceived = 0;
				error = new SocketException(-1);
			}
			ReceiveCallback(error, bytesReceived);
		}

		/// <summary>
		/// Starts one receive; a second call before the callback runs throws. If BeginReceive fails
		/// at once, the failure is mapped the same way as in the completion handler and reported
		/// through the callback, never thrown to the caller.
		/// </summary>
		public void ReceiveAsync(byte[] buffer, int offset, int count, Action<SocketException, int> callback)
		{
			SocketException error;
			lock (_socket)
			{
				if (_receiving)
					throw new InvalidOperationException("Receive operation is already pending.");

				_receiving = true;
				_receiveCallback = callback;
				try
				{
					_socket.BeginReceive(buffer, offset, count, SocketFlags.None, ReceiveAsync, null);
					error = null;
				}
				catch (ObjectDisposedException)
				{
					error = new SocketException((int)SocketError.Shutdown);
				}
				catch (SocketException ex)
				{
					error = ex;
				}
				catch (Exception)
				{
					error = new SocketException(-1);
				}
			}
			// The synchronous failure is delivered after the lock is released, so a callback that
			// immediately calls ReceiveAsync again does not run while the lock is held.
			if (error != null)
				ReceiveCallback(error, 0);
		}

		public void Shutdown(SocketShutdown how)
		{
			_socket.Shutdown(how);
		}

		public void Close()
		{
			_socket.Close();
		}
	}

	/// <summary>
	/// A read state expects DecryptHeader, then DecodeHeader on the decrypted header, then
	/// DecodePacket on the full packet. A write state supports only EncodePacket, and each side
	/// throws NotSupportedException for the other side's members.
	/// </summary>
	internal abstract class ConnectionStateBase
	{
		public abstract int Sequence { get; }

		public abstract int DecryptHeader(byte[] source);

		public abstract int DecodeHeader(byte[] source);

		public abstract int DecodePacket(byte[] source, out byte[] destination);

		public abstract int EncodePacket(byte[] source, int count, byte[] destination);

		public virtual void Clear()
		{
		}

		public virtual void StartCompression()
		{
		}

		// if > 0, minimal size of read buffer to allow decrypt header at once
		public abstract int MinBlockSize { get; }
	}

	internal abstract class ConnectionStateTransform : ConnectionStateBase
	{
		/// <summary>
		/// Inherited from the previous state, so the count continues across state replacements. It
		/// is incremented once per packet, before that packet's MAC or nonce is computed.
		/// </summary>
		private int _sequence;

		public override int Sequence
		{
			get { return _sequence; }
		}

		private readonly byte[] _buffer = new byte[4];
		private readonly IHashTransform _mac;

		public ConnectionStateTransform(ConnectionStateBase previousState, IHashTransform mac)
		{
			_sequence = previousState.Sequence;
			_mac = mac;
		}

		protected void IncrementSequence()
		{
			_sequence++;
		}

		/// <summary>
		/// Increments the sequence and then MACs its new value as 4 bytes, followed by the given
		/// data. For example, an inherited sequence of 6 makes the next packet's MAC cover 7. The
		/// 4-byte buffer and the MAC object are reused for every packet.
		/// </summary>
		protected byte[] ComputeHash(byte[] data, int offset, int count)
		{
			_sequence++;
			ByteArrayHelper.WriteInt32(_buffer, 0, _sequence);
			_mac.Reset();
			_mac.Process(_buffer, 0, 4);
			_mac.Process(data, offset, count);
			return _mac.GetHash();
		}

		/// <summary>
		/// The ChaCha20 states pass a null MAC, hence the null check before disposing it.
		/// </summary>
		public override void Clear()
		{
			if (_mac != null)
				_mac.Dispose();
			base.Clear();
		}
	}

	internal abstract class ConnectionStateWrite : ConnectionStateTransform
	{
		private readonly DeflateCompressor _compressor;
		/// <summary>
		/// Set by StartCompression, and only when a compressor exists. Until then, payloads are
		/// copied uncompressed even if a compression level was given.
		/// </summary>
		private bool _compression;
		private bool _header;

		/// <summary>
		/// A compressor exists only when a level is given. The started flag is copied only from a
		/// previous write state, so compression that was already active stays active in the
		/// replacement.
		/// </summary>
		public ConnectionStateWrite(ConnectionStateBase previousState, IHashTransform mac, int? compressionLevel)
			: base(previousState, mac)
		{
			if (compressionLevel != null)
			{
				_compressor = new DeflateCompressor(compressionLevel.Value);
				var self = previousState as ConnectionStateWrite;
				if (self != null)
					_compression = self._compression;
			}
		}

		public override int MinBlockSize
		{
			get { return 0; }
		}

		public override void StartCompression()
		{
			if (_compressor != null)
				_compression = true;
		}

		public override int DecryptHeader(byte[] source)
		{
			throw new NotSupportedException();
		}

		public override int DecodeHeader(byte[] source)
		{
			throw new NotSupportedException();
		}

		public override int DecodePacket(byte[] source, out byte[] destination)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Writes the payload at offset 5 of the destination, after the 4-byte length and the
		/// padding-length byte, and returns the new payload length. The input is always read from
		/// offset 0 of the source.
		/// </summary>
		protected int Compress(byte[] source, int count, byte[] destination)
		{
			if (_compression)
			{
				try
				{
					// A flushed block makes each packet's compressed data complete on its own, so
					// the reader can decompress it as soon as it arrives.
					_compressor.SetInput(source, 0, count, BlockFlag.FlushBlock);
					if (!_header)
					{
						// The first compressed packet of this state is preceded by two fixed
						// header bytes. They are counted in the returned length, and the reader
						// skips the same two bytes on its first compressed packet.
						destination[5] = 0x78;
						destination[6] = 0x9C;
						count = _compressor.Process(destination, 7, destination.Length - 7);
						count += 2;
						_header = true;
					}
					else
					{
						count = _compressor.Process(destination, 5, destination.Length - 5);
					}
					// Any state other than NewInput means input was left over because the output
					// did not fit in the destination.
					if (_compressor.State != CompressorState.NewInput)
						throw new SshException(SshDisconnectReason.Unspecified, "Error while compressing data.", new InvalidOperationException("Compressed block size too long."));
				}
				catch (Exception ex)
				{
					throw new SshException(SshDisconnectReason.Unspecified, "Error while compressing data.", ex);
				}
			}
			else
			{
				Array.Copy(source, 0, destination, 5, count);
			}
			return count;
		}
	}

	internal class ConnectionStateEncrypt : ConnectionStateWrite
	{
		private readonly ICryptoTransform _transform;
		private readonly int _blockSize;
		private readonly int _hashSize;

		public ConnectionStateEncrypt(ConnectionStateBase previousState, IHashTransform mac, ICryptoTransform transform, int? compressionLevel)
			: base(previousState, mac, compressionLevel)
		{
			_transform = transform;
			// HashSize is in bits, so a 256-bit MAC gives 32 bytes appended after each packet.
			_hashSize = mac.HashSize / 8;
			// Blocks are at least 8 bytes even for ciphers that report a smaller input block size.
			_blockSize = Math.Max(_transform.InputBlockSize, 8);
		}

		public override int EncodePacket(byte[] source, int count, byte[] destination)
		{
			// do compression and get new count
			count = Compress(source, count, destination);

			int packetLength = PreparePacket(destination, count);

			// The MAC covers the plaintext packet, from the length field through the padding, and
			// is appended unencrypted after it.
			byte[] hash = ComputeHash(destination, 0, packetLength);
			hash.CopyTo(destination, packetLength);

			// Encrypts in place the whole packet, including the length field, but not the MAC that
			// follows it.
			_transform.TransformBlock(destination, 0, packetLength, destination, 0);

			// The result is the number of bytes to send: for a 32-byte padded packet and a 32-byte
			// MAC, 64.
			return packetLength + _hashSize;
		}

		/// <summary>
		/// Rounds the 5-byte header plus payload up to the smallest multiple of the block size,
		/// with at least 4 padding bytes. With block 16 and count 20: 32 bytes, padding 7, length
		/// field 28. With count 25: padding would be 2, so one block is added, giving 48 bytes,
		/// padding 18, length field 44.
		/// </summary>
		private int PreparePacket(byte[] destination, int count)
		{
			// calculate packet length
			int packetLength = ((count + 5 - 1) / _blockSize + 1) * _blockSize;

			// calculate padding length
			int padding = packetLength - count - 5;
			if (padding < 4)
			{
				packetLength += _blockSize;
				padding += _blockSize;
			}

			int length = count + padding + 1;
			// The limit is the largest value that fits in 24 bits, matching the reader's rule that
			// the top byte of the length must be zero.
			if (length > 16777215)
				throw new SshException(SshDisconnectReason.ProtocolError, string.Format("Attempt to send a packet that is too long - {0} bytes.", length));

			// save length and padding
			ByteArrayHelper.WriteInt32(destination, 0, length);
			destination[4] = (byte)padding;

			// write random data to the area for padding
			ArrayUtils.RandomFill(destination, count + 5, padding);
			return packetLength;
		}

		public override void Clear()
		{
			_transform.Dispose();
			base.Clear();
		}
	}

	internal abstract class ConnectionStateRead : ConnectionStateTransform
	{
		/// <summary>
		/// Unlike the write side, compression here is a plain on/off switch; the decompressor
		/// always uses its defaults.
		/// </summary>
		public ConnectionStateRead(ConnectionStateBase previousState, IHashTransform mac, bool zlib)
			: base(previousState, mac)
		{
			// Starts empty; Decompress grows it on first use. The payload is returned in this
			// buffer, so each call overwrites the previous result.
			_temp = new byte[0];
			if (zlib)
			{
				_decompressor = new DeflateDecompressor();
				var self = previousState as ConnectionStateRead;
				if (self != null)
					_compression = self._compression;
			}
		}

		public override void StartCompression()
		{
			if (_decompressor != null)
				_compression = true;
		}

		private readonly DeflateDecompressor _decompressor;
		private bool _compression;
		private byte[] _temp;
		private bool _header;

		/// <summary>
		/// Returns the payload from offset 5 of the decrypted packet in the shared buffer. The
		/// length argument is the stored payload length, and the return value is the output length.
		/// Resizing rounds length + 8191 down to a multiple of 4096, which always leaves at least
		/// 4096 bytes spare: 100 gives 8192, and 5000 gives 12288.
		/// </summary>
		protected int Decompress(byte[] source, out byte[] destination, int length)
		{
			if (_compression == false)
			{
				if (_temp.Length < length)
					_temp = new byte[(length + 8192 - 1) & (~4096 + 1)];
				Array.Copy(source, 5, _temp, 0, length);
				destination = _temp;
				return length;
			}

			try
			{
				// Skips the two header bytes that the writer puts before its first compressed
				// output.
				if (!_header)
				{
					_decompressor.SetInput(source, 7, length - 2, BlockFlag.None);
					_header = true;
				}
				else
				{
					_decompressor.SetInput(source, 5, length, BlockFlag.None);
				}
				int count = 0;
				// Repeats until all input is consumed. When output fills the buffer, it grows with
				// the old contents kept. For the initial empty buffer, the first pass writes 0
				// bytes, 0 equals the length, and the buffer becomes 4096 bytes.
				while (true)
				{
					count += _decompressor.Process(_temp, count, _temp.Length - count);
					if (_decompressor.State == CompressorState.NewInput)
					{
						destination = _temp;
						return count;
					}

					if (count == _temp.Length)
					{
						var old = _temp;
						_temp = new byte[(count + 8192 - 1) & (~4096 + 1)];
						Array.Copy(old, 0, _temp, 0, count);
					}
				}
			}
			catch (Exception ex)
			{
				throw new SshException(SshDisconnectReason.CompressionError, "Error while decompressing data.", ex);
			}
		}

		public override int EncodePacket(byte[] source, int count, byte[] destination)
		{
			throw new NotSupportedException();
		}
	}

	internal class ConnectionStateDecrypt : ConnectionStateRead
	{
		private readonly ICryptoTransform _transform;
		private readonly int _hashSize;
		private readonly int _blockSize;

		/// <summary>
		/// -1 while waiting for a new packet's header; otherwise the payload length decoded from
		/// the current header.
		/// </summary>
		private int _length;
		private int _padding;

		public ConnectionStateDecrypt(ConnectionStateBase previousState, IHashTransform mac, ICryptoTransform transform, bool zlib)
			: base(previousState, mac, zlib)
		{
			_transform = transform;
			_hashSize = mac.HashSize / 8;
			_blockSize = Math.Max(_transform.InputBlockSize, 8);
			_length = -1;
		}

		public override int MinBlockSize => _blockSize;

		/// <summary>Decrypt only the packet header. The first <see cref="MinBlockSize"/> bytes of the packet.</summary>
		/// <param name="source">Buffer containing encrypted header.</param>
		/// <returns>The number of bytes processed (<see cref="MinBlockSize"/>).</returns>
		public override int DecryptHeader(byte[] source)
		{
			// Header decryption is only valid between packets, that is, before DecodeHeader or
			// after DecodePacket has finished.
			if (_length >= 0)
				throw new InvalidOperationException("Invalid decoder state.");

			try
			{
				_transform.TransformBlock(source, 0, _blockSize, source, 0);
				return _blockSize;
			}
			catch (Exception ex)
			{
				throw new SshException(SshDisconnectReason.MacError, "Error while decrypting data.", ex);
			}
		}

		/// <summary>Decode the packet header, must be decrypted first.</summary>
		/// <param name="source">Buffer containing decrypted header, starting right after the message sequence number.</param>
		/// <returns>Number of bytes to be read as the remaining part of the packet, message authentication code included.</returns>
		public override int DecodeHeader(byte[] source)
		{
			// Only the low 24 bits of the length field may be used; a nonzero top byte is rejected
			// before any buffer is sized from it.
			if (source[0] != 0) // guard against oversized packet
				throw new SshException(SshDisconnectReason.ProtocolError, "Received invalid packet.");

			int length = (source[1] << 16) + (source[2] << 8) + source[3];
			_padding = source[4];
			if (_padding < 4)
				throw new SshException(SshDisconnectReason.ProtocolError, "Received invalid packet.");

			// The padding length must be at least 4 and the payload at least 1 byte. For a length
			// field of 28 and padding of 7, the payload is 20.
			int packetContentLength = length - _padding - 1;
			if (packetContentLength < 1)
				throw new SshException(SshDisconnectReason.ProtocolError, "Received invalid packet.");
			_length = packetContentLength;
			// The total packet size: the 4-byte length field, the bytes it counts, and the MAC.
			// For a length of 28 and a 32-byte MAC, this is 64.
			return length + 4 + _hashSize;
		}

		/// <summary>Decrypt the packet data and verify its integrity, length must have been decoded first.</summary>
		/// <param name="source">Buffer containing the whole packet, encrypted, first <see cref="MinBlockSize"/> bytes decrypted already.</param>
		/// <param name="destination">Variable receiving the decrypted data.</param>
		/// <returns>Length of payload data.</returns>
		public override int DecodePacket(byte[] source, out byte[] destination)
		{
			if (_length < 0)
				throw new InvalidOperationException("Invalid decoder state.");

			// Bytes after the first block, which DecryptHeader already decrypted. For a length of
			// 28 and block 16, 32 - 16 gives 16. A packet that fits in one block has nothing left
			// to decrypt.
			int rest = _length + _padding + 5 - _blockSize;
			if (rest > 0)
			{
				try
				{
					_transform.TransformBlock(source, _blockSize, rest, source, _blockSize);
				}
				catch (Exception ex)
				{
					throw new SshException(SshDisconnectReason.MacError, "Error while decrypting data.", ex);
				}
			}

			// integrity check
			bool mismatch = false;
			// The MAC is computed over the whole decrypted packet and bumps the sequence, even
			// when the check then fails.
			byte[] computedHash = ComputeHash(source, 0, rest + _blockSize);
			for (int i = 0; i < _hashSize; i++)
			{
				// Every byte is compared and the results are ORed together, so the loop does not
				// stop at the first difference.
				mismatch |= computedHash[i] != source[rest + _blockSize + i];
			}
			if (mismatch)
				throw new SshException(SshDisconnectReason.MacError, "Message authentication code is invalid.");

			// Only after the MAC matches is the payload decompressed or copied, and the state
			// reset so the next header can be read.
			int length = Decompress(source, out destination, _length);
			_length = -1;
			return length;
		}

		public override void Clear()
		{
			_transform.Dispose();
			base.Clear();
		}
	}

	internal class ChachaPolyConnectionStateEncrypt : ConnectionStateWrite
	{
		/// <summary>
		/// The 64-byte key is split: bytes 32 to 63 encrypt the length field, and bytes 0 to 31
		/// encrypt the payload and produce the Poly1305 key.
		/// </summary>
		private readonly byte[] _K_1;
		private readonly byte[] _K_2;
		private readonly byte[] _nonce;
		private readonly byte[] _polyKey;

		public ChachaPolyConnectionStateEncrypt(ConnectionStateBase previousState, byte[] key, int? compressionLevel)
			: base(previousState, null, compressionLevel)
		{
			_K_1 = new byte[32];
			_K_2 = new byte[32];

			Array.Copy(key, 32, _K_1, 0, 32);
			Array.Copy(key, 0, _K_2, 0, 32);

			// A 12-byte nonce whose first 4 bytes stay zero and whose last 8 hold the packet
			// sequence.
			_nonce = new byte[12];
			_polyKey = new byte[32];
		}

		public override int EncodePacket(byte[] source, int count, byte[] destination)
		{
			// do compression and get new count
			count = Compress(source, count, destination);

			// packetLength = 1 byte for packet length + payload + padding
			int padding = (count | 7) - count;
			// (count | 7) - count is 7 minus the payload length modulo 8, so padding byte +
			// payload + padding is a multiple of 8. If that gives fewer than 4 bytes, 8 are added:
			// count 13 gives padding 2, then 10, for a length field of 24.
			if (padding < 4)
				padding += 8;

			// prepare encryption
			IncrementSequence();
			// The ChaCha20 states advance the sequence here rather than through ComputeHash, since
			// they have no MAC object.
			ByteArrayHelper.WriteInt64(_nonce, 4, Sequence);

			// encrypt length
			ByteArrayHelper.WriteInt32(destination, 0, count + padding + 1);
			// The length field is encrypted on its own with the first key at block counter 0, so
			// the reader can decrypt it from the first 4 bytes alone.
			using (var ctr = new ChaCha20TransformManaged(_K_1, _nonce, 0))
			{
				ctr.TransformFinalBlock(destination, 0, 4, destination, 0);
			}

			// encrypt packet payload + padding
			destination[4] = (byte)padding;
			ArrayUtils.RandomFill(destination, count + 5, padding);
			count += padding + 1;
			// The payload and padding, from offset 4, use the second key at block counter 1; block
			// 0 of that key stream supplies the Poly1305 key below.
			using (var ctr = new ChaCha20TransformManaged(_K_2, _nonce, 1))
			{
				ctr.TransformFinalBlock(destination, 4, count, destination, 4);
			}

			// calculate mac
			Array.Clear(_polyKey, 0, _polyKey.Length);
			// Encrypting 32 zero bytes yields the raw key stream, which becomes a fresh one-time
			// Poly1305 key for this packet.
			using (var ctr = new ChaCha20TransformManaged(_K_2, _nonce, 0))
			{
				ctr.TransformFinalBlock(_polyKey, 0, 32, _polyKey, 0);
			}
			byte[] authenticationTag;
			// The tag covers the encrypted length and encrypted packet, count + 4 bytes in all.
			using (var poly = new Poly1305Managed(_polyKey))
			{
				poly.Process(destination, 0, count + 4);
				authenticationTag = poly.GetHash();
			}
			authenticationTag.CopyTo(destination, count + 4);
			// The 4-byte length, the encrypted packet and the 16-byte tag: 4 + 24 + 16 = 44 for
			// the example above.
			return count + 4 + 16;
		}
	}

	internal class ChachaPolyConnectionStateDecrypt : ConnectionStateRead
	{
		private readonly byte[] _K_1;
		private readonly byte[] _K_2;
		private readonly byte[] _nonce;
		private readonly byte[] _polyKey;
		/// <summary>
		/// Holds the decrypted length, so the source keeps the ciphertext that the tag covers.
		/// </summary>
		private readonly byte[] _header;

		private int _length;

		public ChachaPolyConnectionStateDecrypt(ConnectionStateBase previousState, byte[] key, bool zlib)
			: base(previousState, null, zlib)
		{
			_K_1 = new byte[32];
			_K_2 = new byte[32];

			Array.Copy(key, 32, _K_1, 0, 32);
			Array.Copy(key, 0, _K_2, 0, 32);

			_nonce = new byte[12];
			_polyKey = new byte[32];
			_header = new byte[4];
			_length = -1;
		}

		public override int MinBlockSize => 4; // basic uint32 size is all we need to decrypt the length

		/// <summary>Decrypt only the packet header. The first <see cref="MinBlockSize"/> bytes of the packet.</summary>
		/// <param name="source">Buffer containing encrypted header.</param>
		/// <returns>Number of bytes processed.</returns>
		public override int DecryptHeader(byte[] source)
		{
			if (_length >= 0)
				throw new InvalidOperationException("Invalid decoder state.");
			// The sequence is advanced once per packet, here at header time, so DecodePacket
			// reuses the same nonce for the tag and the payload.
			IncrementSequence();
			ByteArrayHelper.WriteInt64(_nonce, 4, Sequence);

			try
			{
				using (var ctr = new ChaCha20TransformManaged(_K_1, _nonce, 0))
				{
					ctr.TransformFinalBlock(source, 0, 4, _header, 0);
				}
			}
			catch (Exception ex)
			{
				throw new SshException(SshDisconnectReason.MacError, "Error while decrypting data.", ex);
			}
			return 4;
		}

		/// <summary>Decode the packet header, must be decrypted first.</summary>
		/// <param name="source">Buffer containing decrypted header, starting right after the message sequence number.</param>
		/// <returns>Number of bytes to be read as the remaining part of the packet, message authentication code included.</returns>
		public override int DecodeHeader(byte[] source)
		{
			// The source argument is ignored; the length comes from the privately decrypted
			// header.
			if (_header[0] != 0) // guard against oversized packet
				throw new SshException(SshDisconnectReason.ProtocolError, "Received invalid packet.");

			// Unlike the other layouts, padding is not checked until after the tag is verified.
			// The return value is the total size: the length field, the length, and the tag.
			int length = ByteArrayHelper.ReadInt32(_header, 0);
			_length = length;
			return length + 4 + 16;
		}

		/// <summary>Decrypt the packet data and verify its integrity, length must have been decoded first.</summary>
		/// <param name="source">Buffer containing the whole packet, encrypted, first <see cref="MinBlockSize"/> bytes already decrypted.</param>
		/// <param name="destination">Variable receiving the decrypted data.</param>
		/// <returns>Length of resulting data.</returns>
		public override int DecodePacket(byte[] source, out byte[] destination)
		{
			if (_length < 0)
				throw new InvalidOperationException("Invalid decoder state.");

			bool macMatch;
			try
			{
				// prepare and verify authentication tag
				Array.Clear(_polyKey, 0, _polyKey.Length);
				using (var ctr = new ChaCha20TransformManaged(_K_2, _nonce, 0))
				{
					ctr.TransformFinalBlock(_polyKey, 0, 32, _polyKey, 0);
				}
				// A buffer too short for the packet and tag counts as a tag mismatch, so it fails
				// with the same MAC error.
				if (source.Length < _length + 4 + 16)
					macMatch = false;
				else
				{
					byte[] authenticationTag;
					using (var poly = new Poly1305Managed(_polyKey))
					{
						poly.Process(source, 0, _length + 4);
						authenticationTag = poly.GetHash();
					}
					// Compared in constant time over the 16-byte tag that follows the ciphertext.
					macMatch = ByteArrayHelper.CompareConstantTime(authenticationTag, 0, source, _length + 4, 16);
				}
				if (macMatch)
				{
					using (var ctr = new ChaCha20TransformManaged(_K_2, _nonce, 1))
					{
						ctr.TransformFinalBlock(source, 4, _length, source, 4);
					}
					// After in-place decryption, the plaintext length is written back over the
					// ciphertext length, so the buffer holds the plaintext packet and Decompress
					// can read from offset 5.
					_header.CopyTo(source, 0);
				}
			}
			catch (Exception ex)
			{
				throw new SshException(SshDisconnectReason.MacError, "Error while decrypting data.", ex);
			}

			if (macMatch == false)
				throw new SshException(SshDisconnectReason.MacError, "Message authentication code is invalid.");

			// These checks run only on authenticated data: padding at least 4, and a payload of at
			// least 1 byte.
			int padding = source[4];
			if (padding < 4)
				throw new SshException(SshDisconnectReason.ProtocolError, "Received invalid packet.");

			int packetContentLength = _length - padding - 1;
			if (packetContentLength < 1)
				throw new SshException(SshDisconnectReason.ProtocolError, "Received invalid packet.");

			int length = Decompress(source, out destination, packetContentLength);
			_length = -1;

			return length;
		}
	}

	internal class EtmConnectionStateEncrypt : ConnectionStateWrite
	{
		private readonly ICryptoTransform _transform;
		private readonly int _blockSize;
		private readonly int _hashSize;

		public EtmConnectionStateEncrypt(ConnectionStateBase previousState, IHashTransform mac, ICryptoTransform transform, int? compressionLevel)
			: base(previousState, mac, compressionLevel)
		{
			_transform = transform;
			_hashSize = mac.HashSize / 8;
			_blockSize = Math.Max(_transform.InputBlockSize, 8);
		}

		public override int EncodePacket(byte[] source, int count, byte[] destination)
		{
			// do compression and get new count
			count = Compress(source, count, destination);

			int packetLength = PreparePacket(destination, count);

			// Encrypt-then-MAC: only the bytes from offset 4 are encrypted, and the length field
			// stays in plaintext.
			_transform.TransformBlock(destination, 4, packetLength, destination, 4);

			// The MAC covers the plaintext length plus the ciphertext and bumps the sequence; it
			// is appended unencrypted.
			byte[] hash = ComputeHash(destination, 0, 4 + packetLength);
			hash.CopyTo(destination, 4 + packetLength);

			return 4 + packetLength + _hashSize;
		}

		/// <summary>
		/// Here the padding-length byte, payload and padding alone are aligned to the block size,
		/// and the 4-byte length field is left out. With block 16 and count 20: 32 bytes, padding
		/// 11, length 32. With count 29: padding 2 is too small, so 48 bytes, padding 18. The
		/// returned size always equals the length field.
		/// </summary>
		private int PreparePacket(byte[] destination, int count)
		{
			// calculate packet length
			int packetLength = ((count / _blockSize) + 1) * _blockSize;

			// calculate padding length
			int padding = packetLength - count - 1;
			if (padding < 4)
			{
				packetLength += _blockSize;
				padding += _blockSize;
			}

			int length = count + padding + 1;
			if (length > 16777215)
				throw new SshException(SshDisconnectReason.ProtocolError, string.Format("Attempt to send a packet that is too long - {0} bytes.", length));

			// save length and padding
			ByteArrayHelper.WriteInt32(destination, 0, length);
			destination[4] = (byte)padding;

			// write random data to the area for padding
			ArrayUtils.RandomFill(destination, count + 5, padding);
			return packetLength;
		}

		/// <summary>
		/// Disposes the cipher, then the MAC through the base class.
		/// </summary>
		public override void Clear()
		{
			_transform.Dispose();
			base.Clear();
		}
	}
}
