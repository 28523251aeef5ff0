using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using log4net;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace MailMigrationWCFServiceLib
{
    /// <summary>
    /// The calls Manager makes on the out-of-process writer. Writer parameters, folders and items
    /// travel as BinaryFormatter bytes (see WCFPayload): Mono's DataContractSerializer refuses enum
    /// fields left at an undefined 0 and base-typed item fields.
    /// </summary>
    [ServiceContract]
    public interface IMailMigrationWCFService
    {
        [OperationContract]
        bool CreateWriterObj(string p_strDllPath, string p_strFactoryClass, byte[] p_arrParams);
        [OperationContract]
        bool AddFolder(byte[] p_arrFolder);
        [OperationContract]
        bool AddItem(byte[] p_arrFolder, byte[] p_arrParams);
        [OperationContract]
        void CloseWriterObj();
    }

    /// <summary>
    /// One writer per host process, created by the same WriterManager and plug-ins as in-process
    /// export; calls run one at a time in arrival order.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class MailMigrationWCFService : IMailMigrationWCFService
    {
        private const string CLASS_NAME = "MailMigrationWCFService";
        private static ILog m_objLogFile = LogManager.GetLogger(CLASS_NAME);
        private IWriter m_objWriter = null;

        public bool CreateWriterObj(string p_strDllPath, string p_strFactoryClass, byte[] p_arrParams)
        {
            try
            {
                m_objWriter = new TORTEZA.WriterManager.WriterManager().GetWriter(p_strDllPath, p_strFactoryClass, (object[])WCFPayload.FromBytes(p_arrParams)) as IWriter;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->CreateWriterObj: ", ex);
            }
            return m_objWriter != null;
        }

        public bool AddFolder(byte[] p_arrFolder)
        {
            try
            {
                return m_objWriter.AddFolder((Folder)WCFPayload.FromBytes(p_arrFolder));
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->AddFolder: ", ex);
                return false;
            }
        }

        public bool AddItem(byte[] p_arrFolder, byte[] p_arrParams)
        {
            try
            {
                return m_objWriter.AddItem((Folder)WCFPayload.FromBytes(p_arrFolder), (CreateParams)WCFPayload.FromBytes(p_arrParams));
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->AddItem: ", ex);
                return false;
            }
        }

        public void CloseWriterObj()
        {
            try
            {
                if (m_objWriter != null)
                    m_objWriter.Release();
                m_objWriter = null;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->CloseWriterObj: ", ex);
            }
        }
    }

    /// <summary>
    /// BinaryFormatter for both ends. Classes without [Serializable] (CreateParams and the option
    /// classes it holds) are carried field by field.
    /// </summary>
    internal class WCFPayload : ISerializationSurrogate, ISurrogateSelector
    {
        private ISurrogateSelector m_objNext;

        public static byte[] ToBytes(object p_obj)
        {
            using (MemoryStream objStream = new MemoryStream())
            {
                new BinaryFormatter { SurrogateSelector = new WCFPayload() }.Serialize(objStream, p_obj);
                return objStream.ToArray();
            }
        }

        public static object FromBytes(byte[] p_arrBytes)
        {
            using (MemoryStream objStream = new MemoryStream(p_arrBytes))
                return new BinaryFormatter { SurrogateSelector = new WCFPayload() }.Deserialize(objStream);
        }

        private static IEnumerable<FieldInfo> Fields(Type p_objType)
        {
            for (; p_objType != null && p_objType != typeof(object); p_objType = p_objType.BaseType)
                foreach (FieldInfo objField in p_objType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return objField;
        }

        public void ChainSelector(ISurrogateSelector p_objSelector) { m_objNext = p_objSelector; }

        public ISurrogateSelector GetNextSelector() { return m_objNext; }

        public ISerializationSurrogate GetSurrogate(Type p_objType, StreamingContext p_objContext, out ISurrogateSelector p_objSelector)
        {
            p_objSelector = this;
            if (p_objType.IsClass && !p_objType.IsSerializable)
                return this;
            p_objSelector = null;
            return null;
        }

        public void GetObjectData(object p_obj, SerializationInfo p_objInfo, StreamingContext p_objContext)
        {
            foreach (FieldInfo objField in Fields(p_obj.GetType()))
                p_objInfo.AddValue(objField.DeclaringType.FullName + "." + objField.Name, objField.GetValue(p_obj));
        }

        public object SetObjectData(object p_obj, SerializationInfo p_objInfo, StreamingContext p_objContext, ISurrogateSelector p_objSelector)
        {
            foreach (FieldInfo objField in Fields(p_obj.GetType()))
                objField.SetValue(p_obj, p_objInfo.GetValue(objField.DeclaringType.FullName + "." + objField.Name, objField.FieldType));
            return p_obj;
        }
    }
}
