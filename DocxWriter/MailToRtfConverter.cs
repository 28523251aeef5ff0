/*
 * Converts an existing document file to RTF by driving Microsoft Word through COM. A hidden Word
 * instance opens the given file and saves a copy beside it under the same base name with an .rtf
 * extension. Word is then quit in the finally block. The RTF path comes back through the out
 * parameter, and exceptions raised during the conversion are logged rather than rethrown. The two
 * instance fields hold the Word application and document only for the span of one call.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Word;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

namespace DocxWriter
{
    class MailToRtfConverter
    {
        /// <summary>
        /// Set at the start of each ConvertEmailToRtf call and cleared in its finally block. The
        /// constructor leaves both fields null.
        /// </summary>
        private Microsoft.Office.Interop.Word.Application m_wordapplication;
        private Microsoft.Office.Interop.Word.Document m_wordDoc;

        #region Public Functions

        public MailToRtfConverter()
        {
            m_wordapplication = null;
            m_wordDoc = null;
        }

        #endregion

        internal void ConvertEmailToRtf(string SavedFilePath,out string p_SavedFilePath)
        {
            string sFile = string.Empty;
            string sPath = string.Empty;
            string sRtfPath = string.Empty;
            // Word is started outside the try, so a failure to create it propagates to the caller
            // without reaching the finally.
            m_wordapplication = new Microsoft.Office.Interop.Word.Application();
            m_wordDoc = new Microsoft.Office.Interop.Word.Document();
            // The base name and folder are taken from the source path, so the RTF file is written
            // in the same folder as the source.
            sFile = Path.GetFileNameWithoutExtension(SavedFilePath);
            sPath = Path.GetDirectoryName(SavedFilePath);
            try
            {
                
                object MissingValue = Type.Missing;
                // A blank document is added first. The reference is then replaced by the opened
                // source file, so only the source file is saved as RTF.
                m_wordDoc = m_wordapplication.Documents.Add(ref MissingValue, ref MissingValue, ref MissingValue, ref MissingValue);
                m_wordapplication.Visible = false;
                object doc_sourcePath = SavedFilePath;
                object ReadOnly = Type.Missing;
                // This value is passed into Open's third argument.
                object confirmConversions = true;
                // For example, a SavedFilePath of C:\Out\mail.docx gives a target of
                // C:\Out\mail.rtf.
                object target_path = sPath + "\\" + sFile + ".rtf";
                object saveFormat = Type.Missing;
                m_wordDoc = m_wordapplication.Documents.Open(ref doc_sourcePath,
                                                                       ref ReadOnly,
                                                                       ref confirmConversions, ref MissingValue, ref MissingValue,
                                                                       ref MissingValue, ref MissingValue,
                                                                       ref MissingValue, ref MissingValue, ref MissingValue,
                                                                       ref MissingValue, ref MissingValue, ref MissingValue,
                                                                       ref MissingValue, ref MissingValue, ref MissingValue);
                saveFormat = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatRTF;
                m_wordDoc.SaveAs(ref target_path, ref saveFormat, ref MissingValue, ref MissingValue, ref MissingValue, ref MissingValue, ref MissingValue, ref MissingValue, ref MissingValue, ref MissingValue, ref MissingValue, ref MissingValue, ref MissingValue, ref MissingValue, ref MissingValue, ref MissingValue);
                // This is set only after SaveAs returns. On any failure the out value stays an
                // empty string.
                sRtfPath = Convert.ToString(target_path);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MailToDocxConverter->MailToDocxConverter :: ", ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }

            finally
            {
                // Quit runs after a success or a logged failure, so the Word instance started for
                // this call is closed either way.
                object missing = Type.Missing;
                ((_Application)m_wordapplication).Quit(ref missing, ref missing, ref missing);
                m_wordapplication = null;
                m_wordapplication = null;
            }
            p_SavedFilePath = sRtfPath;
        }
    }
}
