/*
 * Parses a received alert body of exactly two bytes, level then description, into an Alert marked
 * as remote. Any other length raises a syntax error before anything is read.
 */
using Rebex.IO;
using System;

namespace Rebex.Net.Tls13.AlertProtocol.Processors
{
	internal class AlertDeserializer
	{
		public Alert Deserialize(IBigEndianDataReader bigEndianReader)
		{
			if (bigEndianReader == null)
			{
				throw new ArgumentNullException(nameof(bigEndianReader));
			}

			if (bigEndianReader.Length != sizeof(byte) + sizeof(byte))
			{
				throw new Tls13SyntaxException("Unexpected alert size.");
			}

			var alertLevelRaw = bigEndianReader.ReadByte();
			var alertDescription = (AlertDescription) bigEndianReader.ReadByte();
			return new Alert((AlertLevel)alertLevelRaw, alertDescription, AlertSource.Remote);
		}

	}
}
