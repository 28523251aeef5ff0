using System;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using log4net;
using SysFramework.Tools;
using TORTEZA.Writer.SysWriterCommon;
using ZenroTra.Classes;
using ZenroTra.Presenter;

namespace ZenroTra.View
{
    /// <summary>
    /// What the run exports to: the chosen format and the destination folder.
    /// </summary>
    public class ExportInfo
    {
        public ExportAS ExpAs;
        public string DestFolderPath = "";
    }

    /// <summary>
    /// Step 2: the target's options panel and destination, then the run (SecondStepPresenter.Export
    /// on a worker thread) and its report. The members the presenter calls from the worker thread
    /// marshal to the UI thread themselves.
    /// </summary>
    public partial class SecondStepUserControl : UserControl
    {
        #region Variables

        private const string CLASS_NAME = "SecondStepUserControl";
        public static ILog m_objLogFile = LogManager.GetLogger(CLASS_NAME);
        private SecondStepPresenter m_objPresenter;

        public MainForm m_objMainForm;
        public bool m_IsDemoVersion;
        public bool m_ISDominoMailBoxSelected;
        public string m_DominoServerName = "";
        public string m_DominoClientPassword = "";
        public FilterOptions m_objFilterOptions;
        public ExportInfo m_objExportInfo = new ExportInfo();
        public bool m_ISOffice365UserImpersonation;
        public string m_Office365AdminUserID = "";
        public string m_Office365AdminPassword = "";
        public ExchangeUserCredentials m_objExchUsrCredentials;
        internal ExportToExchange m_objExportToExchange;
        /// <summary>Rows to export: column 0 "NSF Name" is the source path.</summary>
        public DataTable m_objSelNSFDataTable;
        /// <summary>The target's options panel shown in pnlOptions.</summary>
        internal Control m_objTargetPanel;
        private Func<DataTable> m_objApplyPanel;

        #endregion

        #region Constructor

        public SecondStepUserControl(MainForm p_objMainForm, SerializeFirstStepUsrCntrl p_objFirstStep)
        {
            InitializeComponent();
            m_objPresenter = new SecondStepPresenter(this);
            m_objMainForm = p_objMainForm;
            m_IsDemoVersion = p_objFirstStep.m_IsDemoVersion;
            m_ISDominoMailBoxSelected = p_objFirstStep.m_IsSelectDominoUsers;
            m_DominoServerName = p_objFirstStep.m_strDominoServerName;
            m_DominoClientPassword = p_objFirstStep.m_strDominoClientPassword;
            m_objSelNSFDataTable = p_objFirstStep.m_objSelNsfDataTable;
            m_objExportInfo.ExpAs = (ExportAS)Enum.Parse(typeof(ExportAS), m_objMainForm.TargetType.ToString());
            LoadTargetPanel();
        }

        #endregion

        #region Target panel

        /// <summary>
        /// Places the options panel of the chosen target; m_objApplyPanel later copies its choices
        /// onto this control and returns the table to export (null when the panel is not ready).
        /// </summary>
        private void LoadTargetPanel()
        {
            try
            {
                ExportPanel objPanel = null;
                switch (m_objMainForm.TargetType)
                {
                    case Target.PST:
                        ExportToPST objPST = new ExportToPST();
                        m_objApplyPanel = delegate { return objPST.ApplyTo(this); };
                        objPanel = objPST;
                        break;
                    case Target.EML:
                        ExportToEML objEML = new ExportToEML();
                        m_objApplyPanel = delegate { return objEML.ApplyTo(this); };
                        objPanel = objEML;
                        break;
                    case Target.EXCHANGE:
                        ExportToExchange objExch = new ExportToExchange(m_objSelNSFDataTable);
                        m_objApplyPanel = delegate { return objExch.ApplyTo(this); };
                        objPanel = objExch;
                        break;
                    case Target.OFFICE365:
                        ExportToOffice365 objO365 = new ExportToOffice365(m_objSelNSFDataTable);
                        m_objApplyPanel = delegate { return objO365.ApplyTo(this); };
                        objPanel = objO365;
                        break;
                    default:
                        // The other file targets share FilterScreen (and its AdvanceScreen), kept in
                        // MigrationSettings until a run ends.
                        MigrationSettings.m_AdvanceScreen = null;
                        MigrationSettings.m_objFilterScreen = new FilterScreen(m_objMainForm.TargetType);
                        m_objApplyPanel = delegate { return MigrationSettings.m_objFilterScreen.ApplyTo(this); };
                        m_objTargetPanel = MigrationSettings.m_objFilterScreen;
                        break;
                }
                if (objPanel != null)
                {
                    objPanel.m_IsDominoMailBoxSelected = m_ISDominoMailBoxSelected;
                    m_objTargetPanel = objPanel;
                }
                m_objTargetPanel.Dock = DockStyle.Fill;
                pnlOptions.Controls.Add(m_objTargetPanel);
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->LoadTargetPanel(): ", Ex);
            }
        }

        #endregion

        #region Event handlers

        private void btnStart_Click(object sender, EventArgs e)
        {
            try
            {
                DataTable objTable = m_objApplyPanel();
                if (objTable == null)
                    return;

                // From here the run owns the screen: the report replaces the options until OK.
                m_objTargetPanel.Visible = false;
                m_objExpReport.Visible = true;
                m_objExpReport.BringToFront();
                btnStart.Visible = false;
                btnStop.Visible = btnStop.Enabled = true;
                btnOk.Visible = true;
                btnOk.Enabled = false;
                m_objMainForm.HomeToolStripBtn.Enabled = false;

                Thread objThread = new Thread(m_objPresenter.Export) { IsBackground = true, Name = "Export" };
                objThread.Start(objTable);
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnStart_Click(): ", Ex);
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            m_objPresenter.StopExportProcess();
        }

        private void btnSaveReport_Click(object sender, EventArgs e)
        {
            m_objPresenter.CreateExportReport();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            m_objMainForm.ShowFirstStep();
        }

        #endregion

        #region Report rows (called from the export thread)

        /// <summary>
        /// Adds the report row of a file before its export starts.
        /// </summary>
        public void addInitialRow(string p_strFilePath)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<string>(addInitialRow), p_strFilePath);
                return;
            }
            m_objExpReport.dtGrdVwFinalReport.Rows.Add(p_strFilePath, 0, 0, 0, 0, 0, 0, "", "", "In Progress");
        }

        /// <summary>
        /// Number of report rows not "Completed"; 0 when every file was exported.
        /// </summary>
        public int checkDataGridStatus()
        {
            if (InvokeRequired)
                return (int)Invoke(new Func<int>(checkDataGridStatus));
            int iNotCompleted = 0;
            foreach (DataGridViewRow dr in m_objExpReport.dtGrdVwFinalReport.Rows)
            {
                if (Convert.ToString(dr.Cells["FinalReportStatus"].Value) != "Completed")
                    iNotCompleted++;
            }
            return iNotCompleted;
        }

        /// <summary>
        /// Marks every row that never reached a result as failed.
        /// </summary>
        public void UpdatePendingRowsToError()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(UpdatePendingRowsToError));
                return;
            }
            foreach (DataGridViewRow dr in m_objExpReport.dtGrdVwFinalReport.Rows)
            {
                string strStatus = Convert.ToString(dr.Cells["FinalReportStatus"].Value);
                if (strStatus != "Completed" && strStatus != "Failed")
                    dr.Cells["FinalReportStatus"].Value = "Failed";
            }
        }

        /// <summary>
        /// Marks the row of the file whose export was stopped.
        /// </summary>
        public void UpdateStoppedMailboxStatus(string p_strFilePath)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<string>(UpdateStoppedMailboxStatus), p_strFilePath);
                return;
            }
            foreach (DataGridViewRow dr in m_objExpReport.dtGrdVwFinalReport.Rows)
            {
                if (Convert.ToString(dr.Cells["FinalRepFilePath"].Value) == p_strFilePath)
                {
                    dr.Cells["FinalReportStatus"].Value = "Stopped";
                    break;
                }
            }
        }

        #endregion
    }
}
