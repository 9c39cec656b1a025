// Stands in for the mail library's Rebex.Mime.MimeOptions: the flag set MimeEntity.Options
// holds. The common MIME code sets it from a number; no flag is named in any caller.
using System;

namespace Rebex.Mime
{
	[Flags]
	public enum MimeOptions
	{
		None = 0
	}
}
