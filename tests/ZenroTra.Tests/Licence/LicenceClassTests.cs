using System;
using System.IO;
using Xunit;
using ZenroTra.Model;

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
}
