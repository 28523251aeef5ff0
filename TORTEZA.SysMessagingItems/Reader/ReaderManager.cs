using System;
using System.Reflection;
using log4net;
using TORTEZA.Reader2;

namespace TORTEZA.ReaderManager
{
    /// <summary>Loads a reader plug-in DLL and creates its reader through the plug-in's factory class.</summary>
    public class ReaderManager
    {
        private const string CLASS_NAME = "ReaderManager";
        private static readonly ILog m_objLogFile = LogManager.GetLogger(CLASS_NAME);

        /// <summary>
        /// Finds the factory class by its simple (or full) name in the DLL and returns the reader it
        /// creates from p_objArgs; null when the DLL, the class or the reader cannot be had.
        /// </summary>
        public object GetReader(string p_strDllFullPath, string p_strFactoryClassName, object[] p_objArgs)
        {
            try
            {
                Assembly objAssembly = Assembly.LoadFrom(p_strDllFullPath);
                foreach (Type objType in objAssembly.GetTypes())
                {
                    if ((objType.Name == p_strFactoryClassName || objType.FullName == p_strFactoryClassName) && typeof(IReaderFactory).IsAssignableFrom(objType))
                        return ((IReaderFactory)Activator.CreateInstance(objType)).CreateInstance(p_objArgs);
                }
                m_objLogFile.Error(CLASS_NAME + "->GetReader: no factory class " + p_strFactoryClassName + " in " + p_strDllFullPath);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetReader: ", ex);
            }
            return null;
        }
    }
}
