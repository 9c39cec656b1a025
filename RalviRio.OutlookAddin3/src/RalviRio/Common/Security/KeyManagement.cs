/*
 * Manages an on-disk key container in which each key is wrapped by another: an entry's mode
 * (unprotected, machine-scoped DPAPI, a master password, or another entry) decides how it is
 * opened, and each opened key unlocks the next stored key, whose encrypted checksum confirms the
 * decryption was correct. A recovery entry and a DPAPI-protected passphrase entry give more routes
 * to the same keys. Public methods either walk these routes or rebuild entries when a password,
 * passphrase or recovery key changes. Edits go to a clone of the loaded container, which is
 * written to disk and only then adopted, and KeyChanged is raised after the write. Instances come
 * from Open, and in-memory secrets must be set before the calls that read them.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;

using RalviRio.Common.Types;
using RalviRio.Common.Interfaces;

namespace RalviRio.Common.Security
{
	/// <summary>
	/// Holds one loaded container plus its resolved file name. Because the constructor is private,
	/// instances come only from Open or FromContainer, and Create just writes a file that Open must
	/// load afterwards.
	/// </summary>
	public sealed class KeyManagement
	{
		/// <summary>
		/// Known plaintext for checksums: the hex digit of index % 16 for indexes 0 to 31 (0 to f,
		/// twice), joined by the af.afv.ogz(1813) separator and UTF-8 encoded. A checksum is this
		/// value encrypted under a key, and VerifyChecksum accepts a key only if decrypting gives
		/// these exact bytes back.
		/// </summary>
		internal static readonly byte[] ChecksumContent = System.Text.Encoding.UTF8.GetBytes(string.Join(af.afv.ogz(1813), Enumerable.Range(0, 32).Select(index => Convert.ToString(index % 16, 16))));
		/// <summary>
		/// Hex digits of 15 - index for 16 indexes (f down to 0), joined the same way. Passed as
		/// extra entropy to every DPAPI call in Crypto, so Unprotect only succeeds with this exact
		/// value.
		/// </summary>
		internal static readonly byte[] ProtectionEntropy = System.Text.Encoding.UTF8.GetBytes(string.Join(af.afv.ogz(1813), Enumerable.Range(0, 16).Select(index => Convert.ToString(15 - index, 16))));

		[ExcludeFromCodeCoverage]
		public sealed class EncryptionKeyRecoveryException : Exception
		{
			public EncryptionKeyRecoveryException()
			{
			}

			public EncryptionKeyRecoveryException(string message)
				: base(message)
			{
			}
		}

		[ExcludeFromCodeCoverage]
		public sealed class KeyManagementException : Exception
		{
			public KeyManagementException()
			{
			}

			public KeyManagementException(string message)
				: base(message)
			{
			}
		}

		[ExcludeFromCodeCoverage]
		public sealed class KeyContainerWriteException : Exception
		{
			public KeyContainerWriteException()
			{
			}

			public KeyContainerWriteException(string message)
				: base(message)
			{
			}

			/// <summary>
			/// Builds the message by putting the file name between two text pieces. It is thrown
			/// each time ggr reports a failed write.
			/// </summary>
			public static KeyContainerWriteException ForFile(string keyContainerFileName)
			{
				return new KeyContainerWriteException(af.afv.ogz(96866) + keyContainerFileName + af.afv.ogz(13499));
			}
		}

		internal sealed class Crypto
		{
			/// <summary>
			/// Output layout is salt (16) + IV (16) + AES ciphertext of salt + buffer. For a
			/// 32-byte buffer the plaintext is 48 bytes, PKCS7 padding adds a full 16-byte block,
			/// and the result is 16 + 16 + 64 = 96 bytes.
			/// </summary>
			internal static byte[] Encrypt(byte[] encryptionKey, byte[] buffer)
			{
				if (encryptionKey == null)
				{
					throw new ArgumentNullException(af.afv.ogz(36549));
				}

				if (buffer == null)
				{
					throw new ArgumentNullException(af.afv.ogz(26072));
				}

				// A fresh salt and IV are drawn on each call, so encrypting the same buffer twice
				// gives different output. Decrypt reads both back from the front of the payload.
				var salt = KeyManagement.GenerateRandomBytes(KeyManagement.SaltLength);
				var iv = KeyManagement.GenerateRandomBytes(16);
				// The AES key is the DeriveKey result for the password bytes and this salt, never
				// the caller's bytes directly. Decrypt repeats the same call with the stored salt.
				encryptionKey = KeyManagement.DeriveKey(encryptionKey, salt);

				using (var target = new MemoryStream())
				{
					target.Write(salt, 0, KeyManagement.SaltLength);
					target.Write(iv, 0, 16);
					using (var cryptoStream = CreateCryptoStream(target, CryptoStreamMode.Write, encryptionKey, iv))
					{
						// The salt is encrypted a second time as the first plaintext bytes.
						// Decrypt compares them with the clear copy to detect a wrong key.
						cryptoStream.Write(salt, 0, KeyManagement.SaltLength);
						cryptoStream.Write(buffer, 0, buffer.Length);
						// FlushFinalBlock must run before ToArray so the padded last block is part
						// of the returned bytes.
						cryptoStream.FlushFinalBlock();
						return target.ToArray();
					}
				}
			}

			/// <summary>
			/// Reverses Encrypt by splitting the payload into salt, IV and ciphertext, deriving the
			/// same AES key, decrypting, checking the embedded salt and returning what follows it.
			/// A wrong key normally shows up as a CryptographicException, either from padding or
			/// from the salt check.
			/// </summary>
			internal static byte[] Decrypt(byte[] encryptionKey, byte[] buffer)
			{
				if (encryptionKey == null)
				{
					throw new ArgumentNullException(af.afv.ogz(36549));
				}

				if (buffer == null)
				{
					throw new ArgumentNullException(af.afv.ogz(26072));
				}

				// Ciphertext length is the payload minus 32 header bytes, so a 96-byte payload
				// gives 64. A payload shorter than 32 bytes gives a negative length, and the array
				// allocation below then throws before any decryption.
				var decryptedBufferLength = buffer.Length - KeyManagement.SaltLength - 16;
				var salt = new byte[KeyManagement.SaltLength];
				Array.Copy(buffer, salt, KeyManagement.SaltLength);
				var iv = new byte[16];
				Array.Copy(buffer, KeyManagement.SaltLength, iv, 0, 16);
				encryptionKey = KeyManagement.DeriveKey(encryptionKey, salt);

				var decryptedBuffer = new byte[decryptedBufferLength];
				using (var source = new MemoryStream(buffer, KeyManagement.SaltLength + 16, decryptedBufferLength))
				using (var cryptoStream = CreateCryptoStream(source, CryptoStreamMode.Read, encryptionKey, iv))
				{
					// Padding removal makes the plaintext shorter than the ciphertext, so the
					// count returned by bk.kj.fkp trims the buffer (64 read bytes become 48 in the
					// example).
					var numberOfBytesRead = bk.kj.fkp(cryptoStream, decryptedBuffer, 0, decryptedBufferLength);
					Array.Resize(ref decryptedBuffer, numberOfBytesRead);
				}

				// If bk.jo.fcd rejects the decrypted bytes against the clear salt, the key is
				// treated as wrong and a CryptographicException is raised, which TryDecrypt turns
				// into false.
				if (!bk.jo.fcd(decryptedBuffer, salt, null))
				{
					throw new CryptographicException(af.afv.ogz(96903));
				}

				// Drops the leading salt copy. For the example, 48 - 16 = 32 bytes of the original
				// buffer are returned.
				var clearbuffer = new byte[decryptedBuffer.Length - salt.Length];
				Array.Copy(decryptedBuffer, salt.Length, clearbuffer, 0, clearbuffer.Length);
				return clearbuffer;
			}

			/// <summary>
			/// DPAPI protection with LocalMachine scope: any process on the same machine can
			/// reverse it with the same entropy, and the result cannot be unprotected on another
			/// machine.
			/// </summary>
			internal static byte[] Protect(byte[] buffer)
			{
				if (buffer == null)
				{
					throw new ArgumentNullException(af.afv.ogz(26072));
				}

				return System.Security.Cryptography.ProtectedData.Protect(buffer, KeyManagement.ProtectionEntropy, System.Security.Cryptography.DataProtectionScope.LocalMachine);
			}

			internal static byte[] Unprotect(byte[] buffer)
			{
				if (buffer == null)
				{
					throw new ArgumentNullException(af.afv.ogz(26072));
				}

				return System.Security.Cryptography.ProtectedData.Unprotect(buffer, KeyManagement.ProtectionEntropy, System.Security.Cryptography.DataProtectionScope.LocalMachine);
			}

			/// <summary>
			/// Maps only CryptographicException to false with a null output. Null arguments and
			/// other failures still throw.
			/// </summary>
			public static bool TryDecrypt(byte[] encryptionKey, byte[] buffer, out byte[] decryptedBuffer)
			{
				if (encryptionKey == null)
				{
					throw new ArgumentNullException(af.afv.ogz(36549));
				}

				if (buffer == null)
				{
					throw new ArgumentNullException(af.afv.ogz(26072));
				}

				try
				{
					decryptedBuffer = Decrypt(encryptionKey, buffer);
					return true;
				}
				catch (CryptographicException)
				{
					decryptedBuffer = null;
					return false;
				}
			}

			/// <summary>
			/// Same contract as TryDecrypt, applied to DPAPI Unprotect.
			/// </summary>
			public static bool TryUnprotect(byte[] buffer, out byte[] decryptedBuffer)
			{
				if (buffer == null)
				{
					throw new ArgumentNullException(af.afv.ogz(26072));
				}

				try
				{
					decryptedBuffer = Unprotect(buffer);
					return true;
				}
				catch (CryptographicException)
				{
					decryptedBuffer = null;
					return false;
				}
			}

			/// <summary>
			/// Builds the AES stream shared by Encrypt and Decrypt. The IV must be exactly 16
			/// bytes, and the key length must be one AES accepts, which the DeriveKey output
			/// provides.
			/// </summary>
			private static CryptoStream CreateCryptoStream(Stream stream, CryptoStreamMode mode, byte[] encryptionKey, byte[] iv)
			{
				if (stream == null)
				{
					throw new ArgumentNullException(af.afv.ogz(8823));
				}

				if (encryptionKey == null)
				{
					throw new ArgumentNullException(af.afv.ogz(36549));
				}

				if (iv == null)
				{
					throw new ArgumentNullException(af.afv.ogz(39984));
				}

				if (iv.Length != 16)
				{
					throw new ArgumentOutOfRangeException(af.afv.ogz(39984));
				}

				// Aes.Create uses the platform defaults, CBC mode with PKCS7 padding, which the
				// length arithmetic in Encrypt and Decrypt relies on.
				var aes = System.Security.Cryptography.Aes.Create();
				aes.Key = encryptionKey;
				aes.IV = iv;
				return new CryptoStream(stream, mode == CryptoStreamMode.Write ? aes.CreateEncryptor() : aes.CreateDecryptor(), mode);
			}
		}

		/// <summary>
		/// Generated passphrases have 5 groups of 3 random bytes. Each byte becomes 2 characters,
		/// so each group has 6 characters.
		/// </summary>
		private static readonly int BytesPerGroup = 3;
		private static readonly int GroupCount = 5;
		private static readonly int CharactersPerGroup = BytesPerGroup * 2;
		/// <summary>
		/// 6 × 5 characters plus 4 hyphens between groups = 34.
		/// </summary>
		public static int PassphraseLength { get { return (CharactersPerGroup * GroupCount) + (GroupCount - 1); } }

		/// <summary>
		/// The loaded container, replaced only after a successful write in UpdateContainer,
		/// RenewMasterKey or RepairRecoveryKey.
		/// </summary>
		private KeyContainer keyContainer;
		private string keyContainerFileName;
		/// <summary>
		/// In-memory passphrase, set by InitializePassphrase or ChangePassphrase. Empty means
		/// unset: GetPassphrase returns an empty string, and ResetPassphrase rejects it.
		/// </summary>
		private byte[] passphraseBytes = new byte[0];
		/// <summary>
		/// Key for Password-mode entries. Must be set through SetMasterPassword before any
		/// Password-mode entry is decrypted. RemoveMasterPassword sets it to null.
		/// </summary>
		private byte[] masterPasswordBytes = new byte[0];
		/// <summary>
		/// Evaluated once during type initialisation. If GetDefaultKeyMode throws for an unknown
		/// product type, the first use of KeyManagement fails with a TypeInitializationException.
		/// </summary>
		private static KeyMode defaultKeyMode = GetDefaultKeyMode();
		/// <summary>
		/// Set by SetRecoveryKey. TryDecryptKey uses it as a fallback only when it is non-null and
		/// non-empty.
		/// </summary>
		private byte[] recoveryKeyBytes = null;
		/// <summary>
		/// Id assigned to the next passphrase entry written by ResetPassphrase. It is cleared
		/// afterwards whether or not the reset succeeds.
		/// </summary>
		private Guid? pendingPassphraseId = null;

		/// <summary>
		/// Opens one entry according to its mode. Passphrase and MasterKey modes recurse: they
		/// first open the container's passphrase or master key entry, then use the result as the
		/// password for this entry. Chains therefore end at an Unprotected, DPAPI or Password
		/// entry. Failures surface as exceptions.
		/// </summary>
		internal byte[] DecryptKey(KeyContainer.apr encryptedKey)
		{
			if (encryptedKey == null)
			{
				throw new ArgumentNullException(af.afv.ogz(36549));
			}

			switch (encryptedKey.Mode)
			{
				case KeyMode.Unprotected:
					return encryptedKey.Key;
				case KeyMode.DPAPI:
					return KeyManagement.Crypto.Unprotect(encryptedKey.Key);
				case KeyMode.Password:
					return KeyManagement.Crypto.Decrypt(masterPasswordBytes, encryptedKey.Key);
				case KeyMode.Passphrase:
					return KeyManagement.Crypto.Decrypt(DecryptKey(keyContainer.EncryptedPassphrase), encryptedKey.Key);
				case KeyMode.MasterKey:
					return KeyManagement.Crypto.Decrypt(DecryptKey(keyContainer.EncryptedMasterKey), encryptedKey.Key);
				default:
					throw new ArgumentException(string.Format(af.afv.ogz(37882), encryptedKey.Mode));
			}
		}

		/// <summary>
		/// Non-throwing counterpart of DecryptKey with the same recursion, except that a failed
		/// Passphrase-mode chain gets one more attempt.
		/// </summary>
		internal bool TryDecryptKey(KeyContainer.apr encryptedKey, out byte[] decryptedKey)
		{
			if (encryptedKey == null)
			{
				throw new ArgumentNullException(af.afv.ogz(36549));
			}

			switch (encryptedKey.Mode)
			{
				case KeyMode.Unprotected:
					decryptedKey = encryptedKey.Key;
					return true;
				case KeyMode.DPAPI:
					return KeyManagement.Crypto.TryUnprotect(encryptedKey.Key, out decryptedKey);
				case KeyMode.Password:
					return KeyManagement.Crypto.TryDecrypt(masterPasswordBytes, encryptedKey.Key, out decryptedKey);
				case KeyMode.Passphrase:
					byte[] decryptedPassphrase;
					if (TryDecryptKey(keyContainer.EncryptedPassphrase, out decryptedPassphrase)
						&& KeyManagement.Crypto.TryDecrypt(decryptedPassphrase, encryptedKey.Key, out decryptedKey))
					{
						return true;
					}

					// When the passphrase route fails, the recovery key set by SetRecoveryKey is
					// tried as the password for this entry.
					if (recoveryKeyBytes != null && recoveryKeyBytes.Length != 0)
					{
						return KeyManagement.Crypto.TryDecrypt(recoveryKeyBytes, encryptedKey.Key, out decryptedKey);
					}

					decryptedKey = null;
					return false;
				case KeyMode.MasterKey:
					byte[] decryptedMasterKey;
					if (!TryDecryptKey(keyContainer.EncryptedMasterKey, out decryptedMasterKey))
					{
						decryptedKey = null;
						return false;
					}

					return KeyManagement.Crypto.TryDecrypt(decryptedMasterKey, encryptedKey.Key, out decryptedKey);
				default:
					throw new ArgumentException(string.Format(af.afv.ogz(37882), encryptedKey.Mode));
			}
		}

		/// <summary>
		/// Writes 15 random bytes as five hyphen-separated groups using a 16-letter alphabet: the
		/// high nibble, then the low nibble, of each byte picks one letter. For example, byte 0x2F
		/// gives 'c' then 't'.
		/// </summary>
		public static string GeneratePassphrase()
		{
			var alphabet = "abcdefghklmnprst";

			var bytes = cm.nm.gfn(BytesPerGroup * GroupCount);
			var buf = new char[PassphraseLength];
			var upper = true;
			for (int i = 0; i < GroupCount; i++)
			{
				// Each group starts one position past the previous group's hyphen: 0, 7, 14, 21,
				// 28.
				var start = i * (CharactersPerGroup + 1);
				for (int j = start; j < start + CharactersPerGroup; j++)
				{
					// Subtracting i removes the hyphens already placed. In group 1, j runs from 7
					// to 12, so x runs (7-1)/2 = 3 to (12-1)/2 = 5, which are bytes 3 to 5. Six
					// characters per group is even, so upper is true again at the start of every
					// group.
					var x = (j - i) / 2;
					// Each byte maps to two nibbles which can be encoded as two alphabet characters
					buf[j] = upper ? alphabet[bytes[x] >> 4] : alphabet[bytes[x] & 0x0F];
					upper = !upper;
				}

				// The last group gets no hyphen, which keeps the total at PassphraseLength.
				if (i < GroupCount - 1)
				{
					buf[start + CharactersPerGroup] = '-';
				}
			}

			return new string(buf);
		}

		private KeyManagement()
		{
		}

		/// <summary>
		/// Raised after successful writes by UpdateContainer (unless its flag is false),
		/// RenewMasterKey and RepairRecoveryKey. It is never raised after a failed write.
		/// </summary>
		public event EventHandler KeyChanged;

		/// <summary>
		/// Server products default to DPAPI, and the ServiceProviderEdition and Home products to
		/// Unprotected. Unknown or other values throw, so Create only ever sees those two modes.
		/// </summary>
		private static KeyMode GetDefaultKeyMode()
		{
			switch (ci.hh.eey)
			{
				case ProductType.Server:
					return KeyMode.DPAPI;
				case ProductType.ServiceProviderEdition:
				case ProductType.Home:
					return KeyMode.Unprotected;
				case ProductType.Unknown:
				default:
					throw new Exception(af.afv.ogz(37911));
			}
		}

		/// <summary>
		/// Wraps a raw key for storage in the given mode. Only Unprotected, DPAPI and Password are
		/// accepted. Password mode needs masterPasswordBytes to be set first, otherwise it throws.
		/// </summary>
		private byte[] EncryptMasterKey(KeyMode mode, byte[] encryptionKey)
		{
			switch (mode)
			{
				case KeyMode.Unprotected:
					return encryptionKey;
				case KeyMode.DPAPI:
					return KeyManagement.Crypto.Protect(encryptionKey);
				case KeyMode.Password:
					if (masterPasswordBytes == null || masterPasswordBytes.Length == 0)
					{
						throw new Exception(af.afv.ogz(37992));
					}

					return KeyManagement.Crypto.Encrypt(masterPasswordBytes, encryptionKey);
				default:
					throw new Exception(af.afv.ogz(38021));
			}
		}

		/// <summary>
		/// Replaces the master key with a new random 32-byte key, keeping the same protection mode.
		/// The stored encryption key is re-encrypted under the new master key, and the passphrase
		/// and recovery entries are carried over when a recovery entry exists. The whole new
		/// container is built before anything is written.
		/// </summary>
		public void RenewMasterKey()
		{
			DebugLog.dwj(af.afv.ogz(38074));
			var decryptedMasterKey = DecryptKey(keyContainer.EncryptedMasterKey);
			var masterKeyMode = keyContainer.EncryptedMasterKey.Mode;
			// Check if the encryption key was correctly decrypted by calculating its checksum and compare
			byte[] decryptedEek;
			// Refuses to continue unless the current master key opens the encryption key and the
			// checksum matches. This prevents writing a container around a wrongly decrypted key.
			if (!KeyManagement.Crypto.TryDecrypt(decryptedMasterKey, keyContainer.EncryptedEncryptionKey.Key, out decryptedEek)
				|| !VerifyChecksum(decryptedEek, keyContainer.EncryptionKeyChecksum))
			{
				throw new Exception(af.afv.ogz(38103));
			}

			var newProfleKeyContainer = new KeyContainer();

			var newMasterKey = GenerateRandomBytes(32);
			var newEncryptedMasterKey = EncryptMasterKey(masterKeyMode, newMasterKey);
			newProfleKeyContainer.gfx(newEncryptedMasterKey, masterKeyMode);
			// The first argument is the encryption key encrypted under the new master key. The
			// second is ChecksumContent encrypted under the encryption key, which VerifyChecksum
			// later checks.
			newProfleKeyContainer.ggh(KeyManagement.Crypto.Encrypt(newMasterKey, decryptedEek), KeyManagement.Crypto.Encrypt(decryptedEek, ChecksumContent));
			newProfleKeyContainer.ggg(decryptedEek);
			// Without a recovery entry, the new container gets no passphrase or recovery entries
			// at all.
			if (keyContainer?.EncryptedRecoveryKey != null)
			{
				if (keyContainer?.EncryptedPassphrase != null)
				{
					byte[] decryptedPassphrase;
					if (TryDecryptKey(keyContainer.EncryptedPassphrase, out decryptedPassphrase))
					{
						var passphraseKind = GetPassphraseKind();
						var encryptedPassphrase = keyContainer.EncryptedPassphrase;
						// The passphrase entry is copied unchanged, keeping its mode, kind and Id.
						newProfleKeyContainer.ggc(encryptedPassphrase.Key, encryptedPassphrase.Mode, passphraseKind, encryptedPassphrase.Id);
						// The new master key is stored encrypted under the passphrase, keeping the
						// old recovery entry's mode.
						newProfleKeyContainer.gga(KeyManagement.Crypto.Encrypt(decryptedPassphrase, newMasterKey), keyContainer.EncryptedRecoveryKey.Mode);
					}
					else if (passphraseBytes != null && IsRecoveryKeyValid(passphraseBytes))
					{
						// if the profile was created without a passphrase a master key change should not cause a master key password
						DebugLog.dwk(af.afv.ogz(38144));
						// If the passphrase entry cannot be opened, passphraseBytes is used
						// instead, provided it opens the old recovery entry. It is then stored
						// DPAPI-protected as a ProductKey passphrase, with no Id passed.
						newProfleKeyContainer.ggc(KeyManagement.Crypto.Protect(passphraseBytes), KeyMode.DPAPI, PassphraseKind.ProductKey);
						newProfleKeyContainer.gga(KeyManagement.Crypto.Encrypt(passphraseBytes, newMasterKey), keyContainer.EncryptedRecoveryKey.Mode);
					}
					else
					{
						throw new Exception(ci.hw.KeyManagementRenewMasterKeyPassphraseError);
					}
				}
			}

			// The in-memory container is swapped only after ggr reports a successful write, so a
			// failed write leaves the old keys in use.
			if (newProfleKeyContainer.ggr(keyContainerFileName))
			{
				keyContainer = newProfleKeyContainer;
				KeyChanged?.Invoke(this, EventArgs.Empty);
			}
			else
			{
				throw KeyContainerWriteException.ForFile(keyContainerFileName);
			}
		}

		/// <summary>
		/// True when the master key entry cannot be opened with the current in-memory secrets.
		/// </summary>
		public bool IsMasterKeyLocked()
		{
			byte[] decryptedMasterKey;
			return !TryDecryptKey(keyContainer.EncryptedMasterKey, out decryptedMasterKey);
		}

		/// <summary>
		/// Returns true at once if the master key already opens. Otherwise it opens the recovery
		/// entry with the given text, checks the result against the encryption key, re-wraps it as
		/// the master key in the existing mode, and stores the recovery text as the DPAPI
		/// passphrase. A write failure returns false, while a wrong recovery key that still opens
		/// the recovery entry throws.
		/// </summary>
		public bool RestoreMasterKey(string recoveryKey)
		{
			if (TryDecryptKey(keyContainer.EncryptedMasterKey, out _))
			{
				return true;
			}

			var mode = keyContainer.EncryptedMasterKey.Mode;
			var rawRecoveryKey = Encoding.UTF8.GetBytes(recoveryKey);
			byte[] decryptedRecoveryKey;
			// A recovery key that does not open the recovery entry returns false and changes
			// nothing.
			if (!KeyManagement.Crypto.TryDecrypt(rawRecoveryKey, keyContainer.EncryptedRecoveryKey.Key, out decryptedRecoveryKey))
			{
				return false;
			}

			byte[] eek;
			if (!KeyManagement.Crypto.TryDecrypt(decryptedRecoveryKey, keyContainer.EncryptedEncryptionKey.Key, out eek)
				|| !VerifyChecksum(eek, keyContainer.EncryptionKeyChecksum))
			{
				throw new Exception(ci.hw.EncryptionKeyRecoveryFailed);
			}

			// In Password mode this needs masterPasswordBytes to be set. Passphrase or MasterKey
			// modes make EncryptMasterKey throw.
			var encryptedMasterKey = EncryptMasterKey(mode, decryptedRecoveryKey);

			try
			{
				UpdateContainer(container => 
				{
					container.gfx(encryptedMasterKey, mode);
					// Runs against the clone, so the existing passphrase Id is preserved. The kind
					// stays ProductKey only if it already was ProductKey.
					container.ggc(KeyManagement.Crypto.Protect(rawRecoveryKey), KeyMode.DPAPI, HasProductKeyPassphrase() ? PassphraseKind.ProductKey : PassphraseKind.Untyped, container.EncryptedPassphrase.Id);
				}, null, true);
			}
			catch (KeyContainerWriteException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Only the file name is checked (through GetKeyFileName). The container is loaded with
		/// KeyContainer.ggq, and the in-memory secrets start empty.
		/// </summary>
		public static KeyManagement Open(string containerFileName)
		{
			var ret = new KeyManagement();
			ret.keyContainerFileName = GetKeyFileName(containerFileName);
			ret.keyContainer = KeyContainer.ggq(ret.keyContainerFileName);
			return ret;
		}

		/// <summary>
		/// Writes a new container file and returns nothing; call Open to use it. The directory must
		/// exist, the resolved file must not exist yet, and KeyContainer.ggt must accept the path
		/// before any keys are generated.
		/// </summary>
		public static void Create(string containerFileName, PassphraseKind passphraseKind, byte[] passphrase)
		{
			if (string.IsNullOrWhiteSpace(containerFileName))
			{
				throw new ArgumentException(af.afv.ogz(38205));
			}

			if (!Enum.IsDefined(typeof(PassphraseKind), passphraseKind))
			{
				throw new ArgumentOutOfRangeException(af.afv.ogz(38230));
			}

			if (passphrase == null)
			{
				throw new ArgumentNullException(af.afv.ogz(38239));
			}

			if (passphrase.Length == 0)
			{
				throw new ArgumentOutOfRangeException(af.afv.ogz(38239));
			}

			if (!Directory.Exists(Path.GetDirectoryName(containerFileName)))
			{
				throw new DirectoryNotFoundException(Path.GetDirectoryName(containerFileName));
			}

			var safeContainerFileName = GetKeyFileName(containerFileName);
			if (File.Exists(safeContainerFileName))
			{
				throw new IOException(safeContainerFileName + af.afv.ogz(38256));
			}

			if (!KeyContainer.ggt(safeContainerFileName))
			{
				throw new IOException(af.afv.ogz(38281) + safeContainerFileName + af.afv.ogz(38314));
			}

			var encryptionKey = GenerateRandomBytes(32);
			var masterKey = GenerateRandomBytes(32);
			var key = new KeyContainer();
			// Only Unprotected and DPAPI are handled here. Any other default mode throws before
			// anything is written.
			switch (defaultKeyMode)
			{
				case KeyMode.Unprotected:
					key.gfx(encryptionKey, KeyMode.Unprotected);
					break;
				case KeyMode.DPAPI:
					key.gfx(KeyManagement.Crypto.Protect(encryptionKey), KeyMode.DPAPI);
					break;
				case KeyMode.MasterKey:
				default:
					throw new Exception(string.Format(af.afv.ogz(38363), defaultKeyMode));
			}

			// The generated key is encrypted under the passphrase and stored as a Passphrase-mode
			// entry, which gives the passphrase a second route to the first key.
			key.gga(KeyManagement.Crypto.Encrypt(passphrase, encryptionKey), KeyMode.Passphrase);
			// The passphrase itself is stored DPAPI-protected, so this machine can recover it
			// without user input.
			key.ggc(KeyManagement.Crypto.Protect(passphrase), KeyMode.DPAPI, passphraseKind);
			// The second random key is stored encrypted under the first, with ChecksumContent
			// encrypted under the second key as its checksum.
			key.ggh(KeyManagement.Crypto.Encrypt(encryptionKey, masterKey), KeyManagement.Crypto.Encrypt(masterKey, ChecksumContent));
			key.ggg(masterKey);
			if (!key.ggr(safeContainerFileName))
			{
				throw KeyContainerWriteException.ForFile(safeContainerFileName);
			}
		}

		/// <summary>
		/// Writes a copy of this container to another file, with the master key re-encrypted under
		/// recoveryKey and ggg given recoveryKey. Unlike Create it does not reject an existing
		/// file, and this instance's container is neither changed nor announced through KeyChanged.
		/// </summary>
		public void ExportContainer(string containerFileName, byte[] recoveryKey)
		{
			if (string.IsNullOrWhiteSpace(containerFileName))
			{
				throw new ArgumentException(af.afv.ogz(38205));
			}

			if (!Directory.Exists(Path.GetDirectoryName(containerFileName)))
			{
				throw new DirectoryNotFoundException(Path.GetDirectoryName(containerFileName));
			}

			var safeContainerFileName = GetKeyFileName(containerFileName);
			if (!KeyContainer.ggt(safeContainerFileName))
			{
				throw new IOException(af.afv.ogz(38281) + safeContainerFileName + af.afv.ogz(38314));
			}
			// The copy is made by serialising with ToString and parsing with KeyContainer.ggw, so
			// later edits do not touch the loaded container.
			var newContainer = KeyContainer.ggw(keyContainer.ToString());
			var decryptedMasterKey = DecryptKey(keyContainer.EncryptedMasterKey);
			newContainer.ggh(KeyManagement.Crypto.Encrypt(decryptedMasterKey, recoveryKey), KeyManagement.Crypto.Encrypt(recoveryKey, ChecksumContent));
			newContainer.ggg(recoveryKey);
			if (!newContainer.ggr(safeContainerFileName))
			{
				throw KeyContainerWriteException.ForFile(safeContainerFileName);
			}
		}

		public void ExportContainer(string containerFileName)
		{
			// Uses a fresh random 32-byte key that is not returned, so only this container's own
			// keys can open the copy's master key afterwards.
			ExportContainer(containerFileName, GenerateRandomBytes(32));
		}

		public void RewriteEncryptionKey()
		{
			// Runs WriteEncryptionKey through UpdateContainer without raising KeyChanged.
			UpdateContainer(WriteEncryptionKey, null, false);
		}

		public bool HasProductKeyPassphrase()
		{
			return GetPassphraseKind() == PassphraseKind.ProductKey;
		}

		private PassphraseKind? GetPassphraseKind()
		{
			// Null when no container is loaded or it has no passphrase entry.
			// HasProductKeyPassphrase treats that as false.
			return keyContainer?.EncryptedPassphrase?.PassphraseKind;
		}

		public string GetMasterKeyId()
		{
			// Formats the id with the format string af.afv.ogz(23586), the same one used for new
			// passphrase ids.
			return keyContainer?.MasterKeyId?.ToString(af.afv.ogz(23586));
		}

		public string GetPassphraseId()
		{
			// Needs a loaded container with a passphrase entry. Only the Id itself may be null.
			return keyContainer.EncryptedPassphrase.Id?.ToString(af.afv.ogz(23586));
		}

		public void SetRecoveryKey(string passphrase)
		{
			// Null or empty text stores an empty array, which TryDecryptKey treats as no recovery
			// key.
			recoveryKeyBytes = !string.IsNullOrEmpty(passphrase) ? Encoding.UTF8.GetBytes(passphrase) : new byte[0];
		}

		public bool IsRecoveryKeyValid(string suggestedRecoveryKey) => IsRecoveryKeyValid(Encoding.UTF8.GetBytes(suggestedRecoveryKey));

		/// <summary>
		/// Valid means the bytes open the loaded container's recovery entry. The resulting key is
		/// not checked against the encryption key.
		/// </summary>
		private bool IsRecoveryKeyValid(byte[] suggestedRecoveryKey)
		{
			byte[] ignored;
			return KeyManagement.Crypto.TryDecrypt(suggestedRecoveryKey, keyContainer.EncryptedRecoveryKey.Key, out ignored);
		}

		public Guid CreatePassphraseId()
		{
			// The stored id is used by the next ResetPassphrase, which clears it again.
			pendingPassphraseId = Guid.NewGuid();
			return pendingPassphraseId.Value;
		}
		public void ClearPassphraseId()
		{
			pendingPassphraseId = null;
		}

		/// <summary>
		/// Rewrites the passphrase entries using a key from one of two sources. Without a recovery
		/// entry, the master key entry is unprotected directly with DPAPI. Otherwise the recovery
		/// entry is opened with recoveryKey. The new passphrase then gets a DPAPI entry and a
		/// Passphrase-mode entry holding that key.
		/// </summary>
		public void ResetPassphrase(string passphrase, string recoveryKey)
		{
			try
			{
				byte[] eekOrDecryptedMasterKey;
				if (keyContainer?.EncryptedRecoveryKey?.Key == null)
				{
					// This path only works for a DPAPI-mode master key entry. Any other mode fails
					// here and throws.
					if (!KeyManagement.Crypto.TryUnprotect(keyContainer.EncryptedMasterKey.Key, out eekOrDecryptedMasterKey))
					{
						// ReSharper disable once LocalizableElement
						throw new Exception(af.afv.ogz(38416));
					}
				}
				else
				{
					if (string.IsNullOrEmpty(recoveryKey))
					{
						throw new ArgumentNullException(af.afv.ogz(38457));
					}

					if (!KeyManagement.Crypto.TryDecrypt(Encoding.UTF8.GetBytes(recoveryKey), keyContainer.EncryptedRecoveryKey.Key, out eekOrDecryptedMasterKey))
					{
						throw new UserErrorException(ci.hw.KeyManagementWrongRecoveryKey);
					}
				}

				byte[] rawPassphrase;
				PassphraseKind passphraseKind;
				// Passing text stores an Untyped passphrase. Passing null or empty reuses
				// passphraseBytes as a ProductKey passphrase.
				if (!string.IsNullOrEmpty(passphrase))
				{
					rawPassphrase = Encoding.UTF8.GetBytes(passphrase);
					passphraseKind = PassphraseKind.Untyped;
				}
				else
				{
					rawPassphrase = passphraseBytes;
					passphraseKind = PassphraseKind.ProductKey;
				}

				if (rawPassphrase == null || rawPassphrase.Length == 0)
				{
					throw new ArgumentException(af.afv.ogz(38478));
				}

				// Raises KeyChanged by default. pendingPassphraseId may be null if
				// CreatePassphraseId was not called.
				UpdateContainer(container =>
				{
					container.ggc(KeyManagement.Crypto.Protect(rawPassphrase), KeyMode.DPAPI, passphraseKind, pendingPassphraseId);
					container.gga(KeyManagement.Crypto.Encrypt(rawPassphrase, eekOrDecryptedMasterKey), KeyMode.Passphrase);
				});
			}
			finally
			{
				// Clears the pending id on every outcome, so each reset needs its own
				// CreatePassphraseId.
				ClearPassphraseId();
			}
		}

		public string GetPassphrase()
		{
			return passphraseBytes != null && passphraseBytes.Length != 0 ? Encoding.UTF8.GetString(passphraseBytes) : string.Empty;
		}

		/// <summary>
		/// Only sets the in-memory passphrase; nothing is written. Null throws
		/// ArgumentNullException, and empty text throws ArgumentOutOfRangeException.
		/// </summary>
		public void InitializePassphrase(string passphrase)
		{
			if (passphrase == null)
			{
				throw new ArgumentNullException(af.afv.ogz(7466));
			}
			if (passphrase.Length == 0)
			{
				throw new ArgumentOutOfRangeException(af.afv.ogz(7466));
			}
			passphraseBytes = Encoding.UTF8.GetBytes(passphrase);
		}

		/// <summary>
		/// For a ProductKey passphrase or no passphrase entry, both passphrase entries are
		/// rewritten around the decrypted master key. Any other kind only changes the in-memory
		/// value.
		/// </summary>
		public void ChangePassphrase(string newPassphrase)
		{
			if (string.IsNullOrEmpty(newPassphrase))
			{
				throw new ArgumentException(af.afv.ogz(7466));
			}

			var rawPassphrase = Encoding.UTF8.GetBytes(newPassphrase);
			var passphraseKind = GetPassphraseKind();
			if (passphraseKind == null || passphraseKind == PassphraseKind.ProductKey)
			{
				var decryptedMasterKey = DecryptKey(keyContainer.EncryptedMasterKey);
				// The post-write action means passphraseBytes changes only after the file is
				// written. A failed write throws and keeps the old value.
				UpdateContainer(container =>
				{
					container.ggc(KeyManagement.Crypto.Protect(rawPassphrase), KeyMode.DPAPI, PassphraseKind.ProductKey);
					container.gga(KeyManagement.Crypto.Encrypt(rawPassphrase, decryptedMasterKey), KeyMode.Passphrase);
				}, () => passphraseBytes = rawPassphrase);
			}
			else
			{
				passphraseBytes = rawPassphrase;
			}
		}

		public string GetMasterPassword()
		{
			return masterPasswordBytes != null && masterPasswordBytes.Length != 0 ? Encoding.UTF8.GetString(masterPasswordBytes) : string.Empty;
		}

		/// <summary>
		/// Stores the UTF-8 bytes in memory only; the container is unchanged. Use
		/// ChangeMasterPassword to re-encrypt the master key.
		/// </summary>
		public void SetMasterPassword(string newMasterPassphrase)
		{
			if (string.IsNullOrEmpty(newMasterPassphrase))
			{
				throw new ArgumentNullException(af.afv.ogz(7466));
			}

			SetMasterPassword(Encoding.UTF8.GetBytes(newMasterPassphrase));
		}

		/// <summary>
		/// Unlike the string overload, an empty array is accepted and only null is rejected.
		/// </summary>
		public void SetMasterPassword(byte[] newMasterPassphrase)
		{
			if (newMasterPassphrase == null)
			{
				throw new ArgumentNullException(af.afv.ogz(7466));
			}

			masterPasswordBytes = newMasterPassphrase;
		}

		/// <summary>
		/// All container edits pass through here. The action mutates a clone from ggn. If ggr
		/// writes the clone, it becomes the loaded container, then postWriteAction runs, then
		/// KeyChanged fires if requested. If the write fails, nothing in memory changes and
		/// KeyContainerWriteException is thrown.
		/// </summary>
		private void UpdateContainer(Action<KeyContainer> containerAction, Action postWriteAction = null, bool triggerKeyChangeEvent = true)
		{
			var clone = keyContainer.ggn();
			containerAction?.Invoke(clone);
			if (clone.ggr(keyContainerFileName))
			{
				keyContainer = clone;
				postWriteAction?.Invoke();
				if (triggerKeyChangeEvent)
				{
					KeyChanged?.Invoke(this, EventArgs.Empty);
				}
			}
			else
			{
				throw KeyContainerWriteException.ForFile(keyContainerFileName);
			}
		}

		/// <summary>
		/// Re-encrypts the master key under a new password. Equal old and new values do nothing. An
		/// Unprotected master key with no old password is wrapped directly. Otherwise the entry
		/// must be in Password mode and is opened with the old password, or, if none is given, with
		/// the recovery key set by SetRecoveryKey.
		/// </summary>
		public void ChangeMasterPassword(string newMasterPassphrase, string oldMasterPassphrase)
		{
			if (string.IsNullOrEmpty(newMasterPassphrase))
			{
				throw new ArgumentNullException(af.afv.ogz(7466));
			}

			if (newMasterPassphrase == oldMasterPassphrase)
			{
				return;
			}

			// ReSharper disable once InvertIf
			if (keyContainer.EncryptedMasterKey.Mode == KeyMode.Unprotected && string.IsNullOrEmpty(oldMasterPassphrase))
			{
				// Covers the first switch from Unprotected to Password. masterPasswordBytes is
				// updated only after a successful write.
				var decryptedMasterKey = DecryptKey(keyContainer.EncryptedMasterKey);
				UpdateContainer(container =>
				{
					container.gfx(KeyManagement.Crypto.Encrypt(Encoding.UTF8.GetBytes(newMasterPassphrase), decryptedMasterKey), KeyMode.Password);
				}, () => masterPasswordBytes = Encoding.UTF8.GetBytes(newMasterPassphrase));

				return;
			}

			if (keyContainer.EncryptedMasterKey.Mode != KeyMode.Password)
			{
				throw new InvalidOperationException(af.afv.ogz(38555));
			}

			byte[] decryptedMasterKey2;
			if (!string.IsNullOrEmpty(oldMasterPassphrase))
			{
				if (!KeyManagement.Crypto.TryDecrypt(Encoding.UTF8.GetBytes(oldMasterPassphrase), keyContainer.EncryptedMasterKey.Key, out decryptedMasterKey2))
				{
					throw new UserErrorException(ci.hw.KeyManagementWrongPassword);
				}
			}
			else
			{
				// An empty recovery key passes this null check and then fails to decrypt below,
				// which produces the wrong-recovery-key error.
				if (recoveryKeyBytes == null)
				{
					throw new ArgumentException(af.afv.ogz(38632));
				}

				// The recovery entry holds the master key itself, so opening it gives the same key
				// as the old password would.
				if (!KeyManagement.Crypto.TryDecrypt(recoveryKeyBytes, keyContainer.EncryptedRecoveryKey.Key, out decryptedMasterKey2))
				{
					throw new UserErrorException(ci.hw.KeyManagementWrongRecoveryKey);
				}
			}

			// Holds the plain UTF-8 bytes of the new password. They serve as the encryption key
			// below and become masterPasswordBytes after the write.
			var encryptedMasterKey2 = Encoding.UTF8.GetBytes(newMasterPassphrase);
			UpdateContainer(container =>
			{
				container.gfx(KeyManagement.Crypto.Encrypt(encryptedMasterKey2, decryptedMasterKey2), KeyMode.Password);
			}, () => masterPasswordBytes = encryptedMasterKey2);
		}

		/// <summary>
		/// Requires Password mode and the correct old password. It then stores the raw master key
		/// in Unprotected mode and clears masterPasswordBytes after the write.
		/// </summary>
		public void RemoveMasterPassword(string oldMasterPassphrase)
		{
			if (string.IsNullOrEmpty(oldMasterPassphrase))
			{
				throw new ArgumentNullException(af.afv.ogz(38632));
			}

			if (keyContainer.EncryptedMasterKey.Mode != KeyMode.Password)
			{
				throw new InvalidOperationException(af.afv.ogz(38649));
			}

			if (!KeyManagement.Crypto.TryDecrypt(Encoding.UTF8.GetBytes(oldMasterPassphrase), keyContainer.EncryptedMasterKey.Key, out var decryptedMasterKey))
			{
				throw new UserErrorException(ci.hw.KeyManagementWrongPassword);
			}

			UpdateContainer(container =>
			{
				container.gfx(decryptedMasterKey, KeyMode.Unprotected);
			}, () => masterPasswordBytes = null);
		}

		/// <summary>
		/// Also used as the length of each salt written by Encrypt.
		/// </summary>
		public static int SaltLength { get { return 16; } }

		public string GetBase64EncryptionKey(string containerFileName)
		{
			return Convert.ToBase64String(GetEncryptionKey(containerFileName));
		}

		/// <summary>
		/// Loads another container file and searches for its encryption key, using both that
		/// container's entries and this instance's keys. It throws if no route works.
		/// </summary>
		public byte[] GetEncryptionKey(string containerFileName)
		{
			var key = KeyContainer.ggq(GetKeyFileName(containerFileName));
			byte[] decryptedEncryptionKey;
			if (!TryGetEncryptionKey(key, out decryptedEncryptionKey))
			{
				throw new Exception(ci.hw.EncryptionKeyRecoveryFailed);
			}

			return decryptedEncryptionKey;
		}

		/// <summary>
		/// Decrypts by the entry's own mode, without the checksum check that TryGetEncryptionKey
		/// performs.
		/// </summary>
		public byte[] DecryptedEncryptionKey
		{
			get
			{
				return DecryptKey(keyContainer.EncryptedEncryptionKey);
			}
		}

		public string Base64EncodedDecryptedEncryptionKey
		{
			get
			{
				return Convert.ToBase64String(DecryptKey(keyContainer.EncryptedEncryptionKey));
			}
		}

		public bool TryGetBase64EncryptionKey(out string base64)
		{
			byte[] data;
			if (TryGetEncryptionKey(out data))
			{
				base64 = Convert.ToBase64String(data);
				return true;
			}

			base64 = null;
			return false;
		}

		/// <summary>
		/// A missing file is ignored silently. A file whose key cannot be recovered throws
		/// EncryptionKeyRecoveryException. If key.ggp accepts this container, the file is updated
		/// in place through ggg. Otherwise it is overwritten with an export of this container,
		/// keyed by the recovered key.
		/// </summary>
		public void ImportContainer(string containerFileName, string recoveryKey = null)
		{
			var safeContainerFileName = GetKeyFileName(containerFileName);
			if (!File.Exists(safeContainerFileName))
			{
				return;
			}

			var key = KeyContainer.ggq(safeContainerFileName);
			byte[] decryptedEncryptionKey = null;
			if (!TryGetEncryptionKey(key, out decryptedEncryptionKey, recoveryKey))
			{
				throw new EncryptionKeyRecoveryException(ci.hw.EncryptionKeyRecoveryFailed);
			}

			if (key.ggp(keyContainer))
			{
				key.ggg(decryptedEncryptionKey);
				if (!key.ggr(safeContainerFileName))
				{
					throw KeyContainerWriteException.ForFile(safeContainerFileName);
				}
			}
			else
			{
				ExportContainer(containerFileName, decryptedEncryptionKey);
			}
		}

		/// <summary>
		/// Repairs the master key, passphrase and recovery entries from whichever of them still
		/// open, and checks the result before writing. It returns true when nothing needed changing
		/// or the repair was written, and false when no safe repair exists. Example: the master key
		/// opens but the DPAPI passphrase does not (kind ProductKey), and the new key opens the
		/// recovery entry. Only the passphrase entry is replaced.
		/// </summary>
		public bool RepairRecoveryKey(string newRecoveryKey)
		{
			if (newRecoveryKey == null)
			{
				throw new ArgumentNullException(af.afv.ogz(25852));
			}

			var rawRecoveryKey = Encoding.UTF8.GetBytes(newRecoveryKey);

			// Despite the variable names, this records whether the master key entry opens, and
			// currentRecoveryKey receives the decrypted master key.
			var newRecoveryKeyRedundancy = TryDecryptKey(keyContainer.EncryptedMasterKey, out var currentRecoveryKey);
			byte[] currentPassphrase;
			// Records whether the DPAPI passphrase entry opens on this machine.
			var currentPassphraseRedundancy = KeyManagement.Crypto.TryUnprotect(keyContainer.EncryptedPassphrase.Key, out currentPassphrase);
			byte[] decryptedRecoveryKey;
			bool newPassphraseRedundancy;
			// A readable passphrase is tried on the recovery entry. Otherwise only a ProductKey
			// passphrase allows the supplied key to be tried in its place.
			if (currentPassphraseRedundancy)
			{
				newPassphraseRedundancy = KeyManagement.Crypto.TryDecrypt(currentPassphrase, keyContainer.EncryptedRecoveryKey.Key, out decryptedRecoveryKey);
			}
			else
			{
				if (keyContainer.EncryptedPassphrase.PassphraseKind != PassphraseKind.ProductKey)
				{
					// ReSharper disable once LocalizableElement
					DebugLog.dwl(af.afv.ogz(38694));
					return false;
				}

				newPassphraseRedundancy = KeyManagement.Crypto.TryDecrypt(rawRecoveryKey, keyContainer.EncryptedRecoveryKey.Key, out decryptedRecoveryKey);
			}

			// With neither the master key entry nor the recovery entry usable, there is no key to
			// rebuild from.
			if (!newRecoveryKeyRedundancy && !newPassphraseRedundancy)
			{
				// ReSharper disable once LocalizableElement
				DebugLog.dwl(af.afv.ogz(38763));
				return false;
			}

			var clone = keyContainer.ggn();

			// The master key entry is re-wrapped from the recovery entry's content in the current
			// mode. That content is the master key, as RestoreMasterKey also assumes.
			if (!newRecoveryKeyRedundancy)
			{
				// ReSharper disable once LocalizableElement
				DebugLog.dwk(af.afv.ogz(38856));
				if (newPassphraseRedundancy)
				{
					var mode = clone.EncryptedMasterKey.Mode;
					var eek = EncryptMasterKey(mode, decryptedRecoveryKey);
					clone.gfx(eek, mode);
				}
				else
				{
					// ReSharper disable once LocalizableElement
					DebugLog.dwl(af.afv.ogz(38763));
					return false;
				}
			}

			// When the passphrase entry is unreadable, the supplied key becomes the new
			// DPAPI-protected ProductKey passphrase.
			if (!currentPassphraseRedundancy)
			{
				// ReSharper disable once LocalizableElement
				DebugLog.dwk(af.afv.ogz(38921));
				if (clone.EncryptedPassphrase.PassphraseKind != PassphraseKind.ProductKey)
				{
					// ReSharper disable once LocalizableElement
					DebugLog.dwl(af.afv.ogz(38990));
					return false;
				}

				clone.ggc(KeyManagement.Crypto.Protect(rawRecoveryKey), KeyMode.DPAPI, PassphraseKind.ProductKey);
				if (!newPassphraseRedundancy)
				{
					// ReSharper disable once LocalizableElement
					DebugLog.dwk(af.afv.ogz(39059));
					// This branch is reached only if the master key opened, because both failing
					// returned earlier, so currentRecoveryKey holds the master key to encrypt
					// under the new passphrase.
					clone.gga(KeyManagement.Crypto.Encrypt(rawRecoveryKey, currentRecoveryKey), KeyMode.Passphrase);
				}
			}
			else if (!newPassphraseRedundancy)
			{
				// ReSharper disable once LocalizableElement
				DebugLog.dwk(af.afv.ogz(39128));
				// The passphrase is readable but does not open the recovery entry, so the recovery
				// entry is rebuilt from the readable passphrase and the master key.
				clone.gga(KeyManagement.Crypto.Encrypt(currentPassphrase, currentRecoveryKey), KeyMode.Passphrase);
			}

			// When all three checks passed, nothing changed and no file is written.
			if (newRecoveryKeyRedundancy && newPassphraseRedundancy && currentPassphraseRedundancy)
			{
				return true;
			}

			// Before writing, the clone is checked end to end with the encryption key checksum, so
			// a broken repair is never saved.
			if (!CanDecryptEncryptionKey(clone))
			{
				// ReSharper disable once LocalizableElement
				DebugLog.dwl(af.afv.ogz(39197));
				return false;
			}

			if (clone.ggr(keyContainerFileName))
			{
				keyContainer = clone;
				// ReSharper disable once LocalizableElement
				DebugLog.dwk(af.afv.ogz(39270));
				KeyChanged?.Invoke(this, EventArgs.Empty);
			}
			else
			{
				throw KeyContainerWriteException.ForFile(keyContainerFileName);
			}

			return true;
		}

		/// <summary>
		/// Returns false only if the DPAPI passphrase cannot be read, or if a differing passphrase
		/// cannot be stored because the master key is locked. Non-ProductKey passphrases and
		/// identical bytes return true with no write. Otherwise both passphrase entries are
		/// rewritten with the supplied value.
		/// </summary>
		public bool RepairPassphrase(string passphrase)
		{
			if (passphrase == null)
			{
				throw new ArgumentNullException(af.afv.ogz(25852));
			}

			var rawPassphrase = Encoding.UTF8.GetBytes(passphrase);

			if (!KeyManagement.Crypto.TryUnprotect(keyContainer.EncryptedPassphrase.Key, out var currentPassphrase))
			{
				// ReSharper disable once LocalizableElement
				DebugLog.dwl(af.afv.ogz(39319));
				return false;
			}

			if (keyContainer.EncryptedPassphrase.PassphraseKind != PassphraseKind.ProductKey)
			{
				return true;
			}

			if (!currentPassphrase.SequenceEqual(rawPassphrase))
			{
				if (!TryDecryptKey(keyContainer.EncryptedMasterKey, out var currentRecoveryKey))
				{
					// ReSharper disable once LocalizableElement
					DebugLog.dwl(af.afv.ogz(39400));
					return false;
				}
				UpdateContainer(container =>
				{
					container.ggc(KeyManagement.Crypto.Protect(rawPassphrase), KeyMode.DPAPI, PassphraseKind.ProductKey);
					container.gga(KeyManagement.Crypto.Encrypt(rawPassphrase, currentRecoveryKey), KeyMode.Passphrase);
				}, () => DebugLog.dwk(af.afv.ogz(96932)));
			}

			return true;
		}

		/// <summary>
		/// Null checks this instance's own container.
		/// </summary>
		public bool CanDecryptEncryptionKey(KeyContainer eak = null) => TryGetEncryptionKey(eak ?? keyContainer, out _);

		public bool TryGetEncryptionKey(out byte[] decryptedEncryptionKey)
		{
			return TryGetEncryptionKey(keyContainer, out decryptedEncryptionKey);
		}

		/// <summary>
		/// Tries routes to eak's encryption key in a fixed order, each confirmed by its checksum.
		/// First the suggested recovery key on eak's recovery entry. Then, for a foreign container,
		/// this instance's master key, recovery entry and passphrase. Finally eak's own master key
		/// and recovery entries.
		/// </summary>
		internal bool TryGetEncryptionKey(KeyContainer eak, out byte[] decryptedEncryptionKey, string suggestedRecoveryKey = null)
		{
			byte[] decryptedMasterKey = null;
			byte[] decryptedRecoveryKey = null;

			if (!string.IsNullOrEmpty(suggestedRecoveryKey))
			{
				var encryptedUserSuppliedRecoveryKey = Encoding.UTF8.GetBytes(suggestedRecoveryKey);
				if (KeyManagement.Crypto.TryDecrypt(encryptedUserSuppliedRecoveryKey, eak.EncryptedRecoveryKey.Key, out decryptedRecoveryKey))
				{
					if (TryDecryptEncryptionKey(decryptedRecoveryKey, eak.EncryptedEncryptionKey, out decryptedEncryptionKey))
					{
						return true;
					}
				}
			}

			// Reference comparison: only a different container object enables the cross-container
			// routes.
			if (eak != keyContainer)
			{
				if (TryDecryptKey(keyContainer.EncryptedMasterKey, out decryptedMasterKey) && TryDecryptEncryptionKey(decryptedMasterKey, eak.EncryptedEncryptionKey, out decryptedEncryptionKey))
				{
					return true;
				}

				if (keyContainer.EncryptedRecoveryKey != null)
				{
					if (TryDecryptKey(keyContainer.EncryptedRecoveryKey, out decryptedRecoveryKey) && decryptedMasterKey != decryptedRecoveryKey)
					{
						if (TryDecryptEncryptionKey(decryptedRecoveryKey, eak.EncryptedEncryptionKey, out decryptedEncryptionKey))
						{
							return true;
						}
					}

					byte[] decryptedPassphrase = null;
					// The passphrase from this container is tried on the other container's
					// recovery entry.
					if (keyContainer.EncryptedPassphrase != null && TryDecryptKey(keyContainer.EncryptedPassphrase, out decryptedPassphrase)
						&& KeyManagement.Crypto.TryDecrypt(decryptedPassphrase, eak.EncryptedRecoveryKey.Key, out decryptedRecoveryKey)
						&& decryptedMasterKey != decryptedRecoveryKey)
					{
						if (TryDecryptEncryptionKey(decryptedRecoveryKey, eak.EncryptedEncryptionKey, out decryptedEncryptionKey))
						{
							return true;
						}
					}
				}
			}

			if (TryDecryptKey(eak.EncryptedMasterKey, out decryptedMasterKey) && TryDecryptEncryptionKey(decryptedMasterKey, eak.EncryptedEncryptionKey, out decryptedEncryptionKey))
			{
				return true;
			}

			if (TryDecryptKey(eak.EncryptedRecoveryKey, out decryptedRecoveryKey) && decryptedMasterKey != decryptedRecoveryKey)
			{
				if (TryDecryptEncryptionKey(decryptedRecoveryKey, eak.EncryptedEncryptionKey, out decryptedEncryptionKey))
				{
					return true;
				}
			}

			decryptedEncryptionKey = null;
			return false;
		}

		/// <summary>
		/// A key counts as correct only if it decrypts enck.Key and the result also decrypts
		/// enck.Checksum to ChecksumContent.
		/// </summary>
		internal static bool TryDecryptEncryptionKey(byte[] mek, KeyContainer.apr enck, out byte[] decryptedEncryptionKey)
		{
			if (KeyManagement.Crypto.TryDecrypt(mek, enck.Key, out decryptedEncryptionKey) && VerifyChecksum(decryptedEncryptionKey, enck.Checksum))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Decrypts the stored checksum with the candidate key and compares it with
		/// ChecksumContent. A wrong key fails the comparison or throws CryptographicException, and
		/// both give false.
		/// </summary>
		internal static bool VerifyChecksum(byte[] mek, byte[] checksum)
		{
			try
			{
				return KeyManagement.Crypto.Decrypt(mek, checksum).SequenceEqual(ChecksumContent);
			}
			catch (CryptographicException)
			{
				return false;
			}
		}

		/// <summary>
		/// Called with the salt stored in the payload, so Encrypt and Decrypt feed the same inputs
		/// to cm.nm.gfo and end up with the same AES key.
		/// </summary>
		internal static byte[] DeriveKey(byte[] key, byte[] salt)
		{
			return cm.nm.gfo(key, salt, 32);
		}

		private static byte[] GenerateRandomBytes(int length)
		{
			// Lengths of 8 or less are rejected. This file asks for 16 (salts and IVs) and 32
			// (keys).
			if (length <= 8)
			{
				throw new ArgumentOutOfRangeException(af.afv.ogz(39481));
			}

			return cm.nm.gfn(length);
		}

		public static byte[] GenerateKey() => GenerateRandomBytes(32);

		/// <summary>
		/// A path without an extension gets the af.afv.ogz(39490) extension appended. Any existing
		/// extension is replaced through Path.ChangeExtension.
		/// </summary>
		public static string ApplyKeyFileExtension(string containerFileName)
		{
			if (string.IsNullOrEmpty(Path.GetExtension(containerFileName)))
			{
				// ReSharper disable once LocalizableElement
				return containerFileName + af.afv.ogz(39490);
			}

			return Path.ChangeExtension(containerFileName, af.afv.ogz(39490));
		}

		/// <summary>
		/// Both a file name and a directory part are required, so a bare name such as profile is
		/// rejected before the extension is applied.
		/// </summary>
		public static string GetKeyFileName(string containerFileName)
		{
			if (string.IsNullOrWhiteSpace(Path.GetFileName(containerFileName)))
			{
				throw new ArgumentOutOfRangeException(af.afv.ogz(38205), af.afv.ogz(39499));
			}

			if (string.IsNullOrWhiteSpace(Path.GetDirectoryName(containerFileName)))
			{
				throw new ArgumentOutOfRangeException(af.afv.ogz(38205), af.afv.ogz(39548));
			}


			return ApplyKeyFileExtension(containerFileName);
		}

		/// <summary>
		/// Sets only the container and the in-memory passphrase. No file name is set, so any later
		/// write through ggr gets a null path.
		/// </summary>
		private static KeyManagement FromContainer(KeyContainer container, string base64DecryptedEncryptionKey)
		{
			var ret = new KeyManagement();
			ret.keyContainer = container;
			ret.InitializePassphrase(base64DecryptedEncryptionKey);
			return ret;
		}

		public bool MasterKeyIsPasswordProtected => keyContainer.EncryptedMasterKey.Mode == KeyMode.Password;

		/// <summary>
		/// Adds an Untyped passphrase entry with a new id and stores the master key encrypted under
		/// the passphrase. Without protection, the DPAPI-mode entry holds an empty array instead of
		/// the protected passphrase.
		/// </summary>
		private string CreatePassphraseEntry(bool withProtection, string passphrase)
		{
			var passphraseKind = PassphraseKind.Untyped;
			var mode = KeyMode.DPAPI;
			// ReSharper disable once LocalizableElement
			var cipherKey = withProtection ? KeyManagement.Crypto.Protect(Encoding.UTF8.GetBytes(passphrase)) : new byte[0];
			var id = Guid.NewGuid();

			// Fails at once if the master key cannot be opened, before anything is written.
			var decryptedMasterKey = DecryptKey(keyContainer.EncryptedMasterKey);
			UpdateContainer(container =>
			{
				container.ggc(cipherKey, mode, passphraseKind, id);
				// ReSharper disable once LocalizableElement
				container.gga(KeyManagement.Crypto.Encrypt(Encoding.UTF8.GetBytes(passphrase), decryptedMasterKey), KeyMode.Passphrase);
			});

			// ReSharper disable once LocalizableElement
			return id.ToString(af.afv.ogz(23586));
		}

		/// <summary>
		/// Pairs the new entry's id with the generated 34-character passphrase in a bd.wa result.
		/// That is the only place the plain passphrase is returned.
		/// </summary>
		public bd.wa CreatePassphrase(bool withPassphraseProtection)
		{
			var passphrase = GeneratePassphrase();
			var id = CreatePassphraseEntry(withPassphraseProtection, passphrase);

			return new bd.wa(id, passphrase);
		}

		/// <summary>
		/// Blank passwords are rejected, the master key must be Unprotected, and a recovery entry
		/// must exist. ChangeMasterPassword is then called with no old password, which takes its
		/// Unprotected branch.
		/// </summary>
		public void ProtectMasterKeyWithPassword(string passphrase)
		{
			if (string.IsNullOrWhiteSpace(passphrase))
			{
				// ReSharper disable once LocalizableElement
				throw new ArgumentOutOfRangeException(af.afv.ogz(17629), af.afv.ogz(39597));
			}

			if (keyContainer.EncryptedMasterKey.Mode != KeyMode.Unprotected)
			{
				// ReSharper disable once LocalizableElement
				throw new InvalidOperationException(af.afv.ogz(39642));
			}

			if (keyContainer.EncryptedRecoveryKey?.Key == null)
			{
				throw new InvalidOperationException(af.afv.ogz(39691));
			}

			ChangeMasterPassword(passphrase, null);
		}

		/// <summary>
		/// Reads DecryptedEncryptionKey from the currently loaded container, not the clone passed
		/// in, and gives it to the clone's ggg.
		/// </summary>
		private void WriteEncryptionKey(KeyContainer container) => container.ggg(DecryptedEncryptionKey);
	}
}
