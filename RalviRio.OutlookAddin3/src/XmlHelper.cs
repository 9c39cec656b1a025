/*
 * Wraps XmlSerializer to turn objects into indented XML and back through strings, streams or
 * files, and adds XmlElement extensions that look up attributes and child elements, returning null
 * when nothing matches.
 */
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Text;

internal static class XmlHelper {

	public static string Serialize<T>(T obj) {
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		// Because the XML goes into a StringWriter, the declaration names UTF-16, whatever
		// encoding the text is later stored in.
		StringWriter sw = new StringWriter();
		XmlTextWriter xmltext = new XmlTextWriter(sw);
		xmltext.Formatting = Formatting.Indented;
		serializer.Serialize(xmltext, obj);
		return sw.ToString();
	}

	public static void Serialize<T>(T obj, Stream stream, Encoding encoding) {
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		XmlTextWriter xmlTextWriter = new XmlTextWriter(new StreamWriter(stream, encoding));
		xmlTextWriter.Formatting = Formatting.Indented;
		serializer.Serialize(xmlTextWriter, obj);
	}

	public static void Serialize<T>(T obj, string path, Encoding encoding) {
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		// FileMode.Create truncates an existing file, and FileShare.None keeps other opens out
		// until writing ends.
		using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None)) {
			using (StreamWriter writer = new StreamWriter(stream, encoding)) {
				XmlTextWriter xmlTextWriter = new XmlTextWriter(writer);
				xmlTextWriter.Formatting = Formatting.Indented;
				serializer.Serialize(xmlTextWriter, obj);
			}
		}
	}

	public static T Deserialize<T>(string str) {
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		StringReader sr = new StringReader(str);
		return (T)serializer.Deserialize(sr);
	}

	public static T Deserialize<T>(Stream stream, Encoding encoding) {
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		StreamReader reader = new StreamReader(stream, encoding);
		return (T)serializer.Deserialize(reader);
	}

	public static T Deserialize<T>(string path, Encoding encoding) {
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		// FileMode.Open throws if the file does not exist.
		using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
			using (StreamReader reader = new StreamReader(stream, encoding)) {
				return (T)serializer.Deserialize(reader);
			}
		}
	}

	public static string GetAttributeValue(this XmlElement element, string name) {
		XmlAttribute attributeElement = element.Attributes[name];
		// Returns null for a missing attribute but an empty string for one present with an empty
		// value.
		return attributeElement == null ? null : attributeElement.Value;
	}

	public static XmlElement GetFirstChildElement(this XmlElement element) {
		// Only direct children are scanned, skipping non-element nodes such as text and comments.
		foreach (XmlNode child in element.ChildNodes) {
			if (child is XmlElement) {
				return (XmlElement)child;
			}
		}
		return null;
	}

	public static XmlElement GetChildElement(this XmlElement element, string name) {
		// GetElementsByTagName searches all descendants in document order, so a matching
		// grandchild can be returned if it comes before any direct child.
		var childElements = element.GetElementsByTagName(name);
		foreach (XmlNode child in childElements) {
			if (child is XmlElement) {
				return (XmlElement)child;
			}
		}
		return null;
	}

	public static string GetChildElementValue(this XmlElement element, string name) {
		var childElements = element.GetElementsByTagName(name);
		foreach (XmlNode child in childElements) {
			// Returns the InnerText of the first descendant with that name, which joins the text
			// of all nodes beneath it.
			return child.InnerText;
		}
		return null;
	}
}
