/*
 * Holds one calendar appointment as a flat set of fields behind plain get/set properties, on top
 * of the message data that GenericMessageItem supplies, such as recipients, attachments, message
 * class and the deletion flag. No property validates or derives anything: start, end, duration,
 * the UTC and zone-specific times and the zone strings are all stored separately, so callers keep
 * them consistent. Clone overwrites this instance with another AppointmentItem's values field by
 * field. It gives this item its own recurrence object and a shallow copy of the attachment list.
 * Dispose runs the base disposal, disposes the owned recurrence and then sets the identifier and
 * many string fields to null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// The attribute lets formatters that honor it write every instance field, private ones
    /// included. Any non-null object held in a field, such as the AppointmentID, Recurrence or
    /// AppoinmentType instance, must itself be serializable, or serializing the item fails.
    /// </summary>
    [Serializable]
    public class AppointmentItem : GenericMessageItem
    {
        /// <summary>
        /// Holds a reference to an AppointmentID object. Clone copies the reference, so source and
        /// clone point at the same AppointmentID instance, and Dispose only drops this item's own
        /// reference to it.
        /// </summary>
        private AppointmentID m_Appointment_ID = null;
        /// <summary>
        /// Read and written only through _Reserved4 and copied by Clone; nothing else in this class
        /// uses it.
        /// </summary>
        private int m__Reserved4;
        /// <summary>
        /// Handled exactly like m__Reserved4, through _Reserved5.
        /// </summary>
        private int m__Reserved5;
        private bool m_AllDayEvent = false;
        /// <summary>
        /// Starts true, unlike every other boolean flag in this class, so a new item allows
        /// alternate recipients until a caller clears it.
        /// </summary>
        private bool m_AlternateRecipientAllowed = true;
        private bool m_AutoForwarded = false;
        /// <summary>
        /// BCC, CC and To are kept as single strings with no parsing or splitting, apart from the
        /// Recipients list in the base class; nothing here keeps the strings and that list in step.
        /// </summary>
        private string m_BCC = null;
        private string m_BillingInformation = null;
        private string m_Body = null;
        private int m_BodyFormat = 0; // Body Format: 1 = Text; 3 = HTML
        private int m_BusyStatus = 0; // Free = 0; Tentative = 1; Busy = 2; OutOfOffice = 3;
        /// <summary>
        /// Categories, companies and contacts are each one string; any list structure inside them
        /// is left to callers.
        /// </summary>
        private string m_Categories = null;
        private string m_CC = null;
        private string m_Companies = null;
        private bool m_ConferenceServerAllowExternal = false;
        private string m_ConferenceServerPassword = null;
        private string m_Contacts = null;
        private string m_ConversationIndex = null;
        private string m_ConversationTopic = null;
        /// <summary>
        /// Date fields without an initializer, such as this one, start as default(DateTime), which
        /// is DateTime.MinValue with Kind Unspecified. m_ClipStart and m_ClipEnd start differently.
        /// </summary>
        private DateTime m_CreationTime;
        /// <summary>
        /// Stays at default(DateTime) unless assigned; nothing in this class reads the value or
        /// treats the default as meaning no deferral.
        /// </summary>
        private DateTime m_DeferredDeliveryTime;
        private bool m_DeleteAfterSubmit = false;
        private bool m_DownloadPictures = false;
        /// <summary>
        /// Stored as given. No code here computes it from m_Start and m_End or updates it when they
        /// change.
        /// </summary>
        private int m_Duration = 0;
        /// <summary>
        /// The end time exists in three separate fields (plain, end-zone and UTC). Their setters
        /// never convert between them, so changing one leaves the other two as they were.
        /// </summary>
        private DateTime m_End;
        private DateTime m_EndInEndTimeZone;
        private DateTime m_EndUTC;

        /// <summary>
        /// Stored as given; nothing here generates, formats or checks identifiers.
        /// </summary>
        private string m_EntryID = null;
        private DateTime m_ExpiryTime;

        private int m_Flags = 0;
        private DateTime m_FlagDueBy;
        private int m_FlagIcon = 0; // enum OlFlagIcon { olNoFlagIcon = 0, olRedFlagIcon = 6 }
        private string m_FlagRequest = null;
        private int m_FlagStatus = 0; // enum OlFlagStatus { olNoFlag = 0, olFlagComplete = 1, olFlagMarked = 2 }
        private string m_strFolderPath = null;
        private bool m_ForceUpdateToAllAttendees = false;
        private string m_GlobalAppointmentID = null;
        private bool m_HidePaperClip = false;
        private string m_HTMLBody = null;
        /// <summary>
        /// The 1 lasts only until the constructor body runs, which replaces it with the integer
        /// value of TORTEZA.Logger.MailImportance.Normal. Clone later copies whatever the source
        /// holds.
        /// </summary>
        private int m_Importance = 1; // Normal
        private int m_InternetCodepage = 0; // Encoding used by the message body
        private bool m_IsOnlineMeeting = false;
        private bool m_IsRecurring = false;
        private bool m_IsPrivate = false;
        /// <summary>
        /// Owned by this item for disposal purposes: Dispose calls Dispose on it. Clone gives the
        /// copy its own recurrence object.
        /// </summary>
        private Recurrence m_objRecurrence = null;
        private DateTime m_LastModificationTime;
        private string m_Location = null;
        /// <summary>
        /// A raw int with no enumeration applied here; the property and Clone pass it through
        /// unchanged.
        /// </summary>
        private int m_MeetingStatus = 0;
        private string m_MeetingWorkspaceURL = null;
        private string m_Mileage = null;
        /// <summary>
        /// A plain flag. No setter in this class raises it when other fields change, so it reflects
        /// only what callers assign.
        /// </summary>
        private bool m_Modified = false;
        private bool m_NetMeetingAutoStart = false;
        private string m_NetMeetingDocPathName = null;
        private string m_NetMeetingOrganizerAlias = null;
        private string m_NetMeetingServer = null;
        private int m_NetMeetingType = 0;
        private string m_NetShowURL = null;
        private bool m_NoAging = false;
        private string m_OptionalAttendees = null;
        private string m_Organizer = null;
        private bool m_OriginatorDeliveryReportRequested = false;
        private int m_OutlookInternalVersion = 0; // Table: index\OutlookInternalVersion
        private string m_OutlookVersion = null; // Table: index\OutlookVersion
        /// <summary>
        /// Backs ICSPath, not FolderPath, which uses m_strFolderPath; the two paths are independent
        /// of each other.
        /// </summary>
        private string m_strPath = null;
        private string m_EndTimeZone = null;
        private bool m_ReadReceiptRequested = false;
        private string m_ReceivedByEntryID = null;
        private string m_ReceivedByName = null;
        private string m_ReceivedOnBehalfOfEntryID = null;
        private string m_ReceivedOnBehalfOfName = null;
        private DateTime m_ReceivedDateTime;
        private bool m_RecipientReassignmentProhibited = false;
        private string m_RecurrenceState = null;
        private string m_RecurrenceString = null;
        /// <summary>
        /// Defaults to 15 minutes. m_ReminderTime is stored separately and is not recomputed from
        /// Start minus this value: with Start at 10:00 and 15 here, ReminderTime does not become
        /// 9:45 unless a caller sets it.
        /// </summary>
        private int m_ReminderMinutesBeforeStart = 15;
        private bool m_ReminderOverrideDefault = false;
        private bool m_ReminderPlaySound = false;
        private bool m_ReminderSet = false;
        private string m_ReminderSoundFile = null;
        private DateTime m_ReminderTime;
        private string m_ReplyRecipientNames = null;
        private DateTime m_ReplyTime;
        /// <summary>
        /// Attendees are kept as text in three fields (required, optional and resources) besides
        /// the base Recipients list; Dispose sets all three strings to null.
        /// </summary>
        private string m_RequiredAttendees = null;
        private string m_Resources = null;
        private bool m_ResponseRequested = false;
        private int m_ResponseStatus = 0; // Table: index\ResponseStatus
        private string m_ResponseType = null;
        private string m_RTFBody = null;
        private string m_MarkAvailable = null; // MEETINGWORKSPACEURL
        private string m_BookFreeTime = null; // NETMEETINGSERVER
        private string m_RoomToReserve = null; // NETMEETINGINFORMATION
        private string m_ReturnReceipt = null; // NETMEETINGBROWSERURL
        private string m_MeetingRoomName = null; // NETMEETINGDOCPATHNAME
        private string m_MeetingPassword = null; // NETMEETINGLOCATIONIDFORROOMREQUEST
        private string m_CallInInformation = null; // NETMEETINGORGANIZERALIAS
        private string m_ConferenceURL = null; // NETSHOWURL
        private string m_Sign = null; // SMIME PR_MSG_SIGNED information
        private string m_Encrypt = null; // SMIME PR_MSG_ENCRYPT information
        private string m_DeliveryReport = null; // MAPI
        private string m_DeliveryPriority = null; // MAPI
        private string m_PreventCounter = null;  // QUESTIONALLOWATTENDEECONTROLPROPERTYFIELDS
        private string m_PreventDelegate = null; // ANONYMOUSEMAIL
        private string m_NotifyMe = null;
        private bool m_SendAsICal = false;  // SENDASICAL
        private string m_SenderEmailAddress = null;
        private string m_SenderEmailType = null; // SMTP, EX, MAPIPDL
        private string m_SenderEntryID = null; // Sender EntryID
        private string m_SenderName = null; // Sender Name
        private int m_Sensitivity = 0;       // Table: index\Sensitivity
        private bool m_Sent = false;
        private DateTime m_SentOn;
        private string m_SentOnBehalfOfEmailAddress = null;
        private string m_SentOnBehalfOfEmailType = null; // SMTP, EX, MAPIPDL
        private string m_SentOnBehalfOfEntryID = null; // Sent on behalf of EntryID
        private string m_SentOnBehalfOfName = null; // Sent on behalf of Name
        private int m_Size = 0;
        /// <summary>
        /// Like the end time, the start exists as m_Start, m_StartInStartTimeZone and m_StartUTC,
        /// with its offset kept as text in m_StartTimeZoneOffset; none of them is derived from
        /// another.
        /// </summary>
        private DateTime m_Start;
        private DateTime m_StartInStartTimeZone;
        private string m_StartTimeZoneOffset = null;
        private string m_EndTimeZoneOffset = null;
        private DateTime m_StartUTC;
        private string m_Subject = null;
        private bool m_Submitted = false;
        private string m_To = null;
        private bool m_UnRead = false;
        private string m_VotingOptions = null;
        private string m_VotingResponse = null;
        private bool m_MeetingRequestWasSent = false;
        private int m_ApptColor = 0;        // IMAPI_Type_FolderNotifications.doc
        private int m_IntendedBusyStatus = 0;   // IMAPI_Type_FolderNotifications.doc
        private int m_ApptCounterProposalDuration = 0;   // IMAPI_Type_FolderNotifications.doc
        private int m_ApptAuxFlags = 0;     // IMAPI_Type_FolderNotifications.doc
        private bool m_ApptCounterProposal = false;     // IMAPI_Type_FolderNotifications.doc
        private int m_ApptProposalNum = 0;      // IMAPI_Type_FolderNotifications.doc
        private bool m_AllowNewTimeProposal = false;    // IMAPI_Type_FolderNotifications.doc
        /// <summary>
        /// Recurrence is described in three separate places: this number, the m_RecurrenceString
        /// and m_RecurrenceState strings, and the m_objRecurrence object. Nothing here keeps them
        /// aligned.
        /// </summary>
        private int m_RecurrenceType = 0;
        private string m_TimeZone = null;
        private string m_StartTimeZone = null;

        // IMAPI_Type_Messages.doc|2.2.1.53	PidLidApptUnsendableRecips Property ID
        private int m_ApptUnsendableRecips = 0; // Bit Field

        // IMAPI_Type_Messages.doc|2.2.1.40	PidLidAutoStartCheck Property ID
        private int m_AutoStartWhen = 0;

        // IMAPI_Type_Messages.doc|2.2.1.43	PidLidAppointmentSequenceNumber Property ID
        private int m_AppointmentSequenceNumber = 0;

        // IMAPI_Type_Messages.doc|2.2.1.54	PidLidApptCommonStart Property ID
        private DateTime m_CommonStart;

        // IMAPI_Type_Messages.doc|2.2.1.55	PidLidApptCommonEnd Property ID
        private DateTime m_CommonEnd;

        // IMAPI_Type_Messages.doc|2.2.5	Appointment Item Properties Summary section Table
        // TASKMODE
        private int m_TaskMode = 0;

        /// <summary>
        /// Separate from m_ResponseRequested; the two are stored and copied independently.
        /// </summary>
        private bool m_ReplyRequested = false;

        // Type
        private AppoinmentType m_objAppoinmentType;

        /// <summary>
        /// ToUniversalTime treats the Unspecified MinValue as local time, so the stored value has
        /// Kind Utc and its ticks depend on the machine's time-zone offset. It differs from the
        /// default(DateTime) held by the other date fields.
        /// </summary>
        private DateTime m_ClipStart = DateTime.MinValue.ToUniversalTime();
        /// <summary>
        /// Starts at the same UTC-converted minimum as m_ClipStart.
        /// </summary>
        private DateTime m_ClipEnd = DateTime.MinValue.ToUniversalTime();

        // MD5 integrity controll
        private string m_MD5 = null;
        // SHA1 integrity controll
        private string m_SHA1 = null;
        // SHA256 integrity controll
        private string m_SHA256 = null;

        // ICS list of tags
        public List<string> m_TagList = new List<string>();

        private bool m_IsMarkAsPrivilage = false;

        /// <summary>
        /// The implicit base constructor runs first. Only importance and the privilege flag are
        /// then set explicitly, and every other field keeps its initializer: dates start at
        /// default(DateTime), the clip bounds at the UTC-converted minimum and
        /// ReminderMinutesBeforeStart at 15.
        /// </summary>
        public AppointmentItem()
        {
            this.m_Importance = (int)TORTEZA.Logger.MailImportance.Normal;
            m_IsMarkAsPrivilage = false;
        }

        ///
        /// Appointment Barametrs

        // Type
        public AppointmentID Appointment_ID
        {
            get{ return this.m_Appointment_ID; }
            set{ this.m_Appointment_ID = value;}
        }

        public int _Reserved4
        {
            get { return this.m__Reserved4; }
            set { this.m__Reserved4 = value; }
        }

        public int _Reserved5
        {
            get { return this.m__Reserved5; }
            set { this.m__Reserved5 = value; }
        }

        /// <summary>
        /// Setting true changes no times; Start, End and Duration keep whatever values they hold.
        /// </summary>
        public bool AllDayEvent
        {
            get{ return this.m_AllDayEvent; }
            set{ this.m_AllDayEvent = value;}
        }

        public bool AlternateRecipientAllowed
        {
            get{ return this.m_AlternateRecipientAllowed; }
            set{ this.m_AlternateRecipientAllowed = value;}
        }

        public bool AutoForwarded
        {
            get{ return this.m_AutoForwarded; }
            set{ this.m_AutoForwarded = value;}
        }

        public string BCC
        {
            get{ return this.m_BCC; }
            set{ this.m_BCC = value;}
        }

        public string BillingInformation
        {
            get{ return this.m_BillingInformation; }
            set{ this.m_BillingInformation = value;}
        }

        /// <summary>
        /// Body, HTMLBody and RTFBody are three independent stores. Setting one leaves the other
        /// two and BodyFormat untouched.
        /// </summary>
        public string Body
        {
            get{ return this.m_Body; }
            set{ this.m_Body = value;}
        }

        /// <summary>
        /// Any int is accepted; values other than those noted on the field are stored unchanged.
        /// </summary>
        public int BodyFormat
        {
            get{ return this.m_BodyFormat; }
            set{ this.m_BodyFormat = value;}
        }

        public string Categories
        {
            get{ return this.m_Categories; }
            set{ this.m_Categories = value;}
        }

        public string CC
        {
            get{ return this.m_CC; }
            set{ this.m_CC = value;}
        }

        public string Companies
        {
            get{ return this.m_Companies; }
            set{ this.m_Companies = value;}
        }

        public bool ConferenceServerAllowExternal
        {
            get{ return this.m_ConferenceServerAllowExternal; }
            set{ this.m_ConferenceServerAllowExternal = value;}
        }

        public string ConferenceServerPassword
        {
            get{ return this.m_ConferenceServerPassword; }
            set{ this.m_ConferenceServerPassword = value;}
        }

        public string Contacts
        {
            get{ return this.m_Contacts; }
            set{ this.m_Contacts = value;}
        }

        public string ConversationIndex
        {
            get{ return this.m_ConversationIndex; }
            set{ this.m_ConversationIndex = value;}
        }

        public string ConversationTopic
        {
            get{ return this.m_ConversationTopic; }
            set{ this.m_ConversationTopic = value;}
        }

        /// <summary>
        /// Plain storage. Nothing here stamps it on construction, so a new item reports
        /// default(DateTime) until a caller sets it.
        /// </summary>
        public DateTime CreationTime
        {
            get{ return this.m_CreationTime; }
            set{ this.m_CreationTime = value;}
        }

        public DateTime DeferredDeliveryTime
        {
            get{ return this.m_DeferredDeliveryTime; }
            set{ this.m_DeferredDeliveryTime = value;}
        }

        public bool DeleteAfterSubmit
        {
            get{ return this.m_DeleteAfterSubmit; }
            set{ this.m_DeleteAfterSubmit = value;}
        }

        public bool DownloadPictures
        {
            get{ return this.m_DownloadPictures; }
            set{ this.m_DownloadPictures = value;}
        }

        public int Duration
        {
            get{ return this.m_Duration; }
            set{ this.m_Duration = value;}
        }

        public DateTime End
        {
            get{ return this.m_End; }
            set{ this.m_End = value;}
        }

        public DateTime EndInEndTimeZone
        {
            get{ return this.m_EndInEndTimeZone; }
            set{ this.m_EndInEndTimeZone = value;}
        }

        /// <summary>
        /// Not derived from End. Reading it before a caller assigns it returns default(DateTime).
        /// </summary>
        public DateTime EndUTC
        {
            get{ return this.m_EndUTC; }
            set{ this.m_EndUTC = value; }
        }

        public string EntryID
        {
            get{ return this.m_EntryID; }
            set{ this.m_EntryID = value;}
        }

        public DateTime ExpiryTime
        {
            get{ return this.m_ExpiryTime; }
            set{ this.m_ExpiryTime = value;}
        }

        /// <summary>
        /// Stored as a raw int; the accessors neither mask nor validate individual bits.
        /// </summary>
        public int Flags
        {
            get{ return this.m_Flags; }
            set{ this.m_Flags = value;}
        }

        public DateTime FlagDueBy
        {
            get{ return this.m_FlagDueBy; }
            set{ this.m_FlagDueBy = value;}
        }

        public int FlagIcon
        {
            get{ return this.m_FlagIcon; }
            set{ this.m_FlagIcon = value;}
        }

        public string FlagRequest
        {
            get {return this.m_FlagRequest; }
            set {this.m_FlagRequest = value;}
        }

        public int FlagStatus
        {
            get{ return this.m_FlagStatus; }
            set{ this.m_FlagStatus = value;}
        }

        public string FolderPath
        {
            get { return this.m_strFolderPath; }
            set { this.m_strFolderPath = value; }
        }


        public bool ForceUpdateToAllAttendees
        {
            get{ return this.m_ForceUpdateToAllAttendees; }
            set{ this.m_ForceUpdateToAllAttendees = value;}
        }

        public string GlobalAppointmentID
        {
            get{ return this.m_GlobalAppointmentID; }
            set{ this.m_GlobalAppointmentID = value;}
        }

        public bool HidePaperClip
        {
            get{ return this.m_HidePaperClip; }
            set{ this.m_HidePaperClip = value;}
        }

        public string HTMLBody
        {
            get{ return this.m_HTMLBody; }
            set{ this.m_HTMLBody = value;}
        }

        /// <summary>
        /// Accepts any int; there is no check against the importance enumeration the constructor
        /// uses.
        /// </summary>
        public int Importance
        {
            get{ return this.m_Importance; }
            set{ this.m_Importance = value;}
        }

        public int InternetCodepage
        {
            get{ return this.m_InternetCodepage; }
            set{ this.m_InternetCodepage = value;}
        }

        /// <summary>
        /// Independent of the conference and meeting fields: setting it neither requires nor fills
        /// ConferenceURL or MeetingPassword.
        /// </summary>
        public bool IsOnlineMeeting
        {
            get{ return this.m_IsOnlineMeeting; }
            set{ this.m_IsOnlineMeeting = value;}
        }

        /// <summary>
        /// Independent of RecurrenceObject. Setting true does not create a Recurrence, and setting
        /// false neither disposes nor clears one.
        /// </summary>
        public bool IsRecurring
        {
            get{ return this.m_IsRecurring; }
            set{ this.m_IsRecurring = value;}
        }

        public bool IsPrivate
        {
            get{ return this.m_IsPrivate; }
            set{ this.m_IsPrivate = value;}
        }

        // Type	Recurrence fields
        public Recurrence RecurrenceObject
        {
            // Returns the held instance itself, not a copy, so changes made through it affect this
            // item.
            get { return this.m_objRecurrence; }
            // Stores the given reference without disposing the one it replaces. This item's
            // Dispose later disposes whatever instance is current, so a Recurrence passed here is
            // disposed along with the item even if other code still uses it.
            set { this.m_objRecurrence = value; }
        }

        /// <summary>
        /// Not updated by any setter; it changes only when assigned directly or through Clone.
        /// </summary>
        public DateTime LastModificationTime
        {
            get{ return this.m_LastModificationTime; }
            set{ this.m_LastModificationTime = value;}
        }

        public string Location
        {
            get{ return this.m_Location; }
            set{ this.m_Location = value;}
        }

        public string MeetingWorkspaceURL
        {
            get{ return this.m_MeetingWorkspaceURL; }
            set{ this.m_MeetingWorkspaceURL = value;}
        }

        /// <summary>
        /// Reads and writes m_IPMClass, declared in GenericMessageItem, so this property and any
        /// base-class member using that field see the same value.
        /// </summary>
        public string MessageClass
        {
            get { return this.m_IPMClass; }
            set { this.m_IPMClass = value; }
        }

        public string Mileage
        {
            get{ return this.m_Mileage; }
            set{ this.m_Mileage = value;}
        }

        public bool Modified
        {
            get { return this.m_Modified; }
            set { this.m_Modified = value; }
        }

        public bool NetMeetingAutoStart
        {
            get{ return this.m_NetMeetingAutoStart; }
            set{ this.m_NetMeetingAutoStart = value;}
        }

        public string NetMeetingDocPathName
        {
            get{ return this.m_NetMeetingDocPathName; }
            set{ this.m_NetMeetingDocPathName = value;}
        }

        public string NetMeetingOrganizerAlias
        {
            get{ return this.m_NetMeetingOrganizerAlias; }
            set{ this.m_NetMeetingOrganizerAlias = value;}
        }

        public string NetMeetingServer
        {
            get{ return this.m_NetMeetingServer; }
            set{ this.m_NetMeetingServer = value;}
        }

        public string NetShowURL
        {
            get{ return this.m_NetShowURL; }
            set{ this.m_NetShowURL = value;}
        }

        public bool NoAging
        {
            get{ return this.m_NoAging; }
            set{ this.m_NoAging = value;}
        }

        public string OptionalAttendees
        {
            get{ return this.m_OptionalAttendees; }
            set{ this.m_OptionalAttendees = value;}
        }

        /// <summary>
        /// Plain text, not linked to SenderName or SenderEmailAddress.
        /// </summary>
        public string Organizer
        {
            get{ return this.m_Organizer; }
            set{ this.m_Organizer = value;}
        }

        public bool OriginatorDeliveryReportRequested
        {
            get{ return this.m_OriginatorDeliveryReportRequested; }
            set{ this.m_OriginatorDeliveryReportRequested = value;}
        }

        public int OutlookInternalVersion
        {
            get{ return this.m_OutlookInternalVersion; }
            set{ this.m_OutlookInternalVersion = value;}
        }

        public string OutlookVersion
        {
            get{ return this.m_OutlookVersion; }
            set{ this.m_OutlookVersion = value;}
        }

        public string ICSPath
        {
            get { return this.m_strPath; }
            set { this.m_strPath = value; }
        }

        public string RecurrenceString
        {
            get{ return this.m_RecurrenceString; }
            set{ this.m_RecurrenceString = value;}
        }

        public bool ReadReceiptRequested
        {
            get{ return this.m_ReadReceiptRequested; }
            set{ this.m_ReadReceiptRequested = value;}
        }

        public string ReceivedByEntryID
        {
            get{ return this.m_ReceivedByEntryID; }
            set{ this.m_ReceivedByEntryID = value;}
        }

        public string ReceivedByName
        {
            get{ return this.m_ReceivedByName; }
            set{ this.m_ReceivedByName = value;}
        }

        public string ReceivedOnBehalfOfEntryID
        {
            get{ return this.m_ReceivedOnBehalfOfEntryID; }
            set{ this.m_ReceivedOnBehalfOfEntryID = value;}
        }

        public string ReceivedOnBehalfOfName
        {
            get{ return this.m_ReceivedOnBehalfOfName; }
            set{ this.m_ReceivedOnBehalfOfName = value;}
        }

        /// <summary>
        /// Exposed under a name that differs from its backing field m_ReceivedDateTime; Clone reads
        /// it through this property.
        /// </summary>
        public DateTime ReceivedTime
        {
            get{ return this.m_ReceivedDateTime; }
            set{ this.m_ReceivedDateTime = value;}
        }

        // Type
        public ArrayList Recipients
        {
            // Hands out the base class's list object itself, so callers adding or removing
            // recipients change this item directly.
            get{ return this.m_Recipients; }
            // Replaces the list reference as a whole; the value is stored exactly as given.
            set{ this.m_Recipients = value;}
        }

        public bool RecipientReassignmentProhibited
        {
            get{ return this.m_RecipientReassignmentProhibited; }
            set{ this.m_RecipientReassignmentProhibited = value;}
        }

        public int ReminderMinutesBeforeStart
        {
            get{ return this.m_ReminderMinutesBeforeStart; }
            set{ this.m_ReminderMinutesBeforeStart = value;}
        }

        public bool ReminderOverrideDefault
        {
            get{ return this.m_ReminderOverrideDefault; }
            set{ this.m_ReminderOverrideDefault = value;}
        }

        public bool ReminderPlaySound
        {
            get{ return this.m_ReminderPlaySound; }
            set{ this.m_ReminderPlaySound = value;}
        }

        /// <summary>
        /// Only a flag: setting it schedules nothing and does not fill ReminderTime.
        /// </summary>
        public bool ReminderSet
        {
            get{ return this.m_ReminderSet; }
            set{ this.m_ReminderSet = value;}
        }

        public string ReminderSoundFile
        {
            get{ return this.m_ReminderSoundFile; }
            set{ this.m_ReminderSoundFile = value;}
        }

        public DateTime ReminderTime
        {
            get{ return this.m_ReminderTime; }
            set{ this.m_ReminderTime = value;}
        }

        public string ReplyRecipientNames
        {
            get{ return this.m_ReplyRecipientNames; }
            set{ this.m_ReplyRecipientNames = value;}
        }

        public DateTime ReplyTime
        {
            get{ return this.m_ReplyTime; }
            set{ this.m_ReplyTime = value;}
        }

        public string RequiredAttendees
        {
            get{ return this.m_RequiredAttendees; }
            set{ this.m_RequiredAttendees = value;}
        }

        public string Resources
        {
            get{ return this.m_Resources; }
            set{ this.m_Resources = value;}
        }

        public bool ResponseRequested
        {
            get{ return this.m_ResponseRequested; }
            set{ this.m_ResponseRequested = value;}
        }

        public string RTFBody
        {
            get{ return this.m_RTFBody; }
            set{ this.m_RTFBody = value;}
        }

        public bool SendAsICal
        {
            get { return this.m_SendAsICal; }
            set { this.m_SendAsICal = value; }
        }

        public string SenderEmailAddress
        {
            get{ return this.m_SenderEmailAddress; }
            set{ this.m_SenderEmailAddress = value;}
        }

        public string SenderEmailType
        {
            get{ return this.m_SenderEmailType; }
            set{ this.m_SenderEmailType = value;}
        }

        public string SenderEntryID
        {
            get{ return this.m_SenderEntryID; }
            set{ this.m_SenderEntryID = value;}
        }

        public string SenderName
        {
            get{ return this.m_SenderName; }
            set{ this.m_SenderName = value;}
        }

        public int Sensitivity
        {
            get{ return this.m_Sensitivity; }
            set{ this.m_Sensitivity = value;}
        }

        /// <summary>
        /// Sent, Submitted and SentOn are independent, so setting Sent to true does not stamp
        /// SentOn.
        /// </summary>
        public bool Sent
        {
            get{ return this.m_Sent; }
            set{ this.m_Sent = value;}
        }

        public DateTime SentOn
        {
            get{ return this.m_SentOn; }
            set{ this.m_SentOn = value;}
        }

        public string SentOnBehalfOfEmailAddress
        {
            get{ return this.m_SentOnBehalfOfEmailAddress; }
            set{ this.m_SentOnBehalfOfEmailAddress = value;}
        }

        public string SentOnBehalfOfEmailType
        {
            get{ return this.m_SentOnBehalfOfEmailType; }
            set{ this.m_SentOnBehalfOfEmailType = value;}
        }

        public string SentOnBehalfOfEntryID
        {
            get{ return this.m_SentOnBehalfOfEntryID; }
            set{ this.m_SentOnBehalfOfEntryID = value;}
        }

        public string SentOnBehalfOfName
        {
            get{ return this.m_SentOnBehalfOfName; }
            set{ this.m_SentOnBehalfOfName = value;}
        }

        /// <summary>
        /// Stored as given, not computed from the bodies or the attachments.
        /// </summary>
        public int Size
        {
            get{ return this.m_Size; }
            set{ this.m_Size = value;}
        }

        public DateTime Start
        {
            get{ return this.m_Start; }
            set{ this.m_Start = value;}
        }

        public DateTime StartInStartTimeZone
        {
            get{ return this.m_StartInStartTimeZone; }
            set{ this.m_StartInStartTimeZone = value;}
        }

        public DateTime StartUTC
        {
            get{ return this.m_StartUTC; }
            set{ this.m_StartUTC = value; }
        }

        /// <summary>
        /// Distinct from ConversationTopic, which is stored separately and not derived from the
        /// subject.
        /// </summary>
        public string Subject
        {
            get{ return this.m_Subject; }
            set{ this.m_Subject = value;}
        }

        public bool Submitted
        {
            get{ return this.m_Submitted; }
            set{ this.m_Submitted = value;}
        }

        public string To
        {
            get{ return this.m_To; }
            set{ this.m_To = value;}
        }

        public bool UnRead
        {
            get{ return this.m_UnRead; }
            set{ this.m_UnRead = value;}
        }

        public string VotingOptions
        {
            get{ return this.m_VotingOptions; }
            set{ this.m_VotingOptions = value;}
        }

        public string VotingResponse
        {
            get{ return this.m_VotingResponse; }
            set{ this.m_VotingResponse = value;}
        }

        public string MarkAvailable
        {
            get { return this.m_MarkAvailable; }
            set { this.m_MarkAvailable = value; }
        }

        /// <summary>
        /// Any int is stored; the values in use are listed on the field. IntendedBusyStatus is a
        /// separate value that this setter leaves alone.
        /// </summary>
        public int BusyStatus
        {
            get { return this.m_BusyStatus; }
            set { this.m_BusyStatus = value; }
        }

        public int MeetingStatus
        {
            get { return this.m_MeetingStatus; }
            set { this.m_MeetingStatus = value; }
        }

        public int NetMeetingType
        {
            get { return this.m_NetMeetingType; }
            set { this.m_NetMeetingType = value; }
        }

        public int ResponseStatus
        {
            get { return this.m_ResponseStatus; }
            set { this.m_ResponseStatus = value; }
        }

        public string ResponseType
        {
            get { return this.m_ResponseType; }
            set { this.m_ResponseType = value; }
        }

        public string BookFreeTime
        {
            get { return this.m_BookFreeTime; }
            set { this.m_BookFreeTime = value; }
        }

        public string RoomToReserve
        {
            get { return this.m_RoomToReserve; }
            set { this.m_RoomToReserve = value; }
        }

        public string ReturnReceipt
        {
            get { return this.m_ReturnReceipt; }
            set { this.m_ReturnReceipt = value; }
        }

        public string MeetingRoomName
        {
            get { return this.m_MeetingRoomName; }
            set { this.m_MeetingRoomName = value; }
        }

        public string MeetingPassword
        {
            get { return this.m_MeetingPassword; }
            set { this.m_MeetingPassword = value; }
        }

        public string CallInInformation
        {
            get { return this.m_CallInInformation; }
            set { this.m_CallInInformation = value; }
        }

        public string ConferenceURL
        {
            get { return this.m_ConferenceURL; }
            set { this.m_ConferenceURL = value; }
        }

        public string Sign
        {
            get { return this.m_Sign; }
            set { this.m_Sign = value; }
        }

        public string Encrypt
        {
            get { return this.m_Encrypt; }
            set { this.m_Encrypt = value; }
        }

        public string DeliveryReport
        {
            get { return this.m_DeliveryReport; }
            set { this.m_DeliveryReport = value; }
        }

        public string DeliveryPriority
        {
            get { return this.m_DeliveryPriority; }
            set { this.m_DeliveryPriority = value; }
        }

        public string PreventCounter
        {
            get { return this.m_PreventCounter; }
            set { this.m_PreventCounter = value; }
        }

        public string PreventDelegate
        {
            get { return this.m_PreventDelegate; }
            set { this.m_PreventDelegate = value; }
        }

        public string NotifyMe
        {
            get { return this.m_NotifyMe; }
            set { this.m_NotifyMe = value; }
        }

        /// <summary>
        /// A stored flag only, independent of Sent and Submitted.
        /// </summary>
        public bool MeetingRequestWasSent
        {
            get { return this.m_MeetingRequestWasSent; }
            set { this.m_MeetingRequestWasSent = value; }
        }

        public int ApptColor
        {
            get { return this.m_ApptColor; }
            set { this.m_ApptColor = value; }
        }

        public int IntendedBusyStatus
        {
            get { return this.m_IntendedBusyStatus; }
            set { this.m_IntendedBusyStatus = value; }
        }

        public int ApptCounterProposalDuration
        {
            get { return this.m_ApptCounterProposalDuration; }
            set { this.m_ApptCounterProposalDuration = value; }
        }

        public int ApptAuxFlags
        {
            get { return this.m_ApptAuxFlags; }
            set { this.m_ApptAuxFlags = value; }
        }

        public bool ApptCounterProposal
        {
            get { return this.m_ApptCounterProposal; }
            set { this.m_ApptCounterProposal = value; }
        }

        public int ApptProposalNum
        {
            get { return this.m_ApptProposalNum; }
            set { this.m_ApptProposalNum = value; }
        }

        public bool AllowNewTimeProposal
        {
            get { return this.m_AllowNewTimeProposal; }
            set { this.m_AllowNewTimeProposal = value; }
        }

        public int RecurrenceType
        {
            get { return this.m_RecurrenceType; }
            set { this.m_RecurrenceType = value; }
        }

        public string RecurrenceState
        {
            get { return this.m_RecurrenceState; }
            set { this.m_RecurrenceState = value; }
        }

        /// <summary>
        /// Time-zone names and offsets are plain strings. Nothing parses them or applies them to
        /// Start, End or the UTC fields.
        /// </summary>
        public string TimeZone
        {
            get { return this.m_TimeZone; }
            set { this.m_TimeZone = value; }
        }

        public string StartTimeZone
        {
            get { return this.m_StartTimeZone; }
            set { this.m_StartTimeZone = value; }
        }

        public string EndTimeZone
        {
            get { return this.m_EndTimeZone; }
            set { this.m_EndTimeZone = value; }
        }

        /// <summary>
        /// Kept as text with no format enforced; callers must parse it before doing arithmetic with
        /// it.
        /// </summary>
        public string StartTimeZoneOffset
        {
            get { return this.m_StartTimeZoneOffset; }
            set { this.m_StartTimeZoneOffset = value; }
        }

        public string EndTimeZoneOffset
        {
            get { return this.m_EndTimeZoneOffset; }
            set { this.m_EndTimeZoneOffset = value; }
        }

        // Type
        // 2.2.1.53	PidLidApptUnsendableRecips Property ID
        // Route recipients that will receive the meeting in its current state. 
        // Bit 0: The routing recipient list included attendees with an associated email address type of SMTP. 
        // Routing recipients are not Contact Folders and having a PidTagObjectType (section 2.2.1.5) property value of MAPI_MAILUSER. 
        // Bit 1: The routing recipient list included attendees with an associated email address type of "EX".
        public int ApptUnsendableRecips
        {
            get { return this.m_ApptUnsendableRecips; }
            set { this.m_ApptUnsendableRecips = value; }
        }

        // 2.2.1.40	PidLidAutoStartCheck Property ID 
        public int AutoStartWhen
        {
            get { return this.m_AutoStartWhen; }
            set { this.m_AutoStartWhen = value; }
        }

        // 2.2.1.43	PidLidAppointmentSequenceNumber Property ID 
        public int AppointmentSequenceNumber
        {
            // Never incremented here; it changes only through this setter or Clone.
            get { return this.m_AppointmentSequenceNumber; }
            set { this.m_AppointmentSequenceNumber = value; }
        }

        // 2.2.1.54	PidLidApptCommonStart Property ID 
        public DateTime CommonStart
        {
            // Separate from Start and StartUTC; the getter returns the stored value, not a
            // computed one.
            get { return this.m_CommonStart; }
            set { this.m_CommonStart = value; }
        }

        // 2.2.1.55	PidLidApptCommonEnd Property ID 
        public DateTime CommonEnd
        {
            get { return this.m_CommonEnd; }
            set { this.m_CommonEnd = value; }
        }

        public int TaskMode
        {
            get { return this.m_TaskMode; }
            set { this.m_TaskMode = value; }
        }

        public bool ReplyRequested
        {
            get { return this.m_ReplyRequested; }
            set { this.m_ReplyRequested = value; }
        }
        
        #region Type Appoinment Param
        /// <summary>
        /// Shared by reference after Clone.
        /// </summary>
        public AppoinmentType AppoinmentType
        {
            get { return this.m_objAppoinmentType; }
            set { this.m_objAppoinmentType = value; }
        }

        /// <summary>
        /// An unset bound reads back as DateTime.MinValue.ToUniversalTime(), not default(DateTime).
        /// </summary>
        public DateTime ClipStart
        {
            get { return this.m_ClipStart; }
            set { this.m_ClipStart = value; }
        }

        public DateTime ClipEnd
        {
            get { return this.m_ClipEnd; }
            set { this.m_ClipEnd = value; }
        }
        #endregion

        #region MD5 hash key
        /// <summary>
        /// Holds whatever digest text a caller assigns; nothing in the class computes or checks it.
        /// Clone copies it, so after a clone is edited its stored digests still hold the source's
        /// values unless reassigned.
        /// </summary>
        public string MD5
        {
            get { return this.m_MD5; }
            set { this.m_MD5 = value; }
        }
        #endregion

        #region SHA1 hash key
        /// <summary>
        /// Handled the same way as MD5: stored, copied by Clone and never computed here.
        /// </summary>
        public string SHA1
        {
            get { return this.m_SHA1; }
            set { this.m_SHA1 = value; }
        }
        #endregion

        #region SHA256 hash key

        /// <summary>
        /// Handled the same way as MD5 and SHA1; Dispose does not clear any of the three.
        /// </summary>
        public string SHA256
        {
            get { return this.m_SHA256; }
            set { this.m_SHA256 = value; }
        }
        #endregion

        public bool IsMarkAsPrivilage
        {
            get { return this.m_IsMarkAsPrivilage; }
            set { this.m_IsMarkAsPrivilage = value; }
        }
        #region Clone
        /// <summary>
        /// Overwrites this instance's fields with those of source and returns true, or returns
        /// false when source is null. Strings and value-type fields are copied by value or by
        /// immutable reference. Attachments gets a new ArrayList holding the same elements, the
        /// recurrence is copied through Copy, and the AppointmentID and AppoinmentType references
        /// are shared. Any exception, including an InvalidCastException when source is not an
        /// AppointmentItem, reaches the caller.
        /// </summary>
        public override bool Clone(object source)
        {
            try
            {
                // A direct cast: a null source casts to null and reaches the check below, while a
                // non-null object of another type throws InvalidCastException here.
                AppointmentItem objSource = (AppointmentItem)source;
                // Returns before any assignment, so a false result leaves this instance unchanged.
                if (objSource == null) return false;

                // Base-class state is copied at the two ends of the method: the message-class type
                // here and the deletion flag last.
                this.m_objIPMClassType = objSource.m_objIPMClassType;

                // Type
                this.m_Appointment_ID = objSource.Appointment_ID;

                this.m__Reserved4 = objSource.m__Reserved4;
                this.m__Reserved5 = objSource.m__Reserved5;
                this.m_AllDayEvent = objSource.AllDayEvent;
                this.m_AlternateRecipientAllowed = objSource.AlternateRecipientAllowed;
                // Copied only when the source has a list. ArrayList.Clone makes a new list holding
                // the same element references, so adding or removing an attachment on one item
                // does not affect the other, but an attachment object changed in place is seen by
                // both. When the source list is null, this item keeps its current Attachments.
                if (objSource.m_Attachments != null)
                    this.Attachments = (System.Collections.ArrayList)objSource.m_Attachments.Clone();
                this.m_AutoForwarded = objSource.AutoForwarded;
                // Most values are read through the source's public properties. Every property here
                // is a plain accessor, so this gives the same values as reading the fields.
                this.m_BCC = objSource.BCC;
                this.m_BillingInformation = objSource.BillingInformation;
                this.m_Body = objSource.Body;
                this.m_BodyFormat = objSource.BodyFormat;
                this.m_BusyStatus = objSource.BusyStatus;
                this.m_Categories = objSource.Categories;
                this.m_CC = objSource.CC;
                this.m_Companies = objSource.Companies;
                this.m_ConferenceServerAllowExternal = objSource.ConferenceServerAllowExternal;
                this.m_ConferenceServerPassword = objSource.ConferenceServerPassword;
                this.m_Contacts = objSource.Contacts;
                this.m_ConversationIndex = objSource.ConversationIndex;
                this.m_ConversationTopic = objSource.ConversationTopic;
                this.m_CreationTime = objSource.CreationTime;
                this.m_DeferredDeliveryTime = objSource.DeferredDeliveryTime;
                this.m_DeleteAfterSubmit = objSource.DeleteAfterSubmit;
                this.m_DownloadPictures = objSource.DownloadPictures;
                this.m_Duration = objSource.Duration;
                this.m_End = objSource.End;
                this.m_EndInEndTimeZone = objSource.EndInEndTimeZone;
                this.m_EndUTC = objSource.EndUTC;
                // EntryID and GlobalAppointmentID are copied as they are, so the clone carries the
                // source's identifiers.
                this.m_EntryID = objSource.EntryID;
                this.m_ExpiryTime = objSource.ExpiryTime;
                this.m_Flags = objSource.Flags;
                this.m_FlagDueBy = objSource.FlagDueBy;
                this.m_FlagIcon = objSource.FlagIcon;
                this.m_FlagRequest = objSource.FlagRequest;
                this.m_FlagStatus = objSource.FlagStatus;
                this.m_strFolderPath = objSource.FolderPath;
                this.m_ForceUpdateToAllAttendees = objSource.ForceUpdateToAllAttendees;
                this.m_GlobalAppointmentID = objSource.GlobalAppointmentID;
                this.m_HidePaperClip = objSource.HidePaperClip;
                this.m_HTMLBody = objSource.HTMLBody;
                this.m_Importance = objSource.Importance;
                this.m_InternetCodepage = objSource.InternetCodepage;
                this.m_IsOnlineMeeting = objSource.IsOnlineMeeting;
                this.m_IsPrivate = objSource.IsPrivate;
                this.m_IsRecurring = objSource.IsRecurring;
                // A copy of its own, so Dispose on either item leaves the other's recurrence intact.
                this.m_objRecurrence = objSource.m_objRecurrence?.Copy();
                this.m_LastModificationTime = objSource.LastModificationTime;
                this.m_Location = objSource.Location;
                this.m_MeetingStatus = objSource.MeetingStatus;
                this.m_MeetingWorkspaceURL = objSource.MeetingWorkspaceURL;
                this.m_Mileage = objSource.Mileage;
                // Modified is copied too, so a fresh clone reports the source's modified state
                // rather than a clean one.
                this.m_Modified = objSource.Modified;
                this.m_NetMeetingAutoStart = objSource.NetMeetingAutoStart;
                this.m_NetMeetingDocPathName = objSource.NetMeetingDocPathName;
                this.m_NetMeetingOrganizerAlias = objSource.NetMeetingOrganizerAlias;
                this.m_NetMeetingServer = objSource.NetMeetingServer;
                this.m_NetMeetingType = objSource.NetMeetingType;
                this.m_NetShowURL = objSource.NetShowURL;
                this.m_NoAging = objSource.NoAging;
                this.m_OptionalAttendees = objSource.OptionalAttendees;
                this.m_Organizer = objSource.Organizer;
                this.m_OriginatorDeliveryReportRequested = objSource.OriginatorDeliveryReportRequested;
                this.m_OutlookInternalVersion = objSource.OutlookInternalVersion;
                this.m_OutlookVersion = objSource.OutlookVersion;
                // Reads the source's private field directly instead of going through ICSPath; both
                // give the same value.
                this.m_strPath = objSource.m_strPath;
                this.m_EndTimeZone = objSource.EndTimeZone;
                this.m_ReadReceiptRequested = objSource.ReadReceiptRequested;
                this.m_ReceivedByEntryID = objSource.ReceivedByEntryID;
                this.m_ReceivedByName = objSource.ReceivedByName;
                this.m_ReceivedOnBehalfOfEntryID = objSource.ReceivedOnBehalfOfEntryID;
                this.m_ReceivedOnBehalfOfName = objSource.ReceivedOnBehalfOfName;
                this.m_ReceivedDateTime = objSource.ReceivedTime;
                this.m_RecipientReassignmentProhibited = objSource.RecipientReassignmentProhibited;
                this.m_RecurrenceState = objSource.RecurrenceState;
                this.m_RecurrenceString = objSource.RecurrenceString;
                this.m_ReminderMinutesBeforeStart = objSource.ReminderMinutesBeforeStart;
                this.m_ReminderOverrideDefault = objSource.ReminderOverrideDefault;
                this.m_ReminderPlaySound = objSource.ReminderPlaySound;
                this.m_ReminderSet = objSource.ReminderSet;
                this.m_ReminderSoundFile = objSource.ReminderSoundFile;
                this.m_ReminderTime = objSource.ReminderTime;
                this.m_ReplyRecipientNames = objSource.ReplyRecipientNames;
                this.m_ReplyTime = objSource.ReplyTime;
                this.m_RequiredAttendees = objSource.RequiredAttendees;
                this.m_Resources = objSource.Resources;
                this.m_ResponseRequested = objSource.ResponseRequested;
                this.m_ResponseStatus = objSource.ResponseStatus;
                this.m_ResponseType = objSource.ResponseType;
                this.m_RTFBody = objSource.RTFBody;
                this.m_SendAsICal = objSource.SendAsICal;
                this.m_SenderEmailAddress = objSource.SenderEmailAddress;
                this.m_SenderEmailType = objSource.SenderEmailType;
                this.m_SenderEntryID = objSource.SenderEntryID;
                this.m_SenderName = objSource.SenderName;
                this.m_Sensitivity = objSource.Sensitivity;
                this.m_Sent = objSource.Sent;
                this.m_SentOn = objSource.SentOn;
                this.m_SentOnBehalfOfEmailAddress = objSource.SentOnBehalfOfEmailAddress;
                this.m_SentOnBehalfOfEmailType = objSource.SentOnBehalfOfEmailType;
                this.m_SentOnBehalfOfEntryID = objSource.SentOnBehalfOfEntryID;
                this.m_SentOnBehalfOfName = objSource.SentOnBehalfOfName;
                this.m_Size = objSource.Size;
                this.m_Start = objSource.Start;
                this.m_StartInStartTimeZone = objSource.StartInStartTimeZone;
                this.m_StartTimeZoneOffset = objSource.StartTimeZoneOffset;
                this.m_EndTimeZoneOffset = objSource.EndTimeZoneOffset;
                this.m_StartUTC = objSource.StartUTC;
                this.m_Subject = objSource.Subject;
                this.m_Submitted = objSource.Submitted;
                this.m_To = objSource.To;
                this.m_UnRead = objSource.UnRead;
                this.m_VotingOptions = objSource.VotingOptions;
                this.m_VotingResponse = objSource.VotingResponse;
                this.m_MarkAvailable = objSource.MarkAvailable;
                this.m_BookFreeTime = objSource.BookFreeTime;
                this.m_RoomToReserve = objSource.RoomToReserve;
                this.m_ReturnReceipt = objSource.ReturnReceipt;
                this.m_MeetingRoomName = objSource.MeetingRoomName;
                this.m_MeetingPassword = objSource.MeetingPassword;
                this.m_CallInInformation = objSource.CallInInformation;
                this.m_ConferenceURL = objSource.ConferenceURL;
                this.m_Sign = objSource.Sign;
                this.m_Encrypt = objSource.Encrypt;
                this.m_DeliveryReport = objSource.DeliveryReport;
                this.m_DeliveryPriority = objSource.DeliveryPriority;
                this.m_PreventCounter = objSource.PreventCounter;
                this.m_PreventDelegate = objSource.PreventDelegate;
                this.m_NotifyMe = objSource.NotifyMe;
                this.m_MeetingRequestWasSent = objSource.MeetingRequestWasSent;
                this.m_ApptColor = objSource.ApptColor;
                this.m_IntendedBusyStatus = objSource.IntendedBusyStatus;
                this.m_ApptCounterProposalDuration = objSource.ApptCounterProposalDuration;
                this.m_ApptAuxFlags = objSource.ApptAuxFlags;
                this.m_ApptCounterProposal = objSource.ApptCounterProposal;
                this.m_ApptProposalNum = objSource.ApptProposalNum;
                this.m_AllowNewTimeProposal = objSource.AllowNewTimeProposal;
                this.m_RecurrenceType = objSource.RecurrenceType;
                this.m_TimeZone = objSource.TimeZone;
                this.m_StartTimeZone = objSource.StartTimeZone;
                this.m_ApptUnsendableRecips = objSource.ApptUnsendableRecips;
                this.m_AutoStartWhen = objSource.AutoStartWhen;
                this.m_AppointmentSequenceNumber = objSource.AppointmentSequenceNumber;
                this.m_CommonStart = objSource.CommonStart;
                this.m_CommonEnd = objSource.CommonEnd;
                this.m_TaskMode = objSource.TaskMode;
                this.m_ReplyRequested = objSource.ReplyRequested;
                this.m_objAppoinmentType = objSource.AppoinmentType;
                this.m_ClipStart = objSource.ClipStart;
                this.m_ClipEnd = objSource.ClipEnd;
                // Assigned through the properties, which is the same as setting m_MD5, m_SHA1 and
                // m_SHA256 directly.
                this.MD5 = objSource.MD5;
                this.SHA1 = objSource.SHA1;
                this.SHA256 = objSource.SHA256;

                // The base deletion flag is copied last, so a clone of an item marked deleted is
                // marked deleted too.
                this.m_IsDeleted = objSource.IsDeleted;

                return true;
            }
            catch (System.Exception error)
            {
                // Rethrows whatever the copy raised. The assignments run in order, so a failure
                // part way leaves this instance with some fields taken from the source and the
                // rest as they were.
                throw error;
            }
        }
        #endregion

        // 
        // Обнуление объекта
        //
        public override void Dispose()
        {
            // The base class is disposed before this class touches its own fields. The owned
            // recurrence is then disposed, and the identifier and many strings are set to null,
            // while booleans, numbers and dates keep their values.
            base.Dispose();

            if (this != null)
            {
                ///
                /// Appointment Barametrs
                ///
                if(m_objRecurrence != null) m_objRecurrence.Dispose();
                // Clears only this item's reference. Clone shares the AppointmentID object, so a
                // clone still holds it.
                m_Appointment_ID = null;
                // From here on, string properties such as BCC, Subject and To read back null.
                m_BCC = null;
                m_BillingInformation = null;
                m_Body = null;
                m_Categories = null;
                m_CC = null;
                m_Companies = null;
                m_ConferenceServerPassword = null;
                m_Contacts = null;
                m_ConversationIndex = null;
                m_ConversationTopic = null;
                m_EntryID = null;
                m_FlagRequest = null;
                m_strFolderPath = null;
                m_GlobalAppointmentID = null;
                m_HTMLBody = null;
                m_Location = null;
                m_MeetingWorkspaceURL = null;
                m_Mileage = null;
                m_NetMeetingDocPathName = null;
                m_NetMeetingOrganizerAlias = null;
                m_NetMeetingServer = null;
                m_NetShowURL = null;
                m_OptionalAttendees = null;
                m_Organizer = null;
                m_OutlookVersion = null;
                m_strPath = null;
                m_EndTimeZone = null;
                m_ReceivedByEntryID = null;
                m_ReceivedByName = null;
                m_ReceivedOnBehalfOfEntryID = null;
                m_ReceivedOnBehalfOfName = null;
                m_RecurrenceState = null;
                m_ReminderSoundFile = null;
                m_ReplyRecipientNames = null;
                m_RequiredAttendees = null;
                m_Resources = null;
                m_RTFBody = null;
                m_SenderEmailAddress = null;
                m_SenderEmailType = null;
                m_SenderEntryID = null;
                m_SenderName = null;
                m_SentOnBehalfOfEmailAddress = null;
                m_SentOnBehalfOfEmailType = null;
                m_SentOnBehalfOfEntryID = null;
                m_SentOnBehalfOfName = null;
                m_StartTimeZoneOffset = null;
                m_EndTimeZoneOffset = null;
                m_Subject = null;
                m_To = null;
                m_VotingOptions = null;
                m_VotingResponse = null;
                // The zone names are cleared together with the offsets above, but the
                // zone-specific and UTC dates keep their values.
                m_TimeZone = null;
                m_StartTimeZone = null;
            }
        }
    }
}
