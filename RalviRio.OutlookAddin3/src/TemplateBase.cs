/*
 * Base types for templates that receive a typed model and write output to a TextWriter; the text
 * variant buffers its output in a StringBuilder.
 */
using System.IO;
using System.Text;

internal abstract class TemplateBase
{
    public abstract void Execute(TextWriter writer);
}

internal abstract class TemplateBase<A> : TemplateBase where A : class
{
    private A model;
    public A Model
    {
        get
        {
            return this.model;
        }
        set
        {
            this.model = value;
        }
    }
}

internal abstract class TextTemplateBase<A> : TemplateBase<A> where A : class
{
    protected abstract void Execute(System.Text.StringBuilder sb);

    public override void Execute(TextWriter writer)
    {
        var sb = new StringBuilder();
        // The finally block writes whatever was built even when Execute throws, and the exception
        // still propagates.
        try
        {
            Execute(sb);
        }
        finally
        {
            writer.Write(sb);
        }
    }
}
