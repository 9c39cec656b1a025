/*
 * Carries a request to start a client handshake into the connection-state machine. With it travel
 * the handshake settings, the permitted cipher suite IDs and the key pairs generated per named
 * group. Connection states add key pairs with AddKeysForNamedGroup and look them up by group, and
 * DestroyKeys disposes and forgets them all. Disposing the message also disposes the settings, so
 * the message owns them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
	/// <summary>
	/// Not intended for use in TLS, used for user request to handle incoming handshake packets.
	/// </summary>
	internal class ClientHandshakeStartPseudoMessage : HandshakeMessageBase
	{
		public ClientHandshakeStartPseudoMessage(HandshakeSettings handshakeSettings)
		{
			if (handshakeSettings == null)
				throw new ArgumentNullException("handshakeSettings");

			_handshakeSettings = handshakeSettings;

			// A snapshot of the configured suites as numeric IDs, taken once here; later changes
			// to the settings' list are not reflected.
			_allowedCipherSuitesIds = this.HandshakeSettings.CipherSuites.Cast<ushort>().ToArray();

			_namedGroupToKeyPairsMap = new Dictionary<NamedGroup, PrivatePublicKeyForNamedGroup>();
		}

		public HandshakeSettings HandshakeSettings
		{
			get
			{
				ThrowIfDisposed();

				return _handshakeSettings;
			}
		}

		public ArrayView<ushort> AllowedCipherSuitesIds
		{
			get
			{
				ThrowIfDisposed();

				return _allowedCipherSuitesIds;
			}
		}

		public override bool IsPseudoMessage
		{
			get
			{
				ThrowIfDisposed();
				return true;
			}
		}

		public IEnumerable<PrivatePublicKeyForNamedGroup> KeyForNamedGroups
		{
			get
			{
				ThrowIfDisposed();

				return _namedGroupToKeyPairsMap.Values;
			}
		}

		public void AddKeysForNamedGroup(PrivatePublicKeyForNamedGroup keysForNamedGroup)
		{
			ThrowIfDisposed();

			if (keysForNamedGroup == null)
			{
				throw new ArgumentNullException("keysForNamedGroup");
			}

			// Dictionary.Add throws ArgumentException if a pair for the same named group is
			// already present, so each group holds at most one pair.
			_namedGroupToKeyPairsMap.Add(keysForNamedGroup.NamedGroup, keysForNamedGroup);
		}

		public PrivatePublicKeyForNamedGroup GetKeysForNamedGroup(NamedGroup namedGroup)
		{
			ThrowIfDisposed();

			PrivatePublicKeyForNamedGroup result;
			// TryGetValue leaves result null when the group is absent, so callers get null rather
			// than an exception.
			_namedGroupToKeyPairsMap.TryGetValue(namedGroup, out result);

			return result;
		}

		public bool HasKeyForNamedGroup(NamedGroup namedGroup)
		{
			ThrowIfDisposed();

			return _namedGroupToKeyPairsMap.ContainsKey(namedGroup);
		}

		public void DestroyKeys()
		{
			ThrowIfDisposed();

			// Each pair is disposed before the map is cleared; afterwards HasKeyForNamedGroup is
			// false for every group.
			_namedGroupToKeyPairsMap.Values.Run(keysForNamedGroup => keysForNamedGroup.Dispose());
			_namedGroupToKeyPairsMap.Clear();
		}

		public override string GetMessageName()
		{
			ThrowIfDisposed();

			return "ClientStartHandshake";
		}

		protected override Tls13Result<HandshakeTransitionResult> DoTriggerTransition(
			IHandshakeConnectionState connectionState)
		{
			return connectionState.HandleMessage(this);
		}

		protected override int GetTlsLength()
		{
			return 0;
		}

		protected override HandshakeMessageType GetMessageType()
		{
			return HandshakeMessageType.ClientHandshakeStartPseudoMessage;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DestroyKeys();
				_handshakeSettings.Dispose();
			}
		}

		private readonly Dictionary<NamedGroup, PrivatePublicKeyForNamedGroup> _namedGroupToKeyPairsMap;
		private readonly ArrayView<ushort> _allowedCipherSuitesIds;
		private readonly HandshakeSettings _handshakeSettings;
	}
}
