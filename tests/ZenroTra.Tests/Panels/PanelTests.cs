using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Position = TORTEZA.Writer.SysWriterCommon.Position;
using Xunit;
using ZenroTra.Classes;
using ZenroTra.View;
using ZenroTra.Tests.UI;

namespace ZenroTra.Tests.Panels
{
    /// <summary>
    /// The step-2 option panels: each job goes through the panel's own control, the presenter it
    /// calls and the modal dialog (filled in and confirmed by a timer inside its message loop),
    /// and is checked in the FilterOptions the panel hands to the run.
    /// </summary>
    [Collection("WinForms")]
    public class PanelTests
    {
        /// <summary>Fills in the next shown dialog of type T and presses its OK (or Cancel) button.</summary>
        private static void OnDialog<T>(Action<T> p_objFill, bool p_IsOk = true) where T : Form
        {
            Timer objTimer = new Timer { Interval = 50 };
            objTimer.Tick += delegate
            {
                T objForm = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (objForm == null) return;
                objTimer.Stop();
                p_objFill(objForm);
                ((Button)(p_IsOk ? objForm.AcceptButton : objForm.CancelButton)).PerformClick();
            };
            objTimer.Start();
        }

        /// <summary>Shows the panel on a form, as step 2 does, so its buttons take clicks.</summary>
        private static T Shown<T>(T p_objPanel) where T : Control
        {
            Form objForm = new Form();
            objForm.Controls.Add(p_objPanel);
            objForm.Show();
            return p_objPanel;
        }

        private static DataTable NsfTable(params string[] p_strPaths)
        {
            DataTable objTable = new DataTable();
            objTable.Columns.Add("NSF Name");
            foreach (string strPath in p_strPaths) objTable.Rows.Add(strPath);
            return objTable;
        }

        [Fact]
        public void Step2_HostsThePanelOfEachTarget()
        {
            SerializeFirstStepUsrCntrl objStep1 = new SerializeFirstStepUsrCntrl();
            objStep1.m_objSelNsfDataTable.Rows.Add("/data/a.nsf", true);
            foreach (Target objTarget in Enum.GetValues(typeof(Target)))
            {
                using (MainForm frm = new MainForm { TargetType = objTarget })
                {
                    Control objPanel = new SecondStepUserControl(frm, objStep1).m_objTargetPanel;
                    Type objExpected = objTarget == Target.PST ? typeof(ExportToPST) : objTarget == Target.EML ? typeof(ExportToEML)
                        : objTarget == Target.EXCHANGE ? typeof(ExportToExchange) : objTarget == Target.OFFICE365 ? typeof(ExportToOffice365) : typeof(FilterScreen);
                    Assert.IsType(objExpected, objPanel);
                }
            }
        }

        [Fact]
        public void PstMailFilter_ReachesFilterOptions()
        {
            ExportToPST objPanel = Shown(new ExportToPST());
            OnDialog<MailFilters>(f =>
            {
                f.chkBoxIncldDate.Checked = true;
                f.dtEmailFrom.Value = new DateTime(2020, 1, 1);
                f.dtEmailTo.Value = new DateTime(2020, 1, 31);
            });
            objPanel.rdBtnMailFilters.PerformClick();

            FilterOptions objOptions = objPanel.GetFilterOptions();
            Assert.True(objPanel.rdBtnMailFilters.Checked);
            Assert.True(objOptions.EmailDateFilter);
            Assert.Equal(new DateTime(2020, 1, 1), objOptions.EmailFrom);
            Assert.Equal(new DateTime(2020, 1, 31).AddDays(1).AddTicks(-1), objOptions.EmailTo);
        }

        [Fact]
        public void PstTaskAndJournalFilters_ReachFilterOptions()
        {
            ExportToPST objPanel = Shown(new ExportToPST());
            OnDialog<TaskFilter>(f => { f.chkIncldDate.Checked = true; f.dtFrom.Value = new DateTime(2022, 2, 1); });
            objPanel.rdBtnTaskFilters.PerformClick();
            OnDialog<JournalFilters>(f => { f.chkIncldDate.Checked = true; f.dtTo.Value = new DateTime(2022, 6, 30); });
            objPanel.rdBtnJournalFilters.PerformClick();

            FilterOptions objOptions = objPanel.GetFilterOptions();
            Assert.True(objOptions.TaskDateFilter && objOptions.JournalDateFilter);
            Assert.Equal(new DateTime(2022, 2, 1), objOptions.TaskFrom);
            Assert.Equal(new DateTime(2022, 6, 30), objOptions.JournalTo.Date);
        }

        [Fact]
        public void EmlMailFilterCancelled_LeavesFilterOffAndUnticked()
        {
            ExportToEML objPanel = Shown(new ExportToEML());
            OnDialog<MailFilters>(f => f.chkBoxIncldDate.Checked = true, false);
            objPanel.rdBtnMailFilters.PerformClick();

            Assert.False(objPanel.rdBtnMailFilters.Checked);
            Assert.False(objPanel.GetFilterOptions().EmailDateFilter);
        }

        [Fact]
        public void PstAdvancedSettings_SmtpAndIncludeFoldersReachFilterOptions()
        {
            ExportToPST objPanel = Shown(new ExportToPST());
            OnDialog<AdvanceSettings>(f =>
            {
                f.chkBoxSetSMTP.Checked = true;
                f.cmbBoxSMTPFormat.SelectedItem = "firstname.lastname@domainname";
                f.txtBoxDomainName.Text = "corp.example";
                f.chkBoxIncldFold.Checked = true;
                f.dtGridVwIncdFold.Rows.Add(" Inbox ");
            });
            objPanel.chkAdvSettings.Checked = true;

            FilterOptions objOptions = objPanel.GetFilterOptions();
            Assert.True(objOptions.SetSMTP);
            Assert.Equal("firstname.lastname@domainname", objOptions.SMTPFormat);
            Assert.Equal("corp.example", objOptions.DomainName);
            Assert.True(objOptions.bIsIncludeFold);
            Assert.Equal(new[] { "Inbox" }, objOptions.IncludeFolderList);
        }

        [Fact]
        public void ExchangeAdvancedSettings_FolderMappingReachesFilterOptions()
        {
            ExportToExchange objPanel = Shown(new ExportToExchange(NsfTable("a.nsf")));
            OnDialog<AdvanceSettings>(f =>
            {
                f.chkBoxFolderMapping.Checked = true;
                f.dtGridViewFoldMapping.Rows.Add("Inbox", "Posteingang");
            });
            objPanel.chkAdvOptions.Checked = true;

            FilterOptions objOptions = objPanel.GetFilterOptions();
            Assert.True(objOptions.FolderMapping);
            Assert.Equal("Posteingang", objOptions.objMapFoldDictionary["Inbox"]);
        }

        /// <summary>The advanced-settings box of a PST, Exchange or Office 365 panel.</summary>
        private static CheckBox AdvBox(ExportPanel p_objPanel)
        {
            return p_objPanel is ExportToPST ? ((ExportToPST)p_objPanel).chkAdvSettings
                : p_objPanel is ExportToExchange ? ((ExportToExchange)p_objPanel).chkAdvOptions : ((ExportToOffice365)p_objPanel).chkAdvOptions;
        }

        [Fact]
        public void AdvancedSettings_MissingCsvFile_StillAppliesTheOtherSettings()
        {
            foreach (ExportPanel objPanel in new ExportPanel[] { Shown(new ExportToPST()), Shown(new ExportToOffice365(NsfTable("a.nsf"))) })
            {
                OnDialog<AdvanceSettings>(f =>
                {
                    f.txtBoxCSVFilePath.Text = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
                    f.chkBoxIncldFold.Checked = true;
                    f.dtGridVwIncdFold.Rows.Add("Inbox");
                });
                AdvBox(objPanel).Checked = true;

                Assert.Equal(new[] { "Inbox" }, objPanel.GetFilterOptions().IncludeFolderList);
            }
        }

        [Fact]
        public void AdvancedSettings_AnotherCsvFile_ReplacesTheEarlierMappings()
        {
            string strDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "panels_" + Guid.NewGuid().ToString("N"))).FullName;
            string strOld = Path.Combine(strDir, "old.csv"), strNew = Path.Combine(strDir, "new.csv");
            File.WriteAllText(strOld, "Name,SMTP\nJohn Smith,john@old.example\nMary Lee,mary@old.example\n");
            File.WriteAllText(strNew, "Name,SMTP\nJohn Smith,john@new.example\n");
            foreach (ExportPanel objPanel in new ExportPanel[] { Shown(new ExportToPST()), Shown(new ExportToExchange(NsfTable("a.nsf"))), Shown(new ExportToOffice365(NsfTable("a.nsf"))) })
            {
                foreach (string strCsv in new[] { strOld, strNew })
                {
                    OnDialog<AdvanceSettings>(f => f.txtBoxCSVFilePath.Text = strCsv);
                    AdvBox(objPanel).Checked = false;
                    AdvBox(objPanel).Checked = true;
                }

                Assert.Equal("john@new.example", objPanel.CSVDictionary["John Smith"]);
                Assert.False(objPanel.CSVDictionary.ContainsKey("Mary Lee"));
            }
        }

        [Fact]
        public void PstAdvancedSettings_QuotedNameWithACommaInTheCsv_MapsToItsAddress()
        {
            string strCsv = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(strCsv, "Name,SMTP\n\"Smith, John\",john@corp.example\n");
            ExportToPST objPanel = Shown(new ExportToPST());
            OnDialog<AdvanceSettings>(f => f.txtBoxCSVFilePath.Text = strCsv);
            objPanel.chkAdvSettings.Checked = true;

            Assert.Equal("john@corp.example", objPanel.CSVDictionary["Smith, John"]);
        }

        [Fact]
        public void ExchangeMailboxGrid_OnlyCheckedMailboxesRunWithTheCredentials()
        {
            using (UiDriver ui = new UiDriver())
            {
                MainForm frm = new MainForm { TargetType = Target.EXCHANGE };
                SerializeFirstStepUsrCntrl objStep1 = new SerializeFirstStepUsrCntrl();
                objStep1.m_objSelNsfDataTable.Rows.Add("/data/a.nsf", true);
                SecondStepUserControl objHost = Shown(new SecondStepUserControl(frm, objStep1));
                ExportToExchange objPanel = (ExportToExchange)objHost.m_objTargetPanel;
                objPanel.txtAdminName.Text = "admin";
                objPanel.txtAdminPassword.Text = "pw";
                objPanel.txtServerIP.Text = "exch.local";
                objPanel.txtActDirIP.Text = "dc.local";
                Assert.True(objPanel.Connect());
                objPanel.m_objExchUsrCntrl.MailboxGridView.Rows[0].Cells["ExchangeMailbox"].Value = "jdoe@corp.example";

                Assert.Null(objPanel.ApplyTo(objHost));
                Assert.Single(ui.Alerts);
                objPanel.m_objExchUsrCntrl.m_objAuthorisedMailbox["/data/a.nsf"] = true;
                DataTable objRows = objPanel.ApplyTo(objHost);
                Assert.Equal("jdoe@corp.example", objRows.Rows[0]["UserId"]);
                Assert.Equal("admin", objHost.m_objExchUsrCredentials.UserAdmin.UserName);
                Assert.Same(objPanel, objHost.m_objExportToExchange);
                Assert.Equal(MigrationSettings.Folderpath, objHost.m_objExportInfo.DestFolderPath);
            }
        }

        [Fact]
        public void PstDuplicateContactFields_ReachFilterOptions()
        {
            ExportToPST objPanel = Shown(new ExportToPST());
            OnDialog<DupContactsFields>(f =>
            {
                f.chkBoxFullName.Checked = f.chkBoxMobileNo.Checked = false;
                f.chkBoxCompany.Checked = true;
            });
            objPanel.chkBoxExcldDupContacts.Checked = true;

            FilterOptions objOptions = objPanel.GetFilterOptions();
            Assert.True(objOptions.IsExcludDupContacts);
            Assert.Equal(new object[] { "Email1Address", "CompanyName" }, objOptions.DupContactFields.ToArray());
        }

        [Fact]
        public void Office365CalendarFilterAndLogins_ReachTheHost()
        {
            MainForm frm = new MainForm { TargetType = Target.OFFICE365 };
            SerializeFirstStepUsrCntrl objStep1 = new SerializeFirstStepUsrCntrl();
            objStep1.m_objSelNsfDataTable.Rows.Add("/data/a.nsf", true);
            SecondStepUserControl objHost = Shown(new SecondStepUserControl(frm, objStep1));
            ExportToOffice365 objPanel = (ExportToOffice365)objHost.m_objTargetPanel;
            OnDialog<CalendarFilters>(f =>
            {
                f.chkBoxIncldDate.Checked = true;
                f.dtFrom.Value = new DateTime(2021, 3, 1);
            });
            objPanel.rdBtnCalFilters.PerformClick();
            objPanel.chkImpersonation.Checked = true;
            objPanel.txtAdminUserID.Text = "admin@corp.example";
            objPanel.txtAdminPassword.Text = "pw";
            objPanel.dtGrdVwMailboxes.Rows[0].Cells["UserId"].Value = "jdoe@corp.example";

            DataTable objRows = objPanel.ApplyTo(objHost);
            Assert.Equal("jdoe@corp.example", objRows.Rows[0]["UserId"]);
            Assert.True(objHost.m_ISOffice365UserImpersonation);
            Assert.Equal("admin@corp.example", objHost.m_Office365AdminUserID);
            Assert.Equal(MigrationSettings.Folderpath, objHost.m_objExportInfo.DestFolderPath);
            Assert.True(objHost.m_objFilterOptions.CalendarDateFilter);
            Assert.Equal(new DateTime(2021, 3, 1), objHost.m_objFilterOptions.CalFrom);
        }

        [Fact]
        public void FilterScreen_ItemTypesDatesNamingAndVcardReachFilterOptions()
        {
            FilterScreen objScreen = Shown(new FilterScreen(Target.vCard));
            objScreen.chkMail.Checked = objScreen.chkMailDate.Checked = true;
            objScreen.dtMailFrom.Value = new DateTime(2019, 5, 1);
            objScreen.chkContact.Checked = false;
            OnDialog<AdvanceScreen>(f => { f.cmbNamingConvention.SelectedItem = "MD5"; f.chkMaintainHierarchy.Checked = false; f.chkMergeVcard.Checked = true; });
            ((Button)objScreen.Controls.Find("btnAdvance", true)[0]).PerformClick();
            FilterOptions objOptions = objScreen.GetFilterOptions();
            Assert.True(objOptions.MailSelected && objOptions.EmailDateFilter);
            Assert.False(objOptions.ContactSelected);
            Assert.Equal(new DateTime(2019, 5, 1), objOptions.EmailFrom);
            Assert.Equal(NamingConvention.MD5, objOptions.NamingConventionFormat);
            Assert.False(objOptions.MaintainFolderHirarchy);
            Assert.True(objOptions.vcardDetails.MergeVcardContacts);
        }

        [Fact]
        public void PdfPositions_SavedAndLoadedBackThroughSaveXml()
        {
            AdvanceScreen objScreen = new AdvanceScreen(Target.PDF);
            objScreen.cmbBatesPosition.SelectedItem = Position.TOP_MIDDLE.ToString();
            objScreen.cmbDateStampPosition.SelectedItem = Position.BOTTOM_RIGHT.ToString();
            objScreen.SaveSettings();
            MigrationSettings.pdfPageDetails = null;

            new AdvanceScreen(Target.PDF);
            Assert.Equal(Position.TOP_MIDDLE, MigrationSettings.pdfPageDetails.PdfBatesNum._BatesNumberPosition);
            Assert.Equal(Position.BOTTOM_RIGHT, MigrationSettings.pdfPageDetails.PdfBatesNum._DateStampPosition);
        }

        [Fact]
        public void WizardToMbox_MailDateFilterLeavesOutMailOutsideTheRange()
        {
            string strDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "panels_" + Guid.NewGuid().ToString("N"))).FullName;
            string strNsf = Path.Combine(strDir, "alpha.nsf"), strDest = Directory.CreateDirectory(Path.Combine(strDir, "out")).FullName;
            File.WriteAllText(strNsf, "Title: alpha\nFolder: Inbox\n" +
                "Document: Inbox\nForm: Memo\nSubject: In range\nFrom: a@example.com\nSendTo: b@example.com\nPostedDate: 2024-03-05 09:07:03\nBody: one\n" +
                "Document: Inbox\nForm: Memo\nSubject: Out of range\nFrom: a@example.com\nSendTo: b@example.com\nPostedDate: 2024-04-06 09:07:03\nBody: two\n");
            using (UiDriver ui = new UiDriver())
            using (MainForm frm = new MainForm())
            {
                frm.Show();
                Assert.True(UiDriver.WaitFor(() => ui.LicenceDialogs == 1));
                ui.FilesToOpen.Enqueue(new[] { strNsf });
                frm.m_objFirstStepUsrCntrl.btnAddFiles.PerformClick();
                frm.m_objFirstStepUsrCntrl.cmbBoxExportAs.SelectedItem = "MBOX";
                frm.btnNext.PerformClick();
                SecondStepUserControl objStep2 = frm.m_objSecondStepUsrCntrl;
                FilterScreen objOptions = (FilterScreen)objStep2.m_objTargetPanel;
                objOptions.chkMail.Checked = objOptions.chkMailDate.Checked = true;
                objOptions.dtMailFrom.Value = new DateTime(2024, 3, 1);
                objOptions.dtMailTo.Value = new DateTime(2024, 3, 31);
                objOptions.txtBoxDestPath.Text = strDest;
                objStep2.btnStart.PerformClick();

                // OK is enabled before the completion alert is shown: wait until both alerts of the run are answered.
                Assert.True(UiDriver.WaitFor(() => objStep2.btnOk.Enabled && ui.Alerts.Count == 2, 180));
                Assert.Equal(new[] { ResourceFile.DEMO_VERSION_LIMITATION, ResourceFile.MIGRATION_COMPLETED_SUCCESSFULLY }, ui.Alerts);
                string strMbox = string.Concat(Directory.GetFiles(strDest, "*", SearchOption.AllDirectories).Select(File.ReadAllText));
                Assert.Contains("In range", strMbox);
                Assert.DoesNotContain("Out of range", strMbox);
            }
        }
    }
}