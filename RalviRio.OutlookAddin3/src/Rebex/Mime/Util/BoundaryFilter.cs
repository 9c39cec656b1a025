using System.Collections;
using Rebex.IO;

namespace Rebex.Mime.Util
{
	//
	//--------------------------------------------- BoundaryFilter ---------------------------------------------
	//

	// Extracts MIME boundaries from the MimeMessage.
	internal class BoundaryFilter : LineReceiver
	{
		// list of all boundaries together with occurrence info
		private readonly Hashtable _boundaries;

		// all boundaries stored in order of occurrence
		private readonly ArrayList _list;

		public BoundaryFilter()
		{
			this._boundaries = new Hashtable();
			this._list = new ArrayList();
		}

		public string[] GetPossibleBoundaries()
		{
			return (string[])this._list.ToArray(typeof(string));
		}

		// process the whole line including "\r\n", with count = 0 when EOS met
		protected override void ProcessLine(byte[] buffer, int offset, int count, bool terminated)
		{
			// "--[boundary]\r\n"
			if (!terminated)
				return;

			// Count includes the trailing CRLF. Lines of three bytes or fewer are ignored.
			if (count <= 3)
				return;

			if (buffer[offset] != '-' || buffer[offset+1] != '-')
				return;

			// Long lines are cut to 80 bytes, and the last two of those are then dropped as CRLF,
			// so a candidate is at most 76 characters.
			if (count > 80)
				count = 80;

			// strip leading "--" and trailing "\r\n" from the boundary
			count -= 2;

			// Example: "--abc\r\n" has count 7, becomes 5, and yields "abc".
			string boundary = EncodingTools.Default.GetString(buffer, offset + 2, count - 2);

			// The hashtable serves as a set, so _list keeps each candidate once, in order of first
			// occurrence.
			if (!this._boundaries.ContainsKey(boundary))
			{
				// add to list
				this._boundaries[boundary] = typeof(object);
				this._list.Add(boundary);
			}
		}
	}
}
