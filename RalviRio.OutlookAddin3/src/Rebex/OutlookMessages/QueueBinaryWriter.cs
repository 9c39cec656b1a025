/*
 * A BinaryWriter over a new QueueStream, whose Length reports that stream's length.
 */
using Rebex.IO;

namespace Rebex.OutlookMessages
{
	using System.IO;

	internal class QueueBinaryWriter : BinaryWriter
	{
		public QueueBinaryWriter()
			: base(new QueueStream())
		{
		}
		
		public long Length
		{
			get { return this.BaseStream.Length; }
		}
	}
}
