using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace MsgWriter
{
    /// <summary>
    /// Factory the export system calls (writer list name "MSG") to obtain an Outlook .msg writer.
    /// </summary>
    public class MsgWriterFactory : IWriterFactory
    {
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            return new MsgWriter(p_objCreateParam);
        }
    }
}
