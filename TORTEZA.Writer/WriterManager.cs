using System;
using System.Reflection;
using log4net;
using TORTEZA.WriterManager.Schema;

namespace TORTEZA.WriterManager
{
    /// <summary>
    /// Builds a writer from a plug-in DLL: loads the assembly, creates its factory by class name and
    /// hands the first parameter to the factory's CreateInstance overload that takes its type
    /// (CreateWriterParams for file writers, CreateMailboxWriterParams for mailbox writers).
    /// </summary>
    public class WriterManager
    {
        private const string CLASS_NAME = "WriterManager";
        private static ILog m_objLogger = LogManager.GetLogger(CLASS_NAME);

        /// <summary>
        /// Returns the writer, or null when the DLL, the factory or a fitting CreateInstance is
        /// missing; the cause is logged.
        /// </summary>
        public object GetWriter(string p_strDllPath, string p_strFactoryClass, object[] p_objParams)
        {
            object objWriter = null;
            try
            {
                Assembly objAssembly = Assembly.LoadFrom(p_strDllPath);
                Type objFactoryType = null;
                foreach (Type objType in objAssembly.GetTypes())
                {
                    if (objType.Name == p_strFactoryClass || objType.FullName == p_strFactoryClass)
                    {
                        objFactoryType = objType;
                        break;
                    }
                }
                if (objFactoryType == null)
                {
                    m_objLogger.Error(CLASS_NAME + "->GetWriter: factory " + p_strFactoryClass + " not found in " + p_strDllPath);
                    return null;
                }

                object objFactory = Activator.CreateInstance(objFactoryType);
                object objParam = (p_objParams != null && p_objParams.Length > 0) ? p_objParams[0] : null;
                foreach (MethodInfo objMethod in objFactoryType.GetMethods())
                {
                    ParameterInfo[] arrParams = objMethod.GetParameters();
                    if (objMethod.Name == WriterSchema.CREATE_INSTANCE && arrParams.Length == 1 &&
                        (objParam == null || arrParams[0].ParameterType.IsInstanceOfType(objParam)))
                    {
                        objWriter = objMethod.Invoke(objFactory, new object[] { objParam });
                        break;
                    }
                }
                if (objWriter == null)
                    m_objLogger.Error(CLASS_NAME + "->GetWriter: " + p_strFactoryClass + " created no writer");
            }
            catch (Exception ex)
            {
                m_objLogger.Error(CLASS_NAME + "->GetWriter: " + p_strDllPath, ex);
            }
            return objWriter;
        }
    }
}

namespace TORTEZA.WriterManager.Schema
{
    /// <summary>
    /// Names the writer plug-in contract that WriterManager looks up by reflection.
    /// </summary>
    internal static class WriterSchema
    {
        internal const string CREATE_INSTANCE = "CreateInstance";
    }
}
