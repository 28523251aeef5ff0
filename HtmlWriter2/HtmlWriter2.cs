using System.IO;
using System.Linq;
using System.Text;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace HtmlWriter2
{
    /// <summary>
    /// Writes each mail, appointment, contact, task or journal as an .html page of its fields and
    /// body, its attachments in a folder beside it (page name + "_Attachments"). In FullMode (the
    /// document writer's use) it writes nothing and hands the page back in CreateParams.HtmlContent.
    /// </summary>
    public class HtmlWriter2 : ItemFileWriter
    {
        private const string CLASS_NAME = "HtmlWriter2";

        public HtmlWriter2(CreateWriterParams p_objCreateParam) : base(p_objCreateParam)
        {
        }

        protected override string WriteItem(Folder p_objFolder, CreateParams p_objParams)
        {
            GenericMessageItem objItem = p_objParams.objGenericMsgItem;
            if (m_objWriterParams.objMode == Mode.FullMode)
            {
                p_objParams.HtmlContent = ItemPage.ToHtml(objItem, p_objParams.ShowInternetHeader, new string[0]);
                return string.Empty;
            }
            string strDir = DestinationFolder(p_objFolder, p_objParams);
            string strPath = UniqueFilePath(strDir, FileName(p_objParams), ".html");
            string[] arrSaved = p_objParams.ShowAttachment
                ? SaveAttachments(strDir, Path.GetFileNameWithoutExtension(strPath), ItemPage.Attachments(objItem)) : new string[0];
            // Links are relative to the page: "<page>_Attachments/<file>".
            string[] arrLinks = arrSaved.Select(s => Path.GetFileName(Path.GetDirectoryName(s.Replace('\\', '/'))) + "/" + Path.GetFileName(s.Replace('\\', '/'))).ToArray();
            File.WriteAllText(strPath, ItemPage.ToHtml(objItem, p_objParams.ShowInternetHeader, arrLinks), new UTF8Encoding(false));
            return strPath;
        }
    }
}
