// Stand-in for Microsoft Word driven through Microsoft.Office.Interop.Word (Word is a host program that
// is not on this machine), with only what the DOCX writer's RTF converter calls: open a file, and save
// it as RTF (its text, one paragraph per line) or, in any other format, as a copy of its bytes.
// No Path, Convert or Type type here: the caller imports this namespace and uses those unqualified.
using System;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat { wdFormatRTF = 6 }

    public interface _Application
    {
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public class Application : _Application
    {
        public Documents Documents { get; } = new Documents();
        public bool Visible { get; set; }
        /// <summary>Word's documents are in memory only, so there is nothing to close.</summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    public class Documents
    {
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            return new Document();
        }

        /// <summary>Reads the file at FileName; the other arguments are Word's options and are not used.</summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            return new Document { m_arrContent = File.ReadAllBytes((string)FileName) };
        }
    }

    public class Document
    {
        internal byte[] m_arrContent = new byte[0];

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            if (!(FileFormat is WdSaveFormat) || (WdSaveFormat)FileFormat != WdSaveFormat.wdFormatRTF)
            {
                File.WriteAllBytes((string)FileName, m_arrContent);
                return;
            }
            StringBuilder objRtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Calibri;}}\f0 ");
            foreach (char ch in System.Text.Encoding.UTF8.GetString(m_arrContent).Replace("\r\n", "\n"))
            {
                if (ch == '\\' || ch == '{' || ch == '}') objRtf.Append('\\').Append(ch);
                else if (ch == '\n') objRtf.Append("\\par\r\n");
                else if (ch > 127) objRtf.Append("\\u").Append((int)(short)ch).Append('?');
                else objRtf.Append(ch);
            }
            File.WriteAllText((string)FileName, objRtf.Append('}').ToString(), System.Text.Encoding.ASCII);
        }
    }
}
