/*
 * Converts the certificate authorities extension between a list of DistinguishedName values and
 * the generic Extension. Parsing reads a uint16 extension length, a uint16 list length, then
 * entries made of a uint16 length and that many DN bytes. Serializing writes the same layout from
 * each DN's bytes. Equality, hashing and ToString all use the names joined into one string.
 */
using System;
using System.Linq;
using Rebex.IO;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Certificates;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
	internal struct CertificateAuthoritiesExtension : IEquatable<CertificateAuthoritiesExtension>
	{
		[ReadOnlyField] private ArrayView<DistinguishedName> _authorities;
		[ReadOnlyField] private bool _isValid;

		public CertificateAuthoritiesExtension(ArrayView<DistinguishedName> authorities) : this()
		{
			// Refusing an empty view means a valid instance always serializes at least one
			// authority.
			if (authorities.IsEmpty)
			{
				throw new ArgumentException("authorities");
			}

			_authorities = authorities;
			_isValid = true;
		}

		public bool IsValid
		{
			get { return _isValid; }
		}

		public ArrayView<DistinguishedName> Authorities
		{
			get { return _authorities; }
		}

		public bool Equals(CertificateAuthoritiesExtension other)
		{
			return this.getAuthoritiesNames().Equals(other.getAuthoritiesNames());
		}

		public override string ToString()
		{
			return getAuthoritiesNames();
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is CertificateAuthoritiesExtension && Equals((CertificateAuthoritiesExtension) obj);
		}

		public override int GetHashCode()
		{
			return this.getAuthoritiesNames().GetHashCode();
		}

		public static implicit operator Extension(CertificateAuthoritiesExtension authoritiesExtension)
		{
			return authoritiesExtension.ToTlsGenericExtension();
		}

		public static explicit operator CertificateAuthoritiesExtension(Extension extension)
		{
			return ToSpecificExtension(extension);
		}

		public static CertificateAuthoritiesExtension ToSpecificExtension(Extension extension)
		{
			if (extension.ExtensionType != ExtensionType.CertificateAuthorities)
			{
				throw new InvalidCastException();
			}

			var dataReader = new PacketStream(extension.ExtensionData);

			ushort extensionLength = dataReader.ReadUInt16();

			// Five is the smallest possible value: 2 bytes of list length plus one entry of a
			// 2-byte length and at least 1 DN byte.
			if (extensionLength < 5 || extensionLength > ushort.MaxValue)
			{
				throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
			}

			ushort authorityListLength = dataReader.ReadUInt16();

			// Three is the size of the smallest single entry: a 2-byte length and one DN byte.
			if (authorityListLength < 3 || extensionLength > ushort.MaxValue)
			{
				throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
			}

			ArrayView<DistinguishedName> authorityList = dataReader.ReadTlsArrayView(readDistinguishedName,
				authorityListLength);

			// unused data left
			if (!dataReader.IsPositionAtEnd())
			{
				throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
			}

			return new CertificateAuthoritiesExtension(authorityList);
		}

		public Extension ToTlsGenericExtension()
		{
			if (!IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<CertificateAuthoritiesExtension>();
			}

			// Each DN is turned into bytes once. The same arrays feed both the length sums and the
			// write action.
			var authoritiesData = Authorities.Select(dn => dn.ToArray()).ToArray();

			// dn length written as single uint16
			ushort authoritiesLength =
				(ushort) authoritiesData.Aggregate(0, (length, dndata) => length + dndata.Length + 2);

			// Each entry adds 2 bytes for its length field. For example, DNs of 40 and 60 bytes
			// give 42 + 62 = 104, so extensionLength is 106.
			ushort extensionLength = (ushort) (authoritiesLength + 2);

			var data = new Extension<CertificateAuthoritiesExtension>(
				extensionType: ExtensionType.CertificateAuthorities,
				owningObject: this,
				writeAction: stream =>
				{
					stream.Write(extensionLength);
					stream.Write(authoritiesLength);

					authoritiesData.Run(dndata =>
					{
						stream.Write(unchecked((ushort) dndata.Length));
						stream.WriteData(dndata);
					});
				},
				extensionSize: extensionLength);

			return data;
		}

		private static DistinguishedName readDistinguishedName(IBigEndianDataReader reader)
		{
			ushort length = reader.ReadUInt16();

			// A zero-length entry is rejected, matching the minimum sizes checked by the caller.
			if (length < 1 || length > ushort.MaxValue)
			{
				throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
			}

			return new DistinguishedName(reader.ReadData(length));
		}

		private string getAuthoritiesNames()
		{
			// Names are joined with ";", and an empty view gives string.Empty. Because Equals and
			// GetHashCode compare this text, equality follows DistinguishedName's text form rather
			// than its raw bytes.
			return Authorities.Aggregate(string.Empty,
				(name, distinguishedName) =>
					name == string.Empty
						? distinguishedName.ToString()
						: name + ";" + distinguishedName);
		}
	}
}
