using System;
using System.Collections;
using System.IO;
using System.Linq;
using MimeKit;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace ZenroTra.Tests.Model
{
    public class MailManipulatorTests : IDisposable
    {
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "mm_" + Guid.NewGuid().ToString("N"));

        public MailManipulatorTests() { Directory.CreateDirectory(m_strDir); }
        public void Dispose() { Directory.Delete(m_strDir, true); }

        private Mail WriteEmlMail()
        {
            var objBuilder = new BodyBuilder { TextBody = "Hello body", HtmlBody = "<p>Hello body</p>" };
            objBuilder.Attachments.Add("report.txt", System.Text.Encoding.ASCII.GetBytes("attached text"));
            var objMessage = new MimeMessage();
            objMessage.From.Add(new MailboxAddress("Ann Sender", "ann@example.com"));
            objMessage.To.Add(new MailboxAddress("Bob", "bob@example.com"));
            objMessage.Subject = "Quarterly report";
            objMessage.Body = objBuilder.ToMessageBody();
            string strEml = Path.Combine(m_strDir, "source.eml");
            objMessage.WriteTo(strEml);
            return new Mail { m_strEMLFilePath = strEml };
        }

        private static MsgReader.Outlook.Storage.Message ReadMsg(string p_strPath)
        {
            return new MsgReader.Outlook.Storage.Message(p_strPath);
        }

        [Fact]
        public void ConvertsTheMailsEmlToEmlAndMsg_AndHashesIt()
        {
            Mail objMail = WriteEmlMail();
            var objManipulator = new MailManipulator();
            string strEml = Path.Combine(m_strDir, "out.eml"), strMsg = Path.Combine(m_strDir, "out.msg");

            Assert.True(objManipulator.convertEmailItemToEml(ref objMail, strEml, strEml));
            Assert.Equal(File.ReadAllBytes(objMail.m_strEMLFilePath), File.ReadAllBytes(strEml));

            Assert.True(objManipulator.convertEmailItemToMsg(ref objMail, strMsg, strMsg));
            using (var objMsg = ReadMsg(strMsg))
            {
                Assert.Equal("Quarterly report", objMsg.Subject);
                Assert.Contains("Hello body", objMsg.BodyText);
                var objAttachment = Assert.Single(objMsg.Attachments.OfType<MsgReader.Outlook.Storage.Attachment>());
                Assert.Equal("report.txt", objAttachment.FileName);
                Assert.Equal("attached text", System.Text.Encoding.ASCII.GetString(objAttachment.Data));
            }

            using (var objMD5 = System.Security.Cryptography.MD5.Create())
                Assert.Equal(BitConverter.ToString(objMD5.ComputeHash(File.ReadAllBytes(objMail.m_strEMLFilePath))).Replace("-", ""),
                    objManipulator.GetMD5Value(objMail));
        }

        [Fact]
        public void MailWithoutEml_IsComposedFromItsProperties()
        {
            var objMail = new Mail
            {
                Subject = "Attached mail", SenderName = "Ann", SenderEmailAddress = "ann@example.com",
                To = "bob@example.com; carl@example.com", Body = "inner body",
                Attachments = new ArrayList { new Attachment { FileName = "a.bin", AsArray = new byte[] { 1, 2, 3 } } }
            };
            string strMsg = Path.Combine(m_strDir, "inner.msg");

            Assert.True(new MailManipulator().convertEmailItemToMsg(ref objMail, strMsg, m_strDir));
            using (var objMsg = ReadMsg(strMsg))
            {
                Assert.Equal("Attached mail", objMsg.Subject);
                Assert.Equal(2, objMsg.Recipients.Count);
                Assert.Equal(new byte[] { 1, 2, 3 }, Assert.Single(objMsg.Attachments.OfType<MsgReader.Outlook.Storage.Attachment>()).Data);
            }
        }
    }
}
