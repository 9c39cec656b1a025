namespace Rebex.Security
{
	using System;
#if !WINRT
	using System.Security.Cryptography;
    using System.Runtime.InteropServices;
#else
	using System.Security.Cryptography;
	using System.Runtime.CompilerServices;
#endif
    using System.IO;
	using System.Runtime;
	using System.Security;
	using Rebex;
	using Rebex.IO;
	using Rebex.Security.Cryptography;
#if !WINRT
	using Rebex.Security.Cryptography.Pkcs;
#endif

	/// <summary>
	/// Provides a stream that is encrypted on-the-fly, using the AES algorithm.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <c>XtsStream</c> represents a stream that is encrypted using the AES algorithm in XTS mode
	/// as defined by the IEEE P1619 standard. All data written to the stream are encrypted on-the-fly
	/// and stored in the underlying wrapped stream in encrypted from. Data read from the stream
	/// are automatically decrypted on-the-fly.
	/// </para>
	/// <para>
	/// This class can be useful for storing sensitive data on disk in a secure way.
	/// </para>
	/// </remarks>
#if !WINRT
    [ComVisible(false)]
#endif
    public class XtsStream : Stream
	{
        private const int HeaderLength = 16;
        private const int SaltLength = 48;

        private Stream _baseStream;
        private byte[] _salt;
        private int _headerOffset;
        private int _dataOffset;
        private byte[] _header;
        private byte[] _encryptedHeader;
        private int _blockSize;
        private long _previousLength;
        private long _length;
        private long _position;

        private byte[] _key;
        private byte[] _key2;
        private RandomNumberGenerator _randomGenerator;
        private Xts _xts;
        private BinaryHelper _helper;
        private byte[] _tweak;

        private byte[] _currentBlock;
        private byte[] _encryptedBlock;
        private long _currentBlockIndex;
        private long _currentBlockStartOffset;
        private int _currentBlockSize;
        private int _currentBlockPosition;
        private bool _currentBlockChanged;
        private bool _currentBlockIsLast;

        private bool _disposed;

		/// <summary>
        /// Gets the block size used for AES encryption.
        /// </summary>
        /// <value>The block size used for AES encryption.</value>
		/// <remarks>
		/// The block size is specified during construction via the <see cref="XtsStream.XtsStream(Stream, string, int)" />
		/// constructor, where the default value of 64KB gives the optimal performance.
		/// </remarks>
		public int BlockSize
        {
            get { return _blockSize; }
        }

		/// <summary>
		/// Gets a value indicating whether the current stream supports reading.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the stream supports reading; otherwise, <c>false</c>.
		/// </returns>
		public override bool CanRead
        {
            get { return true; }
        }

		/// <summary>
		/// Gets a value indicating whether the current stream supports seeking.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the stream supports seeking; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>
		/// Seek functionality is parasitic against the wrapped stream capabilities. If the wrapped stream is not seekable,
		/// this property returns <c>false</c> and operations which need seek capabilities will fail with an exception.
		/// </remarks>
		public override bool CanSeek
        {
            get
            {
                AssertNotDisposed();
                return _baseStream.CanSeek;
            }
        }

		/// <summary>
		/// Gets a value indicating whether the current stream supports writing.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the stream supports writing; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>
		/// Writing functionality is parasitic against the wrapped stream capabilities. If the wrapped stream is not writable,
		/// this property returns <c>false</c> and operations which modify the stream will fail with an exception.
		/// </remarks>
		public override bool CanWrite
        {
            get
            {
                AssertNotDisposed();
                return _baseStream.CanWrite && _baseStream.CanSeek;
            }
        }

        /// <summary>
        /// When overridden in a derived class, gets the length in bytes of the stream.
        /// </summary>
        /// <returns>
        /// A long value representing the length of the stream in bytes.
        /// </returns>
        /// <exception cref="T:System.NotSupportedException">A class derived from <see cref="XtsStream"/> does not support seeking. </exception>
        /// <remarks>
        /// <para>
        /// The stream length is always shorter than the length of the underlying wrapped stream.
        /// </para>
        /// <para>
        /// Setting lenght is an operation that might be slow. When you increase the length, the underlying
        /// stream is actually extended with random data. If you set the lenght of the wrapped stream
        /// by yourself, you can break the encryption.
        /// </para>
        /// </remarks>
        public override long Length
        {
            get
            {
                AssertNotDisposed();
                AssertStreamSeekable();
                return _length;
            }
        }

        /// <summary>
        /// When overridden in a derived class, gets or sets the position within the current stream.
        /// </summary>
        /// <returns>
        /// The current position within the stream.
        /// </returns>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
        /// <exception cref="T:System.NotSupportedException">The stream does not support seeking. </exception>
        public override long Position
        {
            get
            {
                return _position;
            }
            set
            {
                AssertNotDisposed();
                AssertStreamSeekable();
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value", "Position cannot be negative.");
                }
                SetPosition(value);
            }
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="XtsStream" /> class using a file at the specified path.
		/// </summary>
		/// <param name="filePath">The complete file path to be used for the <see cref="XtsStream" />.</param>
		/// <param name="password">The password used for encryption.</param>
		/// <remarks>
        /// <para>
        /// If the file exists, it has to be an encrypted file. The password specified must correspond to the password
        /// used for encryption. If the file doesn't exist, a new empty stream is created.
        /// </para>
        /// <para>
        /// All read and write operations to the stream are directly reflected in the file and vice versa.
        /// The file can be accessed externally while the <see cref="XtsStream" /> instance is still
        /// open and you can see the consistent data. You must close the <see cref="XtsStream" /> instance in order
        /// to release the associated system resources.
        /// </para>
        /// </remarks>
        public XtsStream(string filePath, string password)
            : this(FileUtil.OpenFile(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read), ToByteArray(password), null, null, true)
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="XtsStream" /> class using a file at the specified path.
		/// </summary>
		/// <param name="filePath">The complete file path to be used for the <see cref="XtsStream" />.</param>
		/// <param name="password">The password used for encryption.</param>
		/// <remarks>
        /// <para>
        /// If the file exists, it has to be an encrypted file. The password specified must correspond to the password
        /// used for encryption. If the file doesn't exist, a new empty stream is created.
        /// </para>
        /// <para>
        /// All read and write operations to the stream are directly reflected in the file and vice versa.
        /// The file can be accessed externally while the <see cref="XtsStream" /> instance is still
        /// open and you can see the consistent data. You must close the <see cref="XtsStream" /> instance in order
        /// to release the associated system resources.
        /// </para>
        /// </remarks>
        public XtsStream(string filePath, byte[] password)
            : this(FileUtil.OpenFile(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read), password, null, null, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XtsStream" /> class using a file at the specified path.
        /// </summary>
        /// <param name="filePath">The complete file path to be used for the <see cref="XtsStream" />.</param>
        /// <param name="password">The password used for encryption.</param>
        /// <param name="settings">The <see cref="XtsSettings"/> used for stream initialization.</param>
        /// <remarks>
        /// <para>
        /// If the file exists, it has to be an encrypted file. The password specified must correspond to the password
        /// used for encryption. If the file doesn't exist, a new empty stream is created.
        /// </para>
        /// <para>
        /// All read and write operations to the stream are directly reflected in the file and vice versa.
        /// The file can be accessed externally while the <see cref="XtsStream" /> instance is still
        /// open and you can see the consistent data. You must close the <see cref="XtsStream" /> instance in order
        /// to release the associated system resources.
        /// </para>
        /// </remarks>
        public XtsStream(string filePath, string password, XtsSettings settings)
            : this(FileUtil.OpenFile(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read), ToByteArray(password), settings, null, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XtsStream" /> class using a file at the specified path.
        /// </summary>
        /// <param name="filePath">The complete file path to be used for the <see cref="XtsStream" />.</param>
        /// <param name="password">The password used for encryption.</param>
        /// <param name="settings">The <see cref="XtsSettings"/> used for stream initialization.</param>
        /// <remarks>
        /// <para>
        /// If the file exists, it has to be an encrypted file. The password specified must correspond to the password
        /// used for encryption. If the file doesn't exist, a new empty stream is created.
        /// </para>
        /// <para>
        /// All read and write operations to the stream are directly reflected in the file and vice versa.
        /// The file can be accessed externally while the <see cref="XtsStream" /> instance is still
        /// open and you can see the consistent data. You must close the <see cref="XtsStream" /> instance in order
        /// to release the associated system resources.
        /// </para>
        /// </remarks>
        public XtsStream(string filePath, byte[] password, XtsSettings settings)
            : this(FileUtil.OpenFile(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read), password, settings, null, true)
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="XtsStream" /> class using a file at the specified path.
		/// </summary>
		/// <param name="filePath">The complete file path to be used for the <see cref="XtsStream" />.</param>
		/// <param name="key">The private key used for decryption or public key to use for encryption.</param>
		/// <param name="settings">The settings used for stream initialization.</param>
		public XtsStream(string filePath, AsymmetricKeyAlgorithm key, XtsSettings settings)
            : this(FileUtil.OpenFile(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read), null, settings, CheckAlgorithm(key), true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XtsStream" /> class using a specified stream.
        /// </summary>
        /// <param name="baseStream">The underlying wrapped stream that is used for storage of encrypted data.</param>
        /// <param name="password">The password used for encryption.</param>
        /// <remarks>
        /// <para>
        /// If the stream is non-empty, it has to contain an encrypted data. The password specified must correspond
        /// to the password used for encryption.
        /// </para>
        /// </remarks>
        public XtsStream(Stream baseStream, string password)
            : this(baseStream, ToByteArray(password), null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XtsStream" /> class using a specified stream.
        /// </summary>
        /// <param name="baseStream">The underlying wrapped stream that is used for storage of encrypted data.</param>
        /// <param name="password">The password used for encryption.</param>
        /// <remarks>
        /// <para>
        /// If the stream is non-empty, it has to contain an encrypted data. The password specified must correspond
        /// to the password used for encryption.
        /// </para>
        /// </remarks>
        public XtsStream(Stream baseStream, byte[] password)
            : this(baseStream, password, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XtsStream" /> class using a specified stream.
        /// </summary>
        /// <param name="baseStream">The underlying wrapped stream that is used for storage of encrypted data.</param>
        /// <param name="password">The password used for encryption.</param>
        /// <param name="settings">The settings used for stream initialization.</param>
        /// <remarks>
        /// <para>
        /// If the stream is non-empty, it has to contain an encrypted data. The password specified must correspond
        /// to the password used for encryption.
        /// </para>
        /// </remarks>
        public XtsStream(Stream baseStream, string password, XtsSettings settings)
            : this(baseStream, ToByteArray(password), settings, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XtsStream" /> class using a specified stream.
        /// </summary>
        /// <param name="baseStream">The underlying wrapped stream that is used for storage of encrypted data.</param>
        /// <param name="password">The password used for encryption.</param>
        /// <param name="settings">The settings used for stream initialization.</param>
        /// <remarks>
        /// <para>
        /// If the stream is non-empty, it has to contain an encrypted data. The password specified must correspond
        /// to the password used for encryption.
        /// </para>
        /// </remarks>
        public XtsStream(Stream baseStream, byte[] password, XtsSettings settings)
            : this(baseStream, password, settings, null)
        {
        }

#if !WINRT
        /// <summary>
        /// Initializes a new instance of the <see cref="XtsStream" /> class using a specified stream.
        /// </summary>
        /// <param name="baseStream">The underlying wrapped stream that is used for storage of encrypted data.</param>
        /// <param name="key">The public key used for encryption.</param>
        /// <param name="settings">The settings used for stream initialization.</param>
        /// <remarks>
        /// <para>
        /// If the stream is non-empty, it has to contain an encrypted data. The password specified must correspond
        /// to the password used for encryption.
        /// </para>
        /// </remarks>
        public XtsStream(Stream baseStream, Rebex.Security.Cryptography.Pkcs.PublicKeyInfo key, XtsSettings settings)
            : this(baseStream, null, settings, ToAlgorithm(key))
        {
        }

        public XtsStream(Stream baseStream, PrivateKeyInfo key, XtsSettings settings)
            : this(baseStream, null, settings, ToAlgorithm(key))
        {
        }
#endif

		/// <summary>
		/// Initializes a new instance of the <see cref="XtsStream" /> class using a specified stream.
		/// </summary>
		/// <param name="baseStream">The underlying wrapped stream that is used for storage of encrypted data.</param>
		/// <param name="key">The user encryption key.</param>
		/// <param name="settings">The settings used for stream initialization.</param>
		public XtsStream(Stream baseStream, AsymmetricKeyAlgorithm key, XtsSettings settings)
            : this(baseStream, null, settings, CheckAlgorithm(key))
        {
        }


        public XtsStream(Stream baseStream, string password, int blockSize = 65536)
            : this(baseStream, ToByteArray(password), new XtsSettings(blockSize), null)
        {
        }

        public XtsStream(Stream baseStream, byte[] password, int blockSize = 65536)
            : this(baseStream, password, new XtsSettings(blockSize), null)
        {
        }

#if !WINRT
        public XtsStream(Stream baseStream, PublicKeyInfo key, int blockSize = 65536)
            : this(baseStream, null, new XtsSettings(blockSize), ToAlgorithm(key))
        {
        }

        public XtsStream(Stream baseStream, PrivateKeyInfo key, int blockSize = 65536)
            : this(baseStream, null, new XtsSettings(blockSize), ToAlgorithm(key))
        {
        }
#endif

        public XtsStream(Stream baseStream, AsymmetricKeyAlgorithm key, int blockSize = 65536)
            : this(baseStream, null, new XtsSettings(blockSize), CheckAlgorithm(key))
        {
        }


        private XtsStream(Stream baseStream, byte[] password, XtsSettings settings, AsymmetricKeyAlgorithm key)
            : this(baseStream, password, settings, key, false)
        {
        }

        private XtsStream(Stream baseStream, byte[] password, XtsSettings settings, AsymmetricKeyAlgorithm key, bool ownsStream)
        {
            Common.CheckPlatform();

            // 1) parameter checks

            if (baseStream == null)
            {
                throw new ArgumentNullException("baseStream");
            }
            if (password == null && key == null)
            {
                throw new ArgumentNullException("password");
            }
            if (settings == null)
            {
                settings = new XtsSettings();
            }

            // 2) variable initialization

            try
            {
                AssertBlockSizeValid(settings.BlockSize, "blockSize");
                _baseStream = baseStream;
                _blockSize = settings.BlockSize;
                _salt = new byte[SaltLength];
                _randomGenerator = CryptoHelper.CreateRandomNumberGenerator();
                _helper = new BinaryHelper();
                _tweak = new byte[16];

                InitializeStream(password, settings.Iterations, settings.KeySize, key);

                _currentBlock = new byte[_blockSize];
                _encryptedBlock = new byte[_blockSize];
                LoadCurrentBlock(0);
            }
            catch
            {
                if (ownsStream)
                {
                    baseStream.Dispose();
                }
                throw;
            }
        }

		private static AsymmetricKeyAlgorithm CheckAlgorithm(AsymmetricKeyAlgorithm key)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			else if (key.Algorithm != SecurityAlgorithm.RSA)
			{
				throw new InvalidOperationException("Only RSA keys are supported.");
			}
			return key;
		}

#if !WINRT

        private static AsymmetricKeyAlgorithm ToAlgorithm(PrivateKeyInfo key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            AsymmetricKeyAlgorithm algorithm = new AsymmetricKeyAlgorithm();
            algorithm.ImportKey(key);
            return CheckAlgorithm(algorithm);
        }

        private static AsymmetricKeyAlgorithm ToAlgorithm(PublicKeyInfo key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            AsymmetricKeyAlgorithm algorithm = new AsymmetricKeyAlgorithm();
            algorithm.ImportKey(key);
            return CheckAlgorithm(algorithm);
        }

#endif

        private static byte[] ToByteArray(string value)
        {
            return EncodingTools.UTF8.GetBytes(value);
        }

        /// <summary>
        /// Clears all buffers for this stream and causes any buffered data to be written to the underlying device.
        /// </summary>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
        /// <exception cref="T:System.ObjectDisposedException"><see cref="XtsStream" /> is closed.</exception>
        /// <remarks>
        /// <para>
        /// <see cref="XtsStream"/> itself doesn't use buffering. Flush is forwarded to the underlying stream with stream header updated.
        /// </para>
        /// </remarks>
        public override void Flush()
        {
            AssertNotDisposed();

            if (!CanWrite)
            {
                return;
            }

            SaveCurrentBlock(true);
            _baseStream.Flush();
        }

        /// <summary>
        /// Reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read.
        /// </summary>
        /// <param name="buffer">An array of bytes. When this method returns, the buffer contains the specified byte array with the values between <paramref name="offset"/> and (<paramref name="offset"/> + <paramref name="count"/> - 1) replaced by the bytes read from the current source.</param>
        /// <param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin storing the data read from the current stream.</param>
        /// <param name="count">The maximum number of bytes to be read from the current stream.</param>
        /// <returns>
        /// The total number of bytes read into the buffer. This can be less than the number of bytes requested if that many bytes are not currently available, or zero (0) if the end of the stream has been reached.
        /// </returns>
        /// <exception cref="T:System.ArgumentException">The sum of <paramref name="offset"/> and <paramref name="count"/> is larger than the buffer length.</exception>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="buffer"/> is null.</exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="offset"/> or <paramref name="count"/> is negative.</exception>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
        /// <exception cref="T:System.NotSupportedException">The stream does not support reading.</exception>
        /// <exception cref="T:System.ObjectDisposedException">Reading from the stream is disposed.</exception>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (offset + count > buffer.Length)
            {
                throw new ArgumentException("The sum of the offset and count argument is greater than the buffer length.");
            }
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset", "The offset and count cannot be negative.");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count", "The offset and count cannot be negative.");
            }

            AssertNotDisposed();

            int readCount = 0;
            while (count > 0)
            {
                if (_length >= 0 && _position >= _length)
                {
                    break;
                }

                int segmentCount = Math.Min(count, _currentBlockSize - _currentBlockPosition);
                Array.Copy(_currentBlock, _currentBlockPosition, buffer, offset, segmentCount);

                readCount += segmentCount;
                count -= segmentCount;
                offset += segmentCount;
                SetPosition(_position + segmentCount);
            }

            return readCount;
        }

        /// <summary>
        /// Sets the position within the current stream.
        /// </summary>
        /// <param name="offset">A byte offset relative to the <paramref name="origin"/> parameter.</param>
        /// <param name="origin">A value of type <see cref="T:System.IO.SeekOrigin"/> indicating the reference point used to obtain the new position.</param>
        /// <returns>
        /// The new position within the current stream.
        /// </returns>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
        /// <exception cref="T:System.NotSupportedException">The stream does not support seeking, such as if the stream is constructed from a pipe or console output.</exception>
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed.</exception>
        public override long Seek(long offset, SeekOrigin origin)
        {
            AssertNotDisposed();
            AssertStreamSeekable();

            long newPosition;
            switch (origin)
            {
                case SeekOrigin.Begin:
                    newPosition = offset;
                    break;
                case SeekOrigin.Current:
                    newPosition = _position + offset;
                    break;
                case SeekOrigin.End:
                    newPosition = _length + offset;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("origin", "Invalid origin.");
            }

            SetPosition(newPosition);
            return newPosition;
        }

        /// <summary>
        /// Sets the length of the current stream.
        /// </summary>
        /// <param name="value">The desired length of the current stream in bytes.</param>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
        /// <exception cref="T:System.NotSupportedException">The stream does not support both writing and seeking, such as if the stream is constructed from a pipe or console output.</exception>
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed.</exception>
        public override void SetLength(long value)
        {
            AssertNotDisposed();
            AssertStreamWriteable();

            if (value < 0)
            {
                throw new ArgumentOutOfRangeException("value", "Length cannot be negative.");
            }
            if (value == _length)
            {
                return;
            }

            long position = _position;
            if (value > _length)
            {
                SetPosition(Length);

                long remainingCount = value - _length;
                byte[] buffer = new byte[_blockSize];
                while (remainingCount > 0)
                {
                    int count = (int)Math.Min(remainingCount, (long)(_blockSize - _currentBlockPosition));
                    this.Write(buffer, 0, count);
                    remainingCount -= count;
                }
            }
            else
            {
                SetPosition(value);
                _length = value;
                _currentBlockIsLast = true;
                _currentBlockChanged = (_currentBlockSize != _currentBlockPosition);
                _currentBlockSize = _currentBlockPosition;
                SaveCurrentBlock(true);

                // Truncate the base stream to corresponding position.

                long finalPosition = _currentBlockStartOffset + _currentBlockSize + GetPadding(_currentBlockSize);
                _baseStream.SetLength(finalPosition);
            }

            // Recover (or reset) stream position. Because of padding nad possible
            // insertion of random data, the position can be higher than length.

            SetPosition(Math.Min(position, this.Length));

            // Update header

            this.Flush();
            _baseStream.SetLength(_baseStream.Length);
        }

        /// <summary>
        /// Writes a sequence of bytes to the current stream and advances the current position within this stream by the number of bytes written.
        /// </summary>
        /// <param name="buffer">An array of bytes. This method copies <paramref name="count"/> bytes from <paramref name="buffer"/> to the current stream.</param>
        /// <param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin copying bytes to the current stream.</param>
        /// <param name="count">The number of bytes to be written to the current stream.</param>
        /// <exception cref="T:System.ArgumentException">The sum of <paramref name="offset"/> and <paramref name="count"/> is greater than the buffer length.</exception>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="buffer"/> is null.</exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="offset"/> or <paramref name="count"/> is negative.</exception>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
        /// <exception cref="T:System.NotSupportedException">The stream does not support writing.</exception>
        /// <exception cref="T:System.ObjectDisposedException">Writing to the stream is disposed.</exception>
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (offset + count > buffer.Length)
            {
                throw new ArgumentException("The sum of the offset and count argument is greater than the buffer length.");
            }
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset", "The offset and count cannot be negative.");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count", "The offset and count cannot be negative.");
            }

            AssertNotDisposed();
            AssertStreamWriteable();

            while (count > 0)
            {
                if (_length >= 0 && _position > _length)
                {
                    this.SetLength(_position);
                }

                int segmentCount = Math.Min(count, _blockSize - _currentBlockPosition);
                Array.Copy(buffer, offset, _currentBlock, _currentBlockPosition, segmentCount);
                _currentBlockChanged = true;

                count -= segmentCount;
                offset += segmentCount;

                if (_length >= 0)
                {
                    _length = Math.Max(_length, _position + segmentCount);
                }
                _currentBlockSize = Math.Max(_currentBlockSize, _currentBlockPosition + segmentCount);
                SetPosition(_position + segmentCount);
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.IO.Stream"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                this.Flush();
                if (_baseStream != null)
                {
                    _baseStream.Dispose();
                }
            }

            _disposed = true;
        }

        private void UpdateHeader(bool alwaysWriteLength)
        {
            if (_length < 0)
            {
                return;
            }

            long updateLength;
            if (!alwaysWriteLength && (_length % _blockSize) == 0)
            {
                updateLength = -1;
            }
            else
            {
                updateLength = _length;
            }

            if (updateLength == _previousLength)
            {
                return;
            }
            _previousLength = updateLength;

            _header[4] = (byte)updateLength;
            _header[5] = (byte)(updateLength >> 8);
            _header[6] = (byte)(updateLength >> 16);
            _header[7] = (byte)(updateLength >> 24);
            _header[8] = (byte)(updateLength >> 32);
            _header[9] = (byte)(updateLength >> 40);
            _header[10] = (byte)(updateLength >> 48);
            _header[11] = (byte)(updateLength >> 56);
            _xts.EncryptSector(-1, _header, 0, HeaderLength, _encryptedHeader, 0);

            long position = _baseStream.Position;
            _baseStream.Seek(_headerOffset, SeekOrigin.Begin);
            _baseStream.Write(_encryptedHeader, 0, _encryptedHeader.Length);
            _baseStream.Seek(position, SeekOrigin.Begin);
        }

        private void GenerateHeader(byte[] password, int iterations, int keySize, AsymmetricKeyAlgorithm key)
        {
            // 1) generate salt

            GenerateSalt();

            // 2) generate or encrypt password for AES 

            if (password == null)
            {
                password = GenerateEncryptedPassword(key);
            }

            // 3) intialize cipher
            InitializeCipher(password, iterations, keySize);

            // 5) initialize header
            var memoryStream = new MemoryStream(HeaderLength);
            _helper.WriteInt32(memoryStream, 0x31535458);       // signature
            _helper.WriteInt64(memoryStream, -1);               // stream length - unknown
            _helper.WriteInt32(memoryStream, _blockSize);       // block size
            _dataOffset = _headerOffset + 16;

            // 6) write header
            _header = memoryStream.ToArray();
            _encryptedHeader = new byte[HeaderLength];
            _xts.EncryptSector(-1, _header, 0, HeaderLength, _encryptedHeader, 0);
            _baseStream.Write(_encryptedHeader, 0, _encryptedHeader.Length);

            _length = 0;
        }

        private void InitializeFromHeader(byte[] password, int iterations, AsymmetricKeyAlgorithm key)
        {
            _headerOffset = SaltLength;
            if (password == null)
            {
                password = DecryptPassword(key);
            }

            _header = new byte[HeaderLength];
            _encryptedHeader = new byte[HeaderLength];

            // try to decrypt it with multiple key sizes.

            int readCount = _baseStream.Read(_encryptedHeader, 0, _encryptedHeader.Length);
            if (readCount != _encryptedHeader.Length)
            {
                throw new InvalidOperationException("The header is corrupt.");
            }

            bool validHeader = false;
            for (int keySize = 128; keySize <= 256; keySize += 64)
            {
                this.InitializeCipher(password, iterations, keySize);

                _xts.DecryptSector(-1, _encryptedHeader, 0, HeaderLength, _header, 0);
                var memoryStream = new MemoryStream(_header);
                if (_helper.ReadInt32(memoryStream) == 0x31535458)
                {
                    _length = _helper.ReadInt64(memoryStream);
                    _blockSize = _helper.ReadInt32(memoryStream);
                    validHeader = true;
                    break;
                }
            }

            if (!validHeader)
            {
                throw new CryptographicException("Invalid password or corrupt stream.");
            }

            AssertBlockSizeValid(_blockSize, null);

            _dataOffset = _headerOffset + HeaderLength;
            if (_baseStream.CanSeek)
            {
                // the stream is seekable

                if (_length < 0)
                {
                    // the stream is not properly closed

                    _length = _baseStream.Length - _dataOffset;
                    long paddingStart = _length % _blockSize;
                    int paddingCount = this.GetPadding((int)paddingStart);
                    _length -= paddingCount;
                }

                if (_baseStream.Seek(_dataOffset, SeekOrigin.Begin) != _dataOffset)
                {
                    throw new InvalidOperationException("The header is corrupt.");
                }
            }
            else
            {
                // the stream is not seekable

                int remainingCount = _dataOffset - _headerOffset - HeaderLength;
                if (remainingCount > 0)
                {
                    byte[] tempBuffer = new byte[Math.Min(remainingCount, 4096)];
                    while (remainingCount > 0)
                    {
                        int readCount2 = _baseStream.Read(tempBuffer, 0, Math.Min(remainingCount, 4096));
                        if (readCount2 == 0)
                        {
                            throw new InvalidOperationException("The header is corrupt.");
                        }
                        remainingCount -= readCount2;
                    }
                }
            }
        }

        private void GenerateSalt()
        {
            _randomGenerator.GetBytes(_salt);
            _baseStream.Write(_salt, 0, _salt.Length);
            _headerOffset += _salt.Length;
        }

        private byte[] DecryptPassword(AsymmetricKeyAlgorithm key)
        {
            int keyLength = key.KeySize / 8;
            byte[] encryptedKey = new byte[keyLength];
            if (_baseStream.Read(encryptedKey, 0, encryptedKey.Length) != encryptedKey.Length)
            {
                throw new InvalidOperationException("Invalid key or corrupt stream.");
            }

            _headerOffset += encryptedKey.Length;
            try
            {
                return key.Decrypt(encryptedKey);
            }
            catch (CryptographicException ex)
            {
                throw new CryptographicException("Invalid key or corrupt stream.", ex);
            }
        }

        private byte[] GenerateEncryptedPassword(AsymmetricKeyAlgorithm key)
        {
            int passwordLength = Math.Min(128, key.KeySize / 8 - 11);
            byte[] password = new byte[passwordLength];
            _randomGenerator.GetBytes(password);

            byte[] encryptedPassword = key.Encrypt(password);
            if (encryptedPassword.Length*8 != key.KeySize)
            {
                throw new InvalidOperationException("Unable to encrypt password.");
            }
            _baseStream.Write(encryptedPassword, 0, encryptedPassword.Length);
            _headerOffset += encryptedPassword.Length;
            return password;
        }

        private void InitializeCipher(byte[] password, int iterations, int keySize)
        {
            byte[] salt = new byte[SaltLength-8];
            Array.Copy(_salt, 0, salt, 0, SaltLength-8);
            Rfc2898DeriveBytes rfc2898 = new Rfc2898DeriveBytes(password, salt, iterations);
            _key = rfc2898.GetBytes(keySize / 8);
            _key2 = rfc2898.GetBytes(keySize / 8);
            _xts = new Xts(_key, _key2);
        }

        private void InitializeStream(byte[] password, int iterations, int keySize, AsymmetricKeyAlgorithm key)
        {
            int readCount;
            if (_baseStream.CanRead)
            {
                readCount = _baseStream.Read(_salt, 0, _salt.Length);
            }
            else if (_baseStream.Length != 0)
            {
                throw new NotSupportedException("Invalid base stream specified. The stream is non-empty and not readable.");
            }
            else
            {
                readCount = 0;
            }

            if (readCount == 0)
            {
                // new file

                if (!_baseStream.CanWrite || !_baseStream.CanSeek)
                {
                    throw new ArgumentException("Invalid base stream specified. The stream is empty and is not writable or seekable.");
                }
                else
                {
                    GenerateHeader(password, iterations, keySize, key);
                }
            }
            else if (readCount == _salt.Length)
            {
                // reading encrypted file

                if (key != null && key.PublicOnly)
                {
                    throw new InvalidOperationException("Private key is needed to decrypt a stream.");
                }
                InitializeFromHeader(password, iterations, key);
            }
            else
            {
                throw new InvalidOperationException("The header is corrupt.");
            }
        }

        private void LoadCurrentBlock(long blockIndex)
        {
            long blockOffset = (blockIndex * _blockSize);
            _currentBlockIndex = blockIndex;
            _currentBlockStartOffset = _dataOffset + blockOffset;
            _currentBlockSize = _blockSize;
            _currentBlockIsLast = false;

            // trim at the end

            long remainingLength;
            if (_length >= 0)
            {
                remainingLength = _length - blockOffset;
                if (remainingLength < _blockSize)
                {
                    _currentBlockSize = Math.Max(0, (int)remainingLength);
                    _currentBlockIsLast = true;
                }
            }

            if (_currentBlockSize == 0)
            {
                return;
            }

            if (this.CanSeek)
            {
                _baseStream.Seek(_currentBlockStartOffset, SeekOrigin.Begin);
            }

            // decrypt the block

            int padding = GetPadding(_currentBlockSize);
            int actualBlockSize = _currentBlockSize + padding;
            int remainingCount = actualBlockSize;
            int readOffset = 0;
            while (remainingCount > 0)
            {
                int count = _baseStream.Read(_encryptedBlock, readOffset, remainingCount);
                if (count == 0)
                {
                    break;
                }
                readOffset += count;
                remainingCount -= count;
            }

            // fix the stream size if fewer bytes have been read

            if (remainingCount > 0)
            {
                actualBlockSize -= remainingCount + GetPadding(remainingCount);
                _currentBlockSize = Math.Min(_currentBlockSize, actualBlockSize);
                if (_length >= 0)
                {
                    _length = blockOffset + _currentBlockSize;
                }
                if (_currentBlockSize == 0)
                {
                    _currentBlockIsLast = true;
                    return;
                }
            }

            // decrypt the the loaded block

            PrepareTweakForBlock(_currentBlockIndex, _tweak);
            _xts.DecryptSector(_tweak, _encryptedBlock, 0, actualBlockSize, _currentBlock, 0);
        }

        private void SaveCurrentBlock(bool alwaysWriteLength)
        {
            if (!_currentBlockChanged)
            {
                return;
            }

            _currentBlockChanged = false;

            // write the block

            if (_currentBlockSize > 0)
            {
                int padding = GetPadding(_currentBlockSize);
                if (padding > 0)
                {
                    Array.Clear(_currentBlock, _currentBlockSize, padding);
                }
                int actualBlockSize = _currentBlockSize + padding;

                PrepareTweakForBlock(_currentBlockIndex, _tweak);
                _xts.EncryptSector(_tweak, _currentBlock, 0, actualBlockSize, _encryptedBlock, 0);

                _baseStream.Seek(_currentBlockStartOffset, SeekOrigin.Begin);
                _baseStream.Write(_encryptedBlock, 0, actualBlockSize);
            }

            // write the header

            if (_currentBlockIsLast)
            {
                UpdateHeader(alwaysWriteLength);
            }
        }

        private void PrepareTweakForBlock(long blockIndex, byte[] tweak)
        {
            // Cryptographic storages ("dm-crypt") takes sector numbers as little endian
            // while we start the encryption with the end of the tweak (bit 120),
            // we can simply fill the first bytes of the tweak with lower bits of the
            // index. Big-endian can be achieved by filling the tweak from the back.

            for (int i = 0; i < tweak.Length; i++)
            {
                tweak[i] = (byte)blockIndex;
                blockIndex >>= 8;
            }
        }

        private void SetPosition(long position)
        {
            if (position < 0)
            {
                throw new InvalidOperationException("Position cannot be negative.");
            }

            _position = position;
            _currentBlockPosition = (int)(_position % _blockSize);
            long blockIndex = _position / _blockSize;
            if (blockIndex == _currentBlockIndex)
            {
                return;
            }

            SaveCurrentBlock(false);
            LoadCurrentBlock(blockIndex);
        }

        private void AssertStreamWriteable()
        {
            if (!this.CanWrite)
            {
                throw new NotSupportedException("Cannot write to the stream. The underlying stream is not writable.");
            }
            if (!this.CanSeek)
            {
                throw new NotSupportedException("Cannot write to the stream. The underlying stream is not seekable.");
            }
        }

        private void AssertStreamSeekable()
        {
            if (!this.CanSeek)
            {
                throw new NotSupportedException("Cannot set position or seek. The underlying stream is not seekable.");
            }
        }

        internal static void AssertBlockSizeValid(int blockSize, string paramName)
        {
            if (blockSize <= 0 || (blockSize % 16) != 0 || blockSize > (1024 * 1024))
            {
                string message = string.Format("The block size must be a multiple of {0}.", 16);
                if (paramName != null)
                {
                    throw new ArgumentException(message, paramName);
                }
                else
                {
                    throw new InvalidOperationException(message);
                }
            }
        }

        private void AssertNotDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(typeof(XtsStream).Name);
            }
        }

        private int GetPadding(int blockSize)
        {
            if (blockSize < 0)
            {
                throw new InvalidOperationException("Invalid block size.");
            }
            int rem = blockSize % 16;
            if (rem == 0)
            {
                return 0;
            }
            return 16 - rem;
        }
	}
}
