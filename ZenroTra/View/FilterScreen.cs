using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;
using TORTEZA.Writer.SysWriterCommon;
using ZenroTra.Classes;

namespace ZenroTra.View
{
    /// <summary>
    /// Step-2 options of the file targets other than PST and EML: item types with their date
    /// filters, duplicate contacts and the destination folder. The state is kept in the
    /// MigrationSettings statics; AdvanceScreen holds naming, hierarchy, PDF and vCard settings.
    /// </summary>
    public class FilterScreen : UserControl
    {
        #region Variables

        private Target m_Target;
        public CheckBox chkMail = new CheckBox { Text = "Mails" };
        public CheckBox chkMailDate = new CheckBox { Text = "by date" };
        public DateTimePicker dtMailFrom = PanelLayout.Date();
        public DateTimePicker dtMailTo = PanelLayout.Date(true);
        public CheckBox chkCalendar = new CheckBox { Text = "Calendar" };
        public CheckBox chkCalDate = new CheckBox { Text = "by date" };
        public DateTimePicker dtCalFrom = PanelLayout.Date();
        public DateTimePicker dtCalTo = PanelLayout.Date(true);
        public CheckBox chkTask = new CheckBox { Text = "Tasks" };
        public CheckBox chkTaskDate = new CheckBox { Text = "by date" };
        public DateTimePicker dtTaskFrom = PanelLayout.Date();
        public DateTimePicker dtTaskTo = PanelLayout.Date(true);
        public CheckBox chkJournal = new CheckBox { Text = "Journals" };
        public CheckBox chkJournalDate = new CheckBox { Text = "by date" };
        public DateTimePicker dtJournalFrom = PanelLayout.Date();
        public DateTimePicker dtJournalTo = PanelLayout.Date(true);
        public CheckBox chkContact = new CheckBox { Text = "Contacts" };
        public CheckBox chkDuplicate = new CheckBox { Text = "Exclude duplicate contacts" };
        public TextBox txtBoxDestPath = new TextBox { Width = 320 };

        #endregion

        public FilterScreen(Target p_Target)
        {
            m_Target = p_Target;
            Dock = DockStyle.Fill;
            // The advanced screen belongs to this screen's target.
            MigrationSettings.m_AdvanceScreen = null;
            chkMail.Checked = MigrationSettings.IsMailSelected;
            chkMailDate.Checked = MigrationSettings.IsMailDateSelected;
            SetDate(dtMailFrom, MigrationSettings.MailFromDate);
            SetDate(dtMailTo, MigrationSettings.MailToDate);
            chkCalendar.Checked = MigrationSettings.IsCalender;
            chkCalDate.Checked = MigrationSettings.IsCalenderDateSelected;
            SetDate(dtCalFrom, MigrationSettings.CalenderFromDate);
            SetDate(dtCalTo, MigrationSettings.CalenderToDate);
            chkTask.Checked = MigrationSettings.IsTask;
            chkTaskDate.Checked = MigrationSettings.IsTaskDateSelected;
            SetDate(dtTaskFrom, MigrationSettings.TaskFromDate);
            SetDate(dtTaskTo, MigrationSettings.TaskToDate);
            chkJournal.Checked = MigrationSettings.IsJournals;
            chkJournalDate.Checked = MigrationSettings.IsJournalsDateSelected;
            SetDate(dtJournalFrom, MigrationSettings.JournalsFromDate);
            SetDate(dtJournalTo, MigrationSettings.JournalsToDate);
            chkContact.Checked = MigrationSettings.IsContact;
            chkDuplicate.Checked = MigrationSettings.IsDuplicate;
            txtBoxDestPath.Text = MigrationSettings.Folderpath;

            Button btnBrowse = new Button { Text = "Browse..." };
            btnBrowse.Click += delegate
            {
                using (FolderBrowserDialog objDlg = new FolderBrowserDialog())
                    if (objDlg.ShowDialog(this) == DialogResult.OK)
                        txtBoxDestPath.Text = objDlg.SelectedPath;
            };
            Button btnAdvance = new Button { Name = "btnAdvance", Text = "Advanced..." };
            btnAdvance.Click += delegate { AdvanceScreen objAdvance = GetAdvanceScreen(); objAdvance.LoadSettings(); objAdvance.ShowDialog(this); };

            FlowLayoutPanel objStack = PanelLayout.Stack(this);
            PanelLayout.Row(objStack, PanelLayout.Text("Destination folder"), txtBoxDestPath, btnBrowse);
            PanelLayout.Row(objStack, chkMail, chkMailDate, dtMailFrom, dtMailTo);
            PanelLayout.Row(objStack, chkCalendar, chkCalDate, dtCalFrom, dtCalTo);
            PanelLayout.Row(objStack, chkTask, chkTaskDate, dtTaskFrom, dtTaskTo);
            PanelLayout.Row(objStack, chkJournal, chkJournalDate, dtJournalFrom, dtJournalTo);
            PanelLayout.Row(objStack, chkContact, chkDuplicate);
            PanelLayout.Row(objStack, btnAdvance);
        }

        #region Methods

        /// <summary>
        /// The advanced screen lives as long as this screen (both are reset after a run).
        /// </summary>
        public AdvanceScreen GetAdvanceScreen()
        {
            if (MigrationSettings.m_AdvanceScreen == null)
                MigrationSettings.m_AdvanceScreen = new AdvanceScreen(m_Target);
            return MigrationSettings.m_AdvanceScreen;
        }

        private static void SetDate(DateTimePicker p_objPicker, DateTime p_Value)
        {
            if (p_Value >= DateTimePicker.MinimumDateTime && p_Value <= DateTimePicker.MaximumDateTime)
                p_objPicker.Value = p_Value;
        }

        public void SaveSettings()
        {
            MigrationSettings.IsMailSelected = chkMail.Checked;
            MigrationSettings.IsMailDateSelected = chkMailDate.Checked;
            MigrationSettings.MailFromDate = dtMailFrom.Value;
            MigrationSettings.MailToDate = dtMailTo.Value;
            MigrationSettings.IsCalender = chkCalendar.Checked;
            MigrationSettings.IsCalenderDateSelected = chkCalDate.Checked;
            MigrationSettings.CalenderFromDate = dtCalFrom.Value;
            MigrationSettings.CalenderToDate = dtCalTo.Value;
            MigrationSettings.IsTask = chkTask.Checked;
            MigrationSettings.IsTaskDateSelected = chkTaskDate.Checked;
            MigrationSettings.TaskFromDate = dtTaskFrom.Value;
            MigrationSettings.TaskToDate = dtTaskTo.Value;
            MigrationSettings.IsJournals = chkJournal.Checked;
            MigrationSettings.IsJournalsDateSelected = chkJournalDate.Checked;
            MigrationSettings.JournalsFromDate = dtJournalFrom.Value;
            MigrationSettings.JournalsToDate = dtJournalTo.Value;
            MigrationSettings.IsContact = chkContact.Checked;
            MigrationSettings.IsDuplicate = chkDuplicate.Checked;
            MigrationSettings.Folderpath = txtBoxDestPath.Text;
        }

        /// <summary>
        /// The run's options from the MigrationSettings statics (after saving this screen to them)
        /// and from the advanced screen.
        /// </summary>
        public FilterOptions GetFilterOptions()
        {
            SaveSettings();
            FilterOptions objOptions = new FilterOptions();
            objOptions.MailSelected = MigrationSettings.IsMailSelected;
            objOptions.EmailDateFilter = MigrationSettings.IsMailSelected && MigrationSettings.IsMailDateSelected;
            objOptions.EmailFrom = MigrationSettings.MailFromDate;
            objOptions.EmailTo = MigrationSettings.MailToDate;
            objOptions.CalendarSelected = MigrationSettings.IsCalender;
            objOptions.CalendarDateFilter = MigrationSettings.IsCalender && MigrationSettings.IsCalenderDateSelected;
            objOptions.CalFrom = MigrationSettings.CalenderFromDate;
            objOptions.CalTo = MigrationSettings.CalenderToDate;
            objOptions.TaskSelected = MigrationSettings.IsTask;
            objOptions.TaskDateFilter = MigrationSettings.IsTask && MigrationSettings.IsTaskDateSelected;
            objOptions.TaskFrom = MigrationSettings.TaskFromDate;
            objOptions.TaskTo = MigrationSettings.TaskToDate;
            objOptions.JournalSelected = MigrationSettings.IsJournals;
            objOptions.JournalDateFilter = MigrationSettings.IsJournals && MigrationSettings.IsJournalsDateSelected;
            objOptions.JournalFrom = MigrationSettings.JournalsFromDate;
            objOptions.JournalTo = MigrationSettings.JournalsToDate;
            objOptions.ContactSelected = MigrationSettings.IsContact;
            objOptions.IsExcludDupContacts = MigrationSettings.IsContact && MigrationSettings.IsDuplicate;
            objOptions.DupContactFields = new ArrayList { "Email1Address" };
            objOptions.NamingConventionFormat = MigrationSettings.SNamingConvention;
            objOptions.MaintainFolderHirarchy = GetAdvanceScreen().m_ISMaintainFolderHierarchy;
            objOptions.pdfPageDetails = MigrationSettings.pdfPageDetails;
            objOptions.vcardDetails = MigrationSettings.vcardDetails;
            return objOptions;
        }

        /// <summary>
        /// Fills the host's run settings; returns the table to export, or null (after telling the
        /// user) when no item type is chosen or the destination folder does not exist.
        /// </summary>
        public DataTable ApplyTo(SecondStepUserControl p_objHost)
        {
            FilterOptions objOptions = GetFilterOptions();
            if (!(objOptions.MailSelected || objOptions.CalendarSelected || objOptions.TaskSelected || objOptions.JournalSelected || objOptions.ContactSelected))
                return ExportPanel.Refuse("Select at least one item type.");
            if (!Directory.Exists(MigrationSettings.Folderpath))
                return ExportPanel.Refuse("Select an existing destination folder.");
            p_objHost.m_objFilterOptions = objOptions;
            p_objHost.m_objExportInfo.DestFolderPath = MigrationSettings.Folderpath;
            return p_objHost.m_objSelNSFDataTable;
        }

        #endregion
    }
}
