using System.Collections;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace ZenroTra.Tests.Model
{
    public class ItemCloneTests
    {
        [Fact]
        public void AppointmentClone_CopiesWhatWritersRead_WithOwnAttachmentList()
        {
            var objSource = new AppointmentItem
            {
                Subject = "Review", Appointment_ID = new AppointmentID(), BusyStatus = BusyStatus.OutOfOffice,
                RequiredAttendees = "bob@example.com", RecurrenceString = "weekly", MD5 = "abc",
                Attachments = new ArrayList { new Attachment { FileName = "agenda.txt" } }
            };
            objSource.m_objIPMClassType = IPMClassType.APPOINTMENT;

            var objCopy = new AppointmentItem();
            Assert.True(objCopy.Clone(objSource));

            Assert.Equal(IPMClassType.APPOINTMENT, objCopy.m_objIPMClassType);
            Assert.Equal("Review", objCopy.Subject);
            Assert.Same(objSource.Appointment_ID, objCopy.Appointment_ID);
            Assert.Equal(BusyStatus.OutOfOffice, objCopy.BusyStatus);
            Assert.Equal("bob@example.com", objCopy.RequiredAttendees);
            Assert.Equal("weekly", objCopy.RecurrenceString);
            Assert.Equal("abc", objCopy.MD5);
            Assert.NotSame(objSource.Attachments, objCopy.Attachments);
            Assert.Same(objSource.Attachments[0], objCopy.Attachments[0]);
        }

        [Fact]
        public void AppointmentClone_KeepsItsRecurrenceWhenTheSourceIsDisposed()
        {
            var objSource = new AppointmentItem { RecurrenceObject = new Recurrence { DailyRecurrence = new Daily { Interval = 2 } } };
            var objCopy = new AppointmentItem();
            Assert.True(objCopy.Clone(objSource));
            objSource.Dispose();
            Assert.Equal(2, objCopy.RecurrenceObject.DailyRecurrence.Interval);
        }

        [Fact]
        public void TaskClone_CopiesWhatWritersRead_AndRefusesOtherItems()
        {
            var objSource = new TaskItem
            {
                Subject = "File taxes", Task_ID = new TaskID(), Categories = "Home", Importance = 2,
                AlarmSendTo = "me@example.com", RepeatUnit = "Week", DeliveryReport = "yes"
            };
            objSource.m_objIPMClassType = IPMClassType.TASK;

            var objCopy = new TaskItem();
            Assert.True(objCopy.Clone(objSource));
            Assert.Equal(IPMClassType.TASK, objCopy.m_objIPMClassType);
            Assert.Equal("File taxes", objCopy.Subject);
            Assert.Same(objSource.Task_ID, objCopy.Task_ID);
            Assert.Equal("Home", objCopy.Categories);
            Assert.Equal(2, objCopy.Importance);
            Assert.Equal("me@example.com", objCopy.AlarmSendTo);
            Assert.Equal("Week", objCopy.RepeatUnit);
            Assert.Equal("yes", objCopy.DeliveryReport);

            Assert.False(new TaskItem().Clone(new Mail()));
        }
    }
}
