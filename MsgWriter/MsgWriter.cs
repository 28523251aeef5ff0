using System;
using System.IO;
using System.Linq;
using HtmlWriter2;
using MsgKit;
using MsgKit.Enums;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Attachment = TORTEZA.SysMessagingItems.Attachment;

namespace MsgWriter
{
    /// <summary>
    /// Writes each item as an Outlook .msg file: mails through MailManipulator.convertEmailItemToMsg,
    /// appointments, tasks and contacts as MsgKit's items of those classes, anything else (journal
    /// entries) as a message of its fields and body.
    /// </summary>
    public class MsgWriter : ItemFileWriter
    {
        private const string CLASS_NAME = "MsgWriter";

        public MsgWriter(CreateWriterParams p_objCreateParam) : base(p_objCreateParam)
        {
        }

        protected override string WriteItem(Folder p_objFolder, CreateParams p_objParams)
        {
            GenericMessageItem objItem = p_objParams.objGenericMsgItem;
            string strPath = UniqueFilePath(DestinationFolder(p_objFolder, p_objParams), FileName(p_objParams), ".msg");
            Mail objMail = objItem as Mail;
            if (objMail != null)
            {
                if (new MailManipulator().convertEmailItemToMsg(ref objMail, strPath, p_objParams.TempStorageFolderPath ?? strPath))
                    return strPath;
                File.Delete(strPath);
                throw new IOException(CLASS_NAME + ": the mail could not be converted to .msg");
            }
            using (Email objMsg = NewMessage(objItem))
            {
                foreach (Attachment objAttachment in ItemPage.Attachments(objItem))
                    objMsg.Attachments.Add(new MemoryStream(objAttachment.AsArray), ItemPage.AttachmentName(objAttachment));
                // Each kind's Save hides Email.Save (not virtual): call the kind's own.
                if (objMsg is Appointment) ((Appointment)objMsg).Save(strPath);
                else if (objMsg is MsgKit.Task) ((MsgKit.Task)objMsg).Save(strPath);
                else if (objMsg is Contact) ((Contact)objMsg).Save(strPath);
                else objMsg.Save(strPath);
            }
            return strPath;
        }

        #region Private methods
        private static Email NewMessage(GenericMessageItem p_objItem)
        {
            AppointmentItem objAppointment = p_objItem as AppointmentItem;
            if (objAppointment != null)
            {
                Appointment objMsg = new Appointment(NewSender(objAppointment.SenderEmailAddress ?? objAppointment.Organizer, objAppointment.SenderName), objAppointment.Subject ?? "")
                {
                    Location = objAppointment.Location,
                    MeetingStart = objAppointment.Start,
                    MeetingEnd = objAppointment.End,
                    AllDay = objAppointment.AllDayEvent,
                    BodyText = objAppointment.Body,
                    BodyHtml = objAppointment.HTMLBody
                };
                AddRecipients(objMsg.Recipients, objAppointment.RequiredAttendees, RecipientType.To);
                AddRecipients(objMsg.Recipients, objAppointment.OptionalAttendees, RecipientType.Cc);
                return objMsg;
            }
            TaskItem objTask = p_objItem as TaskItem;
            if (objTask != null)
                return new MsgKit.Task(NewSender(objTask.SenderEmailAddress, objTask.SenderName), objTask.Subject ?? "")
                {
                    StartDate = Date(objTask.StartDate),
                    DueDate = Date(objTask.DueDate),
                    Complete = objTask.Complete,
                    PercentageComplete = objTask.Complete ? 1.0 : objTask.PercentComplete / 100.0,
                    Status = objTask.Complete ? TaskStatus.Completed : objTask.PercentComplete > 0 ? TaskStatus.InProgress : TaskStatus.NotStarted,
                    Owner = objTask.Owner,
                    BodyText = objTask.Body
                };
            ContactItem objContact = p_objItem as ContactItem;
            if (objContact != null)
            {
                Contact objMsg = new Contact(NewSender(objContact.Email1Address, objContact.FullName), objContact.FullName ?? objContact.FileAs ?? "")
                {
                    GivenName = objContact.FirstName,
                    MiddleName = objContact.MiddleName,
                    SurName = objContact.LastName,
                    NickName = objContact.NickName,
                    FileUnder = objContact.FileAs,
                    Title = objContact.JobTitle,
                    DepartmentName = objContact.Department,
                    Email1 = string.IsNullOrEmpty(objContact.Email1Address) ? null : new Address(objContact.Email1Address, objContact.FullName ?? ""),
                    Email2 = string.IsNullOrEmpty(objContact.Email2Address) ? null : new Address(objContact.Email2Address, objContact.FullName ?? ""),
                    Email3 = string.IsNullOrEmpty(objContact.Email3Address) ? null : new Address(objContact.Email3Address, objContact.FullName ?? ""),
                    MobileTelephoneNumber = objContact.MobileTelephoneNumber,
                    OfficeTelephoneNumber = objContact.BusinessTelephoneNumber,
                    PersonalHomePage = objContact.WebPage,
                    BirthDay = Date(objContact.Birthday),
                    WeddingAnniversary = Date(objContact.Anniversary),
                    Home = new ContactHome { Street = objContact.HomeAddressStreet, City = objContact.HomeAddressCity, PostalCode = objContact.HomeAddressPostalCode,
                        Country = objContact.HomeAddressCountry, TelephoneNumber = objContact.HomeTelephoneNumber, FaxNumber = objContact.HomeFaxNumber },
                    Business = new ContactBusiness { Street = objContact.BusinessAddressStreet, City = objContact.BusinessAddressCity, PostalCode = objContact.BusinessAddressPostalCode,
                        Country = objContact.BusinessAddressCountry, TelephoneNumber = objContact.BusinessTelephoneNumber, FaxNumber = objContact.BusinessFaxNumber },
                    BodyText = objContact.Body
                };
                if (!string.IsNullOrEmpty(objContact.CompanyName))
                    objMsg.AddProperty(PropertyTags.PR_COMPANY_NAME_W, objContact.CompanyName);
                return objMsg;
            }
            return new Email(NewSender("", ""), ItemPage.Title(p_objItem))
            {
                BodyText = string.Join("\r\n", ItemPage.Fields(p_objItem).Select(f => f.Key + ": " + f.Value)) + "\r\n\r\n" + ItemPage.BodyText(p_objItem)
            };
        }

        private static Sender NewSender(string p_strEmail, string p_strName)
        {
            return new Sender(p_strEmail ?? "", p_strName ?? "");
        }

        private static DateTime? Date(DateTime p_dtValue)
        {
            return p_dtValue == DateTime.MinValue ? (DateTime?)null : p_dtValue;
        }

        /// <summary>Adds each address of a ';' or ',' separated list.</summary>
        private static void AddRecipients(Recipients p_objRecipients, string p_strList, RecipientType p_enmType)
        {
            foreach (string strAddress in (p_strList ?? "").Split(';', ',').Select(a => a.Trim()).Where(a => a.Length > 0))
            {
                if (p_enmType == RecipientType.To)
                    p_objRecipients.AddTo(strAddress);
                else
                    p_objRecipients.AddCc(strAddress);
            }
        }
        #endregion
    }
}
