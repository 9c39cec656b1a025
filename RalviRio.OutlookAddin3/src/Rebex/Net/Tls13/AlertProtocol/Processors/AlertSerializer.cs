using System;
using Rebex.IO;

namespace Rebex.Net.Tls13.AlertProtocol.Processors
{
	internal class AlertSerializer
	{
		/// <exception cref="ArgumentNullException">Is thrown when the parameter <b>alert</b> is null or when the parameter <b>rawPacket</b> is null.</exception>
		public virtual void Serialize(Alert alert, PacketStream rawPacket)
		{
			if (alert == null)
			{
				throw new ArgumentNullException(nameof(alert));
			}

			if (rawPacket == null)
			{
				throw new ArgumentNullException(nameof(rawPacket));
			}

			// One byte each, level first, in the same order the deserializer reads them.
			rawPacket.Write((byte)alert.AlertLevel);
			rawPacket.Write((byte)alert.AlertDescription);
		}
	}
}
