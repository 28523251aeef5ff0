using System;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.VcardWriter
{
    /// <summary>
    /// Factory that the writer manager finds by class name in TORTEZA.VcardWriter.dll; the writer
    /// puts its .vcf files under the given path.
    /// </summary>
    public class VcardWriterFactory : IWriterFactory
    {
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            try
            {
                return new vCardWriter(p_objCreateParam.p_strPath);
            }
            catch (Exception ex)
            {
                MessageClass.m_ObjLogger.Error("VcardWriterFactory->CreateInstance :: ", ex);
                return null;
            }
        }
    }
}
