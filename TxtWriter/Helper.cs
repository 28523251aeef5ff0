/*
 * Holds fixed lists of column names for appointment, journal, contact, note and task items, plus
 * helpers that a text writer uses to turn message items into files. The helpers are independent:
 * they clean file names, fold backslashes in paths, find a free numbered file path, convert an
 * HTML or RTF body to plain text, join attachment names, and map numeric priority and importance
 * codes to labels. The only instance state is the name lists, which the constructor fills once.
 * Apart from the constructor and FoldDoubledBackslashes, each method catches any exception, logs
 * it through Message.m_objLogger with its stack trace, and returns a fallback value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TORTEZA.SysMessagingItems;
using System.Text.RegularExpressions;
using log4net;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace TxtWriter
{
    /// <summary>
    /// The name lists are the only instance state, and no method in this class changes them after
    /// construction. Each method carries NoInlining, so the JIT keeps it as its own frame and it
    /// appears by name in logged stack traces.
    /// </summary>
    public class Helper
    {

        /// <summary>
        /// Prefix for error log entries, written as "Helper-&gt;functionName :: ". The
        /// initializers, getPriority and getImportance use this constant; the other methods write
        /// the literal "Helper-&gt;" instead.
        /// </summary>
        public const string CLASS_NAME = "Helper";
        /// <summary>
        /// No method in this class assigns this field anything but null, so it is still null after
        /// construction, and code that reads it must handle null.
        /// </summary>
        internal List<String> m_ObjMailList;
        /// <summary>
        /// Each list keeps its names in the order they were added. The lists are internal, so other
        /// code in the same assembly can read them or change them.
        /// </summary>
        internal List<String> m_ObjAppointmentList;
        internal List<String> m_ObjJournalList;
        internal List<String> m_ObjContactList;
        internal List<String> m_ObjNotesList;
        internal List<String> m_ObjTaskList;

        /// <summary>
        /// Default Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Helper()
        {
            // Logs entry before any list exists. Nothing in the constructor catches exceptions, so
            // a failure here stops construction.
            Message.m_objLogger.Debug(Constants.DEBUG_ENTERED_SUB);

            // The fields are already null by default. After the five calls below, only
            // m_ObjMailList is still null.
            m_ObjMailList = null;
            m_ObjAppointmentList = null;
            m_ObjJournalList = null;
            m_ObjContactList = null;
            m_ObjNotesList = null;
            m_ObjTaskList = null;

            // Each initializer creates a fresh list and catches its own errors. A failure in one
            // is logged and the remaining calls still run, and the order of the calls does not
            // change any list's contents.
            initializeAppointmentList();
            initializeJournalList();
            initializeContactList();
            initializeNotesList();
            initializeTaskList();
        }

        /// <summary>
        /// This function will initialize the Task List.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void initializeTaskList()
        {
            // Used only to name this method in the error log.
            string strFunctionName = "initializeTaskList";

            try
            {
                // The list is created before anything is added. If an Add threw, the field would
                // keep the entries added so far rather than being null.
                m_ObjTaskList = new List<String>();
                // The list holds 36 names. Inserting a name shifts the position of every name
                // after it, so append new names where the order must stay stable.
                m_ObjTaskList.Add("Subject");
                m_ObjTaskList.Add("SenderEmailAddress");
                m_ObjTaskList.Add("SentOn");
                m_ObjTaskList.Add("Optional Attendees");
                m_ObjTaskList.Add("FYI");
                m_ObjTaskList.Add("Owner");
                m_ObjTaskList.Add("RequiredAttendees");
                m_ObjTaskList.Add("StartDate");
                m_ObjTaskList.Add("EndDate");
                m_ObjTaskList.Add("DueDate");
                m_ObjTaskList.Add("UnRead");
                m_ObjTaskList.Add("IsRecurring");
                m_ObjTaskList.Add("ReceivedTime");
                m_ObjTaskList.Add("CreationTime");
                m_ObjTaskList.Add("LastModificationTime");
                m_ObjTaskList.Add("Status");
                m_ObjTaskList.Add("MailNotificationRecipients");
                m_ObjTaskList.Add("RecurrenceType");
                m_ObjTaskList.Add("Priority");
                m_ObjTaskList.Add("Sign");
                m_ObjTaskList.Add("Encrypt");
                m_ObjTaskList.Add("ReturnReceipt");
                m_ObjTaskList.Add("MarkPrivate");
                m_ObjTaskList.Add("Delivery Report");
                m_ObjTaskList.Add("DeliveryPriority");
                m_ObjTaskList.Add("PreventCounter");
                m_ObjTaskList.Add("PreventDelegate");
                m_ObjTaskList.Add("NotifyMe");
                m_ObjTaskList.Add("BillingInformation");
                m_ObjTaskList.Add("Mileage");
                m_ObjTaskList.Add("Categories");
                m_ObjTaskList.Add("Body");
                m_ObjTaskList.Add("HTMLBody");
                m_ObjTaskList.Add("RTFBody");
                m_ObjTaskList.Add("AttachmentPath");
                m_ObjTaskList.Add("AbsoluteFilePath");
            }
            catch (Exception _Ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + strFunctionName + " :: ", _Ex);
                Message.m_objLogger.Error("StackTrace :: " + _Ex.StackTrace);
            }
        }

        /// <summary>
        ///  This function will initialize Notes List.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void initializeNotesList()
        {
            string strFunctionName = "initializeNotesList";

            try
            {
                // The notes list holds 11 names. The blank lines group the sender and addressing
                // names, then the attachment name, then subject and body names.
                m_ObjNotesList = new List<String>();
                m_ObjNotesList.Add("SenderEmailAddress");
                m_ObjNotesList.Add("SentOn");

                m_ObjNotesList.Add("To");
                m_ObjNotesList.Add("CC");
                m_ObjNotesList.Add("BCC");
                m_ObjNotesList.Add("Attachments");

                m_ObjNotesList.Add("Subject");
                m_ObjNotesList.Add("Categories");
                m_ObjNotesList.Add("Body");
                m_ObjNotesList.Add("HTMLBody");
                m_ObjNotesList.Add("RTFBody");
            }
            catch (Exception _Ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + strFunctionName + " :: ", _Ex);
                Message.m_objLogger.Error("StackTrace :: " + _Ex.StackTrace);
            }
        }

        /// <summary>
        /// This function will initialize Contact List.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void initializeContactList()
        {
            string strFunctionName = "initializeContactList";

            try
            {
                // The contact list holds 86 names. Grouped names such as Address1 through Address3
                // each keep their sub-fields together in a fixed order.
                m_ObjContactList = new List<String>();
                m_ObjContactList.Add("FullName");
                m_ObjContactList.Add("ShortName");
                m_ObjContactList.Add("Title");
                m_ObjContactList.Add("FirstName");
                m_ObjContactList.Add("MiddleName");
                m_ObjContactList.Add("LastName");
                m_ObjContactList.Add("Suffix");
                m_ObjContactList.Add("PhoneticName");
                m_ObjContactList.Add("AssistantName");
                m_ObjContactList.Add("Anniversary");
                m_ObjContactList.Add("Birthday");
                m_ObjContactList.Add("EmailAddress1");
                m_ObjContactList.Add("EmailAddress2");
                m_ObjContactList.Add("EmailAddress3");

                //new columns
                m_ObjContactList.Add("EmailAddress4");
                m_ObjContactList.Add("EmailAddress5");
                m_ObjContactList.Add("Internetfreebusyaddress");

                m_ObjContactList.Add("PhoneNumber1");
                m_ObjContactList.Add("PhoneNumber2");
                m_ObjContactList.Add("PhoneNumber3");
                m_ObjContactList.Add("PhoneNumber4");
                m_ObjContactList.Add("PhoneNumber5");
                m_ObjContactList.Add("PhoneNumber6");

                //new columns
                m_ObjContactList.Add("PhoneNumber7");
                m_ObjContactList.Add("PhoneNumber8");
                m_ObjContactList.Add("PhoneNumber9");
                m_ObjContactList.Add("PhoneNumber10");

                m_ObjContactList.Add("Address1");
                m_ObjContactList.Add("Address1PostalCode");
                m_ObjContactList.Add("Address1PostOfficeBox");
                m_ObjContactList.Add("Address1CountryCode");
                m_ObjContactList.Add("Address1Country");
                m_ObjContactList.Add("Address1State");
                m_ObjContactList.Add("Address1City");
                m_ObjContactList.Add("Address1Street");
                m_ObjContactList.Add("Address2");
                m_ObjContactList.Add("Address2PostalCode");
                m_ObjContactList.Add("Address2PostOfficeBox");

                //new colmns
                m_ObjContactList.Add("Address2Country");
                m_ObjContactList.Add("Address2State");
                m_ObjContactList.Add("Address2City");
                m_ObjContactList.Add("Address2Street");

                m_ObjContactList.Add("Address3");
                m_ObjContactList.Add("Address3PostalCode");
                m_ObjContactList.Add("Address3PostOfficeBox");

                //new columns
                m_ObjContactList.Add("Address3Country");
                m_ObjContactList.Add("Address3State");
                m_ObjContactList.Add("Address3City");
                m_ObjContactList.Add("Address3Street");

                m_ObjContactList.Add("PrimaryAddress");
                m_ObjContactList.Add("PrimaryTelephoneNumber");
                m_ObjContactList.Add("HTMLBody");
                m_ObjContactList.Add("RTFBody");
                m_ObjContactList.Add("Body");
                m_ObjContactList.Add("Categories");
                m_ObjContactList.Add("Children");
                m_ObjContactList.Add("MailDomain");
                m_ObjContactList.Add("MessagingID");

                m_ObjContactList.Add("CreationTime");
                m_ObjContactList.Add("LastModificationTime");
                m_ObjContactList.Add("Location");

                m_ObjContactList.Add("CompanyName");
                m_ObjContactList.Add("JobTitle");
                m_ObjContactList.Add("ManagerName");
                m_ObjContactList.Add("Department");
                m_ObjContactList.Add("Size(bytes)");
                m_ObjContactList.Add("Spouse");
                m_ObjContactList.Add("WebPage");

                m_ObjContactList.Add("Custom1");
                m_ObjContactList.Add("Custom2");
                m_ObjContactList.Add("Custom3");
                m_ObjContactList.Add("Companies");
                m_ObjContactList.Add("Hobby");
                m_ObjContactList.Add("AddressCountryCode");
                m_ObjContactList.Add("BillingInformation");
                m_ObjContactList.Add("MailingAddress");
                m_ObjContactList.Add("OfficeLocation");
                m_ObjContactList.Add("TimeZone");
                m_ObjContactList.Add("certificate");
                m_ObjContactList.Add("FlatNameKey");
                m_ObjContactList.Add("Blogsite");
                m_ObjContactList.Add("Briefcase");
                m_ObjContactList.Add("Logo");
                m_ObjContactList.Add("Confidential");


                m_ObjContactList.Add("AttachmentPath");
                m_ObjContactList.Add("AbsoluteFilePath");
            }
            catch (Exception _Ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + strFunctionName + " :: ", _Ex);
                Message.m_objLogger.Error("StackTrace :: " + _Ex.StackTrace);
            }
        }

        /// <summary>
        /// This function will initialize Journal List.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void initializeJournalList()
        {
            string strFunctionName = "initializeMailList";

            try
            {
                // The journal list holds 15 names, in the order added.
                m_ObjJournalList = new List<String>();
                m_ObjJournalList.Add("SenderEmailAddress");
                m_ObjJournalList.Add("SentOn");
                m_ObjJournalList.Add("To");
                m_ObjJournalList.Add("CC");
                m_ObjJournalList.Add("BCC");
                m_ObjJournalList.Add("Subject");
                m_ObjJournalList.Add("Type");
                m_ObjJournalList.Add("Companies");
                m_ObjJournalList.Add("StartDate");
                m_ObjJournalList.Add("Duration");
                m_ObjJournalList.Add("Categories");
                m_ObjJournalList.Add("Attachments");
                m_ObjJournalList.Add("Body");
                m_ObjJournalList.Add("HTMLBody");
                m_ObjJournalList.Add("RTFBody");
            }
            catch (Exception _Ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + strFunctionName + " :: ", _Ex);
                Message.m_objLogger.Error("StackTrace :: " + _Ex.StackTrace);
            }
        }

        /// <summary>
        /// This function will initialize Appointment List.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void initializeAppointmentList()
        {
            string strFunctionName = "initializeMailList";

            try
            {
                // The appointment list holds 39 names. The three body forms come last.
                m_ObjAppointmentList = new List<String>();
                m_ObjAppointmentList.Add("Subject");
                m_ObjAppointmentList.Add("Start");
                m_ObjAppointmentList.Add("End");
                m_ObjAppointmentList.Add("CreationTime");
                m_ObjAppointmentList.Add("LastModificationTime");
                m_ObjAppointmentList.Add("Organizer");
                m_ObjAppointmentList.Add("RequiredAttendees");
                m_ObjAppointmentList.Add("OptionalAttendees");
                m_ObjAppointmentList.Add("CC");
                m_ObjAppointmentList.Add("BCC");
                m_ObjAppointmentList.Add("AppointmentType");
                m_ObjAppointmentList.Add("RecurrenceType");
                m_ObjAppointmentList.Add("RecurrenceString");
                m_ObjAppointmentList.Add("ConferenceURL");
                m_ObjAppointmentList.Add("StartTimeZone");
                m_ObjAppointmentList.Add("EndTimeZone");
                m_ObjAppointmentList.Add("Location");
                m_ObjAppointmentList.Add("Categories");
                m_ObjAppointmentList.Add("MeetingRoomName");
                m_ObjAppointmentList.Add("MeetingPassword");
                m_ObjAppointmentList.Add("CallInInformation");
                m_ObjAppointmentList.Add("RoomToReserve");
                m_ObjAppointmentList.Add("Resources");
                m_ObjAppointmentList.Add("Importance");
                m_ObjAppointmentList.Add("MarkAvailable");
                m_ObjAppointmentList.Add("MarkPrivate");
                m_ObjAppointmentList.Add("NotifyMe");
                m_ObjAppointmentList.Add("Sign");
                m_ObjAppointmentList.Add("SenderEmailAddress");
                m_ObjAppointmentList.Add("DeliveryReport");
                m_ObjAppointmentList.Add("DeliveryPriority");
                m_ObjAppointmentList.Add("Encrypt");
                m_ObjAppointmentList.Add("ReturnReceipt");
                m_ObjAppointmentList.Add("PreventCounter");
                m_ObjAppointmentList.Add("PreventDelegate");

                m_ObjAppointmentList.Add("AllDayEvent");

                m_ObjAppointmentList.Add("Body");
                m_ObjAppointmentList.Add("HTMLBody");
                m_ObjAppointmentList.Add("RTFBody");

            }
            catch (Exception _Ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + strFunctionName + " :: ", _Ex);
                Message.m_objLogger.Error("StackTrace :: " + _Ex.StackTrace);
            }
        }

        /// <summary>
        /// Remove the invlaid char form the file name
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            String strFileName = filename;
            // Null input makes the first Replace throw NullReferenceException, which is caught and
            // logged, and null is returned.
            try
            {
                // The set of invalid characters comes from the platform. On Windows it includes
                // characters such as / : * ? and control characters, so "Re: a/b?" becomes "Re_
                // a_b_".
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                {
                    strFileName = strFileName.Replace(c, '_');
                }
                // Also where the platform allows '\' in names, and a name of dots only, so the name
                // never adds or climbs a folder level.
                strFileName = strFileName.Replace('\\', '_');
                // A name of dots only, such as "..", trims to nothing and becomes "__". A name
                // like "a." is left alone. An empty name also trims to length zero, but Replace
                // changes nothing, so "" comes back as "".
                if (strFileName.Trim('.').Length == 0)
                    strFileName = strFileName.Replace('.', '_');
            }
            catch (Exception _Ex)
            {
                Message.m_objLogger.Error("Helper->RemoveInvalidCharsFromFileName :: ", _Ex);
                Message.m_objLogger.Error("StackTrace :: " + _Ex.StackTrace);
            }
            // Returns the cleaned name, or whatever was built before an exception interrupted the
            // replacements.
            return strFileName;
        }

        /// <summary>
        /// Folds doubled backslashes after the first character to one, so a network share path
        /// keeps its leading "\\".
        /// </summary>
        public string FoldDoubledBackslashes(string p_strPath)
        {
            // Trace: @"\\srv\\share\\f" keeps its first "\", and the rest, @"\srv\\share\\f",
            // folds to @"\srv\share\f", giving @"\\srv\share\f". Replace makes a single
            // left-to-right pass without overlaps, so a run of three or four backslashes becomes
            // two. Null or empty input throws, because nothing here catches.
            return p_strPath.Substring(0, 1) + p_strPath.Substring(1).Replace(@"\\", @"\");
        }

        /// <summary>
        /// This function will check to see, if a eml file exist with same name.
        /// if a file with sam name exist then, we create a file with increment index.
        /// </summary>
        /// <param name="p_strFilePath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string CreateNewFileIfFileExistAlready(String p_strFilePath)
        {
            string directory = string.Empty;
            string strFileName = string.Empty;
            string extension = string.Empty;

            int i = 1;
            try
            {
                // The parts are split once from the original path, so every candidate is built
                // from the original stem: "a(1).txt", then "a(2).txt", never "a(1)(2).txt".
                strFileName = Path.GetFileNameWithoutExtension(p_strFilePath);
                directory = Path.GetDirectoryName(p_strFilePath);
                extension = Path.GetExtension(p_strFilePath);

                // Stops at the first path that does not exist. It only checks existence and
                // creates no file. If the input path is free, it is returned unchanged, and a null
                // path also comes back as null, since File.Exists(null) is false.
                while (System.IO.File.Exists(p_strFilePath))
                {
                    // Post-increment makes the first candidate use 1. The parts are joined with a
                    // literal backslash, not Path.Combine.
                    p_strFilePath = directory + "\\" + strFileName + "(" + (i++) + ")" + extension;
                }
            }
            catch (Exception _Ex)
            {
                Message.m_objLogger.Error("Helper->CreateNewFileIsFileExistAlready :: ", _Ex);
                Message.m_objLogger.Error("StackTrace :: " + _Ex.StackTrace);
            }
            return p_strFilePath;
        }

        /// <summary>
        /// This function will extract the HTML or RTF Body to text.
        /// </summary>
        /// <param name="p_strBody"></param>
        /// <param name="p_strTempPath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getHtmlBodyToTxtFormat(string p_strBody, string p_strTempPath, string p_strInputFileExt)
        {
            String strMessageTxt = string.Empty;
            string strHtmlPath = string.Empty;
            string strRtfPath = string.Empty;

            try
            {
                // This is an exact, case-sensitive comparison against the Message constants. Any
                // other extension leaves the result as the empty string.
                if (p_strInputFileExt == Message.HtmlFileExtension)
                {
                    strMessageTxt = convertHTMLtoText(p_strBody);
                }
                else if (p_strInputFileExt == Message.RtfFileExtension)
                {
                    using (RichTextBox rtxtBody = new RichTextBox())
                    {
                        // Setting Rtf parses the text. Input that is not valid RTF throws, and the
                        // catch below logs it and returns the empty string. The using block
                        // disposes the control once its plain Text has been read.
                        rtxtBody.Rtf = p_strBody;
                        strMessageTxt = rtxtBody.Text;
                    }
                }
            }
            catch (Exception _Ex)
            {
                Message.m_objLogger.Error("Helper->getHtmlBodyToTxtFormat :: ", _Ex);
                Message.m_objLogger.Error("StackTrace :: " + _Ex.StackTrace);
            }
            finally
            {
                if (File.Exists(strHtmlPath)) File.Delete(strHtmlPath);
                if (File.Exists(strRtfPath)) File.Delete(strRtfPath);
            }
            return strMessageTxt;
        }

        /// <summary>
        /// remove html tag from the given HTML string.
        /// </summary>
        /// <param name="p_source"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private String convertHTMLtoText(string p_source)
        {
            String strFunctioName = "StripHTML";
            try
            {

                String result;

                // Remove HTML Development formatting
                // Replace line breaks with space
                // because browsers inserts space

                result = p_source.Replace("\r", " ");

                // Replace line breaks with space
                // because browsers inserts space

                result = result.Replace("\n", " ");

                // Remove step-formatting

                result = result.Replace("\t", string.Empty);

                // Remove repeating speces becuase browsers ignore them

                result = Regex.Replace(result, @"( )+", " ");
                // Remove the header (prepare first by clearing attributes)
                result = Regex.Replace(result, @"<( )*head([^>])*>", "<head>",
                RegexOptions.IgnoreCase);
                // The closing tag is normalised so that forms like "</ HEAD >" become the exact
                // "</head>" that the next pattern looks for.
                result = Regex.Replace(result, @"(<( )*(/)( )*head( )*>)", "</head>",
                RegexOptions.IgnoreCase);
                // Carriage returns and newlines were turned into spaces above, so "." can match
                // across what were separate lines. The greedy ".*" removes everything from the
                // first "<head>" to the last "</head>".
                result = Regex.Replace(result, @"(<head>).*(</head>)", string.Empty,
                RegexOptions.IgnoreCase);// Remove all scripts (prepare first by clearing attributes)
                // Scripts get the same three steps as the header: bare opening tag, bare closing
                // tag, then removal of the whole span.
                result = Regex.Replace(result, @"<( )*script([^>])*>", "<script>",
                RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"(<( )*(/)( )*script( )*>)", "</script>",
                RegexOptions.IgnoreCase);

                result = Regex.Replace(result, @"(<script>).*(</script>)", string.Empty,
                RegexOptions.IgnoreCase);

                // remove all styles (prepare first by clearing attributes)

                result = Regex.Replace(result, @"<( )*style([^>])*>", "<style>",
                RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"(<( )*(/)( )*style( )*>)", "</style>",
                RegexOptions.IgnoreCase);

                // Style blocks are removed before the generic tag strip below. Otherwise their
                // tags would go but their CSS text would remain in the output.
                result = Regex.Replace(result, @"(<style>).*(</style>)", string.Empty,
                RegexOptions.IgnoreCase);

                // insert tabs in spaces of <td> tags

                result = Regex.Replace(result, @"<( )*td([^>])*>", "\t",
                RegexOptions.IgnoreCase);

                // insert line breaks in places of <BR> and <LI> tags

                result = Regex.Replace(result, @"<( )*br( )*>", "\r",
                RegexOptions.IgnoreCase);
                // Only bare forms such as "<br>" or "< li >" match these two patterns. Any other
                // form of these tags is removed by the generic tag strip, with no break inserted.
                result = Regex.Replace(result, @"<( )*li( )*>", "\r",
                RegexOptions.IgnoreCase);

                // insert line paragraphs (double line breaks) in place
                // if <P>, <DIV> and <TR> tags

                result = Regex.Replace(result, @"<( )*div([^>])*>", "\r\r",
                RegexOptions.IgnoreCase);
                // Table rows and blocks become blank-line breaks, and cells became tabs above, so
                // a table comes out as tab-separated lines.
                result = Regex.Replace(result, @"<( )*tr([^>])*>", "\r\r",
                RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"<( )*p([^>])*>", "\r\r",
                RegexOptions.IgnoreCase);

                // Remove remaining tags like <a>, links, images,
                // comments etc - anything that's enclosed inside < >

                result = Regex.Replace(result, @"<[^>]*>", string.Empty,
                RegexOptions.IgnoreCase);

                // replace special characters:

                result = Regex.Replace(result, @"&nbsp;", " ",
                RegexOptions.IgnoreCase);

                // Entities are decoded only after all tags were stripped. So "&lt;b&gt;" in the
                // source ends up as the literal text "<b>" and is not removed as a tag.
                result = Regex.Replace(result, @"&bull;", " * ",
                RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&lsaquo;", "<",
                RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&rsaquo;", ">",
                RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&trade;", "(tm)",
                RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&frasl;", "/",
                RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&lt;", "<",
                RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&gt;", ">",
                RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&copy;", "(c)",
                RegexOptions.IgnoreCase);
                // Any entity still left is dropped by the next pattern when it has 2 to 6
                // characters between "&" and ";". For example, "A &amp; B" becomes "A  B".
                result = Regex.Replace(result, @"&reg;", "(r)",
                RegexOptions.IgnoreCase);
                // Remove all others.

                result = Regex.Replace(result, @"&(.{2,6});", string.Empty,
                RegexOptions.IgnoreCase);

                // make line breaking consistent

                result = result.Replace("\n", "\r");

                // Remove extra line breaks and tabs:
                // replace over 2 breaks with 2 and over 4 tabs with 4.
                // Prepare first to remove any whitespaces inbetween
                // the escaped characters and remove redundant tabs inbetween

                result = Regex.Replace(result, "(\r)( )+(\r)", "\r\r",
                RegexOptions.IgnoreCase);
                // By now every line break is a bare "\r", because all "\n" became "\r". These
                // passes remove spaces between breaks and tabs, so the later collapse loop sees
                // unbroken runs.
                result = Regex.Replace(result, "(\t)( )+(\t)", "\t\t",
                RegexOptions.IgnoreCase);
                result = Regex.Replace(result, "(\t)( )+(\r)", "\t\r",
                RegexOptions.IgnoreCase);
                result = Regex.Replace(result, "(\r)( )+(\t)", "\r\t",
                RegexOptions.IgnoreCase);
                // Tabs standing alone between two breaks are dropped, so an empty table cell line
                // becomes a blank line.
                result = Regex.Replace(result, "(\r)(\t)+(\r)", "\r\r",
                RegexOptions.IgnoreCase);
                // Any run of tabs right after a break is cut to one tab.
                result = Regex.Replace(result, "(\r)(\t)+", "\r\t",
                RegexOptions.IgnoreCase);

                // Remove redundant tabs

                string breaks = "\r\r\r";
                // The patterns start one longer than the limits: three breaks are cut to two, and
                // five tabs are cut to four.
                string tabs = "\t\t\t\t\t";
                // The loop condition reads the current, shrinking length on each pass, and each
                // pass lengthens both patterns by one. Each pass scans the whole string, so the
                // cost grows with the square of the length.
                for (int index = 0; index < result.Length; index++)
                {
                    // Trace for five "\r": pass one replaces the first three with two and leaves
                    // two, giving four. Pass two's four-break pattern then cuts them to two. Tab
                    // runs are capped at four in the same way.
                    result = result.Replace(breaks, "\r\r");
                    result = result.Replace(tabs, "\t\t\t\t");
                    breaks += "\r";
                    tabs += "\t";
                }

                return result;
            }
            catch (Exception _Ex)
            {
                Message.m_objLogger.Error("Helper->" + strFunctioName + " :: ", _Ex);
                Message.m_objLogger.Error("StackTrace :: " + _Ex.StackTrace);
                // On any error, the input is returned unchanged, so the caller gets the raw HTML.
                // Null input gives null.
                return p_source;
            }
        }

        /// <summary>
        /// This function will return all attachment in a msg file.
        /// </summary>
        /// <param name="genericMessageItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getAttchmentName(GenericMessageItem genericMessageItem)
        {
            // Stays empty when the item has no attachments.
            string strAttachmentName = string.Empty;

            try
            {
                // Each name is followed by "; ", including the last one. For example, two
                // attachments give "a.pdf; b.eml; ".
                foreach (Attachment _objAttachment in genericMessageItem.Attachments)
                {
                    try
                    {
                        // "report.pdf" is kept as it is. "Notes" with Extension ".txt" gives
                        // "Notes.txt", because Extension is appended directly with no dot added.
                        // "Notes" with a null Extension gives "Notes.eml".
                        if (Path.HasExtension(_objAttachment.FileName))
                            strAttachmentName += _objAttachment.FileName + "; ";
                        else if (_objAttachment.Extension != null)
                            strAttachmentName += _objAttachment.FileName + _objAttachment.Extension + "; ";
                        else
                            strAttachmentName += _objAttachment.FileName + ".eml; ";
                    }
                    catch (Exception)
                    {
                        // If any check for one attachment throws, its bare FileName is used and
                        // the loop moves on to the next attachment.
                        strAttachmentName += _objAttachment.FileName + "; ";
                    }
                }
            }
            catch (Exception _Ex)
            {
                // A null item, null Attachments or a failed enumeration lands here, and the names
                // collected so far are returned.
                Message.m_objLogger.Error("Helper->getAttchmentName :: ", _Ex);
                Message.m_objLogger.Error("StackTrace :: " + _Ex.StackTrace);
            }
            return strAttachmentName;
        }

        /// <summary>
        /// This function will return string contains priority against HEX value given.
        /// </summary>
        /// <param name="p_PriorityValue"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal String getPriority(String p_PriorityValue)
        {
            string strFunctionName = "getPriority";
            string strParsedPriority = string.Empty;

            try
            {
                // These are exact string matches: "-1" gives Low, "0" gives Medium and "1" gives
                // High. Anything else, including null, "2" or " 1", gives the empty string.
                if (p_PriorityValue == "-1") strParsedPriority = Priority.Low.ToString();
                else if (p_PriorityValue == "0") strParsedPriority = Priority.Medium.ToString();
                else if (p_PriorityValue == "1") strParsedPriority = Priority.High.ToString();
            }
            catch (Exception _Ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + strFunctionName + " :: ", _Ex);
                Message.m_objLogger.Error("StackTrace :: " + _Ex.StackTrace);
            }
            return strParsedPriority;
        }

        /// <summary>
        /// Extract the importance  value from recieved value
        /// </summary>
        /// <param name="p_PriorityValue"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string getImportance(string p_PriorityValue)
        {
            string strFunctionName = "getImportance";
            string strImportance = string.Empty;

            try
            {
                // This scale is shifted by one from getPriority: "0" gives Low, "1" gives Medium
                // and "2" gives High. The same "0" therefore means Medium in getPriority but Low
                // here, so the method must match where the value came from.
                if (p_PriorityValue == "0") strImportance = Priority.Low.ToString();
                else if (p_PriorityValue == "1") strImportance = Priority.Medium.ToString();
                else if (p_PriorityValue == "2") strImportance = Priority.High.ToString();
            }
            catch (Exception _Ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + strFunctionName + " :: ", _Ex);
                Message.m_objLogger.Error("StackTrace :: " + _Ex.StackTrace);
            }
            return strImportance;
        }
    }
}
