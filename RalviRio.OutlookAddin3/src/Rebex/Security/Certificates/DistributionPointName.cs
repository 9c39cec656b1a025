/*
 * Holds the distribution point name, which is either a full name as a GeneralNameCollection or a
 * relative name kept as a RawNode. While decoding, Begin picks one of the two by position, and
 * CreateNode, GrowNode and Finish are passed on to that choice through _inner. Begin must
 * therefore run before those calls. Save writes whichever field is set.
 */
using System;
using Rebex.Security.Cryptography.Asn1;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Certificates
{
	internal class DistributionPointName : IAsn1Node
	{
		GeneralNameCollection _fullName;
		RawNode _relativeName;
		IAsn1Node _inner;

		/// <summary>
		/// Gets the URL.
		/// </summary>
		public string Url
		{
			get 
			{
				if (_fullName == null)
					return null;

				var uriNames = _fullName.GetNames(GeneralNameKind.Uri);
				if (uriNames.Length == 0) 
					return null;

				return uriNames[0];
			}

			set
			{
				// Setting a URL drops any relative name and any earlier full name, leaving one URI
				// entry.
				_relativeName = null;
				_fullName = new GeneralNameCollection();
				_fullName.Add(value, GeneralNameKind.Uri);
			}
		}

		/// <summary>
		/// Gets the directory name.
		/// </summary>
		internal DistinguishedName DirectoryName
		{
			get 
			{
				if (_fullName == null)
					return null;

				var directoryNames = _fullName.GetDirectoryNames();
				if (directoryNames.Length == 0)
					return null;

				return directoryNames[0];
			}
		}

		#region IAsn1Node Members

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Tagged, type, constructed);
			switch (position)
			{
				case (int)SinglePosition.First:
					_inner = _fullName = new GeneralNameCollection();
					// The inner node is started with the universal type of the chosen branch:
					// SEQUENCE for the full name, SET for the relative name.
					type = Asn1Type.Sequence;
					break;
				
				case (int)SinglePosition.Second:
					_inner = _relativeName = new RawNode();
					type = Asn1Type.Set;
					break;
				
				default:
					throw new Exception();
			}

			_inner.Begin(type, constructed, position);
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			return _inner.CreateNode(type, constructed, position);
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{
			_inner.GrowNode(buffer, offset, count);
		}

		void IAsn1Node.Finish()
		{
			_inner.Finish();
		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
			if (_fullName != null)
			{
				// The full name takes precedence; the relative name is written under tag 1 only
				// when there is no full name.
				output.WriteImplicit(0, _fullName);
			}
			else
				output.WriteImplicit(1, _relativeName);
		}

		#endregion
	}
}
