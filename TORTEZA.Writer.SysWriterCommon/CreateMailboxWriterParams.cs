/*
 * Serializable parameter bag for a mailbox writer, holding connection, credential, mapping and
 * migration options in public fields that callers set directly. The constructor only sets
 * defaults: every flag it touches is false, the storage mode is CREATE, the migration option is
 * CreateNew, and the mapping dictionaries, DBTableEntries and DestinationFolder are null. Any
 * consumer must therefore null-check these fields before reading them.
 */
using System.Collections.Generic;

namespace TORTEZA.Writer.SysWriterCommon
{
    public enum FileStorageMode
    {
        CREATE,
        REPLACE
    }

    public enum MigrationOption
    {
        Overwrite,
        CreateNew,
        CreateVersion,
    }

    [System.Serializable]
    public class CreateMailboxWriterParams
    {
        public int PortNumber;

        public bool ISOffice365UserImpersonation;

        public bool AddDrive;

        public bool IsImapCommands;

        public bool IsAdminCredentials;

        public bool IsPermission;

        public bool IsVerions;

        public bool IsResume;

        public string IMAPServerName;

        public string tempPath;
        //AdminId for AdminID used while migrating to OFFICE365
        public string AdminId;
        public string ClientID;
        public string ClientSecretKey;
        public string tokenPath;

        public string UserId;
        public string Password;
        public string SiteUrl;
        public string SerializePath;
        public string SourceUserID;

        public string ServiceAccID;
        public string P12Password;
        public string GoogleDevAppName;
        public byte[] P12keyBytes;

        /// <summary>
        /// Declared as the empty base type, so a consumer has to test for or cast to a derived
        /// class such as CreateExchUserAndMailbox to reach any data.
        /// </summary>
        public GenericUserInfo userInfo;

        public Credentials UserAdmin;

        public Dictionary<string, string> permissionMapping;

        public Dictionary<string, string> UserMappingList;

        public FileStorageMode FileStorageModeType;

        public bool MaintainDate;

        public object DestinationFolder;

        public string SourceSiteTitle;

        public MigrationOption MigrateOption;

        public bool IsIncremental;

        public Dictionary<string, string> DBTableEntries;
        /// <summary>
        /// Fields not assigned here keep the language defaults: PortNumber is 0, the remaining
        /// bools are false, and the other strings, UserAdmin and userInfo are null.
        /// </summary>
        public CreateMailboxWriterParams()
        {
            this.IsAdminCredentials = false;
            this.IsPermission = false;
            this.IsVerions = false;
            this.IsResume = false;
            SourceUserID = null;
            ServiceAccID = null;
            P12Password = null;
            GoogleDevAppName = null;
            P12keyBytes = null;
            this.permissionMapping = null;
            this.UserMappingList = null;
            FileStorageModeType = FileStorageMode.CREATE;
            MaintainDate = false;
            DestinationFolder = null;
            SourceSiteTitle = null;
            MigrateOption = MigrationOption.CreateNew;
            IsIncremental = false;
            DBTableEntries = null;
        }
    }
    /// <summary>
    /// Has no members and serves only as a common base, so the userInfo field can carry different
    /// derived user records.
    /// </summary>
    [System.Serializable]
    public class GenericUserInfo
    {
    }
    [System.Serializable]
    public class CreateExchUserAndMailbox : GenericUserInfo
    {
        public User UserObj;
        public Credentials UserAdmin;
    }
}
