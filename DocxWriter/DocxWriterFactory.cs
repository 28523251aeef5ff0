/*
 * Builds the document writer for an export: CreateInstance creates a DocxManager from the path and
 * the writer subtype name in the given parameters. An exception during construction is logged
 * through the shared logger made by the static constructor, and null is returned.
 */
using TORTEZA;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Logger;
using System;

namespace DocxWriter
{
    public class DocxWriterFactory: IWriterFactory
    {
        public static ExceptionLogger m_objLogFile;
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            string FunctionName = "CreateInstance";
            DocxWriter docxWriter = null;
            // A null p_objCreateParam throws here, before the try, so nothing is logged.
            string documentType = p_objCreateParam.objWriterSubTypes.ToString();

            try
            {
                #region DocumentWriter
                try
                {
                    docxWriter = new DocxManager(p_objCreateParam.p_strPath, documentType);
                }
                catch (Exception exp)
                {
                    m_objLogFile.LogError("DocumentWriterFactory", FunctionName, " Exception :" + exp);
                }
                #endregion DocumentWriter
            }
            finally
            {
                p_objCreateParam = null;
            }
            return docxWriter;
        }

        static DocxWriterFactory()
        {
            m_objLogFile = new ExceptionLogger("DocumentWriterFactory");
        }
    }
}
