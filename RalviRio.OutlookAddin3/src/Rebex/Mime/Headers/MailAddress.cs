using System;
using System.IO;
using System.Text;
using Rebex.Mime.Util;

namespace Rebex.Mime.Headers
{
    /// <summary>
	/// Represents a single email address. Name of the person is not required.
	/// </summary>
	/// <seealso cref="DisplayName"/>
	/// <seealso cref="Address"/>
	/// <seealso cref="MailAddressCollection"/>
	[System.Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
	public class MailAddress : IHeader
	{
		/// <summary>
		/// Every field is readonly, so an instance never changes after construction. Clone relies
		/// on this by giving the copy the same AddrSpec and Phrase objects.
		/// </summary>
		readonly AddrSpec _address;
		readonly Phrase _displayName;
		readonly bool _group;
		readonly bool _omitAddressBrackets;

		/// <summary>
		/// Constructs an instance of the <b>MailAddress</b> class containing the specified address.
		/// </summary>
		/// <param name="address">The address of the recipient.</param>
		/// <exception cref="FormatException">The <paramref name="address"/> has an incorrect format.</exception>
		/// <overloads>
		/// <summary>
		/// Initializes a new instance of <b>MailAddress</b> class.
		/// </summary>
		/// </overloads>
		public MailAddress(string address) : this(address, false)
		{ }

		/// <summary>
		/// Constructs an instance of the <b>MailAddress</b> class containing the specified address and omits address brackets if not specified otherwise.
		/// </summary>
		/// <param name="address">The address of the recipient.</param>
		/// <param name="omitBrackets">Flag indicating whether address brackets should be omitted.</param>
		/// <exception cref="FormatException">The <paramref name="address"/> has an incorrect format.</exception>
		/// <seealso cref="MailAddressCollection.OmitAddressBrackets"/>
		/// <overloads>
		/// <summary>
		/// Initializes a new instance of <b>MailAddress</b> class.
		/// </summary>
		/// </overloads>
		public MailAddress(string address, bool omitBrackets)
		{
			_omitAddressBrackets = omitBrackets;
			// Null or empty input gives AddrSpec.Empty and no display name. That makes IsEmpty
			// true and ToString return "<>".
			if (address == null || address.Length == 0)
			{
				_address = AddrSpec.Empty;
				return;
			}

		    ParseMailbox(new HeaderParser(address), out _address, out _displayName, out _group);
		}

        internal bool IsGroup
        {
            get { return _group; }
        }

        internal bool IsEmpty
        {
            get { return _displayName == null && _address.IsEmpty; }
        }

	    /// <summary>
		/// Constructs an instance of the <b>MailAddress</b> class containing the specified address and display name.
		/// </summary>
		/// <param name="address">The address of the recipient.</param>
		/// <param name="displayName">The display name of the recipient.</param>
		/// <exception cref="FormatException">The <paramref name="address"/> has an incorrect format.</exception>
		public MailAddress(string address, string displayName)
		{
			if (address == null || address.Length == 0)
			{
				_address = AddrSpec.Empty;
			}
			else if (!address.EndsWith(":;") && !address.EndsWith(":"))
			{
				_address = AddrSpec.Parse(new HeaderParser(address));

				// If AddrSpec.Parse returns null, Empty is used, so _address is never null.
				if (_address == null)
				{
					_address = AddrSpec.Empty;
				}
			}
			else
			{
				if (address.EndsWith(":"))
					address += ";";
				_address = new AddrSpec(address, null);
				_group = true;
			}

			// An empty display name stays null, so DisplayName returns "" and Encode takes the
			// bare-address path.
			if (displayName != null && displayName.Length > 0)
			{
				_displayName = new Phrase(displayName);
			}
		}

		MailAddress(AddrSpec address, Phrase displayName, bool group, bool omitAddressBrackets)
		{
			_address = address;
			_displayName = displayName;
			_group = group;
			_omitAddressBrackets = omitAddressBrackets;
		}

		/// <summary>
		/// Converts the specified <see cref="string"/> into the <b>MailAddress</b> with empty display name.
		/// </summary>
		/// <param name="address">The email address in the form "mailbox".</param>
		/// <exception cref="ArgumentNullException">The <paramref name="address"/> is <c>null</c>.</exception>
		public static implicit operator MailAddress(string address)
		{
			if (address == null)
				throw new ArgumentNullException("address");

			return new MailAddress(address);
		}

	    /// <summary>
		/// Returns a copy of this <b>MailAddress</b>.
		/// </summary>
		/// <returns>A copy of this <b>MailAddress</b>.</returns>
		public IHeader Clone()
		{
			return new MailAddress(_address, _displayName, _group, _omitAddressBrackets);
		}

	    /// <summary>
		/// Gets the display name of specified address.
		/// </summary>
		/// <value>The display name. If not specified, returns <see cref="String.Empty">empty <b>string</b></see>.</value>
		public string DisplayName
		{
			get
			{
				if (_displayName == null)
				{
					return "";
				}

				return _displayName.ToString();
			}
		}

		/// <summary>
		/// Gets the address.
		/// </summary>
		/// <value>The address.</value>
		public string Address
		{
			get { return _address.ToString(); }
		}

		/// <summary>
		/// Gets the <see cref="AddrSpec.LocalPart">user</see> part of the address.
		/// </summary>
		/// <value>The user.</value>
		/// <seealso cref="AddrSpec.LocalPart"/>
		public string User
		{
			get
			{
				if (_address.LocalPart == null)
				{
					return "";
				}

				return _address.LocalPart;
			}
		}

		/// <summary>
		/// Gets the <see cref="AddrSpec.Domain">host</see> part of the address.
		/// </summary>
		/// <value>The host.</value>
		/// <seealso cref="AddrSpec.Domain"/>
		public string Host
		{
			get
			{
				if (_address.Domain == null)
				{
					return "";
				}

				return _address.Domain;
			}
		}

		internal AddrSpec AddrSpec
		{
			get { return _address; }
		}

		static string QuoteIfNeeded(string value)
		{
// ReSharper disable ForCanBeConvertedToForeach
			for (int i = 0; i < value.Length; i++)
			{
				char ch = value[i];
				// Non-ASCII characters and spaces never trigger quoting. Any other ASCII character
				// that is not an atom character quotes the whole value.
				if (ch > 0x7f) continue;
				if (ch == ' ') continue;

				if (!HeaderUtil.IsAtomCharacter(ch))
					return HeaderUtil.QuoteString(value, '\"', '\"');
			}
// ReSharper restore ForCanBeConvertedToForeach

			return value;
		}

		/// <summary>
		/// Provides a <b><see cref="String"/></b> that contains the value of the address.
		/// </summary>
		/// <returns>The <b><see cref="String"/></b> that represents the header.</returns>
		public override string ToString()
		{
			// A group address already holds the "name:;" text and is written without a display
			// name or angle brackets.
			if (_group)
				return _address.ToString();
			
			if (_displayName == null)
			{
				if (_address.IsEmpty)
					return "<>";

				return _address.ToString();
			}

			var sb = new StringBuilder();
			sb.Append(QuoteIfNeeded(_displayName.ToString()));
			if (!_address.IsEmpty)
			{
				sb.Append(" <");
				sb.Append(_address.ToString());
				sb.Append('>');
			}

			return sb.ToString();
		}

		/// <summary>
		/// Encodes the header value to a specified text writer.
		/// </summary>
		/// <param name="writer">The text writer to write data to.</param>
		/// <exception cref="ArgumentNullException">The <paramref name="writer"/> is <c>null</c>.</exception>
		public void Encode(TextWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");

			if (_group)
			{
				_address.Encode(writer, false);
				return;
			}

			// Without a display name, brackets depend on the omit flag. With a display name, the
			// address is always bracketed.
			if (_displayName == null)
			{
				_address.Encode(writer, !_omitAddressBrackets);
				return;
			}

			_displayName.Encode(writer, true);
			if (!_address.IsEmpty)
			{
				// A folding space between the name and "<address>" lets long headers wrap at that
				// point.
				HeaderEncoder.WriteFoldingSpace(writer);
				_address.Encode(writer, true);
			}
		}

		#region Parsing

		/// <summary>
		/// Collects words into a display name until '&lt;' (bracketed address), '@' (bare
		/// addr-spec), ';' (group end), ',' (entry end) or end of input. A ':' turns the words
		/// collected so far into the group name.
		/// </summary>
		static void ParseMailbox(HeaderParser reader, out AddrSpec address, out Phrase displayName, out bool group)
		{
			displayName = null;
			group = false;
			Phrase newDisplayName = new Phrase();
		    Phrase groupDisplayName = null;
			reader.SkipCFWS();

			// Recorded after leading whitespace so that a bare addr-spec can be reparsed from its
			// first character once '@' is seen.
			int reset = reader.Position;
		    // End of the previous word. When the next word starts at that same position, it is
		    // joined without a space.
		    int lastPos = 0;

            while (!reader.EOF)
			{
				if (reader.Current == '<')
				{
					address = AddrSpec.Parse(reader);
					if (address == null)
					{
						address = AddrSpec.Empty;
					}

					if (newDisplayName.Length > 0)
						displayName = newDisplayName;

					return;
				}

				if (reader.Current == '@')
				{
					break;
				}

				// The ';' is left unread for the caller to skip. After "Team:" the result is the
				// group "Team:;". Without an earlier ':', the words become a plain, non-group
				// address.
				if (reader.Current == ';')
				{
					if (groupDisplayName != null)
					{
                        string name = groupDisplayName.ToString();
                        if (name.Length > 0)
                        {
                            address = new AddrSpec(name + ":;", null);
                            group = true;
                            return;
                        }
                        address = AddrSpec.Empty;
                        return;
                    }
				    
                    var groupName = newDisplayName.ToString();
                    if (groupName.Length > 0)
					{
						address = new AddrSpec(groupName, null);
						return;
					}
					
                    address = AddrSpec.Empty;
					return;
				}

				// The comma is consumed here, and the entry has a display name but no address.
				if (reader.Current == ',')
				{
					reader.SkipCFWS(',');
					address = AddrSpec.Empty;
					if (newDisplayName.Length > 0)
						displayName = newDisplayName;
					return;
				}

				if (reader.Current == ':')
				{
					reader.SkipCFWS(':');
					groupDisplayName = newDisplayName;
					newDisplayName = new Phrase();
					continue;
				}

				int pos = reader.Position;
				if (!HeaderUtil.IsTokenCharacter(reader.Current) && reader.Current < 128)
				{
					if (newDisplayName.Length == 0)
					{
						// A special ASCII character is added as a single character. With no gap
						// before it, it is appended directly, so "Dr." stays "Dr." rather than "Dr
						// .".
						newDisplayName = new Phrase(reader.ReadChar().ToString());
					}
                    else
					{
						if (lastPos != pos)
							newDisplayName = new Phrase(newDisplayName.ToString() + " " + reader.ReadChar());
						else
							newDisplayName = new Phrase(newDisplayName.ToString() + reader.ReadChar());
					}
				}
				else
				{
					var word = reader.ReadToken();
					if (lastPos != pos)
						newDisplayName.Add(word, true);
					else
						newDisplayName.Add(word, false);
				}

				lastPos = reader.Position;
				reader.SkipCFWS();
			}

			// With no '<' or '@', the address ends up Empty and the collected words are kept as
			// the display name.
			if (reader.EOF)
			{
				address = null;
			}
			else
			{
	            // On '@', the words already collected are discarded and the text is reread from
	            // reset as an addr-spec. A following "<...>" makes that first addr-spec the
	            // display name. A following "(...)" comment, with its spaces and parentheses
	            // trimmed, becomes the display name.
	            newDisplayName = new Phrase();
	            reader.Position = reset;
				address = AddrSpec.Parse(reader);

				if (!reader.EOF)
				{
	                if (reader.Current == '<')
					{
						var addr = AddrSpec.Parse(reader);
						if (addr != null)
						{
	                        if (address != null)
	                        {
	                            newDisplayName = new Phrase(address.ToString());
	                        }
							address = addr;
						}
					}

	                else if (reader.Current == '(')
					{
						string name = reader.ReadComment();
						name = name.Trim(' ', '(', ')');
						newDisplayName.Add(MimeAtom.Parse(new Atom(name)), true);
					}
				}
			}

			if (address == null)
			{
				address = AddrSpec.Empty;
			}

		    if (newDisplayName.Length > 0)
		        displayName = newDisplayName;
		}

		internal MailAddress(HeaderParser reader)
		{
			ParseMailbox(reader, out _address, out _displayName, out _group);
		}

		internal static IHeader Parse(HeaderParser reader)
		{
			return new MailAddress(reader);
		}

		#endregion
	}
}
