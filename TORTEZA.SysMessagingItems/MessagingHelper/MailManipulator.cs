using System;
using System.Collections;
using System.IO;
using MimeKit;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Writes a Mail out as an .eml or .msg file and hashes it. The message is the mail's .eml
    /// file (m_strEMLFilePath); a mail without one (e.g. an attached mail a reader built in memory)
    /// is composed from its properties and attachments.
    /// </summary>
    public class MailManipulator
    {
        private const string CLASS_NAME = "MailManipulator";
        private static readonly log4net.ILog m_objLogger = log4net.LogManager.GetLogger(CLASS_NAME);

        #region Public methods
        /// <summary>Writes the mail as an .eml file to p_strEmlFilePath. p_strWorkPath (the work folder or the same file path) only names where the caller works.</summary>
        public bool convertEmailItemToEml(ref Mail p_objMail, string p_strEmlFilePath, string p_strWorkPath)
        {
            try
            {
                using (FileStream objStream = File.Create(p_strEmlFilePath))
                    WriteEml(p_objMail, objStream);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(CLASS_NAME + " === convertEmailItemToEml ===> " + ex.Message, ex);
                return false;
            }
        }

        /// <summary>Writes the mail as an Outlook .msg file to p_strMsgFilePath.</summary>
        public bool convertEmailItemToMsg(ref Mail p_objMail, string p_strMsgFilePath, string p_strWorkPath)
        {
            try
            {
                using (MemoryStream objEml = new MemoryStream())
                using (FileStream objMsg = File.Create(p_strMsgFilePath))
                {
                    WriteEml(p_objMail, objEml);
                    objEml.Position = 0;
                    MsgKit.Converter.ConvertEmlToMsg(objEml, objMsg);
                }
                return true;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(CLASS_NAME + " === convertEmailItemToMsg ===> " + ex.Message, ex);
                return false;
            }
        }

        /// <summary>MD5 of the whole message (the bytes of its .eml), as 32 hex digits. A mail without an .eml is
        /// composed anew on each call (new boundaries), so its hash differs between calls.</summary>
        public string GetMD5Value(Mail p_objMail)
        {
            using (MemoryStream objEml = new MemoryStream())
            using (System.Security.Cryptography.MD5 objMD5 = System.Security.Cryptography.MD5.Create())
            {
                WriteEml(p_objMail, objEml);
                return BitConverter.ToString(objMD5.ComputeHash(objEml.ToArray())).Replace("-", "");
            }
        }
        #endregion

        #region Private methods
        private static void WriteEml(Mail p_objMail, Stream p_objStream)
        {
            if (!string.IsNullOrEmpty(p_objMail.m_strEMLFilePath) && File.Exists(p_objMail.m_strEMLFilePath))
            {
                using (FileStream objSource = File.OpenRead(p_objMail.m_strEMLFilePath))
                    objSource.CopyTo(p_objStream);
            }
            else
                ComposeMessage(p_objMail).WriteTo(p_objStream);
        }

        /// <summary>Builds a MIME message from the mail's properties and attachments.</summary>
        private static MimeMessage ComposeMessage(Mail p_objMail)
        {
            MimeMessage objMessage = new MimeMessage();
            objMessage.From.Add(new MailboxAddress(p_objMail.SenderName ?? "", p_objMail.SenderEmailAddress ?? ""));
            AddAddresses(objMessage.To, p_objMail.To);
            AddAddresses(objMessage.Cc, p_objMail.CC);
            AddAddresses(objMessage.Bcc, p_objMail.BCC);
            objMessage.Subject = p_objMail.Subject ?? "";
            if (p_objMail.SentOn != DateTime.MinValue) objMessage.Date = p_objMail.SentOn;

            BodyBuilder objBody = new BodyBuilder();
            objBody.TextBody = p_objMail.Body;
            objBody.HtmlBody = p_objMail.HTMLBody;
            if (p_objMail.Attachments != null)
            {
                foreach (object objItem in p_objMail.Attachments)
                {
                    Attachment objAttachment = objItem as Attachment;
                    if (objAttachment != null && objAttachment.AsArray != null)
                        objBody.Attachments.Add(objAttachment.FileName ?? objAttachment.DisplayName ?? "attachment", objAttachment.AsArray);
                }
            }
            objMessage.Body = objBody.ToMessageBody();
            return objMessage;
        }

        /// <summary>Adds the addresses of a ';' or ',' separated list.</summary>
        private static void AddAddresses(InternetAddressList p_objList, string p_strAddresses)
        {
            InternetAddressList objParsed;
            if (!string.IsNullOrEmpty(p_strAddresses) && InternetAddressList.TryParse(p_strAddresses.Replace(';', ','), out objParsed))
                p_objList.AddRange(objParsed);
        }
        #endregion
    }
}
