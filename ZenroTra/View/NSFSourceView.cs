using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using log4net;
using SysFramework.Tools;
using ZenroTra.Presenter;

namespace ZenroTra.View
{
    /// <summary>
    /// Step 1: the NSF files (or Domino server mailboxes) to export, the optional names.nsf and the
    /// target format. NSFSourcePresenter keeps the grid; GetStepState hands the choice to step 2.
    /// </summary>
    public partial class NSFSourceView : UserControl
    {
        #region Variables

        private const string CLASS_NAME = "NSFSourceView";
        public static ILog m_objLogFile = LogManager.GetLogger(CLASS_NAME);
        private NSFSourcePresenter m_objPresenter;

        #endregion

        #region Constructor

        public NSFSourceView()
        {
            InitializeComponent();
            m_objPresenter = new NSFSourcePresenter(this);
            // Every target the program knows; ExportAS and Target carry the same names.
            cmbBoxExportAs.Items.AddRange(Enum.GetNames(typeof(ExportAS)));
            cmbBoxExportAs.SelectedItem = ExportAS.PST.ToString();
        }

        #endregion

        #region Event handlers

        private void btnAddFiles_Click(object sender, EventArgs e)
        {
            m_objPresenter.AddFiles();
        }

        private void btnAddFolder_Click(object sender, EventArgs e)
        {
            m_objPresenter.AddFolder();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            m_objPresenter.RemoveFile();
        }

        private void btnBrowseNames_Click(object sender, EventArgs e)
        {
            m_objPresenter.AddNamesFile();
        }

        private void RdBtnDominoServer_CheckedChanged(object sender, EventArgs e)
        {
            txtBoxServerName.Enabled = txtBoxPassword.Enabled = btnGetMailboxes.Enabled = RdBtnDominoServer.Checked;
            btnAddFiles.Enabled = btnAddFolder.Enabled = !RdBtnDominoServer.Checked;
            if (!RdBtnDominoServer.Checked)
                RdBtnNSFFiles.Checked = true;
        }

        /// <summary>
        /// Lists the server's mailboxes (through DominoReader) in the grid in place of files.
        /// </summary>
        private void btnGetMailboxes_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                ArrayList objMailboxes = new global::DominoReader.DominoReader().GetDominoMailboxList(txtBoxServerName.Text.Trim(), txtBoxPassword.Text);
                Cursor = Cursors.Default;
                if (objMailboxes.Count == 0)
                {
                    SysUtil.ShowAlert(MessageClass.strAppName, "No mailbox was found on the Domino server.", Choice.OK, IconType.ERROR);
                    return;
                }
                NSFGridView.Rows.Clear();
                foreach (string strMailbox in objMailboxes)
                    NSFGridView.Rows.Add(strMailbox);
                btnRemove.Enabled = true;
            }
            catch (Exception Ex)
            {
                Cursor = Cursors.Default;
                m_objLogFile.Error(CLASS_NAME + "->btnGetMailboxes_Click(): ", Ex);
            }
        }

        #endregion

        #region Methods

        internal ExportAS SelectedExportAS
        {
            get { return (ExportAS)Enum.Parse(typeof(ExportAS), cmbBoxExportAs.SelectedItem.ToString()); }
        }

        /// <summary>
        /// The step's choice as SerializeFirstStepUsrCntrl carries it: the listed paths (all
        /// selected) and the Domino server options.
        /// </summary>
        internal SerializeFirstStepUsrCntrl GetStepState()
        {
            SerializeFirstStepUsrCntrl objState = new SerializeFirstStepUsrCntrl();
            foreach (DataGridViewRow dr in NSFGridView.Rows)
                objState.m_objSelNsfDataTable.Rows.Add(dr.Cells[0].Value as string, true);
            objState.m_IsSelectDominoUsers = RdBtnDominoServer.Checked;
            if (objState.m_IsSelectDominoUsers)
            {
                objState.m_strDominoServerName = txtBoxServerName.Text.Trim();
                objState.m_strDominoClientPassword = txtBoxPassword.Text;
            }
            return objState;
        }

        #endregion
    }
}
