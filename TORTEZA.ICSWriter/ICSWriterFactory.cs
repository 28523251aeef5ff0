using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.ICSWriter
{
    /// <summary>
    /// Factory the writer list names for "ICS". ConvertToICS takes its destination from each
    /// item's CreateParams, so the writer parameters are not needed.
    /// </summary>
    public class ICSWriterFactory : IWriterFactory
    {
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            return new ConvertToICS();
        }
    }
}
