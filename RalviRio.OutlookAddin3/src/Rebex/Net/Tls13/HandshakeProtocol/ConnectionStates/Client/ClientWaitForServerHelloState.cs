/*
 * Builds the client handshake state tagged HandshakeState.ClientWaitForServerHello. The
 * constructor hands the state factory, message serializer and previous state to the base class. It
 * then stores the key-pair generator, hash provider, key-schedule service and PSK binder service
 * in readonly fields for the rest of this partial class.
 */
using System;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.CryptoServices.PresharedKey;
using Rebex.Net.Tls13.HandshakeMessages;
using Rebex.Net.Tls13.HandshakeProtocol.Processors;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client
{
	internal partial class ClientWaitForServerHelloState : HandshakeConnectionStateBase
	{
		/// <summary>
		/// Together with the three fields below, these are assigned only in the constructor and are
		/// readonly, so the services cannot be swapped later.
		/// </summary>
		private readonly IPskBinderEntryService _binderEntryService;
		private readonly IHashServiceProvider _hashServiceProvider;
		private readonly IKeyScheduleService _keyScheduleService;
		private readonly IPrivatePublicKeyPairGenerator _privatePublicKeyPairGenerator;

		/// <summary>
		/// Initializes a new instance of the <see cref="ClientWaitForServerHelloState" /> class.
		/// </summary>
		/// <param name="handshakeConnectionStateFactory">The handshake connection state factory.</param>
		/// <param name="previousState">The previous state.</param>
		public ClientWaitForServerHelloState(IHandshakeConnectionStateFactory handshakeConnectionStateFactory,
			HandshakeConnectionStateBase previousState, IHandshakeMessageSerializer handshakeSerializer,
			IPrivatePublicKeyPairGenerator privatePublicKeyPairGenerator, IHashServiceProvider hashServiceProvider,
			IKeyScheduleService keyScheduleService, IPskBinderEntryService binderEntryService)
			: base(
				handshakeConnectionStateFactory, handshakeSerializer, previousState,
				HandshakeState.ClientWaitForServerHello)
		{
			// The base constructor has already run by this point, so a null argument here throws
			// only after the base class is initialized and before any field below is set.
			if (privatePublicKeyPairGenerator == null)
			{
				throw new ArgumentNullException(nameof(privatePublicKeyPairGenerator));
			}

			if (hashServiceProvider == null)
			{
				throw new ArgumentNullException(nameof(hashServiceProvider));
			}

			if (binderEntryService == null)
			{
				throw new ArgumentNullException(nameof(binderEntryService));
			}

			_privatePublicKeyPairGenerator = privatePublicKeyPairGenerator;
			_hashServiceProvider = hashServiceProvider;
			// keyScheduleService has no null guard above, so it is stored exactly as passed in.
			_keyScheduleService = keyScheduleService;
			_binderEntryService = binderEntryService;
		}
	}
}
