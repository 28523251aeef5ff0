// STAND-IN for the Lotus Notes/Domino COM API (Interop.Domino.dll, namespace Domino). The Notes client and the
// Domino server are host programs and are not rebuilt here. This stand-in serves a "database" from a plain text
// file at the path given (its format is in the README, "Domino stand-in database format"), with only the members
// that the NSF reader (019_NSFReader) and DominoReader (013) call. A server's data folder is the folder named by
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

        private void Load()
        {
            if (m_objViews != null)
                return;
            var objViews = new List<NotesView>();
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
                    NotesView objView = View(objViews, strValue);
                    objDoc = new NotesDocument(Hash(m_strFullPath + "|" + strValue + "|" + objView.m_objDocs.Count));
                    objView.m_objDocs.Add(objDoc);
                }
                else if (objDoc != null)
                    objLastValues = objDoc.Add(strName, strValue);
                else if (strName == "Title")
                    m_strTitle = strValue;
                else if (strName == "ReplicaID")
                    m_strReplicaID = strValue;
            }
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
        public bool IsFolder { get { return true; } }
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
