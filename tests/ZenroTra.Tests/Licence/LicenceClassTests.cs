using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZenroTra.Model;
using ZenroTra.Tests.UI;
using ZenroTra.View;

namespace ZenroTra.Tests.Licence
{
    [Collection("LicenceState")]
    public class LicenceClassTests
    {
        [Fact]
        public void RefusedActivationKeyLeavesADemoCopy()
        {
            LicenceClass.IsDemoVersion = true;

            Assert.False(new LicenceClass().CheckActivationKey("not-a-key"));
            Assert.True(LicenceClass.IsDemoVersion);
            Assert.Null(new LicenceClass().CheckQuotaDetails());
        }

        internal static T Part<T>(LicenseActivationForm p_frm, string p_strName)
        {
            return (T)typeof(LicenseActivationForm).GetField(p_strName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(p_frm);
        }

        /// <summary>Clicks a button of the dialog without showing it (the test driver closes a shown one).</summary>
        internal static void Click(Button p_objButton)
        {
            typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p_objButton, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void OfflineLicenceFilePickedButNotVerified_IsRemovedAndNothingActivates()
        {
            string strLic = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".Lic");
            File.WriteAllText(strLic, "Product=PrinoVex ZenroTra\n");
            using (UiDriver ui = new UiDriver())
            using (LicenseActivationForm frm = new LicenseActivationForm())
            {
                frm.rdbtnOfflineActivation.Checked = true;
                Assert.True(ZenroTra.Classes.Common.OfflineActivation && !ZenroTra.Classes.Common.OnlineActivation);
                ui.FilesToOpen.Enqueue(new[] { strLic });
                Click(frm.btnBrowse);
                Assert.Equal(strLic, frm.txtBoxLicPath.Text);
                Click(Part<Button>(frm, "btn_ValidateCode"));

                Assert.Equal(new[] { "Invalid license file." }, ui.Alerts);
                Assert.False(File.Exists(Path.Combine(Application.StartupPath, Path.GetFileName(strLic))));
                Assert.False(LicenseActivationForm.IsOfflineActivated);
            }
        }

        [Fact]
        public void ProductTypeOfAnUnactivatedCopyIsDemo()
        {
            Assert.Equal("DEMO", new LicenseActivationForm().OfflineActivationHelper());
        }

        [Fact]
        public void ActivationCodeBoxTakesNoTypedCharacters()
        {
            TextBox txtCode = Part<TextBox>(new LicenseActivationForm(), "txt_ActivationCode");
            MethodInfo objOnKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
            KeyEventArgs objLetter = new KeyEventArgs(Keys.X), objArrow = new KeyEventArgs(Keys.Left);
            objOnKeyDown.Invoke(txtCode, new object[] { objLetter });
            objOnKeyDown.Invoke(txtCode, new object[] { objArrow });

            Assert.True(objLetter.SuppressKeyPress);
            Assert.False(objArrow.SuppressKeyPress);
        }

        [Fact]
        public void LicenceReportGetsOneRowPerMailbox()
        {
            LicenceClass.CreateLicenceDetailsReport();
            string strReplica = Guid.NewGuid().ToString("N");

            LicenceClass.AddLicenceDetailsReport(new ExportLicenceReport { FileName = "a,b.nsf", Date = "1-2-2026_3-4-5", FileReplica_ID = strReplica, Status = "License Quota Full.", File_Path = LicenceClass.File_Path });

            Assert.Contains("a_b.nsf,1-2-2026_3-4-5," + strReplica + ",License Quota Full.", File.ReadAllLines(LicenceClass.File_Path));
        }

        [Fact]
        public void RecordStoreWritesAndReadsBackARecord()
        {
            DatabaseManager objDatabase = new DatabaseManager();
            string strDb = Path.Combine(Path.GetDirectoryName(typeof(DatabaseManager).Assembly.Location), "GPLS.db");

            Assert.True(objDatabase.UpdateRecord("TB_TEST", new[] { "PTYPE" }, new[] { "DEMO" }, "21"));
            Assert.True(objDatabase.UpdateRecord("TB_TEST", new[] { "PTYPE" }, new[] { "FULL'" }, "21"));

            Assert.Equal("FULL'", objDatabase.GetRecord(strDb, "TB_TEST", "PTYPE", "21"));
            Assert.Equal("", objDatabase.GetRecord(strDb, "TB_MISSING", "PTYPE", "21"));
        }
    }

    /// <summary>The licence dialog's online activation against the licence-server stand-in, which refuses every code.</summary>
    [Collection("LicenceServer")]
    public class LicenseActivationFormOnlineTests
    {
        [Fact]
        public void CodeForThisProductIsSentAndRefused_LeavesADemoCopy()
        {
            LicenceClass.IsDemoVersion = true;
            using (UiDriver ui = new UiDriver())
            using (LicenseActivationForm frm = new LicenseActivationForm())
            {
                // The key names the product ID that ships in CustomerDetails.pcf, so the client sends it.
                LicenceClassTests.Part<TextBox>(frm, "txt_ActivationCode").Text = LicenceServerFixture.ActivationKey(long.Parse(DralaDorUI.CustomerSettings.ProductID));
                LicenceClassTests.Click(LicenceClassTests.Part<Button>(frm, "btn_ValidateCode"));

                Assert.True(UiDriver.WaitFor(() => ui.Alerts.Count == 1, 30));
                Assert.Equal("Invalid Activation Code", ui.Alerts[0]);
                Assert.False(LicenseActivationForm.IsOnlineActivated);
                Assert.True(LicenceClass.IsDemoVersion);
            }
        }
    }
}
