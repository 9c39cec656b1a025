/*
 * Splits a content-type string such as text/plain; charset="utf-8" into a media type, stored under
 * "media-type", and name-value parameters that the indexer looks up.
 */
using System;
using System.Collections.Generic;
using Rebex;

namespace Rebex.OutlookMessages
{
	internal class ContentTypeParser
	{
		Dictionary<string, string> _names;
		string _data;
		int _position;

		public string this[string name]
		{
			get
			{
				// A null content type leaves the dictionary null, so every lookup returns null.
				if (_names == null)
					return null;

				string value;
				if (!_names.TryGetValue(name, out value))
					return null;

				return value;
			}
		}

		public ContentTypeParser(string contentType)
		{
			if (contentType == null)
				return;

			_data = contentType.Trim();
			_names = new Dictionary<string, string>();

			_names.Add("media-type", this.ReadNext(';'));

			while (_position < _data.Length)
			{
				string name = this.ReadNext('=');
				// Names are case-sensitive keys, and a repeated name makes Dictionary.Add throw.
				_names.Add(name, this.ReadNext(';'));
			}
		}

		private string ReadNext(char value)
		{
			int position = _data.IndexOf(value, _position);
			string text;
			if (position < 0)
			{
				text = _data.Substring(_position);
				_position = _data.Length;
			}
			else
			{
				text = _data.Substring(_position, position - _position);
				_position = position + 1;
			}
			// Trims whitespace, then quotes, then whitespace again, so  "utf-8"  yields utf-8.
			return text.Trim().Trim('\"', '\'').Trim();
		}
	}
}
