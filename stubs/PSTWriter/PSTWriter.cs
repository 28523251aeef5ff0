// Stand-in for the Outlook PST writer plug-in (PSTWriter.dll, PSTWriterFactory): a real PST can only
// be written through Outlook/MAPI or a paid library. This one keeps what the engine hands it in a
// plain zip container at the PST path: one directory entry per folder (its path), and per item a file
// in its folder: mails as .eml (MailManipulator.convertEmailItemToEml), other items as .xml of their
// filled plain properties and attachments (base64). CREATE starts a new file, APPEND (merge into one
// PST) adds to an existing one; with a SizeLimit a part that would grow past it is closed and the
// next goes to <name>_1.pst, <name>_2.pst, ...
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using HtmlWriter2;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace PSTWriter
{
    public class PSTWriterFactory : IWriterFactory
    {
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            return new PSTWriter(p_objCreateParam);
        }
    }

    public class PSTWriter : ItemFileWriter
    {
        #region Member Variables
        private const string CLASS_NAME = "PSTWriter";
        private readonly List<string> m_lstFolders = new List<string>();
        private ZipArchive m_objZip;
        private HashSet<string> m_setNames;
        private long m_lngPartBytes;
        private int m_iPart;
        private int m_iPartItems;
        #endregion

        public PSTWriter(CreateWriterParams p_objCreateParam) : base(p_objCreateParam)
        {
            Open(m_objWriterParams.p_strPath, m_objWriterParams.objMode == Mode.APPEND && File.Exists(m_objWriterParams.p_strPath));
        }

        #region IWriter
        public override bool AddFolder(Folder p_objFolder)
        {
            try
            {
                string strFolder = FolderName(p_objFolder);
                if (strFolder.Length > 0 && !m_lstFolders.Contains(strFolder))
                    m_lstFolders.Add(strFolder);
                AddFolderEntry(strFolder);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(CLASS_NAME + "->AddFolder: " + ex.Message, ex);
                return false;
            }
        }

        /// <summary>Adds the item to the current part and returns its entry name.</summary>
        protected override string WriteItem(Folder p_objFolder, CreateParams p_objParams)
        {
            GenericMessageItem objItem = p_objParams.objGenericMsgItem;
            Mail objMail = objItem as Mail;
            byte[] arrData;
            if (objMail != null)
            {
                string strTemp = Path.GetTempFileName();
                try
                {
                    if (!new MailManipulator().convertEmailItemToEml(ref objMail, strTemp, strTemp))
                        throw new IOException("the mail could not be written as .eml");
                    arrData = File.ReadAllBytes(strTemp);
                }
                finally { File.Delete(strTemp); }
            }
            else
                arrData = ToXml(objItem);

            // A full part is closed and the item starts the next one.
            if (m_objWriterParams.SizeLimit > 0 && m_iPartItems > 0 && m_lngPartBytes + arrData.Length > m_objWriterParams.SizeLimit)
            {
                m_objZip.Dispose();
                string strPath = m_objWriterParams.p_strPath;
                Open(strPath.Substring(0, strPath.Length - Path.GetExtension(strPath).Length) + "_" + ++m_iPart + Path.GetExtension(strPath), false);
            }
            string strFolder = FolderName(p_objFolder);
            AddFolderEntry(strFolder);
            string strName = EntryName(strFolder, p_objParams.DestinationFileNameWithoutExtension ?? objMail?.Subject, objMail != null ? ".eml" : ".xml");
            using (Stream objStream = m_objZip.CreateEntry(strName).Open())
                objStream.Write(arrData, 0, arrData.Length);
            m_lngPartBytes += arrData.Length;
            m_iPartItems++;
            return strName;
        }

        /// <summary>Closes the container; the PST file is complete only after this.</summary>
        public override void Release()
        {
            if (m_objZip != null)
                m_objZip.Dispose();
            m_objZip = null;
        }
        #endregion

        #region Private methods
        /// <summary>Opens a part: a new file, or (merge) the existing one to add to. Every folder
        /// known so far gets its entry in a new part.</summary>
        private void Open(string p_strPath, bool p_bAppend)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(p_strPath.Replace('\\', Path.DirectorySeparatorChar)));
            m_lngPartBytes = p_bAppend ? new FileInfo(p_strPath).Length : 0;
            m_iPartItems = 0;
            m_objZip = new ZipArchive(new FileStream(p_strPath, p_bAppend ? FileMode.Open : FileMode.Create), p_bAppend ? ZipArchiveMode.Update : ZipArchiveMode.Create);
            m_setNames = new HashSet<string>(p_bAppend ? m_objZip.Entries.Select(e => e.FullName) : new string[0], StringComparer.OrdinalIgnoreCase);
            foreach (string strFolder in m_lstFolders)
                AddFolderEntry(strFolder);
        }

        /// <summary>The folder's path in the container ("Inbox/Sub"); "" for none (top level).</summary>
        private static string FolderName(Folder p_objFolder)
        {
            string strPath = p_objFolder == null ? null : (p_objFolder.m_folderPath ?? p_objFolder.m_strFolderName);
            return string.Join("/", (strPath ?? "").Split('\\', '/').Where(s => s.Length > 0));
        }

        private void AddFolderEntry(string p_strFolder)
        {
            if (p_strFolder.Length > 0 && m_setNames.Add(p_strFolder + "/"))
                m_objZip.CreateEntry(p_strFolder + "/");
        }

        /// <summary>folder/name.ext, or folder/name(n).ext when taken in this part.</summary>
        private string EntryName(string p_strFolder, string p_strName, string p_strExt)
        {
            string strName = string.IsNullOrWhiteSpace(p_strName) ? "NO_NAME" : p_strName;
            foreach (char c in Path.GetInvalidFileNameChars().Concat(@"\/:*?""<>|"))
                strName = strName.Replace(c, '_');
            string strPrefix = p_strFolder.Length > 0 ? p_strFolder + "/" : "", strEntry = strPrefix + strName + p_strExt;
            for (int i = 1; !m_setNames.Add(strEntry); i++)
                strEntry = strPrefix + strName + "(" + i + ")" + p_strExt;
            return strEntry;
        }

        /// <summary>&lt;Item Class="TaskItem"&gt; with one element per filled plain property and
        /// one &lt;Attachment FileName=".."&gt; (base64) per attachment.</summary>
        private static byte[] ToXml(GenericMessageItem p_objItem)
        {
            using (MemoryStream objStream = new MemoryStream())
            {
                using (XmlWriter objXml = XmlWriter.Create(objStream, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
                {
                    objXml.WriteStartElement("Item");
                    objXml.WriteAttributeString("Class", p_objItem.GetType().Name);
                    objXml.WriteAttributeString("IPMClass", p_objItem.m_objIPMClassType.ToString());
                    foreach (PropertyInfo objProp in p_objItem.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
                    {
                        Type objType = objProp.PropertyType;
                        if (objType != typeof(string) && !objType.IsPrimitive && !objType.IsEnum && objType != typeof(DateTime))
                            continue;
                        object objValue = objProp.GetValue(p_objItem, null);
                        if (objValue == null || objValue.Equals(objType == typeof(string) ? "" : Activator.CreateInstance(objType)))
                            continue;
                        objXml.WriteElementString(objProp.Name, objValue is DateTime ? ((DateTime)objValue).ToString("s")
                            : Regex.Replace(Convert.ToString(objValue), @"[\x00-\x08\x0B\x0C\x0E-\x1F]", ""));
                    }
                    foreach (Attachment objAttachment in (p_objItem.Attachments ?? new System.Collections.ArrayList()).OfType<Attachment>())
                    {
                        objXml.WriteStartElement("Attachment");
                        objXml.WriteAttributeString("FileName", objAttachment.FileName ?? objAttachment.DisplayName ?? "");
                        objXml.WriteString(Convert.ToBase64String(objAttachment.AsArray ?? new byte[0]));
                        objXml.WriteEndElement();
                    }
                    objXml.WriteEndElement();
                }
                return objStream.ToArray();
            }
        }
        #endregion
    }
}
