/*
 * Adapts a parsed MIME tree to the mail-message interface. The constructor copies the address
 * lists, subject and priority once. It chooses HTML as the body format when a non-attachment
 * text/html part exists anywhere in the tree, and it walks the tree depth-first to build
 * attachment records. If one record has media type application/compfile, its raw data is
 * UU-decoded and each decoded file is appended as a further attachment. Body accessors decode on
 * every call, log their failures and then return null.
 */
namespace RalviRio.Common.Mail
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Net.Mime;
	using System.Text;
	using System.Text.RegularExpressions;
	using RalviRio.Core;
	using RalviRio.Web.Http;

	/// <summary>
	/// Stellt eine Internet-Nachricht auf Basis einer <see cref="MimeEntity"/> dar.
	/// </summary>
	public sealed class MailMessageOnMimeEntity : IMailMessage
	{

		#region Fields

		private readonly MimeEntity _MimeEntity;

		private readonly InternetAddress[] _Sender;

		private readonly InternetAddress[] _From;

		private readonly InternetAddress[] _To;

		private readonly InternetAddress[] _Cc;

		private readonly InternetAddress[] _Bcc;

		private readonly string _Subject;

		private readonly int _Priority;

		private readonly MailBodyFormat _BodyFormat;

		private readonly IMailAttachment[] _Attachments;

		/// <summary>
		/// Names ending in one of these extensions are kept as they are; other named attachments
		/// get the common extension of their type appended.
		/// </summary>
		private static readonly Regex _InlineContentLocationRegex = new Regex(@"\.(htm|html|css|png|jpg)\s*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

		#endregion

		#region Constructors

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="MailMessageOnMimeEntity"/> Klasse.
		/// </summary>
		/// <param name="gid">Die RalviRio-GID der Nachricht.</param>
		/// <param name="mid">Die RalviRio-MID der Nachricht.</param>
		/// <param name="mimeEntity">Eine <see cref="MimeEntity"/>, die die Nachricht enthält.</param>
		/// <exception cref="ArgumentNullException"><paramref name="mimeEntity"/> ist <c>null</c>.</exception>
		public MailMessageOnMimeEntity(int gid, long mid, MimeEntity mimeEntity)
		{
			if (mimeEntity == null)
				throw new ArgumentNullException("mimeEntity");

			_MimeEntity = mimeEntity;

			// Each address array is null rather than empty when the header list is missing or
			// empty, see GetAddressArray.
			this._Sender = GetAddressArray(mimeEntity.Sender);
			this._From = GetAddressArray(mimeEntity.From);
			this._To = GetAddressArray(mimeEntity.To);
			this._Cc = GetAddressArray(mimeEntity.Cc);
			this._Bcc = GetAddressArray(mimeEntity.Bcc);
			this._Subject = mimeEntity.Subject;
			this._Priority = mimeEntity.Priority;

			// FindContent skips parts that are attachments or carry a file name, so an attached
			// HTML file does not make the body HTML.
			if (FindContent(mimeEntity, "text/html") != null)
				this._BodyFormat = MailBodyFormat.Html;
			else
				this._BodyFormat = MailBodyFormat.PlainText;

			// entityCount numbers generated file names across the whole tree; position starts at
			// -1 because InitAttachments increments it before use, so the root gets position 0 in
			// pre-order.
			List<IMailAttachment> attachments = new List<IMailAttachment>();
			int entityCount = 0;
			int position = -1;
			InitAttachments(gid, mid, mimeEntity, attachments, ref entityCount, ref position);

			// Only the first application/compfile record is decoded, through its
			// MimeEntityReference, which gives access to the entity's raw stream.
			IMailAttachment compFileAtt = attachments.Find(a => a.ContentType == "application/compfile");
			if (compFileAtt != null && compFileAtt.References != null)
			{
				MimeEntityReference compFileMimeRef = Array.Find(compFileAtt.References, r => r is MimeEntityReference) as MimeEntityReference;
				if (compFileMimeRef != null && compFileMimeRef.MimeEntity != null && compFileMimeRef.MimeEntity.Data != null)
				{
					try
					{
						List<UndecodedAttachment> undecodedAttList = new List<UndecodedAttachment>();
						UUDecoder decoder = new UUDecoder(undecodedAttList);
						// The stream is rewound so decoding starts at its first byte.
						compFileMimeRef.MimeEntity.Data.Seek(0, SeekOrigin.Begin);
						decoder.Decode(compFileMimeRef.MimeEntity.Data);
						for (int i = 0; i < undecodedAttList.Count; i++)
						{
							UndecodedAttachment undecodedAtt = undecodedAttList[i];
							// Decoded files get keys "UUDATT0", "UUDATT1" and so on by list index,
							// and their records carry neither a content ID nor a media type.
							MailAttachmentRef[] refs = new MailAttachmentRef[] { new UndecodedAttachmentRef(gid, mid, "UUDATT" + i.ToString(), undecodedAtt.Content) };
							attachments.Add(new MailAttachment(undecodedAtt.FileName, null, null, refs));
						}
					}
					catch (Exception ex)
					{
						DebugLog.WriteEx("UUDecode failed:", ex);
					}
				}
			}

			// _Attachments stays null, not an empty array, when nothing was collected.
			if (attachments.Count != 0)
				this._Attachments = attachments.ToArray();
		}

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="MailMessageOnMimeEntity"/> Klasse.
		/// </summary>
		/// <param name="mimeEntity">Eine <see cref="MimeEntity"/>, die die Nachricht enthält.</param>
		/// <exception cref="ArgumentNullException"><paramref name="mimeEntity"/> ist <c>null</c>.</exception>
		public MailMessageOnMimeEntity(MimeEntity mimeEntity)
			: this(-1, -1, mimeEntity)
		{ }

		#endregion

		#region Helper methods

		/// <summary>
		/// Returns null for a missing or empty list, so callers only need a null test.
		/// </summary>
		private static InternetAddress[] GetAddressArray(InternetAddressList list)
		{
			if (list == null || list.Count == 0)
				return null;

			InternetAddress[] array = new InternetAddress[list.Count];
			for (int i = 0; i < list.Count; i++)
				array[i] = list[i];
			return array;
		}

		/// <summary>
		/// Pre-order search: the entity itself is checked before its children and the first match
		/// wins. ContentType is compared by exact string match, without the lowercasing done in
		/// InitAttachments.
		/// </summary>
		private static MimeEntity FindContent(MimeEntity entity, string mediaType)
		{
			if (entity.ContentType == mediaType &&
				entity.ContentDispositionIsAttachment == false &&
				entity.FileName == null)
			{
				return entity;
			}

			foreach (MimeEntity child in entity.ChildEntities)
			{
				MimeEntity found = FindContent(child, mediaType);
				if (found != null)
					return found;
			}

			return null;
		}

		/// <summary>
		/// Visits every entity in pre-order, the root included, and adds a record for each one that
		/// has a file name, content ID or media type, not only for real attachments. IsAttachment
		/// only decides whether a file name is made up or completed. position is the entity's
		/// pre-order index, handed to MessageSourceAttachmentReference.
		/// </summary>
		private static void InitAttachments(
			int gid,
			long mid,
			MimeEntity entity,
			List<IMailAttachment> list,
			ref int entityCount,
			ref int position)
		{
			position++;

			// Empty strings count as missing, so the later null checks cover both cases.
			string fileName = StringUtility.EmptyStringToNull(entity.FileName);
			string contentId = StringUtility.EmptyStringToNull(entity.ContentID);
			string mediaType = StringUtility.EmptyStringToNull(entity.ContentType);
			if (mediaType != null)
				mediaType = mediaType.ToLowerInvariant();

			if (IsAttachment(entity, mediaType))
			{
				// Embedded messages always get a name ending in ".eml": "note" becomes "note.eml",
				// and a nameless one becomes "Attached_Message.eml". The suffix check is
				// case-sensitive.
				if (mediaType == "message/rfc822")
				{
					if (fileName != null)
					{
						if (!fileName.EndsWith(".eml"))
							fileName += ".eml";
					}
					else
					{
						fileName = "Attached_Message.eml";
					}
				}
				else if (fileName == null)
				{
					// Nameless attachments get a counter-based name, so the third one of a type
					// without a known extension becomes "Attachment_003.bin". The counter advances
					// only here, so it counts nameless non-message attachments only.
					string extension = MimeTypeMap.GetCommonExtension(entity.ContentType);
					if (extension == null)
						extension = ".bin";
					entityCount++;
					fileName = "Attachment_" + entityCount.ToString().PadLeft(3, '0') + extension;
				}
				else if (!_InlineContentLocationRegex.IsMatch(fileName))
				{
					// If no common extension is known for the type, the name stays unchanged.
					string extension = MimeTypeMap.GetCommonExtension(entity.ContentType);
					if (extension != null)
						fileName += extension;
				}
			}

			// Entities with none of the three values produce no record, but their children are
			// still visited below.
			if (fileName != null || contentId != null || mediaType != null)
			{
				List<MailAttachmentRef> refs = new List<MailAttachmentRef>();
				// References are ordered: the in-memory entity first, then an HTTP reference when
				// the entity has an ID, then the source position.
				refs.Add(new MimeEntityReference(entity));

				if (entity.MimeEntityID != null)
					refs.Add(new HttpMessageAttachmentReference(gid, mid, entity.MimeEntityID.Value));

				refs.Add(new MessageSourceAttachmentReference(gid, mid, position));

				MailAttachmentRef[] aa = null;
				if (refs.Count > 0)
					aa = refs.ToArray();

				list.Add(new MailAttachment(fileName, contentId, mediaType, aa));
			}

			foreach (MimeEntity child in entity.ChildEntities)
				InitAttachments(gid, mid, child, list, ref entityCount, ref position);
		}

		/// <summary>
		/// An explicit attachment disposition, a file name or an embedded message each make a part
		/// an attachment. Otherwise only a non-application type with a known common extension
		/// counts, so an application/ part without a name or disposition does not.
		/// </summary>
		private static bool IsAttachment(MimeEntity child, string mediaType)
		{
			if (child.ContentDispositionIsAttachment)
				return true;
			if (child.FileName != null)
				return true;
			if (mediaType == "message/rfc822")
				return true;
			if (mediaType == null)
				return false;
			if (mediaType.StartsWith("application/", StringComparison.Ordinal))
				return false;
			if (MimeTypeMap.GetCommonExtension(mediaType) == null)
				return false;
			return true;
		}

		#endregion

		#region IMailMessage Members

		DateTime? IMailMessage.SupposedDateUtc
		{
			get { return _MimeEntity.SupposedDate; }
		}

		InternetAddress[] IMailMessage.Sender
		{
			get { return this._Sender; }
		}

		InternetAddress[] IMailMessage.From
		{
			get { return this._From; }
		}

		InternetAddress[] IMailMessage.To
		{
			get { return this._To; }
		}

		InternetAddress[] IMailMessage.Cc
		{
			get { return this._Cc; }
		}

		InternetAddress[] IMailMessage.Bcc
		{
			get { return this._Bcc; }
		}

		string IMailMessage.Subject
		{
			get { return this._Subject; }
		}

		int IMailMessage.Priority
		{
			get { return this._Priority; }
		}

		MailBodyFormat IMailMessage.BodyFormat
		{
			get { return _BodyFormat; }
		}

		File IMailMessage.GetPlainTextBodyAsFile()
		{
			try
			{
				// HTML messages derive their plain text from the HTML body rather than from any
				// text/plain alternative.
				if (_BodyFormat == MailBodyFormat.Html)
					return GetPlaintextBodyByHtml();
				else
					return GetOriginalPlainTextBody();
			}
			catch (Exception ex)
			{
				DebugLog.WriteEx("MailMessageOnMimeEntity.GetPlainTextBodyAsFile() failed: ", ex);
			}
			return null;
		}

		/// <summary>
		/// Converts the HTML to text, then rewrites it through PlainTextBodyFileHandler to trim
		/// lines and collapse runs of blank lines. The readers and intermediate files are disposed
		/// when the method returns.
		/// </summary>
		private File GetPlaintextBodyByHtml()
		{
			using (File file = ((IMailMessage)this).GetHtmlBodyAsMemory())
			{
				if (file == null)
					return null;

				using (TextReader htmlTR = file.GetTextReader())
				using (File textFile = HtmlToText.HtmlToTextUsingGtkHtmlToText(htmlTR))
				{
					if (textFile == null)
						return null;

					using (TextReader textTR = textFile.GetTextReader())
					{
						return File.FromTextWriter(new PlainTextBodyFileHandler(textTR).Write);
					}
				}
			}
		}

		/// <summary>
		/// A root without a Content-Type is read as plain text first; if that is not the case or
		/// yields nothing, the first non-attachment text/plain part is used.
		/// </summary>
		private File GetOriginalPlainTextBody()
		{
			File file = null;

			if (_MimeEntity.ContentTypeIsNotSpecified)
				file = CollectPlainText(_MimeEntity);

			if (file == null)
			{
				MimeEntity child = FindContent(_MimeEntity, "text/plain");
				if (child != null)
					file = CollectPlainText(child);
			}

			// A file that cannot supply a text reader is copied into memory and the original is
			// closed.
			if (file != null && file.SupportsTextReader == false)
			{
				File f2 = file.SaveToMemoryStream();
				IOUtility.EnsureClosed(ref file);
				file = f2;
			}

			// Empty bodies are closed and returned as null.
			if (file != null && file.Length == 0)
				IOUtility.EnsureClosed(ref file);

			return file;
		}

		/// <summary>
		/// Decodes the transfer encoding into a separate stream only when the content is not yet
		/// decoded and its encoding is known. A missing or ASCII charset is replaced by
		/// Ansi1252Encoding, and if building the File with the charset throws, it retries with
		/// Ansi1252Encoding. The finally block disposes only the temporary stream, never
		/// entity.Data.
		/// </summary>
		private static File CollectPlainText(MimeEntity entity)
		{
			if (entity == null)
				throw new ArgumentNullException("mimeEntity");

			if (entity.Data == null)
				return null;

			try
			{
				MSMemoryStream decoded = entity.Data;
				try
				{
					if (entity.ContentIsDecoded == false && entity.ContentTransferEncoding != TransferEncoding.Unknown)
					{
						decoded = new MSMemoryStream(entity.Data.Length);
						entity.DecodeContent(decoded);
					}

					Encoding encoding = entity.ContentTypeCharSetAsEncoding;
					if (encoding == null || encoding is ASCIIEncoding)
						encoding = Ansi1252Encoding.Instance;

					decoded.Seek(0, SeekOrigin.Begin);
					try
					{
						return new File(decoded, encoding);
					}
					catch (Exception ex)
					{
						DebugLog.WriteEx("MailMessageOnMimeEntity.CollectPlainText() Encoding failed:", ex);
						decoded.Seek(0, SeekOrigin.Begin);
						return new File(decoded, Ansi1252Encoding.Instance);
					}
				}
				finally
				{
					if (decoded != null && decoded != entity.Data)
						decoded.Dispose();
					decoded = null;
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteEx("MailMessageOnMimeEntity.CollectPlainText() failed:", ex);
				return null;
			}
		}

		/// <summary>
		/// Uses the same decoding steps as CollectPlainText, and returns null unless the format is
		/// HTML and a non-attachment text/html part with data exists.
		/// </summary>
		File IMailMessage.GetHtmlBodyAsMemory()
		{
			try
			{
				if (_BodyFormat != MailBodyFormat.Html)
					return null;

				MimeEntity e = FindContent(_MimeEntity, "text/html");
				if (e == null || e.Data == null)
					return null;

				MSMemoryStream decoded = e.Data;
				try
				{
					if (e.ContentIsDecoded == false && e.ContentTransferEncoding != TransferEncoding.Unknown)
					{
						decoded = new MSMemoryStream(e.Data.Length);
						e.DecodeContent(decoded);
					}

					Encoding encoding = e.ContentTypeCharSetAsEncoding;
					if (encoding == null)
						encoding = Ansi1252Encoding.Instance;
					if (encoding is ASCIIEncoding)
						encoding = Ansi1252Encoding.Instance;

					decoded.Seek(0, SeekOrigin.Begin);
					try
					{
						return new File(decoded, encoding);
					}
					catch (Exception ex)
					{
						DebugLog.WriteEx("MailMessageOnMimeEntity.GetHtmlBodyAsMemory() Encoding failed: ", ex);
						decoded.Seek(0, SeekOrigin.Begin);
						return new File(decoded, Ansi1252Encoding.Instance);
					}
				}
				finally
				{
					if (decoded != null && decoded != e.Data)
						decoded.Dispose();
					decoded = null;
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteEx("MailMessageOnMimeEntity.GetHtmlBodyAsMemory() failed: ", ex);
				return null;
			}
		}

		private sealed class PlainTextBodyFileHandler
		{
			private readonly TextReader _TextReader;

			public PlainTextBodyFileHandler(TextReader textReader)
			{
				_TextReader = textReader;
			}

			/// <summary>
			/// Trims every line and writes each run of blank lines as a single empty line. Leading
			/// blank lines are dropped because lastLineWasEmpty starts true. Example: "", " a ",
			/// "", "", "b" gives "a", "", "b".
			/// </summary>
			public void Write(TextWriter textWriter)
			{
				bool lastLineWasEmpty = true;
				string line;
				while ((line = _TextReader.ReadLine()) != null)
				{
					line = line.Trim();

					if (line == string.Empty)
					{
						if (lastLineWasEmpty == false)
							textWriter.WriteLine();
						lastLineWasEmpty = true;
					}
					else
					{
						textWriter.WriteLine(line);
						lastLineWasEmpty = false;
					}
				}
			}
		}

		IMailAttachment[] IMailMessage.Attachments
		{
			get { return this._Attachments; }
		}

		string IMailMessage.InternetMessageHeaders
		{
			// Returns the header text of the root entity.
			get { return _MimeEntity.HeaderString; }
		}

		/// <summary>
		/// Immutable record of one attachment; References lists the ways its content can be
		/// reached.
		/// </summary>
		private sealed class MailAttachment : IMailAttachment
		{
			private readonly string _FileName;
			private readonly string _ContentID;
			private readonly string _ContentType;
			private readonly MailAttachmentRef[] _References;

			internal MailAttachment(string fileName, string contentId, string contentType, MailAttachmentRef[] refs)
			{
				this._FileName = fileName;
				this._ContentID = contentId;
				this._ContentType = contentType;
				this._References = refs;
			}

			string IMailAttachment.FileName
			{
				get { return _FileName; }
			}

			string IMailAttachment.ContentID
			{
				get { return _ContentID; }
			}

			string IMailAttachment.ContentType
			{
				get { return _ContentType; }
			}

			MailAttachmentRef[] IMailAttachment.References
			{
				get { return _References; }
			}
		}

		#endregion

	}
}
