using System;
using System.Data;
using System.Windows.Forms;
using ZenroTra.Presenter;

namespace ZenroTra.View
{
    /// <summary>
    /// Step-2 options of the Office 365 target: admin impersonation or one login per mailbox, the
    /// NSF-to-mailbox grid, advanced options, date filters and duplicate-contact fields (through
    /// ExportToOffice365Presenter).
    /// </summary>
    public class ExportToOffice365 : ExportPanel
    {
        #region Variables

        private ExportToOffice365Presenter m_objPresenter;
        private DataTable m_objSelNSFDataTable;
        public CheckBox chkAdvOptions;
        public RadioButton rdBtnMailFilters;
        public RadioButton rdBtnCalFilters;
        public RadioButton rdBtnTaskFilters;
        public RadioButton rdBtnJournalFilters;
        public CheckBox chkBoxExcldDupContacts;
        public CheckBox chkImpersonation = new CheckBox { Text = "Use admin impersonation" };
        public TextBox txtAdminUserID = new TextBox { Width = 200 };
        public TextBox txtAdminPassword = new TextBox { Width = 160, UseSystemPasswordChar = true };
        /// <summary>
        /// One row per NSF: the mailbox (UserId) and, without impersonation, its password.
        /// </summary>
        public DataGridView dtGrdVwMailboxes = new DataGridView { Width = 560, Height = 160, AllowUserToAddRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };

        #endregion

        public ExportToOffice365(DataTable p_objSelNSFDataTable)
        {
            m_objSelNSFDataTable = p_objSelNSFDataTable;
            m_objPresenter = new ExportToOffice365Presenter(this);
            chkAdvOptions = Check("Advanced options", m_objPresenter.AdvSettings, delegate { m_ISAdvSettings = false; });
            rdBtnMailFilters = Toggle("Mail filter", () => m_ISEmailFilter, m_objPresenter.SetMailFilter, delegate { m_ISEmailFilter = false; });
            rdBtnCalFilters = Toggle("Calendar filter", () => m_ISCalFilter, m_objPresenter.SetCalFilter, delegate { m_ISCalFilter = false; });
            rdBtnTaskFilters = Toggle("Task filter", () => m_ISTaskFilter, m_objPresenter.SetTaskFilter, delegate { m_ISTaskFilter = false; });
            rdBtnJournalFilters = Toggle("Journal filter", () => m_ISJournalFilter, m_objPresenter.SetJournalFilter, delegate { m_ISJournalFilter = false; });
            chkBoxExcldDupContacts = Check("Exclude duplicate contacts", m_objPresenter.SetContFilter, delegate { m_ISDupContFields = false; });
            dtGrdVwMailboxes.Columns.Add("NsfFile", "NSF file");
            dtGrdVwMailboxes.Columns.Add("UserId", "Office 365 mailbox");
            dtGrdVwMailboxes.Columns.Add("Password", "Password");
            dtGrdVwMailboxes.Columns["NsfFile"].ReadOnly = true;
            foreach (DataRow objRow in m_objSelNSFDataTable.Rows)
                dtGrdVwMailboxes.Rows.Add(objRow[0], "", "");
            chkImpersonation.CheckedChanged += delegate
            {
                txtAdminUserID.Enabled = txtAdminPassword.Enabled = chkImpersonation.Checked;
                dtGrdVwMailboxes.Columns["Password"].Visible = !chkImpersonation.Checked;
            };
            txtAdminUserID.Enabled = txtAdminPassword.Enabled = false;

            FlowLayoutPanel objStack = PanelLayout.Stack(this);
            PanelLayout.Row(objStack, chkImpersonation);
            PanelLayout.Row(objStack, PanelLayout.Text("Admin user"), txtAdminUserID, PanelLayout.Text("Password"), txtAdminPassword);
            PanelLayout.Row(objStack, dtGrdVwMailboxes);
            PanelLayout.Row(objStack, rdBtnMailFilters, rdBtnCalFilters, rdBtnTaskFilters, rdBtnJournalFilters);
            PanelLayout.Row(objStack, chkBoxExcldDupContacts, chkAdvOptions);
        }

        #region Methods

        /// <summary>
        /// Fills the host's run settings; the returned table adds "UserId" and "Password" to each
        /// NSF row. Null (after telling the user) while a login is missing.
        /// </summary>
        public override DataTable ApplyTo(SecondStepUserControl p_objHost)
        {
            bool IsImpersonation = chkImpersonation.Checked;
            if (IsImpersonation && (txtAdminUserID.Text.Trim().Length == 0 || txtAdminPassword.Text.Length == 0))
                return Refuse("Enter the Office 365 admin user and password.");
            DataTable objTable = m_objSelNSFDataTable.Copy();
            objTable.Columns.Add("UserId");
            objTable.Columns.Add("Password");
            for (int i = 0; i < objTable.Rows.Count; i++)
            {
                string strUser = Convert.ToString(dtGrdVwMailboxes.Rows[i].Cells["UserId"].Value).Trim();
                string strPassword = Convert.ToString(dtGrdVwMailboxes.Rows[i].Cells["Password"].Value);
                if (strUser.Length == 0 || (!IsImpersonation && strPassword.Length == 0))
                    return Refuse("Enter the mailbox" + (IsImpersonation ? "" : " and password") + " for " + objTable.Rows[i][0] + ".");
                objTable.Rows[i]["UserId"] = strUser;
                objTable.Rows[i]["Password"] = strPassword;
            }
            p_objHost.m_objFilterOptions = GetFilterOptions();
            p_objHost.m_objExportInfo.DestFolderPath = MigrationSettings.Folderpath;
            p_objHost.m_ISOffice365UserImpersonation = IsImpersonation;
            p_objHost.m_Office365AdminUserID = txtAdminUserID.Text.Trim();
            p_objHost.m_Office365AdminPassword = txtAdminPassword.Text;
            p_objHost.m_objSelNSFDataTable = objTable;
            return objTable;
        }

        #endregion
    }
}
