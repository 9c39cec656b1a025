/*
 * Holds the server's settings as one process-wide object, loaded from a JSON file in the
 * application directory and saved back to it, with a separate binary form for streams. Loading
 * runs from Instance or LoadFromFile through ReadFromJsonFile into a ServiceConfiguration model,
 * and ReadFromConfigurationModel then copies each section that is present onto an object the
 * constructor has already filled with defaults. Save runs the other way through
 * WriteToConfigurationModel. Listener endpoints travel in the file as "host:port" strings, where
 * "*" stands for a null Host, and ConfigureEndpoint turns them back into endpoint settings.
 * Serialize and Deserialize write and read the same fields in one fixed order behind a signature,
 * apart from the JSON path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Newtonsoft.Json;

using RalviRio.Core;

/// <summary>
/// Process-wide server settings, read from and saved to RalviRioServer.json in the application
/// directory through the ServiceConfiguration model.
/// </summary>
sealed class ServerConfiguration
{
    #region Constants

    /// <summary>
    /// Built once from MSEnv.AppDir when the type is first used. Save, ReadFromJsonFile,
    /// LoadFromFile and ConfigurationFileExists all use this one path.
    /// </summary>
    protected static readonly string configFilePathJson = Path.Combine(MSEnv.AppDir, "RalviRioServer.json");

    /// <summary>
    /// These defaults are used in three places: the endpoint field initializers,
    /// InitializeEndpointDefaults, and the defaultPort passed to HostPort.Parse when a listen
    /// address is read.
    /// </summary>
    public static readonly int EndpointFastRpcDefaultPort = 8460;
    public static readonly int EndpointHttpsDefaultPort = 8462;
    public static readonly int EndpointApiViaHttpsDefaultPort = 8463;
    public static readonly int EndpointImapDefaultPort = 143;
    public static readonly int EndpointImapsDefaultPort = 993;
    /// <summary>
    /// Besides being the starting port, this value decides whether Save writes the challenge port
    /// into the file at all.
    /// </summary>
    public static readonly int EndpointLetsEncryptHTTP01ChallengeDefaultPort = 80;

    /// <summary>
    /// This is only the starting value of _version. Loading replaces it with whatever ConfigVersion
    /// the file holds, and nothing here compares the two.
    /// </summary>
    public static readonly int CurrentVersion = 1;

    /// <summary>
    /// Null members are left out of the written JSON, so absent sections come back as null on load
    /// and are skipped in ReadFromConfigurationModel.
    /// </summary>
    public static readonly JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
    {
        Formatting = Formatting.Indented,
        NullValueHandling = NullValueHandling.Ignore
    };

    /// <summary>
    /// Used only by the binary format below; the JSON file carries its own ConfigVersion instead.
    /// </summary>
    const string Signature = "SRVC5";

    #endregion

    #region Fields

    /// <summary>
    /// Starting at CurrentVersion means a default object written by Save records version 1.
    /// </summary>
    private int _version = ServerConfiguration.CurrentVersion;
    private string _installUser;
    private string _dataDirectory;
    private LogTarget _auditLogType;
    /// <summary>
    /// Null means the value was never set. It stays null after a JSON load without a
    /// VssWriterConfig section and after a binary read whose presence flag is false.
    /// </summary>
    private bool? _vssWriterEnabled;
    private bool _vssWriterExcludeIndexes;
    private bool _imapServerConnectionDebugLogEnabled;
    /// <summary>
    /// Assign through TlsCertificateThumbprint rather than directly, so the change hook runs.
    /// </summary>
    private string tlsCertificateThumbprint;
    /// <summary>
    /// Each endpoint object is created here with its default port, and the constructor then sets
    /// Enabled, Host and Port on these same objects.
    /// </summary>
    private ListenerEndpoint _endpointFastRpc = new ListenerEndpoint(EndpointFastRpcDefaultPort);
    private ListenerEndpoint _endpointHttps = new ListenerEndpoint(EndpointHttpsDefaultPort);
    private ListenerEndpoint _endpointApiViaHttps = new ListenerEndpoint(EndpointApiViaHttpsDefaultPort);
    private ListenerEndpoint _endpointImap = new ListenerEndpoint(EndpointImapDefaultPort);
    private ListenerEndpoint _endpointImaps = new ListenerEndpoint(EndpointImapsDefaultPort);
    private ListenerEndpoint _endpointLetsEncryptHTTP01Challenge = new ListenerEndpoint(EndpointLetsEncryptHTTP01ChallengeDefaultPort);

    private bool _safeMode;
    private bool _letsEncryptEnabled;
    private string _letsEncryptEmailAddress;
    private string _letsEncryptHostname;
    private byte[] _letsEncryptAccountPrivateKeyStaging;
    private byte[] _letsEncryptAccountPrivateKeyProduction;
    /// <summary>
    /// Stays null until a file or stream supplies at least one share.
    /// </summary>
    private List<NetworkShare> _networkShares;
    private Guid _outlookAppId;
    private Version _outlookAppVersion;
    private string _outlookAppHost;
    private string _outlookAppOptionalName;

    #endregion Fields

    #region Properties

    /// <summary>
    /// Because this property is named Version, ReadFromConfigurationModel has to write
    /// System.Version in full when it parses the Outlook app version.
    /// </summary>
    public int Version
    {
        get => _version;
        set => _version = value;
    }

    public string InstallUser
    {
        get => _installUser;
        set => _installUser = value;
    }

    /// <summary>
    /// RalviRio Server Data Directory
    /// </summary>
    public string DataDirectory
    {
        get => _dataDirectory;
        set => _dataDirectory = value;
    }

    public LogTarget AuditLogType
    {
        get => _auditLogType;
        set => _auditLogType = value;
    }

    public bool? VssWriterEnabled
    {
        get => _vssWriterEnabled;
        set => _vssWriterEnabled = value;
    }

    public bool VssWriterExcludeIndexes
    {
        get => _vssWriterExcludeIndexes;
        set => _vssWriterExcludeIndexes = value;
    }

    public bool ImapServerConnectionDebugLogEnabled
    {
        get => _imapServerConnectionDebugLogEnabled;
        set => _imapServerConnectionDebugLogEnabled = value;
    }

    public string TlsCertificateThumbprint
    {
        get => tlsCertificateThumbprint;
        set
        {
            tlsCertificateThumbprint = value;
            // Every assignment goes through the hook, including loads from file and stream,
            // whether or not the value actually changed.
            TlsCertificateThumbprintChanged(tlsCertificateThumbprint);
        }
    }

    public ListenerEndpoint EndpointFastRpc
    {
        get => _endpointFastRpc;
        // The setter is private, so outside code can change an endpoint's properties but cannot
        // swap the object itself. Only Deserialize replaces these objects.
        private set => _endpointFastRpc = value;
    }

    public ListenerEndpoint EndpointHttps
    {
        get => _endpointHttps;
        private set => _endpointHttps = value;
    }

    public ListenerEndpoint EndpointApiViaHttps
    {
        get => _endpointApiViaHttps;
        private set => _endpointApiViaHttps = value;
    }

    public ListenerEndpoint EndpointImap
    {
        get => _endpointImap;
        private set => _endpointImap = value;
    }

    public ListenerEndpoint EndpointImaps
    {
        get => _endpointImaps;
        private set => _endpointImaps = value;
    }

    public ListenerEndpoint EndpointLetsEncryptHTTP01Challenge
    {
        get => _endpointLetsEncryptHTTP01Challenge;
        private set => _endpointLetsEncryptHTTP01Challenge = value;
    }

    public bool SafeMode
    {
        get => _safeMode;
        set => _safeMode = value;
    }

    public bool LetsEncryptEnabled
    {
        get => _letsEncryptEnabled;
        set => _letsEncryptEnabled = value;
    }

    public string LetsEncryptEmailAddress
    {
        get => _letsEncryptEmailAddress;
        set => _letsEncryptEmailAddress = value;
    }

    public string LetsEncryptHostname
    {
        get => _letsEncryptHostname;
        set => _letsEncryptHostname = value;
    }

    public byte[] LetsEncryptAccountPrivateKeyStaging
    {
        get => _letsEncryptAccountPrivateKeyStaging;
        set => _letsEncryptAccountPrivateKeyStaging = value;
    }

    public byte[] LetsEncryptAccountPrivateKeyProduction
    {
        get => _letsEncryptAccountPrivateKeyProduction;
        set => _letsEncryptAccountPrivateKeyProduction = value;
    }

    public List<NetworkShare> NetworkShares
    {
        get => _networkShares;
        set => _networkShares = value;
    }

    public Guid OutlookAppId
    {
        get => _outlookAppId;
        set => _outlookAppId = value;
    }

    public Version OutlookAppVersion
    {
        get => _outlookAppVersion;
        set => _outlookAppVersion = value;
    }

    public string OutlookAppHost
    {
        get => _outlookAppHost;
        set => _outlookAppHost = value;
    }

    public string OutlookAppOptionalName
    {
        get => _outlookAppOptionalName;
        set => _outlookAppOptionalName = value;
    }
    #endregion

    #region Singleton

    /// <summary>
    /// The singleton instance of this class.
    /// </summary>
    private static ServerConfiguration instance;

    /// <summary>
    /// Each endpoint gets its enabled flag and port set before any file is read, so values missing
    /// from the file keep these defaults.
    /// </summary>
    protected ServerConfiguration() =>
        InitializeEndpointDefaults();

    /// <summary>
    /// After this runs, FastRpc, HTTPS and the challenge listener are enabled, and API, IMAP and
    /// IMAPS are off. All hosts are null, which Save writes as "*".
    /// </summary>
    void InitializeEndpointDefaults()
    {
        EndpointFastRpc.Enabled = true;
        EndpointFastRpc.Host = null;
        EndpointFastRpc.Port = ServerConfiguration.EndpointFastRpcDefaultPort;

        EndpointHttps.Enabled = true;
        EndpointHttps.Host = null;
        EndpointHttps.Port = ServerConfiguration.EndpointHttpsDefaultPort;

        EndpointApiViaHttps.Enabled = false;
        EndpointApiViaHttps.Host = null;
        EndpointApiViaHttps.Port = ServerConfiguration.EndpointApiViaHttpsDefaultPort;

        EndpointImap.Enabled = false;
        EndpointImap.Host = null;
        EndpointImap.Port = ServerConfiguration.EndpointImapDefaultPort;

        EndpointImaps.Enabled = false;
        EndpointImaps.Host = null;
        EndpointImaps.Port = ServerConfiguration.EndpointImapsDefaultPort;

        EndpointLetsEncryptHTTP01Challenge.Enabled = true;
        EndpointLetsEncryptHTTP01Challenge.Host = null;
        EndpointLetsEncryptHTTP01Challenge.Port = ServerConfiguration.EndpointLetsEncryptHTTP01ChallengeDefaultPort;
    }

    /// <summary>
    /// Returns the singleton instance of this class
    /// </summary>
    public static ServerConfiguration Instance
    {
        // Loads lazily on first access and throws if the file does not exist. The null check is
        // not locked, so two threads racing here can each build an instance.
        get
        {
            if (ServerConfiguration.instance == null)
            {
                var configuration = new ServerConfiguration();
                // If the read throws, instance is never assigned, so the next access tries the
                // file again.
                configuration.ReadFromJsonFile();
                instance = configuration;
            }

            return instance;
        }
    }

    public static bool ConfigurationFileExists() =>
        File.Exists(configFilePathJson);

    /// <summary>
    /// Unlike Instance, this returns a fresh object each time and leaves the singleton unchanged.
    /// </summary>
    public static ServerConfiguration LoadFromFile()
    {
        if (File.Exists(configFilePathJson))
        {
            var configuration = new ServerConfiguration();
            configuration.ReadFromJsonFile();
            return configuration;
        }
        else
        {
            throw new InvalidOperationException("Configuration file does not exist.");
        }
    }

    /// <summary>
    /// Always writes every section, including disabled listeners, so a saved file round-trips all
    /// endpoint settings.
    /// </summary>
    public void Save()
    {
        // A fresh model each time means only what WriteToConfigurationModel copies reaches the
        // file; unknown members from an earlier load are not kept.
        var model = new ServiceConfiguration();
        WriteToConfigurationModel(model);

        // Because null members are dropped here, null private keys and a missing share list do not
        // appear in the file.
        var serialized = JsonConvert.SerializeObject(model, jsonSerializerSettings);
        var textBytes = Encoding.UTF8.GetBytes(serialized);
        // Writes the UTF-8 bytes to the same path that ReadFromJsonFile reads with UTF-8.
        FileHelper.WriteBytesNonCached(configFilePathJson, textBytes);
    }

    private void ReadFromJsonFile()
    {
        if (!File.Exists(configFilePathJson))
        {
            throw new InvalidOperationException("Configuration file does not exist.");
        }

        var serialized = File.ReadAllText(configFilePathJson, Encoding.UTF8);
        // If the JSON cannot be parsed, Newtonsoft throws before any field is assigned, so this
        // object keeps its constructor defaults.
        var model = JsonConvert.DeserializeObject<ServiceConfiguration>(serialized, jsonSerializerSettings);
        ReadFromConfigurationModel(model);
    }

    #endregion

    #region Notifications

    /// <summary>
    /// Called from the TlsCertificateThumbprint setter after the field is updated, so thumbprint
    /// already holds the new value.
    /// </summary>
    protected void TlsCertificateThumbprintChanged(string thumbprint)
    {
    }

    #endregion Notifications

    #region Private Utility Methods

    /// <summary>
    /// A null listenAddress changes only Enabled. A host of "*" means any address and keeps Host
    /// null, which is how WriteToConfigurationModel writes "*" back out.
    /// </summary>
    protected static void ConfigureEndpoint(ListenerEndpoint endpoint, bool enabled, string listenAddress, int defaultPort)
    {
        // Enabled is set even when no address is given, which is how the IMAP and API sections can
        // switch a listener off without changing its port.
        endpoint.Enabled = enabled;

        if (listenAddress is not null)
        {
            var ep = HostPort.Parse(listenAddress, defaultPort, HostPort.ParseMode.Legacy);
            // A "*" host leaves Host at its current value, which is null on a freshly constructed
            // object. Whatever port was parsed is still taken.
            if (ep.Host != "*")
            {
                endpoint.Host = ep.Host;
            }
            endpoint.Port = ep.Port;
        }
    }

    private void ReadFromConfigurationModel(ServiceConfiguration model)
    {
        Version = model.ConfigVersion;

        // Top-level values are copied without null checks. Only the nested sections below are
        // guarded, and a missing section leaves the related fields at their defaults.
        SafeMode = model.SafeMode;
        InstallUser = model.InstallUser;
        DataDirectory = model.DataDirectory;
        AuditLogType = model.AuditLogType;
        ImapServerConnectionDebugLogEnabled = model.ImapServerConnectionDebugLogEnabled;
        // Without this section, VssWriterEnabled stays null and VssWriterExcludeIndexes stays
        // false.
        if (model.VssWriterConfig is not null)
        {
            VssWriterEnabled = model.VssWriterConfig.VssWriterEnabled;
            VssWriterExcludeIndexes = model.VssWriterConfig.VssWriterExcludeIndexes;
        }
        if (model.NetworkConfig is not null)
        {
            // This goes through the property, so the thumbprint change hook runs during load.
            TlsCertificateThumbprint = model.NetworkConfig.CertificateThumbprint;
            // FastRpc and HTTPS are always enabled on load; their file entries carry only an
            // address.
            ConfigureEndpoint(EndpointFastRpc, true, model.NetworkConfig.FastRpcListen, EndpointFastRpcDefaultPort);
            ConfigureEndpoint(EndpointHttps, true, model.NetworkConfig.SecureWebServerListen, EndpointHttpsDefaultPort);
            // A missing sub-section keeps the constructor defaults. For example, without
            // SecureApiWebServerConfig the API listener stays disabled on port 8463.
            if (model.NetworkConfig.SecureApiWebServerConfig is not null)
            {
                ConfigureEndpoint(EndpointApiViaHttps, model.NetworkConfig.SecureApiWebServerConfig.Enabled,
                    model.NetworkConfig.SecureApiWebServerConfig.Listen, EndpointApiViaHttpsDefaultPort);
            }
            if (model.NetworkConfig.ImapServerConfig is not null)
            {
                ConfigureEndpoint(EndpointImap, model.NetworkConfig.ImapServerConfig.Enabled,
                    model.NetworkConfig.ImapServerConfig.Listen, EndpointImapDefaultPort);
            }
            if (model.NetworkConfig.SecureImapServerConfig is not null)
            {
                ConfigureEndpoint(EndpointImaps, model.NetworkConfig.SecureImapServerConfig.Enabled,
                    model.NetworkConfig.SecureImapServerConfig.Listen, EndpointImapsDefaultPort);
            }
        }
        // Only the challenge port comes from the file. The challenge endpoint's Enabled and Host
        // stay at their constructor values.
        if (model.LetsEncryptConfig is not null)
        {
            LetsEncryptEnabled = model.LetsEncryptConfig.LetsEncryptEnabled;
            LetsEncryptEmailAddress = model.LetsEncryptConfig.LetsEncryptEmailAddress;
            LetsEncryptHostname = model.LetsEncryptConfig.LetsEncryptHostname;
            LetsEncryptAccountPrivateKeyStaging = model.LetsEncryptConfig.LetsEncryptAccountPrivateKeyStaging;
            LetsEncryptAccountPrivateKeyProduction = model.LetsEncryptConfig.LetsEncryptAccountPrivateKeyProduction;
            // The challenge port is stored only when it differs from 80, so a missing value leaves
            // the default.
            if (model.LetsEncryptConfig.LetsEncryptHTTP01ChallengePort.HasValue)
            {
                EndpointLetsEncryptHTTP01Challenge.Port = model.LetsEncryptConfig.LetsEncryptHTTP01ChallengePort.Value;
            }
        }
        // A null list in the model leaves the current value, so an object that already has shares
        // keeps them.
        if (model.NetworkShares is not null)
        {
            NetworkShares = model.NetworkShares;
        }
        if (model.OutlookAppConfig is not null)
        {
            // Id, Host and OptionalName are copied as they are, even when null.
            OutlookAppId = model.OutlookAppConfig.Id;
            // An unparsable version string is ignored and the previous value stays.
            if (System.Version.TryParse(model.OutlookAppConfig.Version, out var version))
            {
                OutlookAppVersion = version;
            }
            OutlookAppHost = model.OutlookAppConfig.Host;
            OutlookAppOptionalName = model.OutlookAppConfig.OptionalName;
        }
    }

    private void WriteToConfigurationModel(ServiceConfiguration model)
    {
        model.ConfigVersion = Version;
        model.SafeMode = SafeMode;
        model.InstallUser = InstallUser;
        model.DataDirectory = DataDirectory;
        model.AuditLogType = AuditLogType;
        model.ImapServerConnectionDebugLogEnabled = ImapServerConnectionDebugLogEnabled;
        // This section is always created, so on reload VssWriterConfig is non-null and both VSS
        // values are overwritten.
        model.VssWriterConfig = new VssSettings
        {
            VssWriterEnabled = VssWriterEnabled,
            VssWriterExcludeIndexes = VssWriterExcludeIndexes
        };
        model.NetworkConfig = new NetworkSettings
        {
            FastRpcListen = $"{EndpointFastRpc.Host ?? "*"}:{EndpointFastRpc.Port}",
            SecureWebServerListen = $"{EndpointHttps.Host ?? "*"}:{EndpointHttps.Port}",
            CertificateThumbprint = TlsCertificateThumbprint,
            ImapServerConfig = new ListenerConfig
            {
                Enabled = EndpointImap.Enabled,
                Listen = $"{EndpointImap.Host ?? "*"}:{EndpointImap.Port}"
            },
            SecureApiWebServerConfig = new ListenerConfig
            {
                Enabled = EndpointApiViaHttps.Enabled,
                Listen = $"{EndpointApiViaHttps.Host ?? "*"}:{EndpointApiViaHttps.Port}"
            },
            SecureImapServerConfig = new ListenerConfig
            {
                Enabled = EndpointImaps.Enabled,
                Listen = $"{EndpointImaps.Host ?? "*"}:{EndpointImaps.Port}"
            }
        };
        // The section is written every time. Because it is always present, a reload overwrites
        // LetsEncryptEnabled, the email address and the hostname.
        model.LetsEncryptConfig = new LetsEncryptSettings();
        model.LetsEncryptConfig.LetsEncryptEnabled = LetsEncryptEnabled;
        model.LetsEncryptConfig.LetsEncryptEmailAddress = LetsEncryptEmailAddress;
        model.LetsEncryptConfig.LetsEncryptHostname = LetsEncryptHostname;
        // A null key is left unset on the model and then dropped by the null-ignoring serializer.
        if (LetsEncryptAccountPrivateKeyStaging is not null)
        {
            model.LetsEncryptConfig.LetsEncryptAccountPrivateKeyStaging = LetsEncryptAccountPrivateKeyStaging;
        }
        if (LetsEncryptAccountPrivateKeyProduction is not null)
        {
            model.LetsEncryptConfig.LetsEncryptAccountPrivateKeyProduction = LetsEncryptAccountPrivateKeyProduction;
        }
        // Writing the port only when it is not 80 keeps the default out of the file, matching the
        // HasValue check on read.
        if (EndpointLetsEncryptHTTP01Challenge.Port != EndpointLetsEncryptHTTP01ChallengeDefaultPort)
        {
            model.LetsEncryptConfig.LetsEncryptHTTP01ChallengePort = EndpointLetsEncryptHTTP01Challenge.Port;
        }
        // An empty list is not written, so on reload NetworkShares keeps its previous value, null
        // on a fresh object.
        if (NetworkShares is not null && NetworkShares.Count > 0)
        {
            model.NetworkShares = NetworkShares;
        }
        // Always written, so on reload Id, Host and OptionalName are overwritten and the version
        // is parsed again.
        model.OutlookAppConfig = new OutlookAppSettings();
        model.OutlookAppConfig.Id = OutlookAppId;
        // Version.Build is -1 when the version has only two parts. So new Version(1, 4) becomes
        // "1.4", while new Version(1, 4, 2, 7) becomes "1.4.2" and loses its Revision.
        model.OutlookAppConfig.Version = OutlookAppVersion?.ToString(OutlookAppVersion.Build < 0 ? 2 : 3);
        model.OutlookAppConfig.Host = OutlookAppHost;
        model.OutlookAppConfig.OptionalName = OutlookAppOptionalName;
    }

    #endregion Private Utility Methods

    #region Binary Serializtion

    /// <summary>
    /// The field order is the binary format and must match Deserialize one for one; add fields only
    /// together with a new signature.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        // RequireSignature in Deserialize checks this marker before any field is read.
        BinaryStreamHelper.WriteSignature(writer, Signature);
        BinaryWriteHelper.MSWriteVInt32(writer, this.Version);
        BinaryWriteHelper.MSWriteString(writer, this.InstallUser);
        BinaryWriteHelper.MSWriteString(writer, this.DataDirectory);
        // The enum is stored as a 32-bit int, and Deserialize casts it back without checking the
        // range.
        writer.Write((int)this.AuditLogType);
        // The presence flag comes first, so the reader knows whether one more boolean follows. A
        // null value costs a single false byte.
        writer.Write(this.VssWriterEnabled.HasValue);
        if (this.VssWriterEnabled.HasValue)
        {
            writer.Write(this.VssWriterEnabled.Value);
        }
        // Reads the backing field directly; it holds the same value that the property returns.
        writer.Write((bool)this._vssWriterExcludeIndexes);
        writer.Write(this.ImapServerConnectionDebugLogEnabled);
        writer.Write(this.SafeMode);
        writer.Write(this.LetsEncryptEnabled);
        BinaryWriteHelper.MSWriteString(writer, this.LetsEncryptEmailAddress);
        BinaryWriteHelper.MSWriteString(writer, this.LetsEncryptHostname);
        BinaryWriteHelper.MSWriteBytes(writer, this.LetsEncryptAccountPrivateKeyStaging);
        BinaryWriteHelper.MSWriteBytes(writer, this.LetsEncryptAccountPrivateKeyProduction);
        BinaryWriteHelper.MSWriteString(writer, this.TlsCertificateThumbprint);
        // Each endpoint writes its own fields. The six calls must stay in the same order as the
        // six ListenerEndpoint.Deserialize calls.
        EndpointFastRpc.Serialize(writer);
        EndpointHttps.Serialize(writer);
        EndpointApiViaHttps.Serialize(writer);
        EndpointImap.Serialize(writer);
        EndpointImaps.Serialize(writer);
        EndpointLetsEncryptHTTP01Challenge.Serialize(writer);
        // The share count is always written, 0 when the list is null, so the reader can always
        // read it.
        BinaryWriteHelper.MSWriteVInt32(writer, this.NetworkShares?.Count ?? 0);
        if (NetworkShares is not null && NetworkShares.Count > 0)
        {
            foreach (var networkShare in NetworkShares)
            {
                // Only SharePath is written; any other data on a NetworkShare is not carried in
                // the binary form.
                BinaryWriteHelper.MSWriteSafeShortString(writer, networkShare.SharePath);
            }
        }
    }

    /// <summary>
    /// A count of 0 leaves NetworkShares null rather than an empty list. Only SharePath of each
    /// share is carried.
    /// </summary>
    public static ServerConfiguration Deserialize(BinaryReader reader)
    {
        // The constructor defaults are overwritten by the stream, and the six endpoints are
        // replaced outright.
        var cfg = new ServerConfiguration();

        BinaryStreamHelper.RequireSignature(reader, Signature);
        cfg.Version = BinaryReadHelper.MSReadVInt32(reader);
        cfg.InstallUser = BinaryReadHelper.MSReadString(reader);
        cfg.DataDirectory = BinaryReadHelper.MSReadString(reader);
        cfg.AuditLogType = (LogTarget)reader.ReadInt32();
        // A false presence flag skips the value and leaves VssWriterEnabled null.
        if (reader.ReadBoolean()) cfg.VssWriterEnabled = reader.ReadBoolean();
        cfg.VssWriterExcludeIndexes = reader.ReadBoolean();
        cfg.ImapServerConnectionDebugLogEnabled = reader.ReadBoolean();
        cfg.SafeMode = reader.ReadBoolean();
        cfg.LetsEncryptEnabled = reader.ReadBoolean();
        cfg.LetsEncryptEmailAddress = BinaryReadHelper.MSReadString(reader);
        cfg.LetsEncryptHostname = BinaryReadHelper.MSReadString(reader);
        cfg.LetsEncryptAccountPrivateKeyStaging = BinaryReadHelper.MSReadBytes(reader);
        cfg.LetsEncryptAccountPrivateKeyProduction = BinaryReadHelper.MSReadBytes(reader);
        // Assigning through the property runs the thumbprint change hook on the new object.
        cfg.TlsCertificateThumbprint = BinaryReadHelper.MSReadString(reader);
        // These replace the default endpoint objects through the private setters, so nothing from
        // InitializeEndpointDefaults survives for the endpoints.
        cfg.EndpointFastRpc = ListenerEndpoint.Deserialize(reader);
        cfg.EndpointHttps = ListenerEndpoint.Deserialize(reader);
        cfg.EndpointApiViaHttps = ListenerEndpoint.Deserialize(reader);
        cfg.EndpointImap = ListenerEndpoint.Deserialize(reader);
        cfg.EndpointImaps = ListenerEndpoint.Deserialize(reader);
        cfg.EndpointLetsEncryptHTTP01Challenge = ListenerEndpoint.Deserialize(reader);
        // For example, a count of 2 reads two share paths. A count of 0 or less reads none and
        // leaves NetworkShares null.
        var count = BinaryReadHelper.MSReadVInt32(reader);
        if (0 < count)
        {
            cfg.NetworkShares = new List<NetworkShare>();
            for (int i = 1; i <= count; i++)
            {
                cfg.NetworkShares.Add(new NetworkShare()
                {
                    SharePath = BinaryReadHelper.MSReadSafeShortString(reader)
                });
            }
        }

        // The returned object is not stored as the singleton.
        return cfg;
    }
    #endregion Binary Serializtion

    /// <summary>
    /// Replaces the singleton with defaults without reading the file.
    /// </summary>
    public static void Initialize() => instance = new ServerConfiguration();
}
