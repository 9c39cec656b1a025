/*
 * Exception whose message is built from the given code, which the instance also keeps.
 */
using System;

namespace RalviRio.OutlookAddin3
{
	public class AddinOpenWebpageException : Exception
	{
		public AddinOpenWebpageException(string code) : base(SR.OpenWebpageError(code))
		{
			_code = code;
		}

		private string _code;
	}
}
