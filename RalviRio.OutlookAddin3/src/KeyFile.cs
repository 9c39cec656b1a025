using RalviRio.Common.Security;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

/// <summary>
/// Serializable container for multiple serializable key entries
/// </summary>
sealed class KeyFile
{
    #region ----- Constants ------

    const string MasterKeyName = "masterkey";
    const string RecoveryKeyName = "recoverykey";
    const string EncryptionKeyName = "encryptionkey";
    const string PassphraseKeyName = "passphrasekey";

    #endregion

    #region ----- Properties -----

    /// <summary>
    /// Stored masterkey instance
    /// </summary>
    private KeyContainer.KeyEntry masterkeyInstance;

    /// <summary>
    /// Stored recoveryKey instance
    /// </summary>
    private KeyContainer.KeyEntry recoveryKeyInstance;

    /// <summary>
    /// Stored EncryptionKey instance
    /// </summary>
    private KeyContainer.KeyEntry encryptionKeyInstance;

    /// <summary>
    /// Stored passphrase instance
    /// </summary>
    private KeyContainer.KeyEntry passphraseInstance;

    /// <summary>
    /// Key container
    /// </summary>
    private KeyContainer keyContainer;

    /// <summary>
    /// Version that is currently supported by the addin
    /// </summary>
    internal const int CurrentVersion = 2;

    /// <summary>
    /// Version of this key container
    /// </summary>
    public int Version
    {
        get { return keyContainer.Version; }
    }

    /// <summary>
    /// Set the encrypted master key
    /// </summary>
    /// <param name="key">Encrypted master key</param>
    /// <param name="mode">Mode in which master key value <paramref name="key"/> is encrypted</param>
    public void SetEncryptedMasterKey(byte[] key, KeyMode mode)
    {
        masterkeyInstance = SetSerializableKey(MasterKeyName, key, mode);
    }

    /// <summary>
    /// Get the encrypted master key
    /// </summary>
    public EncryptedKeyData EncryptedMasterKey
    {
        get
        {
            // This requires the master key entry to exist and its Key to be valid Base64.
            return new EncryptedKeyData(Convert.FromBase64String(masterkeyInstance.Key), masterkeyInstance.Mode);
        }
    }

    /// <summary>
    /// Id of the current master key. Can be null.
    /// </summary>
    public Guid? MasterKeyId
    {
        get
        {
            // Returns null when no master key entry exists, instead of throwing like the other
            // getters.
            return masterkeyInstance != null ? masterkeyInstance.Id : default(Guid?);
        }
    }

    /// <summary>
    /// Set the encrypted recovery key
    /// </summary>
    /// <param name="key">Encrypted recovery key</param>
    /// <param name="mode">Mode in which recovery key value <paramref name="key"/> is encrypted</param>
    public void SetEncryptedRecoveryKey(byte[] key, KeyMode mode)
    {
        recoveryKeyInstance = SetSerializableKey(RecoveryKeyName, key, mode);
    }

    /// <summary>
    /// Get the encrypted recovery key
    /// </summary>
    public EncryptedKeyData EncryptedRecoveryKey
    {
        get
        {
            return new EncryptedKeyData(Convert.FromBase64String(recoveryKeyInstance.Key), recoveryKeyInstance.Mode);
        }
    }

    /// <summary>
    /// Set the encrypted passphrase
    /// </summary>
    /// <param name="passphrase">Encrypted passphrase</param>
    /// <param name="mode">Mode in which the passphrase <paramref name="passphrase"/> is encrypted</param>
    public void SetEncryptedPassphrase(byte[] passphrase, KeyMode mode, PassphraseKind? passphraseKind, Guid? id = null)
    {
        passphraseInstance = SetSerializableKey(PassphraseKeyName, passphrase, mode, passphraseKind, id);
    }

    /// <summary>
    /// Get a description of the passphrase
    /// </summary>
    public KeyDescriptor PassphraseDescription
    {
        get
        {
            // The checksum is always null here. Only the mode, kind and id are passed on.
            return new KeyDescriptor(passphraseInstance.Mode, null, passphraseInstance.PassphraseKind, passphraseInstance.Id);
        }
    }

    /// <summary>
    /// Get the encrypted passphrase
    /// </summary>
    public EncryptedKeyData EncryptedPassphrase
    {
        get { 
            return new EncryptedKeyData(Convert.FromBase64String(passphraseInstance.Key), passphraseInstance.Mode, null, passphraseInstance.PassphraseKind, passphraseInstance.Id);
        }
    }

    /// <summary>
    /// Truncate key if it is too long (max. 32 byte). Shorter keys will be used as they are. In case of truncation, high-order bytes are preserved.
    /// </summary>
    /// <param name="key">Key to be truncated</param>
    /// <returns>Truncated key</returns>
    private static byte[] TruncateKey(byte[] key)
    {
        // A 40-byte key keeps its first 32 bytes. A 16-byte key is copied unchanged.
        int keyLength = Math.Min(key.Length, 32);
        byte[] truncatedKey = new byte[keyLength];
        Array.Copy(key, truncatedKey, keyLength);
        return truncatedKey;
    }

    /// <summary>
    /// Set encryption key for the plugin
    /// </summary>
    /// <param name="unencryptedKey">Unencrypted key for the encryption plugin</param>
    public void SetEncryptionKeyForPlugin(byte[] unencryptedKey)
    {
        var encryptedKey = TruncateKey(unencryptedKey);

        // This key is DPAPI-protected and stored on the container itself, not as a named entry.
        // Each call also gives the container a new id and timestamp.
        keyContainer.Key = Convert.ToBase64String(CryptoProvider.DpapiProtector.EncryptDPAPI(encryptedKey));
        keyContainer.Id = Guid.NewGuid();
        keyContainer.Timestamp = DateTime.UtcNow;
    }

    /// <summary>
    /// Set the encrypted encryption key
    /// </summary>
    /// <param name="key">Encrypted encryption key</param>
    /// <param name="checksum">Checksum of unencrypted encryption key</param>
    public void SetEncryptedEncryptionKey(byte[] key, byte[] checksum)
    {
        encryptionKeyInstance = SetSerializableKey(EncryptionKeyName, key, KeyMode.MasterKey);
        // This must come after SetSerializableKey, because that call resets Checksum to null when
        // the entry changes.
        encryptionKeyInstance.Checksum = Convert.ToBase64String(checksum);
    }

    /// <summary>
    /// Get the encrypted encryption key
    /// </summary>
    public EncryptedKeyData EncryptedEncryptionKey
    {
        get
        {
            return new EncryptedKeyData(Convert.FromBase64String(encryptionKeyInstance.Key), encryptionKeyInstance.Mode, Convert.FromBase64String(encryptionKeyInstance.Checksum));
        }
    }

    /// <summary>
    /// Get checksum of encryption key
    /// </summary>
    public byte[] EncryptionKeyChecksum
    {
        get
        {
            // Throws if the checksum is null. It is null after the entry changed until
            // SetEncryptedEncryptionKey sets it again.
            return Convert.FromBase64String(encryptionKeyInstance.Checksum);
        }
    }

    public byte[] RecoveryKeyPassphrase
    {
        get
        {
            // Returns the stored passphrase bytes, still encrypted in the entry's mode.
            return Convert.FromBase64String(passphraseInstance.Key);
        }
    }

    #endregion

    /// <summary>
    /// Set a serializable key into this container. SerializableKey is created if it does not exist.
    /// Otherwise the serializable key is modified and its timestamp updated.
    /// </summary>        
    private KeyContainer.KeyEntry SetSerializableKey(
        string keyName,
        byte[] key,
        KeyMode mode,
        PassphraseKind? passphraseKind = null,
        Guid? id = null)
    {
        var serializedKey = Convert.ToBase64String(key);

        var keyEntry = GetSerializableKey(keyName);
        if (keyEntry == null)
        {
            keyEntry = new KeyContainer.KeyEntry();
            keyContainer.Keys.Add(keyName, keyEntry);
        }
        // Writing identical data leaves the entry untouched, so its id and timestamp stay the
        // same. A given id that differs from the stored one counts as a change; a null id never
        // does.
        if (serializedKey != keyEntry.Key ||
            mode != keyEntry.Mode ||
            passphraseKind != keyEntry.PassphraseKind ||
            (id != null && keyEntry.Id != id))
        {
            keyEntry.Key = serializedKey;
            // A caller-supplied id is kept; otherwise every change gets a fresh Guid.
            // IsCurrentComparedTo compares these ids, so any change to key, mode or kind makes two
            // files differ.
            keyEntry.Id = id != null ? id.GetValueOrDefault() : Guid.NewGuid();
            keyEntry.Timestamp = DateTime.UtcNow;
            keyEntry.Mode = mode;
            keyEntry.PassphraseKind = passphraseKind;
            // The checksum is cleared whenever the entry changes. Callers that need one must set
            // it afterwards, as SetEncryptedEncryptionKey does.
            keyEntry.Checksum = null;
        }

        return keyEntry;
    }

    /// <summary>
    /// Gets a key entry by key name if existing otherwise null
    /// </summary>
    /// <param name="keyName">Name of the key</param>
    /// <returns>Key or null if key does not exist</returns>
    private KeyContainer.KeyEntry GetSerializableKey(string keyName)
    {
        KeyContainer.KeyEntry keyEntry;
        keyContainer.Keys.TryGetValue(keyName, out keyEntry);
        return keyEntry;
    }

    /// <summary>
    /// Create a new key container
    /// </summary>
    public KeyFile()
    {
        keyContainer = new KeyContainer();
        keyContainer.Version = CurrentVersion;
        keyContainer.Id = Guid.NewGuid();
        keyContainer.Timestamp = DateTime.UtcNow;
    }

    /// <summary>
    /// Create key container from a existing <see cref="KeyContainer"/> instance.
    /// </summary>
    /// <param name="keyContainer"><see cref="KeyContainer"/> instance</param>
    internal KeyFile(KeyContainer keyContainer)
    {
        this.keyContainer = keyContainer;
        // Entries missing from the container leave the matching field null. The getters below then
        // throw until a setter is called.
        masterkeyInstance = GetSerializableKey(MasterKeyName);
        recoveryKeyInstance = GetSerializableKey(RecoveryKeyName);
        encryptionKeyInstance = GetSerializableKey(EncryptionKeyName);
        passphraseInstance = GetSerializableKey(PassphraseKeyName);
    }

    /// <summary>
    /// Return a copy of this container.
    /// </summary>        
    internal KeyFile Copy()
    {
        // The container is copied and the entries are looked up again, so the copy's fields refer
        // to the copied entries, not to this instance's.
        return new KeyFile(keyContainer.Copy());
    }

    /// <summary>
    /// Check if key container is valid. 
    /// </summary>
    /// <param name="checkSignature">Boolean flag if signature should be checked</param>
    /// <exception cref="Exception">If key container is not valid</exception>
    private void Validate(bool checkSignature)
    {
        keyContainer.Validate(checkSignature);

#pragma warning disable
        // ensure required keys masterkey, recoverykey, encryptionkey, passphrasekey exist and have the right type
        if (!keyContainer.Keys.Any(x => x.Key == MasterKeyName))
        {
            throw new Exception("Invalid key file. MasterKey is missing.");
        }
        if (!keyContainer.Keys.Any(x => x.Key == EncryptionKeyName))
        {
            throw new Exception("Invalid key file. EncryptionKey is missing.");
        }
        if (!keyContainer.Keys.Any(x => x.Key == RecoveryKeyName))
        {
            throw new Exception("Invalid key file. RecoveryKey is missing.");
        }
        if (!keyContainer.Keys.Any(x => x.Key == PassphraseKeyName))
        {
            throw new Exception("Invalid key file. PassphraseKey is missing.");
        }

        KeyContainer.KeyEntry encrKey = keyContainer.Keys[EncryptionKeyName];
        // The encryption key must have a checksum and be encrypted with the master key. The
        // recovery key must use Passphrase mode and the passphrase must use DPAPI mode.
        if (String.IsNullOrEmpty(encrKey.Checksum))
        {
            throw new Exception("Invalid key file. Encryption checksum missing.");
        }
        else if (encrKey.Mode != KeyMode.MasterKey)
        {
            throw new Exception("Invalid key file. Invalid encryption of EncryptionKey.");
        }

        KeyContainer.KeyEntry recKey = keyContainer.Keys[RecoveryKeyName];
        if (recKey.Mode != KeyMode.Passphrase)
        {
            throw new Exception("Invalid key file. Invalid encryption of RecoveryKey.");
        }

        KeyContainer.KeyEntry passKey = keyContainer.Keys[PassphraseKeyName];
        // Enum.IsDefined also rejects numeric values that have no named PassphraseKind member.
        if (!passKey.PassphraseKind.HasValue || !Enum.IsDefined(typeof(PassphraseKind), passKey.PassphraseKind))
        {
            throw new Exception("Invalid key file. PassphraseKind missing.");
        }
        else if (passKey.Mode != KeyMode.DPAPI)
        {
            throw new Exception("Invalid key file. Invalid encryption of PassphraseKey.");
        }
#pragma warning restore
    }

    /// <summary>
    /// Compare current instance with another key container
    /// </summary>
    /// <param name="container">Key container</param>
    /// <returns>
    /// True if version and ids of master, recovery and passphrase are equal. False otherwise
    /// </returns>
    public bool IsCurrentComparedTo(KeyFile container)
    {
        if (container == null) 
        {
            throw new ArgumentNullException("container");
        }
        // With the null-conditional comparisons, an entry that is missing in both files counts as
        // equal. An entry present in only one file makes them differ.
        return Version == container.Version
            && this.masterkeyInstance?.Id == container.masterkeyInstance?.Id
            && this.recoveryKeyInstance?.Id == container.recoveryKeyInstance?.Id
            && this.passphraseInstance?.Id == container.passphraseInstance?.Id;
    }

    /// <summary>
    /// Load KeyContainer from disk
    /// </summary>
    /// <param name="path">Path to the key file</param>
    /// <returns>Loaded key container</returns>
    /// <exception cref="Exception">Cannot open file</exception>
    public static KeyFile Load(string path)
    {
        if (!File.Exists(path))
        {
            throw new FileNotFoundException(path);
        }
        return KeyFile.FromString(File.ReadAllText(path));
    }

    /// <summary>
    /// Save key container to disk.
    /// Steps:
    /// First the new key contents are saved into an temporary key file.
    /// Then the old keyfile is renamed to a backup keyfile, after the temporary keyfile is renamed to a new keyfile.
    /// Afterwards the backup keyfile is deleted.
    /// </summary>
    /// <param name="path">Path to new key file</param>
    /// <returns>True, if the new key was saved. False, when saving a new key file have failed.</returns>
    public bool Save(string path)
    {
        if (String.IsNullOrWhiteSpace(path))
        {
            throw new ArgumentException("path");
        }
        // The signature is not checked when saving, but the required entries and their modes must
        // be valid. Otherwise an exception is thrown before anything is written.
        Validate(false);
        return SafelySave(this.ToString(), path);
    }

    /// <summary>
    /// Save a serializable keyContainer as a json string in the path provided.
    /// Follows a multistep approach to ensure the validity of the keyfile and prevent
    /// data loss.
    /// 
    /// Steps:
    /// First the backup file path is selected so that none of the previously created backup files are overwritten.
    /// Then the contents of the keyfile are written to a tmp file.
    /// Then the old keyfile is renamed to the backup file path.
    /// Then the tmp file is renamed to the keyfile path.
    /// Then all files ending with .bak or .tmp are deleted.
    /// </summary>
    private static bool SafelySave(string content, string path)
    {
        var tmpFile = NumberedFilePath(path, "tmp");
        // Success is judged by reading the file back and comparing it with the content, not only
        // by the write finishing without an exception.
        if (!RetryFileAction(() => WriteTextToDisk(tmpFile, content), () => File.ReadAllText(tmpFile).Equals(content)))
        {
            EventLogWriter.Error($"Writing of key file: Could not write tmp file {tmpFile}. Aborting.");
            return false;
        }

        if (File.Exists(path))
        {
            // An unreadable or invalid old file is only logged. It is still moved to a backup so
            // that the new content can replace it.
            if (!ValidateKeyFileWithRetry(path))
            {
                EventLogWriter.Warning(
                    $"Writing of key file: Old key file {path} could not be read or was invalid.");
            }

            // The backup gets the first free number, so backups left by earlier interrupted saves
            // are not overwritten.
            var bakFile = NumberedFilePath(path, "bak");
            if (!RetryFileAction(() => File.Move(path, bakFile), () => File.Exists(bakFile)))
            {
                EventLogWriter.Error($"Writing of key file: Could not rename original file {path} to {bakFile}. Aborting.");
                return false;
            }
        }

        // If this fails, the previous content survives only as the .bak file and no key file is at
        // the given path. False is returned and nothing is cleaned up.
        if (!RetryFileAction(() => File.Move(tmpFile, path), () => File.ReadAllText(path).Equals(content)))
        {
            EventLogWriter.Error($"Writing of key file: Could not rename tmp file {tmpFile} to {path}. Aborting.");
            return false;
        }

        EventLogWriter.Information($"Writing of key file: {path} successfully written.");
        // Cleanup runs only after a successful save. It removes every numbered backup and tmp file
        // for this path, including ones left by earlier runs. Any file that cannot be deleted is
        // logged, and true is still returned.
        var backupFilesToBeDeleted = Directory.GetFiles(Path.GetDirectoryName(path), Path.GetFileName(path) + ".*.bak");
        var tmpFilesToBeDeleted = Directory.GetFiles(Path.GetDirectoryName(path), Path.GetFileName(path) + ".*.tmp");
        foreach (var file in backupFilesToBeDeleted.Concat(tmpFilesToBeDeleted))
        {
            try
            {
                File.Delete(file);
            }
            catch
            {
                EventLogWriter.Warning($"Writing of key file: Could not delete backup / tmp file {file}.");
            }
        }
        return true;
    }

    /// <summary>
    /// Returns false while any numbered .bak or .tmp file exists for this path. Such leftovers
    /// remain after a save that stopped before its cleanup.
    /// </summary>
    public static bool AllowedToCreateKeyFile(string keyFilePath)
    {
        return Directory.GetFiles(Path.GetDirectoryName(keyFilePath), Path.GetFileName(keyFilePath) + ".*.bak").Length == 0
            && Directory.GetFiles(Path.GetDirectoryName(keyFilePath), Path.GetFileName(keyFilePath) + ".*.tmp").Length == 0;
    }

    /// <summary>
    /// Tries to execute the provided action which is eg moving or writing a file.
    /// If it fails it tries it again several time up to a defined limit of iterations.
    /// Intialliy it waits for a specified time between the retries. 
    /// If this is not successfull it keeps retrying but increases the waiting time between retries.
    /// </summary>
    private static bool RetryFileAction(Action action, Func<bool> checkSuccess)
    {
        const int shortIterationNumber = 5;
        const int shortLatency = 50; // in ms

        const int longIterationNumber = 3;
        const int longLatency = 500; // in ms

        if (action == null)
        {
            throw new ArgumentNullException(nameof(action));
        }

        if (checkSuccess == null)
        {
            throw new ArgumentNullException(nameof(checkSuccess));
        }

        // There are up to 8 attempts: 5 short and 3 long. A sleep follows every failed attempt,
        // including the last. The worst case is 5 × 50 + 3 × 500 = 1750 ms of waiting.
        for (int i = 0; i < shortIterationNumber + longIterationNumber; i++)
        {
            try
            {
                action();
                // A false check counts as a failure, just like an exception, so the action runs
                // again. The action must therefore be safe to repeat.
                if (checkSuccess())
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                DebugLog.ExceptionInContext("KeyContainer", e, "RetryFileAction", 430);
            }

            // Attempts 0–4 wait 50 ms each and attempts 5–7 wait 500 ms each.
            var latency = i < shortIterationNumber ? shortLatency : longLatency;
            Thread.Sleep(latency);
        }

        return false;
    }

    private static void WriteTextToDisk(string path, string content)
    {
        var bytes = Encoding.UTF8.GetBytes(content);
        // WriteThrough together with Flush(true) pushes the bytes to disk before the file is
        // renamed over the key file. File.Create truncates an existing tmp file.
        using (var fs = File.Create(path, 4096, FileOptions.WriteThrough))
        {
            fs.Write(bytes, 0, bytes.Length);
            fs.Flush(true);
            fs.SetLength(fs.Length);
        }
    }

    /// <summary>
    /// Creates a <see cref="KeyFile"/> from a <see cref="string"/> containing the content of a key file.
    /// </summary>
    /// <param name="str">Content of a key file</param>
    /// <returns>The key container</returns>
    internal static KeyFile FromString(string str)
    {
        KeyFile keyContainerCandidate;
        try
        {
            keyContainerCandidate = new KeyFile(KeyContainer.FromString(str));
        }
        catch (JsonSerializationException e)
        {
            // Only JSON serialization errors are wrapped here. Validation failures and other
            // exceptions propagate as thrown.
            throw new Exception("Cannot deserialize key file. " + e.Message);
        }
        // Loaded content is checked including the signature. Load goes through here, so it also
        // rejects invalid files.
        keyContainerCandidate.Validate(true);
        return keyContainerCandidate;
    }

    /// <summary>
    /// Returns the JSON string representation
    /// </summary>
    public override string ToString()
    {
        return keyContainer.ToString();
    }

    /// <summary>
    /// Returns the first path of the form pathPrefix.NN.extension that does not exist yet.
    /// </summary>
    /// <param name="pathPrefix">The path that exists already, eg. the path of the original file</param>
    /// <param name="extension">The extension of the new file</param>
    /// <returns>A path which will be a path that contains the pathPrefix and the newly added extension with a counter.</returns>
    internal static string NumberedFilePath(string pathPrefix, string extension)
    {
        for (int i = 0; i < 100; i++)
        {
            // For "keys.json" and "tmp" this yields "keys.json.00.tmp", then "keys.json.01.tmp" if
            // that one exists. The counter is two digits, 00–99.
            var candidatePath = pathPrefix + string.Format(".{0:00}.{1}", i, extension);
            if (!File.Exists(candidatePath))
            {
                return candidatePath;
            }
        }
        // All 100 names are taken. The exception propagates out of Save instead of returning
        // false.
        throw new Exception("Number of " + extension + " files exceeds limit (100).");
    }

    internal static bool ValidateKeyFileWithRetry(string keyFilePath)
    {
        var keyFileContent = "";
        // The check parses whatever the last read returned. A read that fails or yields invalid
        // content counts as a failed attempt and is retried.
        return RetryFileAction(() => keyFileContent = File.ReadAllText(keyFilePath),
            () => { try { FromString(keyFileContent); return true; }
        
            catch { return false; }});
    }

    /// <summary>
    /// Ecapsulates the encrypted key as well as information about the used mode (see <see cref="Key"/> and <see cref="Mode"/>)
    /// </summary>
    public class EncryptedKeyData : KeyDescriptor
    {
        /// <summary>
        /// Create a new EncryptedKeyData
        /// </summary>
        /// <param name="key">Encrypted Key</param>
        /// <param name="mode">Encryption mode</param>
        /// <param name="checksum">Checksum</param>
        /// <param name="passphraseKind">Kind of passphrase</param>
        /// <param name="id">ID of passphrase</param>
        public EncryptedKeyData(byte[] key, KeyMode mode, byte[] checksum = null, PassphraseKind? passphraseKind = null, Guid? id = null)
            : base(mode, checksum, passphraseKind, id)
        {
            this.Key = key;
        }

        /// <summary>
        /// Encrypted key
        /// </summary>
        public byte[] Key { get; protected set; }        
    }

    /// <summary>
    /// Describes encrypion mode of a key
    /// </summary>
    public class KeyDescriptor
    {
        /// <summary>
        /// Create a new KeyDescriptor
        /// </summary>
        /// <param name="mode">Encryption mode</param>
        /// <param name="checksum">Checksum</param>
        /// <param name="passphraseKind">Kind of passphrase</param>
        /// <param name="id">ID of passphrase</param>
        public KeyDescriptor(KeyMode mode, byte[] checksum = null, PassphraseKind? passphraseKind = null, Guid? id = null)
        {
            this.Mode = mode;
            this.Checksum = checksum;
            this.PassphraseKind = passphraseKind;
            this.Id = id;
        }

        /// <summary>
        /// Kind of passphrase used for encryption
        /// </summary>
        public PassphraseKind? PassphraseKind { get; protected set; }

        /// <summary>
        /// Encryption mode.
        /// </summary>
        public KeyMode Mode { get; protected set; }

        /// <summary>
        /// Checksum
        /// </summary>
        public byte[] Checksum { get; protected set; }

        /// <summary>
        /// Id
        /// </summary>
        public Guid? Id { get; protected set; }
    }
}
