// Stand-in for MailBee.NET's MailBee.Mime classes (not served by any registry), with only the members
// the CSV, TXT and DOCX writers call: load an EML file, list its attachments (every part that is not
// the plain or HTML body, inline images included), save them, and read or change the HTML body text.
// The MIME work is done by MimeKit. Nothing is declared directly in namespace MailBee: the callers
// import it beside the item model and use Attachment, MailMessage and Folder unqualified.
using System;
using System.Collections.Generic;
using System.IO;
using MimeKit;

namespace MailBee.Mime
{
    public class MailMessage
    {
        private readonly List<Attachment> m_lstAttachments = new List<Attachment>();

        public AttachmentCollection Attachments { get; private set; }

        /// <summary>The HTML body, or "" when the message has none.</summary>
        public string BodyHtmlText { get; set; }

        public MailMessage()
        {
            Attachments = new AttachmentCollection(m_lstAttachments);
            BodyHtmlText = string.Empty;
        }

        /// <summary>Loads an EML file; false when it cannot be read or parsed.</summary>
        public bool LoadMessage(string p_strPath)
        {
            MimeMessage objMessage;
            try { objMessage = MimeMessage.Load(p_strPath); }
            catch (Exception) { return false; }
            m_lstAttachments.Clear();
            foreach (MimeEntity objPart in objMessage.BodyParts)
            {
                TextPart objText = objPart as TextPart;
                if (objText == null || objText.IsAttachment || !(objText.IsPlain || objText.IsHtml))
                    m_lstAttachments.Add(new Attachment(objPart));
            }
            BodyHtmlText = objMessage.HtmlBody ?? string.Empty;
            return true;
        }
    }

    public class AttachmentCollection
    {
        private readonly List<Attachment> m_lstItems;
        internal AttachmentCollection(List<Attachment> p_lstItems) { m_lstItems = p_lstItems; }
        public int Count { get { return m_lstItems.Count; } }
        public Attachment this[int index] { get { return m_lstItems[index]; } }
    }

    public class Attachment
    {
        private readonly MimeEntity m_objPart;
        internal Attachment(MimeEntity p_objPart) { m_objPart = p_objPart; }

        /// <summary>The name parameter of Content-Type, or "".</summary>
        public string Name { get { return m_objPart.ContentType.Name ?? string.Empty; } }
        /// <summary>The Content-Disposition file name, else the Content-Type name, or "".</summary>
        public string Filename { get { return (m_objPart.ContentDisposition == null ? null : m_objPart.ContentDisposition.FileName) ?? Name; } }
        public string ContentType { get { return m_objPart.ContentType.MimeType; } }
        public string ContentID { get { return m_objPart.ContentId ?? string.Empty; } }
        public bool IsInline { get { return m_objPart.ContentDisposition == null ? m_objPart.ContentId != null : !m_objPart.IsAttachment; } }
        public bool IsFile { get { return Filename.Length > 0; } }
        /// <summary>Where the last Save wrote the part.</summary>
        public string SavedAs { get; private set; }

        /// <summary>Writes the decoded content (an attached message as its MIME text); false when the file exists and overwrite is false.</summary>
        public bool Save(string p_strPath, bool p_bOverwrite)
        {
            if (!p_bOverwrite && File.Exists(p_strPath))
                return false;
            using (FileStream objStream = File.Create(p_strPath))
            {
                MessagePart objMessagePart = m_objPart as MessagePart;
                if (objMessagePart != null)
                    objMessagePart.Message.WriteTo(objStream);
                else if (((MimePart)m_objPart).Content != null)
                    ((MimePart)m_objPart).Content.DecodeTo(objStream);
            }
            SavedAs = p_strPath;
            return true;
        }
    }
}
