/*
 * Runs the export of the selected source files and keeps a report grid up to date as it goes.
 * Export walks the rows of a DataTable and builds an ExportThreadParams for each, with credentials
 * chosen by the main form's target type. It then creates a fresh Manager, subscribes its events
 * and starts the migration. Manager's events come back into the handlers here: the count and
 * record handlers find the report row by source path and fill in counts, size, duration and
 * status, and both also move the progress bar. UI work goes through Invoke, so Export can run on a
 * thread other than the view's. StopExportProcess sets a flag that Export checks after each row,
 * and CreateExportReport writes the report grid to a CSV file.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using SysFramework.Tools;
using ZenroTra.Model;
using ZenroTra.Classes;
using TORTEZA.Reader2;
using TORTEZA.ADExchangeManager;
using TORTEZA.Writer.SysWriterCommon;

namespace ZenroTra.Presenter
{
    public class SecondStepPresenter
    {
        #region veriable.

        private String CLASS_NAME;
        public static ILog m_objLogFile;
        public delegate void ShowPopupMessage(String p_strMessage);
        public delegate void UpdateProgressBar(int percent);
        public delegate void enableOkButton();
        ZenroTra.View.SecondStepUserControl m_objScndStepView;
        /// <summary>
        /// Path of the row now being exported. StopExportProcess uses it to mark that row as
        /// stopped.
        /// </summary>
        private String m_strCurFilePath;
        /// <summary>
        /// Counts the rows that reached Manager creation since this presenter was built. Export
        /// does not reset it, and the progress handlers treat it as the 1-based number of the
        /// current file.
        /// </summary>
        private Int32 m_iFileCounter;
        /// <summary>
        /// Manager for the current row, replaced for each row. StopExportProcess stops whichever
        /// one is current.
        /// </summary>
        private ZenroTra.Model.Manager m_objManager;
        /// <summary>
        /// Set only by a confirmed stop and not cleared anywhere in this class.
        /// </summary>
        private bool m_ISStopExportProcess;
        #endregion
        #region Constructor.
        static SecondStepPresenter()
        {
            m_objLogFile = LogManager.GetLogger("SecondStepPresenter");
        }

        public SecondStepPresenter(ZenroTra.View.SecondStepUserControl p_objView)
        {
            CLASS_NAME = "SecondStepPresenter";
            m_objScndStepView = null;
            m_strCurFilePath = "";
            m_iFileCounter = 0;
            m_objManager = null;
            m_ISStopExportProcess = false;
            m_objScndStepView = p_objView;

        }

        #endregion
        #region Methods.

        public void Export(object p_objDataTable)
        {
            String FUNCTION_NAME = "Export";
            ZenroTra.Classes.ExportThreadParams objCurExportParams = null;
            // A null argument passes the cast and then skips everything below: no rows, no OK
            // button and no messages.
            System.Data.DataTable objSelectedRowTable = (DataTable)p_objDataTable;
            try
            {
                if (p_objDataTable != null)
                {
                    // The demo notice is shown before any file, but the loop still runs. The demo
                    // flag is also passed to each Manager.
                    if (m_objScndStepView.m_IsDemoVersion == true)
                    {
                        m_objScndStepView.Invoke(new ShowPopupMessage(ShowPopupMsg), new object[] { ResourceFile.DEMO_VERSION_LIMITATION });
                    }
                    
                    foreach (DataRow dr in objSelectedRowTable.Rows)
                    {
                        // A row that fails is logged and reported as failed; the next rows still run.
                        bool bRowAdded = false;
                        try
                        {
                        objCurExportParams = new ZenroTra.Classes.ExportThreadParams();
                        // The mail server settings are copied only when the source type is NSF.
                        if (m_objScndStepView.m_objMainForm.SourceType == Source.NSF)
                        {
                            objCurExportParams.m_ISDominoMailBoxSelected = m_objScndStepView.m_ISDominoMailBoxSelected;
                            objCurExportParams.DominoClientPassword = m_objScndStepView.m_DominoClientPassword;
                            objCurExportParams.DominoServerName = m_objScndStepView.m_DominoServerName;
                        }
                        objCurExportParams.FilterOptions = m_objScndStepView.m_objFilterOptions;
                        objCurExportParams.ExportType = m_objScndStepView.m_objExportInfo.ExpAs;
                        objCurExportParams.DestFolderPath = m_objScndStepView.m_objExportInfo.DestFolderPath;
                        objCurExportParams.m_ISMaintainFolderHierarchy = m_objScndStepView.m_objFilterOptions.MaintainFolderHirarchy;
                        // Column 0 holds the source path. The report handlers later use the same
                        // string to find the report row.
                        objCurExportParams.SourceFilePath = dr[0].ToString();
                        m_strCurFilePath = objCurExportParams.SourceFilePath;

                        //common exchabge user credentials
                        if (m_objScndStepView.m_objMainForm.TargetType == ZenroTra.Classes.Target.OFFICE365)
                        {
                            objCurExportParams.m_objExchUsrCredentials = new ExchangeUserCredentials();                            
                            objCurExportParams.m_ISOffice365UserImpersonation = m_objScndStepView.m_ISOffice365UserImpersonation;
                            // With impersonation, the admin id and password from the view sign in,
                            // and the row's UserId names the mailbox. Without it, each row must
                            // supply its own UserId and Password columns; a missing column throws
                            // into the row catch below.
                            if (m_objScndStepView.m_ISOffice365UserImpersonation)
                            {
                                objCurExportParams.m_objExchUsrCredentials.UserAdmin = new Credentials(m_objScndStepView.m_Office365AdminUserID, m_objScndStepView.m_Office365AdminPassword);
                                objCurExportParams.m_objExchUsrCredentials.SamAccountName = dr["UserId"].ToString();
                            }
                            else
                            {
                                objCurExportParams.m_objExchUsrCredentials.UserAdmin = new Credentials(dr["UserId"].ToString(), dr["Password"].ToString());
                            }
                        }
                        else if (m_objScndStepView.m_objMainForm.TargetType == ZenroTra.Classes.Target.EXCHANGE)
                        {
                            objCurExportParams.m_objExchUsrCredentials = m_objScndStepView.m_objExchUsrCredentials;

                            // Exchagne 2003 specific code (no admin credentials requied)
                            if (objCurExportParams.m_objExchUsrCredentials.ExchangeVersion.ToString() == ExchangeVer.Exchange_Server_2003.ToString())
                            {
                                ADOperations objADOperations = new ADOperations();
                                objCurExportParams.m_objExchUsrCredentials.SamAccountName = dr["UserId"].ToString();
                                objCurExportParams.m_objExchUsrCredentials.exchServerName = objADOperations.getExchServerName(objCurExportParams.m_objExchUsrCredentials.SamAccountName);
                                objCurExportParams.m_objExchUsrCredentials.UserSMTPAdd = objADOperations.getUserSMTPAddress(objCurExportParams.m_objExchUsrCredentials.SamAccountName);
                            }
                            else
                            {
                                // Other versions switch impersonation on and let SearchUser fill
                                // in the credentials passed by ref, using the view's sub-domain
                                // flag.
                                objCurExportParams.m_objExchUsrCredentials.UseImpersonation = true;
                                objCurExportParams.m_objExchUsrCredentials.SamAccountName = dr["UserId"].ToString();
                                ADOperations objADOperations = new ADOperations();
                                objADOperations.SearchUser(ref objCurExportParams.m_objExchUsrCredentials, m_objScndStepView.m_objExportToExchange.m_IsSearchInSubDomain);
                            }
                        }

                        // Incremented before the migration starts, so during this file the counter
                        // equals its 1-based position, which the percentage formulas rely on.
                        m_iFileCounter++;
                        m_objManager = new Manager(m_objScndStepView.m_objMainForm.SourceType, m_objScndStepView.m_objMainForm.TargetType, m_objScndStepView.m_IsDemoVersion);

                        // Each row gets a new Manager, so the handlers are attached again every
                        // time.
                        m_objManager.eUpdateCount += new Manager.UpdateCountDelegate(f_objManager_eUpdateCount);
                        m_objManager.eUpdatePercentage += new Manager.UpdatePercentageDel(f_objManager_eUpdatePercentage);
                        m_objManager.eUpdateStatus += new Manager.UpdateStatusDel(f_objManager_eUpdateStatus);
                        m_objManager.eReaderStopped += new Manager.StopExplicitly(f_objManager_eReaderStopped);
                        m_objManager.eUpdateFileRecord += new Manager.UpdateFileRecord(f_objManager_eUpdateFileRecord);

                        // The report row has to exist before the migration, since the handlers
                        // look it up by path.
                        m_objScndStepView.addInitialRow(m_strCurFilePath);
                        bRowAdded = true;
                        // A stop confirmed while this row was being set up (the previous file had just
                        // ended) starts no further file.
                        if (!m_ISStopExportProcess)
                            m_objManager.StartMigration(objCurExportParams);
                        }
                        catch (Exception RowEx)
                        {
                            m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + dr[0] + ": " + RowEx.Message);
                            if (!bRowAdded)
                                m_objScndStepView.addInitialRow(dr[0].ToString());
                        }

                        // Checked after each row. A stop leaves the remaining rows without report
                        // rows.
                        if (m_ISStopExportProcess)
                        {
                            break;
                        }
                    }
                    // The OK button is enabled whether the run finished or was stopped.
                    m_objScndStepView.Invoke(new enableOkButton(EnableOkButton));

                    // After a stop there is no summary message and no reset here, because
                    // StopExportProcess already did the reset.
                    if (!m_ISStopExportProcess)
                    {
                        // A result of zero means every report row completed, which picks the
                        // success message.
                        Int32 iNotCompletedCount = m_objScndStepView.checkDataGridStatus();

                        if (iNotCompletedCount == 0)
                        {
                            m_objScndStepView.Invoke(new ShowPopupMessage(ShowPopupMsg), new object[] { ResourceFile.MIGRATION_COMPLETED_SUCCESSFULLY });
                            m_objScndStepView.m_objMainForm.Invoke(new Action(() => m_objScndStepView.m_objMainForm.HomeToolStripBtn.Enabled = true));
                            // Both branches drop the main form's step controls and the
                            // MigrationSettings screens and reset the folder to the desktop, the
                            // same reset that StopExportProcess does.
                            m_objScndStepView.m_objMainForm.m_objFirstStepUsrCntrl = null;
                            m_objScndStepView.m_objMainForm.m_objSecondStepUsrCntrl = null;
                            MigrationSettings.m_objFilterScreen = null;
                            MigrationSettings.m_AdvanceScreen = null;
                            MigrationSettings.Folderpath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                        }
                        else
                        {
                            // Rows still pending are marked as errors before the failure message
                            // is shown.
                            m_objScndStepView.UpdatePendingRowsToError();
                            m_objScndStepView.Invoke(new ShowPopupMessage(ShowPopupMsg), new object[] { ResourceFile.UNABLE_TO_EXPORT_NSF_FILES });
                            m_objScndStepView.m_objMainForm.Invoke(new Action(() => m_objScndStepView.m_objMainForm.HomeToolStripBtn.Enabled = true));

                            m_objScndStepView.m_objMainForm.m_objFirstStepUsrCntrl = null;
                            m_objScndStepView.m_objMainForm.m_objSecondStepUsrCntrl = null;
                            MigrationSettings.m_objFilterScreen = null;
                            MigrationSettings.m_AdvanceScreen = null;
                            MigrationSettings.Folderpath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + Ex.Message);
                m_objLogFile.Error("Stack Trace: " + Ex.StackTrace);
            }
        }

        private void ShowPopupMsg(String p_strMessgae)
        {
            String FUNCTION_NAME = "ShowPopupMsg";
            try
            {
                if (string.IsNullOrEmpty(p_strMessgae) == false)
                {
                    // Only the unable-to-export message gets the error icon; any other non-empty
                    // message is shown as information.
                    SysUtil.ShowAlert(ResourceFile.APP_NAME, p_strMessgae, Choice.OK, p_strMessgae == ResourceFile.UNABLE_TO_EXPORT_NSF_FILES ? IconType.ERROR : IconType.Information);
                }

            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + Ex.Message);
                m_objLogFile.Error("Stack Trace: " + Ex.StackTrace);
            }
        }

        public void StopExportProcess()
        {
            String FUNCTION_NAME = "StopExportProcess";
            try
            {
                // Answering No leaves the export running and changes nothing.
                if (SysUtil.ShowAlert(ResourceFile.APP_NAME, ResourceFile.STOP_EXPORTING_PROCESS, Choice.YESNO, IconType.ALERT) == DialogResult.No)
                {
                    return;
                }
                m_objScndStepView.m_objMainForm.Invoke(new Action(() => m_objScndStepView.m_objMainForm.HomeToolStripBtn.Enabled = true));
                m_objScndStepView.m_objMainForm.m_objFirstStepUsrCntrl = null;
                m_objScndStepView.m_objMainForm.m_objSecondStepUsrCntrl = null;
                MigrationSettings.m_objFilterScreen = null;
                MigrationSettings.m_AdvanceScreen = null;
                MigrationSettings.Folderpath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                // Export reads this flag only between rows. The file now running is halted through
                // StopReader below.
                m_ISStopExportProcess = true;
                // Still null if the stop comes before any row reached Manager creation; then only
                // the flag ends the loop.
                if (m_objManager != null)
                {
                    m_objManager.StopReader();
                    m_objScndStepView.UpdateStoppedMailboxStatus(m_strCurFilePath);
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + Ex.Message);
                m_objLogFile.Error("Stack Trace : " + Ex.StackTrace);
            }
        }

        private void EnableOkButton()
        {
            try
            {
                m_objScndStepView.btnOk.Enabled = true;
                m_objScndStepView.btnStop.Enabled = false;
                m_objScndStepView.btnStop.Visible = false;
                m_objScndStepView.btnSaveReport.Visible = true;
                // The progress is set to 100 through Invoke on the report control, which runs
                // UpdateProgress on that control's thread.
                m_objScndStepView.m_objExpReport.Invoke(new UpdateProgressBar(UpdateProgress), new object[] { 100 });
                // Processes pending window messages so the button and progress changes show at
                // once.
                Application.DoEvents();
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->EnableOkButton(): ", Ex);
            }
        }

        private void EnableCancelButton()
        {
            try
            {
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->EnableCancelButton(): ", Ex);
            }
        }

        void f_objManager_eUpdateFileRecord(String p_strFilePath, Int64 p_TimeInSeconds, float p_SizeInMB, bool IsExported)
        {
            String FUNCTION_NAME = "f_objManager_eUpdateFileRecord";
            Single fPercentage = 0;
            Int32 percentage = 0;
            // When called from another thread, the method re-enters itself on the report control's
            // thread and returns, so the body runs only on that thread.
            if (m_objScndStepView.m_objExpReport.InvokeRequired)
            {
                m_objScndStepView.m_objExpReport.Invoke(new Manager.UpdateFileRecord(f_objManager_eUpdateFileRecord), p_strFilePath, p_TimeInSeconds, p_SizeInMB, IsExported);
                return;
            }
            try
            {
                foreach (DataGridViewRow dr in m_objScndStepView.m_objExpReport.dtGrdVwFinalReport.Rows)
                {
                    // Only the first row whose path matches is updated.
                    if (dr.Cells["FinalRepFilePath"].Value.ToString() == p_strFilePath)
                    {
                        dr.Cells["FinalRepSize"].Value = p_SizeInMB.ToString() + " MB";
                        dr.Cells["FinalRepDuration"].Value = GetTime(p_TimeInSeconds);
                        dr.Cells["FinalReportStatus"].Value = ((IsExported == true) ? "Completed" : "Failed");
                        break;
                    }
                }
                // File 3 of 4 gives 3 / 4 * 100 = 75. The cap below keeps the value at 100 when
                // the counter passes the row count, e.g. a counter of 5 with 4 rows would give
                // 125.
                fPercentage = (Single)m_iFileCounter / (Single)m_objScndStepView.m_objSelNSFDataTable.Rows.Count * 100;
                percentage = (Int32)fPercentage;
                if (percentage > 100)
                {
                    percentage = 100;
                }
                m_objScndStepView.m_objExpReport.Invoke(new UpdateProgressBar(UpdateProgress), new object[] { percentage });
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + Ex.Message);
                m_objLogFile.Error("Stack Trace: " + Ex.StackTrace);
            }
        }

        void f_objManager_eReaderStopped(String p_UserID)
        {
        }

        void f_objManager_eUpdateStatus(String p_UserID, String p_Status)
        {
        }

        void f_objManager_eUpdatePercentage(int p_Percentage, String p_SourceFilePath, Int64 p_TimeInSeconds)
        {
            Int32 iCount = m_objScndStepView.m_objSelNSFDataTable.Rows.Count;
            try
            {
                // Each file owns a slice of 100 / count. With 4 files, file 2 at 50% gives (1 *
                // 100) / 4 = 25, plus 50 / 4 = 12 by integer division, so 37.
                Int32 iProgressPart = ((m_iFileCounter - 1) * 100) / iCount;
                iProgressPart += p_Percentage / iCount;
                m_objScndStepView.m_objExpReport.Invoke(new UpdateProgressBar(UpdateProgress), new object[] { iProgressPart });
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->p_objReader_eGetPercentage(): ", Ex);
            }
        }

        private void UpdateProgress(int p_iPercent)
        {
            //FUNCTION: UpdateProgress
            try
            {
                // Runs on the report control's thread, reached through the Invoke calls above.
                m_objScndStepView.m_objExpReport.FinalProgress.Value = p_iPercent;
                m_objScndStepView.m_objExpReport.lblPercent.Text = p_iPercent.ToString() + " %";
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->UpdateProgressBar(): ", Ex);
            }
        }

        /// <summary>
        /// p_ItemColName picks which count column of the matching report row is set. The call is
        /// marshalled to the report thread the same way as the record handler.
        /// </summary>
        void f_objManager_eUpdateCount(int p_MailCount, String p_ItemColName, String p_SourceFilePath, Int64 p_TimeInSeconds)
        {
            String FUNCTION_NAME = "objManager_eUpdateCount";
            if (m_objScndStepView.m_objExpReport.InvokeRequired)
            {
                m_objScndStepView.m_objExpReport.Invoke(new Manager.UpdateCountDelegate(f_objManager_eUpdateCount), p_MailCount, p_ItemColName, p_SourceFilePath, p_TimeInSeconds);
                return;
            }
            try
            {
                foreach (DataGridViewRow dr in m_objScndStepView.m_objExpReport.dtGrdVwFinalReport.Rows)
                {
                    if (dr.Cells["FinalRepFilePath"].Value.Equals(p_SourceFilePath))
                    {
                        dr.Cells[p_ItemColName].Value = p_MailCount;
                        dr.Cells["FinalRepDuration"].Value = GetTime(p_TimeInSeconds);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + Ex.Message);
                m_objLogFile.Error("Stack Trace: " + Ex.StackTrace);
            }
        }

        internal void CreateExportReport()
        {
            String FUNCTION_NAME = "CreateExportReport";
            String strExportFileName = "";
            String strFolderPath = "";
            try
            {
                // Uses the export destination when one is set; otherwise the report goes to an
                // ExportReport folder beside the running assembly.
                if (!String.IsNullOrEmpty(m_objScndStepView.m_objExportInfo.DestFolderPath))
                    strFolderPath = m_objScndStepView.m_objExportInfo.DestFolderPath;
                else
                    strFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ExportReport";

                // The time parts are not zero-padded and are joined by hyphens, so two saves
                // within the same second produce the same file name.
                strExportFileName = strFolderPath + "\\Export_Report_" + DateTime.Now.Day.ToString() + "-" + DateTime.Now.Month.ToString() + "-" + DateTime.Now.Year.ToString() + "_" + DateTime.Now.Hour.ToString() + "-" + DateTime.Now.Minute.ToString() + "-" + DateTime.Now.Second.ToString() + ".csv";
                m_objScndStepView.m_objExpReport.exportToCSV(strExportFileName);
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + Ex.Message);
                m_objLogFile.Error("Stack Trace: " + Ex.StackTrace);
            }
        }

        private String GetTime(Int64 p_Seconds)
        {
            //Function to Calculate the Time from total seconds.
            String strTime = "";
            try
            {
                // Example: 3725 seconds gives 62 total minutes, 1 hour and 5 seconds, and then 62
                // % 60 = 2 minutes, so the result is "01 hrs: 02 mins: 05 Seconds". Hours are not
                // capped, so 100 hours shows as "100 hrs".
                Int64 iTotalMinutes = Convert.ToInt64(p_Seconds / 60);
                Int64 iTotalHours = Convert.ToInt64(iTotalMinutes / 60);
                Int64 iSeconds = Convert.ToInt64(p_Seconds % 60);
                iTotalMinutes %= 60;
                if (iTotalHours < 10)
                    strTime = "0" + iTotalHours.ToString() + " hrs: ";
                else
                    strTime = iTotalHours.ToString() + " hrs: ";

                if (iTotalMinutes < 10)
                    strTime = strTime + "0" + iTotalMinutes.ToString() + " mins: ";
                else
                    strTime = strTime + iTotalMinutes.ToString() + " mins: ";

                if (iSeconds < 10)
                    strTime = strTime + "0" + iSeconds.ToString() + " Seconds";
                else
                    strTime = strTime + iSeconds.ToString() + " Seconds";
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetTime() : ", Ex);
            }
            return strTime;
        }

        #endregion

    }
}
