/*
 * Declares what an export writer offers and the enums it uses. Four events report an item's
 * success or failure, a full drive and a renamed output file. Each event has a public Raise
 * method, so any holder of the writer can fire it. Items go in through AddFolder, AddItem and two
 * AddFolderItems overloads, each returning a bool.
 */
using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.Writer
{
	public delegate void ExportDriveFull();
	public delegate void ExportFailure(ItemInfo p_objItemInfo);
	public delegate void ExportFileNameChanged(ExportFileInfo p_objEptFileInfo);
	public delegate void ExportSuccess(ItemInfo p_objItemInfo);

    public interface IWriter
    {

        #region Event Handling

        event ExportSuccess OnExportSuccess;
        event ExportFailure OnExportFailure;
        event ExportDriveFull OnExportDriveFull;
		event ExportFileNameChanged onExportFileNameChanged;

		void RaiseOnExportSuccess(ItemInfo p_Info);
		void RaiseOnExportFailure(ItemInfo p_Info);
		void RaiseOnExportDriveFull();
		void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo);

		#endregion
		
		#region interface APIs
		bool AddFolder(Folder p_objFolder);
		bool DiskFullContinue { get; set;}
		/// <summary>
		/// This overload takes message items as they are; the overload below takes a prepared
		/// CreateParams for each item.
		/// </summary>
		bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);
		bool AddItem(Folder p_objFolder, CreateParams p_objParams);
		bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams);
		Guid GetWriterID();
		void Release();
		#endregion
	}

	#region ExportMode

	public enum Export_Mode
	{
		InterProcessing,
		IntraProcessing
	}

	#endregion

	#region ITEMTYPE
	public enum ItemType
	{
		/// <summary>
		/// Values count up from 1, so NOTE is 4 and SMS is 13; an unset ItemType holds 0, which
		/// names no member.
		/// </summary>
		APPOINTMENT = 1,
		CONTACT,
		JOURNAL,
		NOTE,
		STICKYNOTE,
		TASK,
		DISTRIBUTIONLIST,
		OTHERS,
		ATTACHMENT,
		DOCUMENT,
		CHAT,
		CALL,
		SMS,
		// Other spellings the writers use; ToString() of an aliased value may give either name.
		Mail = NOTE,
		Calendar = APPOINTMENT,
		Contact = CONTACT,
		Task = TASK,
		Chat = CHAT,
		Call = CALL
	}
	#endregion
}
