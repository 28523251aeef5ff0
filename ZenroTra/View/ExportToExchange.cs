using System;
using System.Data;
using System.Windows.Forms;
using TORTEZA.Writer.SysWriterCommon;
using ZenroTra.Presenter;

namespace ZenroTra.View
{
    /// <summary>
    /// Step-2 options of the Exchange target: admin login, server, Active Directory, version and
    /// sub-domain search, the mailbox grid (ExchangeUsrCntrl, one checked mailbox per NSF) and the
    /// advanced options (through ExportToExchangePresenter).
    /// </summary>
    public class ExportToExchange : ExportPanel
    {
        #region Variables

        private ExportToExchangePresenter m_objPresenter;
        private DataTable m_objSelNSFDataTable;
        private ExchangeUserCredentials m_objExchUsrCredentials;
        public bool m_IsSearchInSubDomain = false;
        public CheckBox chkAdvOptions;
        public TextBox txtAdminName = new TextBox { Width = 160 };
        public TextBox txtAdminPassword = new TextBox { Width = 160, UseSystemPasswordChar = true };
        public TextBox txtServerIP = new TextBox { Width = 160 };
        public TextBox txtActDirIP = new TextBox { Width = 160 };
        public ComboBox cmbExchVersion = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 };
        public CheckBox chkSearchInSubDomain = new CheckBox { Text = "Search in sub-domains" };
        public ExchangeUsrCntrl m_objExchUsrCntrl;
        private Panel m_objGridHost = new Panel { Width = 560, Height = 200 };

        #endregion

        public ExportToExchange(DataTable p_objSelNSFDataTable)
        {
            m_objSelNSFDataTable = p_objSelNSFDataTable;
            m_objPresenter = new ExportToExchangePresenter(this);
            chkAdvOptions = Check("Advanced options", m_objPresenter.AdvSettings, delegate { m_ISAdvSettings = false; });
            cmbExchVersion.Items.AddRange(Enum.GetNames(typeof(ExchangeVersion)));
            cmbExchVersion.SelectedIndex = 0;
            Button btnConnect = new Button { Name = "btnConnect", Text = "Connect" };
            btnConnect.Click += delegate { Connect(); };

            FlowLayoutPanel objStack = PanelLayout.Stack(this);
            PanelLayout.Row(objStack, PanelLayout.Text("Admin login"), txtAdminName, PanelLayout.Text("Password"), txtAdminPassword);
            PanelLayout.Row(objStack, PanelLayout.Text("Exchange server"), txtServerIP, PanelLayout.Text("Active Directory"), txtActDirIP);
            PanelLayout.Row(objStack, PanelLayout.Text("Version"), cmbExchVersion, chkSearchInSubDomain, btnConnect);
            PanelLayout.Row(objStack, m_objGridHost);
            PanelLayout.Row(objStack, chkAdvOptions);
        }

        #region Methods

        /// <summary>
        /// Builds the credentials from the fields and shows the mailbox grid for them. Exchange
        /// 2003 needs no admin login: its mailboxes are checked in Active Directory only.
        /// </summary>
        public bool Connect()
        {
            try
            {
                ExchangeUserCredentials objCredentials = new ExchangeUserCredentials();
                objCredentials.ExchangeVersion = (ExchangeVersion)Enum.Parse(typeof(ExchangeVersion), cmbExchVersion.SelectedItem.ToString());
                bool IsExch2003 = objCredentials.ExchangeVersion == ExchangeVersion.Exchange_Server_2003;
                m_IsSearchInSubDomain = chkSearchInSubDomain.Checked;
                objCredentials.SearchInSubDomain = m_IsSearchInSubDomain;
                if (!IsExch2003 || txtAdminName.Text.Length > 0)
                {
                    objCredentials.UserAdmin = new Credentials(txtAdminName.Text, txtAdminPassword.Text);
                    objCredentials.ExchangeServerIP = txtServerIP.Text;
                    objCredentials.ExchangeActDirIP = txtActDirIP.Text;
                }
                m_objExchUsrCredentials = objCredentials;
                m_objGridHost.Controls.Clear();
                m_objExchUsrCntrl = IsExch2003 ? new ExchangeUsrCntrl(m_objSelNSFDataTable, true)
                    : new ExchangeUsrCntrl(m_objSelNSFDataTable, m_objExchUsrCredentials, m_IsSearchInSubDomain);
                m_objExchUsrCntrl.Dock = DockStyle.Fill;
                m_objGridHost.Controls.Add(m_objExchUsrCntrl);
                return true;
            }
            catch (Exception)
            {
                Refuse("Enter the admin login, password, Exchange server and Active Directory address.");
                return false;
            }
        }

        /// <summary>
        /// Fills the host's run settings. Every NSF needs a mailbox whose check passed; the
        /// returned table adds the mailbox as "UserId".
        /// </summary>
        public override DataTable ApplyTo(SecondStepUserControl p_objHost)
        {
            if (m_objExchUsrCntrl == null)
                return Refuse("Connect to the Exchange server first.");
            DataTable objTable = m_objSelNSFDataTable.Copy();
            objTable.Columns.Add("UserId");
            DataGridView objGrid = m_objExchUsrCntrl.MailboxGridView;
            for (int i = 0; i < objTable.Rows.Count; i++)
            {
                bool IsChecked;
                string strNsf = Convert.ToString(objGrid.Rows[i].Cells["NsfFile"].Value);
                if (!m_objExchUsrCntrl.m_objAuthorisedMailbox.TryGetValue(strNsf, out IsChecked) || !IsChecked)
                    return Refuse("No checked mailbox for " + strNsf + ".");
                objTable.Rows[i]["UserId"] = Convert.ToString(objGrid.Rows[i].Cells["ExchangeMailbox"].Value).Trim();
            }
            p_objHost.m_objFilterOptions = GetFilterOptions();
            p_objHost.m_objExportInfo.DestFolderPath = MigrationSettings.Folderpath;
            p_objHost.m_objExchUsrCredentials = m_objExchUsrCredentials;
            p_objHost.m_objExportToExchange = this;
            p_objHost.m_objSelNSFDataTable = objTable;
            return objTable;
        }

        #endregion
    }
}
