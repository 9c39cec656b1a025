/*
 * Base model for notification mails, holding a caption, a fixed footer and the inline attachments
 * the mail carries; every instance starts with the small header image as a PNG named
 * ms-header.png, and Dispose closes the attachment streams.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

internal class MailBodyModel : IDisposable
{
    public string Caption { get; set; }

    public string Footer { get { return "© RalviRio Software GmbH"; } }

    private readonly List<FileContent> attachments = new List<FileContent>();
    public MailBodyModel()
    {
        attachments.Add(new FileContent(StreamUtil.GetAsStream(RalviRio.Resources.Images.RalviRioHeaderSmall, ImageFormat.Png), "ms-header.png", "image/png"));
    }

    public FileContent[] Attachments { get { return attachments.ToArray(); } }

    public void Dispose()
    {
        if (attachments != null)
        {
            foreach (var attachment in attachments)
            {
                attachment.ContentStream?.Dispose();
            }
        }
    }
}
