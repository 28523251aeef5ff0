using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace HtmlWriter2
{
    /// <summary>
    /// Factory the export system (writer list name "HTML") and the document writer call to obtain
    /// an HTML writer.
    /// </summary>
    public class HTMLWriter2Factory : IWriterFactory
    {
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            return new HtmlWriter2(p_objCreateParam);
        }
    }
}
