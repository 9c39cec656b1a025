/*
 * Keeps a registry of CNG asymmetric algorithm descriptors, keyed by name strings such as
 * "ecdsa-sha2-nistp256" or "rsa" followed by a key size in bits. Each descriptor pairs a complex
 * name and key info with a factory that builds the algorithm object. Static setup fills a name map
 * with predefined EC, RSA and DSA entries, a two-way map between ECDH and ECDSA descriptors on the
 * same curve, and one list per capability. Lookups go through a finder that falls back to building
 * and registering RSA or DSA descriptors for names outside the map. An instance's capability flags
 * come from membership in those lists, and the static setup is skipped when CNG is unsupported.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Security.Cryptography.Cng {

	/// <summary>
	/// Equals and GetHashCode are not overridden, so the complement map and capability lists match
	/// descriptors by identity. Only the instances stored in _wellKnowDescriptors are recognised
	/// there.
	/// </summary>
	internal class BCryptAsymmetricAlgorithmDescriptor {

		/// <summary>
		/// Maps a complex name to its descriptor. It holds the predefined entries and also every
		/// descriptor created later for an unlisted RSA or DSA name, so a name resolves to one
		/// shared instance.
		/// </summary>
		private static ConcurrentDictionary<string, BCryptAsymmetricAlgorithmDescriptor> _wellKnowDescriptors;
		/// <summary>
		/// Holds both directions of each ECDH/ECDSA pair for a curve, so GetComplement works from
		/// either side.
		/// </summary>
		private static ConcurrentDictionary<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmDescriptor> _complementDescriptorsMap;
		/// <summary>
		/// One descriptor list per capability kind. The capability properties below create each
		/// list on first access.
		/// </summary>
		private static ConcurrentDictionary<AlgorithmDescriptorsType, ThreadSafeMinimalisticList<BCryptAsymmetricAlgorithmDescriptor>> _typeDescriptorMap;
		/// <summary>
		/// Resolves a complex name to a descriptor, first from the name map and then through the
		/// dynamic factories. Rebuilt on every ReinitDescriptors call.
		/// </summary>
		private static Func<string, BCryptAsymmetricAlgorithmDescriptor> _descriptorFinder;

		/// <summary>
		/// Picks the RSA or DSA creation function for a name that has no predefined descriptor. It
		/// is built once in the static constructor and is not rebuilt on reinitialisation.
		/// </summary>
		private static NameToFactory<BCryptAsymmetricAlgorithmDescriptor> _complexNameToDescriptorFactory;
		/// <summary>
		/// Receives the descriptor itself, so one shared factory can read this descriptor's name
		/// and key info.
		/// </summary>
		private readonly Func<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmBase> _algFactory;

		/// <summary>
		/// Each capability function checks whether this instance is in the matching static list,
		/// and the answer is cached after the first call.
		/// </summary>
		private readonly Func<bool> _isDeriveKeyFunc;

		private readonly Func<bool> _isDsaFunc;

		private readonly Func<bool> _isEncryptDecryptFunc;

		/// <summary>
		/// Extra platform condition for this algorithm. It defaults to always true and is combined
		/// with the global CNG check in IsAlgorithmSupported.
		/// </summary>
		private readonly Func<bool> _isSupportedFunc;

		/// <summary>
		/// When CNG is unsupported, every static field stays null and the public lookups return
		/// null before they touch them. Otherwise the dynamic factories are built first, so the
		/// finder that ReinitDescriptors installs has its fallback ready when the init methods
		/// start resolving names.
		/// </summary>
		static BCryptAsymmetricAlgorithmDescriptor() {
			if (!CryptoHelper.IsCngSupported) {
				return;
			}
			createDynamicAlgDescriptorFactories();
			ReinitDescriptors();
		}

		/// <summary>
		/// Convenience overload for algorithms that need no platform check beyond CNG itself.
		/// </summary>
		public BCryptAsymmetricAlgorithmDescriptor(
			BCryptAsymetricAlgorithmComplexName complexName,
			BCryptAsymmetricAlgorithmKeyInfo keyInfo,
			Func<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmBase> algFactory) :
				this(complexName, keyInfo, algFactory, () => true) {

		}

		/// <summary>
		/// Throws ArgumentNullException for a null name, key info or factory. isSupportedFunc is
		/// stored without a null check.
		/// </summary>
		public BCryptAsymmetricAlgorithmDescriptor(
				BCryptAsymetricAlgorithmComplexName complexName,
				BCryptAsymmetricAlgorithmKeyInfo keyInfo, 
				Func<BCryptAsymmetricAlgorithmDescriptor,BCryptAsymmetricAlgorithmBase> algFactory,
				Func<bool> isSupportedFunc) {
			if (complexName == null) {
				throw new ArgumentNullException("complexName");
			}
			if (keyInfo == null) {
				throw new ArgumentNullException("keyInfo");
			}
			if (algFactory == null) {
				throw new ArgumentNullException("algFactory");
			}

			ComplexName = complexName;
			KeyInfo = keyInfo;
			_algFactory = algFactory;
			// The closures read the list properties only when first called. After that the cached
			// result stays fixed, even if the list later gains or loses this descriptor or
			// ReinitDescriptors replaces the lists.
			_isDsaFunc = () => DigitalSignatureDescriptors.Contains(this);
			_isDsaFunc = _isDsaFunc.Memoize();
			_isDeriveKeyFunc = () => DeriveKeyDescriptors.Contains(this);
			_isDeriveKeyFunc = _isDeriveKeyFunc.Memoize();
			_isEncryptDecryptFunc = () => EncryptDecryptDescriptors.Contains(this);
			_isEncryptDecryptFunc = _isEncryptDecryptFunc.Memoize();
			_isSupportedFunc = isSupportedFunc;
		}

		/// <summary>
		/// True when the descriptor is in the digital-signature list: the seven ECDSA curves, the
		/// six RSA sizes, the two DSA sizes, or a dynamically created RSA or DSA descriptor.
		/// </summary>
		public bool HasDsaCapability {
			get {
				return _isDsaFunc();
			}
		}

		public bool HasDeriveKeyCapability {
			get {
				return _isDeriveKeyFunc();
			}
		}

		public bool HasEncryptDecryptCapability {
			get {
				return _isEncryptDecryptFunc();
			}
		}

		/// <summary>
		/// For a brainpool descriptor, this is false whenever CNG is missing, FIPS-only mode is on,
		/// or the platform check fails.
		/// </summary>
		public bool IsAlgorithmSupported {
			get {
				return CryptoHelper.IsCngSupported && _isSupportedFunc();
			}
		}


		public BCryptAsymetricAlgorithmComplexName ComplexName { get; private set; }
		public BCryptAsymmetricAlgorithmKeyInfo KeyInfo { get; private set; }


		public BCryptAlgorithmName BCryptAlgorithmName {
			get {
				return ComplexName.BCryptAlgorithmName;
			}
		}

		public AsymmetricKeyAlgorithmId AsymmetricKeyAlgorithmId {
			get {
				return ComplexName.AsymmetricKeyAlgorithmId;
			}
		}

		/// <summary>
		/// GetOrAdd creates an empty list the first time a kind is requested. The three list
		/// properties therefore never return null once _typeDescriptorMap has been set.
		/// </summary>
		private static ThreadSafeMinimalisticList<BCryptAsymmetricAlgorithmDescriptor> DeriveKeyDescriptors {
			get {
				return _typeDescriptorMap.GetOrAdd(AlgorithmDescriptorsType.DeriveKey, _ => new ThreadSafeMinimalisticList<BCryptAsymmetricAlgorithmDescriptor>());
			}
		}

		private static ThreadSafeMinimalisticList<BCryptAsymmetricAlgorithmDescriptor> DigitalSignatureDescriptors {
			get {
				return _typeDescriptorMap.GetOrAdd(AlgorithmDescriptorsType.DigitalSignature, _ => new ThreadSafeMinimalisticList<BCryptAsymmetricAlgorithmDescriptor>());
			}
		}

		private static ThreadSafeMinimalisticList<BCryptAsymmetricAlgorithmDescriptor> EncryptDecryptDescriptors {
			get {
				return _typeDescriptorMap.GetOrAdd(AlgorithmDescriptorsType.EncryptDecrypt, _ => new ThreadSafeMinimalisticList<BCryptAsymmetricAlgorithmDescriptor>());
			}
		}

		/// <summary>
		/// Throws for a null name and returns null without CNG. Otherwise the finder gives either
		/// an existing descriptor or a newly registered RSA or DSA one, and repeated names reuse
		/// the cached lookup.
		/// </summary>
		public static BCryptAsymmetricAlgorithmDescriptor TryFindDescriptorByComplexName(string complexName) {
			if (complexName == null) {
				throw new ArgumentNullException("complexName");
			}
			if (!CryptoHelper.IsCngSupported) {
				return null;
			}
			return _descriptorFinder(complexName);
		}

		/// <summary>
		/// Converts algorithm traits into the same complex-name format used as keys in the name
		/// map, then resolves that name. Invalid traits raise ArgumentException before the CNG
		/// check.
		/// </summary>
		public static BCryptAsymmetricAlgorithmDescriptor TryFindDescriptor(BCryptAlgorithmTraits bCryptAlgorithmTraits) {
			if (bCryptAlgorithmTraits == null) {
				throw new ArgumentNullException("bCryptAlgorithmTraits");
			}
			if (bCryptAlgorithmTraits.IsInvalid()) {
				throw new ArgumentException("bCryptAlgorithmTraits");
			}
			if (!CryptoHelper.IsCngSupported) {
				return null;
			}
			// For example, traits with AlgorithmId text "ECDsa" and a curve rendered as "nistp256"
			// resolve "ecdsa-sha2-nistp256". Traits with AlgorithmId "RSA" and a key size of 2048
			// resolve "rsa2048".
			return TryFindDescriptorByComplexName(generateComplexName(bCryptAlgorithmTraits));
		}

		/// <summary>
		/// Returns the ECDSA descriptor for an ECDH one on the same curve, or the reverse. It
		/// returns null for RSA, DSA and any descriptor not in the complement map.
		/// </summary>
		public virtual BCryptAsymmetricAlgorithmDescriptor GetComplement() {
			return TryFindComplement(this);
		}

		/// <summary>
		/// Calls the factory again on every call and passes this descriptor.
		/// </summary>
		public virtual BCryptAsymmetricAlgorithmBase CreateAlgorithm() {
			return _algFactory(this);
		}

		/// <summary>
		/// Rebuilds all registry state. The order matters: the capability map is reset first, a
		/// fresh finder is installed, and then the name map is filled before the complement map and
		/// the capability lists, because those steps look up descriptors by name. Instances created
		/// before the rebuild keep their cached capability answers.
		/// </summary>
		public static void ReinitDescriptors() {
			_typeDescriptorMap = new ConcurrentDictionary<AlgorithmDescriptorsType, ThreadSafeMinimalisticList<BCryptAsymmetricAlgorithmDescriptor>>();
			_descriptorFinder = getDescriptorFinder();
			// Memoizing a new finder discards results cached from the previous name map, so
			// lookups return the new instances.
			_descriptorFinder = _descriptorFinder.Memoize();
			initWellKnownDescriptors();
			initAlgComplementMap();
			initDeriveKeyDescriptors();
			initDigitalSignatureDescriptors();
			initEncryptDecryptDescriptors();
		}


		public override string ToString() {
			return String.Format("KeyInfo: {0}, BCryptAlgorithmName: {1}", KeyInfo, BCryptAlgorithmName);
		}

		/// <summary>
		/// A curve-based name is the lower-cased algorithm id, "-sha2-", and the curve. Any other
		/// name is the lower-cased id followed directly by the key size, with no separator.
		/// </summary>
		private static string generateComplexName(BCryptAlgorithmTraits bCryptAlgorithmTraits) {
			if (bCryptAlgorithmTraits.HasCurve) {
				return bCryptAlgorithmTraits.AlgorithmId.ToString().ToLower() + "-" + "sha2" + "-" + bCryptAlgorithmTraits.Curve;
			}
			return bCryptAlgorithmTraits.AlgorithmId.ToString().ToLower() + bCryptAlgorithmTraits.KeySizeInBits;
		}

		/// <summary>
		/// Builds the fallback creators by partially applying createDynamicDescriptor. Both
		/// creators share the key-info step; they differ in the descriptor builder and in which
		/// capability lists a new descriptor joins.
		/// </summary>
		private static void createDynamicAlgDescriptorFactories() {
			Func<Func<string, BCryptAsymmetricAlgorithmKeyInfo>,
				Func<string, BCryptAsymmetricAlgorithmKeyInfo, BCryptAsymmetricAlgorithmDescriptor>,
				Func<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmDescriptor>,
				string,
				BCryptAsymmetricAlgorithmDescriptor> tryCreateDescriptorFunc = createDynamicDescriptor;
			Func<string, BCryptAsymmetricAlgorithmKeyInfo> createKeyInfo = createKeyInfoForComplexName;
			Func<string, BCryptAsymmetricAlgorithmKeyInfo, BCryptAsymmetricAlgorithmDescriptor> createRsaDescriptorFunc = createRsaDescriptor;
			Func<string, BCryptAsymmetricAlgorithmKeyInfo, BCryptAsymmetricAlgorithmDescriptor> createDsaDescriptorFunc = createDsaDescriptor;
			Func<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmDescriptor> postProcessNewDescriptor = addDynamicDigitalSignatureDescriptor;
			// Fixes the key-info function as the first argument. Each later Apply fixes the next
			// argument, until only the name remains.
			var createWithKeyInfoFunc = tryCreateDescriptorFunc.Apply(createKeyInfo);
			// A new RSA descriptor is added to both the digital-signature and the encrypt/decrypt
			// lists.
			Func<string, BCryptAsymmetricAlgorithmDescriptor> createDynamicRsaFunc = createWithKeyInfoFunc
				.Apply(createRsaDescriptorFunc)
				.Apply(postProcessNewDescriptor.Compose(addDynamicEncryptDecryptDescriptor));

			// A new DSA descriptor is added only to the digital-signature list.
			Func<string, BCryptAsymmetricAlgorithmDescriptor> createDynamicDsaFunc = createWithKeyInfoFunc
				.Apply(createDsaDescriptorFunc)
				.Apply(postProcessNewDescriptor);

			// Each matcher tests the name and returns a creator or null, so a name that is neither
			// RSA nor DSA gets no creator from these two.
			_complexNameToDescriptorFactory = new NameToFactory<BCryptAsymmetricAlgorithmDescriptor>(
				complexName => AlgorithmNamePredicates.IsRsa(complexName) ? createDynamicRsaFunc : null,
				complexName => AlgorithmNamePredicates.IsDsa(complexName) ? createDynamicDsaFunc : null
			);

		}

		/// <summary>
		/// Pairs the lookup in the name map with the dynamic factory fallback, so names already
		/// registered need no factory.
		/// </summary>
		private static Func<string, BCryptAsymmetricAlgorithmDescriptor> getDescriptorFinder() {
			return FuncUtils.ComposeFirstNotNullResultFunc<string, BCryptAsymmetricAlgorithmDescriptor>(
				findDescriptor,
				complexName => _complexNameToDescriptorFactory.Match(complexName)(complexName)
			);
		}

		/// <summary>
		/// The name argument is not used: every dynamic RSA descriptor carries the plain "rsa"
		/// complex name, and its size comes only from keyInfo.
		/// </summary>
		private static BCryptAsymmetricAlgorithmDescriptor createRsaDescriptor(string complexName, BCryptAsymmetricAlgorithmKeyInfo keyInfo) {
			return new BCryptAsymmetricAlgorithmDescriptor(
					new BCryptAsymetricAlgorithmComplexName("rsa", BCryptAsymmetricAlgorithmTag.None, BCryptAlgorithmName.Rsa, AsymmetricKeyAlgorithmId.RSA),
					keyInfo,
					BCryptAsymmetricAlgorithmFactories.RsaFactory);
		}

		private static BCryptAsymmetricAlgorithmDescriptor createDsaDescriptor(string complexName, BCryptAsymmetricAlgorithmKeyInfo keyInfo) {
			return new BCryptAsymmetricAlgorithmDescriptor(
					new BCryptAsymetricAlgorithmComplexName("dsa", BCryptAsymmetricAlgorithmTag.None, BCryptAlgorithmName.Dsa, AsymmetricKeyAlgorithmId.DSA),
					keyInfo,
					BCryptAsymmetricAlgorithmFactories.DsaFactory);
		}



		/// <summary>
		/// A null result means the name carries no usable key info, and createDynamicDescriptor
		/// then returns null.
		/// </summary>
		private static BCryptAsymmetricAlgorithmKeyInfo createKeyInfoForComplexName(string complexName) {
			return BCryptAsymmetricAlgorithmKeyInfo.TryGetKeyInfoForName(complexName);
		}

		/// <summary>
		/// Creates a descriptor for a name and registers it, returning null when no key info can be
		/// derived from the name.
		/// </summary>
		private static BCryptAsymmetricAlgorithmDescriptor createDynamicDescriptor(Func<string, BCryptAsymmetricAlgorithmKeyInfo> createKeyInfo,
			Func<string, BCryptAsymmetricAlgorithmKeyInfo, BCryptAsymmetricAlgorithmDescriptor> createDescriptorFunc,
			Func<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmDescriptor> postProcessNewDescriptor,
			string complexAlgName) {
			BCryptAsymmetricAlgorithmKeyInfo keyInfo = createKeyInfo(complexAlgName);
			if (keyInfo == null) {
				return null;
			}
			BCryptAsymmetricAlgorithmDescriptor newDescriptor = createDescriptorFunc(complexAlgName, keyInfo);
			// GetOrAdd decides the winner when two calls race for the same name. The losing new
			// descriptor is discarded, and the existing one is returned.
			BCryptAsymmetricAlgorithmDescriptor existingDescriptor = _wellKnowDescriptors.GetOrAdd(complexAlgName, newDescriptor);
			if (existingDescriptor != newDescriptor) {
				return existingDescriptor;
			}
			// Only the descriptor that was actually stored is post-processed, so each capability
			// list receives a name's descriptor at most once.
			postProcessNewDescriptor(newDescriptor);
			return existingDescriptor;
		}

		/// <summary>
		/// Returns its argument, so it can be composed with addDynamicEncryptDecryptDescriptor in a
		/// chain.
		/// </summary>
		private static BCryptAsymmetricAlgorithmDescriptor addDynamicDigitalSignatureDescriptor(BCryptAsymmetricAlgorithmDescriptor newDescriptor) {
			DigitalSignatureDescriptors.Add(newDescriptor);
			return newDescriptor;
		}

		private static BCryptAsymmetricAlgorithmDescriptor addDynamicEncryptDecryptDescriptor(BCryptAsymmetricAlgorithmDescriptor newDescriptor) {
			EncryptDecryptDescriptors.Add(newDescriptor);
			return newDescriptor;
		}

		/// <summary>
		/// Returns null for an unknown name, which lets the finder move on to the dynamic
		/// factories.
		/// </summary>
		private static BCryptAsymmetricAlgorithmDescriptor findDescriptor(string complexName) {
			BCryptAsymmetricAlgorithmDescriptor descriptor;
			_wellKnowDescriptors.TryGetValue(complexName, out descriptor);
			return descriptor;
		}

		/// <summary>
		/// Only RSA supports encrypt/decrypt, at the six predefined sizes. Dynamic RSA descriptors
		/// join this list as they are created.
		/// </summary>
		private static void initEncryptDecryptDescriptors() {
			EncryptDecryptDescriptors.AddRange(new[] {
				TryFindDescriptorByComplexName("rsa" + BCryptAsymmetricAlgorithmKeySize.Key512.SizeInBits),
				TryFindDescriptorByComplexName("rsa" + BCryptAsymmetricAlgorithmKeySize.Key1024.SizeInBits),
				TryFindDescriptorByComplexName("rsa" + BCryptAsymmetricAlgorithmKeySize.Key2048.SizeInBits),
				TryFindDescriptorByComplexName("rsa" + BCryptAsymmetricAlgorithmKeySize.Key4096.SizeInBits),
				TryFindDescriptorByComplexName("rsa" + BCryptAsymmetricAlgorithmKeySize.Key8192.SizeInBits),
				TryFindDescriptorByComplexName("rsa" + BCryptAsymmetricAlgorithmKeySize.Key16384.SizeInBits),
			});
		}

		/// <summary>
		/// Throws for null. A descriptor with no entry in the map yields null, because TryGetValue
		/// leaves complement at its default.
		/// </summary>
		private static BCryptAsymmetricAlgorithmDescriptor TryFindComplement(BCryptAsymmetricAlgorithmDescriptor originalDescriptor) {
			if (originalDescriptor == null) {
				throw new ArgumentNullException("originalDescriptor");
			}
			BCryptAsymmetricAlgorithmDescriptor complement;
			_complementDescriptorsMap.TryGetValue(originalDescriptor, out complement);
			return complement;
		}

		/// <summary>
		/// Signature-capable set: seven ECDSA curves, six RSA sizes and two DSA sizes.
		/// </summary>
		private static void initDigitalSignatureDescriptors() {
			DigitalSignatureDescriptors.AddRange(new[] {
				TryFindDescriptorByComplexName("ecdsa-sha2-nistp256"),
				TryFindDescriptorByComplexName("ecdsa-sha2-nistp384"),
				TryFindDescriptorByComplexName("ecdsa-sha2-nistp521"),
				TryFindDescriptorByComplexName("ecdsa-sha2-brainpoolp256r1"),
				TryFindDescriptorByComplexName("ecdsa-sha2-brainpoolp384r1"),
				TryFindDescriptorByComplexName("ecdsa-sha2-brainpoolp512r1"),
				TryFindDescriptorByComplexName("ecdsa-sha2-secp256k1"),

				TryFindDescriptorByComplexName("rsa" + BCryptAsymmetricAlgorithmKeySize.Key512.SizeInBits),
				TryFindDescriptorByComplexName("rsa" + BCryptAsymmetricAlgorithmKeySize.Key1024.SizeInBits),
				TryFindDescriptorByComplexName("rsa" + BCryptAsymmetricAlgorithmKeySize.Key2048.SizeInBits),
				TryFindDescriptorByComplexName("rsa" + BCryptAsymmetricAlgorithmKeySize.Key4096.SizeInBits),
				TryFindDescriptorByComplexName("rsa" + BCryptAsymmetricAlgorithmKeySize.Key8192.SizeInBits),
				TryFindDescriptorByComplexName("rsa" + BCryptAsymmetricAlgorithmKeySize.Key16384.SizeInBits),

				TryFindDescriptorByComplexName("dsa" + BCryptAsymmetricAlgorithmKeySize.Key512.SizeInBits),
				TryFindDescriptorByComplexName("dsa" + BCryptAsymmetricAlgorithmKeySize.Key1024.SizeInBits),
			});
		}

		/// <summary>
		/// Key derivation is limited to the seven ECDH curves.
		/// </summary>
		private static void initDeriveKeyDescriptors() {
			DeriveKeyDescriptors.AddRange(new[] {
				TryFindDescriptorByComplexName("ecdh-sha2-nistp256"),
				TryFindDescriptorByComplexName("ecdh-sha2-nistp384"),
				TryFindDescriptorByComplexName("ecdh-sha2-nistp521"),
				TryFindDescriptorByComplexName("ecdh-sha2-brainpoolp256r1"),
				TryFindDescriptorByComplexName("ecdh-sha2-brainpoolp384r1"),
				TryFindDescriptorByComplexName("ecdh-sha2-brainpoolp512r1"),
				TryFindDescriptorByComplexName("ecdh-sha2-secp256k1"),
			});
		}

		/// <summary>
		/// The map starts with seven ECDH-to-ECDSA pairs. Each pair is then added in reverse, so
		/// the map ends with 14 entries; for example ecdsa-sha2-nistp256 maps back to
		/// ecdh-sha2-nistp256.
		/// </summary>
		private static void initAlgComplementMap() {
			var descriptorsMap = new ConcurrentDictionary<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmDescriptor>(
				 new Dictionary<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmDescriptor> {
					{ TryFindDescriptorByComplexName("ecdh-sha2-nistp256"), TryFindDescriptorByComplexName("ecdsa-sha2-nistp256") },
					{ TryFindDescriptorByComplexName("ecdh-sha2-nistp384"), TryFindDescriptorByComplexName("ecdsa-sha2-nistp384") },
					{ TryFindDescriptorByComplexName("ecdh-sha2-nistp521"), TryFindDescriptorByComplexName("ecdsa-sha2-nistp521") },
					{ TryFindDescriptorByComplexName("ecdh-sha2-brainpoolp256r1"), TryFindDescriptorByComplexName("ecdsa-sha2-brainpoolp256r1") },
					{ TryFindDescriptorByComplexName("ecdh-sha2-brainpoolp384r1"), TryFindDescriptorByComplexName("ecdsa-sha2-brainpoolp384r1") },
					{ TryFindDescriptorByComplexName("ecdh-sha2-brainpoolp512r1"), TryFindDescriptorByComplexName("ecdsa-sha2-brainpoolp512r1") },
					{ TryFindDescriptorByComplexName("ecdh-sha2-secp256k1"), TryFindDescriptorByComplexName("ecdsa-sha2-secp256k1") }
				}
			);
			// The reversed pairs are collected before any of them are inserted. This way each
			// reversed pair comes only from the original seven, and the map is not changed while
			// it is being enumerated.
			var pairsFromDescriptorsMap = new List<KeyValuePair<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmDescriptor>>();
			foreach (KeyValuePair<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmDescriptor> descriptorsPair in descriptorsMap) {
				pairsFromDescriptorsMap.Add(new KeyValuePair<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmDescriptor>(descriptorsPair.Value, descriptorsPair.Key));
			}
			// ICollection.Add throws ArgumentException if a reversed key already exists. This
			// would happen if an ECDSA descriptor were also used as an ECDH key.
			pairsFromDescriptorsMap.ForEach(reversedPair => ((ICollection<KeyValuePair<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmDescriptor>>)descriptorsMap).Add(reversedPair));
			_complementDescriptorsMap = descriptorsMap;
		}
		/// <summary>
		/// Builds 22 predefined entries: 14 EC (ECDH and ECDSA on three NIST curves, three
		/// brainpool curves and secp256k1), six RSA sizes and two DSA sizes. NIST curves use the
		/// DiffieHellman and Dsa tags; brainpool and secp256k1 use the generic tags.
		/// </summary>
		private static void initWellKnownDescriptors() {
			var ecDhKeyExchangeNistP256Name = new BCryptAsymetricAlgorithmComplexName("ecdh-sha2-nistp256",
				BCryptAsymmetricAlgorithmTag.DiffieHellmanTag,
				BCryptAlgorithmName.ECDiffieHellmanP256,
				AsymmetricKeyAlgorithmId.ECDH);
			var ecDhKeyExchangeNistP384Name = new BCryptAsymetricAlgorithmComplexName("ecdh-sha2-nistp384",
				BCryptAsymmetricAlgorithmTag.DiffieHellmanTag,
				BCryptAlgorithmName.ECDiffieHellmanP384,
				AsymmetricKeyAlgorithmId.ECDH);
			var ecDhKeyExchangeNistP521Name = new BCryptAsymetricAlgorithmComplexName("ecdh-sha2-nistp521",
				BCryptAsymmetricAlgorithmTag.DiffieHellmanTag,
				BCryptAlgorithmName.ECDiffieHellmanP521,
				AsymmetricKeyAlgorithmId.ECDH);

			var dsaSignAlgNistP256Name = new BCryptAsymetricAlgorithmComplexName("ecdsa-sha2-nistp256",
				BCryptAsymmetricAlgorithmTag.DsaTag,
				BCryptAlgorithmName.ECDsaP256,
				AsymmetricKeyAlgorithmId.ECDsa);
			var dsaSignAlgNistP384Name = new BCryptAsymetricAlgorithmComplexName("ecdsa-sha2-nistp384",
				BCryptAsymmetricAlgorithmTag.DsaTag,
				BCryptAlgorithmName.ECDsaP384,
				AsymmetricKeyAlgorithmId.ECDsa);
			var dsaSignAlgNistP521Name = new BCryptAsymetricAlgorithmComplexName("ecdsa-sha2-nistp521",
				BCryptAsymmetricAlgorithmTag.DsaTag,
				BCryptAlgorithmName.ECDsaP521,
				AsymmetricKeyAlgorithmId.ECDsa);
			var ecDhKeyExchangeBrainpoolP256Name = new BCryptAsymetricAlgorithmComplexName("ecdh-sha2-brainpoolp256r1",
				BCryptAsymmetricAlgorithmTag.GenericECDHTag,
				BCryptAlgorithmName.ECDHBrainpoolP256R1,
				AsymmetricKeyAlgorithmId.ECDH);
			var ecDhKeyExchangeBrainpoolP384Name = new BCryptAsymetricAlgorithmComplexName("ecdh-sha2-brainpoolp384r1",
				BCryptAsymmetricAlgorithmTag.GenericECDHTag,
				BCryptAlgorithmName.ECDHBrainpoolP384R1,
				AsymmetricKeyAlgorithmId.ECDH);
			var ecDhKeyExchangeBrainpoolP512Name = new BCryptAsymetricAlgorithmComplexName("ecdh-sha2-brainpoolp512r1",
				BCryptAsymmetricAlgorithmTag.GenericECDHTag,
				BCryptAlgorithmName.ECDHBrainpoolP512R1,
				AsymmetricKeyAlgorithmId.ECDH);
			var dsaSignAlgBrainpoolP256Name = new BCryptAsymetricAlgorithmComplexName("ecdsa-sha2-brainpoolp256r1",
				BCryptAsymmetricAlgorithmTag.GenericDsaTag,
				BCryptAlgorithmName.ECDSABrainpoolP256R1,
				AsymmetricKeyAlgorithmId.ECDsa);
			var dsaSignAlgBrainpoolP384Name = new BCryptAsymetricAlgorithmComplexName("ecdsa-sha2-brainpoolp384r1",
				BCryptAsymmetricAlgorithmTag.GenericDsaTag,
				BCryptAlgorithmName.ECDSABrainpoolP384R1,
				AsymmetricKeyAlgorithmId.ECDsa);
			var dsaSignAlgBrainpoolP512Name = new BCryptAsymetricAlgorithmComplexName("ecdsa-sha2-brainpoolp512r1",
				BCryptAsymmetricAlgorithmTag.GenericDsaTag,
				BCryptAlgorithmName.ECDSABrainpoolP512R1,
				AsymmetricKeyAlgorithmId.ECDsa);
			var ecDhKeyExchangeSecp256K1Name = new BCryptAsymetricAlgorithmComplexName("ecdh-sha2-secp256k1",
				BCryptAsymmetricAlgorithmTag.GenericECDHTag,
				BCryptAlgorithmName.EcdhSecP256K1,
				AsymmetricKeyAlgorithmId.ECDH);
			var dsaSignAlgSecp256K1Name = new BCryptAsymetricAlgorithmComplexName("ecdsa-sha2-secp256k1",
				BCryptAsymmetricAlgorithmTag.GenericDsaTag,
				BCryptAlgorithmName.EcdsaSecP256K1,
				AsymmetricKeyAlgorithmId.ECDsa);

			// Replaces the whole name map, which also drops descriptors created dynamically before
			// this call. The dictionary initializer throws if two entries share a key. P-521 uses
			// Key521 while brainpoolP512r1 uses Key512, and only brainpool and secp256k1 entries
			// take the extra support check.
			_wellKnowDescriptors = new ConcurrentDictionary<string, BCryptAsymmetricAlgorithmDescriptor>(
					new Dictionary<string, BCryptAsymmetricAlgorithmDescriptor> {
						{"ecdh-sha2-nistp256", new BCryptAsymmetricAlgorithmDescriptor(
							ecDhKeyExchangeNistP256Name,
							BCryptAsymmetricAlgorithmKeyInfo.ForEccKeyBlob(ecDhKeyExchangeNistP256Name, BCryptAsymmetricAlgorithmKeySize.Key256),
							BCryptAsymmetricAlgorithmFactories.EcDhFactory)},
						{"ecdh-sha2-nistp384", new BCryptAsymmetricAlgorithmDescriptor(
							ecDhKeyExchangeNistP384Name,
							BCryptAsymmetricAlgorithmKeyInfo.ForEccKeyBlob(ecDhKeyExchangeNistP384Name, BCryptAsymmetricAlgorithmKeySize.Key384),
							BCryptAsymmetricAlgorithmFactories.EcDhFactory)},
						{"ecdh-sha2-nistp521", new BCryptAsymmetricAlgorithmDescriptor(
							ecDhKeyExchangeNistP521Name,
							BCryptAsymmetricAlgorithmKeyInfo.ForEccKeyBlob(ecDhKeyExchangeNistP521Name, BCryptAsymmetricAlgorithmKeySize.Key521),
							BCryptAsymmetricAlgorithmFactories.EcDhFactory)},


						{"ecdsa-sha2-nistp256", new BCryptAsymmetricAlgorithmDescriptor(
							dsaSignAlgNistP256Name,
							BCryptAsymmetricAlgorithmKeyInfo.ForEccKeyBlob(dsaSignAlgNistP256Name, BCryptAsymmetricAlgorithmKeySize.Key256),
							BCryptAsymmetricAlgorithmFactories.EcDsaFactory)},
						{"ecdsa-sha2-nistp384", new BCryptAsymmetricAlgorithmDescriptor(
							dsaSignAlgNistP384Name,
							BCryptAsymmetricAlgorithmKeyInfo.ForEccKeyBlob(dsaSignAlgNistP384Name, BCryptAsymmetricAlgorithmKeySize.Key384),
							BCryptAsymmetricAlgorithmFactories.EcDsaFactory)},
						{"ecdsa-sha2-nistp521", new BCryptAsymmetricAlgorithmDescriptor(
							dsaSignAlgNistP521Name,
							BCryptAsymmetricAlgorithmKeyInfo.ForEccKeyBlob(dsaSignAlgNistP521Name, BCryptAsymmetricAlgorithmKeySize.Key521),
							BCryptAsymmetricAlgorithmFactories.EcDsaFactory)},
						{"ecdh-sha2-brainpoolp256r1", new BCryptAsymmetricAlgorithmDescriptor(
							ecDhKeyExchangeBrainpoolP256Name,
							BCryptAsymmetricAlgorithmKeyInfo.ForEccKeyBlob(ecDhKeyExchangeBrainpoolP256Name, BCryptAsymmetricAlgorithmKeySize.Key256),
							BCryptAsymmetricAlgorithmFactories.EcDhFactory,
							iBrainPoolAndSecpPk1Supported)},
						{"ecdh-sha2-brainpoolp384r1", new BCryptAsymmetricAlgorithmDescriptor(
							ecDhKeyExchangeBrainpoolP384Name,
							BCryptAsymmetricAlgorithmKeyInfo.ForEccKeyBlob(ecDhKeyExchangeBrainpoolP384Name, BCryptAsymmetricAlgorithmKeySize.Key384),
							BCryptAsymmetricAlgorithmFactories.EcDhFactory,
							iBrainPoolAndSecpPk1Supported)},
						{"ecdh-sha2-brainpoolp512r1", new BCryptAsymmetricAlgorithmDescriptor(
							ecDhKeyExchangeBrainpoolP512Name,
							BCryptAsymmetricAlgorithmKeyInfo.ForEccKeyBlob(ecDhKeyExchangeBrainpoolP512Name, BCryptAsymmetricAlgorithmKeySize.Key512),
							BCryptAsymmetricAlgorithmFactories.EcDhFactory,
							iBrainPoolAndSecpPk1Supported)},
						{"ecdsa-sha2-brainpoolp256r1", new BCryptAsymmetricAlgorithmDescriptor(
							dsaSignAlgBrainpoolP256Name,
							BCryptAsymmetricAlgorithmKeyInfo.ForEccKeyBlob(dsaSignAlgBrainpoolP256Name, BCryptAsymmetricAlgorithmKeySize.Key256),
							BCryptAsymmetricAlgorithmFactories.EcDsaFactory,
							iBrainPoolAndSecpPk1Supported)},
						{"ecdsa-sha2-brainpoolp384r1", new BCryptAsymmetricAlgorithmDescriptor(
							dsaSignAlgBrainpoolP384Name,
							BCryptAsymmetricAlgorithmKeyInfo.ForEccKeyBlob(dsaSignAlgBrainpoolP384Name, BCryptAsymmetricAlgorithmKeySize.Key384),
							BCryptAsymmetricAlgorithmFactories.EcDsaFactory,
							iBrainPoolAndSecpPk1Supported)},
						{"ecdsa-sha2-brainpoolp512r1", new BCryptAsymmetricAlgorithmDescriptor(
							dsaSignAlgBrainpoolP512Name,
							BCryptAsymmetricAlgorithmKeyInfo.ForEccKeyBlob(dsaSignAlgBrainpoolP512Name, BCryptAsymmetricAlgorithmKeySize.Key512),
							BCryptAsymmetricAlgorithmFactories.EcDsaFactory,
							iBrainPoolAndSecpPk1Supported)},

						{ "ecdh-sha2-secp256k1", new BCryptAsymmetricAlgorithmDescriptor(
							ecDhKeyExchangeSecp256K1Name,
							BCryptAsymmetricAlgorithmKeyInfo.ForEccKeyBlob(ecDhKeyExchangeSecp256K1Name, BCryptAsymmetricAlgorithmKeySize.Key256),
							BCryptAsymmetricAlgorithmFactories.EcDhFactory,
							iBrainPoolAndSecpPk1Supported)},
							{ "ecdsa-sha2-secp256k1", new BCryptAsymmetricAlgorithmDescriptor(
							dsaSignAlgSecp256K1Name,
							BCryptAsymmetricAlgorithmKeyInfo.ForEccKeyBlob(dsaSignAlgSecp256K1Name, BCryptAsymmetricAlgorithmKeySize.Key256),
							BCryptAsymmetricAlgorithmFactories.EcDsaFactory,
							iBrainPoolAndSecpPk1Supported) },

						{"rsa" + BCryptAsymmetricAlgorithmKeySize.Key512.SizeInBits,
							new BCryptAsymmetricAlgorithmDescriptor(
								new BCryptAsymetricAlgorithmComplexName("rsa", BCryptAsymmetricAlgorithmTag.None, BCryptAlgorithmName.Rsa, AsymmetricKeyAlgorithmId.RSA),
								BCryptAsymmetricAlgorithmKeyInfo.ForRsaKeyBlob(BCryptAsymmetricAlgorithmKeySize.Key512),
								BCryptAsymmetricAlgorithmFactories.RsaFactory)},
						{"rsa" + BCryptAsymmetricAlgorithmKeySize.Key1024.SizeInBits,
							new BCryptAsymmetricAlgorithmDescriptor(
								new BCryptAsymetricAlgorithmComplexName("rsa", BCryptAsymmetricAlgorithmTag.None, BCryptAlgorithmName.Rsa, AsymmetricKeyAlgorithmId.RSA),
								BCryptAsymmetricAlgorithmKeyInfo.ForRsaKeyBlob(BCryptAsymmetricAlgorithmKeySize.Key1024),
								BCryptAsymmetricAlgorithmFactories.RsaFactory)},
						{"rsa" + BCryptAsymmetricAlgorithmKeySize.Key2048.SizeInBits,
							new BCryptAsymmetricAlgorithmDescriptor(
								new BCryptAsymetricAlgorithmComplexName("rsa", BCryptAsymmetricAlgorithmTag.None, BCryptAlgorithmName.Rsa, AsymmetricKeyAlgorithmId.RSA),
								BCryptAsymmetricAlgorithmKeyInfo.ForRsaKeyBlob(BCryptAsymmetricAlgorithmKeySize.Key2048),
								BCryptAsymmetricAlgorithmFactories.RsaFactory)},
						{"rsa" + BCryptAsymmetricAlgorithmKeySize.Key4096.SizeInBits,
							new BCryptAsymmetricAlgorithmDescriptor(
								new BCryptAsymetricAlgorithmComplexName("rsa", BCryptAsymmetricAlgorithmTag.None, BCryptAlgorithmName.Rsa, AsymmetricKeyAlgorithmId.RSA),
								BCryptAsymmetricAlgorithmKeyInfo.ForRsaKeyBlob(BCryptAsymmetricAlgorithmKeySize.Key4096),
								BCryptAsymmetricAlgorithmFactories.RsaFactory)},
						{"rsa" + BCryptAsymmetricAlgorithmKeySize.Key8192.SizeInBits,
							new BCryptAsymmetricAlgorithmDescriptor(
								new BCryptAsymetricAlgorithmComplexName("rsa", BCryptAsymmetricAlgorithmTag.None, BCryptAlgorithmName.Rsa, AsymmetricKeyAlgorithmId.RSA),
								BCryptAsymmetricAlgorithmKeyInfo.ForRsaKeyBlob(BCryptAsymmetricAlgorithmKeySize.Key8192),
								BCryptAsymmetricAlgorithmFactories.RsaFactory)},
						{"rsa" + BCryptAsymmetricAlgorithmKeySize.Key16384.SizeInBits,
							new BCryptAsymmetricAlgorithmDescriptor(
								new BCryptAsymetricAlgorithmComplexName("rsa", BCryptAsymmetricAlgorithmTag.None, BCryptAlgorithmName.Rsa, AsymmetricKeyAlgorithmId.RSA),
								BCryptAsymmetricAlgorithmKeyInfo.ForRsaKeyBlob(BCryptAsymmetricAlgorithmKeySize.Key16384),
								BCryptAsymmetricAlgorithmFactories.RsaFactory)},

						{"dsa" + BCryptAsymmetricAlgorithmKeySize.Key512.SizeInBits,
							new BCryptAsymmetricAlgorithmDescriptor(
								new BCryptAsymetricAlgorithmComplexName("dsa", BCryptAsymmetricAlgorithmTag.None, BCryptAlgorithmName.Dsa, AsymmetricKeyAlgorithmId.DSA),
								BCryptAsymmetricAlgorithmKeyInfo.ForDsaKeyBlob(BCryptAsymmetricAlgorithmKeySize.Key512),
								BCryptAsymmetricAlgorithmFactories.DsaFactory)},
						{"dsa" + BCryptAsymmetricAlgorithmKeySize.Key1024.SizeInBits,
							new BCryptAsymmetricAlgorithmDescriptor(
								new BCryptAsymetricAlgorithmComplexName("dsa", BCryptAsymmetricAlgorithmTag.None, BCryptAlgorithmName.Dsa, AsymmetricKeyAlgorithmId.DSA),
								BCryptAsymmetricAlgorithmKeyInfo.ForDsaKeyBlob(BCryptAsymmetricAlgorithmKeySize.Key1024),
								BCryptAsymmetricAlgorithmFactories.DsaFactory)}
			});
		}

		/// <summary>
		/// Brainpool and secp256k1 are reported unsupported in FIPS-only mode, and otherwise depend
		/// on the platform check for the newer elliptic curves.
		/// </summary>
		private static bool iBrainPoolAndSecpPk1Supported() {
			return !CryptoHelper.UseFipsAlgorithmsOnly && BCryptPlatformHelpers.AreWin10EllipticCurvesSupported();
		}

		#region AlgorithmDescriptorsType enum

		/// <summary>
		/// Keys for the per-capability lists in _typeDescriptorMap.
		/// </summary>
		enum AlgorithmDescriptorsType {
			None,
			DigitalSignature,
			EncryptDecrypt,
			DeriveKey
		}

		#endregion AlgorithmDescriptorsType enum
	}
}
