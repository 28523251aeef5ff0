using System;
using System.Collections.Generic;

namespace TORTEZA.Writer.SysWriterCommon
{
    public enum Mode
    {
        CREATE,
        APPEND,
        // Other spellings the writers and the engine use; the values are the ones above.
        NEW = CREATE,
        Overwrite = CREATE,
        Append = APPEND,
        // The HTML writer's mode when the document writer asks it for a mail's HTML.
        FullMode
    };

    public enum Version
    {
        /// <summary>
        /// LN8_5 is 1, so a Version field left at its default of 0 matches no named member; the
        /// constructor never sets objVersion.
        /// </summary>
        LN8_5 = 1
    };

    [Serializable]
    public class CreateWriterParams
    {
        /// <summary>
        /// Holds Path where writer has to create file
        /// </summary>
        public string p_strPath;

        /// <summary>
        /// Holds License file path
        /// </summary>
        public string Lic_FilePath;

        /// <summary>
        /// Holds Writer (Whether to create or append) mode 
        /// </summary>
        public Mode objMode;

        /// <summary>
        /// Holds type of file format (PST or MSG)
        /// </summary>
        public int FileFormat;

        /// <summary>
        /// Holds PST password, if empty pass null
        /// </summary>
        public string FilePassword;

        /// <summary>
        /// There is no range check, so zero or negative sizes are stored as given. The constructor
        /// leaves this at 0.
        /// </summary>
        private Int64 longSizeLimit;
        /// <summary>
        /// Holds PST limit size
        /// </summary>
        public Int64 SizeLimit
        {
            get { return longSizeLimit; }
            set { longSizeLimit = value; }
        }

        /// <summary>
        /// Holds if output format is html or not
        /// </summary>
        public bool IsHtml;

        /// <summary>
        /// Holds the LN Version for which we are exporting
        /// used in case of generating PST, for LN interpretation
        /// </summary>
        public Version objVersion;

        /// <summary>
        /// Holds the writer sub type
        /// </summary>
        public WriterSubTypes objWriterSubTypes;

        /// <summary>
        /// csv_headers contain combination of dictonary.
        /// The first dictonary key means csv file and its value means properties in dictonary
        /// which has key as property and value as priority.
        /// </summary>
        public Dictionary<string, CSVParams> csv_headers;

        public bool bool_acrossPDFBatesNumbering;

        /// <summary>
        /// The field initializer and the constructor both set false, so the value is false either
        /// way.
        /// </summary>
        public bool UseMboxWriterForThunderbird = false;

        public bool IsExportResume;

        public string StoragePath;

        public bool IsExportMultiPart;

        public string ExportJobTitle;

        public string CaseTitle;

        public bool _bool_applymultithreading;

        /// <summary>
        /// Fields not set here keep language defaults. p_strPath, Lic_FilePath and csv_headers are
        /// null, objMode is CREATE (0) and objWriterSubTypes is PST_ASPOSE_WRITER (0).
        /// </summary>
        public CreateWriterParams()
        {
            this.FileFormat = 0;
            // Null is the default here, which matches the rule above for an empty password.
            this.FilePassword = null;
            this.IsHtml = false;
            this.bool_acrossPDFBatesNumbering = false;
            this.UseMboxWriterForThunderbird = false;
            this.IsExportResume = false;
            this.StoragePath = null;
            this.IsExportMultiPart = false;
            this.ExportJobTitle = string.Empty;
            this.CaseTitle = string.Empty;
            this._bool_applymultithreading = false;
        }
    }

    public enum WriterSubTypes
    {
        /// <summary>
        /// The values are explicit. Binary serialization stores the number, so renumbering changes
        /// what previously serialized objects mean.
        /// </summary>
        PST_ASPOSE_WRITER = 0,
        PST_REDEMPTION_WRITER = 1,
        MSG_ASPOSE_WRITER = 2,
        MSG_MAILB_WRITER = 3,
        DOCUMNET_DOCX_Type = 4,
        DOCUMNET_DOC_Type = 5
    }
}
