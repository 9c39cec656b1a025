using Rebex.Legacy;
using Rebex.Security.Cryptography;
using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using System.Threading.Tasks;
using System.Xml.XPath;

namespace Rebex.Security
{
	#region FileEncryption

	/// <summary>
	/// Provides encryption and decryption of files and streams.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <b>FileEncryption</b> class can be used to protect data from third party view. Encrypted data can be decrypted only using the same class and the same password.
	/// </para>
	/// <para>
	/// To encrypt or decrypt data, password must be set up using one of the overloaded methods SetPassword - default KeyDerivationAlgorithm is KeyDerivationAlgorithm.Rfc2898.
	/// </para>
	/// <para>
	/// There can be set up default encryption algorithm using property EncryptionAlgorithm, and key size of this algorithm using property EncryptionKeySize. 
	/// </para>
	/// </remarks>
	[ComVisible(false)]
	public class FileEncryption
	{
		private FileEncryptionAlgorithm _encryptionAlgorithm;
		private int? _encryptionKeySize;
		private int? _xtsBlockSize;
		private CipherInitializer _initializer;
		private bool _overwriteFile;

		/// <summary>
		/// Initializes a new instance of the <see cref="FileEncryption"/> class.
		/// </summary>
		public FileEncryption()
		{
			Common.CheckPlatform();
			this._overwriteFile = false;
			this._initializer = null;
		}

		#region Methods

		/// <summary>
		/// Starts an asynchronous method.
		/// </summary>
		/// <param name="isTask">
		///  A flag indicating whether the method is synchronous <c>false</c> 
		/// or asynchronous <c>true</c>.
		/// </param>
		/// <param name="fileEncryption">
		/// The instance of the class.
		/// </param>
		/// <param name="methodId">
		/// The ID of the asynchronous method.
		/// </param>
		/// <param name="callback">
		///  An optional asynchronous callback, to be called when the method is complete.
		/// </param>
		/// <param name="state">
		///  A user-provided object that distinguishes the method invocation 
		/// from other method invocations.
		/// </param>
		/// <param name="args">
		///  The beginning parameters of the method.
		/// </param>
		/// <returns>
		///   The asynchronous result.
		/// </returns>
		static IAsyncResult StartAsync(bool isTask, FileEncryption fileEncryption, MethodId methodId, AsyncCallback callback, object state, params object[] args)
		{
			if (fileEncryption != null)
			{
				return fileEncryption.StartAsync(isTask, methodId, callback, state, args);
			}
			else
			{
				SimpleAsyncResult ar = new SimpleAsyncResult(isTask, RunSync, (object)null, methodId, null, callback, state, args);
				ar.Start();
				return ar;
			}

		}

		/// <summary>
		/// Starts an asynchronous method.
		/// </summary>
		/// <param name="isTask">
		///  A flag indicating whether the method is synchronous <c>false</c> 
		/// or asynchronous <c>true</c>.
		/// </param>
		/// <param name="methodId">
		/// The ID of the asynchronous method.
		/// </param>
		/// <param name="callback">
		///  An optional asynchronous callback, to be called when the method is complete.
		/// </param>
		/// <param name="state">
		///  A user-provided object that distinguishes the method invocation 
		/// from other method invocations.
		/// </param>
		/// <param name="args">
		///  The beginning parameters of the method.
		/// </param>
		/// <returns>
		///   The asynchronous result.
		/// </returns>
		IAsyncResult StartAsync(bool isTask, MethodId methodId, AsyncCallback callback, object state, params object[] args)
		{
			SimpleAsyncResult ar = new SimpleAsyncResult(isTask, RunSync, this, methodId, null, callback, state, args);
			ar.Start();
			return ar;
		}

		/// <summary>
		///  Finishes the asynchronous method.
		/// </summary>
		/// <param name="asyncResult">
		///  The <see cref="IAsyncResult"/> instance returned from the task start method.
		/// </param>
		/// <param name="fileEncryption">
		/// The instance of the class.
		/// </param>
		/// <param name="name">
		/// The name of the asynchronous method.
		/// </param>
		/// <param name="error">
		///  The exception that was thrown during the method's execution.
		/// </param>
		/// <param name="methods">
		/// The ID of the method which begins the asynchronous operation; doesn't have to be specified - the ID is retrieved from the <paramref name="asyncResult"/> handle.
		/// </param>
		/// <returns>
		///  Returns the result object of the asynchronous operation, or <c>null</c>.
		/// </returns>
		static object FinishAsync(IAsyncResult asyncResult, FileEncryption fileEncryption, string name, out Exception error, params Enum[] methods)
		{
			SimpleAsyncResult ar = SimpleAsyncResult.Finish(asyncResult, fileEncryption, name, methods);

			error = ar.Error;
			return ar.Result;
		}

		/// <summary>
		///  Finishes the asynchronous method.
		/// </summary>
		/// <param name="asyncResult">
		///  The <see cref="IAsyncResult"/> instance returned from the task start method.
		/// </param>
		/// <param name="fileEncryption">
		/// The instance of the class.
		/// </param>
		/// <param name="name">
		/// The name of the asynchronous method.
		/// </param>
		/// <param name="methods">
		/// The ID of the method which begins the asynchronous operation; doesn't have to be specified - the ID is retrieved from the <paramref name="asyncResult"/> handle.
		/// </param>
		/// <returns>
		///  Returns the result object of the asynchronous operation, or <c>null</c>.
		/// </returns>
		static object EndAsync(IAsyncResult asyncResult, FileEncryption fileEncryption, string name, params Enum[] methods)
		{
			Exception error;
			object result = FinishAsync(asyncResult, fileEncryption, name, out error, methods);

			if (error != null)
			{
				// Every failure, including I/O errors, reaches End callers as a
				// CryptographicException with the original as InnerException.
				throw new System.Security.Cryptography.CryptographicException(error.Message, error);
			}

			return result;
		}

		static bool AutoObserveTaskExceptions(object obj, MethodId methodId)
		{
			return false;
		}

		/// <summary>
		/// Decrypts encrypted file.
		/// </summary>
		/// <param name="sourceFile">Source file.</param>
		/// <param name="targetFile">Target file.</param>
		[AsyncMethod]
		public void Decrypt(string sourceFile, string targetFile)
		{
			AssertFiles(sourceFile, targetFile);

			DecryptSync(sourceFile, targetFile);
		}

		private void DecryptSync(string sourceFile, string targetFile)
		{
			// The target is opened last, after GetCryptographyStream has read the salt and checked
			// the marker. A wrong password therefore throws before the target file is created or
			// truncated.
			using (Stream sourceStream = IO.FileUtil.OpenRead(sourceFile))
			using (Stream cryptoStream = GetCryptographyStream(sourceStream, CryptingMode.Decrypt))
			using (Stream targetStream = OpenOrCreateTargetFile(targetFile))
			{
				ProcessCrypting(cryptoStream, targetStream);
			}
		}

		/// <summary>
		/// Decrypts encrypted file.
		/// </summary>
		/// <param name="sourceStream">Stream where encrypted file is placed.</param>
		/// <param name="targetStream">Stream for decrypted file.</param>
		[AsyncMethod]
		public void Decrypt(Stream sourceStream, Stream targetStream)
		{
			AssertStreams(sourceStream, targetStream);

			DecryptSync(sourceStream, targetStream);
		}

		private void DecryptSync(Stream sourceStream, Stream targetStream)
		{
			using (Stream cryptoStream = GetCryptographyStream(sourceStream, CryptingMode.Decrypt))
			{
				ProcessCrypting(cryptoStream, targetStream);
			}
		}

		/// <summary>
		/// Encrypts file.
		/// </summary>
		/// <param name="sourceFile">Source file.</param>
		/// <param name="targetFile">Target file.</param>
		[AsyncMethod]
		public void Encrypt(string sourceFile, string targetFile)
		{
			AssertFiles(sourceFile, targetFile);

			EncryptSync(sourceFile, targetFile);
		}

		private void EncryptSync(string sourceFile, string targetFile)
		{
			// Opened through OpenFile with FileShare.Read, so other readers may keep the source
			// open.
			using (Stream sourceStream = OpenFile(sourceFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			using (Stream targetStream = OpenOrCreateTargetFile(targetFile))
			{
				EncryptSync(sourceStream, targetStream);
			}
		}

		/// <summary>
		/// Encrypts file.
		/// </summary>
		/// <param name="sourceStream">Stream containing source file.</param>		
		/// <param name="targetStream">Stream where to place encrypted file.</param>
		[AsyncMethod]
		public void Encrypt(Stream sourceStream, Stream targetStream)
		{
			AssertStreams(sourceStream, targetStream);

			EncryptSync(sourceStream, targetStream);
		}

		private void EncryptSync(Stream sourceStream, Stream targetStream)
		{
			// Disposing the write-mode CryptoStream at the end of the using emits the final
			// PKCS7-padded block. The caller's stream stays open because of the unclosable
			// wrapper.
			using (Stream cryptoStream = GetCryptographyStream(targetStream, CryptingMode.Encrypt))
			{
				ProcessCrypting(sourceStream, cryptoStream);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets owerwrite existing file property.
		/// </summary>
		/// <value>Value indicating whether overwrite existing file.</value>
		public bool OverwriteExistingFile
		{
			get
			{
				return this._overwriteFile;
			}
			set
			{
				this._overwriteFile = value;
			}
		}

		/// <summary>
		/// Gets or sets encryption algorithm.
		/// </summary>
		/// <value>The encryption algorithm.</value>
		public FileEncryptionAlgorithm EncryptionAlgorithm
		{
			get
			{
				return this._encryptionAlgorithm;
			}
			set
			{
				this._encryptionAlgorithm = value;
			}
		}

		/// <summary>
		/// Gets or sets encryption key size.
		/// </summary>
		/// <value>The encryption key size.</value>
		public int? EncryptionKeySize
		{
			get
			{
				return this._encryptionKeySize;
			}
			set
			{
				// Null means the algorithm's default size. Zero and negative sizes are rejected.
				// The value is in bits.
				if (value != null && value <= 0)
				{
					throw Messages.CreateArgumentOutOfRangeException("value", value, "Invalid key size.");
				}
				this._encryptionKeySize = value;
			}
		}
		/// <summary>
		/// Gets or sets size of one block of encrypted file that will be encrypted independently. BlockSize must be at least 128b and must be a power of 2.
		/// </summary>
		public int? XtsBlockSize
		{
			get { return _xtsBlockSize; }
			set
			{
				// Null falls back to the XtsSettings default of 65536.
				if (value != null)
					XtsStream.AssertBlockSizeValid((int)value, "value");

				_xtsBlockSize = value;
			}
		}

		#endregion

		#region Methods

#pragma warning disable 1591
		public void SetPassword(byte[] password)
		{
			SetPassword(password, KeyDerivationAlgorithm.Rfc2898);
		}

		public void SetPassword(string password)
		{
			SetPassword(password, KeyDerivationAlgorithm.Rfc2898);
		}

		public void SetPassword(byte[] password, KeyDerivationAlgorithm algorithm)
		{
			// Replaces the initializer, so the new password applies from the next operation.
			this._initializer = new CipherInitializer(password, algorithm);
		}

		public void SetPassword(string password, KeyDerivationAlgorithm algorithm)
		{
			this._initializer = new CipherInitializer(password, algorithm);
		}
#pragma warning restore 1591

		/// <summary>
		/// Non-XTS layout is a 40-byte salt in clear, then CBC ciphertext whose plaintext starts
		/// with an 8-byte marker and 8 zero bytes, then the data. On decrypt, the salt and marker
		/// are consumed here, so a wrong password fails before any data is copied.
		/// </summary>
		Stream GetCryptographyStream(Stream baseStream, CryptingMode mode)
		{
			// The wrapper keeps disposal of the returned crypto stream from closing the caller's
			// stream, while still flushing it.
			baseStream = new UnclosableStream(baseStream);

			if (this._initializer == null)
			{
				throw new InvalidOperationException("Password must be set prior to cryptographic operation.");
			}
			// Clears the previous salt and derivator, so each encryption gets a new random salt
			// and key derivation restarts from the first byte.
			_initializer.Reset();

			if(_encryptionAlgorithm == FileEncryptionAlgorithm.Xts)
			{
				var settings = new XtsSettings();
				settings.KeySize = _encryptionKeySize ?? settings.KeySize;
				settings.BlockSize = _xtsBlockSize ?? settings.BlockSize;

				// This method writes neither the salt nor the marker for XTS; that layout is left
				// to XtsStream. A non-null EncryptionKeySize must be 128, 192 or 256 here, or
				// XtsSettings throws ArgumentOutOfRangeException.
				return new XtsStream(baseStream, _initializer.Password, settings);
			}

			// After Reset the getter creates a fresh 40-byte random salt. On decrypt this salt is
			// only a placeholder until InitializeSalt replaces it with the one read from the
			// stream.
			if ((this._initializer.Salt.Length) != 40)
			{
				throw new InvalidOperationException("Salt length is not valid.");
			}
			// This must run before GetCryptoTransform. The derivator is created on the first
			// GetBytes call from whatever Salt holds at that moment, so taking the stored salt
			// later would derive a key that cannot match.
			InitializeSalt(baseStream, mode);

			System.Security.Cryptography.ICryptoTransform transform = GetCryptoTransform(mode);
			Stream resultStream = GetCryptoStream(baseStream, transform, mode);

			// The marker goes through the crypto stream, so it is encrypted with the data, and a
			// decrypted mismatch is reported as invalid password or corrupt stream.
			this.ProcessHeader(resultStream, mode);

			return resultStream;
		}

		private static void AssertStreams(Stream sourceStream, Stream targetStream)
		{
			if (sourceStream == null)
			{
				throw new ArgumentNullException("sourceStream");
			}

			if (targetStream == null)
			{
				throw new ArgumentNullException("targetStream");
			}

			if (!sourceStream.CanRead)
			{
				throw new InvalidOperationException("Cannot read from source stream.");
			}

			if (!targetStream.CanWrite)
			{
				throw new InvalidOperationException("Cannot write to target stream.");
			}
		}

		private void AssertFiles(string sourceFile, string targetFile)
		{
			if (!Rebex.IO.FileUtil.Exists(sourceFile))
			{
				throw new System.IO.FileNotFoundException("Source file not found.");
			}

			// Checked up front so the error comes before any work. OpenOrCreateTargetFile repeats
			// the rule with CreateNew when overwriting is off.
			if ((Rebex.IO.FileUtil.Exists(targetFile)) && !this.OverwriteExistingFile)
			{
				throw new InvalidOperationException(String.Format("Target file '{0}' already exists.", targetFile));
			}
		}

		private void ProcessCrypting(Stream sourceStream, Stream cryptor)
		{
			// Copies in 4096-byte chunks. ReadFromStream returns fewer bytes only at end of input,
			// and 0 ends the loop.
			byte[] tmp = new byte[4096];

			int readCount = StreamHelper.ReadFromStream(sourceStream, tmp, 0, 4096);
			while (readCount != 0)
			{
				cryptor.Write(tmp, 0, readCount);

				readCount = StreamHelper.ReadFromStream(sourceStream, tmp, 0, 4096);
			}
		}

		private void InitializeSalt(Stream baseStream, CryptingMode mode)
		{
			if (mode == CryptingMode.Encrypt)
			{
				baseStream.Write(this._initializer.Salt, 0, this._initializer.Salt.Length);
			}
			else if (mode == CryptingMode.Decrypt)
			{
				// The salt may arrive over several Read calls. Fewer than 40 bytes before the end
				// of the stream, including an empty stream, is reported as a bad header.
				byte[] tmp = new byte[40];
				if (StreamHelper.ReadFromStream(baseStream, tmp, 0, 40) != 40)
				{
					throw new System.Security.Cryptography.CryptographicException("Header of provided stream is not in correct format. It is possible it was not encrypted by this utility.");
				}
				// Set before any GetBytes call, so the derivator uses the stored salt.
				this._initializer.Salt = tmp;
			}
			else
			{
				throw new NotSupportedException(String.Format("Encryption mode '{0}' is not supported.", mode));
			}
		}

		private void ProcessHeader(Stream stream, CryptingMode mode)
		{
			// A new helper per call keeps its 8-byte buffer from being shared.
			BinaryHelper helper = new BinaryHelper();

			if (mode == CryptingMode.Encrypt)
			{
				// Fixed marker plus 8 zero bytes, 16 bytes in all, little-endian. Changing either
				// makes files written earlier fail to decrypt.
				helper.WriteInt64(stream, 706948407395772785L);
				helper.WriteInt64(stream, 0);
			}
			else
			{
				if (helper.ReadInt64(stream) != 706948407395772785L)
				{
					throw new System.Security.Cryptography.CryptographicException("Invalid password or corrupt stream.");
				}
				// The second 8 bytes are ignored but must still be consumed so the data starts at
				// the right offset.
				helper.ReadInt64(stream);
			}
		}

		private static Stream GetCryptoStream(Stream baseStream, System.Security.Cryptography.ICryptoTransform cryptoTransform, CryptingMode mode)
		{
			switch (mode)
			{
				case CryptingMode.Encrypt:
					return new System.Security.Cryptography.CryptoStream(baseStream, cryptoTransform, System.Security.Cryptography.CryptoStreamMode.Write);
				case CryptingMode.Decrypt:
					return new System.Security.Cryptography.CryptoStream(baseStream, cryptoTransform, System.Security.Cryptography.CryptoStreamMode.Read);
				default:
					throw new NotSupportedException(String.Format("Encryption mode '{0}' is not supported.", mode));
			}
		}

		private System.Security.Cryptography.ICryptoTransform GetCryptoTransform(CryptingMode mode)
		{
			using (SymmetricKeyAlgorithm symmAlg = GetSymmetricAlgorithm(this._encryptionAlgorithm))
			{
				symmAlg.Mode = System.Security.Cryptography.CipherMode.CBC;
				symmAlg.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

				// Key size is in bits. Null uses the algorithm's default.
				int keyBitSize = this._encryptionKeySize ?? symmAlg.KeySize;

				// Key bytes and then IV bytes come from one derivation sequence in this order.
				// Swapping the calls or changing a size changes both and breaks existing files.
				// Example: a 256-bit AES key takes the first 32 bytes and its 128-bit block takes
				// the next 16.
				byte[] key = this._initializer.GetBytes(keyBitSize / 8);
				byte[] iv = this._initializer.GetBytes(symmAlg.BlockSize / 8);

				symmAlg.SetKey(key);
				symmAlg.SetIV(iv);

				System.Security.Cryptography.ICryptoTransform transform;
				switch (mode)
				{
					case CryptingMode.Encrypt:
						transform = symmAlg.CreateEncryptor();
						break;
					case CryptingMode.Decrypt:
						transform = symmAlg.CreateDecryptor();
						break;
					default:
						throw new NotSupportedException(String.Format("Encryption mode '{0}' is not supported.", mode));
				}

				return transform;
			}
		}

		private static SymmetricKeyAlgorithm GetSymmetricAlgorithm(FileEncryptionAlgorithm algorithm)
		{
			SymmetricKeyAlgorithmId id;
			switch (algorithm)
			{
				case FileEncryptionAlgorithm.AesCbc:
					id = SymmetricKeyAlgorithmId.AES;
					break;
				case FileEncryptionAlgorithm.TripleDesCbc:
					id = SymmetricKeyAlgorithmId.TripleDES;
					break;
				case FileEncryptionAlgorithm.TwofishCbc:
					id = SymmetricKeyAlgorithmId.Twofish;
					break;
				default:
					throw new NotSupportedException(String.Format("Symmetric algorithm '{0}' is not supported.", algorithm));
			}

			return new SymmetricKeyAlgorithm(id);
		}

		private Stream OpenOrCreateTargetFile(string targetFile)
		{
			// Create truncates an existing file. CreateNew throws if the file appeared after
			// AssertFiles ran.
			return OpenFile(targetFile, this.OverwriteExistingFile ? System.IO.FileMode.Create : System.IO.FileMode.CreateNew, System.IO.FileAccess.Write);
		}

		private Stream OpenFile(string file, System.IO.FileMode mode, System.IO.FileAccess access)
		{
			return IO.FileUtil.OpenFile(file, mode, access, System.IO.FileShare.Read, delegate(string message, Exception innerException)
			{
				// A missing directory maps to DirectoryNotFoundException only when the path itself
				// is not an existing directory. Every other failure becomes an IOException
				// wrapping the original.
				if (!System.IO.Directory.Exists(file))
				{
					if (innerException is System.IO.DirectoryNotFoundException)
						return new System.IO.DirectoryNotFoundException(message);
				}
				return new System.IO.IOException(message, innerException);
			});
		}

		static object RunSync(object obj, Enum id, object[] args)
		{
			FileEncryption fileEncryption = (FileEncryption)obj;

			// Arguments arrive as source, then target, in the order the Begin and Async methods
			// pass them. The ids ending in 2 select the stream overloads.
			switch ((MethodId)id)
			{
				case MethodId.Decrypt:
					fileEncryption.DecryptSync((string)args[0], (string)args[1]);
					break;
				case MethodId.Decrypt2:
					fileEncryption.DecryptSync((Stream)args[0], (Stream)args[1]);
					break;
				case MethodId.Encrypt:
					fileEncryption.EncryptSync((string)args[0], (string)args[1]);
					break;
				case MethodId.Encrypt2:
					fileEncryption.EncryptSync((Stream)args[0], (Stream)args[1]);
					break;
				default:
					throw new InvalidOperationException("Invalid asynchronous method.");
			}

			// None of the operations produce a value, so the result is always null.
			return null;
		}

		private static Task<TResult> StartTask<TResult, TInnerResult>(FileEncryption obj, MethodId id, Transform<TResult, TInnerResult> transform, object state, params object[] args)
		{
			TaskCompletionSource<TResult> tcs = new TaskCompletionSource<TResult>(state);

			bool observeException = AutoObserveTaskExceptions(obj, id);

			AsyncCallback callback = delegate(IAsyncResult ar)
			{
				try
				{
					Exception error;
					TInnerResult result = (TInnerResult)FinishAsync(ar, obj, null, out error, id);

					if (error == null)
					{
						TResult tresult;

						if (transform != null)
						{
							tresult = transform(result);
						}
						else
						{
							// With no transform, TResult and TInnerResult are the same type; the
							// cast through object lets the generic conversion compile.
							tresult = (TResult)(object)result;
						}

						// TrySet calls ignore a repeated completion instead of throwing.
						tcs.TrySetResult(tresult);
					}
					else if (error is OperationCanceledException)
					{
						// Cancellation gives a canceled task rather than a faulted one, whether it
						// is reported as the error or thrown by FinishAsync.
						tcs.TrySetCanceled();
					}
					else
					{
						tcs.TrySetException(error);
					}
				}
				catch (OperationCanceledException)
				{
					tcs.TrySetCanceled();
				}
				catch (Exception ex)
				{
					tcs.TrySetException(ex);
				}

				if (observeException)
				{
					var exception = tcs.Task.Exception;
				}
			};

			// The task completes only through the callback above.
			StartAsync(true, obj, id, callback, state, args);
			return tcs.Task;
		}

		private static Task<TResult> StartTask<TResult>(FileEncryption obj, MethodId id, object state, params object[] args)
		{
			return StartTask<TResult, TResult>(obj, id, null, state, args);
		}

#pragma warning disable 1591
		// BeginDecrypt/EndDecrypt
		// compatibility overload of DecryptAsync with different method signature

		internal IAsyncResult BeginDecrypt(string sourceFile, string targetFile, AsyncCallback callback, object state)
		{
			this.AssertFiles(sourceFile, targetFile);

			return StartAsync(false, this, MethodId.Decrypt, callback, state, sourceFile, targetFile);
		}

		/// <summary>
		/// Argument checks run on the caller's thread, so bad paths throw immediately instead of
		/// faulting the task.
		/// </summary>
		public Task DecryptAsync(string sourceFile, string targetFile, object state = null)
		{
			this.AssertFiles(sourceFile, targetFile);

			return StartTask<object>(this, MethodId.Decrypt, state, sourceFile, targetFile);
		}

		internal IAsyncResult BeginDecrypt(Stream sourceStream, Stream targetStream, AsyncCallback callback, object state)
		{
			AssertStreams(sourceStream, targetStream);

			return StartAsync(false, this, MethodId.Decrypt2, callback, state, sourceStream, targetStream);
		}

		public Task DecryptAsync(Stream sourceStream, Stream targetStream, object state = null)
		{
			AssertStreams(sourceStream, targetStream);

			return StartTask<object>(this, MethodId.Decrypt2, state, sourceStream, targetStream);
		}

		internal void EndDecrypt(IAsyncResult asyncResult)
		{
			// Either id is accepted, so one EndDecrypt serves both the file and the stream
			// overloads of BeginDecrypt.
			EndAsync(asyncResult, this, "Decrypt", MethodId.Decrypt, MethodId.Decrypt2);
		}
#pragma warning restore 1591


#pragma warning disable 1591
		// BeginEncrypt/EndEncrypt
		// compatibility overload of EncryptAsync - with different method signature

		internal IAsyncResult BeginEncrypt(string sourceFile, string targetFile, AsyncCallback callback, object state)
		{
			this.AssertFiles(sourceFile, targetFile);

			return StartAsync(false, this, MethodId.Encrypt, callback, state, sourceFile, targetFile);
		}

		public Task EncryptAsync(string sourceFile, string targetFile, object state = null)
		{
			this.AssertFiles(sourceFile, targetFile);

			return StartTask<object>(this, MethodId.Encrypt, state, sourceFile, targetFile);
		}

		internal IAsyncResult BeginEncrypt(Stream sourceStream, Stream targetStream, AsyncCallback callback, object state)
		{
			AssertStreams(sourceStream, targetStream);

			return StartAsync(false, this, MethodId.Encrypt2, callback, state, sourceStream, targetStream);
		}

		public Task EncryptAsync(Stream sourceStream, Stream targetStream, object state = null)
		{
			AssertStreams(sourceStream, targetStream);

			return StartTask<object>(this, MethodId.Encrypt2, state, sourceStream, targetStream);
		}

		internal void EndEncrypt(IAsyncResult asyncResult)
		{
			// Either id is accepted, so one EndEncrypt serves both BeginEncrypt overloads.
			EndAsync(asyncResult, this, "Encrypt", MethodId.Encrypt, MethodId.Encrypt2);
		}
#pragma warning restore 1591


		enum CryptingMode
		{
			Encrypt,
			Decrypt
		}
		#endregion

		enum MethodId
		{
			Decrypt,
			Decrypt2,
			Encrypt,
			Encrypt2
		}

		/// <exclude/>
		delegate TOutput Transform<out TOutput, TInput>(TInput source);
	}
	#endregion


	#region CryptographyHelpers and others

	#region CipherInitializer

	/// <summary>
	/// Holds the password and derives key material. Salt and derivator belong to one operation and
	/// are cleared by Reset. The password array is kept by reference.
	/// </summary>
	class CipherInitializer
	{
		private byte[] _password;
		private KeyDerivationAlgorithm _derivationAlgorithm;
		private System.Security.Cryptography.DeriveBytes _derivator;
		private byte[] _salt;

		/// <summary>
		/// A string password is encoded as UTF-8, so it matches the byte[] overload given the same
		/// bytes.
		/// </summary>
		public CipherInitializer(string password, KeyDerivationAlgorithm derivationAlgorithm)
			: this(EncodingTools.UTF8.GetBytes(password), derivationAlgorithm)
		{
		}

		public CipherInitializer(byte[] password, KeyDerivationAlgorithm derivationAlgorithm)
		{
			this._password = password;
			this._derivationAlgorithm = derivationAlgorithm;
		}

		internal void Reset()
		{
			this._derivator = null;
			this._salt = null;
		}


		#region Public properties and methods

		public byte[] Salt
		{
			get
			{
				if (this._salt == null)
				{
					// Created on first read: 40 random bytes.
					this._salt = new byte[40];
					Security.Cryptography.CryptoHelper.CreateRandomNumberGenerator().GetBytes(this._salt);
				}
				return this._salt;
			}
			set
			{
				this._salt = value;
			}
		}

		public byte[] Password
		{
			get
			{
				return this._password;
			}
		}

		internal int Iterations
		{
			get
			{
				// Fixed count; changing it changes every derived key.
				return 1000;
			}
		}

		/// <summary>
		/// Gets the bytes of derived key (depending of derivationAlgorithm) and salt.
		/// </summary>
		public byte[] GetBytes(int size)
		{
			// Created from the salt current at the first call. Later calls continue the same byte
			// sequence instead of restarting. An unsupported algorithm is reported here, not when
			// the password is set.
			if (_derivator == null)
			{
				switch (_derivationAlgorithm)
				{
					case KeyDerivationAlgorithm.Rfc2898:
						this._derivator = new System.Security.Cryptography.Rfc2898DeriveBytes(this._password, this.Salt, this.Iterations);
						break;
					default:
						throw new ArgumentException("Algorithm for deriving key is not supported", "algorithm");
				}
			}
			return this._derivator.GetBytes(size);
		}

		#endregion


	}

	#endregion
	#region BinaryHelper
	/// <exclude/>
	class BinaryHelper
	{
		public BinaryHelper()
		{
			_buffer = new byte[8];
		}

		/// <summary>
		/// Little-endian. Example: 0x01020304 is written as 04 03 02 01.
		/// </summary>
		internal void WriteInt32(Stream stream, int value)
		{
			_buffer[0] = (byte) value;
			_buffer[1] = (byte) (value >> 8);
			_buffer[2] = (byte) (value >> 16);
			_buffer[3] = (byte) (value >> 24);

			stream.Write(this._buffer, 0, 4);
		}

		internal void WriteInt64(Stream stream, long value)
		{
			_buffer[0] = (byte) value;
			_buffer[1] = (byte) (value >> 8);
			_buffer[2] = (byte) (value >> 16);
			_buffer[3] = (byte) (value >> 24);
			_buffer[4] = (byte) (value >> 32);
			_buffer[5] = (byte) (value >> 40);
			_buffer[6] = (byte) (value >> 48);
			_buffer[7] = (byte) (value >> 56);

			stream.Write(this._buffer, 0, 8);
		}

		internal int ReadInt32(Stream stream)
		{
			// Fewer than 4 bytes before the end of the stream is reported as a corrupt header.
			if (StreamHelper.ReadFromStream(stream, this._buffer, 0, 4) != 4)
			{
				throw new InvalidOperationException("The header is corrupt.");
			}

			int value = 0;
			for (int i = 0; i < 4; i++)
			{
				value = (value << 8) + this._buffer[3 - i];
			}
			return value;
		}

		internal long ReadInt64(Stream stream)
		{
			if (StreamHelper.ReadFromStream(stream, this._buffer, 0, 8) != 8)
			{
				throw new InvalidOperationException("The header is corrupt.");
			}

			long value = 0;
			for (int i = 0; i < 8; i++)
			{
				// Rebuilds the value from the last byte backwards, the inverse of WriteInt64.
				value = (value << 8) + (long)this._buffer[7 - i];
			}
			return value;
		}
		private byte[] _buffer;
	}

	#endregion

	class StreamHelper
	{

		// The stream does not need to provide all data stored in the buffer, and even if it does provide all the data there can be more in the stream.
		// This method attempts to fill the whole buffer by successive reads, moving along the stream by the amount of data read in the previous iteration.
		// Should the read return zero, it means there are no more data available in the stream.
		internal static int ReadFromStream(Stream stream, byte[] buffer, int offset, int count)
		{
			// Returns count unless the stream ends first. Example: for count 4096, reads of 1000
			// and 3096 return 4096, while 1000 and then 0 return 1000.
			int tmpOffset = 0;
			int readCount = 0;
			do
			{
				readCount = stream.Read(buffer, offset + tmpOffset, count - tmpOffset);

				tmpOffset += readCount;
			}
			while ((readCount != 0) && (tmpOffset != count));

			return tmpOffset;
		}
	}
	#endregion

	class UnclosableStream : IO.WrapperStream
	{
		public UnclosableStream(Stream inner)
			:base(inner, true)
		{

		}

		#region lifetime
		protected override void OnClosing()
		{
			// Don't close inner stream just when this stream is closed, because this stream is created on stream already open by user.
			// Just cleanup this stream.

			// Do a Flush(), since we are giving the Inner stream to another entity
			// that might not know to call Flush before closing.
			var input = Inner;
			if (input != null)
				input.Flush();

			base.OnClosing();
		}
		#endregion
	}

	/// <summary>
	/// Contains settings for XTS file encryption.
	/// </summary>
	[ComVisible(false)]
	public class XtsSettings
	{
		int _blockSize;
		int _keySize;
		int _iterations;

		public XtsSettings()
		{
			// Defaults pass through the validating setters: 65536-byte blocks, 128-bit key, 1000
			// iterations.
			this.BlockSize = 65536;
			this.KeySize = 128;
			this.Iterations = 1000;
		}

		internal XtsSettings(int blockSize)
			: this()
		{
			// Defaults are set first, so KeySize and Iterations keep them.
			this.BlockSize = blockSize;
		}

		/// <summary>
		/// Specifies the unit size of an independently encrypted block.
		/// </summary>
		public int BlockSize
		{
			get { return _blockSize; }
			set 
			{
				XtsStream.AssertBlockSizeValid(value, "value");
				_blockSize = value;
			}
		}

		/// <summary>
		/// Specifies the key size (in bits) for the cipher. Valid values are 128, 192 or 256.
		/// </summary>
		public int KeySize
		{
			get { return _keySize; }
			set 
			{
				switch (value)
				{
					case 128:
					case 192:
					case 256:
						_keySize = value;
						break;
					default:
						throw new ArgumentOutOfRangeException("value", "The key size must be 128, 192, or 256.");
				}
			}
		}

		/// <summary>
		/// Specifies the number of iterations.
		/// </summary>
		public int Iterations
		{
			get { return _iterations; }
			set 
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException("value", "The number of iterations must be a positive number.");

				_iterations = value;
			}
		}
	}
}

namespace Rebex.Legacy
{
	#region 'Legacy'

	/// <exclude/>
	/// <summary>
	/// Provides extensions methods for classes from Rebex.Security namespace. 
	/// </summary>
	[ComVisible(false)]
	public static class FileEncryptionExtensions
	{
		/// <exclude/>
		public static System.IAsyncResult BeginDecrypt(this Rebex.Security.FileEncryption instance, string sourceFile, string targetFile, System.AsyncCallback callback, object state)
		{
			// Being extension methods in Rebex.Legacy, these Begin and End calls appear only to
			// code that imports that namespace.
			return instance.BeginDecrypt(sourceFile, targetFile, callback, state);
		}

		/// <exclude/>
		public static System.IAsyncResult BeginDecrypt(this Rebex.Security.FileEncryption instance, Stream sourceStream, Stream targetStream, System.AsyncCallback callback, object state)
		{
			return instance.BeginDecrypt(sourceStream, targetStream, callback, state);
		}

		/// <exclude/>
		public static void EndDecrypt(this Rebex.Security.FileEncryption instance, System.IAsyncResult asyncResult)
		{
			instance.EndDecrypt(asyncResult);
		}

		/// <exclude/>
		public static System.IAsyncResult BeginEncrypt(this Rebex.Security.FileEncryption instance, string sourceFile, string targetFile, System.AsyncCallback callback, object state)
		{
			return instance.BeginEncrypt(sourceFile, targetFile, callback, state);
		}

		/// <exclude/>
		public static System.IAsyncResult BeginEncrypt(this Rebex.Security.FileEncryption instance, Stream sourceStream, Stream targetStream, System.AsyncCallback callback, object state)
		{
			return instance.BeginEncrypt(sourceStream, targetStream, callback, state);
		}

		/// <exclude/>
		public static void EndEncrypt(this Rebex.Security.FileEncryption instance, System.IAsyncResult asyncResult)
		{
			instance.EndEncrypt(asyncResult);
		}
	}

	#endregion
}
