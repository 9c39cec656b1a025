/*
 * Finds double-quoted spans in a distinguished name string, so that a parser can tell whether an
 * index lies inside quotes. GetRange looks for the opening and closing quotes after a start index
 * and skips escaped quotes. GetNextRange carries on searching after the current closing quote.
 */
namespace Rebex.Security.Certificates
{
	internal class QuotedStringRange
	{
		private int _beginIndex;
		private int _endIndex;

		public static QuotedStringRange GetRange(string dataString, int startIndex)
		{
			int begin = GetStringQuote(dataString, startIndex);
			if (begin < 0)
			{
				return null;
			}

			var result = new QuotedStringRange
			{
				_beginIndex = begin,
				_endIndex = GetStringQuote(dataString, begin + 1)
			};

			// If no closing quote is found, _endIndex is -1. For a="x,y", begin is 2 and end is 6.
			if (result._endIndex <= result._beginIndex)
			{
				// missing closing quote
				throw new DnParserException("Provided data string is not in correct format, unclosed string quotes found.");
			}

			return result;
		}

		private static int GetStringQuote(string dataString, int startIndex)
		{
			if (startIndex >= dataString.Length)
			{
				return -1;
			}

			int index = startIndex;
			do
			{
				index = dataString.IndexOf('"', index);

				// A quote counts as escaped only if it is not the first character and is either
				// preceded by a backslash or followed by a second quote.
				if (index >= 0 &&
					index != 0 &&
					(index != dataString.Length - 1 || IsRfcEscape(dataString, index)) &&
					(IsMicrosoftEscape(dataString, index) || IsRfcEscape(dataString, index)))
				{
					// A quote escaped by a backslash moves the search one character on. A doubled
					// quote moves it two, so the second quote is not read as a closing quote.
					if (IsRfcEscape(dataString, index))
					{
						// ITU rfc escape
						index++;
						continue;
					}

					if (IsMicrosoftEscape(dataString, index))
					{
						// proprietary Microsoft escape
						index += 2;
						continue;
					}

					throw new DnParserException("This is ");
				}

				// not an escape
				return index;

			} while (index < dataString.Length);

			return -1;
		}

		private static bool IsRfcEscape(string dataString, int quoteIndex)
		{
			int index = quoteIndex - 1;
			return index >= 0 && dataString[index] == '\\';
		}

		private static bool IsMicrosoftEscape(string dataString, int quoteIndex)
		{
			int index = quoteIndex + 1;
			return index < dataString.Length && dataString[index] == '"';
		}

		public bool IsInRange(int index)
		{
			// Both ends are inclusive, so the quote characters themselves count as being in the
			// range.
			return _beginIndex <= index && !(index > _endIndex);
		}

		public bool IsIndexAfterRange(int index)
		{
			return _endIndex < index;
		}

		public QuotedStringRange GetNextRange(string dataString)
		{
			return GetRange(dataString, _endIndex + 1);
		}
	}
}
