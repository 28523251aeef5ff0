/*
 * Holds a serializable task record as a flat set of fields on top of GenericMessageItem. Nearly
 * every field is exposed through a plain get/set property with no validation. Clone fills an
 * existing instance from another TaskItem field by field: it gives the target its own recurrence
 * object and its own attachment list, while strings, the task ID and the other references stay
 * shared with the source. Dispose runs the base cleanup first, then disposes the recurrence object
 * and drops a set of string and ID references. The constructor sets importance to normal and
 * leaves every other field at its type default.
 */
using System;
using System.Collections;
using Logger;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Runtime serialization writes every instance field, including the TaskID, Recurrence and
    /// Status objects. Those types must therefore be serializable as well, or serializing a
    /// TaskItem fails.
    /// </summary>
    [Serializable]
    public class TaskItem : GenericMessageItem
    {
        /// <summary>
        /// A reference type, since Dispose assigns it null. Clone copies the reference, not the
        /// object, so a clone and its source point at the same TaskID.
        /// </summary>
        private TaskID m_Task_ID;
        private int m__Reserved4;
        private int m__Reserved5;
        /// <summary>
        /// The object form of the recurrence, held apart from the string field m_Recurrence. It is
        /// the only field of this class that Dispose disposes, and Clone gives each copy its own
        /// instance.
        /// </summary>
        private Recurrence m_objRecurrence;
        private bool m_Sign;
        private string m_PreventDelegate;
        private bool m_Encrypt;
        private string m_PreventCounter;
        private string m_DeliveryPriority;
        private string m_DeliveryReport;
        private string m_Organizer;
        private int m_ActualWork;
        private bool m_AlternateRecipientAllowed;
        private bool m_AutoForwarded;
        private string m_BCC;
        private string m_BillingInformation;
        private string m_Body;
        private int m_BodyFormat;
        private string m_CardData;
        private string m_Categories;
        private string m_CC;
        private string m_Companies;
        private bool m_Complete;
        private string m_ContactNames;
        private string m_Contacts;
        private string m_ConversationIndex;
        private string m_ConversationTopic;
        /// <summary>
        /// DateTime fields start at DateTime.MinValue until something assigns them. Dispose leaves
        /// them, and every other value-type field, untouched.
        /// </summary>
        private DateTime m_CreationTime;
        private DateTime m_DateCompleted;
        private DateTime m_DeferredDeliveryTime;
        /// <summary>
        /// Has no public property, so it is reachable only inside this class. Clone therefore reads
        /// it straight from the source's field.
        /// </summary>
        private int m_DelegationState;
        private string m_Delegator;
        private bool m_DeleteAfterSubmit;
        private bool m_DownloadPictures;
        private DateTime m_DueDate;
        private DateTime m_EndDate;
        private string m_EntryID;
        private DateTime m_ExpiryTime;
        private int m_Flags;
        private DateTime m_FlagDueBy;
        private int m_FlagIcon;
        private string m_FlagRequest;
        private int m_FlagStatus;
        private string m_FolderPath;
        private bool m_HidePaperClip;
        private string m_HTMLBody;
        /// <summary>
        /// The only field the constructor sets. It holds the MailImportance value cast to int, so
        /// the setter accepts any integer, not just defined members.
        /// </summary>
        private int m_Importance;
        private int m_InternetCodepage;
        /// <summary>
        /// Stored as a string, not a bool. Code that treats it as a flag has to interpret the text
        /// itself.
        /// </summary>
        private string m_IsRecurring;
        private DateTime m_LastModificationTime;
        private string m_Mileage;
        private bool m_Modified;
        private bool m_NoAging;
        private int m_Ordinal;
        private string m_OriginatorDeliveryReportRequested;
        private int m_OutlookInternalVersion;
        private string m_OutlookVersion;
        private string m_Owner;
        private int m_Ownership;
        private int m_PercentComplete;
        private bool m_ReadReceiptRequested;
        private string m_ReceivedByEntryID;
        private string m_ReceivedByName;
        private string m_ReceivedOnBehalfOfEntryID;
        private string m_ReceivedOnBehalfOfName;
        private DateTime m_ReceivedDateTime;
        private bool m_RecipientReassignmentProhibited;
        private bool m_ReminderOverrideDefault;
        private bool m_ReminderPlaySound;
        private bool m_ReminderSet;
        private string m_ReminderSoundFile;
        private string m_AlarmDays;
        private string m_AlarmSendTo;
        private DateTime m_ReminderTime;
        private string m_ReplyRecipientNames;
        private string m_Role;
        private string m_RTFBody;
        private string m_SchedulePlusPriority;
        private string m_SenderEmailAddress;
        private string m_SenderEmailType;
        private string m_SenderEntryID;
        private string m_SenderName;
        private int m_Sensitivity;
        private bool m_Sent;
        private DateTime m_SentOn;
        private string m_SentOnBehalfOfEmailAddress;
        private string m_SentOnBehalfOfEmailType;
        private string m_SentOnBehalfOfEntryID;
        private string m_SentOnBehalfOfName;
        private int m_Size;
        private DateTime m_StartDate;
        private Status m_Status;
        private string m_StatusOnCompletionRecipients;
        private string m_StatusUpdateRecipients;
        private string m_Subject;
        private bool m_Submitted;
        private bool m_TeamTask;
        private string m_To;
        private int m_TotalWork;
        private bool m_UnRead;
        private string m_AssignedTo;
        private string m_RepeatUnit;
        private string m_VotingOptions;
        private string m_VotingResponse;
        /// <summary>
        /// The recurrence type, recurrence state, m_Recurrence and m_objRecurrence are separate
        /// fields. Nothing in this class derives one from another or keeps them consistent.
        /// </summary>
        private int m_RecurrenceType;
        private string m_RecurrenceState;
        private int m_ReminderMinutesBeforeStart;
        private bool m_Private;
        private DateTime m_CommonStart;
        private DateTime m_CommonEnd;
        private int m_TaskMode;
        private int m_TaskState;
        private bool m_TaskUpdates;
        private bool m_TaskSOC;
        private bool m_TaskNoCompute;
        private bool m_TaskFFixOffline;
        private int m_ChangeCount;
        private string m_Priority;
        private bool m_TaskFCreator;
        /// <summary>
        /// The string form of the recurrence. Clone copies it by reference and Dispose nulls it,
        /// both independently of m_objRecurrence.
        /// </summary>
        private string m_Recurrence;
        private int m_TaskHistory;
        private bool m_TaskDeadOccur;
        private bool m_TaskResetReminder;
        private bool m_TaskAccepted;

        /// <summary>
        /// Returns the stored reference itself. Changes made through it show up in any clone that
        /// shares the same TaskID.
        /// </summary>
        public TaskID Task_ID { get => m_Task_ID; set => m_Task_ID = value; }
        public int _Reserved4 { get => m__Reserved4; set => m__Reserved4 = value; }
        public int _Reserved5 { get => m__Reserved5; set => m__Reserved5 = value; }
        /// <summary>
        /// The setter replaces the reference without disposing the previous object. Dispose only
        /// reaches whatever recurrence is held at the time it runs.
        /// </summary>
        public Recurrence ObjectRecurrence { get => m_objRecurrence; set => m_objRecurrence = value; }
        public int ActualWork { get => m_ActualWork; set => m_ActualWork = value; }
        public bool Sign { get => m_Sign; set => m_Sign = value; }
        public bool Encrypt { get => m_Encrypt; set => m_Encrypt = value; }
        public string PreventCounter { get => m_PreventCounter; set => m_PreventCounter = value; }
        public string DeliveryPriority { get => m_DeliveryPriority; set => m_DeliveryPriority = value; }
        public string DeliveryReport { get => m_DeliveryReport; set => m_DeliveryReport = value; }
        public string Organizer { get => m_Organizer; set => m_Organizer = value; }
        public bool AlternateRecipientAllowed { get => m_AlternateRecipientAllowed; set => m_AlternateRecipientAllowed = value; }
        public bool AutoForwarded { get => m_AutoForwarded; set => m_AutoForwarded = value; }
        public string BCC { get => m_BCC; set => m_BCC = value; }
        public string BillingInformation { get => m_BillingInformation; set => m_BillingInformation = value; }
        public string Body { get => m_Body; set => m_Body = value; }
        public int BodyFormat { get => m_BodyFormat; set => m_BodyFormat = value; }
        public string CardData { get => m_CardData; set => m_CardData = value; }
        public string Categories { get => m_Categories; set => m_Categories = value; }
        public string CC { get => m_CC; set => m_CC = value; }
        public string Companies { get => m_Companies; set => m_Companies = value; }
        public bool Complete { get => m_Complete; set => m_Complete = value; }
        public string ContactNames { get => m_ContactNames; set => m_ContactNames = value; }
        public string Contacts { get => m_Contacts; set => m_Contacts = value; }
        public string ConversationIndex { get => m_ConversationIndex; set => m_ConversationIndex = value; }
        public string ConversationTopic { get => m_ConversationTopic; set => m_ConversationTopic = value; }
        public DateTime CreationTime { get => m_CreationTime; set => m_CreationTime = value; }
        public DateTime DateCompleted { get => m_DateCompleted; set => m_DateCompleted = value; }
        public DateTime DeferredDeliveryTime { get => m_DeferredDeliveryTime; set => m_DeferredDeliveryTime = value; }
        public string PreventDelegate { get => m_PreventDelegate; set => m_PreventDelegate = value; }
        public string Delegator { get => m_Delegator; set => m_Delegator = value; }
        public bool DeleteAfterSubmit { get => m_DeleteAfterSubmit; set => m_DeleteAfterSubmit = value; }
        public bool DownloadPictures { get => m_DownloadPictures; set => m_DownloadPictures = value; }
        public DateTime DueDate { get => m_DueDate; set => m_DueDate = value; }
        public DateTime EndDate { get => m_EndDate; set => m_EndDate = value; }
        public string EntryID { get => m_EntryID; set => m_EntryID = value; }
        public DateTime ExpiryTime { get => m_ExpiryTime; set => m_ExpiryTime = value; }
        public int Flags { get => m_Flags; set => m_Flags = value; }
        public DateTime FlagDueBy { get => m_FlagDueBy; set => m_FlagDueBy = value; }
        public int FlagIcon { get => m_FlagIcon; set => m_FlagIcon = value; }
        public string FlagRequest { get => m_FlagRequest; set => m_FlagRequest = value; }
        public int FlagStatus { get => m_FlagStatus; set => m_FlagStatus = value; }
        public string FolderPath { get => m_FolderPath; set => m_FolderPath = value; }
        public bool HidePaperClip { get => m_HidePaperClip; set => m_HidePaperClip = value; }
        public string HTMLBody { get => m_HTMLBody; set => m_HTMLBody = value; }
        public int Importance { get => m_Importance; set => m_Importance = value; }
        public int InternetCodepage { get => m_InternetCodepage; set => m_InternetCodepage = value; }
        public string IsRecurring { get => m_IsRecurring; set => m_IsRecurring = value; }
        public string RepeatUnit { get => m_RepeatUnit; set => m_RepeatUnit = value; }
        public DateTime LastModificationTime { get => m_LastModificationTime; set => m_LastModificationTime = value; }
        /// <summary>
        /// Has no field of its own; it reads and writes the base class's m_IPMClass directly.
        /// Setting it on a TaskItem therefore changes the value any base-class code sees.
        /// </summary>
        public string MessageClass
        {
            get
            {
                return base.m_IPMClass;
            }
            set
            {
                base.m_IPMClass = value;
            }
        }
        public string Mileage { get => m_Mileage; set => m_Mileage = value; }
        public bool Modified { get => m_Modified; set => m_Modified = value; }
        public bool NoAging { get => m_NoAging; set => m_NoAging = value; }
        public int Ordinal { get => m_Ordinal; set => m_Ordinal = value; }
        public string OriginatorDeliveryReportRequested { get => m_OriginatorDeliveryReportRequested; set => m_OriginatorDeliveryReportRequested = value; }
        public int OutlookInternalVersion { get => m_OutlookInternalVersion; set => m_OutlookInternalVersion = value; }
        public string OutlookVersion { get => m_OutlookVersion; set => m_OutlookVersion = value; }
        public string Owner { get => m_Owner; set => m_Owner = value; }
        /// <summary>
        /// Clone reads through this property.
        /// </summary>
        public int Ownership { get => m_Ownership; set => m_Ownership = value; }
        public int PercentComplete { get => m_PercentComplete; set => m_PercentComplete = value; }
        public bool ReadReceiptRequested { get => m_ReadReceiptRequested; set => m_ReadReceiptRequested = value; }
        public string ReceivedByEntryID { get => m_ReceivedByEntryID; set => m_ReceivedByEntryID = value; }
        public string ReceivedByName { get => m_ReceivedByName; set => m_ReceivedByName = value; }
        public string ReceivedOnBehalfOfEntryID { get => m_ReceivedOnBehalfOfEntryID; set => m_ReceivedOnBehalfOfEntryID = value; }
        public string ReceivedOnBehalfOfName { get => m_ReceivedOnBehalfOfName; set => m_ReceivedOnBehalfOfName = value; }
        /// <summary>
        /// Backed by m_ReceivedDateTime, whose name differs from the property's. Clone copies it
        /// through this property.
        /// </summary>
        public DateTime ReceivedTime { get => m_ReceivedDateTime; set => m_ReceivedDateTime = value; }
        public bool RecipientReassignmentProhibited { get => m_RecipientReassignmentProhibited; set => m_RecipientReassignmentProhibited = value; }
        public bool ReminderOverrideDefault { get => m_ReminderOverrideDefault; set => m_ReminderOverrideDefault = value; }
        public bool ReminderPlaySound { get => m_ReminderPlaySound; set => m_ReminderPlaySound = value; }
        public bool ReminderSet { get => m_ReminderSet; set => m_ReminderSet = value; }
        public string ReminderSoundFile { get => m_ReminderSoundFile; set => m_ReminderSoundFile = value; }
        public string AlarmDays { get => m_AlarmDays; set => m_AlarmDays = value; }
        public string AlarmSendTo { get => m_AlarmSendTo; set => m_AlarmSendTo = value; }
        public DateTime ReminderTime { get => m_ReminderTime; set => m_ReminderTime = value; }
        public string ReplyRecipientNames { get => m_ReplyRecipientNames; set => m_ReplyRecipientNames = value; }
        public string Role { get => m_Role; set => m_Role = value; }
        public string RTFBody { get => m_RTFBody; set => m_RTFBody = value; }
        public string SchedulePlusPriority { get => m_SchedulePlusPriority; set => m_SchedulePlusPriority = value; }
        public string SenderEmailAddress { get => m_SenderEmailAddress; set => m_SenderEmailAddress = value; }
        public string SenderEmailType { get => m_SenderEmailType; set => m_SenderEmailType = value; }
        public string SenderEntryID { get => m_SenderEntryID; set => m_SenderEntryID = value; }
        public string SenderName { get => m_SenderName; set => m_SenderName = value; }
        public int Sensitivity { get => m_Sensitivity; set => m_Sensitivity = value; }
        public bool Sent { get => m_Sent; set => m_Sent = value; }
        public DateTime SentOn { get => m_SentOn; set => m_SentOn = value; }
        public string SentOnBehalfOfEmailAddress { get => m_SentOnBehalfOfEmailAddress; set => m_SentOnBehalfOfEmailAddress = value; }
        public string SentOnBehalfOfEmailType { get => m_SentOnBehalfOfEmailType; set => m_SentOnBehalfOfEmailType = value; }
        public string SentOnBehalfOfEntryID { get => m_SentOnBehalfOfEntryID; set => m_SentOnBehalfOfEntryID = value; }
        public string SentOnBehalfOfName { get => m_SentOnBehalfOfName; set => m_SentOnBehalfOfName = value; }
        public int Size { get => m_Size; set => m_Size = value; }
        public DateTime StartDate { get => m_StartDate; set => m_StartDate = value; }
        public Status Status { get => m_Status; set => m_Status = value; }
        public string StatusOnCompletionRecipients { get => m_StatusOnCompletionRecipients; set => m_StatusOnCompletionRecipients = value; }
        public string StatusUpdateRecipients { get => m_StatusUpdateRecipients; set => m_StatusUpdateRecipients = value; }
        public string Subject { get => m_Subject; set => m_Subject = value; }
        public bool Submitted { get => m_Submitted; set => m_Submitted = value; }
        public bool TeamTask { get => m_TeamTask; set => m_TeamTask = value; }
        public string To { get => m_To; set => m_To = value; }
        public int TotalWork { get => m_TotalWork; set => m_TotalWork = value; }
        public bool UnRead { get => m_UnRead; set => m_UnRead = value; }
        public string AssignedTo { get => m_AssignedTo; set => m_AssignedTo = value; }
        public string VotingOptions { get => m_VotingOptions; set => m_VotingOptions = value; }
        public string VotingResponse { get => m_VotingResponse; set => m_VotingResponse = value; }
        public int RecurrenceType { get => m_RecurrenceType; set => m_RecurrenceType = value; }
        public string RecurrenceState { get => m_RecurrenceState; set => m_RecurrenceState = value; }
        /// <summary>
        /// Stored independently of ReminderTime. Nothing here computes one from the other or checks
        /// that they agree.
        /// </summary>
        public int ReminderMinutesBeforeStart { get => m_ReminderMinutesBeforeStart; set => m_ReminderMinutesBeforeStart = value; }
        public bool Private { get => m_Private; set => m_Private = value; }
        public DateTime CommonStart { get => m_CommonStart; set => m_CommonStart = value; }
        public DateTime CommonEnd { get => m_CommonEnd; set => m_CommonEnd = value; }
        public int TaskMode { get => m_TaskMode; set => m_TaskMode = value; }
        public int TaskState { get => m_TaskState; set => m_TaskState = value; }
        public bool TaskUpdates { get => m_TaskUpdates; set => m_TaskUpdates = value; }
        public bool TaskSOC { get => m_TaskSOC; set => m_TaskSOC = value; }
        public bool TaskNoCompute { get => m_TaskNoCompute; set => m_TaskNoCompute = value; }
        public bool TaskFFixOffline { get => m_TaskFFixOffline; set => m_TaskFFixOffline = value; }
        public int ChangeCount { get => m_ChangeCount; set => m_ChangeCount = value; }
        public string Priority { get => m_Priority; set => m_Priority = value; }
        public bool TaskFCreator { get => m_TaskFCreator; set => m_TaskFCreator = value; }
        public string Recurrence { get => m_Recurrence; set => m_Recurrence = value; }
        public int TaskHistory { get => m_TaskHistory; set => m_TaskHistory = value; }
        public bool TaskDeadOccur { get => m_TaskDeadOccur; set => m_TaskDeadOccur = value; }
        public bool TaskResetReminder { get => m_TaskResetReminder; set => m_TaskResetReminder = value; }
        public bool TaskAccepted { get => m_TaskAccepted; set => m_TaskAccepted = value; }

        /// <summary>
        /// Overwrites this instance's fields with the source's and returns true. It returns false,
        /// with nothing changed, when the source is not a TaskItem. Most values are read through
        /// the source's public properties; a few are read from fields directly. Reference fields
        /// end up shared with the source, except the recurrence object and the attachment list.
        /// </summary>
        public override bool Clone(object source)
        {
            try
            {
                // The as-cast yields null both for a null argument and for an object of any other
                // type. Either case leads to the early false return below.
                TaskItem objSource = source as TaskItem;

                if (objSource == null)
                    return false;

                // Copies the base class's class-type object by reference. This is the one piece of
                // GenericMessageItem state, besides the attachments, that this method carries
                // over.
                m_objIPMClassType = objSource.m_objIPMClassType;

                // Reference copy: after Clone, both instances hold the same TaskID object.
                m_Task_ID = objSource.Task_ID;
                m__Reserved4 = objSource._Reserved4;
                m__Reserved5 = objSource._Reserved5;
                // A copy of its own, so disposing either record leaves the other's recurrence intact.
                m_objRecurrence = objSource.ObjectRecurrence?.Copy();

                m_ActualWork = objSource.ActualWork;
                m_Sign = objSource.Sign;
                // Reads the source's private field directly, which is legal within the same class.
                // It yields the same value as the Encrypt property.
                m_Encrypt = objSource.m_Encrypt;
                m_AlternateRecipientAllowed = objSource.AlternateRecipientAllowed;
                m_DeliveryPriority = objSource.DeliveryPriority;
                // ArrayList.Clone makes a shallow copy: the new list is separate, but its elements
                // are the same objects as in the source. When the source has no list, the target's
                // existing m_Attachments is left as it was, not set to null.
                if (objSource.m_Attachments != null)
                    m_Attachments = (ArrayList)objSource.m_Attachments.Clone();
                m_AutoForwarded = objSource.AutoForwarded;
                m_BCC = objSource.BCC;
                m_BillingInformation = objSource.BillingInformation;
                m_Body = objSource.Body;
                m_BodyFormat = objSource.BodyFormat;
                m_CardData = objSource.CardData;
                m_Categories = objSource.Categories;
                m_CC = objSource.CC;
                m_Companies = objSource.Companies;
                m_Complete = objSource.Complete;
                m_ContactNames = objSource.ContactNames;
                m_Contacts = objSource.Contacts;
                m_ConversationIndex = objSource.ConversationIndex;
                m_ConversationTopic = objSource.ConversationTopic;
                m_CreationTime = objSource.CreationTime;
                m_DateCompleted = objSource.DateCompleted;
                m_DeferredDeliveryTime = objSource.DeferredDeliveryTime;
                m_PreventDelegate = objSource.PreventDelegate;
                m_Delegator = objSource.Delegator;
                m_DeleteAfterSubmit = objSource.DeleteAfterSubmit;
                m_DownloadPictures = objSource.DownloadPictures;
                m_DueDate = objSource.DueDate;
                m_EndDate = objSource.EndDate;
                m_EntryID = objSource.EntryID;
                m_ExpiryTime = objSource.ExpiryTime;
                m_Flags = objSource.Flags;
                m_FlagDueBy = objSource.FlagDueBy;
                m_FlagIcon = objSource.FlagIcon;
                m_FlagRequest = objSource.FlagRequest;
                m_FlagStatus = objSource.FlagStatus;
                m_FolderPath = objSource.FolderPath;
                m_HidePaperClip = objSource.HidePaperClip;
                m_HTMLBody = objSource.HTMLBody;
                m_Importance = objSource.Importance;
                m_InternetCodepage = objSource.InternetCodepage;
                m_IsRecurring = objSource.IsRecurring;
                m_LastModificationTime = objSource.LastModificationTime;
                m_Mileage = objSource.Mileage;
                m_Modified = objSource.Modified;
                m_NoAging = objSource.NoAging;
                m_Ordinal = objSource.Ordinal;
                m_OriginatorDeliveryReportRequested = objSource.OriginatorDeliveryReportRequested;
                m_OutlookInternalVersion = objSource.OutlookInternalVersion;
                m_OutlookVersion = objSource.OutlookVersion;
                m_Owner = objSource.Owner;
                m_Ownership = objSource.Ownership;
                m_PercentComplete = objSource.PercentComplete;
                m_PreventCounter = objSource.PreventCounter;
                m_ReadReceiptRequested = objSource.ReadReceiptRequested;
                m_ReceivedByEntryID = objSource.ReceivedByEntryID;
                m_ReceivedByName = objSource.ReceivedByName;
                m_ReceivedOnBehalfOfEntryID = objSource.ReceivedOnBehalfOfEntryID;
                m_ReceivedOnBehalfOfName = objSource.ReceivedOnBehalfOfName;
                m_ReceivedDateTime = objSource.ReceivedTime;
                m_RecipientReassignmentProhibited = objSource.RecipientReassignmentProhibited;
                m_ReminderOverrideDefault = objSource.ReminderOverrideDefault;
                m_ReminderPlaySound = objSource.ReminderPlaySound;
                m_ReminderSet = objSource.ReminderSet;
                m_ReminderSoundFile = objSource.ReminderSoundFile;
                m_ReminderTime = objSource.ReminderTime;
                m_ReplyRecipientNames = objSource.ReplyRecipientNames;
                m_Role = objSource.Role;
                m_RTFBody = objSource.RTFBody;
                m_SchedulePlusPriority = objSource.SchedulePlusPriority;
                m_SenderEmailAddress = objSource.SenderEmailAddress;
                m_SenderEmailType = objSource.SenderEmailType;
                m_SenderEntryID = objSource.SenderEntryID;
                m_SenderName = objSource.SenderName;
                m_Sensitivity = objSource.Sensitivity;
                m_Sent = objSource.Sent;
                m_SentOn = objSource.SentOn;
                m_SentOnBehalfOfEmailAddress = objSource.SentOnBehalfOfEmailAddress;
                m_SentOnBehalfOfEmailType = objSource.SentOnBehalfOfEmailType;
                m_SentOnBehalfOfEntryID = objSource.SentOnBehalfOfEntryID;
                m_SentOnBehalfOfName = objSource.SentOnBehalfOfName;
                m_Size = objSource.Size;
                m_StartDate = objSource.StartDate;
                m_Status = objSource.Status;
                m_StatusOnCompletionRecipients = objSource.StatusOnCompletionRecipients;
                m_StatusUpdateRecipients = objSource.StatusUpdateRecipients;
                m_Subject = objSource.Subject;
                m_Submitted = objSource.Submitted;
                m_TeamTask = objSource.TeamTask;
                m_To = objSource.To;
                m_TotalWork = objSource.TotalWork;
                m_UnRead = objSource.UnRead;
                m_VotingOptions = objSource.VotingOptions;
                m_VotingResponse = objSource.VotingResponse;
                m_ReminderMinutesBeforeStart = objSource.ReminderMinutesBeforeStart;
                m_Private = objSource.Private;

                m_CommonStart = objSource.CommonStart;
                m_CommonEnd = objSource.CommonEnd;
                m_TaskMode = objSource.TaskMode;
                m_TaskState = objSource.TaskState;
                m_TaskUpdates = objSource.TaskUpdates;
                m_TaskSOC = objSource.TaskSOC;
                m_TaskNoCompute = objSource.TaskNoCompute;
                m_TaskFFixOffline = objSource.TaskFFixOffline;
                m_ChangeCount = objSource.ChangeCount;
                m_Priority = objSource.Priority;
                m_TaskFCreator = objSource.TaskFCreator;
                // Copies the string recurrence by reference, separately from the recurrence object
                // copied at the top. The two are not reconciled here.
                m_Recurrence = objSource.Recurrence;
                m_TaskHistory = objSource.TaskHistory;
                m_TaskDeadOccur = objSource.TaskDeadOccur;
                m_TaskResetReminder = objSource.TaskResetReminder;
                m_TaskAccepted = objSource.TaskAccepted;
                m_Organizer = objSource.Organizer;
                m_AssignedTo = objSource.AssignedTo;
                // Taken from the source's field because this value has no public property.
                m_DelegationState = objSource.m_DelegationState;
                m_DeliveryReport = objSource.DeliveryReport;
                m_AlarmDays = objSource.AlarmDays;
                m_AlarmSendTo = objSource.AlarmSendTo;
                m_RepeatUnit = objSource.RepeatUnit;
                m_RecurrenceType = objSource.RecurrenceType;
                m_RecurrenceState = objSource.RecurrenceState;
                // Reaching this line means every assignment above completed. Each field is now
                // either equal to the source's or, for the recurrence and attachments, a copy of
                // it.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception raised while copying is rethrown to the caller. Fields assigned
                // before the failure keep their new values, so the target may be left partly
                // overwritten.
                throw ex;
            }
        }

        /// <summary>
        /// Releases this record's contents in two stages. First the base class cleans up its own
        /// state; then this class disposes its recurrence object and assigns null to its task ID
        /// and to a set of strings.
        /// </summary>
        public override void Dispose()
        {
            // The base cleanup runs before any of this class's fields are touched.
            base.Dispose();
            if (this != null)
            {
                // The recurrence object is disposed, but the field still refers to it afterward.
                // ObjectRecurrence will then return the disposed object.
                if (m_objRecurrence != null) m_objRecurrence.Dispose();
                // Clears only this instance's reference. A clone sharing the same TaskID keeps it.
                m_Task_ID = null;
                m_BCC = null;
                m_BillingInformation = null;
                m_Body = null;
                m_CardData = null;
                m_Categories = null;
                m_CC = null;
                m_Companies = null;
                m_ContactNames = null;
                m_Contacts = null;
                m_ConversationIndex = null;
                m_ConversationTopic = null;
                m_Delegator = null;
                m_EntryID = null;
                m_FlagRequest = null;
                m_FolderPath = null;
                m_HTMLBody = null;
                m_Mileage = null;
                m_OutlookVersion = null;
                m_Owner = null;
                m_ReceivedByEntryID = null;
                m_ReceivedByName = null;
                m_ReceivedOnBehalfOfEntryID = null;
                m_ReceivedOnBehalfOfName = null;
                m_ReminderSoundFile = null;
                m_ReplyRecipientNames = null;
                m_Role = null;
                m_RTFBody = null;
                m_SchedulePlusPriority = null;
                m_SenderEmailAddress = null;
                m_SenderEmailType = null;
                m_SenderEntryID = null;
                m_SenderName = null;
                m_SentOnBehalfOfEmailAddress = null;
                m_SentOnBehalfOfEmailType = null;
                m_SentOnBehalfOfEntryID = null;
                m_SentOnBehalfOfName = null;
                m_StatusOnCompletionRecipients = null;
                m_StatusUpdateRecipients = null;
                m_Subject = null;
                m_To = null;
                m_VotingOptions = null;
                m_VotingResponse = null;
                // Only the strings listed in this block are cleared. Others, such as Organizer,
                // AssignedTo, PreventCounter, DeliveryPriority, Priority and RecurrenceState, keep
                // their values, as do all bool, int and DateTime fields.
                m_Recurrence = null;
            }
        }

        /// <summary>
        /// The only constructor. A new TaskItem has normal importance, null strings and references,
        /// false flags, zero counts and DateTime.MinValue dates until Clone or the setters fill it.
        /// </summary>
        public TaskItem()
        {
            // The enum value is cast to int because the field and the Importance property are
            // typed as int.
            m_Importance = (int)TORTEZA.Logger.MailImportance.Normal;
        }
    }
}
