using System;
using System.IO;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>Kind of source a reader scans.</summary>
    public enum Mode
    {
        NSF
    }

    /// <summary>Attribute names of the reader/writer list XML (ReaderList.xml, WriterList.xml).</summary>
    public static class RdrWriXMlAttributes
    {
        public const string Name = "Name";
        public const string Dll = "Dll";
        public const string ClassName = "ClassName";
        public const string Version = "Version";
    }

    /// <summary>Base of the non-mail records (chat, call, SMS) the CSV writer exports by reflection.</summary>
    [Serializable]
    public class GenericEntity
    {
    }

    /// <summary>Custodian of an export (carried in CreateParams).</summary>
    [Serializable]
    public class CustodianDetails
    {
    }

    /// <summary>Reads the settings XML and checks the document library licence file.</summary>
    public class FileProtection
    {
        private const string CLASS_NAME = "FileProtection";
        private static readonly log4net.ILog m_objLogger = log4net.LogManager.GetLogger(CLASS_NAME);

        /// <summary>Returns the text of a settings XML file (the files ship as plain XML).</summary>
        public string DecryptXMLFile(string p_strFilePath)
        {
            return File.ReadAllText(p_strFilePath);
        }

        /// <summary>
        /// True when the licence file exists and the document library accepts it; a missing file
        /// or a refused licence gives false.
        /// </summary>
        public bool IsValidAsposeLicense(string p_strLicPath)
        {
            if (string.IsNullOrEmpty(p_strLicPath) || !File.Exists(p_strLicPath))
            {
                m_objLogger.Error(CLASS_NAME + " === IsValidAsposeLicense ===> License file not exists.");
                return false;
            }
            try
            {
                // Both the Words and the HTML licence must accept the file.
                using (MemoryStream objLicence = new MemoryStream(File.ReadAllBytes(p_strLicPath)))
                {
                    new Aspose.Words.License().SetLicense(objLicence);
                    objLicence.Position = 0;
                    new Aspose.Html.License().SetLicense(objLicence);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
