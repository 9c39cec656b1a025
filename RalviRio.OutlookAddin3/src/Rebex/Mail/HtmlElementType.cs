/*
 * Parsed HTML element kinds End, Tag, Text or Comment, with End as zero.
 */
namespace Rebex.Mail
{
  internal enum HtmlElementType
  {
    End,
    Tag,
    Text,
    Comment,
  }
}
