// STAND-IN for the Lotus Notes/Domino COM API (Interop.Domino.dll, namespace Domino). The Notes client and the
// Domino server are host programs and are not rebuilt here. This stand-in serves a "database" from a plain text
// file at the path given (its format is in the README, "Domino stand-in database format"), with only the members
// that the NSF reader (NSFReader) and DominoReader call. A server's data folder is the folder named by
// the DOMINO_DATA environment variable, else the current directory. There is no Notes ID file, so Initialize
// accepts any password.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Domino
{
    public enum DB_TYPES { DATABASE }
    public enum RTELEM_TYPES { RTELEM_TYPE_DOCLINK = 5 }

    public class NotesSession
    {
        /// <summary>The stand-in's own build number.</summary>
        public const int BUILD_VERSION = 1;

        public int NotesBuildVersion { get { return BUILD_VERSION; } }

        public void Initialize(string p_strPassword) { }

        public NotesDbDirectory GetDbDirectory(string p_strServer)
        {
            return new NotesDbDirectory(DataFolder());
        }

        /// <summary>An empty server opens the path as a local file; otherwise the path is taken
        /// relative to the server's data folder.</summary>
        public NotesDatabase GetDatabase(string p_strServer, string p_strDbFile, bool p_bCreateOnFail)
        {
            string strFullPath = string.IsNullOrEmpty(p_strServer) ? p_strDbFile : Path.Combine(DataFolder(), p_strDbFile);
            if (!File.Exists(strFullPath))
                throw new FileNotFoundException("Database " + p_strDbFile + " has not been opened yet", strFullPath);
            return new NotesDatabase(strFullPath, p_strDbFile);
        }

        private static string DataFolder()
        {
            return Environment.GetEnvironmentVariable("DOMINO_DATA") ?? Environment.CurrentDirectory;
        }
    }

    public class NotesDbDirectory
    {
        private readonly string m_strFolder;
        private string[] m_arrFiles;
        private int m_iNext;

        internal NotesDbDirectory(string p_strFolder) { m_strFolder = p_strFolder; }

        public NotesDatabase GetFirstDatabase(DB_TYPES p_objType)
        {
            m_arrFiles = Directory.GetFiles(m_strFolder, "*.nsf", SearchOption.AllDirectories);
            Array.Sort(m_arrFiles, StringComparer.OrdinalIgnoreCase);
            m_iNext = 0;
            return GetNextDatabase();
        }

        public NotesDatabase GetNextDatabase()
        {
            if (m_arrFiles == null || m_iNext >= m_arrFiles.Length)
                return null;
            string strFullPath = m_arrFiles[m_iNext++];
            return new NotesDatabase(strFullPath, strFullPath.Substring(m_strFolder.Length).TrimStart('/', '\\'));
        }
    }

    public class NotesDatabase
    {
        private readonly string m_strFullPath;
        private string m_strTitle, m_strReplicaID;
        private List<NotesView> m_objViews;
        private NotesView m_objAll;

        internal NotesDatabase(string p_strFullPath, string p_strFilePath)
        {
            m_strFullPath = p_strFullPath;
            FilePath = p_strFilePath;
        }

        public string FilePath { get; private set; }
        public string FileName { get { return Path.GetFileName(FilePath); } }
        public double Size { get { return new FileInfo(m_strFullPath).Length; } }
        public string Title { get { Load(); return m_strTitle; } }
        public string ReplicaID { get { Load(); return m_strReplicaID; } }
        /// <summary>The folders, in the order the file names them first.</summary>
        public object[] Views { get { Load(); return m_objViews.ToArray(); } }

        /// <summary>A folder by name; "($All)" is the all-documents view (no folder), null for any other name.</summary>
        public NotesView GetView(string p_strName)
        {
            Load();
            return p_strName == "($All)" ? m_objAll : m_objViews.Find(v => v.Name == p_strName);
        }

        private void Load()
        {
            if (m_objViews != null)
                return;
            var objViews = new List<NotesView>();
            var objAll = new NotesView("($All)", Hash(m_strFullPath + "\\($All)")) { IsFolder = false };
            NotesDocument objDoc = null;
            List<string> objLastValues = null;
            m_strTitle = Path.GetFileNameWithoutExtension(m_strFullPath);
            m_strReplicaID = Hash(Path.GetFullPath(m_strFullPath)).Substring(0, 16);
            foreach (string strLine in File.ReadAllLines(m_strFullPath))
            {
                if (strLine.Length == 0 || strLine[0] == '#')
                    continue;
                // A line starting with a space or tab continues the last value on a new line.
                if (strLine[0] == ' ' || strLine[0] == '\t')
                {
                    objLastValues[objLastValues.Count - 1] += "\r\n" + strLine.Substring(1);
                    continue;
                }
                int iColon = strLine.IndexOf(':');
                if (iColon < 0)
                    throw new InvalidDataException("Line without ':' in " + m_strFullPath + ": " + strLine);
                string strName = strLine.Substring(0, iColon).Trim();
                string strValue = strLine.Substring(iColon + 1).Trim();
                if (strName == "Folder")
                    View(objViews, strValue);
                else if (strName == "Document")
                {
                    // "Document:" without a folder puts the document in no folder, only in ($All).
                    NotesView objView = strValue.Length == 0 ? objAll : View(objViews, strValue);
                    objDoc = new NotesDocument(Hash(m_strFullPath + "|" + strValue + "|" + objView.m_objDocs.Count));
                    objView.m_objDocs.Add(objDoc);
                    if (objView != objAll)
                        objAll.m_objDocs.Add(objDoc);
                }
                else if (objDoc != null)
                    objLastValues = objDoc.Add(strName, strValue);
                else if (strName == "Title")
                    m_strTitle = strValue;
                else if (strName == "ReplicaID")
                    m_strReplicaID = strValue;
            }
            m_objAll = objAll;
            m_objViews = objViews;
        }

        private NotesView View(List<NotesView> p_objViews, string p_strName)
        {
            NotesView objView = p_objViews.Find(v => v.Name == p_strName);
            if (objView == null)
            {
                objView = new NotesView(p_strName, Hash(m_strFullPath + "\\" + p_strName));
                p_objViews.Add(objView);
            }
            return objView;
        }

        internal static string Hash(string p_strText)
        {
            using (MD5 objMd5 = MD5.Create())
                return BitConverter.ToString(objMd5.ComputeHash(Encoding.UTF8.GetBytes(p_strText))).Replace("-", "");
        }
    }

    public class NotesView
    {
        internal readonly List<NotesDocument> m_objDocs = new List<NotesDocument>();

        internal NotesView(string p_strName, string p_strUniversalID)
        {
            Name = p_strName;
            UniversalID = p_strUniversalID;
        }

        /// <summary>Folder name; a backslash separates nested folders ("Inbox\Projects").</summary>
        public string Name { get; private set; }
        public string UniversalID { get; private set; }
        public bool IsFolder { get; internal set; } = true;
        public int EntryCount { get { return m_objDocs.Count; } }

        public NotesDocument GetFirstDocument()
        {
            return m_objDocs.Count > 0 ? m_objDocs[0] : null;
        }

        public NotesDocument GetNextDocument(NotesDocument p_objDoc)
        {
            int iNext = m_objDocs.IndexOf(p_objDoc) + 1;
            return iNext > 0 && iNext < m_objDocs.Count ? m_objDocs[iNext] : null;
        }
    }

    public class NotesDocument
    {
        private const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
        private readonly Dictionary<string, List<string>> m_objItems = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        internal NotesDocument(string p_strUniversalID) { UniversalID = p_strUniversalID; }

        public string UniversalID { get; private set; }
        public object Created { get { return First("$Created"); } }
        public object LastModified { get { return First("$Modified"); } }

        /// <summary>Bytes of the document's item names and values as the file holds them.</summary>
        public int Size
        {
            get
            {
                int iSize = 0;
                foreach (var objItem in m_objItems)
                    foreach (string strValue in objItem.Value)
                        iSize += objItem.Key.Length + strValue.Length;
                return iSize;
            }
        }

        public bool HasItem(string p_strName) { return m_objItems.ContainsKey(p_strName); }

        /// <summary>True when "$Encrypted" names encrypted items. The stand-in has no Notes ID, so the
        /// key is taken as held: GetItemValue reads encrypted items as Notes does for the key holder.</summary>
        public bool IsEncrypted { get { return HasItem("$Encrypted"); } }

        /// <summary>The item, null when the document lacks it; "Body" is a rich-text item whose
        /// doc links are the "$DocLink" values.</summary>
        public NotesItem GetFirstItem(string p_strName)
        {
            if (!HasItem(p_strName))
                return null;
            bool bEncrypted = GetRaw("$Encrypted").Exists(n => n.Equals(p_strName, StringComparison.OrdinalIgnoreCase));
            return p_strName.Equals("Body", StringComparison.OrdinalIgnoreCase) ? new NotesRichTextItem(bEncrypted, GetRaw("$DocLink")) : new NotesItem(bEncrypted);
        }

        /// <summary>The MIME body of a document with "$MIMEHeaders" or "$HTMLBody": a multipart/alternative
        /// entity with those headers, its parts the text of "Body" and the HTML of "$HTMLBody"; else null.</summary>
        public NotesMIMEEntity GetMIMEEntity()
        {
            if (!HasItem("$MIMEHeaders") && !HasItem("$HTMLBody"))
                return null;
            var objParts = new List<NotesMIMEEntity> { new NotesMIMEEntity("text", "plain", "", string.Join("\r\n", GetRaw("Body"))) };
            if (HasItem("$HTMLBody"))
                objParts.Add(new NotesMIMEEntity("text", "html", "", string.Join("\r\n", GetRaw("$HTMLBody"))));
            return new NotesMIMEEntity("multipart", "alternative", string.Join("\r\n", GetRaw("$MIMEHeaders")), "", objParts);
        }

        /// <summary>Values of an item, empty when the document lacks it. A value written as
        /// yyyy-MM-dd or yyyy-MM-dd HH:mm:ss is a date-time item; "$FILE" gives the attachment names.</summary>
        public object[] GetItemValue(string p_strName)
        {
            List<string> objValues;
            if (!m_objItems.TryGetValue(p_strName, out objValues))
                return new object[0];
            var objResult = new object[objValues.Count];
            for (int i = 0; i < objValues.Count; i++)
            {
                DateTime dtValue;
                if (p_strName.Equals("$FILE", StringComparison.OrdinalIgnoreCase))
                    objResult[i] = objValues[i].Split('|')[0];
                else if (DateTime.TryParseExact(objValues[i], new[] { DATE_FORMAT, "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtValue))
                    objResult[i] = dtValue;
                else
                    objResult[i] = objValues[i];
            }
            return objResult;
        }

        /// <summary>A "$FILE" value is "name|base64 content".</summary>
        public NotesEmbeddedObject GetAttachment(string p_strFileName)
        {
            foreach (string strValue in GetRaw("$FILE"))
            {
                string[] arrParts = strValue.Split('|');
                if (arrParts[0] == p_strFileName)
                    return new NotesEmbeddedObject(arrParts[0], Convert.FromBase64String(arrParts.Length > 1 ? arrParts[1] : ""));
            }
            return null;
        }

        internal List<string> Add(string p_strName, string p_strValue)
        {
            List<string> objValues = GetRaw(p_strName);
            if (objValues.Count == 0)
                m_objItems[p_strName] = objValues;
            objValues.Add(p_strValue);
            return objValues;
        }

        private List<string> GetRaw(string p_strName)
        {
            List<string> objValues;
            return m_objItems.TryGetValue(p_strName, out objValues) ? objValues : new List<string>();
        }

        private object First(string p_strName)
        {
            object[] arrValues = GetItemValue(p_strName);
            return arrValues.Length > 0 ? arrValues[0] : null;
        }
    }

    public class NotesItem
    {
        internal NotesItem(bool p_bEncrypted) { IsEncrypted = p_bEncrypted; }

        public bool IsEncrypted { get; private set; }
    }

    public class NotesRichTextItem : NotesItem
    {
        private readonly List<string> m_objDocLinks;

        internal NotesRichTextItem(bool p_bEncrypted, List<string> p_objDocLinks) : base(p_bEncrypted) { m_objDocLinks = p_objDocLinks; }

        public NotesRichTextNavigator CreateNavigator() { return new NotesRichTextNavigator(m_objDocLinks); }
    }

    /// <summary>Walks the item's doc links, each given as "DbReplicaID|ViewUNID|DocUNID|DisplayComment".</summary>
    public class NotesRichTextNavigator
    {
        private readonly List<string> m_objDocLinks;
        private int m_iNext;

        internal NotesRichTextNavigator(List<string> p_objDocLinks) { m_objDocLinks = p_objDocLinks; }

        public object GetFirstElement(RTELEM_TYPES p_objType)
        {
            m_iNext = 0;
            return GetNextElement(p_objType);
        }

        public object GetNextElement(RTELEM_TYPES p_objType)
        {
            if (m_iNext >= m_objDocLinks.Count)
                return null;
            string[] arrParts = (m_objDocLinks[m_iNext++] + "|||").Split('|');
            return new NotesRichTextDocLink { DbReplicaID = arrParts[0], ViewUNID = arrParts[1], DocUNID = arrParts[2], DisplayComment = arrParts[3] };
        }
    }

    public class NotesRichTextDocLink
    {
        public string DbReplicaID { get; internal set; }
        public string ViewUNID { get; internal set; }
        public string DocUNID { get; internal set; }
        public string DisplayComment { get; internal set; }
    }

    public class NotesMIMEEntity
    {
        private readonly List<NotesMIMEEntity> m_objChildren;
        private NotesMIMEEntity m_objNextSibling;

        internal NotesMIMEEntity(string p_strType, string p_strSubType, string p_strHeaders, string p_strContent, List<NotesMIMEEntity> p_objChildren = null)
        {
            ContentType = p_strType;
            ContentSubType = p_strSubType;
            Headers = p_strHeaders;
            ContentAsText = p_strContent;
            m_objChildren = p_objChildren ?? new List<NotesMIMEEntity>();
            for (int i = 0; i + 1 < m_objChildren.Count; i++)
                m_objChildren[i].m_objNextSibling = m_objChildren[i + 1];
        }

        public string ContentType { get; private set; }
        public string ContentSubType { get; private set; }
        /// <summary>The entity's headers, one "Name: value" a line.</summary>
        public string Headers { get; private set; }
        public string ContentAsText { get; private set; }

        public NotesMIMEEntity GetFirstChildEntity() { return m_objChildren.Count > 0 ? m_objChildren[0] : null; }

        public NotesMIMEEntity GetNextSibling() { return m_objNextSibling; }
    }

    public class NotesEmbeddedObject
    {
        private readonly byte[] m_arrContent;

        internal NotesEmbeddedObject(string p_strName, byte[] p_arrContent)
        {
            Name = p_strName;
            m_arrContent = p_arrContent;
        }

        public string Name { get; private set; }
        public int FileSize { get { return m_arrContent.Length; } }

        public void ExtractFile(string p_strPath) { File.WriteAllBytes(p_strPath, m_arrContent); }
    }
}
