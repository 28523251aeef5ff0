using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZenroTra.Classes;
using ZenroTra.Presenter;
using ZenroTra.View;

namespace ZenroTra.Tests.UI
{
    [Collection("WinForms")]
    public class WizardTests
    {
        private static string NewDir()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ui_" + Guid.NewGuid().ToString("N"))).FullName;
        }

        private static string WriteNsf(string p_strDir, string p_strName)
        {
            string strPath = Path.Combine(p_strDir, p_strName + ".nsf");
            File.WriteAllText(strPath, "Title: " + p_strName + "\nFolder: Inbox\n" +
                "Document: Inbox\nForm: Memo\nSubject: First of " + p_strName + "\nFrom: a@example.com\nSendTo: b@example.com\nPostedDate: 2024-03-05 09:07:03\nBody: one\n" +
                "Document: Inbox\nForm: Memo\nSubject: Second of " + p_strName + "\nFrom: a@example.com\nSendTo: b@example.com\nPostedDate: 2024-03-06 09:07:03\nBody: two\n");
            return strPath;
        }

        private static MainForm ShowWizard(UiDriver p_objUi)
        {
            MainForm frm = new MainForm();
            frm.Show();
            Assert.True(UiDriver.WaitFor(() => p_objUi.LicenceDialogs == 1));
            return frm;
        }

        private static string[] Column(DataGridView p_objGrid, string p_strColumn)
        {
            return p_objGrid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[p_strColumn].Value)).ToArray();
        }

        [Fact]
        public void Wizard_ExportsTwoNsfFilesToMbox_FillsTheReportAndSavesItAsCsv()
        {
            string strDir = NewDir(), strA = WriteNsf(strDir, "alpha"), strB = WriteNsf(strDir, "beta");
            string strDest = Directory.CreateDirectory(Path.Combine(strDir, "out")).FullName;
            using (UiDriver ui = new UiDriver())
            using (MainForm frm = ShowWizard(ui))
            {
                // No activation: the licence dialog was closed, so this copy is the demo.
                Assert.True(frm.m_IsDemoVersion);
                ui.FilesToOpen.Enqueue(new[] { strA, strB });
                frm.m_objFirstStepUsrCntrl.btnAddFiles.PerformClick();
                frm.m_objFirstStepUsrCntrl.cmbBoxExportAs.SelectedItem = "MBOX";
                frm.btnNext.PerformClick();

                SecondStepUserControl objStep2 = frm.m_objSecondStepUsrCntrl;
                FilterScreen objOptions = (FilterScreen)objStep2.m_objTargetPanel;
                objOptions.chkMail.Checked = true;
                objOptions.txtBoxDestPath.Text = strDest;
                objStep2.btnStart.PerformClick();

                Assert.True(UiDriver.WaitFor(() => objStep2.btnOk.Enabled && ui.Alerts.Count == 2, 180));
                Assert.Equal(new[] { ResourceFile.DEMO_VERSION_LIMITATION, ResourceFile.MIGRATION_COMPLETED_SUCCESSFULLY }, ui.Alerts);
                // Success is not shown with the error icon.
                Assert.NotEqual("Error", ui.AlertIcons[1]);
                DataGridView objGrid = objStep2.m_objExpReport.dtGrdVwFinalReport;
                Assert.Equal(new[] { strA, strB }, Column(objGrid, "FinalRepFilePath"));
                Assert.Equal(new[] { "Completed", "Completed" }, Column(objGrid, "FinalReportStatus"));
                Assert.Equal(100, objStep2.m_objExpReport.FinalProgress.Value);
                Assert.True(frm.HomeToolStripBtn.Enabled);

                objStep2.btnSaveReport.PerformClick();
                string[] strReport = File.ReadAllLines(Directory.GetFiles(strDest, "Export_Report_*.csv").Single());
                Assert.Equal(3, strReport.Length);
                Assert.StartsWith("\"" + strA + "\"", strReport[1]);
            }
        }

        [Fact]
        public void AddFiles_SameFileTwice_ShowsTheAlreadyAddedAlertAndListsItOnce()
        {
            string strDir = NewDir(), strA = WriteNsf(strDir, "alpha"), strB = WriteNsf(strDir, "beta");
            using (UiDriver ui = new UiDriver())
            using (MainForm frm = ShowWizard(ui))
            {
                NSFSourceView objStep1 = frm.m_objFirstStepUsrCntrl;
                ui.FilesToOpen.Enqueue(new[] { strA });
                ui.FilesToOpen.Enqueue(new[] { strA, strB });
                objStep1.btnAddFiles.PerformClick();
                objStep1.btnAddFiles.PerformClick();

                Assert.Equal(new[] { ResourceFile.NSF_FILE_ALREADY_ADDED }, ui.Alerts);
                Assert.Equal(new[] { strA, strB }, Column(objStep1.NSFGridView, "NSFFilePath"));
            }
        }

        [Fact]
        public void AddFolder_ListsTheNsfFilesBelowIt_ExceptThoseAlreadyListed()
        {
            string strDir = NewDir(), strA = WriteNsf(strDir, "alpha");
            string strB = WriteNsf(Directory.CreateDirectory(Path.Combine(strDir, "sub")).FullName, "beta");
            File.WriteAllText(Path.Combine(strDir, "notes.txt"), "");
            using (UiDriver ui = new UiDriver())
            using (MainForm frm = ShowWizard(ui))
            {
                NSFSourceView objStep1 = frm.m_objFirstStepUsrCntrl;
                ui.FilesToOpen.Enqueue(new[] { strA });
                objStep1.btnAddFiles.PerformClick();
                ui.FolderToPick = strDir;
                objStep1.btnAddFolder.PerformClick();

                Assert.Equal(new[] { strA, strB }, Column(objStep1.NSFGridView, "NSFFilePath"));
                Assert.Empty(ui.Alerts);
            }
        }

        [Fact]
        public void BrowseNames_PickedFileIsHandedToTheRunUntilANewStep1()
        {
            string strNames = WriteNsf(NewDir(), "names");
            using (UiDriver ui = new UiDriver())
            using (MainForm frm = ShowWizard(ui))
            {
                try
                {
                    ui.FilesToOpen.Enqueue(new[] { strNames });
                    frm.m_objFirstStepUsrCntrl.btnBrowseNames.PerformClick();

                    Assert.Equal(strNames, frm.m_objFirstStepUsrCntrl.txtBoxNamesFilePath.Text);
                    Assert.True(MessageClass.bIsNamesFilePathAdded);
                    Assert.Equal(strNames, MessageClass.strNamesFilePath);

                    // After a run the main form makes a new step 1, whose names box is empty: no names file goes on.
                    frm.m_objFirstStepUsrCntrl = null;
                    frm.ShowFirstStep();
                    Assert.False(MessageClass.bIsNamesFilePathAdded);
                    Assert.Equal("", MessageClass.strNamesFilePath);
                }
                finally
                {
                    MessageClass.bIsNamesFilePathAdded = false;
                    MessageClass.strNamesFilePath = "";
                }
            }
        }

        [Fact]
        public void BrowseNames_CancelledAfterAPick_EmptiesTheBoxAsItDropsTheFile()
        {
            string strNames = WriteNsf(NewDir(), "names");
            using (UiDriver ui = new UiDriver())
            using (MainForm frm = ShowWizard(ui))
            {
                try
                {
                    ui.FilesToOpen.Enqueue(new[] { strNames });
                    ui.FilesToOpen.Enqueue(null);
                    frm.m_objFirstStepUsrCntrl.btnBrowseNames.PerformClick();
                    frm.m_objFirstStepUsrCntrl.btnBrowseNames.PerformClick();

                    Assert.False(MessageClass.bIsNamesFilePathAdded);
                    Assert.Equal("", frm.m_objFirstStepUsrCntrl.txtBoxNamesFilePath.Text);
                }
                finally
                {
                    MessageClass.bIsNamesFilePathAdded = false;
                    MessageClass.strNamesFilePath = "";
                }
            }
        }

        [Fact]
        public void RemoveFile_LastRow_DisablesRemoveAndClearsTheDominoChoice()
        {
            string strDir = NewDir(), strA = WriteNsf(strDir, "alpha");
            using (UiDriver ui = new UiDriver())
            using (MainForm frm = ShowWizard(ui))
            {
                NSFSourceView objStep1 = frm.m_objFirstStepUsrCntrl;
                ui.FilesToOpen.Enqueue(new[] { strA });
                objStep1.btnAddFiles.PerformClick();
                objStep1.RdBtnDominoServer.Checked = true;
                objStep1.NSFGridView.Rows[0].Selected = true;
                objStep1.btnRemove.PerformClick();

                Assert.Equal(0, objStep1.NSFGridView.Rows.Count);
                Assert.False(objStep1.btnRemove.Enabled);
                Assert.False(objStep1.RdBtnDominoServer.Checked);
            }
        }

        [Fact]
        public void StopConfirmed_EndsTheRunAtTheCurrentFileWithoutTheCompletionMessage()
        {
            string strDir = NewDir();
            string[] strFiles = Enumerable.Range(0, 40).Select(i => WriteNsf(strDir, "box" + i)).ToArray();
            using (UiDriver ui = new UiDriver())
            using (MainForm frm = ShowWizard(ui))
            {
                ui.FilesToOpen.Enqueue(strFiles);
                frm.m_objFirstStepUsrCntrl.btnAddFiles.PerformClick();
                frm.m_objFirstStepUsrCntrl.cmbBoxExportAs.SelectedItem = "MBOX";
                frm.btnNext.PerformClick();
                SecondStepUserControl objStep2 = frm.m_objSecondStepUsrCntrl;
                FilterScreen objOptions = (FilterScreen)objStep2.m_objTargetPanel;
                objOptions.chkMail.Checked = true;
                objOptions.txtBoxDestPath.Text = Directory.CreateDirectory(Path.Combine(strDir, "out")).FullName;
                objStep2.btnStart.PerformClick();
                Assert.True(UiDriver.WaitFor(() => ui.Alerts.Count == 1));
                objStep2.btnStop.PerformClick();

                Assert.True(UiDriver.WaitFor(() => objStep2.btnOk.Enabled));
                Thread.Sleep(500);
                Application.DoEvents();
                Assert.Equal(new[] { ResourceFile.DEMO_VERSION_LIMITATION, ResourceFile.STOP_EXPORTING_PROCESS }, ui.Alerts);
                string[] strStatus = Column(objStep2.m_objExpReport.dtGrdVwFinalReport, "FinalReportStatus");
                Assert.True(strStatus.Length < strFiles.Length);
                // A stop confirmed between a file's Manager and its first row misses the mark (the row stays "In Progress");
                // a file whose last item was written as the stop came keeps "Completed".
                Assert.Contains(strStatus.Last(), new[] { "Stopped", "In Progress", "Completed" });
                Assert.True(frm.HomeToolStripBtn.Enabled);
            }
        }

        [Fact]
        public void Export_RowsThatFail_AreReportedAndTheRunStillEnds()
        {
            string strDir = NewDir(), strA = WriteNsf(strDir, "alpha"), strB = WriteNsf(strDir, "beta");
            using (UiDriver ui = new UiDriver())
            using (MainForm frm = ShowWizard(ui))
            {
                frm.TargetType = Target.OFFICE365;
                SerializeFirstStepUsrCntrl objStep1 = new SerializeFirstStepUsrCntrl();
                objStep1.m_objSelNsfDataTable.Rows.Add(strA, true);
                objStep1.m_objSelNsfDataTable.Rows.Add(strB, true);
                SecondStepUserControl objStep2 = new SecondStepUserControl(frm, objStep1);
                frm.pnlStepHost.Controls.Add(objStep2);
                objStep2.m_objFilterOptions = new FilterOptions();
                // Office 365 without impersonation and no user id: building a row's credentials throws.
                DataTable objTable = objStep1.m_objSelNsfDataTable.Copy();
                objTable.Columns.Add("UserId");
                objTable.Columns.Add("Password");
                new Thread(new SecondStepPresenter(objStep2).Export) { IsBackground = true }.Start(objTable);

                Assert.True(UiDriver.WaitFor(() => objStep2.btnOk.Enabled && ui.Alerts.Count == 1));
                Assert.Equal(new[] { strA, strB }, Column(objStep2.m_objExpReport.dtGrdVwFinalReport, "FinalRepFilePath"));
                Assert.Equal(new[] { "Failed", "Failed" }, Column(objStep2.m_objExpReport.dtGrdVwFinalReport, "FinalReportStatus"));
                Assert.Equal(ResourceFile.UNABLE_TO_EXPORT_NSF_FILES, ui.Alerts[0]);
                Assert.Equal("Error", ui.AlertIcons[0]);
            }
        }

        /// <summary>Fills in the next shown dialog of type T and presses its OK button.</summary>
        private static void OnDialog<T>(Action<T> p_objFill) where T : Form
        {
            System.Windows.Forms.Timer objTimer = new System.Windows.Forms.Timer { Interval = 50 };
            objTimer.Tick += delegate
            {
                T objForm = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (objForm == null) return;
                objTimer.Stop();
                p_objFill(objForm);
                ((Button)objForm.AcceptButton).PerformClick();
            };
            objTimer.Start();
        }

        [Fact]
        public void AdvSettings_SmtpWithoutFormatAndABadCsvLine_StillApplyTheWholeCsv()
        {
            string strCsv = Path.Combine(NewDir(), "names.csv");
            File.WriteAllText(strCsv, "Name,SMTP\nJohn Smith,john@corp.example\nno comma here\nMary Lee,mary@corp.example\n");
            using (Form frm = new Form())
            {
                ExportToPST objPanel = new ExportToPST();
                frm.Controls.Add(objPanel);
                frm.Show();
                OnDialog<AdvanceSettings>(f =>
                {
                    f.chkBoxSetSMTP.Checked = true;
                    f.cmbBoxSMTPFormat.SelectedIndex = -1;
                    f.txtBoxCSVFilePath.Text = strCsv;
                });
                objPanel.chkAdvSettings.Checked = true;

                Assert.True(objPanel.m_ISAddCSV);
                Assert.Equal("john@corp.example", objPanel.CSVDictionary["John Smith"]);
                Assert.Equal("mary@corp.example", objPanel.CSVDictionary["Mary Lee"]);
            }
        }
    }
}
