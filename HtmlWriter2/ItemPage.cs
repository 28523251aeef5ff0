using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;
using TORTEZA.SysMessagingItems;

namespace HtmlWriter2
{
    /// <summary>
    /// What a page of an item shows: its title, its fields (label, value), its body and its
    /// attachments. A mail whose properties lack a body or attachments takes them from its .eml.
    /// </summary>
    public static class ItemPage
    {
        #region Field lists
        // "Label:Property"; a bare property name is its own label, split at capitals.
        private static readonly string[] MAIL = { "From:SenderName", "Sent:SentOn", "To", "Cc:CC", "Bcc:BCC", "Subject" };
        private static readonly string[] APPOINTMENT = { "Subject", "Location", "Start", "End", "All day event:AllDayEvent", "Organizer",
            "RequiredAttendees", "OptionalAttendees", "Recurrence:RecurrenceString", "Categories" };
        private static readonly string[] TASK = { "Subject", "StartDate", "DueDate", "Complete", "DateCompleted", "PercentComplete", "Owner", "Categories" };
        private static readonly string[] CONTACT = { "FullName", "FileAs", "CompanyName", "JobTitle", "Department", "E-mail:Email1Address",
            "E-mail 2:Email2Address", "E-mail 3:Email3Address", "Business phone:BusinessTelephoneNumber", "Home phone:HomeTelephoneNumber",
            "Mobile phone:MobileTelephoneNumber", "Business fax:BusinessFaxNumber", "BusinessAddress", "HomeAddress", "HomeAddressStreet",
            "HomeAddressCity", "HomeAddressPostalCode", "HomeAddressCountry", "WebPage", "Birthday", "Anniversary" };
        private static readonly string[] SKIP = { "Size", "IsDeleted", "SourceFilePath", "Body", "HTMLBody", "RTFBody", "MD5", "SHA1", "SHA256" };
        #endregion

        #region Public methods
        public static string Title(GenericMessageItem p_objItem)
        {
            string strTitle = Value(p_objItem, "Subject");
            if (string.IsNullOrEmpty(strTitle)) strTitle = Value(p_objItem, "FullName");
            if (string.IsNullOrEmpty(strTitle)) strTitle = Value(p_objItem, "DLName");
            if (string.IsNullOrEmpty(strTitle)) strTitle = p_objItem is JournalItem ? "Journal entry" : string.Empty;
            return strTitle;
        }

        /// <summary>The item's filled fields in page order; kinds without a list show every filled
        /// plain property.</summary>
        public static List<KeyValuePair<string, string>> Fields(GenericMessageItem p_objItem)
        {
            string[] arrSpec = p_objItem is Mail ? MAIL : p_objItem is AppointmentItem ? APPOINTMENT : p_objItem is TaskItem ? TASK
                : p_objItem is ContactItem ? CONTACT
                : p_objItem.GetType().GetProperties().Where(p => !SKIP.Contains(p.Name) && IsPlain(p.PropertyType)).Select(p => p.Name).ToArray();
            List<KeyValuePair<string, string>> lstFields = new List<KeyValuePair<string, string>>();
            foreach (string strSpec in arrSpec)
            {
                string strProp = strSpec.Substring(strSpec.IndexOf(':') + 1);
                string strLabel = strSpec.Contains(':') ? strSpec.Substring(0, strSpec.IndexOf(':')) : Regex.Replace(strProp, "(?<=[a-z])(?=[A-Z])", " ");
                string strValue = Value(p_objItem, strProp);
                if (p_objItem is Mail && strProp == "SenderName")
                    strValue = (strValue + " <" + ((Mail)p_objItem).SenderEmailAddress + ">").Replace(" <>", "").Trim();
                if (!string.IsNullOrEmpty(strValue))
                    lstFields.Add(new KeyValuePair<string, string>(strLabel, strValue));
            }
            return lstFields;
        }

        /// <summary>The HTML body, or null when the item has only text.</summary>
        public static string BodyHtml(GenericMessageItem p_objItem)
        {
            string strHtml = Value(p_objItem, "HTMLBody");
            if (string.IsNullOrEmpty(strHtml) && string.IsNullOrEmpty(Value(p_objItem, "Body")) && Eml(p_objItem) != null)
                strHtml = Eml(p_objItem).HtmlBody;
            return string.IsNullOrEmpty(strHtml) ? null : strHtml;
        }

        /// <summary>The body as plain text (an HTML-only body with its tags taken out).</summary>
        public static string BodyText(GenericMessageItem p_objItem)
        {
            string strText = Value(p_objItem, "Body");
            if (string.IsNullOrEmpty(strText) && BodyHtml(p_objItem) != null)
                strText = HtmlToText(BodyHtml(p_objItem));
            if (string.IsNullOrEmpty(strText) && Eml(p_objItem) != null)
                strText = Eml(p_objItem).TextBody;
            return strText ?? string.Empty;
        }

        /// <summary>The internet header block of a mail's .eml (empty for other items).</summary>
        public static string InternetHeaders(GenericMessageItem p_objItem)
        {
            MimeMessage objMessage = Eml(p_objItem);
            return objMessage == null ? string.Empty : string.Join("\r\n", objMessage.Headers.Select(h => h.Field + ": " + h.Value));
        }

        public static Attachment[] Attachments(GenericMessageItem p_objItem)
        {
            Attachment[] arrAttachments = (p_objItem.Attachments ?? new ArrayList()).OfType<Attachment>().Where(a => a.AsArray != null).ToArray();
            if (arrAttachments.Length == 0 && Eml(p_objItem) != null)
                arrAttachments = Eml(p_objItem).Attachments.OfType<MimePart>().Select(p =>
                {
                    using (MemoryStream objStream = new MemoryStream())
                    {
                        p.Content.DecodeTo(objStream);
                        return new Attachment { FileName = p.FileName, DisplayName = p.FileName, AsArray = objStream.ToArray() };
                    }
                }).ToArray();
            return arrAttachments;
        }

        /// <summary>The attachment's file name, safe for a file system.</summary>
        public static string AttachmentName(Attachment p_objAttachment)
        {
            string strName = Path.GetFileName((p_objAttachment.FileName ?? p_objAttachment.DisplayName ?? "attachment").Replace('\\', '/'));
            foreach (char c in Path.GetInvalidFileNameChars().Concat(@":*?""<>|"))
                strName = strName.Replace(c, '_');
            return strName.Length == 0 ? "attachment" : strName;
        }

        /// <summary>A whole HTML page of the item; attachment links point at the given files.</summary>
        public static string ToHtml(GenericMessageItem p_objItem, bool p_bInternetHeaders, string[] p_strAttachmentLinks)
        {
            StringBuilder objHtml = new StringBuilder();
            string strTitle = WebUtility.HtmlEncode(Title(p_objItem));
            objHtml.Append("<!DOCTYPE html>\r\n<html><head><meta charset=\"utf-8\"><title>").Append(strTitle).Append("</title>\r\n")
                .Append("<style>body{font-family:Arial,sans-serif;font-size:10pt} th{text-align:left;vertical-align:top;padding-right:12px} pre{white-space:pre-wrap;font-family:inherit}</style></head>\r\n<body>\r\n")
                .Append("<h2>").Append(strTitle).Append("</h2>\r\n<table class=\"fields\">\r\n");
            foreach (KeyValuePair<string, string> objField in Fields(p_objItem))
                objHtml.Append("<tr><th>").Append(WebUtility.HtmlEncode(objField.Key)).Append(":</th><td>").Append(WebUtility.HtmlEncode(objField.Value)).Append("</td></tr>\r\n");
            if (p_strAttachmentLinks.Length > 0)
                objHtml.Append("<tr><th>Attachments:</th><td>").Append(string.Join("; ", p_strAttachmentLinks.Select(l =>
                    "<a href=\"" + WebUtility.HtmlEncode(Uri.EscapeUriString(l.Replace('\\', '/'))) + "\">" + WebUtility.HtmlEncode(Path.GetFileName(l.Replace('\\', '/'))) + "</a>"))).Append("</td></tr>\r\n");
            objHtml.Append("</table>\r\n");
            if (p_bInternetHeaders && p_objItem is Mail && InternetHeaders(p_objItem).Length > 0)
                objHtml.Append("<pre class=\"headers\">").Append(WebUtility.HtmlEncode(InternetHeaders(p_objItem))).Append("</pre>\r\n");
            objHtml.Append("<hr>\r\n<div class=\"body\">\r\n");
            string strHtmlBody = BodyHtml(p_objItem);
            if (strHtmlBody != null)
            {
                Match objBody = Regex.Match(strHtmlBody, @"<body[^>]*>(.*)</body>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                objHtml.Append(objBody.Success ? objBody.Groups[1].Value : strHtmlBody);
            }
            else
                objHtml.Append("<pre>").Append(WebUtility.HtmlEncode(BodyText(p_objItem))).Append("</pre>");
            return objHtml.Append("\r\n</div>\r\n</body></html>\r\n").ToString();
        }

        /// <summary>Text of an HTML fragment: blocks and breaks become new lines, tags go,
        /// entities are decoded.</summary>
        public static string HtmlToText(string p_strHtml)
        {
            string strText = Regex.Replace(p_strHtml, @"<(script|style|head)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            strText = Regex.Replace(strText, @"\s*\n\s*", " ");
            strText = Regex.Replace(strText, @"<(br|/p|/div|/tr|/li|/h\d)[^>]*>", "\n", RegexOptions.IgnoreCase);
            strText = WebUtility.HtmlDecode(Regex.Replace(strText, "<[^>]+>", ""));
            return Regex.Replace(strText, @"\n{3,}", "\n\n").Trim();
        }
        #endregion

        #region Private methods
        private static bool IsPlain(Type p_objType)
        {
            return p_objType == typeof(string) || p_objType == typeof(DateTime) || p_objType == typeof(bool) || p_objType == typeof(int);
        }

        /// <summary>A property's value as text; unset dates, false and empty give "".</summary>
        private static string Value(GenericMessageItem p_objItem, string p_strProperty)
        {
            PropertyInfo objProp = p_objItem == null ? null : p_objItem.GetType().GetProperty(p_strProperty);
            object objValue = objProp == null ? null : objProp.GetValue(p_objItem, null);
            if (objValue is DateTime)
                return (DateTime)objValue == DateTime.MinValue ? string.Empty : ((DateTime)objValue).ToString("yyyy-MM-dd HH:mm");
            if (objValue is bool)
                return (bool)objValue ? "Yes" : string.Empty;
            return Convert.ToString(objValue) ?? string.Empty;
        }

        [ThreadStatic] private static Tuple<Mail, MimeMessage> m_objLastEml;

        /// <summary>The mail's .eml, parsed once per mail; null for other items or without one.</summary>
        private static MimeMessage Eml(GenericMessageItem p_objItem)
        {
            Mail objMail = p_objItem as Mail;
            if (objMail == null || string.IsNullOrEmpty(objMail.m_strEMLFilePath) || !File.Exists(objMail.m_strEMLFilePath))
                return null;
            if (m_objLastEml == null || m_objLastEml.Item1 != objMail)
                m_objLastEml = Tuple.Create(objMail, MimeMessage.Load(objMail.m_strEMLFilePath));
            return m_objLastEml.Item2;
        }
        #endregion
    }
}
