using System;
using System.Windows.Forms;
using log4net;
using SysFramework.Tools;
using ZenroTra.Classes;
using ZenroTra.View;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ZenroTra.Tests")]

namespace ZenroTra
{
    /// <summary>
    /// The wizard window: step 1 (NSFSourceView: sources and target) and step 2
    /// (SecondStepUserControl: options, run, report). At start it shows LicenseActivationForm; a copy
    /// with no verified activation runs as the demo version.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Variables

        private const string CLASS_NAME = "MainForm";
        public static ILog m_objLogFile = LogManager.GetLogger(CLASS_NAME);
        public Source SourceType = Source.NSF;
        public Target TargetType = Target.PST;
        public NSFSourceView m_objFirstStepUsrCntrl;
        public SecondStepUserControl m_objSecondStepUsrCntrl;
        internal bool m_IsDemoVersion = true;

        #endregion

        #region Constructor

        public MainForm()
        {
            InitializeComponent();
            Text = ResourceFile.APP_NAME;
            ShowFirstStep();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the licence dialog and takes the demo flag from the licence state.
        /// </summary>
        internal void CheckLicence()
        {
            try
            {
                using (LicenseActivationForm objLicenceForm = new LicenseActivationForm())
                    objLicenceForm.ShowDialog(this);
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->CheckLicence(): ", Ex);
            }
            // Online activation ends the demo in LicenceClass itself (server-verified key); an offline
            // licence file accepted by the dialog is handed to LicenceClass here.
            if (LicenseActivationForm.IsOfflineActivated)
            {
                LicenceClass.m_IsOfflineActivated = true;
                LicenceClass.IsDemoVersion = false;
            }
            m_IsDemoVersion = LicenceClass.IsDemoVersion;
            Text = ResourceFile.APP_NAME + (m_IsDemoVersion ? " - Demo Version" : "");
            if (m_objSecondStepUsrCntrl != null)
                m_objSecondStepUsrCntrl.m_IsDemoVersion = m_IsDemoVersion;
        }

        /// <summary>
        /// Back to step 1. After a run the presenter has dropped both steps, so a new list starts.
        /// </summary>
        internal void ShowFirstStep()
        {
            if (m_objFirstStepUsrCntrl == null)
                m_objFirstStepUsrCntrl = new NSFSourceView();
            ShowStep(m_objFirstStepUsrCntrl, "Step 1: Select the NSF files or Domino mailboxes and the export type");
            btnNext.Visible = true;
            HomeToolStripBtn.Enabled = true;
        }

        private void ShowStep(Control p_objStep, string p_strTitle)
        {
            pnlStepHost.Controls.Clear();
            p_objStep.Dock = DockStyle.Fill;
            pnlStepHost.Controls.Add(p_objStep);
            lblStep.Text = p_strTitle;
        }

        #endregion

        #region Event handlers

        private void MainForm_Shown(object sender, EventArgs e)
        {
            CheckLicence();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                SerializeFirstStepUsrCntrl objFirstStep = m_objFirstStepUsrCntrl.GetStepState();
                if (objFirstStep.m_objSelNsfDataTable.Rows.Count == 0)
                {
                    SysUtil.ShowAlert(MessageClass.strAppName, "Please add at least one NSF file or mailbox.", Choice.OK, IconType.ALERT);
                    return;
                }
                objFirstStep.m_IsDemoVersion = m_IsDemoVersion;
                TargetType = (Target)Enum.Parse(typeof(Target), m_objFirstStepUsrCntrl.SelectedExportAS.ToString());
                if (m_objSecondStepUsrCntrl != null)
                    m_objSecondStepUsrCntrl.Dispose();
                m_objSecondStepUsrCntrl = new SecondStepUserControl(this, objFirstStep);
                ShowStep(m_objSecondStepUsrCntrl, "Step 2: Export to " + TargetType);
                btnNext.Visible = false;
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnNext_Click(): ", Ex);
            }
        }

        private void HomeToolStripBtn_Click(object sender, EventArgs e)
        {
            ShowFirstStep();
        }

        private void ActivateToolStripBtn_Click(object sender, EventArgs e)
        {
            CheckLicence();
        }

        private void AboutToolStripBtn_Click(object sender, EventArgs e)
        {
            SysUtil.ShowAlert(ResourceFile.APP_NAME, ResourceFile.APP_NAME + " " + ResourceFile.APP_VERSION + (m_IsDemoVersion ? " (Demo Version)" : ""), Choice.OK, IconType.Info);
        }

        private void ExitToolStripBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion
    }
}
