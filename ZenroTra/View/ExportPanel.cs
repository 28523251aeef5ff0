using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using SysFramework.Tools;
using ZenroTra.Classes;

namespace ZenroTra.View
{
    /// <summary>
    /// The option state the export presenters write onto the PST, EML, Exchange and Office 365
    /// panels, and its translation into the FilterOptions of a run.
    /// </summary>
    public class ExportPanel : UserControl
    {
        #region Variables

        public bool m_IsDominoMailBoxSelected = false;

        public bool m_ISAdvSettings = false;
        public bool m_ISHTMLFormatting = false;
        public bool m_ISInetHeader = false;
        public bool m_ISAllDocs = false;
        public bool m_ISRemoveEncryption = false;
        public bool m_ISDockLink = false;
        public bool m_ISSetSMTP = false;
        public string m_StrSMTPFormat = "";
        public string m_StrDomainName = "";
        public bool m_ISAddCSV = false;
        public string m_StrCSVFilePath = null;
        public Dictionary<string, string> CSVDictionary = new Dictionary<string, string>();
        public bool m_ISFolderMapping = false;
        public Dictionary<string, string> objMapFoldDictionary = new Dictionary<string, string>();
        public bool m_ISIncludeFoldList = false;
        public List<string> m_IncludeFoldList = new List<string>();

        public bool m_ISEmailFilter = false;
        public DateTime EmailFrom;
        public DateTime EmailTo;
        public bool m_ISCalFilter = false;
        public DateTime CalFrom;
        public DateTime CalTo;
        public bool m_ISTaskFilter = false;
        public DateTime TaskFrom;
        public DateTime TaskTo;
        public bool m_ISJournalFilter = false;
        public DateTime JournalFrom;
        public DateTime JournalTo;

        public bool m_ISDupContFields = false;
        public ArrayList m_objDupContFields = new ArrayList();

        /// <summary>
        /// Destination folder and hierarchy choice of the file targets (PST, EML); the server
        /// targets keep the hierarchy.
        /// </summary>
        public TextBox txtBoxDestPath = new TextBox { Width = 320, Text = MigrationSettings.Folderpath };
        public CheckBox chkMaintainHierarchy = new CheckBox { Text = "Maintain folder hierarchy", Checked = true };

        #endregion

        public ExportPanel()
        {
            Dock = DockStyle.Fill;
        }

        #region Methods

        /// <summary>
        /// Every item type is exported; the options applied through the dialogs are carried over.
        /// Advanced options count only while the advanced box is ticked.
        /// </summary>
        public virtual FilterOptions GetFilterOptions()
        {
            FilterOptions objOptions = new FilterOptions();
            objOptions.MaintainFolderHirarchy = chkMaintainHierarchy.Checked;
            objOptions.MailSelected = objOptions.CalendarSelected = objOptions.ContactSelected = objOptions.TaskSelected = objOptions.JournalSelected = true;
            if (m_ISAdvSettings)
            {
                objOptions.HTMLFormatting = m_ISHTMLFormatting;
                objOptions.InetHeader = m_ISInetHeader;
                objOptions.AllDocs = m_ISAllDocs;
                objOptions.RemoveEncryption = m_ISRemoveEncryption;
                objOptions.DockLinks = m_ISDockLink;
                objOptions.SetSMTP = m_ISSetSMTP;
                objOptions.SMTPFormat = m_StrSMTPFormat;
                objOptions.DomainName = m_StrDomainName;
                objOptions.AddCSV = m_ISAddCSV;
                objOptions.CSVFilePath = m_StrCSVFilePath;
                objOptions.CSVDictionary = CSVDictionary;
                objOptions.FolderMapping = m_ISFolderMapping;
                objOptions.objMapFoldDictionary = objMapFoldDictionary;
                objOptions.bIsIncludeFold = m_ISIncludeFoldList;
                objOptions.IncludeFolderList = m_IncludeFoldList;
            }
            objOptions.EmailDateFilter = m_ISEmailFilter;
            objOptions.EmailFrom = EmailFrom;
            objOptions.EmailTo = EmailTo;
            objOptions.CalendarDateFilter = m_ISCalFilter;
            objOptions.CalFrom = CalFrom;
            objOptions.CalTo = CalTo;
            objOptions.TaskDateFilter = m_ISTaskFilter;
            objOptions.TaskFrom = TaskFrom;
            objOptions.TaskTo = TaskTo;
            objOptions.JournalDateFilter = m_ISJournalFilter;
            objOptions.JournalFrom = JournalFrom;
            objOptions.JournalTo = JournalTo;
            objOptions.IsExcludDupContacts = m_ISDupContFields;
            objOptions.DupContactFields = m_objDupContFields;
            return objOptions;
        }

        /// <summary>
        /// A radio button that toggles its filter: a click while the filter (p_objIsOn) is off
        /// runs p_objSet (the presenter, which unticks it again when nothing is applied), a click
        /// while it is on runs p_objClear.
        /// </summary>
        protected static RadioButton Toggle(string p_strText, Func<bool> p_objIsOn, Action p_objSet, Action p_objClear)
        {
            RadioButton rdBtn = new RadioButton { Text = p_strText, AutoCheck = false };
            rdBtn.Click += delegate
            {
                bool IsOn = !p_objIsOn();
                rdBtn.Checked = IsOn;
                if (IsOn) p_objSet(); else p_objClear();
            };
            return rdBtn;
        }

        /// <summary>
        /// A check box that runs p_objSet when ticked and p_objClear when unticked.
        /// </summary>
        protected static CheckBox Check(string p_strText, Action p_objSet, Action p_objClear)
        {
            CheckBox chkBox = new CheckBox { Text = p_strText };
            chkBox.CheckedChanged += delegate { if (chkBox.Checked) p_objSet(); else p_objClear(); };
            return chkBox;
        }

        /// <summary>
        /// Adds the destination folder row (text box and browse button).
        /// </summary>
        protected void AddDestRow(FlowLayoutPanel p_objStack)
        {
            Button btnBrowse = new Button { Text = "Browse..." };
            btnBrowse.Click += delegate
            {
                using (FolderBrowserDialog objDlg = new FolderBrowserDialog())
                    if (objDlg.ShowDialog(this) == DialogResult.OK)
                        txtBoxDestPath.Text = objDlg.SelectedPath;
            };
            PanelLayout.Row(p_objStack, PanelLayout.Text("Destination folder"), txtBoxDestPath, btnBrowse);
        }

        /// <summary>
        /// Fills the host's run settings (a file target exports the host's rows to the chosen
        /// folder). Returns the rows to export, or null (after telling the user) when the panel is
        /// not ready.
        /// </summary>
        public virtual DataTable ApplyTo(SecondStepUserControl p_objHost)
        {
            if (!Directory.Exists(txtBoxDestPath.Text))
                return Refuse("Select an existing destination folder.");
            p_objHost.m_objFilterOptions = GetFilterOptions();
            p_objHost.m_objExportInfo.DestFolderPath = txtBoxDestPath.Text;
            return p_objHost.m_objSelNSFDataTable;
        }

        internal static DataTable Refuse(string p_strMessage)
        {
            SysUtil.ShowAlert(ResourceFile.APP_NAME, p_strMessage, Choice.OK, IconType.ALERT);
            return null;
        }

        #endregion
    }
}
