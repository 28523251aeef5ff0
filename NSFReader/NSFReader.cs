using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CheckLDAP;
using Domino;
using log4net;
using MimeKit;
using TORTEZA.Logger;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysMessagingItems.Common;

namespace NSFReader
{
    /// <summary>
    /// Reads a Lotus Notes database (a local NSF file or a mailbox on a Domino server) through the
    /// Notes API: every folder with its documents, as mail (with a temporary .eml file), calendar
    /// entries, contacts, groups, tasks and journal entries, applying the export filter.
    /// </summary>
    public class NSFReader : IReader2
    {
        #region Variables
        private const string CLASS_NAME = "NSFReader";
        public static ILog m_objLogFile = LogManager.GetLogger(CLASS_NAME);

        /// <summary>Items a demo copy exports from each folder (the DEMO_VERSION_LIMITATION text says the same).</summary>
        public const int DEMO_ITEMS_PER_FOLDER = 25;

        /// <summary>The folder that takes the documents standing in no folder ("All documents" option).</summary>
        private const string ALL_DOCUMENTS = "All Documents";

        private readonly NSFCreateParam m_objCreateParam;
        private readonly object m_objScanLock = new object();
        private volatile bool m_bStop = false;

        // Scan state, kept so that Reset can read on from where StopProcess left off.
        private FilterOption m_objFilter;
        private bool m_bExcludeAttachments;
        private SetSMTPFormat m_objSMTPFormat;
        private MailboxID m_objMailboxID;
        private string m_strRoot;
        private List<NotesView> m_objFolders;
        private List<List<NotesDocument>> m_objFolderDocs;
        private int m_iFolder, m_iDocInFolder, m_iDocsBefore, m_iTotalDocs, m_iPercent, m_iFolderExported;
        private bool m_bFolderStarted;
        private Folder m_objFolder;
        private string m_strFolderPath;
        private ClsFolderCompletion m_objCompletion;
        private Dictionary<string, Folder> m_objSourceFolders;
        private HashSet<string> m_objContactKeys;
        #endregion

        #region Events
        public event MailboxFound eGetMailbox;
        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event TaskFound eventTaskFound;
        public event JournalFound eventJournalFound;
        public event DistributionListFound eventDistListFound;
        public event ContactFound eventContactFound;
        public event CalendarFound eventCalendarFound;
        public event UpdatePercentage eGetPercentage;
        public event FolderItemsCompletion eFolderItemsCompletion;
        #endregion

        public NSFReader(NSFCreateParam p_objCreateParam)
        {
            m_objCreateParam = p_objCreateParam;
        }

        #region IReader2
        /// <summary>
        /// Opens the database and reads it to the end; true when every folder was read, false when
        /// it was stopped or could not be opened.
        /// </summary>
        public bool Scan(ScanParams p_objScanParams)
        {
            lock (m_objScanLock)
            {
                try
                {
                    GetParams objGetParams = p_objScanParams.m_objGetParams;
                    m_objFilter = objGetParams.ObjectFilter ?? new FilterOption();
                    m_bExcludeAttachments = objGetParams.AttachFilter != null && objGetParams.AttachFilter.ExcludeAll;

                    NotesSession objSession = new NotesSession();
                    if (m_objCreateParam.IsDominoServer || !string.IsNullOrEmpty(m_objCreateParam.DominoClientPassword))
                        objSession.Initialize(m_objCreateParam.DominoClientPassword);
                    NotesDatabase objDatabase = objSession.GetDatabase(m_objCreateParam.IsDominoServer ? m_objCreateParam.DominoServerName : "", m_objCreateParam.m_strSourcePath, false);
                    m_objSMTPFormat = GetSMTPFormat(objSession, objGetParams);

                    m_strRoot = Path.GetFileNameWithoutExtension(objDatabase.FileName);
                    m_objMailboxID = new MailboxID { m_strReaderID = objDatabase.ReplicaID };
                    List<NotesView> objViews = objDatabase.Views.Cast<NotesView>().Where(v => v.IsFolder).ToList();
                    m_objFolders = objViews.Where(v => IsIncluded(v.Name)).ToList();
                    m_objFolderDocs = m_objFolders.Select(Documents).ToList();
                    // "All documents": the ($All) view's documents that stand in no folder are read as one more folder.
                    NotesView objAll = m_objFilter.bAllDocument && IsIncluded(ALL_DOCUMENTS) ? objDatabase.GetView("($All)") : null;
                    if (objAll != null)
                    {
                        // Folders already walked above are not walked again; only the excluded ones are.
                        HashSet<string> objFiled = new HashSet<string>(m_objFolderDocs.SelectMany(d => d)
                            .Concat(objViews.Except(m_objFolders).SelectMany(Documents)).Select(d => d.UniversalID));
                        List<NotesDocument> objUnfiled = Documents(objAll).Where(d => !objFiled.Contains(d.UniversalID)).ToList();
                        if (objUnfiled.Count > 0)
                        {
                            m_objFolders.Add(objAll);
                            m_objFolderDocs.Add(objUnfiled);
                        }
                    }
                    m_iTotalDocs = m_objFolderDocs.Sum(d => d.Count);
                    m_iFolder = m_iDocInFolder = m_iDocsBefore = m_iPercent = 0;
                    m_bFolderStarted = false;
                    m_objSourceFolders = new Dictionary<string, Folder>(StringComparer.OrdinalIgnoreCase);
                    m_objContactKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                    eGetMailbox?.Invoke(new Mailbox { m_objMailboxID = m_objMailboxID, m_strMailboxName = objDatabase.Title });
                    return ReadOn();
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error(CLASS_NAME + "->Scan: " + ex.Message);
                    m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>Makes a running Scan (or Reset) return before its next folder or document.</summary>
        public void StopProcess()
        {
            m_bStop = true;
        }

        /// <summary>Clears a stop and, when a scan was stopped part way, reads on to its end.</summary>
        public void Reset()
        {
            m_bStop = false;
            lock (m_objScanLock)
            {
                try
                {
                    if (m_objFolders != null && m_iFolder < m_objFolders.Count)
                        ReadOn();
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error(CLASS_NAME + "->Reset: ", ex);
                }
            }
        }
        #endregion

        #region Private Functions
        /// <summary>Reads from the current position to the end; false when stopped on the way.</summary>
        private bool ReadOn()
        {
            for (; m_iFolder < m_objFolders.Count; m_iFolder++, m_bFolderStarted = false)
            {
                NotesView objView = m_objFolders[m_iFolder];
                List<NotesDocument> objDocs = m_objFolderDocs[m_iFolder];
                if (!m_bFolderStarted)
                {
                    if (m_bStop)
                        return false;
                    m_objFolder = GetFolder(objView);
                    m_objCompletion = new ClsFolderCompletion { m_objFolderID = m_objFolder.m_objFolderID, m_uiFolderItemsCnt = (uint)objDocs.Count };
                    m_iDocInFolder = m_iFolderExported = 0;
                    m_bFolderStarted = true;
                    eGetFolder?.Invoke(m_objFolder);
                }
                while (m_iDocInFolder < objDocs.Count)
                {
                    if (m_bStop)
                        return false;
                    if (m_objCreateParam.m_IsDemoVersion && m_iFolderExported >= DEMO_ITEMS_PER_FOLDER)
                        break;
                    NotesDocument objDoc = objDocs[m_iDocInFolder++];
                    try
                    {
                        if (ReadDocument(objDoc))
                            m_iFolderExported++;
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(CLASS_NAME + "->ReadOn: document " + objDoc.UniversalID + " in " + objView.Name + ": ", ex);
                    }
                    RaisePercentage(m_iDocsBefore + m_iDocInFolder);
                }
                m_iDocsBefore += objDocs.Count;
                eFolderItemsCompletion?.Invoke(m_objCompletion);
                RaisePercentage(m_iDocsBefore);
            }
            return true;
        }

        private static List<NotesDocument> Documents(NotesView p_objView)
        {
            List<NotesDocument> objDocs = new List<NotesDocument>();
            for (NotesDocument objDoc = p_objView.GetFirstDocument(); objDoc != null; objDoc = p_objView.GetNextDocument(objDoc))
                objDocs.Add(objDoc);
            return objDocs;
        }

        private void RaisePercentage(int p_iDocsRead)
        {
            int iPercent = m_iTotalDocs == 0 ? 100 : p_iDocsRead * 100 / m_iTotalDocs;
            if (iPercent != m_iPercent)
            {
                m_iPercent = iPercent;
                eGetPercentage?.Invoke(iPercent);
            }
        }

        /// <summary>With an include list, only folders it names (or folders below them) are read.</summary>
        private bool IsIncluded(string p_strFolder)
        {
            if (!m_objFilter.bIsIncludeFolder || m_objFilter.IncludeFoldList == null || m_objFilter.IncludeFoldList.Count == 0)
                return true;
            string strLeaf = p_strFolder.Substring(p_strFolder.LastIndexOf('\\') + 1);
            return m_objFilter.IncludeFoldList.Any(f => p_strFolder.Equals(f, StringComparison.OrdinalIgnoreCase) || strLeaf.Equals(f, StringComparison.OrdinalIgnoreCase)
                || p_strFolder.StartsWith(f + "\\", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The folder as the engine takes it: path "\root\parent\name" with the mapped names where
        /// folder mapping is on (a mapped parent carries its sub-folders along).
        /// </summary>
        private Folder GetFolder(NotesView p_objView)
        {
            string strView = p_objView.IsFolder ? p_objView.Name : ALL_DOCUMENTS;
            int iSlash = strView.LastIndexOf('\\');
            string strParent = iSlash < 0 ? null : strView.Substring(0, iSlash);
            string strName = strView.Substring(iSlash + 1);
            if (m_objFilter.bIsFolderMapping && m_objFilter.objMapFoldDictionary != null)
            {
                foreach (KeyValuePair<string, string> objMap in m_objFilter.objMapFoldDictionary)
                    if (objMap.Key.Equals(strView, StringComparison.OrdinalIgnoreCase) || objMap.Key.Equals(strName, StringComparison.OrdinalIgnoreCase))
                        strName = objMap.Value;
            }
            Folder objParent = null;
            string strParentPath = strParent == null ? "\\" + m_strRoot
                : m_objSourceFolders.TryGetValue(strParent, out objParent) ? objParent.m_folderPath : "\\" + m_strRoot + "\\" + strParent;
            Folder objFolder = new Folder
            {
                m_strFolderName = strName,
                m_folderPath = strParentPath + "\\" + strName,
                m_strMailboxName = m_strRoot,
                m_objFolderID = new FolderID { m_strFolderID = p_objView.UniversalID, m_objMailboxId = m_objMailboxID },
                m_parentFolderID = objParent == null ? null : objParent.m_objFolderID.m_strFolderID
            };
            // A copy, since the engine rewrites the path of the folder it is given.
            m_strFolderPath = objFolder.m_folderPath;
            m_objSourceFolders[strView] = new Folder { m_folderPath = objFolder.m_folderPath, m_objFolderID = objFolder.m_objFolderID };
            return objFolder;
        }

        /// <summary>Delivers one document as its item type; false when the filter leaves it out.</summary>
        private bool ReadDocument(NotesDocument p_objDoc)
        {
            CheckItemType objTypes = m_objFilter.ObjChkItemType;
            switch (Text(p_objDoc, "Form").ToLowerInvariant())
            {
                case "appointment":
                case "notice":
                    if ((objTypes != null && !objTypes.bCkhCalendar) || !InRange(m_objFilter.bIsCalFilter, Date(p_objDoc, "StartDateTime"), m_objFilter.ObjDateCalFrom, m_objFilter.ObjDateCalTo))
                        return false;
                    eventCalendarFound?.Invoke(GetAppointment(p_objDoc));
                    return true;
                case "task":
                    DateTime dtTask = Date(p_objDoc, "DueDateTime") != DateTime.MinValue ? Date(p_objDoc, "DueDateTime") : Date(p_objDoc, "StartDateTime");
                    if ((objTypes != null && !objTypes.bCkhTask) || !InRange(m_objFilter.bIsTaskFilter, dtTask, m_objFilter.ObjDateTaskFrom, m_objFilter.ObjDateTaskTo))
                        return false;
                    eventTaskFound?.Invoke(GetTask(p_objDoc));
                    return true;
                case "journal":
                    DateTime dtJournal = Date(p_objDoc, "JournalDate") != DateTime.MinValue ? Date(p_objDoc, "JournalDate") : DateOf(p_objDoc.Created);
                    if ((objTypes != null && !objTypes.bCkhJournal) || !InRange(m_objFilter.bIsJournalFilter, dtJournal, m_objFilter.ObjJournalFrom, m_objFilter.ObjJournalTo))
                        return false;
                    eventJournalFound?.Invoke(new JournalItem { Journal_ID = new JournalID { m_objFolderID = m_objFolder.m_objFolderID, m_strEntryID = p_objDoc.UniversalID }, Size = p_objDoc.Size, m_objIPMClassType = IPMClassType.Journal, SourceFilePath = m_objCreateParam.m_strSourcePath });
                    return true;
                case "person":
                    if (objTypes != null && !objTypes.bCkhContact)
                        return false;
                    ContactItem objContact = GetContact(p_objDoc);
                    if (IsDuplicate(objContact))
                        return false;
                    eventContactFound?.Invoke(objContact);
                    return true;
                case "group":
                    if (objTypes != null && !objTypes.bCkhContact)
                        return false;
                    eventDistListFound?.Invoke(GetDistList(p_objDoc));
                    return true;
                default:
                    DateTime dtMail = Date(p_objDoc, "PostedDate") != DateTime.MinValue ? Date(p_objDoc, "PostedDate") : Date(p_objDoc, "DeliveredDate");
                    if ((objTypes != null && !objTypes.bCkhMail) || !InRange(m_objFilter.bIsEmailFilter, dtMail, m_objFilter.ObjDateMailFrom, m_objFilter.ObjDateMailTo))
                        return false;
                    eGetMail?.Invoke(GetMail(p_objDoc));
                    return true;
            }
        }

        /// <summary>A filter compares whole days, both ends included; an undated item passes.</summary>
        private static bool InRange(bool p_bFilter, DateTime p_dtValue, DateTime p_dtFrom, DateTime p_dtTo)
        {
            return !p_bFilter || p_dtValue == DateTime.MinValue || (p_dtValue.Date >= p_dtFrom.Date && p_dtValue.Date <= p_dtTo.Date);
        }

        private Mail GetMail(NotesDocument p_objDoc)
        {
            string strFrom = Values(p_objDoc, "From").FirstOrDefault() ?? "";
            NotesMIMEEntity objMime = (m_objFilter.bIsHTML || m_objFilter.bInternetHeader) && Readable(p_objDoc, "Body") ? p_objDoc.GetMIMEEntity() : null;
            string strHtml = null;
            string strImportance = Text(p_objDoc, "Importance");
            if (m_objFilter.bIsHTML && objMime != null)
                for (NotesMIMEEntity objPart = objMime.GetFirstChildEntity(); objPart != null; objPart = objPart.GetNextSibling())
                    if (objPart.ContentType == "text" && objPart.ContentSubType == "html")
                        strHtml = objPart.ContentAsText;
            Mail objMail = new Mail
            {
                m_objMailID = new MailID { m_objFolderID = m_objFolder.m_objFolderID, m_strEntryID = p_objDoc.UniversalID },
                m_objIPMClassType = IPMClassType.Email,
                Subject = Text(p_objDoc, "Subject"),
                SenderName = CommonName(strFrom),
                SenderEmailAddress = ToSMTP(strFrom),
                To = Addresses(p_objDoc, "SendTo"),
                CC = Addresses(p_objDoc, "CopyTo"),
                BCC = Addresses(p_objDoc, "BlindCopyTo"),
                SentOn = Date(p_objDoc, "PostedDate"),
                ReceivedDateTime = Date(p_objDoc, "DeliveredDate") != DateTime.MinValue ? Date(p_objDoc, "DeliveredDate") : Date(p_objDoc, "PostedDate"),
                CreationTime = DateOf(p_objDoc.Created),
                LastModificationTime = DateOf(p_objDoc.LastModified),
                Body = Text(p_objDoc, "Body") + DocLinks(p_objDoc),
                HTMLBody = strHtml,
                BodyFormat = strHtml == null ? _BodyFormat.TEXT : _BodyFormat.HTML,
                Importance = (int)(strImportance == "1" ? MailImportance.High : strImportance == "3" ? MailImportance.Low : MailImportance.Normal),
                FolderPath = m_strFolderPath,
                Attachments = GetAttachments(p_objDoc),
                SourceFilePath = m_objCreateParam.m_strSourcePath
            };

            MimeMessage objMessage = new MimeMessage();
            objMessage.From.Add(MailAddress(strFrom));
            foreach (string strItem in new[] { "SendTo", "CopyTo", "BlindCopyTo" })
            {
                InternetAddressList objList = strItem == "SendTo" ? objMessage.To : strItem == "CopyTo" ? objMessage.Cc : objMessage.Bcc;
                foreach (string strName in Values(p_objDoc, strItem))
                    objList.Add(MailAddress(strName));
            }
            objMessage.Subject = objMail.Subject;
            if (objMail.SentOn != DateTime.MinValue)
                objMessage.Date = objMail.SentOn;
            if (objMail.Importance != (int)MessageImportance.Normal)
                objMessage.Importance = (MessageImportance)objMail.Importance;
            // Stored Internet headers join the message (a stored Message-ID replaces the new one); the fields
            // read above and the body's own Content-* headers stay.
            if (m_objFilter.bInternetHeader && objMime != null)
                foreach (Header objHeader in HeaderList.Load(new MemoryStream(Encoding.UTF8.GetBytes(objMime.Headers + "\r\n\r\n"))))
                    if (objHeader.Id == HeaderId.MessageId)
                        objMessage.Headers.Replace(objHeader);
                    else if (!objMessage.Headers.Contains(objHeader.Field) && !objHeader.Field.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        objMessage.Headers.Add(objHeader);
            BodyBuilder objBody = new BodyBuilder { TextBody = objMail.Body, HtmlBody = strHtml };
            foreach (Attachment objAttachment in objMail.Attachments)
                objBody.Attachments.Add(objAttachment.FileName, objAttachment.AsArray);
            objMessage.Body = objBody.ToMessageBody();

            objMail.m_strEMLFilePath = Path.Combine(m_objCreateParam.m_strDestinationPath, p_objDoc.UniversalID + ".eml");
            objMessage.WriteTo(new FormatOptions { NewLineFormat = NewLineFormat.Dos }, objMail.m_strEMLFilePath);
            objMail.Size = (int)new FileInfo(objMail.m_strEMLFilePath).Length;
            return objMail;
        }

        private AppointmentItem GetAppointment(NotesDocument p_objDoc)
        {
            AppointmentItem objAppointment = new AppointmentItem();
            objAppointment.Appointment_ID = new AppointmentID { m_objFolderID = m_objFolder.m_objFolderID, m_strEntryID = p_objDoc.UniversalID };
            objAppointment.m_objIPMClassType = IPMClassType.Appointment;
            objAppointment.MessageClass = "IPM.Appointment";
            objAppointment.Subject = Text(p_objDoc, "Subject");
            objAppointment.Location = Text(p_objDoc, "Location");
            objAppointment.Start = Date(p_objDoc, "StartDateTime");
            objAppointment.End = Date(p_objDoc, "EndDateTime");
            // The document's time zone ("Z=-1 DO=0 ZN=W. Europe", Z in hours west of UTC), else this machine's.
            Match objZone = Regex.Match(Text(p_objDoc, "StartTimeZone"), @"\bZ=(-?\d+(?:\.\d+)?)\b.*\bZN=(.+)$");
            TimeSpan tsOffset = objZone.Success ? TimeSpan.FromHours(-double.Parse(objZone.Groups[1].Value, CultureInfo.InvariantCulture)) : TimeZoneInfo.Local.BaseUtcOffset;
            objAppointment.TimeZone = objAppointment.StartTimeZone = objAppointment.EndTimeZone = objZone.Success ? objZone.Groups[2].Value.Trim() : TimeZoneInfo.Local.Id;
            objAppointment.StartTimeZoneOffset = objAppointment.EndTimeZoneOffset = (tsOffset < TimeSpan.Zero ? "-" : "+") + tsOffset.ToString("hhmm");
            // AppointmentType 2 is an all-day event.
            objAppointment.AllDayEvent = Text(p_objDoc, "AppointmentType") == "2";
            objAppointment.Organizer = ToSMTP(Text(p_objDoc, "Chair"));
            objAppointment.RequiredAttendees = Addresses(p_objDoc, "RequiredAttendees");
            objAppointment.OptionalAttendees = Addresses(p_objDoc, "OptionalAttendees");
            objAppointment.Body = Text(p_objDoc, "Body");
            objAppointment.Size = p_objDoc.Size;
            objAppointment.Attachments = GetAttachments(p_objDoc);
            objAppointment.SourceFilePath = m_objCreateParam.m_strSourcePath;
            return objAppointment;
        }

        private TaskItem GetTask(NotesDocument p_objDoc)
        {
            TaskItem objTask = new TaskItem();
            objTask.Task_ID = new TaskID { m_objFolderID = m_objFolder.m_objFolderID, m_strEntryID = p_objDoc.UniversalID };
            objTask.m_objIPMClassType = IPMClassType.Task;
            objTask.Subject = Text(p_objDoc, "Subject");
            objTask.Body = Text(p_objDoc, "Body");
            objTask.Categories = Text(p_objDoc, "Categories");
            objTask.StartDate = Date(p_objDoc, "StartDateTime");
            objTask.DueDate = Date(p_objDoc, "DueDateTime");
            objTask.DateCompleted = Date(p_objDoc, "CompletedDateTime");
            objTask.Complete = objTask.DateCompleted != DateTime.MinValue;
            objTask.Size = p_objDoc.Size;
            objTask.Attachments = GetAttachments(p_objDoc);
            objTask.SourceFilePath = m_objCreateParam.m_strSourcePath;
            return objTask;
        }

        private ContactItem GetContact(NotesDocument p_objDoc)
        {
            string strFirst = Text(p_objDoc, "FirstName"), strLast = Text(p_objDoc, "LastName");
            ContactItem objContact = new ContactItem
            {
                Contact_ID = new ContactID { m_objFolderID = m_objFolder.m_objFolderID, m_strEntryID = p_objDoc.UniversalID },
                m_objIPMClassType = IPMClassType.Contact,
                FirstName = strFirst,
                LastName = strLast,
                FullName = (strFirst + " " + strLast).Trim(),
                FileAs = strLast.Length > 0 && strFirst.Length > 0 ? strLast + ", " + strFirst : (strFirst + strLast),
                Email1Address = ToSMTP(Text(p_objDoc, "MailAddress")),
                CompanyName = Text(p_objDoc, "CompanyName"),
                JobTitle = Text(p_objDoc, "JobTitle"),
                BusinessTelephoneNumber = Text(p_objDoc, "OfficePhoneNumber"),
                MobileTelephoneNumber = Text(p_objDoc, "CellPhoneNumber"),
                HomeAddressStreet = Text(p_objDoc, "StreetAddress"),
                HomeAddressCity = Text(p_objDoc, "City"),
                Body = Text(p_objDoc, "Comment"),
                Size = p_objDoc.Size,
                Attachments = GetAttachments(p_objDoc),
                SourceFilePath = m_objCreateParam.m_strSourcePath
            };
            // The numbers read also fill the first Phone1..Phone10 slots, one each with its label.
            string[][] arrPhones = new[] { new[] { "Business", objContact.BusinessTelephoneNumber }, new[] { "Mobile", objContact.MobileTelephoneNumber } }.Where(p => p[1].Length > 0).ToArray();
            if (arrPhones.Length > 0)
            {
                objContact.Phone1LabelName = arrPhones[0][0];
                objContact.Phone1Number = arrPhones[0][1];
            }
            if (arrPhones.Length > 1)
            {
                objContact.Phone2LabelName = arrPhones[1][0];
                objContact.Phone2Number = arrPhones[1][1];
            }
            return objContact;
        }

        /// <summary>With duplicate exclusion on, a contact whose DupContactFields values match an
        /// earlier one is counted in the folder's completion and left out.</summary>
        private bool IsDuplicate(ContactItem p_objContact)
        {
            if (!m_objFilter.bIsExcludeDupContacts || m_objFilter.DupContactFields == null || m_objFilter.DupContactFields.Count == 0)
                return false;
            string strKey = string.Join("\u0001", m_objFilter.DupContactFields.Cast<string>().Select(f => Convert.ToString(typeof(ContactItem).GetProperty(f).GetValue(p_objContact, null))));
            if (m_objContactKeys.Add(strKey))
                return false;
            string strType = IPMClassType.Contact.ToString();
            uint uiCount;
            m_objCompletion.FolderDuplicateEntriesCount.TryGetValue(strType, out uiCount);
            m_objCompletion.FolderDuplicateEntriesCount[strType] = uiCount + 1;
            return true;
        }

        private DistListItem GetDistList(NotesDocument p_objDoc)
        {
            ArrayList objMembers = new ArrayList();
            foreach (string strMember in Values(p_objDoc, "Members"))
                objMembers.Add(new DistListEntry { Name = CommonName(strMember), EmailID = ToSMTP(strMember), Type = "SMTP" });
            return new DistListItem
            {
                DistList_ID = new DistListID { m_objFolderID = m_objFolder.m_objFolderID, m_strEntryID = p_objDoc.UniversalID },
                m_objIPMClassType = IPMClassType.Contact,
                DLName = Text(p_objDoc, "ListName"),
                FileAs = Text(p_objDoc, "ListName"),
                Members = objMembers,
                Size = p_objDoc.Size,
                SourceFilePath = m_objCreateParam.m_strSourcePath
            };
        }

        private ArrayList GetAttachments(NotesDocument p_objDoc)
        {
            ArrayList objAttachments = new ArrayList();
            if (m_bExcludeAttachments)
                return objAttachments;
            foreach (string strName in Values(p_objDoc, "$FILE"))
            {
                NotesEmbeddedObject objEmbedded = p_objDoc.GetAttachment(strName);
                string strTemp = Path.Combine(m_objCreateParam.m_strDestinationPath, p_objDoc.UniversalID + "_" + objAttachments.Count);
                objEmbedded.ExtractFile(strTemp);
                objAttachments.Add(new Attachment { FileName = strName, DisplayName = strName, Extension = Path.GetExtension(strName), AsArray = File.ReadAllBytes(strTemp) });
                File.Delete(strTemp);
            }
            return objAttachments;
        }

        /// <summary>
        /// Notes names become SMTP addresses through CheckLDAP's SetSMTPFormat: by the SMTP pattern when
        /// set, else by the table built from the names file's Person documents and the CSV (the CSV
        /// wins); with neither, names pass unchanged.
        /// </summary>
        private SetSMTPFormat GetSMTPFormat(NotesSession p_objSession, GetParams p_objGetParams)
        {
            if (m_objFilter.bIsSetSMTP)
                return new SetSMTPFormat(m_objFilter.SMTPFormat, m_objFilter.DomainName, true);
            Dictionary<string, string> objTable = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (p_objGetParams.m_IsNamesFileAdded && !string.IsNullOrEmpty(p_objGetParams.m_NamesFilePath))
            {
                foreach (NotesView objView in p_objSession.GetDatabase("", p_objGetParams.m_NamesFilePath, false).Views)
                    foreach (NotesDocument objDoc in Documents(objView))
                        if (Text(objDoc, "Form").Equals("Person", StringComparison.OrdinalIgnoreCase) && Text(objDoc, "InternetAddress").Length > 0)
                            foreach (string strName in Values(objDoc, "FullName"))
                                objTable[strName] = Text(objDoc, "InternetAddress");
            }
            if (m_objFilter.bIsAddCSV && m_objFilter.CSVDictionary != null)
                foreach (KeyValuePair<string, string> objEntry in m_objFilter.CSVDictionary)
                    objTable[objEntry.Key] = objEntry.Value;
            return objTable.Count > 0 ? new SetSMTPFormat(objTable, true) : null;
        }

        private string ToSMTP(string p_strName)
        {
            return m_objSMTPFormat == null || string.IsNullOrEmpty(p_strName) ? p_strName : m_objSMTPFormat.checkLDAPAddress(p_strName);
        }

        private string Addresses(NotesDocument p_objDoc, string p_strItem)
        {
            return string.Join(";", Values(p_objDoc, p_strItem).Select(ToSMTP));
        }

        private MailboxAddress MailAddress(string p_strName)
        {
            string strAddress = ToSMTP(p_strName);
            string strName = CommonName(p_strName) == strAddress ? "" : CommonName(p_strName);
            try
            {
                return new MailboxAddress(strName, strAddress);
            }
            catch (ParseException)
            {
                // A Notes name without an SMTP address is kept whole, as a quoted local part.
                return new MailboxAddress(strName, "\"" + strAddress.Replace("\"", "") + "\"");
            }
        }

        /// <summary>"CN=John Smith/O=Acme" and "John Smith/Acme" give "John Smith".</summary>
        private static string CommonName(string p_strName)
        {
            string strName = p_strName.StartsWith("CN=", StringComparison.OrdinalIgnoreCase) ? p_strName.Substring(3) : p_strName;
            return strName.Contains("@") && !strName.Contains("/") ? strName : strName.Split('/')[0];
        }

        /// <summary>With "Doc links" on, the Body's doc links as Notes URLs, a line each after its text.</summary>
        private string DocLinks(NotesDocument p_objDoc)
        {
            NotesRichTextItem objBody = m_objFilter.bIsDockLink && Readable(p_objDoc, "Body") ? p_objDoc.GetFirstItem("Body") as NotesRichTextItem : null;
            if (objBody == null)
                return "";
            StringBuilder objLinks = new StringBuilder();
            NotesRichTextNavigator objNavigator = objBody.CreateNavigator();
            for (NotesRichTextDocLink objLink = (NotesRichTextDocLink)objNavigator.GetFirstElement(RTELEM_TYPES.RTELEM_TYPE_DOCLINK); objLink != null;
                objLink = (NotesRichTextDocLink)objNavigator.GetNextElement(RTELEM_TYPES.RTELEM_TYPE_DOCLINK))
                objLinks.Append("\r\n" + objLink.DisplayComment + " <notes:///" + objLink.DbReplicaID + "/" + objLink.ViewUNID + "/" + objLink.DocUNID + ">");
            return objLinks.ToString();
        }

        /// <summary>An encrypted item is read (decrypted with the user's ID) only with "Remove encryption" on;
        /// otherwise it stays unreadable and is left out.</summary>
        private bool Readable(NotesDocument p_objDoc, string p_strItem)
        {
            NotesItem objItem;
            return m_objFilter.bIsEncryption || !p_objDoc.IsEncrypted || (objItem = p_objDoc.GetFirstItem(p_strItem)) == null || !objItem.IsEncrypted;
        }

        private IEnumerable<string> Values(NotesDocument p_objDoc, string p_strItem)
        {
            return Readable(p_objDoc, p_strItem) ? p_objDoc.GetItemValue(p_strItem).Select(v => Convert.ToString(v)).Where(v => v.Length > 0) : new string[0];
        }

        private string Text(NotesDocument p_objDoc, string p_strItem)
        {
            return string.Join("; ", Values(p_objDoc, p_strItem));
        }

        private static DateTime Date(NotesDocument p_objDoc, string p_strItem)
        {
            object[] arrValues = p_objDoc.GetItemValue(p_strItem);
            return arrValues.Length > 0 ? DateOf(arrValues[0]) : DateTime.MinValue;
        }

        private static DateTime DateOf(object p_objValue)
        {
            return p_objValue is DateTime ? (DateTime)p_objValue : DateTime.MinValue;
        }
        #endregion
    }
}
