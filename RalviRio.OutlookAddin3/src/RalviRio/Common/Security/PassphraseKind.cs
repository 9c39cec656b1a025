/*
 * Kinds of passphrase, written to JSON by member name rather than by number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace RalviRio.Common.Security
{
	[JsonConverter(typeof(StringEnumConverter))]
	enum PassphraseKind
	{
		Untyped,
		ProductKey
	}
}
