using SYSLocalLibrary;

namespace ZenroTra
{
    /// <summary>
    /// The program's texts, read from the embedded string resource ZenroTra.MailMigrationWizard
    /// (MailMigrationWizard.resx); Program.Main sets the manager.
    /// </summary>
    public static class ResourceFile
    {
        public static ClassResourceManager ResourceStrManager { get; set; }
            = new ClassResourceManager("ZenroTra.MailMigrationWizard", typeof(ResourceFile).Assembly);

        public static string APP_NAME { get { return ResourceStrManager.GetString("APP_NAME"); } }
        public static string APP_VERSION { get { return ResourceStrManager.GetString("APP_VERSION"); } }
        public static string ANOTHER_INSTANCE { get { return ResourceStrManager.GetString("ANOTHER_INSTANCE"); } }
        public static string NSF_FILTER { get { return ResourceStrManager.GetString("NSF_FILTER"); } }
        public static string NSF_FILE_ALREADY_ADDED { get { return ResourceStrManager.GetString("NSF_FILE_ALREADY_ADDED"); } }
        public static string DEMO_VERSION_LIMITATION { get { return ResourceStrManager.GetString("DEMO_VERSION_LIMITATION"); } }
        public static string MIGRATION_COMPLETED_SUCCESSFULLY { get { return ResourceStrManager.GetString("MIGRATION_COMPLETED_SUCCESSFULLY"); } }
        public static string UNABLE_TO_EXPORT_NSF_FILES { get { return ResourceStrManager.GetString("UNABLE_TO_EXPORT_NSF_FILES"); } }
        public static string STOP_EXPORTING_PROCESS { get { return ResourceStrManager.GetString("STOP_EXPORTING_PROCESS"); } }
        public static string QUOTA_FULL { get { return ResourceStrManager.GetString("QUOTA_FULL"); } }
        public static string NO_SUBJECT { get { return ResourceStrManager.GetString("NO_SUBJECT"); } }
        public static string TEMP_FOLDER_NAME { get { return ResourceStrManager.GetString("TEMP_FOLDER_NAME"); } }
    }
}
