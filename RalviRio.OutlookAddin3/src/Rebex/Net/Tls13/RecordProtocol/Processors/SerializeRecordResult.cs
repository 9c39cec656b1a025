/*
 * Holds the serialized record bytes and how many TLS records they contain, counted as the growth
 * of the write record counter during one serialization.
 */
using Rebex.Utils;

namespace Rebex.Net.Tls13.RecordProtocol.Processors
{
	internal struct SerializeRecordResult
	{
		public SerializeRecordResult(ArrayView<byte> records, ulong recordsCount)
		{
			this._records = records;
			this._recordsCount = recordsCount;
		}

		public ArrayView<byte> Records
		{
			get
			{
				return this._records;
			}
		}

		public ulong RecordsCount
		{
			get
			{
				return this._recordsCount;
			}
		}

		[ReadOnlyField]
		private readonly ArrayView<byte> _records;

		[ReadOnlyField]
		private readonly ulong _recordsCount;
	}
}
