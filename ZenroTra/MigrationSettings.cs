/*
 * Holds wizard-wide settings as public static fields, so every screen reads and writes the same
 * values without passing them around. The static constructor runs once, before first use. It sets
 * the screen references and lists to null, every flag to false and the output folder to the
 * current user's desktop.
 */
namespace ZenroTra
{
    using System;
    using System.IO;
    using ZenroTra.Classes;
    using ZenroTra.View;
    using TORTEZA.Writer.SysWriterCommon;
    using NamingConvention = ZenroTra.Classes.NamingConvention;

    internal static class MigrationSettings
    {
        /// <summary>
        /// Fields not assigned here keep their type defaults. These include the From/To dates,
        /// Destination_Type, SNamingConvention, pdfPageDetails and vcardDetails, and the dates
        /// start as DateTime.MinValue.
        /// </summary>
        static MigrationSettings()
        {
            m_objFilterScreen = null;
            m_AdvanceScreen = null;
            m_secondStepUserControl = null;
            destinationList = null;
            naminConventionList = null;

            IsMailSelected = false;
            IsMailDateSelected = false;

            IsContact = false;
            IsDuplicate = false;

            IsCalender = false;
            IsCalenderDateSelected = false;

            IsTask = false;
            IsTaskDateSelected = false;

            IsJournals = false;
            IsJournalsDateSelected = false;
            // The desktop is only the starting value, and any code may overwrite Folderpath later.
            Folderpath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            m_objLicenseDetails = null;
        }

        public static FilterScreen m_objFilterScreen;

        public static AdvanceScreen m_AdvanceScreen;

        public static SecondStepUserControl m_secondStepUserControl;

        public static string destinationList;
        public static string naminConventionList;

        public static bool IsMailSelected;
        public static bool IsMailDateSelected;

        public static DateTime MailFromDate;
        public static DateTime MailToDate;

        public static string Destination_Type;

        public static NamingConvention SNamingConvention;

        public static bool IsContact;
        public static bool IsDuplicate;

        public static bool IsCalender;
        public static bool IsCalenderDateSelected;

        public static DateTime CalenderFromDate;
        public static DateTime CalenderToDate;

        public static bool IsTask;
        public static bool IsTaskDateSelected;

        public static DateTime TaskFromDate;
        public static DateTime TaskToDate;

        public static bool IsJournals;
        public static bool IsJournalsDateSelected;

        public static DateTime JournalsFromDate;
        public static DateTime JournalsToDate;

        public static string Folderpath;
        public static StreamWriter m_objLicenseDetails;
        public static PDFSettings pdfPageDetails;
        public static VcardSetting vcardDetails;
    }
} // Namespace
