/*
 * Converts one appointment item into iCalendar text: a VCALENDAR holding one VTIMEZONE and one
 * VEVENT. The three entry points run the same sequence of helper calls. Each helper reads the
 * appointment stored in m_objAppoitment and returns a fragment of property lines. AddItem and
 * str_CreateICSText write the text to a new .ics file chosen by saveICS, in two appends through
 * addToFile, while mainitem returns it as UTF-8 bytes and touches no disk. The appointment must be
 * set by a constructor, AddItem or mainitem before any helper runs, and most helpers catch and log
 * their own failures, so one bad field drops only its own line.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using TORTEZA.SysMessagingItems;
using Logger;
using TORTEZA.Writer;
using TORTEZA.MessagingHelper;
using ICSWriter;

namespace TORTEZA.ICSWriter
{
    /// <summary>
    /// Holds one appointment and turns it into calendar text; AddItem is its override of the
    /// item-writing call of the ICSWriter base. State lives in the instance fields m_objAppoitment,
    /// m_strIcsFileNameWithExt and METHOD_NAME between calls, so two conversions running at the
    /// same time on one instance would overwrite each other's appointment.
    /// </summary>
    public class ConvertToICS : ICSWriter
    {
        /// <summary>
        /// The appointment that every get* helper reads. The helpers take no parameter for it and
        /// several dereference it without a null check, so each entry point tests it for null first
        /// and throws ObjectNull otherwise.
        /// </summary>
        private AppointmentItem m_objAppoitment = null;
        /// <summary>
        /// Optional name from the second constructor. When set, saveICS treats the destination as a
        /// folder and creates the file inside it under this name with ".ics" appended; when empty,
        /// the destination string itself becomes the file path.
        /// </summary>
        private String m_strIcsFileNameWithExt = "";
        //for file saving purpose only

        public GenericMessageItem objGenericMsgItem = null;

        /// <summary>
        /// The logger is static, so all instances share one log.
        /// </summary>
        static public ExceptionLogger m_objLogFile = new ExceptionLogger("TORTEZA.OLMReader");
        /// <summary>
        /// Class label passed as the first argument of every LogError call in this class.
        /// </summary>
        public String CLASS_NAME = "ZipFile Class";
        /// <summary>
        /// Method label for log entries. Each method overwrites this shared instance field when it
        /// starts and nothing restores it, so a log entry written by a caller after a helper has
        /// run carries the helper's label.
        /// </summary>
        public String METHOD_NAME = String.Empty;
        #region constructor

        /// <summary>
        /// Stores the appointment for str_CreateICSText and leaves the file name empty, so saveICS
        /// derives the whole path from the destination string alone.
        /// </summary>
        public ConvertToICS(AppointmentItem p_objAppoitment)
        {
            this.METHOD_NAME = "ConvertToICS";
            try
            {
                // A null appointment is rejected with ObjectNull. That exception is rethrown so
                // the caller sees it, while any other exception is only logged.
                if (p_objAppoitment != null)
                {
                    this.m_objAppoitment = p_objAppoitment;
                }
                else
                {
                    throw new ICSWriterException(ICSErrorCode.ObjectNull);
                }
            }
            catch (ICSWriterException objEx)
            {
                throw objEx;
            }
            catch (System.Exception objException)
            {
                // Message and stack trace go into two separate log entries under the same labels;
                // the catches in this class that log text follow this two-entry pattern.
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS class -> ConvertToICS() : " + objException.Message);
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Strace :: " + objException.StackTrace);
            }
        }

        /// <summary>
        /// This constructor leaves the appointment null. str_CreateICSText then throws ObjectNull,
        /// while AddItem and mainitem take their appointment as an argument.
        /// </summary>
        public ConvertToICS()
        {

        }


        /// <summary>
        /// Applies the same null rule as the first constructor and also records a file name, so
        /// saveICS builds "&lt;destination&gt;\&lt;name&gt;.ics" instead of
        /// "&lt;destination&gt;.ics".
        /// </summary>
        public ConvertToICS(AppointmentItem p_objAppoitment, String p_strIcsFileNameWithExt)
        {
            this.METHOD_NAME = "ConvertToICS";
            try
            {
                if (p_objAppoitment != null)
                {
                    this.m_objAppoitment = p_objAppoitment;
                    // An empty file name is ignored, and saveICS then derives the name from the
                    // destination path alone.
                    if (!string.IsNullOrEmpty(p_strIcsFileNameWithExt))
                    {
                        this.m_strIcsFileNameWithExt = p_strIcsFileNameWithExt;
                    }
                }
                else
                {
                    throw new ICSWriterException(ICSErrorCode.ObjectNull);
                }
            }
            catch (ICSWriterException objEx)
            {
                throw objEx;
            }
            catch (System.Exception objException)
            {
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS class -> ConvertToICS() : " + objException.Message);
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Strace :: " + objException.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// Writes the appointment carried in p_objItems to a new .ics file and reports success as a
        /// bool. The text is built in the same order as in str_CreateICSText and mainitem but
        /// written in two appends: header, summary and attachments first, then everything from the
        /// attendees to END:VCALENDAR. An ICSWriterException raised inside, such as ObjectNull,
        /// PathNull or FileNotSaved from saveICS, reaches the caller; any other exception raises
        /// the export-failure event and returns false.
        /// </summary>
        public override bool AddItem(Folder p_objFolder, CreateParams p_objItems)
        {
            METHOD_NAME = "CreateICSText";
            // Stays null until saveICS returns, so both the failure event and the final success
            // check can tell whether a file was created.
            String strFilePath = null;
            // The path is folder, backslash, then the file name without extension. saveICS adds
            // ".ics" and makes the name unique.
            String strDestfilepath = p_objItems.DestinationFolderPath + @"\" + p_objItems.DestinationFileNameWithoutExtension;
            try
            {
                // The generic item from the parameters is cast to AppointmentItem. An item of
                // another type throws here and takes the general failure path below.
                m_objAppoitment = (AppointmentItem)p_objItems.objGenericMsgItem;
                // A null generic item casts to null without error and is rejected here with
                // ObjectNull, which the first catch rethrows instead of turning it into a false
                // result.
                if (m_objAppoitment != null)
                {
                    if (!string.IsNullOrEmpty(strDestfilepath))
                    {
                        // saveICS must run before any addToFile call. It picks a file name that
                        // does not exist yet and creates it empty, and every later write appends
                        // to that name. A null result means no file was created.
                        strFilePath = saveICS(strDestfilepath);

                        #region VTIMEZONE data
                        // The calendar header declares a single STANDARD rule from 16010101T000000
                        // with the appointment's offsets. It has no DAYLIGHT part.
                        String strIcsInfo = "BEGIN:VCALENDAR\r\n" +
                            "PRODID:-//Microsoft Corporation//Outlook 12.0 MIMEDIR//EN\r\n" +
                            "VERSION:2.0\r\n" +
                            "METHOD:PUBLISH\r\n" +
                            "X-MS-OLK-FORCEINSPECTOROPEN:TRUE\r\n" +
                            "BEGIN:VTIMEZONE\r\n" +
                            "TZID:" + this.m_objAppoitment.TimeZone + "\r\n" +
                            "BEGIN:STANDARD\r\n" +
                            "DTSTART:16010101T000000\r\n" +
                            "TZOFFSETFROM:" + this.m_objAppoitment.StartTimeZoneOffset + "\r\n" +
                            "TZOFFSETTO:" + this.m_objAppoitment.EndTimeZoneOffset + "\r\n" +
                            "END:STANDARD\r\n" +
                            "END:VTIMEZONE\r\n" +
                            "BEGIN:VEVENT\r\n";
                        #endregion
                        // SUMMARY comes first in the event, then one ATTACH line per attachment;
                        // both belong to the first append.
                        strIcsInfo += getSubjectData();
                        strIcsInfo += getAttchmentData();
                        //to add up the attachment to stream writer we pass it here.
                        addToFile(strFilePath, strIcsInfo);
                        // Clearing the string after the first append keeps the base64 attachment
                        // text out of the many concatenations that follow. The second append
                        // continues the same file, so the bytes on disk follow the same sequence
                        // mainitem builds in one string.
                        strIcsInfo = string.Empty;
                        // The second chunk starts with the ATTENDEE lines for To or required
                        // attendees, then optional attendees, then BCC or resources.
                        strIcsInfo += getAttendeeData();

                        #region FOR CATEGORIES
                        // Each optional property has its own try, so an exception while reading it
                        // drops only that line and the rest of the event is still built.
                        try
                        {
                            // Categories is written unchanged, so its separators are whatever the
                            // item stores in that string.
                            if (!String.IsNullOrEmpty(this.m_objAppoitment.Categories))
                            {
                                strIcsInfo = strIcsInfo + "CATEGORIES:" + this.m_objAppoitment.Categories + "\r\n";
                            }
                        }
                        catch (System.Exception objException)
                        {
                            m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS class -> CreateICSText() : " + objException.Message);
                            m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Strace :: " + objException.StackTrace);
                        }
                        #endregion

                        #region FOR Sensitivity
                        try
                        {
                            // Sensitivity 0 (normal) is public; anything else is private.
                            if (this.m_objAppoitment.Sensitivity.ToString().Equals("0"))
                                strIcsInfo = strIcsInfo + "CLASS:PUBLIC" + "\r\n";
                            else
                                strIcsInfo = strIcsInfo + "CLASS:PRIVATE" + "\r\n";
                        }
                        catch (System.Exception objException)
                        {
                            m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS class -> CreateICSText() : " + objException.Message);
                            m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Strace :: " + objException.StackTrace);
                        }
                        #endregion

                        #region FOR START TIME
                        // CREATED is written from the start time in its time zone and is skipped
                        // when Start is unset (MinValue).
                        if (this.m_objAppoitment.Start != DateTime.MinValue)
                            strIcsInfo = strIcsInfo + "CREATED;TZID=" + this.m_objAppoitment.StartTimeZone + ":" + changeDatetimeFormat(this.m_objAppoitment.Start, false) + "\r\n";
                        #endregion

                        // DESCRIPTION is always present because getBodyData appends its property
                        // block even for an empty body; the DTEND, DTSTAMP and DTSTART lines
                        // follow it.
                        strIcsInfo = strIcsInfo + getBodyData();
                        strIcsInfo = strIcsInfo + getTimeData();

                        #region FOR LOCATION
                        // LOCATION is written in every case; a null or empty Location gives the
                        // bare line "LOCATION:", because C# string concatenation treats null as
                        // empty.
                        strIcsInfo = strIcsInfo + "LOCATION:" + this.m_objAppoitment.Location + "\r\n";

                        #endregion
                        // ORGANIZER is added only for a non-empty Organizer and the rule only for
                        // a recurring item; getReccurringData otherwise returns null, which the
                        // concatenation adds as nothing.
                        strIcsInfo = strIcsInfo + getChairData();
                        strIcsInfo = strIcsInfo + getReccurringData();
                        // Fixed transparency: the event is marked as blocking time whatever
                        // BusyStatus holds; BusyStatus is written separately by getStatusData.
                        strIcsInfo = strIcsInfo + "TRANSP:OPAQUE\r\n";

                        // Importance is written in its ToString form, followed by four fixed
                        // vendor-specific properties that are the same for every appointment.
                        strIcsInfo = strIcsInfo + "X-MICROSOFT-CDO-IMPORTANCE:" + this.m_objAppoitment.Importance.ToString() + "\r\nX-MICROSOFT-DISALLOW-COUNTER:FALSE\r\nX-MS-OLK-ALLOWEXTERNCHECK:TRUE\r\nX-MS-OLK-AUTOFILLLOCATION:FALSE\r\nX-MS-OLK-CONFTYPE:0\r\n";

                        // The VALARM block must sit between BEGIN:VEVENT and END:VEVENT, so it is
                        // added before the closing lines; it is empty when no positive reminder is
                        // set.
                        strIcsInfo = strIcsInfo + getAlarmData();
                        strIcsInfo = strIcsInfo + getStatusData();
                        // X-ALT-DESC is the last property before the event closes.
                        strIcsInfo = strIcsInfo + getHTMLBodyData();
                        strIcsInfo = strIcsInfo + "END:VEVENT\r\nEND:VCALENDAR\r\n";
                        // Second append to the same file name; together with the first it
                        // completes the calendar text.
                        addToFile(strFilePath, strIcsInfo);
                    }
                    else
                    {
                        throw new ICSWriterException(ICSErrorCode.PathNull);
                    }
                }
                else
                {
                    throw new ICSWriterException(ICSErrorCode.ObjectNull);
                }
            }
            catch (ICSWriterException objEx)
            {
                throw objEx;
            }
            catch (System.Exception objException)
            {
                // On failure an export-failure event is raised with the chosen file path (which
                // may be null) and the destination path, and false is returned.
                ItemInfo objItem = new ItemInfo();
                objItem.Subject = strFilePath;
                objItem.FolderPath = strDestfilepath;
                RaiseOnExportFailure(objItem);
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS class -> CreateICSText(): " + objException.Message);
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Strace :: " + objException.StackTrace);
                return false;
            }
            // Success means a file path was obtained and written; a write error in addToFile
            // takes the failure path above.
            if (!string.IsNullOrEmpty(strFilePath))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Builds the same text as AddItem but for the appointment given to a constructor, with the
        /// destination passed directly, and returns the path of the .ics file it created.
        /// Exceptions other than ICSWriterException are logged and not rethrown, so the returned
        /// value is whatever strFilePath held at that moment: null if saveICS had not yet produced
        /// a name.
        /// </summary>
        public String str_CreateICSText(String p_DestinationFolder)
        {
            METHOD_NAME = "CreateICSText";
            String strFilePath = null;
            try
            {
                if (m_objAppoitment != null)
                {
                    // This string is what saveICS receives: the path without extension, or the
                    // folder when a file name was given to the constructor.
                    if (!string.IsNullOrEmpty(p_DestinationFolder))
                    {
                        // As in AddItem, the file is created empty here and then filled by the two
                        // addToFile calls below.
                        strFilePath = saveICS(p_DestinationFolder);

                        #region VTIMEZONE data
                        String strIcsInfo = "BEGIN:VCALENDAR\r\n" +
                            "PRODID:-//Microsoft Corporation//Outlook 12.0 MIMEDIR//EN\r\n" +
                            "VERSION:2.0\r\n" +
                            "METHOD:PUBLISH\r\n" +
                            "X-MS-OLK-FORCEINSPECTOROPEN:TRUE\r\n" +
                            "BEGIN:VTIMEZONE\r\n" +
                            "TZID:" + this.m_objAppoitment.TimeZone + "\r\n" +
                            "BEGIN:STANDARD\r\n" +
                            "DTSTART:16010101T000000\r\n" +
                            "TZOFFSETFROM:" + this.m_objAppoitment.StartTimeZoneOffset + "\r\n" +
                            "TZOFFSETTO:" + this.m_objAppoitment.EndTimeZoneOffset + "\r\n" +
                            "END:STANDARD\r\n" +
                            "END:VTIMEZONE\r\n" +
                            "BEGIN:VEVENT\r\n";
                        #endregion
                        strIcsInfo += getSubjectData();
                        strIcsInfo += getAttchmentData();
                        //to add up the attachment to stream writer we pass it here.
                        addToFile(strFilePath, strIcsInfo);
                        strIcsInfo = string.Empty;
                        strIcsInfo += getAttendeeData();

                        #region FOR CATEGORIES
                        try
                        {
                            if (!String.IsNullOrEmpty(this.m_objAppoitment.Categories))
                            {
                                strIcsInfo = strIcsInfo + "CATEGORIES:" + this.m_objAppoitment.Categories + "\r\n";
                            }
                        }
                        catch (System.Exception objException)
                        {
                            m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS class -> CreateICSText() : " + objException.Message);
                            m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Strace :: " + objException.StackTrace);
                        }
                        #endregion

                        #region FOR Sensitivity
                        try
                        {
                            if (this.m_objAppoitment.Sensitivity.ToString().Equals("0"))
                                strIcsInfo += "CLASS:PUBLIC" + "\r\n";
                            else
                                strIcsInfo += "CLASS:PRIVATE" + "\r\n";
                        }
                        catch (System.Exception objException)
                        {
                            m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS class -> CreateICSText() : " + objException.Message);
                            m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Strace :: " + objException.StackTrace);
                        }
                        #endregion

                        #region FOR START TIME
                        // CREATED takes the start time with its own TZID and no Z suffix, because
                        // changeDatetimeFormat is called here without any UTC conversion.
                        if (this.m_objAppoitment.Start != DateTime.MinValue)
                            strIcsInfo = strIcsInfo + "CREATED;TZID=" + this.m_objAppoitment.StartTimeZone + ":" + changeDatetimeFormat(this.m_objAppoitment.Start, false) + "\r\n";
                        #endregion

                        strIcsInfo = strIcsInfo + getBodyData();
                        strIcsInfo = strIcsInfo + getTimeData();

                        #region FOR LOCATION
                        strIcsInfo = strIcsInfo + "LOCATION:" + this.m_objAppoitment.Location + "\r\n";

                        #endregion

                        // ORGANIZER and the rule follow LOCATION in the same order as in AddItem
                        // and mainitem, so all three entry points produce the same event text for
                        // the same appointment.
                        strIcsInfo = strIcsInfo + getChairData();
                        strIcsInfo = strIcsInfo + getReccurringData();
                        strIcsInfo = strIcsInfo + "TRANSP:OPAQUE\r\n";

                        strIcsInfo = strIcsInfo + "X-MICROSOFT-CDO-IMPORTANCE:" + this.m_objAppoitment.Importance.ToString() + "\r\nX-MICROSOFT-DISALLOW-COUNTER:FALSE\r\nX-MS-OLK-ALLOWEXTERNCHECK:TRUE\r\nX-MS-OLK-AUTOFILLLOCATION:FALSE\r\nX-MS-OLK-CONFTYPE:0\r\n";

                        strIcsInfo = strIcsInfo + getAlarmData();
                        strIcsInfo = strIcsInfo + getStatusData();
                        strIcsInfo = strIcsInfo + getHTMLBodyData();
                        strIcsInfo = strIcsInfo + "END:VEVENT\r\nEND:VCALENDAR\r\n";

                        // Second and final append; once it returns, the file holds the complete
                        // calendar.
                        addToFile(strFilePath, strIcsInfo);

                    }
                    else
                    {
                        throw new ICSWriterException(ICSErrorCode.PathNull);
                    }
                }
                else
                {
                    throw new ICSWriterException(ICSErrorCode.ObjectNull);
                }
            }
            catch (ICSWriterException objEx)
            {
                throw objEx;
            }
            catch (System.Exception objException)
            {
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS class -> CreateICSText(): " + objException.Message);
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Strace :: " + objException.StackTrace);
            }

            // The caller gets the full path of the new file, including the numeric suffix saveICS
            // may have added.
            return strFilePath;
        }

        /// <summary>
        /// Builds the same calendar text for the given appointment but returns it as UTF-8 bytes
        /// instead of writing a file, so saveICS, addToFile and the stored file name play no part.
        /// It works with the parameterless constructor. A null appointment throws ObjectNull to the
        /// caller.
        /// </summary>
        public byte[] mainitem(AppointmentItem p_objAppoitment)
        {
            METHOD_NAME = "CreateICSText";
            byte[] File_Byte = null;
            try
            {
                // The passed appointment replaces any earlier one, so one instance can convert
                // several items in turn.
                m_objAppoitment = null;
                m_objAppoitment = p_objAppoitment;
                if (m_objAppoitment != null)
                {
                        #region VTIMEZONE data
                        String strIcsInfo = "BEGIN:VCALENDAR\r\n" +
                            "PRODID:-//Microsoft Corporation//Outlook 12.0 MIMEDIR//EN\r\n" +
                            "VERSION:2.0\r\n" +
                            "METHOD:PUBLISH\r\n" +
                            "X-MS-OLK-FORCEINSPECTOROPEN:TRUE\r\n" +
                            "BEGIN:VTIMEZONE\r\n" +
                            "TZID:" + this.m_objAppoitment.TimeZone + "\r\n" +
                            "BEGIN:STANDARD\r\n" +
                            "DTSTART:16010101T000000\r\n" +
                            "TZOFFSETFROM:" + this.m_objAppoitment.StartTimeZoneOffset + "\r\n" +
                            "TZOFFSETTO:" + this.m_objAppoitment.EndTimeZoneOffset + "\r\n" +
                            "END:STANDARD\r\n" +
                            "END:VTIMEZONE\r\n" +
                            "BEGIN:VEVENT\r\n";
                        #endregion
                        strIcsInfo += getSubjectData();
                        strIcsInfo += getAttchmentData();
                        // Unlike the file-writing methods, the attachments and attendees go into
                        // one string with no intermediate write, so the whole text, base64
                        // included, stays in memory until it is encoded.
                        strIcsInfo += getAttendeeData();

                        #region FOR CATEGORIES
                        try
                        {
                            if (!String.IsNullOrEmpty(this.m_objAppoitment.Categories))
                            {
                                strIcsInfo = strIcsInfo + "CATEGORIES:" + this.m_objAppoitment.Categories + "\r\n";
                            }
                        }
                        catch (System.Exception objException)
                        {
                            m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS class -> CreateICSText() : " + objException.Message);
                            m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Strace :: " + objException.StackTrace);
                        }
                        #endregion

                        #region FOR Sensitivity
                        try
                        {
                            if (this.m_objAppoitment.Sensitivity.ToString().Equals("0"))
                                strIcsInfo += "CLASS:PUBLIC" + "\r\n";
                            else
                                strIcsInfo += "CLASS:PRIVATE" + "\r\n";
                        }
                        catch (System.Exception objException)
                        {
                            m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS class -> CreateICSText() : " + objException.Message);
                            m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Strace :: " + objException.StackTrace);
                        }
                        #endregion

                        #region FOR START TIME
                        if (this.m_objAppoitment.Start != DateTime.MinValue)
                            strIcsInfo = strIcsInfo + "CREATED;TZID=" + this.m_objAppoitment.StartTimeZone + ":" + changeDatetimeFormat(this.m_objAppoitment.Start, false) + "\r\n";
                        #endregion

                        strIcsInfo = strIcsInfo + getBodyData();
                        strIcsInfo = strIcsInfo + getTimeData();

                        #region FOR LOCATION
                        strIcsInfo = strIcsInfo + "LOCATION:" + this.m_objAppoitment.Location + "\r\n";

                        #endregion

                        strIcsInfo = strIcsInfo + getChairData();
                        strIcsInfo = strIcsInfo + getReccurringData();
                        strIcsInfo = strIcsInfo + "TRANSP:OPAQUE\r\n";

                        strIcsInfo = strIcsInfo + "X-MICROSOFT-CDO-IMPORTANCE:" + this.m_objAppoitment.Importance.ToString() + "\r\nX-MICROSOFT-DISALLOW-COUNTER:FALSE\r\nX-MS-OLK-ALLOWEXTERNCHECK:TRUE\r\nX-MS-OLK-AUTOFILLLOCATION:FALSE\r\nX-MS-OLK-CONFTYPE:0\r\n";

                        strIcsInfo = strIcsInfo + getAlarmData();
                        strIcsInfo = strIcsInfo + getStatusData();
                        strIcsInfo = strIcsInfo + getHTMLBodyData();
                        // Closes the event and the calendar; every property line in the text ends
                        // with CRLF, as the iCalendar format requires.
                        strIcsInfo = strIcsInfo + "END:VEVENT\r\nEND:VCALENDAR\r\n";
                        // The whole text is UTF-8 encoded in memory and no file is touched.
                        // Non-ICS failures are logged and leave the result null.
                        File_Byte = Encoding.UTF8.GetBytes(strIcsInfo);
                }
                else
                {
                    throw new ICSWriterException(ICSErrorCode.ObjectNull);
                }
            }
            catch (ICSWriterException objEx)
            {
                throw objEx;
            }
            catch (System.Exception objException)
            {
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS class -> CreateICSText(): " + objException.Message);
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Strace :: " + objException.StackTrace);
            }

            return File_Byte;
        }
       

        /// <summary>
        /// Appends one chunk of calendar text to the named file, opening and closing a writer on
        /// each call so that nothing stays open between the two appends. The name must not be null:
        /// the writer constructor rejects a null path, and that exception is logged and rethrown
        /// like any other.
        /// </summary>
        private void addToFile(String f_FileName, String f_IcsText)
        {
            METHOD_NAME = "addToFile";
            StreamWriter sw = null;
            try
            {
                // The file is opened in append mode so that successive calls build one file in
                // order. A failure here is logged and handed on to the caller.
                sw = new StreamWriter(f_FileName, true, System.Text.Encoding.UTF8);
                sw.Write(f_IcsText);
                // Close releases the file handle, so the next append or another process can open
                // the file again.
                sw.Flush();
                sw.Close();
            }
            catch (Exception objEx)
            {
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS class -> SaveIcs() : " + objEx.Message);
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Strace :: " + objEx.StackTrace);
                throw;
            }
        }
        /// <summary>
        /// Chooses an unused .ics name from the destination, creates that file empty and returns
        /// its full path. FileNotSaved is rethrown; any other error, such as a missing directory or
        /// a null destination whose Length read fails, is logged and gives null.
        /// </summary>
        private String saveICS(String p_DestinationFolder)
        {
            METHOD_NAME = "saveICS";
            String strFilename = null;
            String strFilenameWithoutExt = null;
            Random objRandom = null;
            try
            {
                // Used only in the branch for an empty destination, where it supplies the name.
                objRandom = new Random();

                // A path longer than 200 characters is cut to its first 150 characters; ".ics"
                // is added below.
                if (p_DestinationFolder.Length > 200)
                {
                    // The cut happens before the stored file name and the extension are added, so
                    // with a stored name the final path can still be longer than 200 characters.
                    // Example: a 230-character destination keeps characters 0 to 149.
                    p_DestinationFolder = p_DestinationFolder.Remove(150);
                }


                // When a name was given to the constructor, the file is placed inside the
                // destination folder under that name. Otherwise the destination itself is treated
                // as the path without extension.
                if (!string.IsNullOrEmpty(this.m_strIcsFileNameWithExt))
                {
                    // Example: destination "C:\Out" and stored name "Notes" give
                    // "C:\Out\Notes.ics"; the destination must then be an existing folder, because
                    // the writer below creates no directories.
                    strFilename = p_DestinationFolder + @"\" + this.m_strIcsFileNameWithExt + ".ics";
                }
                else if (!string.IsNullOrEmpty(p_DestinationFolder))
                {
                    // Example: destination "C:\Out\Team" gives "C:\Out\Team.ics".
                    strFilename = p_DestinationFolder + ".ics";
                }
                else
                {
                    // This branch is reached only when the destination is null or empty, so the
                    // name is just a backslash plus a random non-negative integer plus ".ics".
                    strFilename = p_DestinationFolder + @"\" + objRandom.Next().ToString() + ".ics";
                }


                int intCounter = 0;
                // Each retry appends the next counter value to the first name: if "a.ics" exists
                // the next try is "a1.ics", then "a2.ics".
                strFilenameWithoutExt = strFilename.Substring(0, strFilename.Length - 4);
                // The check runs before creation, so the loop stops at the first free number and
                // no existing file is overwritten. Example: with Team.ics and Team1.ics present,
                // the result is Team2.ics.
                while (File.Exists(strFilename))
                {
                    //;fix filename as it exists already
                    strFilename = strFilenameWithoutExt + Convert.ToString(++intCounter) + ".ics";
                }

                // Creating and closing the file reserves the chosen name. Later writes append to
                // it rather than replace it.
                StreamWriter objICSFile = new StreamWriter(strFilename, true, System.Text.Encoding.UTF8);
                objICSFile.Close();

                // The name is returned only if the file can be seen on disk after creation.
                // Otherwise FileNotSaved is raised and the caller gets no path.
                if (!File.Exists(strFilename))
                {
                    strFilename = null;
                    throw new ICSWriterException(ICSErrorCode.FileNotSaved);
                }
            }
            catch (ICSWriterException objEx)
            {
                throw objEx;
            }
            catch (Exception objException)
            {
                // Any other failure here is logged and yields null. AddItem then reports false at
                // its final check.
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, objException);
                return null;
            }
            //;return file path
            return strFilename;
        }

        /// <summary>
        /// Returns a VALARM block for a positive reminder, or an empty string; zero and negative
        /// minute counts produce nothing.
        /// </summary>
        private String getAlarmData()
        {
            METHOD_NAME = "getAlarmData";
            String strAlarmData = string.Empty;
            try
            {
                // A reminder is written only for a positive number of minutes. For example, 15
                // gives "TRIGGER:-PT15M", which fires 15 minutes before the start.
                if (this.m_objAppoitment.ReminderMinutesBeforeStart > 0)
                {
                    try
                    {
                        strAlarmData = strAlarmData + "BEGIN:VALARM\r\n";

                        //;Reminder before x min
                        strAlarmData = strAlarmData + "TRIGGER:-PT" + Math.Abs(this.m_objAppoitment.ReminderMinutesBeforeStart).ToString() + "M\r\n";

                        // Every alarm is a display alarm with the fixed description "Reminder";
                        // the appointment's own text is not used.
                        strAlarmData = strAlarmData + "ACTION:DISPLAY" + "\r\nDESCRIPTION:Reminder\r\nEND:VALARM\r\n";
                    }
                    catch (Exception objEx)
                    {
                        m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, objEx);
                    }
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, objEx);
            }
            return strAlarmData;
        }


        /// <summary>
        /// Maps BusyStatus to a single vendor-specific busy-status line and writes OutOfOffice as
        /// OOF. Errors are logged and leave the result empty.
        /// </summary>
        private String getStatusData()
        {
            METHOD_NAME = "getStatusData";
            String strStatusData = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(this.m_objAppoitment.BusyStatus.ToString()))
                {
                    try
                    {
                        // Only Busy, Tentative, Free and OutOfOffice produce a line. Any other
                        // value emits nothing.
                        switch (this.m_objAppoitment.BusyStatus)
                        {
                            case BusyStatus.Busy:
                                strStatusData = strStatusData + "X-MICROSOFT-CDO-BUSYSTATUS:BUSY\r\n";
                                break;
                            case BusyStatus.Tentative:
                                strStatusData = strStatusData + "X-MICROSOFT-CDO-BUSYSTATUS:TENTATIVE\r\n";
                                break;
                            case BusyStatus.Free:
                                strStatusData = strStatusData + "X-MICROSOFT-CDO-BUSYSTATUS:FREE\r\n";
                                break;                            
                            case BusyStatus.OutOfOffice:
                                strStatusData = strStatusData + "X-MICROSOFT-CDO-BUSYSTATUS:OOF\r\n";
                                break;                            
                        }
                    }
                    catch (Exception objEx)
                    {
                        m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, objEx);
                    }
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, objEx);
            }
            return strStatusData;
        }

        /// <summary>
        /// Returns the SUMMARY line with a fixed language parameter of en-us; the subject text is
        /// written as it stands.
        /// </summary>
        private String getSubjectData()
        {
            METHOD_NAME = "getSubjectData";
            String strSubjectData = string.Empty;
            try
            {
                String strSubject = m_objAppoitment.Subject;
                // An empty or null subject still writes SUMMARY, with a single space as its value.
                if (!string.IsNullOrEmpty(strSubject))
                {
                    strSubjectData = strSubjectData + "SUMMARY;LANGUAGE=en-us:" + strSubject + "\r\n";
                }
                else
                {
                    strSubjectData += "SUMMARY;LANGUAGE=en-us: \r\n";
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, objEx);
            }
            return strSubjectData;
        }

        /// <summary>
        /// Returns DTEND, DTSTAMP and DTSTART in that order. Unlike most helpers it has no catch of
        /// its own, so an exception here ends the caller's try block and takes the caller's failure
        /// path.
        /// </summary>
        private String getTimeData()
        {
            METHOD_NAME = "getTimeData";
            String strTimeData = string.Empty;
            // All-day events use date-only values for DTSTART and DTEND, and a missing date is
            // logged instead of written. DTSTAMP here still carries the start time in local form.
            if (this.m_objAppoitment.AllDayEvent)
            {
                // Example: an all-day event from 9 March to 10 March, both at midnight, gives
                // DTEND;VALUE=DATE:yyyy0310, DTSTAMP:yyyy0309T000000 and
                // DTSTART;VALUE=DATE:yyyy0309, with yyyy as the year. A missing End drops only
                // DTEND.
                if (this.m_objAppoitment.End != DateTime.MinValue)
                    strTimeData = strTimeData + "DTEND;VALUE=DATE:" + changeDatetimeFormat(this.m_objAppoitment.End, true) + "\r\n";
                else
                {
                    m_objLogFile.LogInformation("End Date is null");
                }
                if (this.m_objAppoitment.Start != DateTime.MinValue)
                    strTimeData = strTimeData + "DTSTAMP:" + changeDatetimeFormat(this.m_objAppoitment.Start, false) + "\r\n";
                if (this.m_objAppoitment.Start != DateTime.MinValue)
                    strTimeData = strTimeData + "DTSTART;VALUE=DATE:" + changeDatetimeFormat(this.m_objAppoitment.Start, true) + "\r\n";
                else
                {
                    m_objLogFile.LogInformation("Start Date is null");
                }
            }
            else
            {
                // Timed events are converted to UTC and suffixed with Z. The DTSTAMP value is the
                // same instant as the start.
                DateTime objDtStartUTC = this.m_objAppoitment.Start.ToUniversalTime();
                DateTime objDtEndUTC = this.m_objAppoitment.End.ToUniversalTime();
                strTimeData = strTimeData + "DTEND:" + changeDatetimeFormat(objDtEndUTC, false) + "Z\r\n";
                strTimeData = strTimeData + "DTSTAMP:" + changeDatetimeFormat(objDtStartUTC, false) + "Z\r\n";
                strTimeData = strTimeData + "DTSTART:" + changeDatetimeFormat(objDtStartUTC, false) + "Z\r\n";
            }
            return strTimeData;
        }

        /// <summary>
        /// Formats a DateTime as yyyyMMdd or yyyyMMddTHHmmss with no zone suffix; callers append Z
        /// or add a TZID themselves. The year is not padded, so a year below 1000 gives fewer than
        /// four digits.
        /// </summary>
        private string changeDatetimeFormat(DateTime p_datetime, bool p_boolonlydate)
        {
            METHOD_NAME = "changeDatetimeFormat";
            String strAppDatetime = "";
            try
            {
                // The year is written as is and the other parts are zero-padded to two digits. 9
                // March at 7:05:03 gives yyyy0309T070503, and with p_boolonlydate set it gives
                // only yyyy0309. On an exception the partly built string is returned.
                strAppDatetime = p_datetime.Year.ToString();

                if (p_datetime.Month < 10)
                    strAppDatetime = strAppDatetime + "0" + p_datetime.Month.ToString();
                else
                    strAppDatetime += p_datetime.Month.ToString();

                if (p_datetime.Day < 10)
                    strAppDatetime = strAppDatetime + "0" + p_datetime.Day.ToString();
                else
                    strAppDatetime += p_datetime.Day.ToString();


                // Date-only output serves the VALUE=DATE properties of all-day events.
                if (p_boolonlydate)
                {
                    return strAppDatetime;
                }

                // The T separates the date part from the time part in the iCalendar date-time
                // form.
                strAppDatetime += "T";

                if (p_datetime.Hour < 10)
                    strAppDatetime = strAppDatetime + "0" + p_datetime.Hour.ToString();
                else
                    strAppDatetime += p_datetime.Hour.ToString();

                if (p_datetime.Minute < 10)
                    strAppDatetime = strAppDatetime + "0" + p_datetime.Minute.ToString();
                else
                    strAppDatetime += p_datetime.Minute.ToString();

                if (p_datetime.Second < 10)
                    strAppDatetime = strAppDatetime + "0" + p_datetime.Second.ToString();
                else
                    strAppDatetime += p_datetime.Second.ToString();
            }
            catch (System.Exception objException)
            {
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS  -> changeDateFormat() : " + objException.Message);
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, " Stack Strace : " + objException.StackTrace);
            }
            return strAppDatetime;
        }

        /// <summary>
        /// Builds the single DESCRIPTION line from the escaped Body followed by a block of
        /// appointment fields. A null appointment gives an empty string. An exception part-way also
        /// gives an empty string, because the line is assembled only at the end.
        /// </summary>
        private String getBodyData()
        {
            METHOD_NAME = "getBodyData";
            String strBody = string.Empty;
            String strDescriptionData = string.Empty;
            try
            {
                if (this.m_objAppoitment != null)
                {
                    if (!string.IsNullOrEmpty(m_objAppoitment.Body))
                    {
                        strBody = m_objAppoitment.Body;
                        // Real CR and LF characters become the two-character sequences \r and \n.
                        // This keeps the whole body on the single DESCRIPTION line, whose end is
                        // the only real line break.
                        strBody = strBody.Replace("\r", "\\r");
                        strBody = strBody.Replace("\n", "\\n");
                    }

                    #region Properties of Appointmentstore.
                    // The "Missing Properties" block is always appended, even when the body is
                    // empty. Extra appointment fields that have no property of their own are
                    // carried inside the description text.
                    strBody = strBody + "\\r\\n----------Missing Properties----------\\r\\n";
                    if (!string.IsNullOrEmpty(this.m_objAppoitment.Organizer))
                    {
                        strBody = strBody + "Organizer : " + this.m_objAppoitment.Organizer + "\\r\\n";
                    }


                    // The type is matched by its enum value. Values not listed leave the type
                    // text empty, and the label is still written.
                    String strAppnType = string.Empty;
                    switch (this.m_objAppoitment.AppoinmentType)
                    {
                        case TORTEZA.SysMessagingItems.AppoinmentType.Personal:
                            strAppnType = "Personal Appointment";
                            break;
                        case TORTEZA.SysMessagingItems.AppoinmentType.Anniversary:
                            strAppnType = "Anniversary";
                            break;
                        case TORTEZA.SysMessagingItems.AppoinmentType.AllDayEvent:
                            strAppnType = "All Day Event";
                            break;
                        case TORTEZA.SysMessagingItems.AppoinmentType.MeetingInvitation:
                            strAppnType = "Meeting Invitation";
                            break;
                        case TORTEZA.SysMessagingItems.AppoinmentType.Reminder:
                            strAppnType = "Reminder";
                            break;
                    }

                    // The type label is written for every appointment, even when the type is
                    // unmatched and nothing follows the colon.
                    strBody = strBody + "Appointment Type is : " + strAppnType + "\\r\\n";

                    if (string.IsNullOrEmpty(this.m_objAppoitment.ResponseType) == false)
                    {
                        strBody = strBody + "Appointment response is : " + this.m_objAppoitment.ResponseType + "\\r\\n";
                    }
                    if (string.IsNullOrEmpty(this.m_objAppoitment.MarkAvailable) == false)
                    {
                        strBody = strBody + "Mark Available : " + this.m_objAppoitment.MarkAvailable + "\\r\\n";
                    }
                    if (string.IsNullOrEmpty(this.m_objAppoitment.RoomToReserve) == false)
                    {
                        strBody = strBody + "Room To Reserve :" + this.m_objAppoitment.RoomToReserve + "\\r\\n";
                    }
                    if (string.IsNullOrEmpty(this.m_objAppoitment.Resources) == false)
                    {
                        strBody = strBody + "Resources : " + this.m_objAppoitment.Resources + "\\r\\n";
                    }
                    if (string.IsNullOrEmpty(this.m_objAppoitment.ReturnReceipt) == false)
                    {
                        strBody = strBody + "Return Receipt : " + this.m_objAppoitment.ReturnReceipt + "\\r\\n";
                    }

                    // Like the type label, Online Meeting is written in every case, as the string
                    // form of IsOnlineMeeting.
                    strBody = strBody + "Online Meeting : " + this.m_objAppoitment.IsOnlineMeeting.ToString() + "\\r\\n";

                    // Only a null MeetingRoomName is skipped; an empty name still writes the label
                    // "Room Name : " with nothing after it.
                    if (this.m_objAppoitment.MeetingRoomName != null)
                    {
                        strBody = strBody + "Room Name : " + this.m_objAppoitment.MeetingRoomName + "\\r\\n";
                    }
                    if (string.IsNullOrEmpty(this.m_objAppoitment.MeetingPassword) == false)
                    {
                        strBody = strBody + "Meeting Password : " + this.m_objAppoitment.MeetingPassword + "\\r\\n";
                    }
                    if (string.IsNullOrEmpty(this.m_objAppoitment.CallInInformation) == false)
                    {
                        // Line breaks are removed from the call-in text so that it stays inside
                        // the one-line DESCRIPTION.
                        strBody = strBody + "Call-in information : " + this.m_objAppoitment.CallInInformation.Replace("\r\n", "") + "\\r\\n";
                    }
                    if (string.IsNullOrEmpty(this.m_objAppoitment.ConferenceURL) == false)
                    {
                        strBody = strBody + "Conference URL : " + this.m_objAppoitment.ConferenceURL + "\\r\\n";
                    }
                    if (string.IsNullOrEmpty(this.m_objAppoitment.Sign) == false)
                    {
                        strBody = strBody + "Sign : " + this.m_objAppoitment.Sign + "\\r\\n";
                    }
                    if (string.IsNullOrEmpty(this.m_objAppoitment.Encrypt) == false)
                    {
                        strBody = strBody + "Encrypt : " + this.m_objAppoitment.Encrypt + "\\r\\n";
                    }
                    if (string.IsNullOrEmpty(this.m_objAppoitment.DeliveryReport) == false)
                    {
                        strBody = strBody + "Delivery Report : " + this.m_objAppoitment.DeliveryReport + "\\r\\n";
                    }
                    if (string.IsNullOrEmpty(this.m_objAppoitment.DeliveryPriority) == false)
                    {
                        strBody = strBody + "Delivery Priority : " + this.m_objAppoitment.DeliveryPriority + "\\r\\n";
                    }
                    if (string.IsNullOrEmpty(this.m_objAppoitment.PreventCounter) == false)
                    {
                        strBody = strBody + "Prevent Counter-proposals : " + this.m_objAppoitment.PreventCounter + "\\r\\n";
                    }
                    if (string.IsNullOrEmpty(this.m_objAppoitment.PreventDelegate) == false)
                    {
                        strBody = strBody + "Prevent Delegation : " + this.m_objAppoitment.PreventDelegate + "\\r\\n";
                    }
                    if (string.IsNullOrEmpty(this.m_objAppoitment.NotifyMe) == false)
                    {
                        strBody = strBody + " Notify Property : " + this.m_objAppoitment.NotifyMe + "\\r\\n";
                    }

                    #endregion
                    // Example: Body "Hi", CRLF, "Bye" with no organizer and no optional fields
                    // gives a line starting "DESCRIPTION:Hi\r\nBye\r\n----------Missing
                    // Properties----------\r\n" followed by the type and online-meeting entries,
                    // all on one physical line that ends in a real CRLF.
                    strDescriptionData = strDescriptionData + "DESCRIPTION:" + strBody + "\r\n";
                }
            }
            catch (System.Exception objException)
            {
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS  -> getBodyData() : " + objException.Message);
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, " Stack Strace : " + objException.StackTrace);
            }
            return strDescriptionData;
        }

        /// <summary>
        /// Returns one X-ALT-DESC line carrying Body, with the same escaping as DESCRIPTION but
        /// without the added property block. An exception is logged and yields an empty string.
        /// </summary>
        private String getHTMLBodyData()
        {
            METHOD_NAME = "getBodyData";
            String strBody = string.Empty;
            String strAltDescData = string.Empty;
            try
            {
                if (this.m_objAppoitment != null)
                {
                    if (!string.IsNullOrEmpty(m_objAppoitment.Body))
                    {
                        strBody = m_objAppoitment.Body;

                        // The same escaping as the DESCRIPTION is applied so that the value stays
                        // on one line.
                        strBody = strBody.Replace("\r", "\\r");
                        strBody = strBody.Replace("\n", "\\n");

                        // Nothing is emitted when the body is empty. Callers add this line before
                        // END:VEVENT.
                        strAltDescData = strAltDescData + "X-ALT-DESC:" + strBody + "\r\n";
                    }
                }
            }
            catch (System.Exception objException)
            {
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS  -> getBodyData() : " + objException.Message);
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, " Stack Strace : " + objException.StackTrace);
            }
            return strAltDescData;
        }

        /// <summary>
        /// Builds at most one RRULE line from the recurrence object, with RecurrencePattern
        /// choosing the branch. Each branch bounds the rule either by UNTIL, taken from
        /// RecurrenceEndDate when the pattern's EndBy is set and the date is known, or by COUNT
        /// from the pattern's Occurrence. Any exception is logged, and the text built before it is
        /// still tidied and returned.
        /// </summary>
        private String getReccurringData()
        {
            METHOD_NAME = "getRecurringData";
            // This read happens before the try, so an exception from this property access is not
            // caught here and goes to the caller.
            Recurrence objRepeatInfo = this.m_objAppoitment.RecurrenceObject;
            String strRReccuringData = null;
            String strRecurDaysData = null;
            try
            {
                if ((this.m_objAppoitment.IsRecurring) && (objRepeatInfo != null))
                {
                    // Only a recurring item with a recurrence object gets a rule; otherwise the
                    // result stays null and adds nothing to the text.
                    strRReccuringData = string.Empty;

                    #region Daily
                    // An unlisted pattern adds nothing; the empty string then fails the final
                    // check and is returned without a line break.
                    switch (objRepeatInfo.RecurrencePattern)
                    {
                        case RecType.Daily:
                            Daily objDailyRecurrence = objRepeatInfo.DailyRecurrence;
                            if (objDailyRecurrence != null)
                            {
                                strRReccuringData = strRReccuringData + "RRULE:FREQ=DAILY;";
                                // UNTIL is used only when the pattern says it ends by a date and
                                // that date is set. In every other case the rule is bounded by
                                // COUNT.
                                if (objDailyRecurrence.EndBy == true && m_objAppoitment.RecurrenceObject.RecurrenceEndDate != DateTime.MinValue)
                                {
                                    // Example: Interval 2 and an end date of 31 May at midnight
                                    // give "RRULE:FREQ=DAILY;INTERVAL=2;UNTIL=yyyy0531T000000Z;",
                                    // whose trailing ';' the final trim removes.
                                    strRReccuringData = strRReccuringData + "INTERVAL=" + objDailyRecurrence.Interval.ToString() + ";" + GetUNTILDateRange(m_objAppoitment.RecurrenceObject.RecurrenceEndDate) + ";";
                                }
                                else
                                {
                                    // Calling ToString on a number never gives an empty string, so
                                    // this branch always writes the pattern's own interval and
                                    // occurrence count.
                                    if (!string.IsNullOrEmpty(objDailyRecurrence.Interval.ToString()))
                                    {
                                        // Example: Interval 1 and Occurrence 10 give
                                        // "RRULE:FREQ=DAILY;INTERVAL=1;COUNT=10" followed by CRLF.
                                        strRReccuringData = strRReccuringData + "INTERVAL=" + objDailyRecurrence.Interval.ToString() + ";COUNT=" + objDailyRecurrence.Occurrence + "\r\n";
                                    }
                                    else
                                    {
                                        strRReccuringData = strRReccuringData + "INTERVAL=1;COUNT=" + objRepeatInfo.Duration + "\r\n";
                                    }
                                }
                            }
                            break;
                        #endregion


                        #region Weekly
                        case RecType.Weekly:
                            Weekly objWeeklyRecurrence = objRepeatInfo.WeeklyRecurrence;
                            if (objWeeklyRecurrence != null)
                            {
                                // The weekly order is COUNT or UNTIL, then INTERVAL, then BYDAY
                                // when WeekDays is not empty. Example: Occurrence 8, Interval 1
                                // and WeekDays "1;3" give
                                // "RRULE:FREQ=WEEKLY;COUNT=8;INTERVAL=1;BYDAY=MO,WE".
                                strRReccuringData = strRReccuringData + "RRULE:FREQ=WEEKLY;";

                                if (objWeeklyRecurrence.EndBy == true && m_objAppoitment.RecurrenceObject.RecurrenceEndDate != DateTime.MinValue)
                                {
                                    strRReccuringData = strRReccuringData + GetUNTILDateRange(m_objAppoitment.RecurrenceObject.RecurrenceEndDate) + ";";
                                }
                                else
                                {
                                    strRReccuringData = strRReccuringData + "COUNT=" + objWeeklyRecurrence.Occurrence + ";";
                                }
                                // Each part here ends with ';', so without a WeekDays list the
                                // rule ends in ';' until the final trim removes it.
                                strRReccuringData = strRReccuringData + "INTERVAL=" + objWeeklyRecurrence.Interval.ToString() + ";";

                                if (!string.IsNullOrEmpty(objWeeklyRecurrence.WeekDays))
                                {
                                    strRReccuringData = strRReccuringData + "BYDAY=";
                                    strRecurDaysData = getWeekDays(objWeeklyRecurrence.WeekDays);
                                    strRReccuringData = strRReccuringData + strRecurDaysData;
                                    // This removes the trailing comma left by getWeekDays. For
                                    // example, "BYDAY=MO,WE," becomes "BYDAY=MO,WE".
                                    strRReccuringData = strRReccuringData.TrimEnd(',');
                                }
                            }
                            break;
                        #endregion


                        #region Monthly
                        case RecType.Monthly:
                            Monthly objMonthlyRecurrence = objRepeatInfo.MonthlyRecurrence;
                            if (objMonthlyRecurrence != null)
                            {
                                // Monthly rules name either a day of the month or a weekday with
                                // its position in the month. Example: Occurrence 6, Interval 1, an
                                // empty Week_Day and DayOfMonth 15 give
                                // "RRULE:FREQ=MONTHLY;COUNT=6;INTERVAL=1;BYMONTHDAY=15".
                                strRReccuringData = strRReccuringData + "RRULE:FREQ=MONTHLY;";
                                if (objMonthlyRecurrence.EndBy == true && m_objAppoitment.RecurrenceObject.RecurrenceEndDate != DateTime.MinValue)
                                {
                                    strRReccuringData = strRReccuringData + GetUNTILDateRange(m_objAppoitment.RecurrenceObject.RecurrenceEndDate) + ";";
                                }
                                else
                                {
                                    strRReccuringData = strRReccuringData + "COUNT=" + objMonthlyRecurrence.Occurrence + ";";
                                }
                                // INTERVAL is written without a trailing ';', so each later part
                                // in this branch starts with its own ';'.
                                strRReccuringData = strRReccuringData + "INTERVAL=" + objMonthlyRecurrence.Interval.ToString();

                                if (string.IsNullOrEmpty(objMonthlyRecurrence.Week_Day))
                                {
                                    strRReccuringData = strRReccuringData + ";" + "BYMONTHDAY=" + objMonthlyRecurrence.DayOfMonth;
                                }
                                else
                                {
                                    // Only the text before the first '.' is used. It is read as a
                                    // day number with 0 for Sunday through 6 for Saturday. Any
                                    // other number adds no BYDAY part, and a non-numeric value
                                    // throws and is caught below.
                                    String[] strWeeks = objMonthlyRecurrence.Week_Day.Split('.');
                                    // Example: Week_Day "5" and Week 2 give
                                    // ";BYDAY=FR;BYSETPOS=2", the second Friday of the month.
                                    string dayofweeks = strWeeks[0];

                                    // When this conversion throws, the text built so far, ending
                                    // at INTERVAL, is still tidied by the final trim and returned.
                                    switch (Convert.ToInt32(dayofweeks))
                                    {
                                        case 1:
                                            strRReccuringData += ";BYDAY=MO";
                                            break;
                                        case 2:
                                            strRReccuringData += ";BYDAY=TU";
                                            break;
                                        case 3:
                                            strRReccuringData += ";BYDAY=WE";
                                            break;
                                        case 4:
                                            strRReccuringData += ";BYDAY=TH";
                                            break;
                                        case 5:
                                            strRReccuringData += ";BYDAY=FR";
                                            break;
                                        case 6:
                                            strRReccuringData += ";BYDAY=SA";
                                            break;
                                        case 0:
                                            strRReccuringData += ";BYDAY=SU";
                                            break;
                                    }
                                    // Week is compared with and set to numbers, so its string form
                                    // is never empty and BYSETPOS is written whenever Week_Day is
                                    // set.
                                    if (!string.IsNullOrEmpty(objMonthlyRecurrence.Week.ToString()))
                                    {
                                        // A week value of 5 is rewritten as -1, and the rewrite
                                        // changes the recurrence object itself. BYSETPOS=-1
                                        // selects the last matching weekday of the month, so a
                                        // "5th Friday" rule becomes "last Friday".
                                        if (objMonthlyRecurrence.Week == 5)
                                            objMonthlyRecurrence.Week = -1;
                                        strRReccuringData = strRReccuringData + ";BYSETPOS=" + objMonthlyRecurrence.Week.ToString();
                                    }
                                }

                                // This line break is removed and added back by the final trim, so
                                // the rule ends in exactly one CRLF.
                                strRReccuringData += "\r\n";
                            }
                            break;
                        #endregion


                        #region Yearly
                        case RecType.Yearly:
                            // A null yearly pattern leaves the result empty.
                            Yearly objYearlyRecurrence = objRepeatInfo.YearlyRecurrence;
                            if (objYearlyRecurrence != null)
                            {
                                // Every yearly rule carries BYMONTH; the MonthNth form adds a
                                // weekday and a position, and the other form adds an interval and
                                // a day of the month.
                                strRReccuringData = strRReccuringData + "RRULE:FREQ=YEARLY;";
                                if (objYearlyRecurrence.EndBy == true && m_objAppoitment.RecurrenceObject.RecurrenceEndDate != DateTime.MinValue)
                                {
                                    strRReccuringData = strRReccuringData + GetUNTILDateRange(m_objAppoitment.RecurrenceObject.RecurrenceEndDate) + ";";
                                }
                                else
                                {
                                    strRReccuringData = strRReccuringData + "COUNT=" + objYearlyRecurrence.Occurrence + ";";
                                }

                                // The month enum is written as its numeric value, so BYMONTH
                                // carries the value the enum holds.
                                int monthOfYear = Convert.ToInt16(objYearlyRecurrence.MonthOfYearEnum);

                                // Example: a month enum value of 3 gives "BYMONTH=3;".
                                strRReccuringData = strRReccuringData + "BYMONTH=" + monthOfYear.ToString() + ";";
                                // In the MonthNth form the weekday comes from getWeekDaysText,
                                // which already ends with ';', followed by BYSETPOS. In the other
                                // form the rule instead names a fixed day of the month.
                                if (objYearlyRecurrence.RecSubType == RecSubType.MonthNth)
                                {
                                    int week = Convert.ToInt16(objYearlyRecurrence.WeekEnum);
                                    // Week numbers above 4 are mapped to -1 so that BYSETPOS
                                    // selects the last occurrence within the month.
                                    if (week > 4)
                                    {
                                        week = -1;
                                    }

                                    // Example: WeekEnum 2 and WeekDaysEnum DayMon give
                                    // "...BYMONTH=3;BYDAY=MO;BYSETPOS=2"; this form writes no
                                    // INTERVAL. A null from getWeekDaysText adds nothing, which
                                    // leaves BYSETPOS directly after BYMONTH.
                                    strRReccuringData += getWeekDaysText(objYearlyRecurrence.WeekDaysEnum);
                                    strRReccuringData = strRReccuringData + "BYSETPOS=" + week.ToString();
                                }
                                else
                                {
                                    strRReccuringData = strRReccuringData + "INTERVAL=" + objYearlyRecurrence.Interval.ToString() + ";";
                                    // Example: Interval 1 and DayOfMonth 9 give
                                    // "INTERVAL=1;BYMONTHDAY=9;" and CRLF; the final trim removes
                                    // both the line break and the ';' before adding one CRLF.
                                    strRReccuringData = strRReccuringData + "BYMONTHDAY=" + objYearlyRecurrence.DayOfMonth + ";\r\n";
                                }
                            }
                            break;
                            #endregion
                    }
                }
            }
            catch (System.Exception objException)
            {
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS  -> getBodyData() : " + objException.Message);
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, " Stack Strace : " + objException.StackTrace);
            }
            // Each pattern ends its rule differently; the rule becomes one line with no trailing ';'.
            if (!string.IsNullOrEmpty(strRReccuringData))
                strRReccuringData = strRReccuringData.Trim().TrimEnd(';') + "\r\n";
            return strRReccuringData;
        }

        /// <summary>
        /// Builds the UNTIL part of an RRULE from the recurrence end date, for every pattern in
        /// getReccurringData that ends by date.
        /// </summary>
        private String GetUNTILDateRange(DateTime rangeEndDate)
        {
            StringBuilder sb = new StringBuilder(1024);
            try
            {
                // The result has the form UNTIL=yyyyMMddTHHmmssZ with month, day, hour, minute and
                // second zero-padded. For example, 9 March at 7:05:03 gives "...0309T070503Z". The
                // date is not converted to UTC here; the Z is simply appended.
                sb.Append("UNTIL=");

                //;Year
                sb.Append(rangeEndDate.Year);

                //;Month
                if (rangeEndDate.Month < 10)
                    sb.Append("0" + rangeEndDate.Month.ToString());
                else
                    sb.Append(rangeEndDate.Month);

                //;Day
                if (rangeEndDate.Day < 10)
                    sb.Append("0" + rangeEndDate.Day.ToString());
                else
                    sb.Append(rangeEndDate.Day);

                //;save T
                sb.Append("T");

                //;Hour
                if (rangeEndDate.Hour < 10)
                    sb.Append("0" + rangeEndDate.Hour.ToString());
                else
                    sb.Append(rangeEndDate.Hour);

                //;Minute
                if (rangeEndDate.Minute < 10)
                    sb.Append("0" + rangeEndDate.Minute.ToString());
                else
                    sb.Append(rangeEndDate.Minute);

                //;Second
                if (rangeEndDate.Second < 10)
                    sb.Append("0" + rangeEndDate.Second.ToString());
                else
                    sb.Append(rangeEndDate.Second);

                sb.Append("Z");
            }
            catch (System.Exception objException)
            {
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS  -> GetUntilDateRange() : " + objException.Message);
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, " Stack Strace : " + objException.StackTrace);
            }
            // Returns the text built in the builder; on an exception this is whatever was appended
            // before it.
            return sb.ToString();
        }

        /// <summary>
        /// Used only by the yearly MonthNth rule, to turn the WeekDays enum into a BYDAY part; the
        /// group values expand to several days, for example DayWeekEnd to SU,SA.
        /// </summary>
        private String getWeekDaysText(WeekDays p_objWeekdays)
        {
            String strRecurDays = null;
            METHOD_NAME = "getWeekDaysText";
            try
            {
                // Each result ends with ';' because BYSETPOS is appended directly after it. A
                // value not listed here returns null, which adds nothing.
                switch (p_objWeekdays)
                {
                    case WeekDays.DayEveryDay:
                        strRecurDays = "BYDAY=SU,MO,TU,WE,TH,FR,SA;";
                        break;
                    case WeekDays.DayWeekDay:
                        strRecurDays = "BYDAY=MO,TU,WE,TH,FR;";
                        break;
                    case WeekDays.DayWeekEnd:
                        strRecurDays = "BYDAY=SU,SA;";
                        break;
                    case WeekDays.DaySun:
                        strRecurDays = "BYDAY=SU;";
                        break;
                    case WeekDays.DayMon:
                        strRecurDays = "BYDAY=MO;";
                        break;
                    case WeekDays.DayTue:
                        strRecurDays = "BYDAY=TU;";
                        break;
                    case WeekDays.DayWed:
                        strRecurDays = "BYDAY=WE;";
                        break;
                    case WeekDays.DayThu:
                        strRecurDays = "BYDAY=TH;";
                        break;
                    case WeekDays.DayFri:
                        strRecurDays = "BYDAY=FR;";
                        break;
                    case WeekDays.DaySat:
                        strRecurDays = "BYDAY=SA;";
                        break;
                }
            }
            catch (System.Exception objException)
            {
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS  -> getBodyData() : " + objException.Message);
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, " Stack Strace : " + objException.StackTrace);
            }
            return strRecurDays;
        }

        /// <summary>
        /// Turns a ';'-separated list of weekday numbers into a comma-separated BYDAY value. When
        /// no token maps to a day, the result is null.
        /// </summary>
        private String getWeekDays(String p_WeekDays)
        {
            METHOD_NAME = "getWeekDays";
            String strRecurDays = null;
            try
            {
                string[] strTokens = { ";" };
                // Weekday numbers are separated by ';', and empty entries are dropped. For
                // example, "1;3;5" yields "MO,WE,FR,". getReccurringData trims the trailing comma.
                string[] strWeekdays = p_WeekDays.Split(strTokens, StringSplitOptions.RemoveEmptyEntries);
                if (strWeekdays != null)
                {
                    int length = strWeekdays.Length;
                    for (int jCount = 0; jCount < length; jCount++)
                    {
                        // The numbering matches the monthly case: 0 is Sunday and 1 to 6 are
                        // Monday to Saturday. Any other number is skipped, and a token that is not
                        // a number aborts the whole list through the catch.
                        switch (Convert.ToInt32(strWeekdays[jCount]))
                        {
                            case 1:
                                strRecurDays = strRecurDays + "MO,";
                                break;
                            case 2:
                                strRecurDays = strRecurDays + "TU,";
                                break;
                            case 3:
                                strRecurDays = strRecurDays + "WE,";
                                break;
                            case 4:
                                strRecurDays = strRecurDays + "TH,";
                                break;
                            case 5:
                                strRecurDays = strRecurDays + "FR,";
                                break;
                            case 6:
                                strRecurDays = strRecurDays + "SA,";
                                break;
                            case 0:
                                strRecurDays = strRecurDays + "SU,";
                                break;
                        }
                    }
                }
            }
            catch (System.Exception objException)
            {
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "ConvertToICS  -> getBodyData() : " + objException.Message);
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, " Stack Strace : " + objException.StackTrace);
            }
            return strRecurDays;
        }

        /// <summary>
        /// Returns one ORGANIZER line that uses the Organizer text as both display name and mailto
        /// value, or an empty string when there is no organizer. Example: Organizer "x" gives
        /// "ORGANIZER;CN=x:mailto:x".
        /// </summary>
        private String getChairData()
        {
            METHOD_NAME = "getChairData";
            // Organizer is read outside the try, so this method depends on the caller having
            // already checked the appointment for null.
            String strAppnChair = m_objAppoitment.Organizer;
            String strtempChairDetails = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(strAppnChair))
                {
                    try
                    {
                        strtempChairDetails = strtempChairDetails + "ORGANIZER;CN=" + strAppnChair + ":mailto:" + strAppnChair + "\r\n";
                    }
                    catch (Exception objEx)
                    {
                        m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Message::" + objEx.Message);
                        m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Trace::" + objEx.StackTrace);
                    }
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Message::" + objEx.Message);
                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Trace::" + objEx.StackTrace);
            }
            return strtempChairDetails;
        }

        /// <summary>
        /// Collects ATTENDEE lines from three groups in a fixed order: To, or RequiredAttendees
        /// when To is empty; then CC, or OptionalAttendees; then BCC, or Resources. Each group is
        /// split on ';' and handled in its own try, so a failure drops only that group. The result
        /// is the empty string when every group is empty.
        /// </summary>
        private String getAttendeeData()
        {
            METHOD_NAME = "getAttendeeData";
            String strtempRecipientData = string.Empty;
            String strAttendees = null;

            // With no recipients at all the result is empty.
            strAttendees = string.Empty;
            //Adding to Attendees
            if (!String.IsNullOrEmpty(m_objAppoitment.To))
            {
                try
                {
                    String strCCRecipientName = null;
                    strtempRecipientData = m_objAppoitment.To;
                    String stratt1 = null;
                    // Recipients are separated by ';'. Empty entries are kept, so a trailing ';'
                    // produces an ATTENDEE line with an empty name.
                    string[] strTo = strtempRecipientData.Split(';');
                    // Example: To "CN=ghi/O=p/O=q;def" gives two lines,
                    // "ATTENDEE;CN=ghi/p/q;RSVP=TRUE:mailto:ghi/p/q" and
                    // "ATTENDEE;CN=def;RSVP=TRUE:mailto:def".
                    foreach (string strCCRecipientname in strTo)
                    {
                        if (strCCRecipientname.Contains("CN="))
                        {
                            // An entry containing "CN=" has its first three characters removed and
                            // each "/O=" replaced by "/". For example, "CN=abc/O=x" becomes
                            // "abc/x". The same text is used as both the display name and the
                            // mailto value.
                            strCCRecipientName = strCCRecipientname.Remove(0, 3);
                            strCCRecipientName = strCCRecipientName.Replace("/O=", "/");
                            stratt1 = stratt1 + "ATTENDEE;CN=" + strCCRecipientName + ";RSVP=TRUE:mailto:" + strCCRecipientName + "\r\n";
                        }
                        else
                        {
                            stratt1 = stratt1 + "ATTENDEE;CN=" + strCCRecipientname + ";RSVP=TRUE:mailto:" + strCCRecipientname + "\r\n";
                        }
                    }
                    // Split returns at least one entry, so a non-empty To produces at least one
                    // line; this group replaces the still-empty result rather than appending to
                    // it.
                    strAttendees = stratt1;
                    stratt1 = null;
                    strTo = null;
                }
                catch (Exception objEx)
                {
                    m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Message::" + objEx.Message);
                    m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Trace::" + objEx.StackTrace);
                }
            }
            else if (!String.IsNullOrEmpty(m_objAppoitment.RequiredAttendees))
            {
                try
                {
                    strtempRecipientData = m_objAppoitment.RequiredAttendees;
                    String stratt1 = null;
                    // Required attendees are written as they stand; unlike To, no CN= prefix is
                    // stripped.
                    string[] strTo = strtempRecipientData.Split(';');
                    foreach (string strCCRecipientname in strTo)
                    {
                        stratt1 = stratt1 + "ATTENDEE;CN=" + strCCRecipientname + ";RSVP=TRUE:mailto:" + strCCRecipientname + "\r\n";
                    }
                    strAttendees = stratt1;
                    stratt1 = null;
                    strTo = null;
                }
                catch (Exception objEx)
                {
                    m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Message::" + objEx.Message);
                    m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Trace::" + objEx.StackTrace);
                }
            }

            // CC takes precedence over OptionalAttendees, and either one is written with
            // ROLE=OPT-PARTICIPANT.
            if (!String.IsNullOrEmpty(m_objAppoitment.CC))
            {
                strtempRecipientData = string.Empty;
                String stratt1 = null;
                try
                {
                    String strCCRecipientName = null;

                    strtempRecipientData = m_objAppoitment.CC;
                    stratt1 = null;
                    {
                        {
                            {
                                string[] strTo = strtempRecipientData.Split(';');
                                foreach (string strRecipientname in strTo)
                                {
                                    if (strRecipientname.Contains("CN="))
                                    {
                                        strCCRecipientName = strRecipientname.Remove(0, 3);
                                        strCCRecipientName = strCCRecipientName.Replace("/O=", "/");
                                        stratt1 = stratt1 + "ATTENDEE;CN=" + strCCRecipientName + ";ROLE=OPT-PARTICIPANT;RSVP=TRUE:mailto:" + strCCRecipientName + "\r\n";
                                    }
                                    else
                                    {
                                        stratt1 = stratt1 + "ATTENDEE;CN=" + strRecipientname + ";ROLE=OPT-PARTICIPANT;RSVP=TRUE:mailto:" + strRecipientname + "\r\n";
                                    }
                                }
                                // Optional attendees are appended after the required ones, which
                                // keeps the groups in the order To, CC, BCC in the output.
                                strAttendees = strAttendees + stratt1;
                                stratt1 = null;
                                strTo = null;
                            }
                        }
                    }
                }
                catch (Exception objEx)
                {
                    m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Message::" + objEx.Message);
                    m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Trace::" + objEx.StackTrace);
                }
            }
            else if (!String.IsNullOrEmpty(m_objAppoitment.OptionalAttendees))
            {
                strtempRecipientData = string.Empty;
                String stratt1 = null;

                try
                {
                    strtempRecipientData = m_objAppoitment.OptionalAttendees;
                    stratt1 = null;

                    {
                        string[] strTo = strtempRecipientData.Split(';');
                        foreach (string strRecipientname in strTo)
                        {
                            // As with RequiredAttendees, entries are written as they stand, and
                            // each one gets the optional-participant role.
                            stratt1 = stratt1 + "ATTENDEE;CN=" + strRecipientname + ";ROLE=OPT-PARTICIPANT;RSVP=TRUE:mailto:" + strRecipientname + "\r\n";
                        }
                        strAttendees = strAttendees + stratt1;
                        stratt1 = null;
                        strTo = null;
                    }
                }
                catch (Exception objEx)
                {
                    m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Message::" + objEx.Message);
                    m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Trace::" + objEx.StackTrace);
                }
            }

            // BCC takes precedence over Resources. BCC entries are written without a role, while
            // resources get CUTYPE=RESOURCE and ROLE=NON-PARTICIPANT.
            if (!String.IsNullOrEmpty(m_objAppoitment.BCC))
            {
                try
                {
                    String strCCRecipientName = null;

                    strtempRecipientData = m_objAppoitment.BCC;
                    String stratt1 = null;
                    string[] strTo = strtempRecipientData.Split(';');
                    foreach (string strCCRecipientname in strTo)
                    {
                        if (strCCRecipientname.Contains("CN="))
                        {
                            strCCRecipientName = strCCRecipientname.Remove(0, 3);
                            strCCRecipientName = strCCRecipientName.Replace("/O=", "/");
                            // BCC entries get the same CN= stripping as To and no role, so in the
                            // output they look like To attendees.
                            stratt1 = stratt1 + "ATTENDEE;CN=" + strCCRecipientName + ";RSVP=TRUE:mailto:" + strCCRecipientName + "\r\n";
                        }
                        else
                        {
                            stratt1 = stratt1 + "ATTENDEE;CN=" + strCCRecipientname + ";RSVP=TRUE:mailto:" + strCCRecipientname + "\r\n";
                        }
                    }
                    strAttendees += stratt1;
                    stratt1 = null;
                    strTo = null;
                }
                catch (Exception objEx)
                {
                    m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Message::" + objEx.Message);
                    m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Trace::" + objEx.StackTrace);
                }
            }
            else if (!string.IsNullOrEmpty(m_objAppoitment.Resources))
            {
                try
                {
                    strtempRecipientData = m_objAppoitment.Resources;
                    String stratt1 = null;
                    string[] strTo = strtempRecipientData.Split(';');
                    foreach (string strCCRecipientname in strTo)
                    {
                        // Example: Resources "Room 1" gives "ATTENDEE;CN=Room
                        // 1;CUTYPE=RESOURCE;ROLE=NON-PARTICIPANT;RSVP=TRUE:mailto:Room 1". The
                        // same Resources text also appears in the DESCRIPTION block built by
                        // getBodyData.
                        stratt1 = stratt1 + "ATTENDEE;CN=" + strCCRecipientname + ";CUTYPE=RESOURCE;ROLE=NON-PARTICIPANT;RSVP=TRUE:mailto:" + strCCRecipientname + "\r\n";
                    }
                    strAttendees += stratt1;
                    stratt1 = null;
                    strTo = null;
                }
                catch (Exception objEx)
                {
                    m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Message::" + objEx.Message);
                    m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, "Stack Trace::" + objEx.StackTrace);
                }
            }

            return strAttendees;
        }

        /// <summary>
        /// Used for attachment names and for the temporary file name of an embedded message. A null
        /// name makes the first Replace call throw. Example on Windows: "a/b:c" gives "a_b_c".
        /// </summary>
        internal static string RemoveInvalidCharsFromFileName(string filename)
        {
            string temp = filename;
            // Every character the platform forbids in file names becomes '_', and the result is
            // capped at 250 characters.
            foreach (char badChar in Path.GetInvalidFileNameChars())
            {
                temp = temp.Replace(badChar, '_');
            }
            if (temp.Length > 250)
                temp = temp.Substring(0, 250);
            return temp;
        }

        /// <summary>
        /// Returns one ATTACH line per attachment, each holding the bytes as a single base64 value
        /// with the name in X-FILENAME. The bytes come from a file on disk or an in-memory array,
        /// or, for an embedded message that has none, from its HTML body. Each item is handled in
        /// its own try.
        /// </summary>
        private String getAttchmentData()
        {
            METHOD_NAME = "getAttchmentData";
            String stratt = string.Empty;
            StringBuilder strbldrAttachment = new StringBuilder();
            Attachment objAppnAttachment = null;
            if (m_objAppoitment.Attachments != null)
            {
                int intAttachmentsCount = m_objAppoitment.Attachments.Count;
                if (intAttachmentsCount != 0)
                {
                    try
                    {
                    for (int jCount = 0; jCount < intAttachmentsCount; jCount++)
                    {
                            objAppnAttachment = null;
                            try
                            {
                                stratt = null;

                                // Only items whose exact type is Attachment are cast. For any
                                // other item objAppnAttachment stays null and the lines below
                                // throw, which the per-item catch logs.
                                if (m_objAppoitment.Attachments[jCount].GetType() == typeof(Attachment))
                                {
                                    objAppnAttachment = (Attachment)m_objAppoitment.Attachments[jCount];
                                }
                                byte[] arrAttachmentBytes = null;
                                // arrAttachmentBytes was set to null on the line above, so this
                                // test depends only on IsEmbeded: an embedded item's X-FILENAME is
                                // FileName plus Extension, and any other item uses FileName alone.
                                if (arrAttachmentBytes == null && objAppnAttachment.IsEmbeded)
                                {
                                    // The cleaned name is stored back on the attachment object, so
                                    // the File.Exists check below and any later reader of this
                                    // attachment see the cleaned name.
                                    objAppnAttachment.FileName = RemoveInvalidCharsFromFileName(objAppnAttachment.FileName);
                                    stratt = "ATTACH;ENCODING=BASE64;VALUE=BINARY;X-FILENAME=\"" + objAppnAttachment.FileName + objAppnAttachment.Extension + "\":";
                                }
                                else
                                {
                                    objAppnAttachment.FileName = RemoveInvalidCharsFromFileName(objAppnAttachment.FileName);
                                    stratt = "ATTACH;ENCODING=BASE64;VALUE=BINARY;X-FILENAME=\"" + objAppnAttachment.FileName + "\":";
                                }
                                // The bytes come from the first source that is available, in this
                                // order: the item's string form read as a path, an existing file
                                // named by FileName, and then the in-memory AsArray.
                                if (objAppnAttachment == null)
                                    arrAttachmentBytes = File.ReadAllBytes(m_objAppoitment.Attachments[jCount].ToString());
                                else if (File.Exists(objAppnAttachment.FileName))
                                    arrAttachmentBytes = File.ReadAllBytes(objAppnAttachment.FileName);
                                else
                                    arrAttachmentBytes = objAppnAttachment.AsArray;

                                // When no bytes were found for an embedded message, an .eml or
                                // extensionless one contributes its HTML body bytes. An .msg one
                                // is written to a Temp folder under the current directory, read
                                // back, and the temporary file is deleted.
                                if (arrAttachmentBytes == null && objAppnAttachment.IsEmbeded)
                                {
                                    MailManipulator objMailManipulator = new MailManipulator();
                                    // An empty extension matches this first test, so such a
                                    // message always takes the .eml route.
                                    if (string.IsNullOrEmpty(objAppnAttachment.Extension) || objAppnAttachment.Extension.ToLower() == ".eml")// for .eml file attachment;
                                    {
                                        TORTEZA.SysMessagingItems.Mail objMail = (TORTEZA.SysMessagingItems.Mail)objAppnAttachment.EmbeddedMessage;
                                        arrAttachmentBytes = objMail.ByteArrHtmlBody;
                                    }
                                    else if (string.IsNullOrEmpty(objAppnAttachment.Extension) || objAppnAttachment.Extension.ToLower() == ".msg")
                                    {
                                        TORTEZA.SysMessagingItems.Mail objMail = (TORTEZA.SysMessagingItems.Mail)objAppnAttachment.EmbeddedMessage;
                                        arrAttachmentBytes = objMail.ByteArrHtmlBody;
                                        // The temporary file goes into a Temp folder under the
                                        // process's current directory, created on first use, and
                                        // is named after the message subject with invalid
                                        // characters replaced.
                                        String strTempFilePath = System.Environment.CurrentDirectory + @"\Temp";
                                        if (!Directory.Exists(strTempFilePath))
                                            Directory.CreateDirectory(strTempFilePath);
                                        strTempFilePath = strTempFilePath + @"\" + RemoveInvalidCharsFromFileName(objMail.Subject);
                                        objMailManipulator.convertEmailItemToMsg(ref objMail, strTempFilePath + objAppnAttachment.Extension, strTempFilePath + objAppnAttachment.Extension);
                                        arrAttachmentBytes = File.ReadAllBytes(strTempFilePath + objAppnAttachment.Extension);
                                        File.Delete(strTempFilePath + objAppnAttachment.Extension);
                                        objMailManipulator = null;
                                    }
                                }
                                // If the bytes are still null, ToBase64String throws. The
                                // per-attachment catch then logs it and drops only this
                                // attachment.
                                stratt = stratt + Convert.ToBase64String(arrAttachmentBytes);
                                stratt += "\r\n";
                                // The base64 value is appended as one unbroken line followed by
                                // CRLF, with no line folding.
                                strbldrAttachment.Append(stratt);
                                stratt = null;
                            }
                            catch (Exception objEx)
                            {
                                // A failure skips only the current attachment, and the loop
                                // continues with the next one.
                                m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, objEx);
                            }
                        }
                        // The result holds one ATTACH line per attachment that succeeded. If the
                        // list is null or empty, an empty string is returned.
                        stratt = strbldrAttachment.ToString();
                    }
                    catch (Exception objEx)
                    {
                        m_objLogFile.LogError(this.CLASS_NAME, this.METHOD_NAME, objEx);
                    }
                }
                strbldrAttachment = null;
            }
            return stratt;
        }


    }// End of Class
}// End of namespace
