using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace PdfWriter
{
    /// <summary>
    /// Factory the export system calls (writer list name "PDF") to obtain a PDF writer.
    /// </summary>
    public class PdfWriterFactory : IWriterFactory
    {
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            return new PdfWriter(p_objCreateParam);
        }
    }
}
