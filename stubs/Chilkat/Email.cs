// Stand-in for Chilkat's Email class (Chilkat .NET, which no package registry serves), with only the
// members the MBOX, TXT, CSV and DOCX writers call. It loads an EML file and answers its sender,
// recipients, date, bodies and header block, and builds a MIME message from parts (setters, file
// attachments, related files, GetMime). The MIME work is done by MimeKit.
// Deliberately no StringBuilder, Attachment, Mode or Encoding type here: the callers import this
// namespace beside System.Text and the item model.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;
using MimeKit.Utils;

namespace Chilkat
{
    public class Email : IDisposable
    {
        #region Fields
        private MimeMessage m_objMessage = new MimeMessage();
        // Bodies, related files and attachments are kept apart and joined into one body by GetMime.
        private BodyBuilder m_objParts = new BodyBuilder();
        private string m_strLastError = string.Empty;
        #endregion

        public string LastErrorText { get { return m_strLastError; } }

        /// <summary>True when the loaded message is a multipart/signed one.</summary>
        public bool SendSigned { get; private set; }

        /// <summary>True when the message asks for a read receipt (Disposition-Notification-To).</summary>
        public bool ReturnReceipt { get { return m_objMessage.Headers.Contains(HeaderId.DispositionNotificationTo); } }

        public bool LoadEml(string p_strPath)
        {
            try
            {
                MimeMessage objMessage = MimeMessage.Load(p_strPath);
                BodyBuilder objParts = new BodyBuilder { TextBody = objMessage.TextBody, HtmlBody = objMessage.HtmlBody };
                foreach (MimeEntity objPart in objMessage.BodyParts)
                {
                    TextPart objText = objPart as TextPart;
                    if (objText != null && !objText.IsAttachment && (objText.IsPlain || objText.IsHtml))
                        continue;
                    if (!objPart.IsAttachment && !string.IsNullOrEmpty(objPart.ContentId))
                        objParts.LinkedResources.Add(objPart);
                    else
                        objParts.Attachments.Add(objPart);
                }
                SendSigned = objMessage.Body is MimeKit.Cryptography.MultipartSigned;
                m_objMessage.Dispose();
                m_objMessage = objMessage;
                m_objParts = objParts;
                return true;
            }
            catch (Exception ex)
            {
                m_strLastError = "LoadEml(" + p_strPath + "): " + ex.Message;
                return false;
            }
        }

        #region Addresses, subject, date
        public string FromAddress
        {
            get { MailboxAddress objFrom = m_objMessage.From.Mailboxes.FirstOrDefault(); return objFrom == null ? string.Empty : objFrom.Address; }
            set { m_objMessage.From.Clear(); m_objMessage.From.Add(new MailboxAddress(string.Empty, value)); }
        }

        public string Subject
        {
            get { return m_objMessage.Subject; }
            set { m_objMessage.Subject = value; }
        }

        /// <summary>The Date header in local time.</summary>
        public DateTime LocalDate
        {
            get { return m_objMessage.Date.LocalDateTime; }
            set { m_objMessage.Date = new DateTimeOffset(value); }
        }

        /// <summary>Sets the Date header from a UTC time.</summary>
        public DateTime EmailDate
        {
            set { m_objMessage.Date = new DateTimeOffset(DateTime.SpecifyKind(value, DateTimeKind.Utc)); }
        }

        /// <summary>The index-th To/CC/Bcc address as "Name &lt;address&gt;", or null past the last one.</summary>
        public string GetTo(int index) { return GetAddress(m_objMessage.To, index); }
        public string GetCC(int index) { return GetAddress(m_objMessage.Cc, index); }
        public string GetBcc(int index) { return GetAddress(m_objMessage.Bcc, index); }

        public bool AddMultipleTo(string p_strList) { return AddAddresses(m_objMessage.To, p_strList); }
        public bool AddMultipleCC(string p_strList) { return AddAddresses(m_objMessage.Cc, p_strList); }
        public bool AddMultipleBcc(string p_strList) { return AddAddresses(m_objMessage.Bcc, p_strList); }

        private static string GetAddress(InternetAddressList p_objList, int p_iIndex)
        {
            MailboxAddress objAddress = p_objList.Mailboxes.ElementAtOrDefault(p_iIndex);
            return objAddress == null ? null : objAddress.ToString();
        }

        private bool AddAddresses(InternetAddressList p_objList, string p_strList)
        {
            InternetAddressList objParsed;
            if (!InternetAddressList.TryParse(p_strList ?? string.Empty, out objParsed))
            {
                m_strLastError = "Cannot parse the address list: " + p_strList;
                return false;
            }
            p_objList.AddRange(objParsed);
            return true;
        }
        #endregion

        #region Bodies
        /// <summary>The HTML body when there is one, else the plain-text body; setting it replaces that same body.</summary>
        public string Body
        {
            get { return m_objParts.HtmlBody ?? m_objParts.TextBody ?? string.Empty; }
            set { if (m_objParts.HtmlBody != null) m_objParts.HtmlBody = value; else m_objParts.TextBody = value; }
        }

        public bool HasHtmlBody() { return m_objParts.HtmlBody != null; }
        public string GetHtmlBody() { return m_objParts.HtmlBody; }
        public void SetHtmlBody(string p_strHtml) { m_objParts.HtmlBody = p_strHtml; }

        /// <summary>The message's header block as it would be written (message and top-level content headers).</summary>
        public string Header
        {
            get
            {
                IEnumerable<Header> lstHeaders = m_objMessage.Body == null ? m_objMessage.Headers : m_objMessage.Headers.Concat(m_objMessage.Body.Headers);
                return string.Concat(lstHeaders.Select(h => h.Field + ":" + System.Text.Encoding.UTF8.GetString(h.RawValue)));
            }
        }
        #endregion

        #region Attachments and MIME
        public void DropAttachments() { m_objParts.Attachments.Clear(); }

        /// <summary>Reads the file now (the caller may delete it) and attaches it; returns its content type.</summary>
        public string AddFileAttachment(string p_strPath)
        {
            return m_objParts.Attachments.Add(p_strPath, File.ReadAllBytes(p_strPath)).ContentType.MimeType;
        }

        /// <summary>Adds the file as an inline part of the HTML body and returns its Content-ID (for "cid:").</summary>
        public string AddRelatedFile(string p_strPath)
        {
            MimeEntity objPart = m_objParts.LinkedResources.Add(p_strPath, File.ReadAllBytes(p_strPath));
            objPart.ContentId = MimeUtils.GenerateMessageId();
            return objPart.ContentId;
        }

        /// <summary>The whole message as 7-bit MIME text.</summary>
        public string GetMime()
        {
            m_objMessage.Body = m_objParts.ToMessageBody();
            m_objMessage.Prepare(EncodingConstraint.SevenBit);
            using (MemoryStream objStream = new MemoryStream())
            {
                m_objMessage.WriteTo(objStream);
                return System.Text.Encoding.UTF8.GetString(objStream.ToArray());
            }
        }

        public void Dispose() { m_objMessage.Dispose(); }
        #endregion
    }
}
