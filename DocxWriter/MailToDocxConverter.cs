/*
 * Exports one mail item to a document file through a Methods helper. SaveMail records the
 * disk-full flag and calls convertMailToDocument. That method works out a valid target path,
 * writes the adjusted name and folder back into the request and converts the mail's EML file. If
 * the first attempt fails on a long path, it retries once with the short folder path. Events from
 * Methods are re-raised to this class's subscribers. A rename event is also raised when a saved
 * file ended up under a different name than requested.
 */
using System;
using System.Collections.Generic;
using TORTEZA.Writer;
using System.Windows.Forms;
using System.Collections;
using Microsoft.Office.Interop.Word;

namespace DocxWriter
{
    class MailToDocxConverter
    {
        public delegate void ExportDriveFullInfo();
        public event ExportDriveFullInfo eDriveFullInfo;
        public delegate void ExportFileNameChanged(TORTEZA.Writer.ExportFileInfo p_objExportFileInfo);
        public event ExportFileNameChanged onExportFileNameChanged;
        public event ExportFileNameChanged eOnLongPathToExport;

        public bool m_diskFullInfo;
        private Methods objMethods;

        #region Public Functions
        public MailToDocxConverter()
        {
            // The default is replaced on every SaveMail call and passed through to each
            // ConvertEmail call.
            m_diskFullInfo = true;
            objMethods = null;
            try
            {
                // If Methods cannot be built, objMethods stays null; later conversions then throw
                // inside their try blocks and return false.
                objMethods = new Methods();
                objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(objMethods_eDriveFullInfo);
                objMethods.onExportFileNameChanged += new Methods.ExportFileNameChanged(objMethods_onExportFileNameChanged);
            }
            catch (Exception exc)
            {
                MessageClass.ObjLogger.Error("MailToDocxConverter->MailToPDFConverter :: ", exc);
                MessageClass.ObjLogger.Error(" StackTrace:: " + exc.StackTrace);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void objMethods_onExportFileNameChanged(TORTEZA.Writer.ExportFileInfo p_exportFileNameChangedInfo)
        {
            // With no subscribers, the notification is dropped.
            if (onExportFileNameChanged != null)
                onExportFileNameChanged(p_exportFileNameChangedInfo);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void objMethods_eDriveFullInfo()
        {
            try
            {
                // Exceptions thrown by subscribers are logged here rather than propagated back
                // into Methods.
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception exc)
            {
                MessageClass.ObjLogger.Error("MailToDocxConverter->objMethods_eDriveFullInfo :: ", exc);
                MessageClass.ObjLogger.Error(" StackTrace:: " + exc.StackTrace);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool SaveMail(TORTEZA.Writer.CreateParams p_ObjParams, out string p_SavedFilePath, out bool FileNameChanged, string p_ExportType, bool p_diskFullInfo)
        {
            bool created = false;
            m_diskFullInfo = p_diskFullInfo;
            // Out parameters are set before the try, so a caller sees a null path and false if
            // conversion throws.
            p_SavedFilePath = null;
            FileNameChanged = false;
            try
            {
                created = convertMailToDocument(p_ObjParams, out p_SavedFilePath, p_ExportType, out FileNameChanged);
            }
            catch (Exception exc)
            {
                MessageClass.ObjLogger.Error("MailToDocxConverter->SaveMail :: ", exc);
                MessageClass.ObjLogger.Error(" StackTrace:: " + exc.StackTrace);
            }
            return created;
        }
        #endregion Public Functions

        #region Private Functions

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool convertMailToDocument(TORTEZA.Writer.CreateParams ObjParams, out string SavedFilePath, string p_ExportType, out bool FileNameChanged)
        {
            bool created = false;
            string validpath = null;
            SavedFilePath = null;
            FileNameChanged = false;
            bool b_validPath = false;
            try
            {
                bool attachInNativeFormat = false;
                // Without page details, attachments are not treated as native format.
                if (ObjParams.pdfPageDetails != null)
                    attachInNativeFormat = ObjParams.pdfPageDetails.SaveAttachNativeFormat;
                // TrimEnd leaves exactly one separator: folder "C:\Out\" and name "Mail1" give
                // "C:\Out\Mail1" followed by the configured extension.
                string l_strRequestedPath = ObjParams.DestinationFolderPath.TrimEnd('\\') + "\\" + ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension;
                validpath = objMethods.GetValidPathName(ObjParams.DestinationFolderPath, l_strRequestedPath, ObjParams.ShortFolderPath, attachInNativeFormat, false, out FileNameChanged);
                // ObjParams is updated in place, so ConvertEmail and any retry use the adjusted
                // name and folder. For validpath "C:\Out\Mail2.docx", the folder becomes "C:\Out".
                ObjParams.DestinationFileNameWithoutExtension = objMethods.GetFileNameWithoutExtension(validpath);
                ObjParams.DestinationFolderPath = validpath.Substring(0, validpath.LastIndexOf('\\'));
                // The message item must be a Mail; any other type throws InvalidCastException,
                // which is caught and yields false.
                created = objMethods.ConvertEmail(((TORTEZA.SysMessagingItems.Mail)ObjParams.objGenericMsgItem).m_strEMLFilePath, ObjParams, out SavedFilePath, p_ExportType, m_diskFullInfo);
                if (created == false)
                {
                    // A retry happens only when the first conversion failed, the path counts as
                    // long and a short folder path was supplied. The path is rebuilt from the
                    // already adjusted ObjParams, and the fifth argument is true here instead of
                    // false.
                    if (objMethods.IsLongFilePath(validpath))
                    {
                        if (!string.IsNullOrEmpty(ObjParams.ShortFolderPath))
                        {
                            validpath = objMethods.GetValidPathName(ObjParams.DestinationFolderPath, ObjParams.DestinationFolderPath.TrimEnd('\\') + "\\" + ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension, ObjParams.ShortFolderPath, attachInNativeFormat, true, out FileNameChanged);
                            ObjParams.DestinationFileNameWithoutExtension = objMethods.GetFileNameWithoutExtension(validpath);
                            ObjParams.DestinationFolderPath = validpath.Substring(0, validpath.LastIndexOf('\\'));
                            created = objMethods.ConvertEmail(((TORTEZA.SysMessagingItems.Mail)ObjParams.objGenericMsgItem).m_strEMLFilePath, ObjParams, out SavedFilePath, p_ExportType, m_diskFullInfo);
                        }
                    }
                }

                // Both operands are bool, so & gives the same result as &&. The event fires only
                // for a saved file whose name was changed.
                if (FileNameChanged & created)
                {
                    TORTEZA.Writer.ExportFileInfo p_exportFileNameChangedInfo = new TORTEZA.Writer.ExportFileInfo();
                    // OriginalFileName is the path that was asked for, before any rename.
                    p_exportFileNameChangedInfo.OriginalFileName = l_strRequestedPath;
                    p_exportFileNameChangedInfo.ChangedFileName = SavedFilePath;
                    if (onExportFileNameChanged != null)
                        onExportFileNameChanged(p_exportFileNameChangedInfo);
                }
            }
            catch (Exception exc)
            {
                MessageClass.ObjLogger.Error("MailToDocxConverter->convertMailToPDF :: ", exc);
                MessageClass.ObjLogger.Error("Stack Strace :: " + exc.StackTrace);
            }
            finally
            {
                validpath = null;
            }
            // The result is false whenever any step threw, even if a file had already been
            // written.
            return created;
        }
        #endregion Private Functions

    }
}
