using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenroTra.View
{
    /// <summary>
    /// Advanced options for the PST, Exchange and Office 365 targets. After OK,
    /// ISAdvSettingsSelected is true and objMapFoldDictionary holds the source-to-target folder
    /// rows of the mapping grid.
    /// </summary>
    public class AdvanceSettings : Form
    {
        #region Variables

        public bool ISAdvSettingsSelected = false;
        public Dictionary<string, string> objMapFoldDictionary = new Dictionary<string, string>();

        public CheckBox chkBoxHTMLFormatting = new CheckBox { Text = "Keep HTML formatting" };
        public CheckBox chkBoxInetHeader = new CheckBox { Text = "Internet headers" };
        public CheckBox chkBoxAllDocuments = new CheckBox { Text = "All documents" };
        public CheckBox chkBoxDocklink = new CheckBox { Text = "Doc links" };
        public CheckBox chkBoxRemoveEncryption = new CheckBox { Width = 20 };
        public Label lblRemoveEncryption = PanelLayout.Text("Remove encryption");
        public CheckBox chkBoxSetSMTP = new CheckBox { Text = "Set SMTP address" };
        /// <summary>
        /// The address patterns CheckLDAP's SetSMTPFormat builds; a pattern stays selected, so the
        /// presenters can always read SelectedItem when SMTP is ticked.
        /// </summary>
        public ComboBox cmbBoxSMTPFormat = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 210, Enabled = false };
        public TextBox txtBoxDomainName = new TextBox { Width = 150, Enabled = false };
        public TextBox txtBoxCSVFilePath = new TextBox { Width = 280 };
        public CheckBox chkBoxFolderMapping = new CheckBox { Text = "Folder mapping" };
        public DataGridView dtGridViewFoldMapping = new DataGridView { Width = 460, Height = 110, Enabled = false };
        public CheckBox chkBoxIncldFold = new CheckBox { Text = "Include only these folders" };
        public DataGridView dtGridVwIncdFold = new DataGridView { Width = 460, Height = 110, Enabled = false };

        #endregion

        public AdvanceSettings()
        {
            Text = "Advanced Settings";
            Width = 500;
            Height = 560;
            cmbBoxSMTPFormat.Items.AddRange(new object[] { "firstname@domainname", "lastname@domainname", "FI.lastname@domainname",
                "FIlastname@domainname", "LI.firstname@domainname", "firstname.LI@domainname", "firstnameLI@domainname",
                "lastname.FI@domainname", "firstname.lastname@domainname", "firstnamelastname@domainname", "lastname.firstname@domainname" });
            cmbBoxSMTPFormat.SelectedIndex = 0;
            dtGridViewFoldMapping.Columns.Add("SourceFolder", "Source folder");
            dtGridViewFoldMapping.Columns.Add("TargetFolder", "Target folder");
            dtGridVwIncdFold.Columns.Add("IncludeFolders", "Folder");
            foreach (DataGridView objGrid in new[] { dtGridViewFoldMapping, dtGridVwIncdFold })
                objGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            chkBoxSetSMTP.CheckedChanged += delegate { cmbBoxSMTPFormat.Enabled = txtBoxDomainName.Enabled = chkBoxSetSMTP.Checked; };
            chkBoxFolderMapping.CheckedChanged += delegate { dtGridViewFoldMapping.Enabled = chkBoxFolderMapping.Checked; };
            chkBoxIncldFold.CheckedChanged += delegate { dtGridVwIncdFold.Enabled = chkBoxIncldFold.Checked; };
            Button btnBrowseCSV = new Button { Text = "..." };
            btnBrowseCSV.Click += delegate
            {
                using (OpenFileDialog objDlg = new OpenFileDialog { Filter = "CSV files (*.csv)|*.csv" })
                    if (objDlg.ShowDialog(this) == DialogResult.OK)
                        txtBoxCSVFilePath.Text = objDlg.FileName;
            };

            FlowLayoutPanel objStack = PanelLayout.Stack(this);
            PanelLayout.Row(objStack, chkBoxHTMLFormatting, chkBoxInetHeader, chkBoxAllDocuments);
            PanelLayout.Row(objStack, chkBoxDocklink, chkBoxRemoveEncryption, lblRemoveEncryption);
            PanelLayout.Row(objStack, chkBoxSetSMTP, cmbBoxSMTPFormat);
            PanelLayout.Row(objStack, PanelLayout.Text("Domain name"), txtBoxDomainName);
            PanelLayout.Row(objStack, PanelLayout.Text("Name to SMTP CSV"), txtBoxCSVFilePath, btnBrowseCSV);
            PanelLayout.Row(objStack, chkBoxFolderMapping);
            PanelLayout.Row(objStack, dtGridViewFoldMapping);
            PanelLayout.Row(objStack, chkBoxIncldFold);
            PanelLayout.Row(objStack, dtGridVwIncdFold);
            PanelLayout.OkCancel(this, objStack, delegate
            {
                ISAdvSettingsSelected = true;
                objMapFoldDictionary.Clear();
                foreach (DataGridViewRow objRow in dtGridViewFoldMapping.Rows)
                {
                    string strSource = System.Convert.ToString(objRow.Cells[0].Value).Trim();
                    if (strSource.Length > 0 && !objMapFoldDictionary.ContainsKey(strSource))
                        objMapFoldDictionary.Add(strSource, System.Convert.ToString(objRow.Cells[1].Value).Trim());
                }
            });
        }
    }
}
