// Stand-in for the maker's SysLicensGeneration library (not served by any registry): the offline
// licence-file check. It finds the *.Lic file beside the program, but the maker's signing key is not
// available, so no file can be verified: it never reports a valid licence.
using System;
using System.IO;
using System.Linq;

namespace SysLicensGeneration
{
    public enum LicenseStatus
    {
        DEMO,
        EXPIRED,
        FULL,
        INVALID_LICENSE,
        NOT_EXIST,
        TRAIL_EXPIRED,
        TRIAL_VERSION,
        VERSION_MISSING
    }

    public static class SysLicenseUtil
    {
        public static LicenseStatus GetLicenseStatus()
        {
            return LicenseFile() == null ? LicenseStatus.NOT_EXIST : LicenseStatus.INVALID_LICENSE;
        }

        /// <summary>The "Product=" line of the licence file, or "".</summary>
        public static string GetProductName()
        {
            string strFile = LicenseFile();
            string strLine = strFile == null ? null : File.ReadLines(strFile).FirstOrDefault(l => l.StartsWith("Product="));
            return strLine == null ? string.Empty : strLine.Substring("Product=".Length).Trim();
        }

        private static string LicenseFile()
        {
            return Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.Lic").FirstOrDefault();
        }
    }
}
