using System;

namespace TORTEZA.SysMessagingItems
{
    #region IPMClassType
    /// <summary>
    /// Kind of an item (its IPM message class). The parts name one kind in several spellings;
    /// those are aliases of one value, so an item set to any of them matches every spelling.
    /// ToString() of an aliased value may return any of its names: key strings by the kind, not
    /// by ToString(). The Google CSV contact is kept apart so the CSV writer can pick its columns.
    /// </summary>
    public enum IPMClassType
    {
        MAIL = 1,
        IPMNote = MAIL,
        Email = MAIL,
        NOTE = MAIL,
        APPOINTMENT,
        Appointment = APPOINTMENT,
        IPM_Appointment = APPOINTMENT,
        CONTACT,
        Contact = CONTACT,
        EXCHANGECONTACT,
        GoogleCsvContact,
        TASK,
        Task = TASK,
        Journal
    }
    #endregion

    /// <summary>Body format of a mail.</summary>
    public enum _BodyFormat
    {
        TEXT,
        HTML,
        RTF,
        MHTML,
        OFT
    }

    /// <summary>Kind of a calendar entry; stored and read as an int by the ICS writer.</summary>
    public enum AppoinmentType
    {
        Personal,
        Anniversary,
        AllDayEvent,
        MeetingInvitation,
        Reminder
    }

    /// <summary>Values of the int AppointmentItem.BusyStatus.</summary>
    public static class BusyStatus
    {
        public const int Free = 0;
        public const int Tentative = 1;
        public const int Busy = 2;
        public const int OutOfOffice = 3;
    }

    /// <summary>Task status holder, copied by reference between task records.</summary>
    [Serializable]
    public class Status
    {
    }
}

namespace TORTEZA.Logger
{
    /// <summary>Mail importance as stored in the items' int Importance.</summary>
    public enum MailImportance
    {
        Low = 0,
        Normal = 1,
        High = 2
    }
}
