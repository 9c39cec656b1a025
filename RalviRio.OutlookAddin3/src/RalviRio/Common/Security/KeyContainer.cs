using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using RalviRio.Common.Security.Cryptography;
using RalviRio.Cryptography;
using Utilities;

namespace RalviRio.Common.Security
{
    /// <summary>
    /// A container for storing encryption and password key material in a secure (encrypted) serialization format
    /// so that it can be used for decrypting an archive.
    /// </summary>
    public sealed class KeyContainer
    {
        private const string TemporaryFileExtension = "tmp";
        private const string BackupFileExtension = "bak";

        private SerializableKeyContainer _serializableKeyContainer;

        public int Version { get { return _serializableKeyContainer.Version; } }
        
        private SerializableKeyContainer.SerializableKey _masterKey;
        /// <summary>
        /// Stores the encrypted master key in the key container.
        /// </summary>
        public void InitializeMasterKey(byte[] key, KeyMode keyMode)
        {
            _masterKey = SetKeyAsBase64(SerializableKeyContainer.KeyPurposes.MasterKeyEncrypted, key, keyMode);           
        }
        /// <summary>
        /// The encrypted master key stored in the container.
        /// </summary>
        public ReadonlyEncryptedKeyContainer EncryptedMasterKey
        {
            // Requires the master key to be initialized or loaded. Otherwise _masterKey is null
            // and this throws.
            get { return new ReadonlyEncryptedKeyContainer(Convert.FromBase64String(_masterKey.Key), _masterKey.Mode); }
        }
        /// <summary>
        /// If the key container contains a master key, this property provides the id of the master key.
        /// </summary>
        public Guid? MasterKeyId
        {
            // Null when no master key is present.
            get { return _masterKey?.Id; }
        }

        private SerializableKeyContainer.SerializableKey _recoveryKey;
        /// <summary>
        /// Stores the encrypted recovery key in the key container.
        /// </summary>
        public void InitializeRecoveryKey(byte[] key, KeyMode keyMode)
        {
            _recoveryKey = SetKeyAsBase64(SerializableKeyContainer.KeyPurposes.RecoveryKeyEncrypted, key, keyMode);
        }
        /// <summary>
        /// The encrypted recovery key stored in the container.
        /// </summary>
        public ReadonlyEncryptedKeyContainer EncryptedRecoveryKey
        {
            get { return new ReadonlyEncryptedKeyContainer(Convert.FromBase64String(_recoveryKey.Key), _recoveryKey.Mode); }
        }

        private SerializableKeyContainer.SerializableKey _passphrase;
        /// <summary>
        /// Stores the encrypted passphrase together with its kind and id in the key container.
        /// </summary>
        public void InitializePassphrase(byte[] key, KeyMode keyMode, PassphraseKind? passphraseKind, Guid? passphraseId = null)
        {
            // Passing no passphraseId lets SetKeyAsBase64 keep the existing id when nothing else
            // changed, or generate a new one when something did.
            _passphrase = SetKeyAsBase64(SerializableKeyContainer.KeyPurposes.PassphraseEncrypted, key, keyMode, passphraseKind, passphraseId);
        }
        /// <summary>
        /// Describes the mode, kind and id of the passphrase stored in the container.
        /// </summary>
        public KeyDescription PassphraseDescription
        {
            get { return new KeyDescription(_passphrase.Mode, null, _passphrase.PassphraseKind, _passphrase.Id); }
        }
        /// <summary>
        /// The encrypted passphrase stored in the container.
        /// </summary>
        public ReadonlyEncryptedKeyContainer EncryptedPassphrase
        {
            get { return new ReadonlyEncryptedKeyContainer(Convert.FromBase64String(_passphrase.Key), _passphrase.Mode, passphraseKind: _passphrase.PassphraseKind, passphraseId: _passphrase.Id); }
        }

        private static byte[] StripTo256Bit(byte[] key)
        {
            // Keeps at most the first 32 bytes. A shorter key is copied whole, and a 64-byte key
            // becomes its first 32 bytes.
            int n = Math.Min(key.Length, 256 / 8);
            var result = new byte[n];
            Array.Copy(key, result, n);
            return result;
        }

        /// <summary>
        /// Stores a hash of the encryption key in the container and assigns a new id and timestamp.
        /// </summary>
        public void StoreEncryptionKey(byte[] encryptionKey)
        {
            // Only the first 32 bytes are hashed, so keys that differ only after byte 32 produce
            // the same stored hash. Every call assigns a new container id and timestamp, even when
            // the key is unchanged.
            _serializableKeyContainer.Key = Convert.ToBase64String(KeyManagement.StringHasher.ComputeKeyHash(StripTo256Bit(encryptionKey)));
            _serializableKeyContainer.Id = Guid.NewGuid();
            _serializableKeyContainer.Timestamp = DateTime.UtcNow;
        }
        /// <summary>
        /// Stores the encryption key, protected by the master key, together with its checksum.
        /// </summary>
        public void StoreEncryptionKeyAndChecksum(byte[] encryptionKey, byte[] encryptionKeyChecksum)
        {
            // The encryption key is always stored as protected by the master key, which
            // ValidateKeyContainer requires.
            _encryptionKey = SetKeyAsBase64(SerializableKeyContainer.KeyPurposes.EncryptionKeyEncrypted, encryptionKey, KeyMode.MasterKey);
            _encryptionKey.Checksum = Convert.ToBase64String(encryptionKeyChecksum);
        }
        private SerializableKeyContainer.SerializableKey _encryptionKey;
        /// <summary>
        /// The encrypted encryption key stored in the container, including its checksum.
        /// </summary>
        public ReadonlyEncryptedKeyContainer EncryptedEncryptionKey
        {
            // Requires that both the key and its checksum were stored. A null checksum makes
            // Convert.FromBase64String throw.
            get { return new ReadonlyEncryptedKeyContainer(Convert.FromBase64String(_encryptionKey.Key), _encryptionKey.Mode, Convert.FromBase64String(_encryptionKey.Checksum)); }
        }
        /// <summary>
        /// The checksum of the encryption key stored in the container.
        /// </summary>
        public byte[] EncryptionKeyChecksum
        {
            get { return Convert.FromBase64String(_encryptionKey.Checksum); }
        }
        public byte[] RecoveryKeyPassphrase
        {
            get
            {
                // Returns the same decoded bytes as EncryptedPassphrase.Key.
                return Convert.FromBase64String(_passphrase.Key);
            }
        }

        private SerializableKeyContainer.SerializableKey SetKeyAsBase64(string purpose, byte[] key, KeyMode keyMode, PassphraseKind? passphraseKind = null, Guid? id = null)
        {
            var encodedKey = Convert.ToBase64String(key);
            var serializableKey = GetKey(purpose);
            if (serializableKey == null)
            {
                serializableKey = new SerializableKeyContainer.SerializableKey();
                // Registers the new entry under its purpose, so the next lookup for that purpose
                // finds it.
                _serializableKeyContainer.Keys.Add(purpose, serializableKey);
            }
            // A new id and timestamp are assigned only when bytes, mode or kind differ, or when an
            // explicit id differs. Re-initializing with the same values keeps the id that
            // EqualsByKeyId compares.
            if (encodedKey != serializableKey.Key || keyMode != serializableKey.Mode || passphraseKind != serializableKey.PassphraseKind || (id.HasValue && id.Value != serializableKey.Id))
            {
                serializableKey.Key = encodedKey;
                serializableKey.Id = id ?? Guid.NewGuid();
                serializableKey.Timestamp = DateTime.UtcNow;
                serializableKey.Mode = keyMode;
                serializableKey.PassphraseKind = passphraseKind;
                // The checksum no longer matches changed key bytes, so it is cleared.
                // StoreEncryptionKeyAndChecksum therefore sets the checksum only after this call.
                serializableKey.Checksum = null;
            }
            return serializableKey;
        }
        private SerializableKeyContainer.SerializableKey GetKey(string purpose)
        {
            SerializableKeyContainer.SerializableKey key;
            _serializableKeyContainer.Keys.TryGetValue(purpose, out key);
            return key;
        }

        public KeyContainer()
        {
            _serializableKeyContainer = new SerializableKeyContainer();
            // New containers are always created as version 2, and EqualsByKeyId compares this
            // value.
            _serializableKeyContainer.Version = 2;
            _serializableKeyContainer.Id = Guid.NewGuid();
            _serializableKeyContainer.Timestamp = DateTime.UtcNow;
        }
        /// <summary>
        /// Each field is null when its purpose is missing from the dictionary. The properties that
        /// read the key bytes then throw until the key is initialized.
        /// </summary>
        internal KeyContainer(SerializableKeyContainer keyContainer)
        {
            _serializableKeyContainer = keyContainer;
            _masterKey = GetKey(SerializableKeyContainer.KeyPurposes.MasterKeyEncrypted);
            _recoveryKey = GetKey(SerializableKeyContainer.KeyPurposes.RecoveryKeyEncrypted);
            _encryptionKey = GetKey(SerializableKeyContainer.KeyPurposes.EncryptionKeyEncrypted);
            _passphrase = GetKey(SerializableKeyContainer.KeyPurposes.PassphraseEncrypted);
        }

        /// <summary>
        /// Create a deep copy of KeyContainer.
        /// </summary>
        /// <returns>KeyContainer</returns>
        internal KeyContainer Clone()
        {
            // The key fields are read again from the copy, so they refer to entries of the new
            // container's dictionary.
            return new KeyContainer(_serializableKeyContainer.DeepClone());
        }

        /// <summary>
        /// Checks that all required keys are present and protected in the expected way.
        /// </summary>
        private void ValidateKeyContainer(bool isDeserialized)
        {
            _serializableKeyContainer.Validate(isDeserialized);
            // A container is complete only with all four purposes: master key, encryption key,
            // recovery key and passphrase.
            if (!_serializableKeyContainer.Keys.Any(k => k.Key == SerializableKeyContainer.KeyPurposes.MasterKeyEncrypted))
            {
                throw new Exception("The key container does not contain a master key.");
            }
            if (!_serializableKeyContainer.Keys.Any(k => k.Key == SerializableKeyContainer.KeyPurposes.EncryptionKeyEncrypted))
            {
                throw new Exception("The key container does not contain an encryption key.");
            }
            if (!_serializableKeyContainer.Keys.Any(k => k.Key == SerializableKeyContainer.KeyPurposes.RecoveryKeyEncrypted))
            {
                throw new Exception("The key container does not contain a recovery key.");
            }
            if (!_serializableKeyContainer.Keys.Any(k => k.Key == SerializableKeyContainer.KeyPurposes.PassphraseEncrypted))
            {
                throw new Exception("The key container does not contain a passphrase.");
            }

            // The encryption key needs a non-empty checksum and master-key protection. The
            // recovery key needs passphrase protection, and the passphrase needs a defined kind
            // and DPAPI protection.
            var key = _serializableKeyContainer.Keys[SerializableKeyContainer.KeyPurposes.EncryptionKeyEncrypted];
            if (string.IsNullOrEmpty(key.Checksum))
            {
                throw new Exception("The encryption key in the key container has no checksum.");
            }
            if (key.Mode != KeyMode.MasterKey)
            {
                throw new Exception("The encryption key in the key container is not protected by the master key.");
            }

            key = _serializableKeyContainer.Keys[SerializableKeyContainer.KeyPurposes.RecoveryKeyEncrypted];
            if (key.Mode != KeyMode.Passphrase)
            {
                throw new Exception("The recovery key in the key container is not protected by a passphrase.");
            }

            key = _serializableKeyContainer.Keys[SerializableKeyContainer.KeyPurposes.PassphraseEncrypted];
            // Enum.IsDefined also rejects numeric values that the JSON can carry but the enum does
            // not name.
            if (!key.PassphraseKind.HasValue || !Enum.IsDefined(typeof(PassphraseKind), key.PassphraseKind))
            {
                throw new Exception("The passphrase in the key container has an invalid kind.");
            }
            if (key.Mode != KeyMode.DPAPI)
            {
                throw new Exception("The passphrase in the key container is not protected by DPAPI.");
            }
        }

        public sealed class ReadonlyEncryptedKeyContainer : KeyDescription
        {
            private byte[] key;
            public ReadonlyEncryptedKeyContainer(byte[] key, KeyMode keyMode, byte[] checksum = null, PassphraseKind? passphraseKind = null, Guid? passphraseId = null)
                : base(keyMode, checksum, passphraseKind, passphraseId)
            {
                this.Key = key;
            }
            public byte[] Key
            {
                get { return key; }
                protected set { key = value; }
            }
        }
        public class KeyDescription
        {
            private PassphraseKind? passphraseKind;
            public KeyDescription(KeyMode keyMode, byte[] checksum = null, PassphraseKind? passphraseKind = null, Guid? passphraseId = null)
            {
                Mode = keyMode;
                Checksum = checksum;
                PassphraseKind = passphraseKind;
                Id = passphraseId;
            }
            public PassphraseKind? PassphraseKind
            {
                get { return passphraseKind; }
                protected set { passphraseKind = value; }
            }
            private KeyMode keyMode;
            public KeyMode Mode
            {
                get { return keyMode; }
                protected set { keyMode = value; }
            }
            private byte[] checksum;
            public byte[] Checksum
            {
                get { return checksum; }
                protected set { checksum = value; }
            }
            private Guid? _id;
            public Guid? Id
            {
                get { return _id; }
                protected set { _id = value; }
            }
        }

        /// <summary>
        /// Equals comparison by version and the ids of master key, recovery key and passphrase
        /// </summary>
        public bool EqualsByKeyId(KeyContainer keyContainer)
        {
            if (keyContainer == null)
            {
                throw new ArgumentNullException("keyContainer");
            }

            // A key missing in both containers counts as equal, because two null ids compare
            // equal. The encryption key id is not compared.
            return Version == keyContainer.Version &&
                (_masterKey?.Id == keyContainer._masterKey?.Id) &&
                (_recoveryKey?.Id == keyContainer._recoveryKey?.Id) &&
                (_passphrase?.Id == keyContainer._passphrase?.Id);
        }

        /// <summary>
        /// Open a KeyContainer from a file.
        /// </summary>
        /// <param name="filename">File to open</param>
        /// <returns>A deserialized KeyContainer object</returns>
        public static KeyContainer FromFile(string filename)
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException(filename);
            }
            // A missing file is reported as FileNotFoundException with the path as message, before
            // any parsing.
            return KeyContainer.FromContentsOfString(File.ReadAllText(filename));
        }

        /// <summary>
        /// Write the KeyContainer to a file path
        /// </summary>
        /// <param name="filename">Path of the file to write to</param>
        /// <returns>True on success, false otherwise</returns>
        public bool ArchiveToFile(string filename)
        {
            if (string.IsNullOrWhiteSpace(filename))
            {
                throw new ArgumentException("filename");
            }

            // An incomplete or inconsistent container throws here and is never written. False is
            // returned only when the file operations fail.
            ValidateKeyContainer(false);
            return SaveToFile(this.ToString(), filename);
        }

        /// <summary>
        /// Writes a KeyContainer to a file. The new container is first written to a temporary file and verified.
        /// An existing container is moved to a temporary backup file. Then the temporary file is moved to the
        /// target path and verified. Finally, all temporary and backup files of the container are deleted.
        /// </summary>
        /// <param name="keyContainer">KeyContainer to write</param>
        /// <param name="filePath">Target file for KeyContainer</param>
        /// <returns>True on success. False otherwise.</returns>
        private static bool SaveToFile(string keyContainer, string filePath)
        {
            // The new text is written beside the target and read back before the existing file is
            // touched, so a failed write leaves the current container in place.
            var temporaryLocation = GetInaccessibleTemporaryPath(filePath, TemporaryFileExtension);
            if (!Retry(
                () => WriteText(temporaryLocation, keyContainer),
                () => File.ReadAllText(temporaryLocation) == keyContainer))
            {
                Log.Default.Error("The new key container validity could NOT be established. Reason: Failed to write the new key container to temporary location! ('" + temporaryLocation + "')");
                return false;
            }

            var temporaryBackupLocation = default(string);
            var isBackupCreated = File.Exists(filePath);
            if (isBackupCreated)
            {
                // An unreadable or invalid existing container only produces a warning. It is still
                // moved to the backup path and replaced.
                if (!CanReadImmediately(filePath))
                {
                    Log.Default.Warning("The existing key container '" + filePath + "' could not be read. It will be replaced nonetheless.");
                }
                // File.Move throws when the destination exists, so the current file has to be
                // moved aside before the temporary file can take its name.
                temporaryBackupLocation = GetInaccessibleTemporaryPath(filePath, BackupFileExtension);
                if (!Retry(
                    () => File.Move(filePath, temporaryBackupLocation),
                    () => File.Exists(temporaryBackupLocation)))
                {
                    Log.Default.Error("The new key container validity could NOT be established. Reason: Failed to move existing key container to temporary location! (from '" + filePath + "' to '" + temporaryBackupLocation + "')");
                    return false;
                }
            }

            // If this move fails, false is returned and the old container stays at the backup
            // path, where HasNoTemporaryFiles still finds it.
            if (!Retry(
                () => { if (File.Exists(temporaryLocation)) { File.Move(temporaryLocation, filePath); } },
                () => File.ReadAllText(filePath) == keyContainer))
            {
                Log.Default.Error("The new key container validity could NOT be established. Reason: Failed to move the written key container to final location! (from '" + temporaryLocation + "' to '" + filePath + "')");
                return false;
            }
            Log.Default.Info("The new key container was saved to '" + filePath + "'. Validating ...");

            // On success every "<name>.NNN.bak" and "<name>.NNN.tmp" file is removed, including
            // leftovers from earlier failed saves. Failed deletions are only logged and true is
            // still returned.
            var writtenFiles1 = Directory.GetFiles(Path.GetDirectoryName(filePath), Path.GetFileName(filePath) + ".*." + KeyContainer.BackupFileExtension);
            var writtenFiles2 = Directory.GetFiles(Path.GetDirectoryName(filePath), Path.GetFileName(filePath) + ".*." + KeyContainer.TemporaryFileExtension);
            foreach (var file in writtenFiles1.Concat(writtenFiles2))
            {
                try
                {
                    File.Delete(file);
                }
                catch
                {
                    Log.Default.Warning("The file '" + file + "' could not be deleted. It will nonetheless be processed as though it had been deleted. RalviRio Client should continue to operate normally.");
                }
            }
            return true;
        }

        /// <summary>
        /// Checks that no temporary or backup files of a key container remain in the directory of the path submitted.
        /// </summary>
        /// <param name="filePathToKeyContainer">Path of the file to query</param>
        /// <returns>True if no such files exist, false otherwise</returns>
        public static bool HasNoTemporaryFiles(string filePathToKeyContainer)
        {
            var tempKeyContainers = Directory.GetFiles(Path.GetDirectoryName(filePathToKeyContainer), Path.GetFileName(filePathToKeyContainer) + ".*." + KeyContainer.BackupFileExtension);
            var backups = Directory.GetFiles(Path.GetDirectoryName(filePathToKeyContainer), Path.GetFileName(filePathToKeyContainer) + ".*." + KeyContainer.TemporaryFileExtension);
            // True only when neither pattern matches any file next to the container.
            return tempKeyContainers.Length == 0 && backups.Length == 0;
        }

        /// <summary>
        /// Performs a read or write I/O operation repeatedly (5 * 50ms + 3 * 500ms).
        /// </summary>
        /// <remarks>
        /// Normally, operations on the file system are very quick. However, files might be temporarily be locked by virus scans and similar technology.
        /// </remarks>
        private static bool Retry(Action ioOperation, Func<bool> validateResult)
        {
            const int exponentialRetries = 5;
            const int milliSecondsBetweenExponential = 50;
            const int retriesAfterExponential = 3;
            const int milliSecondsBetweenRetries = 500;

            if (ioOperation == null) { throw new ArgumentNullException("ioOperation"); }
            if (validateResult == null) { throw new ArgumentNullException("validateResult"); }

            // Runs at most 8 attempts. A validation result of false is retried like an exception.
            // The worst case sleeps 5 × 50 ms + 3 × 500 ms = 1750 ms, including the sleep after
            // the last failed attempt.
            for (var i = 0; i < exponentialRetries + retriesAfterExponential; i++)
            {
                try
                {
                    ioOperation();
                    if (validateResult())
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.WriteException("I/O-operation failed ...", ex);
                }
                // The first five failures wait 50 ms and the last three wait 500 ms.
                Thread.Sleep(i < exponentialRetries ? milliSecondsBetweenExponential : milliSecondsBetweenRetries);
            }

            return false;
        }

        private static void WriteText(string filePath, string fileContents)
        {
            var data = Encoding.UTF8.GetBytes(fileContents);
            // WriteThrough and Flush(true) push the bytes to disk before the caller reads the file
            // back for comparison.
            using (var fileStream = File.Create(filePath, 4096, FileOptions.WriteThrough))
            {
                fileStream.Write(data, 0, data.Length);
                fileStream.Flush(true);
                // The stream is left at the length that was written.
                fileStream.SetLength(fileStream.Length);
            }
        }

        /// <summary>
        /// Converts a KeyContainer from a string and validates it.
        /// </summary>
        internal static KeyContainer FromContentsOfString(string data)
        {
            KeyContainer keyContainer;
            try
            {
                // Only JSON serialization errors are wrapped with a readable message. Other
                // exceptions from parsing pass through unchanged.
                keyContainer = new KeyContainer(SerializableKeyContainer.FromString(data));
            }
            catch (Newtonsoft.Json.JsonSerializationException ex)
            {
                throw new Exception("The container could not be parsed. Reason: " + ex.Message);
            }
            // Every loaded container goes through the same completeness rules before it is
            // returned.
            keyContainer.ValidateKeyContainer(true);
            return keyContainer;
        }

        public override string ToString()
        {
            return _serializableKeyContainer.ToString();
        }
        /// <summary>
        /// Finds a file path using the given file extension and an iteration specifier such that no file exists at that path.
        /// </summary>
        /// <returns>Path to a new file in the directory given in filePath.</returns>
        internal static string GetInaccessibleTemporaryPath(string filePath, string extension)
        {
            // For "keys.json" and "tmp" this yields "keys.json.000.tmp" up to "keys.json.099.tmp".
            // The first name without an existing file is returned.
            const string iterator = ".{0:000}.{1}";
            for (var i = 0; i < 100; i++)
            {
                var temporaryLocation = filePath + string.Format(iterator, i, extension);
                if (!File.Exists(temporaryLocation))
                {
                    return temporaryLocation;
                }
            }
            // After 100 occupied names, writing stops here with an exception rather than returning
            // false.
            throw new Exception("There are already 100 temporary " + extension + " files. Please remove them and try again.");
        }

        /// <summary>
        /// Performs a read and parse operation without returning the result. This can be used to verify that I/O performance allows reading immediately.
        /// </summary>
        internal static bool CanReadImmediately(string filePath)
        {
            var parsed = default(string);
            // Each attempt reads the file and then parses and validates it. Any exception from the
            // parse counts as a failed attempt, which is retried.
            return Retry(
                () => parsed = File.ReadAllText(filePath),
                () =>
                {
                    try
                    {
                        KeyContainer.FromContentsOfString(parsed);
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                });
        }
    }
}
