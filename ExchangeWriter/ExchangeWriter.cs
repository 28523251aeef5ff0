using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using HtmlWriter2;
using Independentsoft.Exchange;
using MimeKit;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Attachment = TORTEZA.SysMessagingItems.Attachment;
using Folder = TORTEZA.SysMessagingItems.Folder;

namespace ExchangeWriter
{
    /// <summary>
    /// Writes into one Exchange or Office 365 mailbox through EWS: each folder of the source becomes
    /// a mailbox folder (created level by level where missing), each mail is created from its MIME,
    /// other items (tasks, journal entries) as a message of their fields, body and attachments.
    /// Exchange (UserSMTPAdd, looked up in Active Directory for Exchange 2003) and Office 365 with
    /// impersonation (SamAccountName) act as the user's mailbox with the admin login; Office 365
    /// without impersonation writes to the login's own mailbox.
    /// </summary>
    public class ExchangeWriter : ItemFileWriter
    {
        #region Member Variables
        private const string CLASS_NAME = "ExchangeWriter";
        private const string OFFICE365_SERVER = "outlook.office365.com";
        private readonly Service m_objService;
        /// <summary>Mailbox folders already found or created, by the source folder path.</summary>
        private readonly Dictionary<string, FolderId> m_dicFolders = new Dictionary<string, FolderId>(StringComparer.OrdinalIgnoreCase);
        #endregion

        /// <summary>Connects to the mailbox; throws when the login or the mailbox is refused.</summary>
        public ExchangeWriter(CreateMailboxWriterParams p_objCreateParam) : base(null)
        {
            ExchangeUserCredentials objUser = (ExchangeUserCredentials)p_objCreateParam.userInfo;
            // Exchange 2003 needs no admin login: the current user's credentials are used.
            NetworkCredential objLogin = objUser.UserAdmin != null ? new NetworkCredential(objUser.UserAdmin.UserName, objUser.UserAdmin.Password)
                : CredentialCache.DefaultNetworkCredentials;
            m_objService = new Service("https://" + (objUser.ExchangeServerIP ?? objUser.exchServerName ?? OFFICE365_SERVER) + "/ews/Exchange.asmx", objLogin);
            string strMailbox = objUser.UserSMTPAdd ?? (p_objCreateParam.ISOffice365UserImpersonation ? objUser.SamAccountName : null);
            if (!string.IsNullOrEmpty(strMailbox))
                m_objService.ExchangeImpersonation = new Identity(strMailbox);
            m_objService.FindFolder(StandardFolder.MsgFolderRoot);
        }

        #region IWriter
        public override bool AddFolder(Folder p_objFolder)
        {
            try
            {
                MailboxFolder(p_objFolder);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(CLASS_NAME + "->AddFolder: " + ex.Message, ex);
                return false;
            }
        }

        /// <summary>Creates the item in its folder and returns the new item's id.</summary>
        protected override string WriteItem(Folder p_objFolder, CreateParams p_objParams)
        {
            return m_objService.CreateItem(Mime(p_objParams.objGenericMsgItem), MailboxFolder(p_objFolder)).Id;
        }
        #endregion

        #region Private methods
        /// <summary>The mailbox folder of the engine's folder path ("\A\B" or "A"); no path: the
        /// mailbox root. Missing levels are created.</summary>
        private FolderId MailboxFolder(Folder p_objFolder)
        {
            FolderId objFolder = StandardFolder.MsgFolderRoot;
            string strKey = string.Empty;
            foreach (string strName in ((p_objFolder == null ? null : p_objFolder.m_folderPath) ?? "").Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                strKey += @"\" + strName;
                FolderId objChild;
                if (!m_dicFolders.TryGetValue(strKey, out objChild))
                {
                    objChild = m_objService.FindFolder(objFolder).Folders.Where(f => string.Equals(f.DisplayName, strName, StringComparison.OrdinalIgnoreCase))
                        .Select(f => f.FolderId).FirstOrDefault() ?? m_objService.CreateFolder(strName, objFolder);
                    m_dicFolders[strKey] = objChild;
                }
                objFolder = objChild;
            }
            return objFolder;
        }

        private static byte[] Mime(GenericMessageItem p_objItem)
        {
            Mail objMail = p_objItem as Mail;
            if (objMail != null)
            {
                string strTemp = Path.GetTempFileName();
                try
                {
                    if (!new MailManipulator().convertEmailItemToEml(ref objMail, strTemp, strTemp))
                        throw new IOException(CLASS_NAME + ": the mail could not be converted to MIME");
                    return File.ReadAllBytes(strTemp);
                }
                finally
                {
                    File.Delete(strTemp);
                }
            }
            BodyBuilder objBody = new BodyBuilder
            {
                TextBody = string.Join("\r\n", ItemPage.Fields(p_objItem).Select(f => f.Key + ": " + f.Value)) + "\r\n\r\n" + ItemPage.BodyText(p_objItem)
            };
            foreach (Attachment objAttachment in ItemPage.Attachments(p_objItem))
                objBody.Attachments.Add(ItemPage.AttachmentName(objAttachment), objAttachment.AsArray ?? new byte[0]);
            using (MimeMessage objMessage = new MimeMessage { Subject = ItemPage.Title(p_objItem), Body = objBody.ToMessageBody() })
            using (MemoryStream objStream = new MemoryStream())
            {
                objMessage.WriteTo(objStream);
                return objStream.ToArray();
            }
        }
        #endregion
    }
}
