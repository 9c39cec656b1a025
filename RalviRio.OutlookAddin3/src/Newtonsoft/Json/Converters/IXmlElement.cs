/*
 * Abstracts an XML element, for attaching attributes and resolving namespace prefixes.
 */
namespace Newtonsoft.Json.Converters
{
  internal interface IXmlElement : IXmlNode
  {
    void SetAttributeNode(IXmlNode attribute);

    string GetPrefixOfNamespace(string namespaceUri);

    bool IsEmpty { get; }
  }
}
