using System;
using System.IO;
using System.Text;

using HtmlAgilityPack;

/// <summary>
/// Provides helper methods for filtering the content of HTML documents.
/// </summary>
internal static class HtmlFilter
{
	/// <summary>
	/// Nesting depth limit; subtrees deeper than this are skipped silently, which stops runaway
	/// recursion on malformed markup.
	/// </summary>
	private const int MaxLevels = 256;

	public static MessageBody ExtractText(Stream stream, Encoding fallbackEncoding)
	{
		try
		{
			HtmlDocument doc = new HtmlDocument();
			doc.OptionFixNestedTags = true;

			stream.Seek(0, SeekOrigin.Begin);
			doc.Load(stream);

			// A document without a declared encoding is loaded a second time, decoded with the
			// caller's fallback or, if null, the archive encoding.
			if (doc.DeclaredEncoding == null)
			{
				// can't trust the BOM and we didn't find any other encoding tag, so we reload and decode according
				// to the fallback encoding parameter
				doc = new HtmlDocument();
				doc.OptionFixNestedTags = true;

				stream.Seek(0, SeekOrigin.Begin);
				doc.Load(stream, fallbackEncoding ?? ArchiveConstants.Encoding);
			}

			// Conversion runs inside the body builder, so a failure there is caught too and gives
			// null.
			return MessageBody.Build(delegate(TextWriter writer) { InternalConvertSubnodes(doc.DocumentNode, writer, 0); });
		}
		catch (Exception ex)
		{
			DebugLog.Exception("HtmlFilter.ExtractText[Stream]", ex);
			return null;
		}
	}

	public static MessageBody ExtractText(TextReader reader)
	{
		try
		{
			HtmlDocument doc = new HtmlDocument();
			doc.OptionFixNestedTags = true;

			doc.Load(reader);

			return MessageBody.Build(delegate(TextWriter writer) { InternalConvertSubnodes(doc.DocumentNode, writer, 0); });
		}
		catch (Exception ex)
		{
			DebugLog.Exception("HtmlFilter.ExtractText[TextReader]", ex);
			return null;
		}
	}

	private static void InternalConvertSubnodes(HtmlNode node, TextWriter output, int level)
	{
		// Level 256 returns before its children are visited, so text deeper than that is left out.
		if (level == MaxLevels)
		{
			return;
		}

		foreach (HtmlNode subnode in node.ChildNodes)
		{
			InternalConvertNode(subnode, output, level + 1);
		}
	}

	public static void InternalConvertNode(HtmlNode node, TextWriter output, int level)
	{
		switch (node.NodeType)
		{
			case HtmlNodeType.Document:
				if (node.HasChildNodes)
				{
					// The same level is passed on; only a child visit increases the depth.
					InternalConvertSubnodes(node, output, level);
				}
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

				// check the text is meaningful
				if (html.Length > 0)
				{
					// Whitespace runs shrink to one blank so words in neighbouring nodes stay
					// separated without long gaps.
					if (html.Trim().Length == 0)
					{
						// text is all whitespace, we write a single blank and leave it at that
						output.Write(' ');
					}
					else
					{
						output.Write(HtmlEntity.DeEntitize(html));
					}
				}
				break;
			case HtmlNodeType.Element:
				// Block-like elements, links and head parts start a new line before their content,
				// so text does not merge across them.
				switch (node.Name)
				{
					case "div":
					case "br":
					case "h1":
					case "h2":
					case "h3":
					case "h4":
					case "h5":
					case "h6":
					case "td":
					case "th":
					case "li":
					case "html":
					case "head":
					case "meta":
					case "body":
					case "option":
					case "a":
					case "p":
						output.WriteLine();
						break;
				}

				if (node.HasChildNodes)
				{
					InternalConvertSubnodes(node, output, level);
				}
				break;
			case HtmlNodeType.Comment:
				// don't output comments
				break;
		}
	}
}
