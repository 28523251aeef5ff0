/*
 * Drives one mailbox conversion. StartMigration sets up the reader and the writers for the chosen
 * source and target, runs the scan, then releases both and closes the CSV reports. Reader events
 * carry the work: each found folder is cleaned, stored in m_objFolderDictionary by ID and
 * registered with the writers. Each found item is then looked up by folder ID, named and passed to
 * the writer or WCF host that fits its type and target, and each completed folder writes a report
 * row. The handlers read m_objThreadData and the stopwatch, so StartMigration must assign them
 * before any reader event arrives.
 */
using TORTEZA.ADExchangeManager;
using TORTEZA.Logging;
using log4net;
using MailMigrationWCFManager;
using MailMigrationWizard;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.Reader;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysMessagingItems.Common;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Newtonsoft.Json;
using ZenroTra.Classes;
using DralaDorUI;
using System.Diagnostics;
using TORTEZA.VersionHelper;
using CreateParams = TORTEZA.Writer.CreateParams;
using NamingConvention = ZenroTra.Classes.NamingConvention;

namespace ZenroTra.Model
{
    /// <summary>
    /// All run state lives in instance fields that the reader and writer event handlers update. The
    /// managers created in the constructor are the ones whose events are wired, so the counters and
    /// reports change only through them.
    /// </summary>
    public class Manager
    {
        #region Variables
        /// <summary>
        /// Prefix for every log line from this class; each method adds its own name after "-&gt;".
        /// </summary>
        private string CLASS_NAME = "Manager";
        /// <summary>
        /// Static logger, so every Manager instance writes to the same log4net logger named
        /// "Manager".
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("Manager");
        /// <summary>
        /// Run settings cast from the StartMigration argument. It is null until then, and the
        /// folder, item and report handlers dereference it. InitializeWriter overwrites its
        /// DestFolderPath with the unique output folder it creates, so later path building uses
        /// that folder.
        /// </summary>
        ExportThreadParams m_objThreadData = null;
        private MainForm m_objMainForm = null;
        /// <summary>
        /// Created in each constructor and wired to this class's handlers there; StartMigration
        /// initializes it, scans with it and releases it afterwards.
        /// </summary>
        private MMReaderManager m_objReaderMgr = null;
        /// <summary>
        /// Holds up to three writers used by the item handler. m_WriterObj serves the main target,
        /// while m_WriterObjCalendar and m_WriterObjContact exist only when calendars or contacts
        /// were selected in the filter options.
        /// </summary>
        private MMWriterManager m_objWriterMgr = null;
        /// <summary>
        /// Maps a folder ID string to its cleaned Folder and is filled by the folder-found handler.
        /// The item and folder-completion handlers resolve an item's folder only through this map,
        /// and the stored Folder objects are the ones later changed in place by
        /// ReplaceInvalidCharacter and RemoveUnwantedBrackets.
        /// </summary>
        private Dictionary<string, Folder> m_objFolderDictionary = new Dictionary<string, Folder>();
        /// <summary>
        /// Copied into the reader's create parameters in InitializeReader; it stays false when the
        /// parameterless constructor is used.
        /// </summary>
        private bool m_IsDemoVersion = false;
        /// <summary>
        /// Run totals per item type, raised after each successful write and sent as the count in
        /// eUpdateCount. Distribution lists add to m_iContactCnt as well.
        /// </summary>
        private int m_iMailCnt = 0;
        private int m_iCalCnt = 0;
        private int m_iContactCnt = 0;
        private int m_iJournalCnt = 0;
        private int m_iTaskCnt = 0;
        /// <summary>
        /// Items written and items failed in the current folder. The folder-completion handler puts
        /// both into the report row and then sets them back to zero.
        /// </summary>
        private int m_iFolderExportCount = 0;
        private int m_iFoldFailCount = 0;
        int m_FailCnt = 0;
        /// <summary>
        /// Elapsed whole seconds stored on each successful item write. The export-failure handler
        /// reuses this last value, so a failure reports the time of the most recent success.
        /// </summary>
        long TimeInSeconds = 0;
        /// <summary>
        /// Failure total for the whole run, sent to the UI under the "FinalFailCount" column.
        /// Unlike m_iFoldFailCount, no shown method resets it, ResetCounter included.
        /// </summary>
        private int m_iFoldFailCountUI = 0;
        /// <summary>
        /// Successful writes in the current folder, keyed by item type and reset by
        /// InitFolderCounter. The report row prints the Email, Appointment, Contact and Task
        /// entries, so Journal is counted but never written out.
        /// </summary>
        private Dictionary<IPMClassType, int> FolderCounter = new Dictionary<IPMClassType, int>();
        /// <summary>
        /// Source file path, set in InitializeReader. Every public event passes it as the user ID,
        /// so listeners key their rows by this path.
        /// </summary>
        private string m_CurrentFilePath = "";
        /// <summary>
        /// File-name part of the source path; createFolderReport uses it as the first part of both
        /// report file names.
        /// </summary>
        private string m_strMailboxName = "";
        /// <summary>
        /// Started at the top of StartMigration and stopped once the scan returns. Item and
        /// percentage handlers read ElapsedMilliseconds from it, so they depend on StartMigration
        /// having run.
        /// </summary>
        private Stopwatch m_objStopWatch = null;
        private StreamWriter m_objFolderReport = null;
        /// <summary>
        /// Report path without extension, built in createFolderReport. The folder report adds
        /// ".csv" and the failure report adds "_Report.csv" to this same base.
        /// </summary>
        private string m_strFoldRepFilePath = "";
        /// <summary>
        /// Failure report, opened on the first failure by AddFailCount and closed in
        /// StartMigration's finally block.
        /// </summary>
        private StreamWriter m_objExportReport = null;
        private StreamWriter m_objLicenseDetails = null;
        /// <summary>
        /// True while the reader is stopped by StopReader or a full export drive. ResumeReader
        /// clears it. When it is still set at the end of StartMigration, the final file record is
        /// not sent.
        /// </summary>
        private bool m_bPause = false;
        /// <summary>
        /// Starts unsignalled; raiseExportCompleted sets it.
        /// </summary>
        private ManualResetEvent m_objCompletedEvent = new ManualResetEvent(false);
        private Source m_SourceType;
        private Target m_TargetType;
        /// <summary>
        /// Created fresh in InitializeWriter. Its m_Use64BitProcess flag routes folders and items
        /// to the out-of-process WCF host instead of m_objWriterMgr. That routing applies only to
        /// PST targets, or to EXCHANGE targets at the Exchange_Server_2003 version.
        /// </summary>
        private WCFSeviceManager m_objServiceManager = null;
        /// <summary>
        /// Next number handed out by the Auto_Increment naming convention. GetFileName resets it to
        /// 1 whenever the folder name differs from DFolderName.
        /// </summary>
        private int FileNameAutoCount = 1;
        /// <summary>
        /// Last generated file name, shared by GetFileName and CreateEmlFile. When no naming
        /// convention matches, GetFileName returns the previous item's name still held here.
        /// </summary>
        private string FileName;
        /// <summary>
        /// Folder name seen on the previous Auto_Increment call, compared by GetFileName to detect
        /// a change of folder.
        /// </summary>
        private string DFolderName = string.Empty;
        /// <summary>
        /// Output root for folder-based targets, set by InitializeWriter to the unique folder it
        /// creates. The item handler joins it with the folder path for PDF, HTML, DOC and DOCX and
        /// for several contact branches.
        /// </summary>
        private string DestinationFolderPath;
        /// <summary>
        /// Directory returned by SetDirectoryForEML for the current item, used as the writer's
        /// destination folder in the MSG, TXT and CSV branches.
        /// </summary>
        private string FolPath;
        /// <summary>
        /// Upper-cased runtime type name of the current item. The item handler sets it and
        /// GetFileName reads it to choose how to build the name, so GetFileName gives a correct
        /// result only when called from that handler.
        /// </summary>
        private string f_type = "";
        #endregion
        #region constructor
        /// <summary>
        /// Leaves m_SourceType and m_TargetType at their enum default values and the demo flag
        /// false. InitializeReader builds reader parameters only for Source.NSF, and routing in the
        /// item handler depends on m_TargetType.
        /// </summary>
        public Manager()
        {
            m_objReaderMgr = new MMReaderManager();
            RegisterReaderMgrEvents();
            m_objWriterMgr = new MMWriterManager();
            RegisterWriterMgrEvents();
            // FolderCounter must hold all five keys before the first item arrives, because the
            // item handler increments entries through the indexer and the report reads them the
            // same way.
            InitFolderCounter();
        }

        /// <summary>
        /// Handlers are wired before StartMigration can run, so the folder, item and failure events
        /// reach this instance from the first scan step on.
        /// </summary>
        public Manager(Source p_SourceType, Target p_TargetType, bool p_IsDemoVersion)
        {
            m_objReaderMgr = new MMReaderManager();
            RegisterReaderMgrEvents();
            m_objWriterMgr = new MMWriterManager();
            RegisterWriterMgrEvents();
            m_SourceType = p_SourceType;
            m_TargetType = p_TargetType;
            m_IsDemoVersion = p_IsDemoVersion;
            InitFolderCounter();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Exceptions while setting up the worker are logged and swallowed. The caller gets no
        /// result and learns the outcome only through eUpdateStatus or the resumed progress events.
        /// </summary>
        public void ResumeReader()
        {
            string MethodName = "ResumeReader";
            try
            {
                // Resuming runs on a BackgroundWorker so the reader's blocking resume does not
                // hold up the calling UI thread. The completion handler then decides whether the
                // writer resumes. The pause flag is cleared here, before the worker starts, so a
                // stop that arrives before or during the resume sets it again and wins in the
                // completion handler.
                m_bPause = false;
                BackgroundWorker objResumeBGWorker = new BackgroundWorker();
                objResumeBGWorker.DoWork += new DoWorkEventHandler(f_ResumeBGWorker_DoWork);
                objResumeBGWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(f_ResumeBGWorker_RunWorkerCompleted);
                objResumeBGWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs after the reader's resume on the worker. If a stop arrived meanwhile and set
        /// m_bPause again, nothing resumes. Otherwise the reader's last status decides: a non-empty
        /// text other than " Download completed successfully." (with its leading space) is mapped,
        /// reported and keeps the run paused. Any other status, or having no eUpdateStatus
        /// listener, resumes the writer.
        /// </summary>
        private void f_ResumeBGWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            string MethodName = "f_ResumeBGWorker_RunWorkerCompleted";
            try
            {
                if (!m_bPause)
                {
                    string strStatus = "";
                    int iStatusCode = 0;
                    m_objReaderMgr.GetLastErrorCode(out strStatus, out iStatusCode);

                    if (!string.IsNullOrEmpty(strStatus) && strStatus != " Download completed successfully." && eUpdateStatus != null)
                    {
                        // Replaces the reader's text with the short message for its code; for
                        // example code 4 becomes "Login Failed", and code 1 or 3 becomes "Network
                        // Not Available".
                        strStatus = GetErrorMsg(iStatusCode);
                        eUpdateStatus(m_CurrentFilePath, strStatus);
                        // Keeps the run marked paused, so StartMigration skips its final file
                        // record and a later resume starts from a clean check.
                        m_bPause = true;
                    }
                    else
                    {
                        m_objWriterMgr.Resume();
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->"+MethodName+": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Worker body: the blocking resume runs here on a thread-pool thread. Any exception is
        /// logged, and the completion handler still runs afterwards.
        /// </summary>
        private void f_ResumeBGWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string MethodName = "f_ResumeBGWorker_DoWork";
            try
            {
                m_objReaderMgr.ResumeReader();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stops the reader on the calling thread and then marks the run paused. The flag is set
        /// only after StopReader returns, and it stays unchanged when the reader manager is null or
        /// StopReader throws.
        /// </summary>
        public void StopReader()
        {
            string MethodName = "StopReader";
            try
            {
                if (m_objReaderMgr != null)
                {
                    m_objReaderMgr.StopReader();
                    m_bPause = true;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        private void f_StopBGWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            string MethodName = "f_StopBGWorker_RunWorkerCompleted";
            try
            {

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Worker body that stops the reader off the calling thread; unlike StopReader it leaves
        /// m_bPause untouched.
        /// </summary>
        private void f_StopBGWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string MethodName = "f_StopBGWorker_DoWork";
            try
            {
                m_objReaderMgr.StopReader();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + " : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Subscribes the four reader events to this class's handlers. Any exception here is
        /// swallowed without logging, and the subscriptions after the failing one are not made.
        /// </summary>
        private void RegisterReaderMgrEvents()
        {
            try
            {
                m_objReaderMgr.eveItemFound += new MMReaderManager.ItemFound(m_objReaderMgr_eveItemFound);
                m_objReaderMgr.eveUpdatePercentage += new MMReaderManager.UpdatePercentage(m_objReaderMgr_eveUpdatePercentage);
                m_objReaderMgr.eveFolderFound += new MMReaderManager.FolderFound(m_objReaderMgr_eveFolderFound);
                m_objReaderMgr.eveFolderCompletion += new MMReaderManager.FolderCompletion(m_objReaderMgr_eveFolderCompletion);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Called when the reader finishes a folder. It resolves the Folder by ID and writes its
        /// report row with the reader's item count, the per-folder export and failure counts, and
        /// FolderCounter. Only then does it clear those counters for the next folder, since
        /// clearing first would write zeros.
        /// </summary>
        private void m_objReaderMgr_eveFolderCompletion(object p_obj)
        {
            string MethodName = "m_objReaderMgr_eveFolderCompletion";
            FolderID objFolID = null;
            Folder objFolder = null;
            ClsFolderCompletion objFolComp = p_obj as ClsFolderCompletion;

            try
            {
                objFolID = (FolderID)objFolComp.m_objFolderID;
                if (m_objFolderDictionary.ContainsKey(objFolID.m_strFolderID))
                    objFolder = m_objFolderDictionary[objFolID.m_strFolderID];
                

                // If the ID was never registered by the folder-found handler, objFolder stays null
                // and this call throws. The catch then logs it, and the per-folder counters are
                // not cleared.
                AddFolderReport(objFolder.m_folderPath, objFolComp.m_uiFolderItemsCnt.ToString(), m_iFolderExportCount.ToString(), m_iFoldFailCount.ToString(), objFolComp.FolderDuplicateEntriesCount);
                m_iFoldFailCount = 0;
                m_iFolderExportCount = 0;
                InitFolderCounter();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + " : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Rebuilds FolderCounter with exactly five zeroed keys. The Clear is needed because
        /// Dictionary.Add throws on a key that is already present.
        /// </summary>
        private void InitFolderCounter()
        {
            FolderCounter.Clear();
            FolderCounter.Add(IPMClassType.Email, 0);
            FolderCounter.Add(IPMClassType.Appointment, 0);
            FolderCounter.Add(IPMClassType.Contact, 0);
            FolderCounter.Add(IPMClassType.Task, 0);
            FolderCounter.Add(IPMClassType.Journal, 0);
        }
        /// <summary>
        /// Appends one CSV row per folder and flushes at once, so the file is current even if the
        /// run stops. The path is made absolute with the thread's destination folder; for example
        /// "C:\Out" and folder "\Inbox\" give "C:\Out\\Inbox" after the trailing backslash is
        /// trimmed.
        /// </summary>
        private void AddFolderReport(string p_strFolderPath, string p_strFolderCount, string p_strExportCount, string p_strFailCount, Dictionary<string, uint> DuplicateFolderCounter)
        {
            uint AppointmentFolderCounter = 0;
            try
            {
                if (DuplicateFolderCounter != null && DuplicateFolderCounter.ContainsKey(IPMClassType.Appointment.ToString()))
                    AppointmentFolderCounter = DuplicateFolderCounter[IPMClassType.Appointment.ToString()];

                  p_strFolderPath = m_objThreadData.DestFolderPath + '\\' + p_strFolderPath.TrimEnd('\\');


            // Commas become underscores so the path stays in a single CSV column.
            p_strFolderPath = p_strFolderPath.Replace(",", "_");
                // The fail-count argument is replaced by the field, which holds the same
                // per-folder failures at this point.
                p_strFailCount = m_iFoldFailCount.ToString();
                if (m_objFolderReport != null)
                {
					if(p_strFolderPath.Equals(@"\Inbox"))
					{
					}
                    // Eight columns, matching the header written in createFolderReport: path,
                    // reader item count, exported, failed, then the Email, Appointment, Contact
                    // and Task counts.
                    m_objFolderReport.WriteLine(p_strFolderPath + "," + p_strFolderCount + "," + p_strExportCount + "," +
                        p_strFailCount + "," +
                        FolderCounter[IPMClassType.Email].ToString() + "," +
                        FolderCounter[IPMClassType.Appointment].ToString() + "," +
                        FolderCounter[IPMClassType.Contact].ToString() + "," +
                        FolderCounter[IPMClassType.Task].ToString());
                    m_objFolderReport.Flush();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " AddFolderReport: ", ex);
            }
        }
        /// <summary>
        /// Writes one line per failed item to the failure report. On first use it opens the file
        /// next to the folder report with the "_Report.csv" suffix. Commas in the subject and path
        /// become underscores so the first two columns stay intact.
        /// </summary>
        private void AddFailCount(string p_strFolderPath, string p_Subject, string p_Reason)
        {
            try
            {
                if (m_objExportReport == null)
                {
                    m_objExportReport = new StreamWriter(m_strFoldRepFilePath + "_Report.csv");
                    m_objExportReport.WriteLine("Folder Path, Subject, Reason");
                    m_objExportReport.Flush();
                }
                p_Subject = p_Subject.Replace(",", "_");
                p_strFolderPath = p_strFolderPath.Replace(",", "_");
                m_objExportReport.WriteLine(p_strFolderPath + "," + p_Subject + "," + p_Reason);
                m_objExportReport.Flush();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " AddFailCount: ", ex);
            }
        }

        /// <summary>
        /// Subscribes to the writer's drive-full and export-failure events; exceptions here are
        /// swallowed without logging.
        /// </summary>
        private void RegisterWriterMgrEvents()
        {
            try
            {
                m_objWriterMgr.eveExportDriveFull += new MMWriterManager.ExportDriveFull(m_objWriterMgr_eveExportDriveFull);
                m_objWriterMgr.eveExportFailure += new MMWriterManager.ExportFailure(m_objWriterMgr_eveExportFailure);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Counts a failed item in both the run total and the current folder, then sends the run
        /// total to the UI. It adds a failure-report line only when the item carries a folder path
        /// and a subject. CreateEmlFile calls this directly with its own ItemInfo, so EML failures
        /// are counted the same way as writer failures.
        /// </summary>
        private void m_objWriterMgr_eveExportFailure(ItemInfo p_objItemInfo)
        {
            string MethodName = "m_objWriterMgr_eveExportFailure";
            try
            {
                m_iFoldFailCountUI++;
                m_iFoldFailCount++;
                if (!string.IsNullOrEmpty(p_objItemInfo.FolderPath) && p_objItemInfo.Subject != null)
                {
                    AddFailCount(p_objItemInfo.FolderPath, p_objItemInfo.Subject, p_objItemInfo.ErrorMsg);
                }
                
                // Uses the TimeInSeconds field, last set on a successful item, as the elapsed
                // time.
                UpdateCount(m_iFoldFailCountUI, "FinalFailCount", m_CurrentFilePath, TimeInSeconds);
            }

            catch(Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// When the export drive fills, the reader is stopped and the run is marked paused. The
        /// caller can later call ResumeReader, whose completion handler resumes the writer if the
        /// reader reports no error.
        /// </summary>
        private void m_objWriterMgr_eveExportDriveFull()
        {
            string MethodName = "m_objWriterMgr_eveExportDriveFull";
            try
            {
                if (m_objReaderMgr != null)
                {
                    m_objReaderMgr.StopReader();
                    m_bPause = true;
                }
            }

            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }
        List<string> FolderName = new List<string>();
        /// <summary>
        /// Cleans each folder the reader reports, rewrites its path for the chosen hierarchy mode,
        /// stores it by folder ID and registers it with the writers. The item handler finds folders
        /// only in m_objFolderDictionary, so a folder must pass through here before any of its
        /// items.
        /// </summary>
        private void m_objReaderMgr_eveFolderFound(object p_obj)
        {
            string MethodName = "m_objReaderMgr_eveFolderFound";
            Folder objFolder = null;
            string[] hierarchy = null;
            try
            {
                objFolder = (Folder)p_obj;

                // Each character in this class becomes an underscore in both the path and the
                // name. Backslashes stay in the path so its levels remain, but they are replaced
                // in the name.
                string pattern = "[*:<>\u001C\u001C?\u001C\u001C/|\"#%,\t\r]";
                Regex reg = new Regex(pattern);
                if (!string.IsNullOrEmpty(objFolder.m_folderPath))
                    objFolder.m_folderPath = reg.Replace(objFolder.m_folderPath, "_");

                if (!string.IsNullOrEmpty(objFolder.m_strFolderName))
                {
                    objFolder.m_strFolderName = reg.Replace(objFolder.m_strFolderName, "_");
                    objFolder.m_strFolderName = objFolder.m_strFolderName.Replace(@"\", "_");
                }

                // Parentheses are removed from both the path and the name whenever the path holds
                // one; for example "\Top\(Groups)" becomes "\Top\Groups" and the name "(Groups)"
                // becomes "Groups".
                if (objFolder.m_folderPath.Contains('(') || objFolder.m_folderPath.Contains(')'))
                {
                    objFolder.m_folderPath = objFolder.m_folderPath.Replace("(", "");
                    objFolder.m_folderPath = objFolder.m_folderPath.Replace(")", "");
                    objFolder.m_strFolderName = objFolder.m_strFolderName.Replace("(", "");
                    objFolder.m_strFolderName = objFolder.m_strFolderName.Replace(")", "");
                }

                // Flat mode: the first folder with a given name goes to the top level under that
                // bare name. A later folder whose name was already seen gets its path levels after
                // the first joined by underscores, so "\Top\Inbox\Sub" becomes "\Inbox_Sub". Names
                // are compared after cleaning, with case-sensitive equality.
                if (m_objThreadData.m_ISMaintainFolderHierarchy == false)
                {
                    if (FolderName.Contains(objFolder.m_strFolderName))
                    {
                        objFolder.m_folderPath = objFolder.m_folderPath.TrimStart('\\');
                        hierarchy = objFolder.m_folderPath.Split('\\');
                        objFolder.m_folderPath = null;
                        for (int i = 1; i < hierarchy.Length; i++)
                        {
                            if (hierarchy[i].Length == 0)
                                continue;
                            objFolder.m_folderPath = objFolder.m_folderPath + "_" + hierarchy[i];
                        }
                        // The joined path starts with "_" and holds no backslash, so the split
                        // yields one element, and Substring(1) drops that leading underscore
                        // before "\" is put in front.
                        hierarchy = objFolder.m_folderPath.Split('\\');
                        objFolder.m_folderPath = @"\" + hierarchy[hierarchy.Length - 1].Substring(1);
                    }
                    else
                    {
                        // The path becomes the bare name, with no leading backslash.
                        objFolder.m_folderPath = objFolder.m_strFolderName;
                        FolderName.Add(objFolder.m_strFolderName);
                    }
                }
                else
                {
                    // Hierarchy mode drops the first level and keeps the rest, so "\Top\Inbox\Sub"
                    // becomes "\Inbox\Sub". Empty segments from doubled backslashes are skipped,
                    // and a path with a single level ends up null.
                    objFolder.m_folderPath = objFolder.m_folderPath.TrimStart('\\');
                    hierarchy = objFolder.m_folderPath.Split('\\');
                    objFolder.m_folderPath = null;
                    for (int i = 1; i < hierarchy.Length; i++)
                    {
                        if (hierarchy[i].Length == 0)
                            continue;
                        objFolder.m_folderPath = objFolder.m_folderPath + @"\" + hierarchy[i];

                    }
                
                }

                // The first Folder registered for an ID wins; a repeated ID keeps the earlier
                // entry, and the repeated object is still passed to the writers below.
                if (!m_objFolderDictionary.ContainsKey(objFolder.m_objFolderID.m_strFolderID))
                {

                    m_objFolderDictionary.Add(objFolder.m_objFolderID.m_strFolderID, objFolder);



                }
                
				   // Main-writer routing mirrors the item handler. With the 64-bit flag, PST
				   // targets and EXCHANGE at the Exchange_Server_2003 version go to the WCF host.
				   // Otherwise the in-process writer is used, after a null check, except for EML
				   // targets, whose files CreateEmlFile writes itself.
				   if (m_objServiceManager != null && m_objServiceManager.m_Use64BitProcess && (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion.ToString() == ExchangeVer.Exchange_Server_2003.ToString()))))
                {
                    if (m_objServiceManager.AddFolder(objFolder))
                    {
                    }
                }
                else if (m_TargetType != Target.EML)
                {
                    if (m_objWriterMgr.m_WriterObj != null)
                    {
                        if (m_objWriterMgr.m_WriterObj.AddFolder(objFolder))
                        {
                        }
                        else
                        {
                            m_objLogFile.Error(CLASS_NAME + "->" + MethodName + "AddFolder is false");
                        }
                    }
                }
                // The calendar and contact writers, when they were created, receive every folder
                // whatever the main route is.
                if (m_objWriterMgr.m_WriterObjCalendar != null)
                    m_objWriterMgr.m_WriterObjCalendar.AddFolder(objFolder);
                if (m_objWriterMgr.m_WriterObjContact != null)
                    m_objWriterMgr.m_WriterObjContact.AddFolder(objFolder);
          
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Forwards the reader's percentage together with elapsed whole seconds. The local
        /// TimeInSeconds shadows the field, so the time used by failure reports does not change
        /// here. Exceptions are swallowed without logging.
        /// </summary>
        private void m_objReaderMgr_eveUpdatePercentage(int p_iPercentatge)
        {
            try
            {
                long lngElapsedMs = m_objStopWatch.ElapsedMilliseconds;
                long TimeInSeconds = Convert.ToInt64(lngElapsedMs / 1000);
                if (eUpdatePercentage != null)
                    eUpdatePercentage(p_iPercentatge, m_CurrentFilePath, TimeInSeconds);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Single point that raises eUpdateCount. The column name selects which UI counter changes,
        /// for example "FinalRepMails" or "FinalFailCount".
        /// </summary>
        private void UpdateCount(int p_MailCount, string p_ItemColName, string p_UserID, long p_TimeInSeconds)
        {
            string strMethodName = "UpdateCount";
            try
            {
                if (eUpdateCount != null)
                    eUpdateCount(p_MailCount, p_ItemColName, p_UserID, p_TimeInSeconds);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Raises eUpdateFileRecord with the source path, elapsed seconds, exported size in
        /// megabytes and the scan result.
        /// </summary>
        private void updateFinalProgressbar(string p_strFilePath, long p_Seconds, float p_Size, bool IsExported)
        {
            string strMethodName = "updateFinalProgressbar";
            try
            {
                if (eUpdateFileRecord != null)
                    eUpdateFileRecord(p_strFilePath, p_Seconds, p_Size, IsExported);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Raises eReaderStopped with the given ID when a listener is attached; errors are logged.
        /// </summary>
        private void ReaderStoped(string p_UserID)
        {
            string strMethodName = "ReaderStoped";
            try
            {
                if (eReaderStopped != null)
                {
                    eReaderStopped(p_UserID);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Handles each item the reader finds. It finds the item's folder by ID, cleans it, builds
        /// a file name where the type needs one, and passes a CreateParams to the writer or service
        /// chosen by type and target. A true AddItem result raises the per-type total, the folder
        /// count, FolderCounter and m_lngExportedBytes, then reports the new total. A false result
        /// changes no counter here.
        /// </summary>
        private void m_objReaderMgr_eveItemFound(object p_obj)
        {
            string MethodName = "m_objReaderMgr_eveItemFound";

            GenericMessageItem objItem = (GenericMessageItem)p_obj;
            Folder objFolder = null;
            CreateParams objCreateParam = new CreateParams();

            try
            {
                // Full type name in upper case; a Mail object gives
                // "TORTEZA.SYSMESSAGINGITEMS.MAIL". A type with no matching case is ignored.
                // GetFileName reads this field, so it must be set before the name is built.
                f_type = objItem.GetType().ToString().ToUpperInvariant();
                // The internet-header option comes from the user's filter options for every item
                // type.
                objCreateParam.ShowInternetHeader = m_objThreadData.FilterOptions.InetHeader;
               
                switch (f_type)
                {
                    
                    case "TORTEZA.SYSMESSAGINGITEMS.MAIL":
                        Mail objMail = (Mail)p_obj;
                        if (m_objFolderDictionary.ContainsKey(objMail.m_objMailID.m_objFolderID.m_strFolderID))
                        {
                            objFolder = m_objFolderDictionary[objMail.m_objMailID.m_objFolderID.m_strFolderID];
                        }
                        // Built from the folder path before the cleaning below, so it uses the
                        // path exactly as the folder-found handler stored it.
                        objCreateParam.DestinationFolderPath = DestinationFolderPath + @"\" + objFolder.m_folderPath;

                        // Cleaning changes the shared Folder in m_objFolderDictionary, so later
                        // items of the same folder already see the cleaned path.
                        ReplaceInvalidCharacter(objFolder);
                        RemoveUnwantedBrackets(objFolder);

                        objCreateParam.objGenericMsgItem = objMail;
                        // Depends on f_type being set above; an empty or whitespace result falls
                        // back to ResourceFile.NO_SUBJECT.
                        FileName = GetFileName(objCreateParam, objFolder);
                        if (String.IsNullOrWhiteSpace(FileName))
                            objCreateParam.DestinationFileNameWithoutExtension = ResourceFile.NO_SUBJECT;
                        else
                            objCreateParam.DestinationFileNameWithoutExtension = FileName;

                        // With the 64-bit flag, PST and EXCHANGE at the Exchange_Server_2003
                        // version go to the WCF host. EML and EMLX are copied as files, and every
                        // other target uses the main writer. PDF adds the user's page settings,
                        // and DOC or DOCX add a PDFSettings carrying the header option when none
                        // is set.
                        if ((m_objServiceManager != null) && m_objServiceManager.m_Use64BitProcess && (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion.ToString() == ExchangeVer.Exchange_Server_2003.ToString()))))
                        {
                            if (m_objServiceManager.AddItem(objFolder, objCreateParam))
                            {
                                m_iMailCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Email]++;
                                m_lngExportedBytes = m_lngExportedBytes + objMail.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iMailCnt, "FinalRepMails", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else if (m_TargetType == Target.EML || m_TargetType == Target.EMLX)
                        {
                            // CreateEmlFile records its own failures through the export-failure
                            // handler, so a false result needs no further handling here.
                            if (CreateEmlFile(objFolder, objCreateParam, m_TargetType))
                            {
                                m_iMailCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Email]++;
                                m_lngExportedBytes = m_lngExportedBytes + objMail.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iMailCnt, "FinalRepMails", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else if (m_TargetType == Target.MSG)
                        {
                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iMailCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Email]++;
                                m_lngExportedBytes = m_lngExportedBytes + objMail.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iMailCnt, "FinalRepMails", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
						else if (m_TargetType == Target.TXT)
						{
							if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
							{
								m_iMailCnt++;
								m_iFolderExportCount++;
								FolderCounter[IPMClassType.Email]++;
								m_lngExportedBytes = m_lngExportedBytes + objMail.Size;
								TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
								UpdateCount(m_iMailCnt, "FinalRepMails", m_CurrentFilePath, TimeInSeconds);
							}
						}
						else if (m_TargetType == Target.MBOX)
						{
							if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
							{
								m_iMailCnt++;
								m_iFolderExportCount++;
								FolderCounter[IPMClassType.Email]++;
								m_lngExportedBytes = m_lngExportedBytes + objMail.Size;
								TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
								UpdateCount(m_iMailCnt, "FinalRepMails", m_CurrentFilePath, TimeInSeconds);
							}
						}										
						else if (m_TargetType == Target.CSV || m_TargetType == Target.GoogleCSV)
						{
							if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
							{
								m_iMailCnt++;
								m_iFolderExportCount++;
								FolderCounter[IPMClassType.Email]++;
								m_lngExportedBytes = m_lngExportedBytes + objMail.Size;
								TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
								UpdateCount(m_iMailCnt, "FinalRepMails", m_CurrentFilePath, TimeInSeconds);
							}
						}
						else if (m_TargetType == Target.PDF)
                        {
                            // PDF output uses the page details chosen in the filter options.
                            objCreateParam.pdfPageDetails = m_objThreadData.FilterOptions.pdfPageDetails;
                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iMailCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Email]++;
                                m_lngExportedBytes = m_lngExportedBytes + objMail.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iMailCnt, "FinalRepMails", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else if (m_TargetType == Target.HTML)
                        {
                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iMailCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Email]++;
                                m_lngExportedBytes = m_lngExportedBytes + objMail.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iMailCnt, "FinalRepMails", m_CurrentFilePath, TimeInSeconds);
                            }
                        }

                        else if (m_TargetType == Target.DOCX || m_TargetType == Target.DOC)
                        {
                            objCreateParam.DestinationFolderPath = DestinationFolderPath + @"\" + objFolder.m_folderPath;

                            // Gives the document writer page settings when none exist, with
                            // MIMEView following the internet-header option.
                            if (objCreateParam.pdfPageDetails == null)
                            {
                                objCreateParam.pdfPageDetails = new PDFSettings();
                                objCreateParam.pdfPageDetails.MIMEView = m_objThreadData.FilterOptions.InetHeader;
                            }
                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iMailCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Email]++;
                                m_lngExportedBytes = m_lngExportedBytes + objMail.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iMailCnt, "FinalRepMails", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else
                        {
                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iMailCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Email]++;
                                m_lngExportedBytes = m_lngExportedBytes + objMail.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iMailCnt, "FinalRepMails", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        // Removes the item's temporary EML file after the write. For EMLX targets,
                        // CreateEmlFile has pointed m_strEMLFilePath at its converted copy, so
                        // that copy is the file removed.
                        if (File.Exists(objMail.m_strEMLFilePath))
                        {
                            File.Delete(objMail.m_strEMLFilePath);
                        }
                        break;

                    // Appointments fall back to "NO_NAME" and use the main writer for PDF, HTML,
                    // MSG, TXT and CSV. Any other target, PST included, goes to the calendar
                    // writer, and this type has no WCF-host route.
                    case "TORTEZA.SYSMESSAGINGITEMS.APPOINTMENTITEM":
                        AppointmentItem objAppItem = (AppointmentItem)p_obj;
                        if (m_objFolderDictionary.ContainsKey(objAppItem.Appointment_ID.m_objFolderID.m_strFolderID))
                        {
                            objFolder = m_objFolderDictionary[objAppItem.Appointment_ID.m_objFolderID.m_strFolderID];
                        }
                        objCreateParam.objGenericMsgItem = objAppItem;

                        ReplaceInvalidCharacter(objFolder);
                        RemoveUnwantedBrackets(objFolder);

                        FileName = GetFileName(objCreateParam, objFolder);
                        if (String.IsNullOrWhiteSpace(FileName))
                            objCreateParam.DestinationFileNameWithoutExtension = "NO_NAME";
                        else
                            objCreateParam.DestinationFileNameWithoutExtension = FileName;

                        if (m_TargetType == Target.PDF)
                        {
                            // PDF and HTML place the item under DestinationFolderPath plus the
                            // folder path. The MSG, TXT and CSV branches below use
                            // SetDirectoryForEML, which also creates that folder under the
                            // thread's destination.
                            objCreateParam.DestinationFolderPath = DestinationFolderPath + @"\" + objFolder.m_folderPath;

                            objCreateParam.pdfPageDetails = m_objThreadData.FilterOptions.pdfPageDetails;
                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iCalCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Appointment]++;
                                m_lngExportedBytes = m_lngExportedBytes + objAppItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iCalCnt, "FinalRepCalendars", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else if (m_TargetType == Target.HTML)
                        {
                            objCreateParam.DestinationFolderPath = DestinationFolderPath + @"\" + objFolder.m_folderPath;

                            objCreateParam.pdfPageDetails = m_objThreadData.FilterOptions.pdfPageDetails;
                            if (objCreateParam.pdfPageDetails == null)
                            {
                                objCreateParam.pdfPageDetails = new PDFSettings();
                                objCreateParam.pdfPageDetails.MIMEView = m_objThreadData.FilterOptions.InetHeader;
                            }

                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iCalCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Appointment]++;
                                m_lngExportedBytes = m_lngExportedBytes + objAppItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iCalCnt, "FinalRepCalendars", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else if (m_TargetType == Target.MSG)
                        {
                            FolPath = SetDirectoryForEML(objFolder.m_folderPath);
                            objCreateParam.DestinationFolderPath = FolPath;
                            // The writer's temporary files go to the folder that holds the running
                            // assembly.
                            objCreateParam.TempStorageFolderPath = Path.GetDirectoryName
                                (Assembly.GetExecutingAssembly().Location);

                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iCalCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Appointment]++;
                                m_lngExportedBytes = m_lngExportedBytes + objAppItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iCalCnt, "FinalRepCalendars", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else if (m_TargetType == Target.TXT)
						{
							FolPath = SetDirectoryForEML(objFolder.m_folderPath);
							objCreateParam.DestinationFolderPath = FolPath;
							objCreateParam.TempStorageFolderPath = Path.GetDirectoryName
								(Assembly.GetExecutingAssembly().Location);

							if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
							{
								m_iCalCnt++;
								m_iFolderExportCount++;
								FolderCounter[IPMClassType.Appointment]++;
								m_lngExportedBytes = m_lngExportedBytes + objAppItem.Size;
								TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
								UpdateCount(m_iCalCnt, "FinalRepCalendars", m_CurrentFilePath, TimeInSeconds);
							}
						}
						else if (m_TargetType == Target.CSV)
                        {
                            FolPath = SetDirectoryForEML(objFolder.m_folderPath);
                            objCreateParam.DestinationFolderPath = FolPath;
                            objCreateParam.TempStorageFolderPath = Path.GetDirectoryName
                                (Assembly.GetExecutingAssembly().Location);

                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iCalCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Appointment]++;
                                m_lngExportedBytes = m_lngExportedBytes + objAppItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iCalCnt, "FinalRepCalendars", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else
                        {
                            // The calendar writer gets a folder created under the destination; an
                            // empty folder path makes SetDirectoryForEML return null.
                            FolPath = SetDirectoryForEML(objFolder.m_folderPath);
                            objCreateParam.DestinationFolderPath = FolPath;

                            if (m_objWriterMgr.m_WriterObjCalendar.AddItem(objFolder, objCreateParam))
                            {
                                m_iCalCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Appointment]++;
                                m_lngExportedBytes = m_lngExportedBytes + objAppItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iCalCnt, "FinalRepCalendars", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        // Deletes the temporary ICS file produced for the appointment, if it
                        // exists.
                        if (File.Exists(objAppItem.ICSPath))
                        {
                            File.Delete(objAppItem.ICSPath);
                        }

                        break;

                    // Tasks are routed like mail. The 64-bit PST or Exchange_Server_2003 case goes
                    // to the WCF host, HTML and PDF go under DestinationFolderPath, and MSG, TXT
                    // and CSV/GoogleCSV go to folders made by SetDirectoryForEML. Anything else
                    // uses the main writer. m_objServiceManager needs no null check here because
                    // InitializeWriter creates it before any scan starts.
                    case "TORTEZA.SYSMESSAGINGITEMS.TASKITEM":
                        TaskItem objTaskItem = (TaskItem)p_obj;
                        if (m_objFolderDictionary.ContainsKey(objTaskItem.Task_ID.m_objFolderID.m_strFolderID))
                        {
                            objFolder = m_objFolderDictionary[objTaskItem.Task_ID.m_objFolderID.m_strFolderID];
                        }
                        objCreateParam.objGenericMsgItem = objTaskItem;

                        ReplaceInvalidCharacter(objFolder);
                        RemoveUnwantedBrackets(objFolder);

                        FileName = GetFileName(objCreateParam, objFolder);
                        if (String.IsNullOrWhiteSpace(FileName))
                            objCreateParam.DestinationFileNameWithoutExtension = ResourceFile.NO_SUBJECT;
                        else
                            objCreateParam.DestinationFileNameWithoutExtension = FileName;

                        if ((m_objServiceManager.m_Use64BitProcess) && ((m_TargetType == Target.PST) || ((m_TargetType == Target.EXCHANGE) && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion.ToString() == ExchangeVer.Exchange_Server_2003.ToString()))))
                        {
                            if (m_objServiceManager.AddItem(objFolder, objCreateParam))
                            {
                                m_iTaskCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Task]++;
                                m_lngExportedBytes = m_lngExportedBytes + objTaskItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iTaskCnt, "FinalRepTasks", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else if (m_TargetType == Target.HTML)
                        {
                            objCreateParam.DestinationFolderPath = DestinationFolderPath + @"\" + objFolder.m_folderPath;

                            objCreateParam.pdfPageDetails = m_objThreadData.FilterOptions.pdfPageDetails;
                            if (objCreateParam.pdfPageDetails == null)
                            {
                                objCreateParam.pdfPageDetails = new PDFSettings();
                                objCreateParam.pdfPageDetails.MIMEView = m_objThreadData.FilterOptions.InetHeader;
                            }
                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iTaskCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Task]++;
                                m_lngExportedBytes = m_lngExportedBytes + objTaskItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iTaskCnt, "FinalRepTasks", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else if (m_TargetType == Target.PDF)
                        {
                            objCreateParam.DestinationFolderPath = DestinationFolderPath + @"\" + objFolder.m_folderPath;

                            objCreateParam.pdfPageDetails = m_objThreadData.FilterOptions.pdfPageDetails;
                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iTaskCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Task]++;
                                m_lngExportedBytes = m_lngExportedBytes + objTaskItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iTaskCnt, "FinalRepTasks", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else if (m_TargetType == Target.MSG)
                        {
                            FolPath = SetDirectoryForEML(objFolder.m_folderPath);
                            objCreateParam.DestinationFolderPath = FolPath;
                            objCreateParam.TempStorageFolderPath = Path.GetDirectoryName
                                (Assembly.GetExecutingAssembly().Location);
                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iTaskCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Task]++;
                                m_lngExportedBytes = m_lngExportedBytes + objTaskItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iTaskCnt, "FinalRepTasks", m_CurrentFilePath, TimeInSeconds);
                            }

                        }

                        else if (m_TargetType == Target.TXT)
						{
							FolPath = SetDirectoryForEML(objFolder.m_folderPath);
							objCreateParam.DestinationFolderPath = FolPath;
							objCreateParam.TempStorageFolderPath = Path.GetDirectoryName
								(Assembly.GetExecutingAssembly().Location);

							if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
							{
								m_iTaskCnt++;
								m_iFolderExportCount++;
								FolderCounter[IPMClassType.Task]++;
								m_lngExportedBytes = m_lngExportedBytes + objTaskItem.Size;
								TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
								UpdateCount(m_iTaskCnt, "FinalRepTasks", m_CurrentFilePath, TimeInSeconds);
							}
						}
						else if (m_TargetType == Target.CSV || m_TargetType == Target.GoogleCSV)
                        {
                            FolPath = SetDirectoryForEML(objFolder.m_folderPath);
                            objCreateParam.DestinationFolderPath = FolPath;
                            objCreateParam.TempStorageFolderPath = Path.GetDirectoryName
                                (Assembly.GetExecutingAssembly().Location);
                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iTaskCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Task]++;
                                m_lngExportedBytes = m_lngExportedBytes + objTaskItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iTaskCnt, "FinalRepTasks", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else
                        {
                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iTaskCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Task]++;
                                m_lngExportedBytes = m_lngExportedBytes + objTaskItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iTaskCnt, "FinalRepTasks", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        break;

                    // Journal items get no file name and no folder cleaning. They go to the WCF
                    // host in the 64-bit PST or Exchange_Server_2003 case and to the main writer
                    // otherwise.
                    case "TORTEZA.SYSMESSAGINGITEMS.JOURNALITEM":
                        JournalItem objJournalItem = (JournalItem)p_obj;
                        if (m_objFolderDictionary.ContainsKey(objJournalItem.Journal_ID.m_objFolderID.m_strFolderID))
                        {
                            objFolder = m_objFolderDictionary[objJournalItem.Journal_ID.m_objFolderID.m_strFolderID];
                        }
                        objCreateParam.objGenericMsgItem = objJournalItem;
                        if ((m_objServiceManager.m_Use64BitProcess) && ((m_TargetType == Target.PST) || ((m_TargetType == Target.EXCHANGE) && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion.ToString() == ExchangeVer.Exchange_Server_2003.ToString()))))
                        {
                            if (m_objServiceManager.AddItem(objFolder, objCreateParam))
                            {
                                m_iJournalCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Journal]++;
                                m_lngExportedBytes = m_lngExportedBytes + objJournalItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iJournalCnt, "FinalRepJournals", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                        {
                            m_iJournalCnt++;
                            m_iFolderExportCount++;
                            FolderCounter[IPMClassType.Journal]++;
                            m_lngExportedBytes = m_lngExportedBytes + objJournalItem.Size;
                            TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                            UpdateCount(m_iJournalCnt, "FinalRepJournals", m_CurrentFilePath, TimeInSeconds);
                        }
                        break;

                    // Contacts do not call GetFileName; the PDF branch leaves the name unset, and
                    // the named branches build it from contact fields. Targets without their own
                    // branch use the contact writer with the vCard options.
                    case "TORTEZA.SYSMESSAGINGITEMS.CONTACTITEM":
                        ContactItem objContactItem = (ContactItem)p_obj;
                        if (m_objFolderDictionary.ContainsKey(objContactItem.Contact_ID.m_objFolderID.m_strFolderID))
                        {
                            objFolder = m_objFolderDictionary[objContactItem.Contact_ID.m_objFolderID.m_strFolderID];
                        }
                        objCreateParam.objGenericMsgItem = objContactItem;
                        ContactItem objContact = (ContactItem)objCreateParam.objGenericMsgItem;

                        ReplaceInvalidCharacter(objFolder);
                        RemoveUnwantedBrackets(objFolder);

                        if (m_TargetType == Target.PDF)
                        {
                            objCreateParam.DestinationFolderPath = DestinationFolderPath + @"\" + objFolder.m_folderPath;

                            objCreateParam.pdfPageDetails = m_objThreadData.FilterOptions.pdfPageDetails;
                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iContactCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Contact]++;
                                m_lngExportedBytes = m_lngExportedBytes + objContactItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iContactCnt, "FinalRepContacts", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else if (m_TargetType == Target.HTML)
                        {
                            objCreateParam.DestinationFolderPath = DestinationFolderPath + @"\" + objFolder.m_folderPath;
                            objCreateParam.TempStorageFolderPath = Path.GetDirectoryName
                                (Assembly.GetExecutingAssembly().Location);

                            // Contact file names use FullName when it is non-empty, otherwise
                            // Email1Address, then FileAs, and "No_Name" when all are empty or null.
                            objCreateParam.DestinationFileNameWithoutExtension = objContact.FullName;
                            if (objCreateParam.DestinationFileNameWithoutExtension == "")
                                objCreateParam.DestinationFileNameWithoutExtension = objContact.Email1Address;
                            if (objCreateParam.DestinationFileNameWithoutExtension == "")
                                objCreateParam.DestinationFileNameWithoutExtension = objContact.FileAs;

                            if (string.IsNullOrEmpty(objCreateParam.DestinationFileNameWithoutExtension))
                                objCreateParam.DestinationFileNameWithoutExtension = "No_Name";

                            objCreateParam.pdfPageDetails = m_objThreadData.FilterOptions.pdfPageDetails;
                            if (objCreateParam.pdfPageDetails == null)
                            {
                                objCreateParam.pdfPageDetails = new PDFSettings();
                                objCreateParam.pdfPageDetails.MIMEView = m_objThreadData.FilterOptions.InetHeader;
                            }


                            if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
                            {
                                m_iContactCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Contact]++;
                                m_lngExportedBytes = m_lngExportedBytes + objContactItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iContactCnt, "FinalRepContacts", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else if (m_TargetType == Target.MSG)
						{
							objCreateParam.DestinationFolderPath = DestinationFolderPath + @"\" + objFolder.m_folderPath;
							objCreateParam.TempStorageFolderPath = Path.GetDirectoryName
								(Assembly.GetExecutingAssembly().Location);

							// Same fallback order as the HTML branch, with each step testing for
							// an empty string.
							objCreateParam.DestinationFileNameWithoutExtension = objContact.FullName;
							if (objCreateParam.DestinationFileNameWithoutExtension == "")
								objCreateParam.DestinationFileNameWithoutExtension = objContact.Email1Address;
							if (objCreateParam.DestinationFileNameWithoutExtension == "")
								objCreateParam.DestinationFileNameWithoutExtension = objContact.FileAs;

							if (objCreateParam.DestinationFileNameWithoutExtension == "")
								objCreateParam.DestinationFileNameWithoutExtension = "No_Name";


							if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
							{
								m_iContactCnt++;
								m_iFolderExportCount++;
								FolderCounter[IPMClassType.Contact]++;
								m_lngExportedBytes = m_lngExportedBytes + objContactItem.Size;
								TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
								UpdateCount(m_iContactCnt, "FinalRepContacts", m_CurrentFilePath, TimeInSeconds);
							}


						}
						else if (m_TargetType == Target.TXT)
						{
							objCreateParam.DestinationFolderPath = DestinationFolderPath + @"\" + objFolder.m_folderPath;
							objCreateParam.pdfPageDetails = m_objThreadData.FilterOptions.pdfPageDetails;

							objCreateParam.DestinationFileNameWithoutExtension = objContact.FullName;
							if (objCreateParam.DestinationFileNameWithoutExtension == "")
								objCreateParam.DestinationFileNameWithoutExtension = objContact.Email1Address;
							if (objCreateParam.DestinationFileNameWithoutExtension == "")
								objCreateParam.DestinationFileNameWithoutExtension = objContact.FileAs;

							if (objCreateParam.DestinationFileNameWithoutExtension == "")
								objCreateParam.DestinationFileNameWithoutExtension = "No_Name";

							if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
							{
								m_iContactCnt++;
								m_iFolderExportCount++;
								FolderCounter[IPMClassType.Contact]++;
								m_lngExportedBytes = m_lngExportedBytes + objContactItem.Size;
								TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
								UpdateCount(m_iContactCnt, "FinalRepContacts", m_CurrentFilePath, TimeInSeconds);
							}
						}

						else if (m_TargetType == Target.CSV || m_TargetType == Target.GoogleCSV)
						{
							objCreateParam.DestinationFolderPath = DestinationFolderPath + @"\" + objFolder.m_folderPath;

							objCreateParam.DestinationFileNameWithoutExtension = objContact.FullName;
							if (objCreateParam.DestinationFileNameWithoutExtension == "")
								objCreateParam.DestinationFileNameWithoutExtension = objContact.Email1Address;
							if (objCreateParam.DestinationFileNameWithoutExtension == "")
								objCreateParam.DestinationFileNameWithoutExtension = objContact.FileAs;
							if (objCreateParam.DestinationFileNameWithoutExtension == "")
								objCreateParam.DestinationFileNameWithoutExtension = "No_Name";
							// For GoogleCSV, the item's class type is changed to
							// IPMClassType.GoogleCsvContact on the same item object before it is
							// written.
							if(m_TargetType == Target.GoogleCSV)
							objCreateParam.objGenericMsgItem.m_objIPMClassType = IPMClassType.GoogleCsvContact;

							if (m_objWriterMgr.m_WriterObj.AddItem(objFolder, objCreateParam))
							{
								m_iContactCnt++;
								m_iFolderExportCount++;
								FolderCounter[IPMClassType.Contact]++;
								m_lngExportedBytes = m_lngExportedBytes + objContactItem.Size;
								TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
								UpdateCount(m_iContactCnt, "FinalRepContacts", m_CurrentFilePath, TimeInSeconds);
							}
						}
						else
                        {
                            // vCard output takes its options from the filter options; this writer
                            // exists only when contacts were selected in InitializeWriter.
                            objCreateParam.vcardDetails = m_objThreadData.FilterOptions.vcardDetails;
                            if (m_objWriterMgr.m_WriterObjContact.AddItem(objFolder, objCreateParam))
                            {
                                m_iContactCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Contact]++;
                                m_lngExportedBytes = m_lngExportedBytes + objContactItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iContactCnt, "FinalRepContacts", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        break;

                    // Distribution lists count as contacts in every total and go either to the WCF
                    // host or to the contact writer. When neither route is available, the item is
                    // skipped without being counted.
                    case "TORTEZA.SYSMESSAGINGITEMS.DISTLISTITEM":
                        DistListItem objDListItem = (DistListItem)p_obj;
                        if (m_objFolderDictionary.ContainsKey(objDListItem.DistList_ID.m_objFolderID.m_strFolderID))
                        {
                            objFolder = m_objFolderDictionary[objDListItem.DistList_ID.m_objFolderID.m_strFolderID];
                        }
                        objCreateParam.objGenericMsgItem = objDListItem;
                        if ((m_objServiceManager.m_Use64BitProcess) && ((m_TargetType == Target.PST) || ((m_TargetType == Target.EXCHANGE) && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion.ToString() == ExchangeVer.Exchange_Server_2003.ToString()))))
                        {
                            if (m_objServiceManager.AddItem(objFolder, objCreateParam))
                            {
                                m_iContactCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Contact]++;
                                m_lngExportedBytes = m_lngExportedBytes + objDListItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iContactCnt, "FinalRepContacts", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        else if (m_objWriterMgr.m_WriterObjContact != null)
                        {
                            if (m_objWriterMgr.m_WriterObjContact.AddItem(objFolder, objCreateParam))
                            {
                                m_iContactCnt++;
                                m_iFolderExportCount++;
                                FolderCounter[IPMClassType.Contact]++;
                                m_lngExportedBytes = m_lngExportedBytes + objDListItem.Size;
                                TimeInSeconds = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iContactCnt, "FinalRepContacts", m_CurrentFilePath, TimeInSeconds);
                            }
                        }
                        break;
                    // Note items are read but never written or counted.
                    case "TORTEZA.SYSMESSAGINGITEMS.NOTEITEM":
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
            finally
            {
                // Forces a full garbage collection after every item, whatever the outcome.
                GC.Collect();
            }
        }

        /// <summary>
        /// Strips the brackets from six exact paths, with or without a leading backslash. "\(My
        /// Contacts)" becomes "My Contacts", and the name "(My Contacts)" becomes "My Contacts".
        /// Other paths and their names are left unchanged.
        /// </summary>
        public void RemoveUnwantedBrackets(Folder f_objFolder)
        {
            if (f_objFolder.m_folderPath == "\\(Birthdays & Anniversaries)" ||
               f_objFolder.m_folderPath == "\\(My Contacts)" ||
               f_objFolder.m_folderPath == "\\(Groups)" ||
               f_objFolder.m_folderPath == "(Birthdays & Anniversaries)" ||
               f_objFolder.m_folderPath == "(My Contacts)" ||
               f_objFolder.m_folderPath == "(Groups)")
            {
                f_objFolder.m_folderPath = f_objFolder.m_folderPath.TrimStart('\\');
                f_objFolder.m_folderPath = f_objFolder.m_folderPath.TrimEnd(')');
                f_objFolder.m_folderPath = f_objFolder.m_folderPath.TrimStart('(');

                f_objFolder.m_strFolderName = f_objFolder.m_strFolderName.TrimEnd(')');
                f_objFolder.m_strFolderName = f_objFolder.m_strFolderName.TrimStart('(');
            }
        }

        /// <summary>
        /// Applies the same character class as the folder-found handler to the path and the name.
        /// The path keeps its backslashes while the name loses them, and empty or null values are
        /// skipped.
        /// </summary>
        public void ReplaceInvalidCharacter(Folder f_objFolder)
        {
            string pattern = "[*:<>\u001C\u001C?\u001C\u001C/|\"#%,\t\r]";
            Regex reg = new Regex(pattern);
            if (!string.IsNullOrEmpty(f_objFolder.m_folderPath))
                f_objFolder.m_folderPath = reg.Replace(f_objFolder.m_folderPath, "_");

            if (!string.IsNullOrEmpty(f_objFolder.m_strFolderName))
            {
                f_objFolder.m_strFolderName = reg.Replace(f_objFolder.m_strFolderName, "_");
                f_objFolder.m_strFolderName = f_objFolder.m_strFolderName.Replace(@"\", "_");
            }

        }

        /// <summary>
        /// Writes one mail as a file under the folder made by SetDirectoryForEML, copying the
        /// temporary EML file or, for EMLX, a converted copy of it. It returns true even when there
        /// is no temporary file to copy. Any exception becomes a failure record through the
        /// export-failure handler and a false result.
        /// </summary>
        private bool CreateEmlFile(Folder f_objFolder, CreateParams f_objParams, Target p_TargetType)
        {
            string strPathForEmail = null;
            string MethodName = "CreateEmlFile";
            bool retVal = false;
            string fileName = null;

            try
            {
                strPathForEmail = SetDirectoryForEML(f_objFolder.m_folderPath);
                Mail objMail = (Mail)f_objParams.objGenericMsgItem;
                FileName = f_objParams.DestinationFileNameWithoutExtension;
                if (p_TargetType == Target.EML)
                    fileName = strPathForEmail + @"\" + FileName + ".eml";
                else
                {
                    // EMLX conversion happens only when the license check passes. Otherwise
                    // fileName stays null, the later File.Copy throws ArgumentNullException, and
                    // the catch records a failure.
                    if (AsposeTotleLicense())
                    {
                        Aspose.Email.MailMessage msg = Aspose.Email.MailMessage.Load(objMail.m_strEMLFilePath);
                        // The converted file is saved next to the source with "x" appended, so
                        // "a.eml" becomes "a.emlx", and m_strEMLFilePath now points to it.
                        objMail.m_strEMLFilePath = objMail.m_strEMLFilePath + "x";
                        msg.Save(objMail.m_strEMLFilePath, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.EmlxFormat));
                        fileName = strPathForEmail + @"\" + FileName + ".emlx";
                    }
                }
                // On a name clash, the suffix is the count of files in the folder whose names
                // start with the name. With only "Offer.eml" the new file is "Offer_1.eml"; with
                // "Offer.eml" and "Offer_1.eml" it is "Offer_2.eml". Any other file starting with
                // the same text also adds to the count.
                if (File.Exists(fileName))
                {
                    int count = Directory.GetFiles(strPathForEmail, FileName + "*").Length;
                    if (p_TargetType == Target.EML)
                        fileName = strPathForEmail + @"\" + FileName + "_" + count + ".eml";
                    else
                        fileName = strPathForEmail + @"\" + FileName + "_" + count + ".emlx";
                }

                if (objMail.m_strEMLFilePath != null && File.Exists(objMail.m_strEMLFilePath))
                {
                    File.Copy(objMail.m_strEMLFilePath, fileName);
                }

                retVal = true;
            }
            catch (Exception ex)
            {
                // ErrorMsg is not set, so the failure report's reason column gets whatever a new
                // ItemInfo holds.
                ItemInfo objItemInfo = new ItemInfo();
                objItemInfo.Subject = FileName;
                objItemInfo.FolderPath = strPathForEmail;
                m_objWriterMgr_eveExportFailure(objItemInfo);
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + ": " + ex.Message + "FileName:" + fileName);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Checks the license file beside the executable through FileProtection; an exception is
        /// logged and gives false.
        /// </summary>
        private bool AsposeTotleLicense()
        {
            FileProtection objValidAssemblies = new FileProtection();
            string LicenseFilename = null;
            bool isValid = false;

            try
            {
                LicenseFilename = Application.StartupPath + @"\unis000.dat";

               isValid = objValidAssemblies.IsValidAsposeLicense(LicenseFilename);

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + @" ===>  ValidateLic  :: " + ex.Message);
            }

            return isValid;
        }

        /// <summary>
        /// Builds the file name for mail, appointment and task items, using f_type from the item
        /// handler rather than the item passed in. Appointments and tasks return their cleaned
        /// subject at once. Mail gathers subject, sender, recipients, one date and an MD5 value,
        /// then formats them by the naming convention in the filter options.
        /// </summary>
        public string GetFileName(CreateParams f_objParams, Folder f_objFolder)
        {
            string subject = string.Empty;
            string d_year = string.Empty;
            string d_date = string.Empty;
            string d_month = string.Empty;
            string d_hour = string.Empty;
            string d_minute = string.Empty;
            string d_second = string.Empty;
            string d_from = string.Empty;
            string d_to = string.Empty;
            string d_cc = string.Empty;
            string MD5 = string.Empty;

            if (f_type == "TORTEZA.SYSMESSAGINGITEMS.MAIL")
            {
                MailManipulator objMailManipulator = new MailManipulator();
                Mail objMail = (Mail)f_objParams.objGenericMsgItem;
                // The MD5 value and the To and CC lists are read for every mail, though only the
                // MD5 and From_To_Cc conventions use them. Loading the EML throws if the temporary
                // file is missing, which ends the item in the handler's catch.
                MD5 = objMailManipulator.GetMD5Value(objMail);
                Aspose.Email.MailMessage objMM = new Aspose.Email.MailMessage();
                objMM = Aspose.Email.MailMessage.Load(objMail.m_strEMLFilePath);

                // Recipient strings are joined with single spaces and the trailing space is
                // removed, so two entries give "first second".
                for (int i = 0; i < objMM.To.Count; i++)
                    d_to += objMM.To[i]?.ToString()+" ";
                if(!string.IsNullOrEmpty(d_to))
                    d_to = d_to.Remove(d_to.Length - 1, 1);

                for (int i = 0; i < objMM.CC.Count; i++)
                    d_cc += objMM.CC[i]?.ToString()+" ";
                if (!string.IsNullOrEmpty(d_cc))
                    d_cc = d_cc.Remove(d_cc.Length - 1, 1);

                subject = replaceInvalidCharachter(objMail.Subject);

                d_from = replaceInvalidCharachter(objMail.SenderName);

                // Takes the first date that differs from both string forms of DateTime.MinValue
                // checked here: SentOn, then ReceivedDateTime, then LastModificationTime, else
                // CreationTime. Parts are not zero-padded, so day 5 and hour 9 give "5" and "9".
                if (objMail.SentOn.ToString() != "1/1/0001 12:00:00 AM" && objMail.SentOn.ToString() != "01-01-0001 12:00:00 AM")
                {
                    d_year = ((objMail.SentOn.Year).ToString());
                    d_date = ((objMail.SentOn.Day).ToString());
                    d_month = ((objMail.SentOn.Month).ToString());
                    d_hour = ((objMail.SentOn.Hour).ToString());
                    d_minute = ((objMail.SentOn.Minute).ToString());
                    d_second = ((objMail.SentOn.Second).ToString());
                }
                else if (objMail.ReceivedDateTime.ToString() != "1/1/0001 12:00:00 AM" && objMail.ReceivedDateTime.ToString() != "01-01-0001 12:00:00 AM")
                {
                    d_year = ((objMail.ReceivedDateTime.Year).ToString());
                    d_date = ((objMail.ReceivedDateTime.Day).ToString());
                    d_month = ((objMail.ReceivedDateTime.Month).ToString());
                    d_hour = ((objMail.ReceivedDateTime.Hour).ToString());
                    d_minute = ((objMail.ReceivedDateTime.Minute).ToString());
                    d_second = ((objMail.ReceivedDateTime.Second).ToString());
                }
                else if (objMail.LastModificationTime.ToString() != "1/1/0001 12:00:00 AM" && objMail.LastModificationTime.ToString() != "01-01-0001 12:00:00 AM")
                {
                    d_year = ((objMail.LastModificationTime.Year).ToString());
                    d_date = ((objMail.LastModificationTime.Day).ToString());
                    d_month = ((objMail.LastModificationTime.Month).ToString());
                    d_hour = ((objMail.LastModificationTime.Hour).ToString());
                    d_minute = ((objMail.LastModificationTime.Minute).ToString());
                    d_second = ((objMail.LastModificationTime.Second).ToString());
                }
                else
                {
                    d_year = ((objMail.CreationTime.Year).ToString());
                    d_date = ((objMail.CreationTime.Day).ToString());
                    d_month = ((objMail.CreationTime.Month).ToString());
                    d_hour = ((objMail.CreationTime.Hour).ToString());
                    d_minute = ((objMail.CreationTime.Minute).ToString());
                    d_second = ((objMail.CreationTime.Second).ToString());
                }
            }
            else if (f_type == "TORTEZA.SYSMESSAGINGITEMS.APPOINTMENTITEM")
            {
                AppointmentItem objApptItem = (AppointmentItem)f_objParams.objGenericMsgItem;
                subject = replaceInvalidCharachter(objApptItem.Subject);

                if (subject.EndsWith("\\"))
                    subject = subject.Remove(subject.Length - 1, 1);
                // Appointment and task names skip the naming conventions and the length limits
                // below.
                return subject;
            }
            else if (f_type == "TORTEZA.SYSMESSAGINGITEMS.TASKITEM")
            {
                TaskItem objTaskItem = (TaskItem)f_objParams.objGenericMsgItem;
                subject = replaceInvalidCharachter(objTaskItem.Subject);

                if (subject.EndsWith("\\"))
                    subject = subject.Remove(subject.Length - 1, 1);
                return subject;
            }



            if (subject.EndsWith("\\"))
                subject = subject.Remove(subject.Length - 1, 1);

            // A subject longer than 200 characters is cut to its first 100. Subjects of 101 to 200
            // characters pass through here, and the final 100-character limit then caps the whole
            // name.
            if (subject.Length > 200)
            {
                subject = subject.Substring(0, 100);
            }

            // The conventions are checked one after another and at most one matches. If none does,
            // FileName keeps the previous item's name. For example, Subject_Date_DD_MM_YYYY with
            // subject "Plan", day 5 and month 3 gives "Plan_5_3_" followed by the year.
            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.Subject)
            {
                FileName = subject;

            }
            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.Subject_Date_DD_MM_YYYY)
            {
                FileName = subject + "_" + d_date + "_" + d_month + "_" + d_year;

            }
            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.From_Subject_DateYYYY_MM_DD)
            {
                FileName = d_from + "_" + subject + "_" + d_year + "_" + d_month + "_" + d_date;
            }
            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.Date_DD_MM_YYYY_From_Subject)
            {
                FileName = d_date + "_" + d_month + "_" + d_year + "_" + d_from + "_" + subject;
            }
            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.Date_MM_DD_YYYY_From_Subject)
            {
                FileName = d_month + "_" + d_date + "_" + d_year + "_" + d_from + "_" + subject;
            }
            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.Date_YYYY_MM_DD_From_Subject)
            {
                FileName = d_year + "_" + d_month + "_" + d_date + "_" + d_from + "_" + subject;
            }
            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.Date_YYYY_MM_DD_Subject)
            {
                FileName = d_year + "_" + d_month + "_" + d_date + "_" + subject;
            }






            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.Subject_Date_DD_MM_YYYY_HH_MM_SS)
            {
                FileName = subject + "_" + d_date + "_" + d_month + "_" + d_year + "_" + d_hour + "_" + d_minute + "_" + d_second;
            }
            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.From_Subject_Date_YYYY_MM_DD_HH_MM_SS)
            {
                FileName = d_from + "_" + subject + "_" + d_year + "_" + d_month + "_" + d_date + "_" + d_hour + "_" + d_minute + "_" + d_second;
            }
            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.Date_DD_MM_YYYY_HH_MM_SS_From_Subejct)
            {
                FileName = d_date + "_" + d_month + "_" + d_year + "_" + d_hour + "_" + d_minute + "_" + d_second + "_" + d_from + "_" + subject;
            }
            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.Date_YYYY_MM_DD_HH_MM_SS_From_Subject)
            {
                FileName = d_year + "_" + d_month + "_" + d_date + "_" + d_hour + "_" + d_minute + "_" + d_second + "_" + d_from + "_" + subject;
            }
            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.Date_MM_DD_YYYY_HH_MM_SS_Subject_From)
            {
                FileName = d_month + "_" + d_date + "_" + d_year + "_" + d_hour + "_" + d_minute + "_" + d_second + "_" + subject + "_" + d_from;
            }
            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.Date_YYYY_MM_DD_HH_MM_SS_Subject)
            {
                FileName = d_year + "_" + d_month + "_" + d_date + "_" + d_hour + "_" + d_minute + "_" + d_second + "_" + subject;
            }

            // Uses the MailManipulator MD5 value computed above.
            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.MD5)
            {
                FileName = MD5;
            }

            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.From_To_Cc)
            {
                FileName = d_from + "_" + d_to + "_" + d_cc;
            }

            // Numbers restart at 1 on each change of folder name. Items arriving from folders A,
            // A, B, A get 1, 2, 1, 1, because returning to A is also a change.
            if (m_objThreadData.FilterOptions.NamingConventionFormat == NamingConvention.Auto_Increment)
            {
                string FoldName = f_objFolder.m_strFolderName;
                if (DFolderName != FoldName)
                {
                    FileNameAutoCount = 1;
                    DFolderName = FoldName;
                }
                FileName = FileNameAutoCount.ToString();
                FileNameAutoCount++;
            }
            // The final name is cleaned and cut to 100 characters. Backslashes survive cleaning,
            // so a subject holding one still forms a subfolder when the writer joins the name to a
            // path.
            FileName = replaceInvalidCharachter(FileName);
            if (FileName.Length > 100)
                FileName = FileName.Substring(0, 100);

            return FileName;
        }

        /// <summary>
        /// Joins the cleaned folder path directly to DestFolderPath with no separator, so the
        /// argument is expected to begin with a backslash. On failure, the destination root is
        /// returned.
        /// </summary>
        private string CreateDirectory(string p_strFolderPath)
        {
            string folderPath = null;
            string MethodName = "CreateDirectory";

            try
            {
                folderPath = replaceInvalidCharachter(p_strFolderPath);
                folderPath = m_objThreadData.DestFolderPath + folderPath;
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
            }
            catch (Exception ex)
            {
                folderPath = m_objThreadData.DestFolderPath;
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + ": " + ex.Message);
            }

            return folderPath;
        }

        /// <summary>
        /// Creates the output folder for an item below the thread's destination and returns it. A
        /// null or empty path returns null without creating anything, and any failure returns the
        /// destination root.
        /// </summary>
        private string SetDirectoryForEML(string p_strFolderPath)
        {
            string folderPath = null;
            string MethodName = "SetDirectoryForEML";

            try
            {
                if (!string.IsNullOrEmpty(p_strFolderPath))
                {
                    folderPath = replaceInvalidCharachter(p_strFolderPath);
                    folderPath = m_objThreadData.DestFolderPath + @"\" + folderPath;
                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }
                }

            }
            catch (Exception ex)
            {
                folderPath = m_objThreadData.DestFolderPath;
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + ": " + ex.Message);
            }

            return folderPath;
        }
        /// <summary>
        /// Sum of Size over every successfully written item; GetFileSize converts it to megabytes
        /// for the final file record.
        /// </summary>
        long m_lngExportedBytes = 0;
        /// <summary>
        /// Replaces each invalid file-name or path character with "_", except the directory
        /// separator. So "a:b\c" becomes "a_b\c", and nested paths keep their levels.
        /// </summary>
        private string replaceInvalidCharachter(String path)
        {
            string regexSearch = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
            foreach (Char c in regexSearch)
            {
                if (c != Path.DirectorySeparatorChar)
                    path = path.Replace(c.ToString(), "_");
            }

            return path;
        }

        /// <summary>
        /// Runs one full conversion from run settings cast to ExportThreadParams. Order matters:
        /// stopwatch and thread data first, then the reader, then the writer (which may move
        /// DestFolderPath), then the reports, then the scan. A failed reader or writer setup
        /// returns early with nothing reported, though the finally block still runs.
        /// </summary>
        public void StartMigration(object p_objThread)
        {
            string MethodName = "StartMigration";
            ScanParams objScanParams = null;
            float fSizeInMB = 0;
            try
            {
                m_objStopWatch = new Stopwatch();
                m_objStopWatch.Start();
                m_objThreadData = (ExportThreadParams)p_objThread;

                if (!InitializeReader())
                {
                    return;
                }

                if (!InitializeWriter())
                {
                    return;
                }

                // Reports are created after InitializeWriter, so they land in the unique output
                // folder it may have created.
                createFolderReport();
                LicenceClass.CreateLicenceDetailsReport();
                bool bFolderScan = false;
                if (m_objReaderMgr != null)
                {
                    objScanParams = new ScanParams();
                    objScanParams.m_objGetParams = new GetParams();
                    objScanParams.m_objGetParams.AttachFilter = new AttachFilterOptions();
                    // Only NSF sources get a mode, a scan type and filters; for any other source
                    // the ScanParams keep their default values.
                    if (m_SourceType == Source.NSF)
                    {
                        objScanParams.m_objMode = TORTEZA.MailExaminerCommon.Mode.NSF;
                        objScanParams.m_objScanType = ScanType.EMAIL;
                        objScanParams.m_objGetParams.AttachFilter = new AttachFilterOptions();
                        objScanParams.m_objGetParams.AttachFilter.ExcludeAll = false;
                        objScanParams.m_objGetParams.ObjectFilter
                            = GetFilterOption(m_objThreadData.FilterOptions);
                        objScanParams.m_objGetParams.m_IsNamesFileAdded
                            = MessageClass.bIsNamesFilePathAdded;
                        objScanParams.m_objGetParams.m_NamesFilePath
                            = MessageClass.strNamesFilePath;
                    }

                    // The StartScan result is passed on as the IsExported flag of the final file
                    // record.
                    bFolderScan = m_objReaderMgr.StartScan(objScanParams);
                }



                // The size comes from m_lngExportedBytes, not from the file at this path.
                fSizeInMB = GetFileSize(m_CurrentFilePath);
                long lngElapsedMs = m_objStopWatch.ElapsedMilliseconds;
                long TimeInSeconds = Convert.ToInt64(lngElapsedMs / 1000);
                m_objStopWatch.Stop();


                // A run stopped by StopReader or a full drive skips the final record.
                if (!m_bPause)
                    updateFinalProgressbar(m_CurrentFilePath, TimeInSeconds, fSizeInMB, bFolderScan);

                m_objReaderMgr.ReleaseReader();
                // The WCF route closes the hosted writer, waits 10 seconds, then stops the host.
                // The in-process route releases the writer manager instead.
                if ((m_objServiceManager != null) && m_objServiceManager.m_Use64BitProcess && (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion.ToString() == ExchangeVer.Exchange_Server_2003.ToString()))))
                {
                    m_objServiceManager.CloseWriterObj();
                    Thread.Sleep(10000);
                    m_objServiceManager.StopWCFService();
                }
                else
                {
                    m_objWriterMgr.Release();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
            finally
            {
                // Report streams are closed whatever happened. The WCF host is stopped again here,
                // so on a normal run StopWCFService is called twice.
                if (m_objExportReport != null)
                {
                    m_objExportReport.Close();
                }
                if (m_objFolderReport != null)
                {
                    m_objFolderReport.Close();
                }

                if ((m_objServiceManager != null) && m_objServiceManager.m_Use64BitProcess && (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion.ToString() == ExchangeVer.Exchange_Server_2003.ToString()))))
                {
                    if (m_objServiceManager != null)
                        m_objServiceManager.StopWCFService();
                }
            }
        }

        /// <summary>
        /// Get reader object from reader manager class
        /// </summary>
        /// <returns>true/false</returns>
        private bool InitializeReader()
        {
            string MethodName = "InitiazeReader";
            bool retVal = false;
            CreateParam objCreateParam = null;
            string ReaderPath = "";

            try
            {

                // Slot 0 receives the create parameters, and for NSF slot 1 a fixed identifier
                // string.
                object[] objReaderParams = new object[2];

                if (m_SourceType == Source.NSF)
                {
                    // A selected server mailbox passes the server name and password. A local file
                    // gets a plain NSFCreateParam, with the password set only when one was given.
                    if (m_objThreadData.m_ISDominoMailBoxSelected)
                    {
                        ReaderPath = m_objThreadData.SourceFilePath;
                        objCreateParam = new NSFCreateParam(true, m_objThreadData.DominoServerName, m_objThreadData.DominoClientPassword);
                    }
                    else
                    {
                        ReaderPath = m_objThreadData.SourceFilePath;
                       
                        objCreateParam = new NSFCreateParam();
                        if (!string.IsNullOrEmpty(m_objThreadData.DominoClientPassword))
                            ((NSFCreateParam)objCreateParam).DominoClientPassword
                                = m_objThreadData.DominoClientPassword;
                    }


                    objReaderParams[1] = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";
                }
                else
                {

                }

                // Sets the path and mailbox name that every event and report file uses for the
                // rest of the run.
                m_CurrentFilePath = ReaderPath;
                m_strMailboxName = Path.GetFileName(m_CurrentFilePath);
                objCreateParam.m_strSourcePath = ReaderPath;
                // The reader works in a temporary folder beside the running assembly, created here
                // if missing.
                objCreateParam.m_strDestinationPath
                              = Path.GetDirectoryName
                                    (Assembly.GetExecutingAssembly().Location)
                                            + @"\" + ResourceFile.TEMP_FOLDER_NAME;

                objCreateParam.m_IsDemoVersion = m_IsDemoVersion;

                if (!Directory.Exists(objCreateParam.m_strDestinationPath))
                    Directory.CreateDirectory(objCreateParam.m_strDestinationPath);

                objReaderParams[0] = objCreateParam;

                // A false result from the reader manager ends setup with false, and StartMigration
                // stops before any writer is made.
                if (!m_objReaderMgr.IntializeReader(objReaderParams))
                {
                    return retVal;
                }

                retVal = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Get writer object from writer mananger
        /// </summary>
        /// <returns>true/false</returns>
        private bool InitializeWriter()
        {
            // MethodName is empty, so errors from this method are logged without a method name.
            string MethodName = "";
            bool retVal = false;
            CreateWriterParams objWriterParams = null;
            CreateWriterParams objCreateCalWriterParams = null;
            CreateWriterParams objCreateVcardParams = null;
            string strPath = "";
            string strWriterClass = "";
            string strRunningVersion = "";
            string strDllName = "";

            try
            {
                object[] objWriterParam = new object[1];
                object[] objCalWriterParam = new object[1];
                object[] objContactWriterParam = new object[1];

                objWriterParams = new CreateWriterParams();
                objCreateCalWriterParams = new CreateWriterParams();
                objCreateVcardParams = new CreateWriterParams();

                // A new service manager each run. The 64-bit flag is looked up only for PST or
                // Exchange_Server_2003 targets and otherwise keeps its default. strRunningVersion
                // is filled by the same call and later picks the PST size limit.
                m_objServiceManager = new WCFSeviceManager();
                if ((m_TargetType == Target.PST) || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion.ToString() == ExchangeVer.Exchange_Server_2003.ToString())))
                {
                    m_objServiceManager.m_Use64BitProcess = MessageClass.CheckOutlookIs64Bit(ref strRunningVersion);
                }

                #region Configration of Writer Parmas

                if (m_TargetType == Target.PST)
                {
                    #region Condition For only Pst file

                    // Separate PST per source: the name follows the source file and gets "(1)",
                    // "(2)" and so on until it is unused, so a taken "box.pst" gives "box(1).pst".
                    if (!m_objThreadData.FilterOptions.ISMergePST)
                    {
                        strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + ".pst";
                        int i = 1;
                        while (File.Exists(strPath))
                        {
                            strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + "(" + i++ + ").pst";
                        }
                        objWriterParams.p_strPath = strPath;

                        objWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.NEW;

                        // Split size is Splitlimit in megabytes, or in gigabytes for any other
                        // SplitType. For example, 5 with "MB" gives 5,242,880 bytes, and 2
                        // otherwise gives 2,147,483,648 bytes.
                        if (m_objThreadData.FilterOptions.ISSplitPST)
                        {
                            if (m_objThreadData.FilterOptions.SplitType == "MB")
                                objWriterParams.SizeLimit = m_objThreadData.FilterOptions.Splitlimit * 1048576L;
                            else
                                objWriterParams.SizeLimit = m_objThreadData.FilterOptions.Splitlimit * 1024L * 1024 * 1024;
                        }
                        else
                        {
                            // Without splitting, version strings "11.0" and "12.0" get 18 GiB
                            // (19,327,352,832 bytes). Every other value, or no value, gets 48 GiB
                            // (51,539,607,552 bytes).
                            if (!string.IsNullOrEmpty(strRunningVersion))
                            {
                                switch (strRunningVersion)
                                {
                                    case "11.0":
                                    case "12.0":
                                        objWriterParams.SizeLimit = 18L * 1024 * 1024 * 1024; // upto 18 GB
                                        break;
                                    case "14.0":
                                    case "15.0":
                                    case "16.0":
                                        objWriterParams.SizeLimit = 48L * 1024 * 1024 * 1024;// upto 48 GB
                                        break;
                                    default:
                                        objWriterParams.SizeLimit = 48L * 1024 * 1024 * 1024;
                                        break;
                                }
                            }
                            else
                            {
                                objWriterParams.SizeLimit = 48L * 1024 * 1024 * 1024;//48 GB
                            }
                        }

                        objWriterParam[0] = objWriterParams;
                    }
                    else
                    {
                        // Merge mode writes every source into one fixed-name PST in the
                        // destination. It appends when the file exists and creates it otherwise,
                        // with the same size-limit rules as above.
                        strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(@"PrinoVex") + ".pst";

                        if (File.Exists(strPath))
                        {

                            objWriterParams.p_strPath = strPath;
                            objWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.APPEND;
                        }


                        else
                        {
                            objWriterParams.p_strPath = strPath;
                            objWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.NEW;
                        }

                        if (m_objThreadData.FilterOptions.ISSplitPST)
                        {
                            if (m_objThreadData.FilterOptions.SplitType == "MB")
                                objWriterParams.SizeLimit = m_objThreadData.FilterOptions.Splitlimit * 1048576L;
                            else
                                objWriterParams.SizeLimit = m_objThreadData.FilterOptions.Splitlimit * 1024L * 1024 * 1024;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(strRunningVersion))
                            {
                                switch (strRunningVersion)
                                {
                                    case "11.0":
                                    case "12.0":
                                        objWriterParams.SizeLimit = 18L * 1024 * 1024 * 1024; // upto 18 GB
                                        break;
                                    case "14.0":
                                    case "15.0":
                                    case "16.0":
                                        objWriterParams.SizeLimit = 48L * 1024 * 1024 * 1024;// upto 48 GB
                                        break;
                                    default:
                                        objWriterParams.SizeLimit = 48L * 1024 * 1024 * 1024;
                                        break;
                                }
                            }
                            else
                            {
                                objWriterParams.SizeLimit = 48L * 1024 * 1024 * 1024;//48 GB
                            }
                        }

                        objWriterParam[0] = objWriterParams;
                    }

                    #endregion
                }

                else if (m_TargetType == Target.DOCX || m_TargetType == Target.DOC)
                {
                    // Folder targets get a folder named after the source, suffixed "(1)", "(2)"
                    // until unused. Both DestinationFolderPath and the thread's DestFolderPath
                    // move to it, so item folders and reports go inside.
                    strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath);
                    int i = 1;
                    while (Directory.Exists(strPath))
                    {
                        strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + "(" + i++ + ")";

                    }
                    DestinationFolderPath = strPath;
                    m_objThreadData.DestFolderPath = strPath;
                    objWriterParams.p_strPath = strPath;
                    objWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.NEW;

                    // SizeLimit comes from the SizeLimit app setting; when the key is absent,
                    // Convert.ToInt64 turns the null string into 0.
                    objWriterParams.SizeLimit
                        = Convert.ToInt64(ConfigurationManager.AppSettings["SizeLimit"]);

                    if (m_TargetType == Target.DOCX)
                        objWriterParams.objWriterSubTypes = TORTEZA.Writer.SysWriterCommon.WriterSubTypes.DOCUMNET_DOCX_Type;
                    else
                        objWriterParams.objWriterSubTypes = TORTEZA.Writer.SysWriterCommon.WriterSubTypes.DOCUMNET_DOC_Type;

                    objWriterParam[0] = objWriterParams;
                }

                else if (m_TargetType == Target.TXT)
                {
                    strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath);
                    int i = 1;
                    while (Directory.Exists(strPath))
                    {
                        strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + "(" + i++ + ")";
                    }
                    DestinationFolderPath = strPath;
                    m_objThreadData.DestFolderPath = strPath;
                    objWriterParams.p_strPath = strPath;
                    objWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.NEW;

                    objWriterParams.SizeLimit
                        = Convert.ToInt64(ConfigurationManager.AppSettings["SizeLimit"]);
                    objWriterParam[0] = objWriterParams;
                }

                else if (m_TargetType == Target.MBOX)
                {
                    strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath);
                    int i = 1;
                    while (Directory.Exists(strPath))
                    {
                        strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + "(" + i++ + ")";
                    }
                    DestinationFolderPath = strPath;
                    // MBOX writes one file named after the source inside the new folder, so source
                    // "box.nsf" gives "...\box\box.mbox".
                    strPath = strPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + ".mbox" ;
                    m_objThreadData.DestFolderPath = DestinationFolderPath;
                    objWriterParams.p_strPath = strPath;
                    objWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.NEW;

                    objWriterParams.SizeLimit
                        = Convert.ToInt64(ConfigurationManager.AppSettings["SizeLimit"]);
                    objWriterParam[0] = objWriterParams;
                }


                else if (m_TargetType == Target.PDF)
                {
                    strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath);
                    int i = 1;
                    while (Directory.Exists(strPath))
                    {
                        strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + "(" + i++ + ")";
                    }
                    DestinationFolderPath = strPath;
                    m_objThreadData.DestFolderPath = strPath;
                    objWriterParams.p_strPath = strPath;
                    objWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.NEW;

                    objWriterParams.SizeLimit
                        = Convert.ToInt64(ConfigurationManager.AppSettings["SizeLimit"]);
                    objWriterParam[0] = objWriterParams;
                }
                else if (m_TargetType == Target.HTML)
                {
                    strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath);
                    int i = 1;
                    while (Directory.Exists(strPath))
                    {
                        strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + "(" + i++ + ")";
                    }
                    DestinationFolderPath = strPath;
                    m_objThreadData.DestFolderPath = strPath;
                    objWriterParams.p_strPath = strPath;
                    objWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.NEW;

                    objWriterParams.SizeLimit
                        = Convert.ToInt64(ConfigurationManager.AppSettings["SizeLimit"]);
                    objWriterParam[0] = objWriterParams;
                }

                else if (m_TargetType == Target.CSV || m_TargetType == Target.GoogleCSV)
				{
					strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath);
					int i = 1;
					while (Directory.Exists(strPath))
					{
						strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + "(" + i++ + ")";
					}
					DestinationFolderPath = strPath;
					m_objThreadData.DestFolderPath = strPath;
					objWriterParams.p_strPath = strPath;
					objWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.NEW;

					objWriterParams.SizeLimit
						= Convert.ToInt64(ConfigurationManager.AppSettings["SizeLimit"]);
					objWriterParam[0] = objWriterParams;
				}

				else if (m_TargetType == Target.MSG)
                {
                    strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath);
                    int i = 1;
                    while (Directory.Exists(strPath))
                    {
                        strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + "(" + i++ + ")";
                    }
                    DestinationFolderPath = strPath;
                    m_objThreadData.DestFolderPath = strPath;
                    objWriterParams.p_strPath = strPath;
                    objWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.NEW;

                    objWriterParams.SizeLimit
                        = Convert.ToInt64(ConfigurationManager.AppSettings["SizeLimit"]);

                    objWriterParam[0] = objWriterParams;
                }
                else if (m_TargetType == Target.OFFICE365)
                {

                    // Target.OFFICE365 credentials are copied into new objects; impersonation also
                    // passes the SamAccountName of the mailbox to write.
                    CreateMailboxWriterParams objCreateMailboxParams = new CreateMailboxWriterParams();
                    objCreateMailboxParams.userInfo = new GenericUserInfo();
                    objCreateMailboxParams.tempPath = System.IO.Path.GetDirectoryName
                          (System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\" + ResourceFile.TEMP_FOLDER_NAME;
                    if (m_objThreadData.m_ISOffice365UserImpersonation)
                    {
                        ExchangeUserCredentials objExchUsrCred = new ExchangeUserCredentials();
                        objExchUsrCred.UserAdmin = new Credentials(m_objThreadData.m_objExchUsrCredentials.UserAdmin.UserName, m_objThreadData.m_objExchUsrCredentials.UserAdmin.Password);
                        objExchUsrCred.SamAccountName = m_objThreadData.m_objExchUsrCredentials.SamAccountName;
                        objCreateMailboxParams.userInfo = objExchUsrCred;
                        objCreateMailboxParams.ISOffice365UserImpersonation = true;
                    }
                    else
                    {
                        ExchangeUserCredentials objExchUsrCred = new ExchangeUserCredentials();
                        objExchUsrCred.UserAdmin = new Credentials(m_objThreadData.m_objExchUsrCredentials.UserAdmin.UserName, m_objThreadData.m_objExchUsrCredentials.UserAdmin.Password);
                        objCreateMailboxParams.userInfo = objExchUsrCred;
                        objCreateMailboxParams.ISOffice365UserImpersonation = false;
                    }
                    objWriterParam[0] = objCreateMailboxParams;

                }
                else if (m_TargetType == Target.EXCHANGE)
                {
                    CreateMailboxWriterParams objCreateMailboxParams = new CreateMailboxWriterParams();
                    objCreateMailboxParams.tempPath = System.IO.Path.GetDirectoryName
                         (System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\" + ResourceFile.TEMP_FOLDER_NAME;
                    // For Exchange_Server_2003, the server name and SMTP address are looked up
                    // through ADOperations from SamAccountName. Other versions use SamAccountName
                    // itself as the SMTP address. objExchUsrCred is the thread data's own object,
                    // so these values are written back into it.
                    if (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion.ToString() == ExchangeVer.Exchange_Server_2003.ToString())
                    {
                        ADOperations objAD = new ADOperations();
                        ExchangeUserCredentials objExchUsrCred = m_objThreadData.m_objExchUsrCredentials;
                        objCreateMailboxParams.userInfo = new GenericUserInfo();
                        objExchUsrCred.SamAccountName = m_objThreadData.m_objExchUsrCredentials.SamAccountName;
                        objExchUsrCred.exchServerName = objAD.getExchServerName(objExchUsrCred.SamAccountName);
                        // Logs the resolved server name at Error level.
                        m_objLogFile.Error(CLASS_NAME + "ServerName: " + objExchUsrCred.exchServerName);
                        objExchUsrCred.UserSMTPAdd = objAD.getUserSMTPAddress(objExchUsrCred.SamAccountName);
                        objCreateMailboxParams.userInfo = objExchUsrCred;
                        objWriterParam[0] = objCreateMailboxParams;
                    }
                    else
                    {
                        ExchangeUserCredentials objExchUsrCred = m_objThreadData.m_objExchUsrCredentials;
                        objCreateMailboxParams.userInfo = new GenericUserInfo();
                        objExchUsrCred.SamAccountName = m_objThreadData.m_objExchUsrCredentials.SamAccountName;
                        objExchUsrCred.UserSMTPAdd = m_objThreadData.m_objExchUsrCredentials.SamAccountName;
                        objCreateMailboxParams.userInfo = objExchUsrCred;
                        objWriterParam[0] = objCreateMailboxParams;
                    }
                }
                else if (m_TargetType == Target.EML || m_TargetType == Target.EMLX)
                {
                    // EML and EMLX get a unique folder like the other file targets, created here
                    // at once. Only DestFolderPath moves to it; DestinationFolderPath is not set
                    // in this branch.
                    strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath);
                    int i = 1;
                    while (Directory.Exists(strPath))
                    {
                        strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + "(" + i++ + ")";
                    }
                    Directory.CreateDirectory(strPath);
                    m_objThreadData.DestFolderPath = strPath;
                    strPath = strPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + ".eml";
                    objWriterParams.p_strPath = strPath;
                    objWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.NEW;

                    objWriterParams.SizeLimit
                        = Convert.ToInt64(ConfigurationManager.AppSettings["SizeLimit"]);

                    objWriterParam[0] = objWriterParams;
                }

                else
                {
                }



                //To Avoid getting empty  PST Files while converting mail with domain
                if (m_TargetType != Target.EML && m_TargetType != Target.EMLX && m_TargetType != Target.vCard && m_TargetType != Target.ICS)
                {
                    // On the 64-bit route, the WCF host executable beside the assembly is started,
                    // 30 seconds pass, and the writer class and DLL named for the target are
                    // created inside the host. Otherwise the writer manager builds the writer in
                    // process. A failure on either path returns false.
                    if (m_objServiceManager.m_Use64BitProcess && (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion.ToString() == ExchangeVer.Exchange_Server_2003.ToString()))))
                    {
                        string strWCFPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\MailMigrationWCFServiceHost.exe";
                        m_objServiceManager.StartWCFService(strWCFPath);
                        Thread.Sleep(30000);
                        if (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion.ToString() == ExchangeVer.Exchange_Server_2003.ToString()))
                        {
                            m_objWriterMgr.GetClassNameFromWriterXMLFile(m_TargetType.ToString(), out strWriterClass, out strDllName, ExchangeVer.Exchange_Server_2003.ToString());
                        }
                        else
                            m_objWriterMgr.GetClassNameFromWriterXMLFile(m_TargetType.ToString(), out strWriterClass, out strDllName);

                        string filename = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + strDllName;
                        if (!m_objServiceManager.CreateWriterObj(filename, strWriterClass, objWriterParam))
                        {
                            return retVal;
                        }
                        else
                        {
                            retVal = true;
                        }

                    }
                    else
                    {
                        if (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion.ToString() == ExchangeVer.Exchange_Server_2003.ToString()))
                        {
                            if (!m_objWriterMgr.GetWriter(objWriterParam, m_TargetType.ToString(), ExchangeVer.Exchange_Server_2003.ToString()))
                            {
                                return retVal;
                            }
                        }
                        else if (!m_objWriterMgr.GetWriter(objWriterParam, m_TargetType.ToString(), ""))
                        {
                            return retVal;
                        }
                        retVal = true;
                    }
                }



                // With calendars selected, an ICS writer is added. Its folder is chosen under
                // DestFolderPath, which for folder targets is already the new output folder, so
                // the file sits one level deeper, as in "...\box\box\box.ics".
                if (m_objThreadData.FilterOptions.CalendarSelected)
                {
                    strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath);

                    int i = 1;
                    while (Directory.Exists(strPath))
                    {
                        strPath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + "(" + i++ + ")";
                    }
                    strPath = strPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + ".ics";

                    objCreateCalWriterParams.p_strPath = strPath;
                    objCreateCalWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.NEW;

                    objCreateCalWriterParams.SizeLimit
                        = Convert.ToInt64(ConfigurationManager.AppSettings["SizeLimit"]);

                    objCalWriterParam[0] = objCreateCalWriterParams;

                    if (!m_objWriterMgr.GetWriterForCalendar(objCalWriterParam, "ICS", ""))
                    {
                        return false;
                    }
                    retVal = true;
                }

                // With contacts selected, a vCard writer is rooted at the current DestFolderPath.
                // Either extra writer failing makes setup return false.
                if (m_objThreadData.FilterOptions.ContactSelected)
                {
                    strPath = m_objThreadData.DestFolderPath;

                    objCreateVcardParams.p_strPath = strPath;
                    objCreateVcardParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.NEW;

                    objCreateVcardParams.SizeLimit
                        = Convert.ToInt64(ConfigurationManager.AppSettings["SizeLimit"]);

                    objContactWriterParam[0] = objCreateVcardParams;

                    if (!m_objWriterMgr.GetWriterForContact(objContactWriterParam, "VCARD", ""))
                    {
                        return false;
                    }

                    retVal = true;
                }
                else
                    retVal = true;


                #endregion

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Copies the user's filter options into the reader's FilterOption. That covers date ranges
        /// per item type, duplicate-contact settings, SMTP and CSV options, folder mapping,
        /// included folders and the selected item types. A null argument returns a FilterOption
        /// with its defaults.
        /// </summary>
        public FilterOption GetFilterOption(FilterOptions p_objFilterOptions)
        {
            FilterOption objDateFilterParams = new FilterOption();
            try
            {
                if (p_objFilterOptions != null)
                {

                    objDateFilterParams.bAllDocument = p_objFilterOptions.AllDocs;
                    objDateFilterParams.bInternetHeader = p_objFilterOptions.InetHeader;
                    objDateFilterParams.bIsEncryption = p_objFilterOptions.RemoveEncryption;
                    objDateFilterParams.bIsHTML = p_objFilterOptions.HTMLFormatting;

                    objDateFilterParams.bIsDockLink = p_objFilterOptions.DockLinks;

                    objDateFilterParams.bIsEmailFilter = p_objFilterOptions.EmailDateFilter;
                    objDateFilterParams.bIsCalFilter = p_objFilterOptions.CalendarDateFilter;
                    objDateFilterParams.bIsTaskFilter = p_objFilterOptions.TaskDateFilter;

                    objDateFilterParams.ObjDateMailFrom = p_objFilterOptions.EmailFrom;
                    objDateFilterParams.ObjDateMailTo = p_objFilterOptions.EmailTo;

                    objDateFilterParams.ObjDateCalFrom = p_objFilterOptions.CalFrom;
                    objDateFilterParams.ObjDateCalTo = p_objFilterOptions.CalTo;

                    objDateFilterParams.ObjDateTaskFrom = p_objFilterOptions.TaskFrom;
                    objDateFilterParams.ObjDateTaskTo = p_objFilterOptions.TaskTo;

                    objDateFilterParams.bIsJournalFilter = p_objFilterOptions.JournalDateFilter;
                    objDateFilterParams.ObjJournalFrom = p_objFilterOptions.JournalFrom;
                    objDateFilterParams.ObjJournalTo = p_objFilterOptions.JournalTo;

                    objDateFilterParams.bIsExcludeDupContacts = p_objFilterOptions.IsExcludDupContacts;
                    objDateFilterParams.DupContactFields = p_objFilterOptions.DupContactFields;

                    objDateFilterParams.bIsSetSMTP = p_objFilterOptions.SetSMTP;
                    objDateFilterParams.SMTPFormat = p_objFilterOptions.SMTPFormat;
                    objDateFilterParams.DomainName = p_objFilterOptions.DomainName;

                    objDateFilterParams.bIsAddCSV = p_objFilterOptions.AddCSV;
                    objDateFilterParams.CSVFilePath = p_objFilterOptions.CSVFilePath;
                    objDateFilterParams.CSVDictionary = p_objFilterOptions.CSVDictionary;
                    objDateFilterParams.bIsFolderMapping = p_objFilterOptions.FolderMapping;
                    objDateFilterParams.objMapFoldDictionary = p_objFilterOptions.objMapFoldDictionary;

                    objDateFilterParams.bIsIncludeFolder = p_objFilterOptions.bIsIncludeFold;
                    objDateFilterParams.IncludeFoldList = p_objFilterOptions.IncludeFolderList;



                    // Duplicate-contact exclusion compares on Email1Address when no field was chosen.
                    if (objDateFilterParams.bIsExcludeDupContacts && (objDateFilterParams.DupContactFields == null || objDateFilterParams.DupContactFields.Count == 0))
                    {
                        objDateFilterParams.DupContactFields = new ArrayList();
                        objDateFilterParams.DupContactFields.Add("Email1Address");
                    }

                    CheckItemType objCheckItemType = new CheckItemType();
                    objCheckItemType.bCkhMail = p_objFilterOptions.MailSelected;
                    objCheckItemType.bCkhCalendar = p_objFilterOptions.CalendarSelected;
                    objCheckItemType.bCkhContact = p_objFilterOptions.ContactSelected;
                    objCheckItemType.bCkhJournal = p_objFilterOptions.JournalSelected;
                    objCheckItemType.bCkhTask = p_objFilterOptions.TaskSelected;

                    objDateFilterParams.ObjChkItemType = objCheckItemType;

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetFilterOption: ", ex);
            }
            return objDateFilterParams;
        }

        /// <summary>
        /// Returns true when DNS can resolve a fixed public host name, and false on any exception.
        /// </summary>
        private bool InternetConnection()
        {
            try
            {
                IPHostEntry objIpHostEntry = Dns.GetHostEntry("www.google.com");
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Raises the status, sets m_objCompletedEvent, then raises eExportCompleted with elapsed
        /// whole seconds. The wait handle is therefore signalled before the completion listeners
        /// run.
        /// </summary>
        private void raiseExportCompleted(string p_Status)
        {
            string MethodName = "RaiseExportCompleted";
            try
            {
                if (eUpdateStatus != null)
                    eUpdateStatus(m_CurrentFilePath, p_Status);

                m_objCompletedEvent.Set();
                long lngElapsedMs = m_objStopWatch.ElapsedMilliseconds;
                long TimeInSeconds = Convert.ToInt64(lngElapsedMs / 1000);
                if (eExportCompleted != null)
                    eExportCompleted(m_CurrentFilePath, TimeInSeconds);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + MethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Converts m_lngExportedBytes to megabytes, dropping bytes below a whole kilobyte.
        /// 5,767,168 bytes give 5 MB plus 512 KB, so 5.5. Under 1 MB four decimals are kept:
        /// 300,000 bytes give 292 KB and 0.2852.
        /// </summary>
        private float GetFileSize(string p_strFilePath)
        {
            long MBtoBytes = 1024L * 1024L;
            long l_Size = 0;
            float l_Kb = 0f;
            float actual = 0f;
            try
            {
                l_Size = m_lngExportedBytes / MBtoBytes;
                l_Kb = ((m_lngExportedBytes % MBtoBytes) / 1024L);
                if (l_Size != 0)
                    actual = (float)Math.Round((l_Size + (l_Kb / 1024f)), 2);
                else
                    actual = (float)Math.Round((l_Size + (l_Kb / 1024f)), 4);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetFileSize(): ", ex);
            }
            return actual;
        }

        /// <summary>
        /// Maps reader status codes to display text: 1 and 3 give "Network Not Available", 4 "Login
        /// Failed", 5 "Pause", and 2 or any other code "Completed".
        /// </summary>
        private string GetErrorMsg(int p_ErrorCode)
        {
            string strErrMsg = "";
            try
            {
                switch (p_ErrorCode)
                {
                    case 1:
                    case 3: strErrMsg = "Network Not Available";
                        break;
                    case 2: strErrMsg = "Completed";
                        break;
                    case 4: strErrMsg = "Login Failed";
                        break;
                    case 5: strErrMsg = "Pause";
                        break;
                    default: strErrMsg = "Completed";
                        break;
                }
            }
            catch (Exception ex)
            {
            }
            return strErrMsg;
        }

        /// <summary>
        /// Clears the per-type totals, the per-folder counts and FolderCounter; m_iFoldFailCountUI
        /// and m_lngExportedBytes keep their values.
        /// </summary>
        private void ResetCounter()
        {
            m_iMailCnt = 0;
            m_iCalCnt = 0;
            m_iContactCnt = 0;
            m_iJournalCnt = 0;
            m_iTaskCnt = 0;
            m_iFolderExportCount = 0;
            m_iFoldFailCount = 0;
            InitFolderCounter();
        }
        /// <summary>
        /// Opens the folder report in DestFolderPath, or in an ExportReport folder beside the
        /// assembly when that is empty. It is named from the mailbox name and the current time
        /// without zero padding, so 14:05:09 ends the name in "_14-5-9.csv". The failure report
        /// shares this base and is reset to null, so it opens afresh on the first failure.
        /// </summary>
        private void createFolderReport()
        {
            string RepPath = "";
            string strFolderPath = "";
            try
            {
                if (!string.IsNullOrEmpty(m_objThreadData.DestFolderPath))
                    strFolderPath = m_objThreadData.DestFolderPath;
                else
                    strFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + "ExportReport";

                if (!Directory.Exists(strFolderPath))
                {
                    Directory.CreateDirectory(strFolderPath);
                }
                RepPath = strFolderPath + @"\" + m_strMailboxName;
                m_strFoldRepFilePath = RepPath + "_" + DateTime.Now.Day + "-" + DateTime.Now.Month + "-" + DateTime.Now.Year + "_" + DateTime.Now.Hour + "-" + DateTime.Now.Minute + "-" + DateTime.Now.Second;
                RepPath = m_strFoldRepFilePath;
                RepPath = RepPath + ".csv";
                m_objFolderReport = new StreamWriter(RepPath);
                m_objFolderReport.WriteLine("Folder Path, Folder Count, Export Count, Fail Count,Email Export Count,Calendar Export Count,Contact Export Count,Task Export Count");
                m_objFolderReport.Flush();
                m_objExportReport = null;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " CreateFoderReport: ", ex);
            }
        }

        #endregion

        #region Events declaration
        /// <summary>
        /// Track counter of message exported
        /// </summary>
        /// <param name="p_MailCount">No of message exported</param>
        /// <param name="p_ItemColName">Item type</param>
        /// <param name="p_UserID">Username</param>
        public delegate void UpdateCountDelegate(int p_MailCount, string p_ItemColName, string p_UserID, long p_TimeInSeconds);
        /// <summary>
        /// Raised through UpdateCount after each successful item and each failure. p_UserID carries
        /// the source file path, and p_ItemColName is one of "FinalRepMails", "FinalRepCalendars",
        /// "FinalRepContacts", "FinalRepTasks", "FinalRepJournals" or "FinalFailCount".
        /// </summary>
        public event UpdateCountDelegate eUpdateCount;

        /// <summary>
        /// Track percentage of message exported
        /// </summary>
        /// <param name="p_Percentage">Percentage</param>
        /// <param name="p_UserID">Username</param>
        public delegate void UpdatePercentageDel(int p_Percentage, string p_UserID, long p_TimeInSeconds);
        /// <summary>
        /// Raised from the reader's percentage event with the source path and elapsed whole
        /// seconds.
        /// </summary>
        public event UpdatePercentageDel eUpdatePercentage;

        /// <summary>
        /// Track conversion status
        /// </summary>
        /// <param name="p_UserID">Username</param>
        /// <param name="p_Status">Status</param>
        public delegate void UpdateStatusDel(string p_UserID, string p_Status);
        /// <summary>
        /// Raised when a resume finds a reader error, and from raiseExportCompleted.
        /// </summary>
        public event UpdateStatusDel eUpdateStatus;

        /// <summary>
        /// Track conversion completion
        /// </summary>
        /// <param name="p_UserID">Username</param>
        public delegate void ExportCompleted(string p_UserID, long p_TimeInSeconds);
        public event ExportCompleted eExportCompleted;

        /// <summary>
        /// Track conversion stop event
        /// </summary>
        /// <param name="p_UserID">Username</param>
        public delegate void StopExplicitly(string p_UserID);
        /// <summary>
        /// Raised only through ReaderStoped.
        /// </summary>
        public event StopExplicitly eReaderStopped;

        /// <summary>
        /// Track conversion record
        /// </summary>
        /// <param name="p_UserID">Username</param>
        /// <param name="p_TimeInSeconds">Timetaken</param>
        /// <param name="p_SizeInMB">Export Size in MB</param>
        /// <param name="IsExported">Export value</param>
        public delegate void UpdateFileRecord(string p_strFilePath, long p_TimeInSeconds, float p_SizeInMB, bool IsExported);
        /// <summary>
        /// Raised once at the end of StartMigration unless the run is paused; IsExported carries
        /// the StartScan result.
        /// </summary>
        public event UpdateFileRecord eUpdateFileRecord; 
        #endregion
    }
}
