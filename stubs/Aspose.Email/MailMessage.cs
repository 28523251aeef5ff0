// Stand-in for Aspose.Email's MailMessage (Aspose.Email is not to be used from the registry), with only
// the members the CSV writer and the engine call: load an EML file and answer its subject, addresses,
// attachment names, priority, bodies, encryption and headers; save it as EMLX. The MIME work is done
// by MimeKit. No Folder or Attachment type here: the CSV writer imports this namespace beside the
// item model.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;
using MimeKit.Cryptography;

namespace Aspose.Email
{
    public enum MailPriority { Low, Normal, High }

    public enum MailMessageSaveType { EmlxFormat }

    /// <summary>EMLX is the only format asked for, so the options carry nothing else.</summary>
    public class SaveOptions
    {
        public static SaveOptions CreateSaveOptions(MailMessageSaveType p_objType) { return new SaveOptions(); }
    }

    public class MailAddress
    {
        public string DisplayName { get; private set; }
        public string Address { get; private set; }
        internal MailAddress(MailboxAddress p_objAddress) { DisplayName = p_objAddress.Name ?? string.Empty; Address = p_objAddress.Address; }
        /// <summary>"Display Name" &lt;address&gt;, or the bare address when there is no display name.</summary>
        public override string ToString() { return DisplayName.Length == 0 ? Address : "\"" + DisplayName + "\" <" + Address + ">"; }
    }

    public class MailAddressCollection : List<MailAddress>
    {
        internal MailAddressCollection(InternetAddressList p_objList) : base(p_objList.Mailboxes.Select(a => new MailAddress(a))) { }
        public override string ToString() { return string.Join(", ", this); }
    }

    /// <summary>An attachment as listed by MailMessage.Attachments.</summary>
    public class MailAttachment
    {
        public string Name { get; internal set; }
    }

    public class MailMessage
    {
        private MimeMessage m_objMessage = new MimeMessage();
        private Mime.HeaderCollection m_objHeaders;

        public string Subject { get { return m_objMessage.Subject; } }
        /// <summary>The first sender, or null when the message names none.</summary>
        public MailAddress From { get { MailboxAddress objFrom = m_objMessage.From.Mailboxes.FirstOrDefault(); return objFrom == null ? null : new MailAddress(objFrom); } }
        public MailAddressCollection To { get { return new MailAddressCollection(m_objMessage.To); } }
        public MailAddressCollection CC { get { return new MailAddressCollection(m_objMessage.Cc); } }
        public MailAddressCollection Bcc { get { return new MailAddressCollection(m_objMessage.Bcc); } }
        /// <summary>Attachments proper (Content-Disposition: attachment), by file name.</summary>
        public List<MailAttachment> Attachments { get { return m_objMessage.Attachments.Select(a => new MailAttachment { Name = (a.ContentDisposition == null ? null : a.ContentDisposition.FileName) ?? a.ContentType.Name ?? string.Empty }).ToList(); } }
        /// <summary>The plain-text body, or "".</summary>
        public string Body { get { return m_objMessage.TextBody ?? string.Empty; } }
        /// <summary>The HTML body, or "".</summary>
        public string HtmlBody { get { return m_objMessage.HtmlBody ?? string.Empty; } }
        public bool IsEncrypted
        {
            get { ApplicationPkcs7Mime objPkcs7 = m_objMessage.Body as ApplicationPkcs7Mime; return m_objMessage.Body is MultipartEncrypted || (objPkcs7 != null && objPkcs7.SecureMimeType == SecureMimeType.EnvelopedData); }
        }

        /// <summary>From the Importance header, else X-Priority, else Normal.</summary>
        public MailPriority Priority
        {
            get
            {
                if (m_objMessage.Headers.Contains(HeaderId.Importance))
                    return (MailPriority)(int)m_objMessage.Importance;
                if (m_objMessage.Headers.Contains(HeaderId.XPriority))
                    return m_objMessage.XPriority < XMessagePriority.Normal ? MailPriority.High : m_objMessage.XPriority > XMessagePriority.Normal ? MailPriority.Low : MailPriority.Normal;
                return MailPriority.Normal;
            }
        }

        /// <summary>The message headers and the top-level content headers, in file order; one collection per message, so removals stay.</summary>
        public Mime.HeaderCollection Headers
        {
            get
            {
                if (m_objHeaders == null)
                {
                    m_objHeaders = new Mime.HeaderCollection();
                    foreach (Header objHeader in m_objMessage.Body == null ? m_objMessage.Headers : m_objMessage.Headers.Concat(m_objMessage.Body.Headers))
                        m_objHeaders.Add(objHeader.Field, objHeader.Value);
                }
                return m_objHeaders;
            }
        }

        public static MailMessage Load(string p_strPath)
        {
            return new MailMessage { m_objMessage = MimeMessage.Load(p_strPath) };
        }

        /// <summary>EMLX: the byte count of the message, the message with LF line ends, then Apple's property list.</summary>
        public void Save(string p_strPath, SaveOptions p_objOptions)
        {
            byte[] arrMime;
            using (MemoryStream objStream = new MemoryStream())
            {
                FormatOptions objFormat = FormatOptions.Default.Clone();
                objFormat.NewLineFormat = NewLineFormat.Unix;
                m_objMessage.WriteTo(objFormat, objStream);
                arrMime = objStream.ToArray();
            }
            double dSent = (m_objMessage.Date.UtcDateTime - new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            string strPlist = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<!DOCTYPE plist PUBLIC \"-//Apple//DTD PLIST 1.0//EN\" \"http://www.apple.com/DTDs/PropertyList-1.0.dtd\">\n"
                + "<plist version=\"1.0\">\n<dict>\n\t<key>date-sent</key>\n\t<real>" + dSent.ToString(System.Globalization.CultureInfo.InvariantCulture)
                + "</real>\n\t<key>flags</key>\n\t<integer>0</integer>\n</dict>\n</plist>\n";
            using (FileStream objFile = File.Create(p_strPath))
            {
                byte[] arrCount = System.Text.Encoding.ASCII.GetBytes(arrMime.Length + "\n");
                byte[] arrPlist = System.Text.Encoding.UTF8.GetBytes(strPlist);
                objFile.Write(arrCount, 0, arrCount.Length);
                objFile.Write(arrMime, 0, arrMime.Length);
                objFile.Write(arrPlist, 0, arrPlist.Length);
            }
        }
    }
}
