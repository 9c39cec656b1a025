using System;
using RalviRio.Core;

internal sealed class TnefAttachment : IDisposable
{
    internal string __shortName;
    internal string __longName;
    internal MSMemoryStream __content;

    /// <summary>
    /// Releases all resources used by the current instance of the <see cref="TnefAttachment"/> class.
    /// </summary>
    public void Dispose()
    {
        // The content stream is also handed out through Content and referenced by
        // StreamedMailItem, so disposing it invalidates those references.
        DisposeHelper.DisposeAndNull(ref __content);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Gets the content.
    /// </summary>
    /// <value>The content.</value>
    public MSMemoryStream Content
    {
        get { return __content; }
    }

    /// <summary>
    /// Gets the name of the attachment.
    /// </summary>
    /// <value>The name of the attachment.</value>
    public string FileName
    {
        // The MAPI long name (property 0x3707) is preferred over the 8.3-style title attribute.
        get { return __longName ?? __shortName; }
    }
}
