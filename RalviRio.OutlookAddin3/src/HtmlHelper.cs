/*
 * Produces HTML for the templates. Static encoders turn null into an empty string and let
 * IHtmlString values through unencoded. Instance helpers wrap raw markup, load embedded markup,
 * render nested templates and build styled links.
 */
using System;
using System.Web;
using System.Reflection;
using System.IO;
using System.Globalization;

internal sealed class HtmlHelper
{
    private readonly TextWriter tw;

    public HtmlHelper(TextWriter writer)
    {
        if (writer == null)
            throw new System.ArgumentNullException("writer");

        this.tw = writer;
    }

    public TextWriter Writer
    {
        get
        {
            return this.tw;
        }
    }

    /// <summary>
    /// Null and empty input both give an empty string rather than failing.
    /// </summary>
    public static string Encode(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }
        return System.Web.HttpUtility.HtmlEncode(value);
    }

    public static string Encode(object value)
    {
        if (value == null)
        {
            return string.Empty;
        }
        // Values that already are markup are returned unchanged, so output from Raw or a rendered
        // template is not encoded twice; anything else is formatted with the current culture, then
        // encoded.
        System.Web.IHtmlString htmlString = value as System.Web.IHtmlString;
        if (htmlString != null)
        {
            return htmlString.ToHtmlString();
        }
        return System.Web.HttpUtility.HtmlEncode(
            Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture));
    }

    public System.Web.IHtmlString Raw(string value)
    {
        return new HtmlString(value);
    }
    
    public IHtmlString RawFromShared(string resourceFilename)
    {
        var asm = Assembly.GetExecutingAssembly();
        // For a namespace N and the file name logo.html, the resource looked up is
        // N.Shared.logo.html; a missing resource raises an exception naming the file.
        var resourceName = $"{GetType().Namespace}.Shared.{resourceFilename}";
        using (var stream = asm.GetManifestResourceStream(resourceName))
        {
            if (stream == null)
                throw new Exception($"{resourceFilename} missing.");

            using (var reader = new StreamReader(stream))
            {
                return new HtmlString(reader.ReadToEnd());
            }
        }
    }

    public IHtmlString RawFromCSHtml<T, TModel>(TModel model)
        where T : RazorTemplateBase<TModel>, new()
        where TModel : class
    {
        return new HtmlString(TemplateRenderer.Create<T, TModel>(model));
    }

    /// <summary>
    /// Blank text gives an empty string, and a blank link gives the text alone with no anchor;
    /// otherwise the color and the underline choice become the anchor's inline style.
    /// </summary>
    public string MakeLink(string text, string link, string linkColor, bool underline = false)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return string.Empty;
        }

        if (string.IsNullOrWhiteSpace(link))
        {
            return text;
        }
        var textDecoration = "text-decoration: " + (underline ? "underline" : "none");

        return $@"<a style=""color: {linkColor}; {textDecoration}"" href = ""{link}"">{text}</a>";
    }
}
