/*
 * Supplies callers of the writer factory abstraction with mbox writer executions built from the
 * given creation parameters.
 */
namespace TORTEZA.MboxWriter
{
    using TORTEZA.Writer;

    using TORTEZA.Writer.SysWriterCommon;

    public class MboxWriterFactory : IWriterFactory
    {
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            // Each call constructs a new execution; nothing is cached or shared between calls.
            return new MboxWriterExecution(p_objCreateParam);
        }
    }
}
