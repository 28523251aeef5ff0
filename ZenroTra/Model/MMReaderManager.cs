/*
 * Wraps a mailbox reader that is loaded at run time. IntializeReader finds the reader's factory
 * class and DLL in an encrypted XML file, falling back to defaults, loads the reader through
 * ReaderManager and subscribes to its events. Reader callbacks for folders, items, progress and
 * folder completion are raised again through this class's own events, so callers subscribe here
 * rather than to the reader. Each mailbox the reader reports also triggers a licence quota check
 * that can stop the scan and adds a row to LicenceClass's report. IntializeReader must succeed
 * before StartScan, StopReader, ResumeReader or ReleaseReader can act, because all of them use the
 * single m_Reader2Obj field.
 */
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.ReaderManager;
using TORTEZA.SysMessagingItems;
using log4net;
using Newtonsoft.Json;
using SysFramework.Tools;
using PrinoVex.Web.CustomerManagement.Client.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace ZenroTra.Model
{
    class MMReaderManager
    {
        #region "Variables Declaration"

        // member variable to get the source of the class
        private string CLASS_NAME = "ReaderManager";
        //member variable for the log4net logfile
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("ReaderManager");
        /// <summary>
        /// The one loaded reader. IntializeReader sets it, ReleaseReader clears it, and StartScan,
        /// StopReader, ResumeReader and the quota check in p_objReader_eGetMailbox use it.
        /// </summary>
        private IReader2 m_Reader2Obj = null;
        /// <summary>
        /// Static, so all instances share it. In this class it is only ever incremented, which
        /// limits the quota-full alert to a single showing.
        /// </summary>
        public static int QuotaFullpromptcnt = 0;

        private StreamWriter m_objLicenseDetails = null;

        #endregion "Variables Declaration"

        #region "Events and Delegetes"

        public delegate void FolderCompletion(object p_obj);

        public delegate void FolderFound(object p_obj);

        public delegate void ItemFound(object p_obj);

        public delegate void UpdatePercentage(int p_iPercentatge);

        /// <summary>
        /// Raised for mails and for task, journal, distribution list, contact and appointment items
        /// alike. A subscriber receives a plain object and must check its type.
        /// </summary>
        public event ItemFound eveItemFound;

        public event FolderFound eveFolderFound;

        public event UpdatePercentage eveUpdatePercentage;

        public event FolderCompletion eveFolderCompletion;

        #endregion "Events and Delegetes"

        #region "Constructors"

        public MMReaderManager()
        {
            m_Reader2Obj = null;
            m_objLicenseDetails = null;
        }

        #endregion "Constructors"

        #region "Public Functions"

        /// <summary>
        /// Loads the reader DLL from the executing assembly's folder and creates the reader through
        /// the named factory class, passing p_ObjArr on to it. Returns true only when a non-null
        /// IReader2 came back and its events were hooked. Any failure is logged and gives false,
        /// including a returned object that is not an IReader2, because the cast then throws.
        /// </summary>
        internal bool IntializeReader(Object[] p_ObjArr)
        {
            string strMethodName = "IntializeReader";
            string strFilePath = "";
            string strFactoryClassName = "";
            string strDLLName = "";
            bool result = false;
            ReaderManager objReaderManager = null;
            try
            {
                objReaderManager = new TORTEZA.ReaderManager.ReaderManager();
                GetClassNameFromReaderXMLFile(out strFactoryClassName, out strDLLName);
                // An empty result from the XML lookup means the file was missing, no node matched,
                // or an error occurred. In each of these cases the built-in factory and DLL names
                // are used instead.
                if (string.IsNullOrEmpty(strFactoryClassName))
                {
                    strFactoryClassName = "NSFFactory";
                }
                if (string.IsNullOrEmpty(strDLLName))
                {
                    strDLLName = "NSFReader.dll";
                }
                // The DLL must sit beside the executing assembly: a name such as NSFReader.dll
                // becomes the assembly's folder, a backslash, then that name.
                strFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + strDLLName;
                m_Reader2Obj = (IReader2)objReaderManager.GetReader(strFilePath, strFactoryClassName, p_ObjArr);
                if (m_Reader2Obj != null)
                {
                    // Events are hooked only after a successful load, so the handlers are never
                    // attached to a null reader.
                    RegisterReaderEvents(m_Reader2Obj);
                    result = true;
                    strDLLName = "NSFReader.dll";

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Needs a successful IntializeReader first. If no reader is loaded, the null dereference
        /// is caught, logged and turned into false, as is any exception from Scan. Otherwise the
        /// reader's own return value is passed straight through.
        /// </summary>
        internal bool StartScan(ScanParams p_objScanParams)
        {
            string strMethodName = "StartScan";
            try
            {
                return m_Reader2Obj.Scan(p_objScanParams);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
                return false;
            }
        }

        internal void GetLastErrorCode(out string ErrorMsg, out int ErrorCode)
        {
            string strMethodName = "GetLastErrorCode";
            // Both outputs are set before the try so they are assigned on every path, as C#
            // requires for out parameters. Callers therefore receive an empty message and zero.
            ErrorMsg = "";
            ErrorCode = 0;
            try
            {
                if (m_Reader2Obj != null)
                {
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Does nothing when no reader is loaded. Errors from StopProcess are logged rather than
        /// thrown.
        /// </summary>
        internal void StopReader()
        {
            string strMethodName = "StopReader";
            try
            {
                if (m_Reader2Obj != null)
                    m_Reader2Obj.StopProcess();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + " : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        internal void ResumeReader()
        {
            string strMethodName = "ResumeReader";
            try
            {
                // Reset runs inside its own try, and that catch discards any exception, including
                // the one thrown when no reader is loaded. A failed reset is therefore neither
                // logged nor reported.
                try
                {
                    m_Reader2Obj.Reset();
                }
                catch (Exception)
                { }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Only drops the reference. The handlers attached by RegisterReaderEvents stay on the
        /// reader object, and IntializeReader must run again before StartScan can succeed.
        /// </summary>
        internal void ReleaseReader()
        {
            string strMethodName = "ReleaseReader";
            try
            {
                if (m_Reader2Obj != null)
                {
                    m_Reader2Obj = null;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes the same subscriptions as the single-parameter overload. It logs the exception
        /// message and the stack trace as two separate entries.
        /// </summary>
        private void RegisterReaderEvents(IReader2 p_objReader, int no)
        {
            string strMethodName = "RegisterReaderEvents";
            try
            {
                // Removing before adding keeps exactly one subscription per handler when the same
                // reader is registered twice. C# delegate removal matches on target and method, so
                // the new delegate removes the earlier one, and removing a handler that is absent
                // does nothing.
                p_objReader.eGetMailbox -= new MailboxFound(p_objReader_eGetMailbox);
                p_objReader.eGetMailbox += new MailboxFound(p_objReader_eGetMailbox);

                p_objReader.eGetFolder -= new TORTEZA.Reader.FolderFound(p_objReader_eGetFolder);
                p_objReader.eGetFolder += new TORTEZA.Reader.FolderFound(p_objReader_eGetFolder);

                p_objReader.eGetMail -= new MailFound(p_objReader_eGetMail);
                p_objReader.eGetMail += new MailFound(p_objReader_eGetMail);

                p_objReader.eventTaskFound -= new TaskFound(p_objReader_eventTaskFound);
                p_objReader.eventTaskFound += new TaskFound(p_objReader_eventTaskFound);

                p_objReader.eventJournalFound -= new JournalFound(p_objReader_eventJournalFound);
                p_objReader.eventJournalFound += new JournalFound(p_objReader_eventJournalFound);

                p_objReader.eventDistListFound -= new DistributionListFound(p_objReader_eventDistListFound);
                p_objReader.eventDistListFound += new DistributionListFound(p_objReader_eventDistListFound);

                p_objReader.eventContactFound -= new ContactFound(p_objReader_eventContactFound);
                p_objReader.eventContactFound += new ContactFound(p_objReader_eventContactFound);

                p_objReader.eventCalendarFound -= new CalendarFound(p_objReader_eventCalendarFound);
                p_objReader.eventCalendarFound += new CalendarFound(p_objReader_eventCalendarFound);

                p_objReader.eGetPercentage -= new TORTEZA.Reader.UpdatePercentage(p_objReader_eGetPercentage);
                p_objReader.eGetPercentage += new TORTEZA.Reader.UpdatePercentage(p_objReader_eGetPercentage);

                p_objReader.eFolderItemsCompletion -= new FolderItemsCompletion(p_objReader_eFolderItemsCompletion);
                p_objReader.eFolderItemsCompletion += new FolderItemsCompletion(p_objReader_eFolderItemsCompletion);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }



        /// <summary>
        /// IntializeReader calls this for each newly loaded reader. It routes each reader event to
        /// a forwarding handler in this class.
        /// </summary>
        private void RegisterReaderEvents(IReader2 p_objReader)
        {
            try
            {
                p_objReader.eGetMailbox -= new MailboxFound(p_objReader_eGetMailbox);
                p_objReader.eGetMailbox += new MailboxFound(p_objReader_eGetMailbox);

                p_objReader.eGetFolder -= new TORTEZA.Reader.FolderFound(p_objReader_eGetFolder);
                p_objReader.eGetFolder += new TORTEZA.Reader.FolderFound(p_objReader_eGetFolder);

                p_objReader.eGetMail -= new MailFound(p_objReader_eGetMail);
                p_objReader.eGetMail += new MailFound(p_objReader_eGetMail);

                p_objReader.eventTaskFound -= new TaskFound(p_objReader_eventTaskFound);
                p_objReader.eventTaskFound += new TaskFound(p_objReader_eventTaskFound);

                p_objReader.eventJournalFound -= new JournalFound(p_objReader_eventJournalFound);
                p_objReader.eventJournalFound += new JournalFound(p_objReader_eventJournalFound);

                p_objReader.eventDistListFound -= new DistributionListFound(p_objReader_eventDistListFound);
                p_objReader.eventDistListFound += new DistributionListFound(p_objReader_eventDistListFound);

                p_objReader.eventContactFound -= new ContactFound(p_objReader_eventContactFound);
                p_objReader.eventContactFound += new ContactFound(p_objReader_eventContactFound);

                p_objReader.eventCalendarFound -= new CalendarFound(p_objReader_eventCalendarFound);
                p_objReader.eventCalendarFound += new CalendarFound(p_objReader_eventCalendarFound);

                p_objReader.eGetPercentage -= new TORTEZA.Reader.UpdatePercentage(p_objReader_eGetPercentage);
                p_objReader.eGetPercentage += new TORTEZA.Reader.UpdatePercentage(p_objReader_eGetPercentage);

                p_objReader.eFolderItemsCompletion -= new FolderItemsCompletion(p_objReader_eFolderItemsCompletion);
                p_objReader.eFolderItemsCompletion += new FolderItemsCompletion(p_objReader_eFolderItemsCompletion);
            }
            catch (Exception ex)
            {
                // Here the exception object itself goes to log4net, which logs the message and
                // stack trace together in one entry.
                m_objLogFile.Error(CLASS_NAME + "->RegisterReaderEvents: ", ex);
            }
        }

        /// <summary>
        /// Passes a calendar entry to eveItemFound, the same event the other item handlers use.
        /// </summary>
        private void p_objReader_eveCalendarEntry(object p_objCalendar)
        {
            if (this.eveItemFound != null)
            {
                this.eveItemFound(p_objCalendar);
            }
        }

        /// <summary>
        /// Runs for each mailbox the reader reports. Outside demo and offline-activated modes, it
        /// validates the licence for the mailbox's reader ID and records a report row. Any
        /// exception is logged here and does not reach the reader.
        /// </summary>
        private void p_objReader_eGetMailbox(object p_obj)
        {
            ExportLicenceReport licencingckeck=new ExportLicenceReport();
            Mailbox objMailbox = (Mailbox)p_obj;
            // The mailbox's reader ID is the key for both the licence validation and the report
            // row.
            string licence_ID = objMailbox.m_objMailboxID.m_strReaderID;
            try
            {
              if(!LicenceClass.IsDemoVersion&&!LicenceClass.m_IsOfflineActivated)
                {
                    LicenceClass licencexml = new LicenceClass();
                    LicenseQuota licencequota = licencexml.CheckQuotaDetails();
                   LicenseValidity licencevalidity = licencexml.Validations(licence_ID);

                    // A null validity result, or the exact message "License Quota Full.", stops
                    // the reader's current processing.
                    if (licencevalidity == null || licencevalidity.Message == "License Quota Full.")
                    {
                        m_Reader2Obj.StopProcess();


                        // The alert appears only the first time the quota is found full, because
                        // the static counter is checked before it is raised to 1.
                        if (MMReaderManager.QuotaFullpromptcnt == 0)
                        {
                            SysUtil.ShowAlert(MessageClass.strAppName, ResourceFile.QUOTA_FULL, Choice.ok, IconType.warning);
                            QuotaFullpromptcnt++;
                        }
                        
                    }

                    // The fields are not zero-padded: day 5, month 3 at 9:07:03 gives "5-3-", then
                    // the year, then "_9-7-3".
                    string scandate = DateTime.Now.Day + "-" + DateTime.Now.Month + "-" + DateTime.Now.Year + "_" + DateTime.Now.Hour + "-" + DateTime.Now.Minute + "-" + DateTime.Now.Second;
                    licencingckeck.FileName = objMailbox.m_strMailboxName;
                    licencingckeck.Date = scandate;
                    licencingckeck.FileReplica_ID = licence_ID;
                    // The row stores the validation message as its status, so rows that hit the
                    // quota still record that outcome.
                    licencingckeck.Status = licencevalidity.Message;
                    licencingckeck.File_Path = LicenceClass.File_Path;
                    LicenceClass.AddLicenceDetailsReport(licencingckeck);
                }
                

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "in Licencing part ", ex);
            }
        }

        /// <summary>
        /// Forwards folder completion. Exceptions thrown by a subscriber are logged here instead of
        /// reaching the reader.
        /// </summary>
        private void p_objReader_eFolderItemsCompletion(ClsFolderCompletion p_ClsFolderCompletion)
        {
            string strMethodName = "p_objReader_eFolderItemsCompletion";
            try
            {
                if (eveFolderCompletion != null)
                    eveFolderCompletion(p_ClsFolderCompletion);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Passes progress on unchanged. With no subscriber the value is dropped.
        /// </summary>
        private void p_objReader_eGetPercentage(int p_iPercentatge)
        {
            if (this.eveUpdatePercentage != null)
            {
                this.eveUpdatePercentage(p_iPercentatge);
            }
        }

        /// <summary>
        /// This and the following item handlers pass the typed item to eveItemFound as an object.
        /// Unlike the mail handler, they do not catch subscriber exceptions, so those reach the
        /// reader's event call.
        /// </summary>
        private void p_objReader_eventCalendarFound(AppointmentItem p_objAppointment)
        {
            if (this.eveItemFound != null)
            {
                this.eveItemFound(p_objAppointment);
            }
        }

        private void p_objReader_eventContactFound(ContactItem p_objContact)
        {
            if (this.eveItemFound != null)
            {
                this.eveItemFound(p_objContact);
            }
        }

        private void p_objReader_eventDistListFound(DistListItem p_objDistList)
        {
            if (this.eveItemFound != null)
            {
                this.eveItemFound(p_objDistList);
            }
        }

        private void p_objReader_eventJournalFound(JournalItem p_objJournal)
        {
            if (this.eveItemFound != null)
            {
                this.eveItemFound(p_objJournal);
            }
        }

        private void p_objReader_eventTaskFound(TaskItem p_objTask)
        {
            if (this.eveItemFound != null)
            {
                this.eveItemFound(p_objTask);
            }
        }

        /// <summary>
        /// Passes mail on as an object. An exception from a subscriber is logged here.
        /// </summary>
        private void p_objReader_eGetMail(object p_obj)
        {
            try
            {
                if (this.eveItemFound != null)
                {
                    this.eveItemFound(p_obj);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> p_objReader_eGetMail", ex);
            }
        }

        /// <summary>
        /// Forwards folder notifications. With no subscriber they are dropped.
        /// </summary>
        private void p_objReader_eGetFolder(object p_obj)
        {
            if (this.eveFolderFound != null)
            {
                this.eveFolderFound(p_obj);
            }
        }

        /// <summary>
        /// Decrypts the reader XML beside the executing assembly. It returns the ClassName and Dll
        /// attributes of the first reader node whose Name matches ReaderNames.NSFReader, ignoring
        /// case. Both outputs stay empty when the file is missing, decrypts to empty text, has no
        /// matching node, or any step throws; IntializeReader then uses its defaults.
        /// </summary>
        private void GetClassNameFromReaderXMLFile(out string p_FactoryClassName, out string p_DllName)
        {
            string strMethodName = "GetClassNameFromReaderXMLFile";
            p_FactoryClassName = "";
            p_DllName = "";
            FileProtection objFileProtection = null;
            XmlDocument objReaderXML = null;
            try
            {
                // The path is the assembly's folder, then "\XML\", then the configured file name.
                string strXmlFilePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\XML\\" + MessageClass.ReaderXmlFilePath;
                if (System.IO.File.Exists(strXmlFilePath))
                {
                    objFileProtection = new FileProtection();
                    string strReaderXmlContent = objFileProtection.DecryptXMLFile(strXmlFilePath);
                    if (!string.IsNullOrEmpty(strReaderXmlContent))
                    {
                        objReaderXML = new System.Xml.XmlDocument();
                        objReaderXML.LoadXml(strReaderXmlContent);
                        XmlNodeList l_FoldersNodeList = objReaderXML.GetElementsByTagName(MessageClass.ReaderXMLTagName);
                        foreach (XmlNode l_objNode in l_FoldersNodeList)
                        {
                            // A node counts only when all three attributes are present; checking
                            // them first keeps the later .Value reads off null. The name
                            // comparison lowercases both sides, so letter case in the XML does not
                            // matter.
                            if (l_objNode != null &&
                                l_objNode.Name.ToLower() == MessageClass.ReaderXMLTagName.ToLower() &&
                                l_objNode.Attributes[RdrWriXMlAttributes.Name] != null &&
                                l_objNode.Attributes[RdrWriXMlAttributes.Dll] != null &&
                                l_objNode.Attributes[RdrWriXMlAttributes.ClassName] != null &&
                                (l_objNode.Attributes[RdrWriXMlAttributes.Name].Value.ToLower() == ReaderNames.NSFReader.ToLower()))
                            {
                                p_FactoryClassName = l_objNode.Attributes[RdrWriXMlAttributes.ClassName].Value;
                                p_DllName = l_objNode.Attributes[RdrWriXMlAttributes.Dll].Value;
                                // The first qualifying node wins, and any later matches are
                                // ignored.
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        #endregion "Private Functions"
    }
}
