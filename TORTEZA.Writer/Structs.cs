/*
 * Holds the data that writers hand to their event handlers. ExportFileInfo carries an original and
 * a changed file name for the file-name-changed event. ItemInfo carries one item's outcome, paths,
 * error text and hashes for the success and failure events. Both are plain property bags that run
 * no checks on what is set.
 */
using System;

namespace TORTEZA.Writer
{
	#region ExportFileInfo

	/// <summary>
	/// No constructor sets either name, so both read null until assigned.
	/// </summary>
	public class ExportFileInfo
	{
		private string m_originalFileName;

		public string OriginalFileName
		{
			get { return m_originalFileName; }
			set { m_originalFileName = value; }
		}

		private string m_changedFileName;

		public string ChangedFileName
		{
			get { return m_changedFileName; }
			set { m_changedFileName = value; }
		}
	}

	#endregion

	#region Structs
	public class ItemInfo
	{
		/// <summary>
		/// Seven strings start empty and FileNameChanged starts false, while Export_Status,
		/// ExportedEntryID, ExcludeType, MD5 and SHA1 stay null, so readers of those five must
		/// allow for null.
		/// </summary>
		public ItemInfo() 
		{
			m_ReaderID = string.Empty;
			m_FolderPath = string.Empty;
			m_Subject = string.Empty;
			m_ErrorMsg = string.Empty;
			m_EmlPath = string.Empty;
			m_SavedFilePath = string.Empty;
			m_OriginalFilePath = string.Empty;
			m_FileNameChanged = false;
		}


		string m_ReaderID;//GUID of the reader that exports the email
		string m_FolderPath;
		string m_Subject;
		string m_ErrorMsg;
		string m_EmlPath;
		string m_SavedFilePath;
		string m_OriginalFilePath;
		bool  m_FileNameChanged;

		string m_Export_Status;
		string m_ExportedEntryID;
		string m_ExcludeType;
		string m_MD5;
		string m_SHA1;
		public bool FileNameChanged
		{
			get { return m_FileNameChanged; }
			set { m_FileNameChanged = value; }
		}

		public string OriginalFilePath
		{
			get { return m_OriginalFilePath; }
			set { m_OriginalFilePath = value; }
		}

		public string ReaderID
		{

			get { return m_ReaderID; }
			set { m_ReaderID = value; }
		}

		public string EmlPath
		{
			get { return m_EmlPath; }
			set { m_EmlPath = value; }
		}

		public string Subject
		{
			get { return m_Subject; }
			set { m_Subject = value; }
		}

		public string FolderPath
		{
			get { return m_FolderPath; }
			set { m_FolderPath = value; }
		}
		/// <summary>
		/// The constructor never sets this field, so Type reads as (ItemType)0, which names no
		/// member, until it is assigned.
		/// </summary>
		ItemType m_ItemType;
		public ItemType Type
		{
			get
			{
				return m_ItemType;
			}
			set
			{
				m_ItemType = value;
			}

		}


		public string ErrorMsg
		{
			get { return m_ErrorMsg; }
			set { m_ErrorMsg = value; }
		}

		public string SavedFilePath
		{
			get { return m_SavedFilePath; }
			set { m_SavedFilePath = value; }
		}


		public string Export_Status
		{
			get { return m_Export_Status; }
			set { m_Export_Status = value; }
		}

		public string ExportedEntryID
		{
			get { return m_ExportedEntryID; }
			set { m_ExportedEntryID = value; }
		}
		public string ExcludeType
		{
			get { return m_ExcludeType; }
			set { m_ExcludeType = value; }
		}
		public string MD5
		{
			get { return m_MD5; }
			set { m_MD5 = value; }
		}

		public string SHA1
		{
			get { return m_SHA1; }
			set { m_SHA1 = value; }
		}
	}

	#endregion
}
