using System;
using System.IO;
using System.Reflection;
using System.Xml;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Writer;
using log4net;

namespace ZenroTra.Model
{
    /// <summary>
    /// Keeps up to three writers, one each for mail, calendar and contacts, built from the
    /// protected writer configuration, and forwards their drive-full and failure events.
    /// </summary>
    class MMWriterManager
    {
        string CLASS_NAME;
        public static ILog m_objLogFile = LogManager.GetLogger("MMWriterManager");
        public IWriter m_WriterObj;
        public IWriter m_WriterObjCalendar;
        public IWriter m_WriterObjContact;

        public delegate void ExportDriveFull();
        public event ExportDriveFull eveExportDriveFull;

        public delegate void ExportFailure(ItemInfo p_objItemInfo);
        public event ExportFailure eveExportFailure;

        public MMWriterManager()
        {
            CLASS_NAME = "MMWriterManager";
            m_WriterObj = null;
            m_WriterObjCalendar = null;
            m_WriterObjContact = null;
        }

        /// <summary>
        /// Returns false both when the configuration has no matching entry and when loading throws;
        /// the failure is only logged, never rethrown.
        /// </summary>
        public bool GetWriter(object[] p_objParams, string p_TargetType, string p_Version)
        {
            string strMethodName = "GetWriter";
            string strFactoryClass = null;
            string strDllPath = null;
            string strDllPathStart = null;
            bool blnResult = false;

            try
            {

                // With no match both outputs stay empty, so the path below becomes the program
                // folder plus a trailing backslash and CreateWriter is handed an empty class name.
                GetClassNameFromWriterXMLFile(p_TargetType, out strFactoryClass, out strDllPath, p_Version);
                // The component path is taken relative to the folder of the running assembly, not
                // the current working directory.
                strDllPathStart = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + strDllPath;

                // Replaces any earlier mail writer without releasing it first.
                m_WriterObj = CreateWriter(strFactoryClass, strDllPathStart, p_objParams);

                if (m_WriterObj != null)
                {

                    blnResult = true;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }

            return blnResult;
        }

        public bool GetWriterForCalendar(object[] p_objParams, string p_TargetType, string p_Version)
        {
            string strMethodName = "GetWriterForCalendar";
            string strFactoryClass = null;
            string strDllPath = null;
            string strDllPathStart = null;
            bool blnResult = false;

            try
            {

                GetClassNameFromWriterXMLFile(p_TargetType, out strFactoryClass, out strDllPath, p_Version);
                strDllPathStart = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + strDllPath;
                m_WriterObjCalendar = CreateWriter(strFactoryClass, strDllPathStart, p_objParams);

                if (m_WriterObjCalendar != null)
                {

                    blnResult = true;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }

            return blnResult;

        }

        public bool GetWriterForContact(object[] p_objParams, string p_TargetType, string p_Version)
        {
            string strMethodName = "GetWriterForContact";
            string strFactoryClass = null;
            string strDllPath = null;
            string strDllPathStart = null;
            bool blnResult = false;

            try
            {

                GetClassNameFromWriterXMLFile(p_TargetType, out strFactoryClass, out strDllPath, p_Version);
                strDllPathStart = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + strDllPath;
                m_WriterObjContact = CreateWriter(strFactoryClass, strDllPathStart, p_objParams);

                if (m_WriterObjContact != null)
                {

                    blnResult = true;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }

            return blnResult;

        }

        /// <summary>
        /// Returns null if loading fails; exceptions are logged and swallowed.
        /// </summary>
        private IWriter CreateWriter(string p_FactoryClass, string p_DllPath, object[] p_WriterParams)
        {
            string strMethodName = "CreateWriter";
            IWriter objWriter = null;
            TORTEZA.WriterManager.WriterManager objWriterManager = null;

            try
            {
                objWriterManager = new TORTEZA.WriterManager.WriterManager();
                objWriter = (IWriter)objWriterManager.GetWriter(p_DllPath, p_FactoryClass, p_WriterParams);

                if (objWriter != null)
                {
                    // Removing before adding keeps exactly one subscription per handler, so a
                    // writer handed back twice does not raise each event twice.
                    objWriter.OnExportDriveFull -= new TORTEZA.Writer.ExportDriveFull(f_objWriter_OnExportDriveFull);
                    objWriter.OnExportDriveFull += new TORTEZA.Writer.ExportDriveFull(f_objWriter_OnExportDriveFull);

                    objWriter.OnExportFailure -= new TORTEZA.Writer.ExportFailure(f_objWriter_OnExportFailure);
                    objWriter.OnExportFailure += new TORTEZA.Writer.ExportFailure(f_objWriter_OnExportFailure);
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }

            return objWriter;

        }

        public void Resume()
        {
            string strMethodName = "Resume";
            try
            {
                if (m_WriterObj != null)
                {
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Releases the mail, calendar and contact writers.
        /// </summary>
        public void Release()
        {
            string strMethodName = "Release";
            try
            {
                if (m_WriterObj != null)
                {
                    m_WriterObj.Release();
                    m_WriterObj = null;
                }
                if (m_WriterObjCalendar != null)
                {
                    m_WriterObjCalendar.Release();
                    m_WriterObjCalendar = null;
                }
                if (m_WriterObjContact != null)
                {
                    m_WriterObjContact.Release();
                    m_WriterObjContact = null;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Relays the failed item to subscribers; an exception thrown by a subscriber is logged and
        /// does not reach the writer.
        /// </summary>
        private void f_objWriter_OnExportFailure(ItemInfo p_objItemInfo)
        {
            string strMethodName = "f_objWriter_OnExportFailure";
            try
            {
                if (eveExportFailure != null) { eveExportFailure(p_objItemInfo); };
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Relays the drive-full event; subscriber exceptions are logged and not passed back to the
        /// writer.
        /// </summary>
        private void f_objWriter_OnExportDriveFull()
        {
            string strMethodName = "f_objWriter_OnExportDriveFull";
            try
            {
                if (eveExportDriveFull != null) { eveExportDriveFull(); };
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Leaves both outputs empty when the file is missing, decrypts to nothing, has no matching
        /// entry or fails to parse.
        /// </summary>
        public void GetClassNameFromWriterXMLFile(string p_WriterName, out string p_FactoryClassName, out string p_DllName)
        {
            p_FactoryClassName = string.Empty;
            p_DllName = string.Empty;
            FileProtection objProtect = null;
            XmlDocument objXmlDoc = null;
            XmlNodeList xmlnodelist = null;
            try
            {
                string pathXml = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\XML\" + MessageClass.WriterXmlFilePath;

                if (File.Exists(pathXml))
                {
                    objProtect = new FileProtection();

                    string xmlContent = objProtect.DecryptXMLFile(pathXml);
                    if (!string.IsNullOrEmpty(xmlContent))
                    {
                        objXmlDoc = new XmlDocument();
                        objXmlDoc.LoadXml(xmlContent);
                        xmlnodelist = objXmlDoc.GetElementsByTagName(MessageClass.WriterXMLTagName);
                        foreach (XmlNode node in xmlnodelist)
                        {
                            // An entry must carry name, component and class attributes; one
                            // missing any of them is skipped rather than failing the whole lookup.
                            if (node != null && node.Name.ToLower() == MessageClass.WriterXMLTagName.ToLower() &&
                                node.Attributes[RdrWriXMlAttributes.Name] != null && node.Attributes[RdrWriXMlAttributes.Dll] != null &&
                                node.Attributes[RdrWriXMlAttributes.ClassName] != null)
                            {
                                // Names are compared without regard to case, and the first match
                                // wins.
                                if (node.Attributes[RdrWriXMlAttributes.Name].Value.ToLower() == p_WriterName.ToLower())
                                {
                                    p_FactoryClassName = node.Attributes[RdrWriXMlAttributes.ClassName].Value;
                                    p_DllName = node.Attributes[RdrWriXMlAttributes.Dll].Value;
                                    break;
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetClassNameFromWriterXMLFile: ", exp);
            }
        }

        #region write get class name file

        /// <summary>
        /// Matches on version as well when one is given; with a null or empty version this behaves
        /// like the overload above.
        /// </summary>
        public void GetClassNameFromWriterXMLFile(string p_WriterName, out string p_FactoryClassName, out string p_DllName, string p_Version)
        {
            p_FactoryClassName = string.Empty;
            p_DllName = string.Empty;
            FileProtection objProtect = null;
            XmlDocument objXmlDoc = null;
            XmlNodeList xmlnodelist = null;
            try
            {
                string pathXml = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\XML\" + MessageClass.WriterXmlFilePath;

                if (File.Exists(pathXml))
                {
                    objProtect = new FileProtection();

                    string xmlContent = objProtect.DecryptXMLFile(pathXml);
                    if (!string.IsNullOrEmpty(xmlContent))
                    {
                        objXmlDoc = new XmlDocument();
                        objXmlDoc.LoadXml(xmlContent);
                        xmlnodelist = objXmlDoc.GetElementsByTagName(MessageClass.WriterXMLTagName);
                        foreach (XmlNode node in xmlnodelist)
                        {
                            if (node != null && node.Name.ToLower() == MessageClass.WriterXMLTagName.ToLower() &&
                                node.Attributes[RdrWriXMlAttributes.Name] != null && node.Attributes[RdrWriXMlAttributes.Dll] != null &&
                                node.Attributes[RdrWriXMlAttributes.ClassName] != null)
                            {
                                if (!string.IsNullOrEmpty(p_Version))
                                {
                                    // An entry with no version attribute throws here; the catch
                                    // below then ends the whole lookup, so later entries are never
                                    // examined.
                                    if (node.Attributes[RdrWriXMlAttributes.Name].Value.ToLower() == p_WriterName.ToLower() && node.Attributes[RdrWriXMlAttributes.Version].Value.ToLower() == p_Version.ToLower())
                                    {
                                        p_FactoryClassName = node.Attributes[RdrWriXMlAttributes.ClassName].Value;
                                        p_DllName = node.Attributes[RdrWriXMlAttributes.Dll].Value;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (node.Attributes[RdrWriXMlAttributes.Name].Value.ToLower() == p_WriterName.ToLower())
                                    {
                                        p_FactoryClassName = node.Attributes[RdrWriXMlAttributes.ClassName].Value;
                                        p_DllName = node.Attributes[RdrWriXMlAttributes.Dll].Value;
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetClassNameFromWriterXMLFile: ", exp);
            }
        }
        #endregion

    }
}
