/*
 * Small value types used by the TLS 1.3 crypto services. Each struct keeps an IsValid flag that
 * only its validating constructor sets. A default instance is therefore recognisable as invalid,
 * and its implicit conversion throws instead of producing an empty value. ServerAeadKey and
 * ServerAeadIv tie a byte view to the size it must have, ServerName wraps a non-empty host name
 * with conversions both ways, and TranscriptHashSignatureAlgorithmPair pairs a signature with its
 * scheme.
 */
using System;
using Rebex.Net.Tls13.CryptoServices.AeadCiphers;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
/*----- Tls13ServerName.cs ----------------------------------------------------*/
namespace Rebex.Net.Tls13.CryptoServices
{
	internal struct ServerName : IEquatable<ServerName>
	{
		public ServerName(string serverName)
		{
			// A struct constructor must assign the whole instance before it can set
			// auto-properties, which is why default is assigned first.
			this = default(ServerName);
			if (string.IsNullOrEmpty(serverName))
			{
				throw new ArgumentException("name");
			}
			this.Name = serverName;
			this.IsValid = true;
		}

		public bool IsValid { get; private set; }

		public string Name { get; private set; }

		public int Length
		{
			get
			{
				return this.Name.Length;
			}
		}

		public static implicit operator string(ServerName serverName)
		{
			if (!serverName.IsValid)
			{
				throw new ArgumentException("serverName");
			}
			return serverName.Name;
		}

		/// <summary>
		/// Converting from a null or empty string throws, so no string can become an invalid
		/// ServerName this way.
		/// </summary>
		public static implicit operator ServerName(string serverName)
		{
			return new ServerName(serverName);
		}

		public bool Equals(ServerName other)
		{
			// The name comparison is ordinal and case-sensitive, so "Example.com" and
			// "example.com" differ. Two default instances are equal.
			return this.IsValid == other.IsValid && string.Equals(this.Name, other.Name);
		}

		public override bool Equals(object obj)
		{
			return obj != null && obj is ServerName && this.Equals((ServerName)obj);
		}

		public override int GetHashCode()
		{
			// Combines validity and name with the common multiply-by-397 XOR pattern; a null name
			// contributes 0.
			return this.IsValid.GetHashCode() * 397 ^ ((this.Name != null) ? this.Name.GetHashCode() : 0);
		}

		public override string ToString()
		{
			return this.Name;
		}
	}
}
/*----- Tls13ServerAeadEntries.cs ---------------------------------------------*/
namespace Rebex.Net.Tls13.CryptoServices
{
	internal struct ServerAeadKey : IEquatable<ServerAeadKey>
	{
		public ServerAeadKey(ArrayView<byte> key, KeySize keySize)
		{
			// The key length must match the declared size exactly. A 16-byte view with a 32-byte
			// KeySize throws.
			if (key.Count != keySize.KeySizeInBytes)
			{
				throw new ArgumentException("key");
			}
			this._key = key;
			this._keySize = keySize;
			this._isValid = true;
		}

		public bool IsValid
		{
			get
			{
				return this._isValid;
			}
		}

		public ArrayView<byte> Key
		{
			get
			{
				return this._key;
			}
		}

		public KeySize KeySize
		{
			get
			{
				return this._keySize;
			}
		}

		public void ThrowIfNotValid()
		{
			if (!this.IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<ServerAeadKey>();
			}
		}

		public static implicit operator ArrayView<byte>(ServerAeadKey key)
		{
			key.ThrowIfNotValid();
			return key.Key;
		}

		public bool Equals(ServerAeadKey other)
		{
			return this._key.Equals(other._key) && this._keySize.Equals(other._keySize);
		}

		public override bool Equals(object obj)
		{
			return obj != null && obj is ServerAeadKey && this.Equals((ServerAeadKey)obj);
		}

		public override int GetHashCode()
		{
			return this._key.GetHashCode() * 397 ^ this._keySize.GetHashCode();
		}

		[ReadOnlyField]
		private ArrayView<byte> _key;

		[ReadOnlyField]
		private readonly KeySize _keySize;

		[ReadOnlyField]
		private bool _isValid;
	}
}
/*----- Tls13ServerAeadIv.cs --------------------------------------------------*/
namespace Rebex.Net.Tls13.CryptoServices
{
	internal struct ServerAeadIv : IEquatable<ServerAeadIv>
	{
		public ServerAeadIv(ArrayView<byte> ivValue, IvSize size)
		{
			// The same length rule as the key: the view's Count must equal the IvSize's byte
			// count.
			if (ivValue.Count != size.SizeInBytes)
			{
				throw new ArgumentException("key");
			}
			this._value = ivValue;
			this._size = size;
			this._isValid = true;
		}

		public bool IsValid
		{
			get
			{
				return this._isValid;
			}
		}

		public ArrayView<byte> Value
		{
			get
			{
				return this._value;
			}
		}

		public IvSize Size
		{
			get
			{
				return this._size;
			}
		}

		public void ThrowIfNotValid()
		{
			if (!this.IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<ServerAeadIv>();
			}
		}

		public static implicit operator ArrayView<byte>(ServerAeadIv iv)
		{
			iv.ThrowIfNotValid();
			return iv.Value;
		}

		public bool Equals(ServerAeadIv other)
		{
			return this._value.Equals(other._value) && this._size.Equals(other._size);
		}

		public override bool Equals(object obj)
		{
			return obj != null && obj is ServerAeadIv && this.Equals((ServerAeadIv)obj);
		}

		public override int GetHashCode()
		{
			return this._value.GetHashCode() * 397 ^ this._size.GetHashCode();
		}

		[ReadOnlyField]
		private ArrayView<byte> _value;

		[ReadOnlyField]
		private readonly IvSize _size;

		[ReadOnlyField]
		private bool _isValid;
	}
}
/*----- TranscriptHashSignatureAlgorithmPair.cs -------------------------------*/
namespace Rebex.Net.Tls13.CryptoServices
{
	internal class TranscriptHashSignatureAlgorithmPair
	{
		public TranscriptHashSignatureAlgorithmPair(ArrayView<byte> signature, SignatureScheme signatureAlgorithm)
		{
			// A zero scheme is rejected. The signature bytes are not checked and may be empty.
			if (signatureAlgorithm == 0)
			{
				throw new ArgumentException("signatureAlgorithm");
			}
			this.SignatureAlgorithm = signatureAlgorithm;
			this._signature = signature;
		}

		public ArrayView<byte> Signature
		{
			get
			{
				return this._signature;
			}
		}

		public SignatureScheme SignatureAlgorithm { get; private set; }

		[ReadOnlyField]
		private ArrayView<byte> _signature;
	}
}
