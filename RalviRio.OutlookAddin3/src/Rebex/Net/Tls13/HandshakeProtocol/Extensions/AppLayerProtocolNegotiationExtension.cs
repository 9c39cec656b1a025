/*
 * Converts the application-layer protocol negotiation extension between a typed value and the
 * generic Extension. A value holds either a list of offered protocol names or a single selected
 * name, and two flags record which form it is. Parsing picks the form from the parent message
 * type: ClientHello data is read as a list, and any other parent is read as a single name.
 * Serializing picks the form from HasSelectedProtocol. Both directions use one layout: a uint16
 * size, a uint16 list size, then each name as a one-byte length followed by its UTF-8 bytes.
 */
using System;
using System.Linq;
using Rebex.IO;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
	/// <summary>
	/// Both constructors chain to this(), so unset fields stay zeroed. A default instance therefore
	/// has IsValid false and is refused by ToTlsGenericExtension.
	/// </summary>
	internal struct AppLayerProtocolNegotiationExtension : IEquatable<AppLayerProtocolNegotiationExtension>
	{
		[ReadOnlyField] private HandshakeMessageType _parentMessageType;
		/// <summary>
		/// Set only by the list constructor; it stays default when the instance holds a selected
		/// protocol.
		/// </summary>
		[ReadOnlyField] private ArrayView<string> _appProtocolNames;
		[ReadOnlyField] private bool _hasProtocolNames;
		[ReadOnlyField] private bool _hasSelectedProtocol;
		[ReadOnlyField] private bool _isValid;
		/// <summary>
		/// Set only by the selected-protocol constructor; it is null in list form.
		/// </summary>
		[ReadOnlyField] private string _selectedProtocol;

		public AppLayerProtocolNegotiationExtension(ArrayView<string> appProtocolNames,
			HandshakeMessageType parentMessageType) : this()
		{
			// Refusing an empty view means a list-form instance always has at least one name. The
			// names themselves are checked only later, when serialized.
			if (appProtocolNames.IsEmpty)
			{
				throw new ArgumentException("appProtocolNames");
			}

			_parentMessageType = parentMessageType;
			_appProtocolNames = appProtocolNames;
			_hasProtocolNames = true;
			_hasSelectedProtocol = false;
			_isValid = true;
		}

		/// <summary>
		/// The name is not checked here. Its UTF-8 length is held to 1..255 bytes only when the
		/// extension is serialized.
		/// </summary>
		public AppLayerProtocolNegotiationExtension(string selectedAppProtocol,
			HandshakeMessageType parentMessageType) : this()
		{
			_parentMessageType = parentMessageType;
			_selectedProtocol = selectedAppProtocol;
			_hasProtocolNames = false;
			_hasSelectedProtocol = true;
			_isValid = true;
		}

		public HandshakeMessageType ParentMessageType
		{
			get
			{
				return this._parentMessageType;
			}
		}

		public ArrayView<string> ProtocolNameList
		{
			get
			{
				return this._appProtocolNames;
			}
		}

		public bool HasProtocolNames
		{
			get
			{
				return this._hasProtocolNames;
			}
		}

		public bool HasSelectedProtocol
		{
			get
			{
				return this._hasSelectedProtocol;
			}
		}

		public bool IsValid
		{
			get { return _isValid; }
		}

		public string SelectedProtocol
		{
			get
			{
				return this._selectedProtocol;
			}
		}

		/// <summary>
		/// The conversion serializes at once, so size and length errors surface where the
		/// conversion happens, not when the data is written.
		/// </summary>
		public static implicit operator Extension(AppLayerProtocolNegotiationExtension appLayerProtocolNegotiationExtensionExtension)
		{
			return appLayerProtocolNegotiationExtensionExtension.ToTlsGenericExtension();
		}

		public static explicit operator AppLayerProtocolNegotiationExtension(Extension extension)
		{
			return ToSpecificExtension(extension);
		}

		public static AppLayerProtocolNegotiationExtension ToSpecificExtension(Extension extension)
		{
			if (extension.ExtensionType != ExtensionType.ApplicationLayerProtocolNegotiation)
			{
				throw new InvalidCastException();
			}

			ArrayView<byte> data = extension.ExtensionData;
			HandshakeMessageType parentMsgType = extension.ParentMessageType;

			// Only ClientHello is parsed as a list. Every other parent takes the single-name path,
			// which fails unless the list holds exactly one name.
			return parentMsgType == HandshakeMessageType.ClientHello
				? parseClientExtension(data, parentMsgType)
				: parseServerExtension(data, parentMsgType);
		}

		public Extension ToTlsGenericExtension()
		{
			if (!IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<AppLayerProtocolNegotiationExtension>();
			}

			ushort extensionSize;
			// The form comes from HasSelectedProtocol, not from _parentMessageType. The computed
			// size is given to Extension<T>, and the write action reproduces the same size.
			var serializationAction = HasSelectedProtocol
				? createServerSerializeExtensionsAction(out extensionSize)
				: createClientSerializeExtensionsAction(out extensionSize);

			return new Extension<AppLayerProtocolNegotiationExtension>(ExtensionType.ApplicationLayerProtocolNegotiation,
				this, serializationAction, _parentMessageType, extensionSize);
		}

		public bool Equals(AppLayerProtocolNegotiationExtension other)
		{
			// Equality ignores _parentMessageType and compares names through getProtocolNames. Two
			// lists are equal only with the same names in the same order.
			return this._hasProtocolNames == other._hasProtocolNames &&
				   this._hasSelectedProtocol == other._hasSelectedProtocol &&
				   this._isValid == other._isValid &&
				   this.getProtocolNames().Equals(other.getProtocolNames());
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is AppLayerProtocolNegotiationExtension && Equals((AppLayerProtocolNegotiationExtension) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Mixes the same fields Equals compares, so equal values give equal hashes.
				int hashCode = (this.getProtocolNames().GetHashCode() * 397) ^ this._hasProtocolNames.GetHashCode();
				hashCode = (hashCode * 397) ^ this._hasSelectedProtocol.GetHashCode();
				hashCode = (hashCode * 397) ^ this._isValid.GetHashCode();
				return hashCode;
			}
		}

		public override string ToString()
		{
			string protocolNames = getProtocolNames();
			return HasSelectedProtocol
				? StringUtil.Format("SelectedProtocol: {0}", SelectedProtocol)
				: StringUtil.Format("Protocols: {0}", protocolNames);
		}

		private static AppLayerProtocolNegotiationExtension parseServerExtension(ArrayView<byte> rawData, HandshakeMessageType msgType)
		{
			var extensionDataStream = new PacketStream(rawData);

			// The first size is only range-checked. The end-of-data check below is what rejects
			// extra trailing bytes.
			ushort extensionSize = extensionDataStream.ReadUInt16();
			checkExtensionSize(unchecked((int) extensionSize));

			ushort protocolListSize = extensionDataStream.ReadUInt16();

			// Single() throws InvalidOperationException unless the list yields exactly one name.
			string protocolName = readProtocolNames(extensionDataStream, protocolListSize).Single();

			if (!extensionDataStream.IsPositionAtEnd())
			{
				throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
			}

			// configure extension with parsed values
			return new AppLayerProtocolNegotiationExtension(protocolName, msgType);
		}

		private static string utf8BytesToProtocolName(byte[] protocolUtf8Bytes)
		{
			return EncodingTools.UTF8.GetString(protocolUtf8Bytes);
		}

		private static AppLayerProtocolNegotiationExtension parseClientExtension(ArrayView<byte> rawData, HandshakeMessageType msgType)
		{
			var extensionDataStream = new PacketStream(rawData);

			ushort extensionSize = extensionDataStream.ReadUInt16();
			checkExtensionSize(unchecked((int) extensionSize));

			// protocol name list in TLS format
			ushort protocolListSize = extensionDataStream.ReadUInt16();

			// ToArray reads the whole list now, so a bad entry length fails before the
			// trailing-data check.
			string[] protocolNames = readProtocolNames(extensionDataStream, protocolListSize).ToArray();

			if (!extensionDataStream.IsPositionAtEnd())
			{
				throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
			}

			// configure extension with parsed values
			return new AppLayerProtocolNegotiationExtension(protocolNames, msgType);
		}

		private static System.Collections.Generic.IEnumerable<string> readProtocolNames(IBigEndianDataReader bigEndianDataReader, int protocolArraySize)
		{
			return bigEndianDataReader.ReadTlsArrayView(readProtocolName, protocolArraySize);
		}

		private static string readProtocolName(IBigEndianDataReader reader)
		{
			// A zero length byte is rejected, so every name has at least one byte.
			byte protocolNameSize = reader.ReadByte();
			checkProtocolLength(protocolNameSize);
			return utf8BytesToProtocolName(reader.ReadData(protocolNameSize));
		}

		private string getProtocolNames()
		{
			// List form appends a newline after each name, so "h2" and "http/1.1" become "h2",
			// newline, "http/1.1", newline. Selected form returns the name itself.
			return HasSelectedProtocol
				? SelectedProtocol
				: ProtocolNameList.Aggregate(new System.Text.StringBuilder(),
					(builder, protocol) => builder.AppendLine(protocol)).ToString();
		}

		private System.Action<PacketStream> createClientSerializeExtensionsAction(out ushort fullExtensionSize)
		{
			// ToArray forces encoding and the 1..255 length check to run here, rather than later
			// when the write action runs.
			var serializedProtocols = ProtocolNameList.Select(protocolNameToUtf8Bytes)
				.Do(view => checkProtocolLength(view.Count))
				.ToArray();

			// Each name adds one byte for its length prefix. For example, "h2" (2 bytes) and
			// "http/1.1" (8 bytes) give 3 + 9 = 12, so extensionSize is 14.
			int protocolsSize = serializedProtocols.Sum(serializedProtocol => serializedProtocol.Count + 1);
			// +2 because protocol list length must be also included 
			ushort extensionSize = (ushort)(protocolsSize + 2);

			checkExtensionSize(extensionSize);
			fullExtensionSize = extensionSize;

			// The action writes extensionSize, the list size, then each name's length byte and
			// bytes. It reuses the arrays and sizes computed above.
			return stream =>
			{
				stream.Write(extensionSize);
				stream.Write((ushort)protocolsSize);

				serializedProtocols.Run(serializedProtocol =>
				{
					stream.Write(unchecked((byte)serializedProtocol.Count));
					stream.WriteArrayView(serializedProtocol);
				});
			};
		}

		private System.Action<PacketStream> createServerSerializeExtensionsAction(out ushort extensionSize)
		{
			ArrayView<byte> protocolBytes = protocolNameToUtf8Bytes(SelectedProtocol);
			checkProtocolLength(protocolBytes.Count);

			// For example, "h2" gives protocolSize 3 (length byte plus 2 bytes) and a full size of
			// 5.
			int protocolSize = (int)unchecked(protocolBytes.Count + 1);

			// +2 because protocol list length must be also included 
			var fullExtensionSize = (ushort)(protocolSize + 2);

			checkExtensionSize(fullExtensionSize);
			extensionSize = fullExtensionSize;

			return stream =>
			{
				stream.Write(fullExtensionSize);
				stream.Write((ushort)protocolSize);
				stream.Write(unchecked((byte)protocolBytes.Count));
				stream.WriteArrayView(protocolBytes);
			};
		}

		private static void checkExtensionSize(int extensionSize)
		{
			// Shared by parsing and serializing. Two bytes is the minimum, enough for the
			// list-size field alone.
			if (extensionSize < 2 || extensionSize > ushort.MaxValue)
			{
				throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
			}
		}

		private static ArrayView<byte> protocolNameToUtf8Bytes(string protocolName)
		{
			return EncodingTools.UTF8.GetBytes(protocolName);
		}

		private static void checkProtocolLength(int length)
		{
			// One byte carries the length on the wire, so 255 is the largest encodable name and an
			// empty name is refused.
			if (length < 1 || length > byte.MaxValue)
			{
				throw new Tls13SyntaxException(
					"AppLayerProtocolNegotiation extension - invalid length of the utf8 encoded protocol name.");
			}
		}
	}
}
