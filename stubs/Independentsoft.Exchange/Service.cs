// Stand-in for Independentsoft's EWS client (see MailboxStore.cs for the local mailbox store it
// works on): impersonation, finding and creating folders, and creating items from MIME.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using MimeKit;

namespace Independentsoft.Exchange
{
    /// <summary>Kept for the caller; the local store answers every version alike.</summary>
    public enum RequestServerVersion { Exchange2007, Exchange2010, Exchange2013, Exchange2015 }

    public enum StandardFolder { MsgFolderRoot, Inbox }

    public enum FolderQueryTraversal { Shallow }

    /// <summary>The mailbox to act as, by SMTP address.</summary>
    public class Identity
    {
        public string PrimarySmtpAddress { get; private set; }
        public Identity(string p_strPrimarySmtpAddress) { PrimarySmtpAddress = p_strPrimarySmtpAddress; }
    }

    /// <summary>A folder of the mailbox, by its path below the mailbox root ("" is the root, "Inbox", "Inbox/Sub").</summary>
    public class FolderId
    {
        public string Id { get; private set; }
        public FolderId(string p_strId) { Id = p_strId ?? string.Empty; }
        public static implicit operator FolderId(StandardFolder p_objFolder)
        {
            return new FolderId(p_objFolder == StandardFolder.Inbox ? "Inbox" : string.Empty);
        }
    }

    /// <summary>An item, by its file path below the mailbox root.</summary>
    public class ItemId
    {
        public string Id { get; private set; }
        internal ItemId(string p_strId) { Id = p_strId; }
    }

    public class Folder
    {
        public FolderId FolderId { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    public class FindFolderResponse
    {
        public IList<Folder> Folders { get; internal set; }
    }

    public class Service
    {
        private readonly NetworkCredential m_objCredential;

        public Identity ExchangeImpersonation { get; set; }
        public RequestServerVersion RequestServerVersion { get; set; }

        /// <param name="p_strUrl">the EWS address; not used, the local store stands for the server</param>
        public Service(string p_strUrl, NetworkCredential p_objCredential)
        {
            m_objCredential = p_objCredential;
        }

        public FindFolderResponse FindFolder(FolderId p_objParent)
        {
            return FindFolder(p_objParent, FolderQueryTraversal.Shallow);
        }

        /// <summary>The child folders of the parent in the mailbox acted as; fails on a bad login, a missing mailbox or folder.</summary>
        public FindFolderResponse FindFolder(FolderId p_objParent, FolderQueryTraversal p_objTraversal)
        {
            string strParent = FolderPath(p_objParent);
            return new FindFolderResponse
            {
                Folders = Directory.GetDirectories(strParent).Select(d => new Folder
                {
                    DisplayName = Path.GetFileName(d),
                    FolderId = new FolderId((p_objParent.Id.Length == 0 ? string.Empty : p_objParent.Id + "/") + Path.GetFileName(d))
                }).ToList()
            };
        }

        /// <summary>Creates a child folder; fails when the name is taken or holds a path separator.</summary>
        public FolderId CreateFolder(string p_strDisplayName, FolderId p_objParent)
        {
            if (string.IsNullOrEmpty(p_strDisplayName) || p_strDisplayName.IndexOfAny(new[] { '/', '\\', '\0' }) >= 0)
                throw new ArgumentException("Invalid folder name: " + p_strDisplayName);
            string strFolder = Path.Combine(FolderPath(p_objParent), p_strDisplayName);
            if (Directory.Exists(strFolder))
                throw new InvalidOperationException("A folder with the specified name already exists: " + p_strDisplayName);
            Directory.CreateDirectory(strFolder);
            return new FolderId((p_objParent.Id.Length == 0 ? string.Empty : p_objParent.Id + "/") + p_strDisplayName);
        }

        /// <summary>Stores a MIME message (checked by parsing it) as a new .eml item in the folder.</summary>
        public ItemId CreateItem(byte[] p_arrMimeContent, FolderId p_objParent)
        {
            string strFolder = FolderPath(p_objParent);
            using (MemoryStream objStream = new MemoryStream(p_arrMimeContent))
                MimeMessage.Load(objStream).Dispose();
            string strName = Guid.NewGuid().ToString("N") + ".eml";
            File.WriteAllBytes(Path.Combine(strFolder, strName), p_arrMimeContent);
            return new ItemId((p_objParent.Id.Length == 0 ? string.Empty : p_objParent.Id + "/") + strName);
        }

        /// <summary>The folder on disk, in the impersonated mailbox or else the login's own; standard folders always exist.</summary>
        private string FolderPath(FolderId p_objFolder)
        {
            string strRoot = MailboxStore.Open(m_objCredential);
            string strAddress = ExchangeImpersonation != null ? ExchangeImpersonation.PrimarySmtpAddress : m_objCredential.UserName;
            string strMailbox = MailboxStore.FindMailbox(strRoot, strAddress);
            if (strMailbox == null)
                throw new InvalidOperationException("The SMTP address has no mailbox associated with it: " + strAddress);
            string strFolder = Path.Combine(strMailbox, p_objFolder.Id);
            if (p_objFolder.Id == "Inbox")
                Directory.CreateDirectory(strFolder);
            if (!Directory.Exists(strFolder))
                throw new DirectoryNotFoundException("The specified folder could not be found in the store: " + p_objFolder.Id);
            return strFolder;
        }
    }
}
