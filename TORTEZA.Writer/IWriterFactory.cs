/*
 * Subclasses build a writer from a CreateWriterParams through CreateInstance.
 */
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.Writer
{
    public abstract class IWriterFactory
    {
        public abstract IWriter CreateInstance(CreateWriterParams p_objCreateParam);
    }
}
