/*
 * Base for the generated HTML templates: Execute(TextWriter) puts an HtmlHelper over the writer,
 * runs the generated body, then clears it.
 */
using System.IO;

internal abstract class RazorTemplateBase<T> : TemplateBase<T> where T : class
{
    private HtmlHelper html;

    public abstract void Execute();

    protected void WriteLiteral(object value)
    {
        if (value == null)
        {
            return;
        }
        Html.Writer.Write(value);
    }

    /// <summary>
    /// Unlike WriteLiteral, values go through HtmlHelper.Encode; null writes nothing in both.
    /// </summary>
    protected void Write(object value)
    {
        if (value == null)
        {
            return;
        }
        Html.Writer.Write(HtmlHelper.Encode(value));
    }

    protected HtmlHelper Html
    {
        get { return html; }
        private set { html = value; }
    }

    public override void Execute(TextWriter writer)
    {
        Html = new HtmlHelper(writer);
        try
        {
            Execute();
        }
        finally
        {
            // Cleared in finally, so the helper is dropped even when the body throws.
            Html = null;
        }
    }
}
