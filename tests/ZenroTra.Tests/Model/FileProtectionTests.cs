using System.IO;
using TORTEZA.MailExaminerCommon;
using Xunit;

namespace ZenroTra.Tests.Model
{
    public class FileProtectionTests
    {
        [Fact]
        public void LicenceCheck_RefusesWithoutLicenceFile()
        {
            Assert.False(new FileProtection().IsValidAsposeLicense(Path.Combine(Path.GetTempPath(), "no_such_dir", "unis000.dat")));
        }

        [Fact]
        public void DecryptXMLFile_ReturnsTheSettingsXml()
        {
            string strPath = Path.GetTempFileName();
            File.WriteAllText(strPath, "<Writers><Writer Name=\"CSV\" /></Writers>");
            try { Assert.Equal("<Writers><Writer Name=\"CSV\" /></Writers>", new FileProtection().DecryptXMLFile(strPath)); }
            finally { File.Delete(strPath); }
        }
    }
}
