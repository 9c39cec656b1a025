/*
 * Models the one-byte change_cipher_spec compatibility record, type 1, with its raw bytes built
 * once and a shared Instance.
 */
using Rebex.Utils;

namespace Rebex.Net.Tls13.Compatibility.ChangeCipherSpec
{
	internal class ChangeCipherSpec
	{
		private readonly ArrayView<byte> _rawData;


		public ChangeCipherSpec()
		{
			Type = 1;
			_rawData = new byte[]{ Type };
		}

		public byte Type {get; set;}

		public ArrayView<byte> RawData
		{
			get { return _rawData; }
		}

		public static readonly ChangeCipherSpec Instance = new ChangeCipherSpec();
	}

}
