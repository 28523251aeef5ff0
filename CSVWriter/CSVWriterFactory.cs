/*
 * Creates CSVWriter objects for the writer framework. CreateInstance passes its parameters to the
 * CSVWriter constructor. If that throws, the error goes to the class-wide logger built by the
 * static constructor and null is returned.
 */
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Logger;
using System;

namespace CSVWriter
{
    ///<summary>
    ///CSV Writer Factory Class
    ///</summary>
    public class CSVWriterFactory : IWriterFactory
    {
        public static ExceptionLogger m_objLogFile;

        //BaseWriter instance
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            CSVWriter objCsvWriter = null;
            try
            {
                objCsvWriter = new CSVWriter(p_objCreateParam);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSV_Writer_Factory", "CreateInstance", "Exception : " + ex);
            }
            finally
            {
                // Only clears this method's copy of the reference; the caller's object is
                // unchanged.
                p_objCreateParam = null;
            }
            return objCsvWriter;
        }

        static CSVWriterFactory()
        {
            m_objLogFile = new ExceptionLogger("CSV_Writer_Factory");
        }
    }
}
