/*
 * Derives the stages of a TLS 1.3 key schedule and wraps each stage in a `KeyScheduleResult`
 * holding secrets, active and inactive AEAD encryptor and decryptor, hash algorithm id and cipher
 * suite. Apart from the early-data start, each stage method takes the previous result and builds
 * the next one from it, so callers thread results through in order: early data, limited handshake,
 * full handshake, application, then resumption or traffic-key regeneration. Secrets come from the
 * injected deriver's `Extract`, `DeriveSecret` and `ExpandLabel`. Keys and IVs are expanded from
 * the traffic secrets at sizes the AEAD provider reports for the cipher suite.
 */
using System;
using Rebex.Net.Tls13.CryptoServices.Extensions;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.HandshakeProtocol;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.CryptoServices.KeySchedule
{
  internal class KeyScheduleService : IKeyScheduleService, IDisposable
  {
    /// <summary>
    /// Bundles the previous result, the target stage type, the cipher suite, the new base secret
    /// and the hash instance. Regeneration uses it directly because it already has the traffic
    /// secrets.
    /// </summary>
    private class CreateKeyScheduleParams
    {
      public CreateKeyScheduleParams(KeyScheduleResultBase lastKeyScheduleResult, KeyScheduleType type, StandardCipherSuite cipherSuite, BaseSecret newBaseSecret, HashingAlgorithm hashingAlgorithm)
      {
        LastKeyScheduleResult = lastKeyScheduleResult;
        Type = type;
        CipherSuite = cipherSuite;
        NewBaseSecret = newBaseSecret;
        HashingAlgorithm = hashingAlgorithm;
      }

      public KeyScheduleResultBase LastKeyScheduleResult { get; private set; }

      public KeyScheduleType Type { get; private set; }

      public StandardCipherSuite CipherSuite { get; private set; }

      public BaseSecret NewBaseSecret { get; private set; }

      public HashingAlgorithm HashingAlgorithm { get; private set; }
    }

    /// <summary>
    /// Adds the transcript hash service and the client and server labels needed to derive fresh
    /// traffic secrets from the new base secret.
    /// </summary>
    private class CreateKeyScheduleParamsEx : CreateKeyScheduleParams
    {
      public CreateKeyScheduleParamsEx(KeyScheduleResultBase lastKeyScheduleResult, KeyScheduleType type, IHashService hashService, StandardCipherSuite cipherSuite, BaseSecret newBaseSecret, HashingAlgorithm hashingAlgorithm, Label clientLabel, Label serverLabel)
        : base(lastKeyScheduleResult, type, cipherSuite, newBaseSecret, hashingAlgorithm)
      {
        HashService = hashService;
        ClientLabel = clientLabel;
        ServerLabel = serverLabel;
      }

      public IHashService HashService { get; private set; }

      public Label ClientLabel { get; private set; }

      public Label ServerLabel { get; private set; }
    }

    public KeyScheduleService(IKeyScheduleDeriver deriver, IHandshakeSecretDeriverProvider handshakeSecretDeriverProvider, IHashServiceProvider hashServiceProvider, IAeadTransformProvider aeadTransformProvider)
    {
      if (deriver == null)
        throw new ArgumentNullException("deriver");

      if (handshakeSecretDeriverProvider == null)
        throw new ArgumentNullException("handshakeSecretDeriverProvider");

      if (hashServiceProvider == null)
        throw new ArgumentNullException("hashServiceProvider");

      if (aeadTransformProvider == null)
        throw new ArgumentNullException("aeadTransformProvider");

      _deriver = deriver;
      _handshakeSecretDeriverProvider = handshakeSecretDeriverProvider;
      _hashServiceProvider = hashServiceProvider;
      _aeadTransformProvider = aeadTransformProvider;
    }

    /// <summary>
    /// Starts a schedule from a PSK alone, with no previous result. The result carries base, client
    /// early-traffic and binder secrets but no encryptor or decryptor and an undefined cipher
    /// suite.
    /// </summary>
    public KeyScheduleResultBase GenerateClientEarlyTrafficSecret(EndPointRole role, InputKeyingMaterial psk, IHashService hashService)
    {
      ThrowIfDisposed();

      if (role == EndPointRole.Undefined)
        throw new ArgumentException("role");

      if (!psk.IsValid)
        throw new ArgumentException("psk");

      if (hashService == null)
        throw new ArgumentNullException("hashService");

      // The hash instance is disposed when this block ends; the result stores only its algorithm
      // id.
      using (var createdHash = createHashAlgorithm(hashService))
      {
        // An all-zero salt of hash length seeds the first extraction.
        var zeros = PreBaseSecret.Empty(hashService.HashSizeInBytes);
        // An empty PSK key is replaced by zeros of hash length, e.g. 32 bytes for a 32-byte hash,
        // so extraction always receives key material of the expected size.
        var actualPsk = psk.Key.IsEmpty ? new InputKeyingMaterial(new byte[hashService.HashSizeInBytes]) : psk;
        var extractSecret = _deriver.Extract(new KeyScheduleExtractParameters(zeros, actualPsk, hashService.HashSizeInBytes, createdHash));
        var baseSecret = new BaseSecret(extractSecret, createdHash.GetHashSizeInBytes());
        // The client early-traffic secret binds to the transcript hash as it stands at this call.
        var clientSecret = new ClientSecret(_deriver.DeriveSecret(new KeyScheduleDeriverParameters(baseSecret, HandshakeConstants.ClientEarlyTrafficLabel, hashService.CurrentHash, createdHash)), createdHash.GetHashSizeInBytes());
        // Unlike the client secret, the binder secret uses the hash of an empty input as context,
        // so it does not depend on the transcript.
        var binderSecret = new BinderSecret(_deriver.DeriveSecret(new KeyScheduleDeriverParameters(baseSecret, HandshakeConstants.ResBinderLabel, hashService.EmptyArrayHash, createdHash)), createdHash.Algorithm.GetHashSizeInBytes());
        // Server and resumption secrets stay empty at this stage.
        var secrets = new KeyScheduleSecrets(baseSecret, clientSecret, new ServerSecret(), binderSecret, new ResumptionSecret());
        var result = new KeyScheduleResult(role, KeyScheduleType.EarlyData, Optional<IAeadEncryptor>.None, Optional<IAeadDecryptor>.None, secrets, createdHash.Algorithm, StandardCipherSuite.Undefined);
        return result.WithDisabledDispose();
      }
    }

    /// <summary>
    /// Adds a resumption secret derived from the application base secret and the current transcript
    /// hash. Everything else, including the encryptor and decryptor, is copied from the previous
    /// result.
    /// </summary>
    public KeyScheduleResultBase GenerateResumptionMasterSecret(KeyScheduleResultBase lastKeyScheduleResult, IHashService hashService)
    {
      ThrowIfDisposed();

      checkDeriveArguments(lastKeyScheduleResult, hashService);
      // Only an application-stage result may be passed; any other stage throws.
      if (lastKeyScheduleResult.Type != KeyScheduleType.Application)
        throw new ArgumentException("lastKeyScheduleResult");

      var lastSecrets = lastKeyScheduleResult.Secrets;
      ResumptionSecret resumptionMasterSecret;
      // The hash comes from the previous result's algorithm id rather than from `hashService`.
      using (var createdHash = createHashAlgorithm(lastKeyScheduleResult.HashingAlgorithmId))
      {
        resumptionMasterSecret = new ResumptionSecret(_deriver.DeriveSecret(new KeyScheduleDeriverParameters(lastSecrets.BaseSecret, HandshakeConstants.ResMasterLabel, hashService.CurrentHash, createdHash)), createdHash.GetHashSizeInBytes());
      }

      var secrets = new KeyScheduleSecrets(lastSecrets.BaseSecret, lastSecrets.ClientSecret, lastSecrets.ServerSecret, lastSecrets.BinderSecret, resumptionMasterSecret);
      var result = new KeyScheduleResult(lastKeyScheduleResult.EndPointRole, KeyScheduleType.Application, lastKeyScheduleResult.Encryptor, lastKeyScheduleResult.Decryptor, secrets, lastKeyScheduleResult.HashingAlgorithmId, lastKeyScheduleResult.CipherSuite);
      return result.WithDisabledDispose();
    }

    /// <summary>
    /// Builds the handshake stage, returned as `HandshakeLimited` so that one direction's cipher
    /// waits in an inactive slot until `UpgradeToFullHandshakeSecrets` is called.
    /// </summary>
    public KeyScheduleResultBase GenerateHandshakeSecrets(KeyScheduleResultBase lastKeyScheduleResult, IHashService hashService, Optional<PrivatePublicKeyPair> privatePublicKeyPair, NamedGroup? namedGroup, StandardCipherSuite cipherSuite)
    {
      ThrowIfDisposed();

      checkDeriveArguments(lastKeyScheduleResult, hashService);
      using (var createdHash = createHashAlgorithm(hashService))
      {
        var lastKeyScheduleSecrets = lastKeyScheduleResult.Secrets;
        // The previous base secret is first passed through `DerivedLabel` with an empty-input
        // hash, and the result becomes the salt for the new extraction.
        var newPreBaseSecret = deriveNewPreBaseSecret(lastKeyScheduleSecrets.BaseSecret, createdHash, hashService);
        // With a key pair, the key-exchange deriver produces the handshake secret; without one,
        // zeros are extracted as in PSK-only mode. `namedGroup` must have a value whenever a key
        // pair is given, or `.Value` throws.
        var newBaseSecret = new BaseSecret(privatePublicKeyPair.Match(pair => deriveEcdheHandshakeSecret(hashService, pair, namedGroup.Value, newPreBaseSecret), () => derivePskOnlyHandshakeSecret(hashService, newPreBaseSecret, createdHash)), createdHash.GetHashSizeInBytes());
        return createKeyScheduleResult(new CreateKeyScheduleParamsEx(lastKeyScheduleResult, KeyScheduleType.HandshakeLimited, hashService, cipherSuite, newBaseSecret, createdHash, HandshakeConstants.ClientHandshakeTrafficLabel, HandshakeConstants.ServerHandshakeTrafficLabel));
      }
    }

    /// <summary>
    /// Turns a `HandshakeLimited` result into `Handshake` by moving the waiting cipher into its
    /// active slot. No new secrets are derived.
    /// </summary>
    public KeyScheduleResultBase UpgradeToFullHandshakeSecrets(KeyScheduleResultBase lastKeyScheduleResult)
    {
      if (lastKeyScheduleResult == null)
        throw new ArgumentNullException("lastKeyScheduleResult");

      if (lastKeyScheduleResult.Type != KeyScheduleType.HandshakeLimited && lastKeyScheduleResult.Type != KeyScheduleType.Handshake)
        throw new ArgumentException("lastKeyScheduleResult");

      // An already upgraded result is returned as is, so calling this twice is harmless.
      if (lastKeyScheduleResult.Type == KeyScheduleType.Handshake)
        return lastKeyScheduleResult;

      // A client moves its inactive encryptor to active and keeps its decryptor. A server keeps
      // its encryptor and activates its inactive decryptor.
      var isClientEndPoint = (lastKeyScheduleResult.EndPointRole == EndPointRole.Client);
      var lastSchedule = lastKeyScheduleResult.Secrets;
      // Binder and resumption secrets are reset to empty here, while the handshake secrets are
      // kept.
      return new KeyScheduleResult(lastKeyScheduleResult.EndPointRole, KeyScheduleType.Handshake, isClientEndPoint ? lastKeyScheduleResult.InactiveEncryptor : lastKeyScheduleResult.Encryptor, isClientEndPoint ? lastKeyScheduleResult.Decryptor: lastKeyScheduleResult.InactiveDecryptor, new KeyScheduleSecrets(lastSchedule.BaseSecret, lastSchedule.ClientSecret, lastSchedule.ServerSecret, new BinderSecret(), new ResumptionSecret()), lastKeyScheduleResult.HashingAlgorithmId, lastKeyScheduleResult.CipherSuite).WithDisabledDispose();
    }

    /// <summary>
    /// Builds the application stage. The handshake base secret is passed through `DerivedLabel`,
    /// zeros are extracted with it as salt, and client and server application-traffic secrets are
    /// derived from the current transcript hash.
    /// </summary>
    public KeyScheduleResultBase GenerateApplicationSecrets(KeyScheduleResultBase lastKeyScheduleResult, IHashService hashService)
    {
      ThrowIfDisposed();

      checkDeriveArguments(lastKeyScheduleResult, hashService);
      using (var createdHash = createHashAlgorithm(lastKeyScheduleResult.HashingAlgorithmId))
      {
        var pBase = deriveNewPreBaseSecret(lastKeyScheduleResult.Secrets.BaseSecret, createdHash, hashService);
        // The input keying material is zero-filled with hash length, so the new base secret
        // depends only on the previous base secret.
        var baseSecret = new BaseSecret(_deriver.Extract(new KeyScheduleExtractParameters(pBase, new InputKeyingMaterial(new byte[hashService.HashSizeInBytes]), hashService.HashSizeInBytes, createdHash)), createdHash.GetHashSizeInBytes());
        return createKeyScheduleResult(new CreateKeyScheduleParamsEx(lastKeyScheduleResult, KeyScheduleType.Application, hashService, lastKeyScheduleResult.CipherSuite, baseSecret, createdHash, HandshakeConstants.ClientApplicationTrafficLabel, HandshakeConstants.ServerApplicationTrafficLabel));
      }
    }

    /// <summary>
    /// Rolls both application traffic secrets forward and rebuilds keys, IVs and ciphers from them.
    /// The base secret, cipher suite and hash id are taken unchanged from the previous result.
    /// </summary>
    public KeyScheduleResultBase RegenerateApplicationSecrets(KeyScheduleResultBase lastKeyScheduleResult)
    {
      ThrowIfDisposed();

      var lastSecrets = lastKeyScheduleResult.Secrets;
      using (var createdHash = createHashAlgorithm(lastKeyScheduleResult.HashingAlgorithmId))
      {
        var newClientSecret = expandTrafficUpdateLabel(lastSecrets.ClientSecret, createdHash);
        var newServerSecret = expandTrafficUpdateLabel(lastSecrets.ServerSecret, createdHash);
        // The plain parameter type is enough here because the new traffic secrets are already
        // computed, so no transcript hash or labels are needed.
        return generateCalculationResultWithServerClientKeys(new CreateKeyScheduleParams(lastKeyScheduleResult, KeyScheduleType.Application, lastKeyScheduleResult.CipherSuite, lastSecrets.BaseSecret, createdHash), newClientSecret, newServerSecret);
      }
    }

    /// <summary>
    /// Only raises the disposed flag; after it, the stage methods that call `ThrowIfDisposed`
    /// throw.
    /// </summary>
    public void Dispose()
    {
      if (_disposed)
        return;

      _disposed = true;
    }

    protected virtual void ThrowIfDisposed()
    {
      if (_disposed)
        Tls13Tools.ThrowDisposedException(GetType());
    }

    protected void Dispose(bool disposing)
    {
    }

    /// <summary>
    /// Expands a traffic secret with `TrafficUpdateLabel` and empty context to one hash length of
    /// output, e.g. 48 bytes for a 48-byte hash. The server overload below does the same.
    /// </summary>
    private ClientSecret expandTrafficUpdateLabel(ClientSecret applicationClientTrafficSecret, HashingAlgorithm hashAlgorithm)
    {
      return new ClientSecret(_deriver.ExpandLabel(new KeyScheduleDeriverParameters(applicationClientTrafficSecret, HandshakeConstants.TrafficUpdateLabel, new Context(ArrayView<byte>.Empty), HashingAlgorithm.GetHashByteSize(hashAlgorithm.Algorithm).Value, hashAlgorithm)), hashAlgorithm.GetHashSizeInBytes());
    }

    private ServerSecret expandTrafficUpdateLabel(ServerSecret applicationServerTrafficSecret, HashingAlgorithm hashAlgorithm)
    {
      return new ServerSecret(_deriver.ExpandLabel(new KeyScheduleDeriverParameters(applicationServerTrafficSecret, HandshakeConstants.TrafficUpdateLabel, new Context(ArrayView<byte>.Empty), HashingAlgorithm.GetHashByteSize(hashAlgorithm.Algorithm).Value, hashAlgorithm)), hashAlgorithm.GetHashSizeInBytes());
    }

    private static void checkDeriveArguments(KeyScheduleResultBase lastKeyScheduleResult, IHashService hashService)
    {
      if (lastKeyScheduleResult == null)
        throw new ArgumentNullException("lastKeyScheduleResult");

      if (hashService == null)
        throw new ArgumentNullException("hashService");
    }

    private KeyScheduleResultBase createKeyScheduleResult(CreateKeyScheduleParamsEx createKeyScheduleParamsEx)
    {
      var hashSize = createKeyScheduleParamsEx.HashingAlgorithm.GetHashSizeInBytes();
      // Both traffic secrets come from the same new base secret and transcript hash and differ
      // only by label.
      ClientSecret clientTrafficSecret = new ClientSecret(_deriver.DeriveSecret(new KeyScheduleDeriverParameters(createKeyScheduleParamsEx.NewBaseSecret, createKeyScheduleParamsEx.ClientLabel, createKeyScheduleParamsEx.HashService.CurrentHash, createKeyScheduleParamsEx.HashingAlgorithm)), hashSize);
      ServerSecret serverTrafficSecret = new ServerSecret(_deriver.DeriveSecret(new KeyScheduleDeriverParameters(createKeyScheduleParamsEx.NewBaseSecret, createKeyScheduleParamsEx.ServerLabel, createKeyScheduleParamsEx.HashService.CurrentHash, createKeyScheduleParamsEx.HashingAlgorithm)), hashSize);
      return generateCalculationResultWithServerClientKeys(createKeyScheduleParamsEx, clientTrafficSecret, serverTrafficSecret);
    }

    /// <summary>
    /// Expands keys and IVs for both directions, builds ciphers for the local role, and puts them
    /// in active or inactive slots by stage type. Binder and resumption secrets carry over from the
    /// previous result.
    /// </summary>
    private KeyScheduleResultBase generateCalculationResultWithServerClientKeys(CreateKeyScheduleParams createKeyScheduleParams, ClientSecret clientTrafficSecret, ServerSecret serverTrafficSecret)
    {
      var cipherSuite = createKeyScheduleParams.CipherSuite;
      // Key and IV lengths depend only on the cipher suite, and both directions use the same
      // lengths.
      var keySize = _aeadTransformProvider.GetKeySize(createKeyScheduleParams.CipherSuite);
      var createdHash = createKeyScheduleParams.HashingAlgorithm;
      ClientAeadKey clientWriteKey = generateClientWriteKey(clientTrafficSecret, keySize, createdHash);
      var ivSize = _aeadTransformProvider.GetIvSize(cipherSuite);
      ClientAeadIv clientIv = generateClientIv(clientTrafficSecret, ivSize, createdHash);

      ServerAeadKey serverWriteKey = generateServerWriteKey(serverTrafficSecret, keySize, createdHash);
      ServerAeadIv serverIv = generateServerIv(serverTrafficSecret, ivSize, createdHash);

      var role = createKeyScheduleParams.LastKeyScheduleResult.EndPointRole;
      var isClientEndPoint = role == EndPointRole.Client;
      // A client encrypts with the client key and decrypts with the server key; a server does the
      // opposite.
      var encryptor = isClientEndPoint ? createClientEncryptor(_aeadTransformProvider, cipherSuite, clientWriteKey, clientIv) : createServerEncryptor(_aeadTransformProvider, cipherSuite, serverWriteKey, serverIv);
      var decryptor = isClientEndPoint ? createServerDecryptor(_aeadTransformProvider, cipherSuite, serverWriteKey, serverIv) : createClientDecryptor(_aeadTransformProvider, cipherSuite, clientWriteKey, clientIv);
      // In a limited handshake, a client holds back its encryptor and a server holds back its
      // decryptor; the held-back cipher goes to the inactive slot.
      var isClientTempKeyScheduleType = isClientEndPoint && createKeyScheduleParams.Type == KeyScheduleType.HandshakeLimited;
      var isServerTempKeyScheduleType = !isClientEndPoint && createKeyScheduleParams.Type == KeyScheduleType.HandshakeLimited;
      var lastSecrets = createKeyScheduleParams.LastKeyScheduleResult.Secrets;
      // Example: a client in `HandshakeLimited` gets `Encryptor` None, `Decryptor` server-side,
      // `InactiveEncryptor` client-side and `InactiveDecryptor` None. In any other stage, both
      // ciphers are active.
      return new KeyScheduleResult(role, createKeyScheduleParams.Type, isClientTempKeyScheduleType ? Optional<IAeadEncryptor>.None : Optional.Some(encryptor), isServerTempKeyScheduleType ? Optional<IAeadDecryptor>.None : Optional.Some(decryptor), isClientTempKeyScheduleType ? Optional.Some(encryptor) : Optional<IAeadEncryptor>.None, isServerTempKeyScheduleType ? Optional.Some(decryptor) : Optional<IAeadDecryptor>.None, new KeyScheduleSecrets(createKeyScheduleParams.NewBaseSecret, clientTrafficSecret, serverTrafficSecret, lastSecrets.BinderSecret, lastSecrets.ResumptionSecret), createdHash.Algorithm, createKeyScheduleParams.CipherSuite).WithDisabledDispose();
    }

    /// <summary>
    /// The IV is set after creation because the provider builds the cipher from the key alone. The
    /// three helpers below follow the same pattern.
    /// </summary>
    private static IAeadDecryptor createServerDecryptor(IAeadServerDecryptorProvider serverDecryptorProvider, StandardCipherSuite cipherSuite, ServerAeadKey serverWriteKey, ServerAeadIv serverIv)
    {
      var serverDecryptor = serverDecryptorProvider.CreateDecryptor(cipherSuite, serverWriteKey);
      serverDecryptor.SetIv(serverIv);
      return serverDecryptor;
    }

    private static IAeadDecryptor createClientDecryptor(IAeadClientDecryptorProvider clientDecryptorProvider, StandardCipherSuite cipherSuite, ClientAeadKey clientWriteKey, ClientAeadIv clientIv)
    {
      var clientDecryptor = clientDecryptorProvider.CreateDecryptor(cipherSuite, clientWriteKey);
      clientDecryptor.SetIv(clientIv);
      return clientDecryptor;
    }

    private static IAeadEncryptor createServerEncryptor(IAeadServerEncryptorProvider serverEncryptorProvider, StandardCipherSuite cipherSuite, ServerAeadKey serverWriteKey, ServerAeadIv serverIv)
    {
      var serverEncryptor = serverEncryptorProvider.CreateEncryptor(cipherSuite, serverWriteKey);
      serverEncryptor.SetIv(serverIv);
      return serverEncryptor;
    }

    private static IAeadEncryptor createClientEncryptor(IAeadClientEncryptorProvider clientEncryptorProvider, StandardCipherSuite cipherSuite, ClientAeadKey clientWriteKey, ClientAeadIv clientIv)
    {
      var clientEncryptor = clientEncryptorProvider.CreateEncryptor(cipherSuite, clientWriteKey);
      clientEncryptor.SetIv(clientIv);
      return clientEncryptor;
    }

    private ServerAeadIv generateServerIv(ServerSecret serverTrafficSecret, IvSize ivSize, HashingAlgorithm hashingAlgorithm)
    {
      return new ServerAeadIv(generateIv(serverTrafficSecret, hashingAlgorithm, ivSize), ivSize);
    }

    private ClientAeadIv generateClientIv(ClientSecret clientTrafficSecret, IvSize ivSize, HashingAlgorithm hashingAlgorithm)
    {
      return new ClientAeadIv(generateIv(clientTrafficSecret, hashingAlgorithm, ivSize), ivSize);
    }

    private ServerAeadKey generateServerWriteKey(ServerSecret serverTrafficSecret, KeySize keySize, HashingAlgorithm hashingAlgorithm)
    {
      return new ServerAeadKey(generateKey(serverTrafficSecret, hashingAlgorithm, keySize), keySize);
    }

    private ClientAeadKey generateClientWriteKey(ClientSecret clientTrafficSecret, KeySize keySize, HashingAlgorithm hashingAlgorithm)
    {
      return new ClientAeadKey(generateKey(clientTrafficSecret, hashingAlgorithm, keySize), keySize);
    }

    /// <summary>
    /// IVs and keys are both expanded from the same traffic secret with empty context and differ
    /// only by label and output length.
    /// </summary>
    private ArrayView<byte> generateIv(Secret trafficSecret, HashingAlgorithm hashingAlgorithm, IvSize ivSize)
    {
      return _deriver.ExpandLabel(new KeyScheduleDeriverParameters(trafficSecret, HandshakeConstants.IvLabel, new Context(ArrayView<byte>.Empty), ivSize, hashingAlgorithm));
    }

    private ArrayView<byte> generateKey(Secret trafficSecret, HashingAlgorithm hashingAlgorithm, KeySize keySize)
    {
      return _deriver.ExpandLabel(new KeyScheduleDeriverParameters(trafficSecret, HandshakeConstants.KeyLabel, new Context(ArrayView<byte>.Empty), keySize.KeySizeInBytes, hashingAlgorithm));
    }

    /// <summary>
    /// Each call creates a new instance from the provider; callers dispose it with `using`.
    /// </summary>
    private HashingAlgorithm createHashAlgorithm(IHashService hashService)
    {
      return createHashAlgorithm(hashService.HashingAlgorithmId);
    }

    private HashingAlgorithm createHashAlgorithm(HashingAlgorithmId hashAlgorithmId)
    {
      return _hashServiceProvider.CreateHashingAlgorithm(hashAlgorithmId);
    }

    /// <summary>
    /// The context is the hash of an empty input, not the transcript, so this step depends only on
    /// the previous base secret.
    /// </summary>
    private PreBaseSecret deriveNewPreBaseSecret(BaseSecret lastSecret, HashingAlgorithm hmacAlgorithm, IHashService hashService)
    {
      return new PreBaseSecret(_deriver.DeriveSecret(new KeyScheduleDeriverParameters(lastSecret, HandshakeConstants.DerivedLabel, hashService.EmptyArrayHash, hmacAlgorithm)), hmacAlgorithm.GetHashSizeInBytes());
    }

    private Secret derivePskOnlyHandshakeSecret(IHashService hashService, PreBaseSecret preBaseSecret, HashingAlgorithm hashingAlgorithm)
    {
      return _deriver.Extract(new KeyScheduleExtractParameters(preBaseSecret, new InputKeyingMaterial(new byte[hashService.HashSizeInBytes]), hashService.HashSizeInBytes, hashingAlgorithm));
    }

    /// <summary>
    /// A deriver is created for the named group and the raw private key, asked for an HMAC-based
    /// secret keyed by the pre-base secret bytes, and then disposed.
    /// </summary>
    private Secret deriveEcdheHandshakeSecret(IHashService hashService, PrivatePublicKeyPair privatePublicKeyPair, NamedGroup namedGroup, PreBaseSecret preBaseSecret)
    {
      using (var handshakeSecretDeriver = _handshakeSecretDeriverProvider.CreateDeriver(namedGroup, privatePublicKeyPair.PrivateKey.UnsafeGetValue()))
        return handshakeSecretDeriver.DeriveSecret(privatePublicKeyPair.PublicKey, new KeyDerivationParameters { HashAlgorithm = hashService.HashingAlgorithmId, HmacKey = preBaseSecret.Value.AsArray(), KeyDerivationFunction = "HMAC" });
    }

    private readonly IAeadTransformProvider _aeadTransformProvider;
    private readonly IKeyScheduleDeriver _deriver;
    private readonly IHandshakeSecretDeriverProvider _handshakeSecretDeriverProvider;
    private readonly IHashServiceProvider _hashServiceProvider;
    /// <summary>
    /// Only `Dispose` sets this flag; `ThrowIfDisposed` reads it.
    /// </summary>
    private bool _disposed;
  }
}
