/*
 * Turns an HTML stream into plain text taken only from under the first body element, keeping one
 * non-blank line per output line. ExtractText settles on an encoding (the one given, a detected
 * one, or a default with BOM detection), loads the document, finds the body with FindBody, and
 * walks its children with InternalConvertSubnodes and InternalConvertNode. The walk writes
 * entity-decoded text and skips comments and text directly inside script, map or style. Any
 * exception is logged and turns into a null result.
 */
using System;
using System.IO;
using System.Text;

using HtmlAgilityPack;

/// <summary>
/// Provides helper methods for filtering the content of HTML documents.
/// </summary>
internal static class HtmlTextExtractor
{
	public static string ExtractText(Stream stream, Encoding encoding)
	{
		try
		{
			HtmlDocument doc = new HtmlDocument();

			// Detection runs only when no encoding is passed; a detection failure is logged and
			// swallowed, so encoding stays null.
			if (encoding == null)
			{
				stream.Seek(0, SeekOrigin.Begin);
				try
				{
					encoding = doc.DetectEncoding(stream);
				}
				catch (Exception ex)
				{
					DebugLog.Exception("HtmlDocument.DetectEncoding", ex);
				}
			}

			// The rewind is needed because detection has already read from the stream.
			stream.Seek(0, SeekOrigin.Begin);
			if (encoding != null)
			{
				doc.Load(stream, encoding);
			}
			else
			{
				// The third argument lets a byte order mark override the default encoding.
				doc.Load(stream, ArchiveConstants.Encoding, true);
			}

			HtmlNode node = FindBody(doc.DocumentNode);

			// A document without a body element yields null, not an empty string.
			if (node == null)
			{
				return null;
			}
			else
			{
				StringWriter w2 = new StringWriter();
				InternalConvertSubnodes(node, w2);
				w2.Flush();

				// Elements add no line breaks, so lines come only from breaks inside the text;
				// blank and whitespace-only lines are dropped. For example "a\n  \nb" becomes "a"
				// and "b", each followed by a newline.
				StringReader r2 = new StringReader(w2.ToString());
				StringBuilder sb = new StringBuilder();
				string s2;
				while ((s2 = r2.ReadLine()) != null)
				{
					if (s2.Trim() != String.Empty)
					{
						sb.AppendLine(s2);
					}
				}

				return sb.ToString();
			}
		}
		catch (Exception ex)
		{
			DebugLog.Exception("HtmlFilterJournalReport.ExtractText", ex);
			return null;
		}
	}

	/// <summary>
	/// The search is depth-first in document order and returns the first body it finds; the
	/// document node is not an element, so the search descends into it.
	/// </summary>
	private static HtmlNode FindBody(HtmlNode current)
	{
		if (current.NodeType == HtmlNodeType.Element && current.Name == "body")
		{
			return current;
		}

		foreach (HtmlNode node in current.ChildNodes)
		{
			HtmlNode nodeBody = FindBody(node);
			if (nodeBody != null)
			{
				return nodeBody;
			}
		}

		return null;
	}

	private static void InternalConvertSubnodes(HtmlNode node, TextWriter output)
	{
		foreach (HtmlNode subnode in node.ChildNodes)
		{
			InternalConvertNode(subnode, output);
		}
	}

	public static void InternalConvertNode(HtmlNode node, TextWriter output)
	{
		switch (node.NodeType)
		{
			case HtmlNodeType.Document:
				InternalConvertSubnodes(node, output);
				break;
			case HtmlNodeType.Text:
				// script and style must not be output
				string parentName = node.ParentNode.Name;
				if ((parentName == "script") || (parentName == "map") || (parentName == "style"))
				{
					break;
				}

				// get text
				string html = ((HtmlTextNode)node).Text;

				// is it in fact a special closing node output as text?
				if (HtmlNode.IsOverlappedClosingElement(html))
					break;

				// check the text is meaningful and not a bunch of whitespaces
				if (html.Trim().Length > 0)
				{
					string result = HtmlEntity.DeEntitize(html);
					// Non-breaking space characters, including decoded &nbsp;, become ordinary
					// spaces.
					if (result != null)
					{
						result = result.Replace('\xA0', ' ');
					}
					output.Write(result);
				}
				break;
			// An element writes nothing of its own, so text from sibling elements runs together:
			// <td>a</td><td>b</td> gives "ab".
			case HtmlNodeType.Element:
				if (node.HasChildNodes)
				{
					InternalConvertSubnodes(node, output);
				}
				break;
			case HtmlNodeType.Comment:
				// don't output comments
				break;
		}
	}

}
