/*
 * Enumerates four node kinds, numbered 0 to 3 in declaration order.
 */
namespace HtmlAgilityPack
{
    internal enum HtmlNodeType
    {
        Document,
        Element,
        Comment,
        Text,
    }
}
