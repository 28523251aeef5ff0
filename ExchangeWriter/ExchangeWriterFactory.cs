using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace ExchangeWriter
{
    /// <summary>
    /// Factory the export system calls (writer list names "OFFICE365", "EXCHANGE" and "EXCHANGE"
    /// with Version "Exchange_Server_2003") to obtain a mailbox writer. It takes the engine's
    /// CreateMailboxWriterParams, which IWriterFactory's CreateWriterParams overload cannot, so it
    /// is found by WriterManager through its CreateInstance parameter type.
    /// </summary>
    public class ExchangeWriterFactory
    {
        public IWriter CreateInstance(CreateMailboxWriterParams p_objCreateParam)
        {
            return new ExchangeWriter(p_objCreateParam);
        }
    }
}
