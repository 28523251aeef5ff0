/*
 * Fills the view's CSVDictionary from a CSV file that maps names or CN= values to SMTP addresses,
 * and runs the mail filter dialog that sets the view's date filter. Each reader skips the first
 * line, then handles each row as either a plain two-column row or a block of CN= lines followed by
 * an address row. Keys that contain '@' also add the text before the first '@' as a second key for
 * the same address. Dictionary, filter flag, date range and radio button all live on the view
 * passed to the constructor, so that view must be set before any method runs.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenroTra.View;
using System.Windows.Forms;

namespace ZenroTra.Presenter
{
    /// <summary>
    /// Export To EML Presenter - Contains logic for reading the address CSV file and setting the mail filter
    /// </summary>
    public class ExportToEMLPresenter
    {
        #region "VARIABLES / CONSTANTS"

        /// <summary>
        /// Class name used in log entries
        /// </summary>
        string CLASS_NAME;
        /// <summary>
        /// One static logger for the class. ReadCSVFile logs through MessageClass.m_objLogFile
        /// instead, so its entries go through that logger and not this one.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("ExportToEMLPresenter");

        /// <summary>
        /// The view that owns CSVDictionary, the filter flag, the date range and rdBtnMailFilters.
        /// Every method reads or writes its state through this field.
        /// </summary>
        ExportToEML m_objExportToEML;
        #endregion

        #region "CONSTRUCTOR"

        /// <summary>
        /// Constructor Logic 
        /// </summary>
        /// <param name="p_objView">View reference</param>
        public ExportToEMLPresenter(ExportToEML p_objView)
        {
            // Prefixed to every log message this class writes.
            CLASS_NAME = "ExportToEMLPresenter";
            m_objExportToEML = null;
            m_objExportToEML = p_objView;  
        }
        #endregion
/// <summary>
        /// Reads the CSV file that maps names to SMTP addresses
        /// </summary>
        /// <param name="p_StrCSVPath"></param>
        private void ReadCSVFile(string p_StrCSVPath)
        {
            string strKey = string.Empty;
            string strSMTP = string.Empty;
            // The reader is closed when the method ends.
            var readerCSv = new StreamReader(File.OpenRead(p_StrCSVPath));

            // This first read only consumes the header line. Its value is replaced before the loop
            // starts.
            string line = readerCSv.ReadLine();
            int cnt = 0;
            // cnt and duplicatecnt count keys taken directly from rows. acnt and aduplicatecnt
            // count keys made from the text before '@'. Each pair is logged once, after the loop.
            int duplicatecnt = 0;
            int acnt = 0;
            int aduplicatecnt = 0;

            // The first ReadLine result is overwritten here, so the first line of the file is
            // always skipped as a header. Blank lines are skipped; reading ends at end of file.
            line = readerCSv.ReadLine();
            try
            {
                // Stops only at end of file. A blank line inside the file does not end reading,
                // unlike in ReadCSVFile_old.
                while (line != null)
                {

                    // Commas inside a quoted field do not split it, so a quoted name containing a
                    // comma stays one field.
                    string[] row = ZenroTra.Classes.Common.SplitCSVLine(line);
                    // A single field containing CN= starts a block. Its key lines are gathered
                    // until a line with a comma supplies the address.
                    if (row.Length == 1 && !string.IsNullOrEmpty(row[0]) && row[0].Contains("CN="))
                    {
                        // DN or CN= found
                        List<string> lstCN = new List<string>();
                        // The quotes are trimmed from the first CN line only. Later CN lines
                        // gathered in the loop below are stored exactly as read.
                        row[0] = row[0].TrimStart(new char[] { '"' });
                        row[0] = row[0].TrimEnd(new char[] { '"' });
                        lstCN.Add(row[0]);
                        //'now read next line and get CN= right string if found
                        line = readerCSv.ReadLine();
                        // This collects continuation lines until one contains a comma, which is
                        // taken as the address row. It also stops at an empty line or end of file.
                        // Lines without CN= inside the block are read and dropped.
                        while (!string.IsNullOrEmpty(line) && !line.Contains(','))
                        {
                            if (line.Contains("CN=")) lstCN.Add(line);
                            line = readerCSv.ReadLine();
                        }
                        // If the block ended on an empty line or at end of file, none of the
                        // gathered CNs are stored. The loop's closing ReadLine then moves past
                        // that point.
                        if (!string.IsNullOrEmpty(line))
                        {
                            var rowSmtpTemp = ZenroTra.Classes.Common.SplitCSVLine(line);
                            // With two or more fields, field 1 is the address. Field 0 is used as
                            // a further key only if it also contains CN=.
                            if (rowSmtpTemp.Length > 1)
                            {
                                try
                                {
                                    if (rowSmtpTemp[0].Contains("CN=")) lstCN.Add(rowSmtpTemp[0]);

                                    // Every gathered CN maps to the same address. A key that is
                                    // already present keeps its earlier address and only raises
                                    // duplicatecnt, so the first mapping in the file wins.
                                    foreach (var strCN in lstCN)
                                    {
                                        if (!m_objExportToEML.CSVDictionary.ContainsKey(strCN))
                                        {
                                            m_objExportToEML.CSVDictionary.Add(strCN, rowSmtpTemp[1]);
                                            ++cnt;
                                        }
                                        else { ++duplicatecnt; }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                                }

                                MessageClass.m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + row[0] + "<>" + rowSmtpTemp[1]);
                                strKey = row[0];
                                // strKey is the first CN line of the block. If it contains '@',
                                // the text before the first '@' becomes one more key for the same
                                // address.
                                if (strKey.Contains("@"))
                                {
                                    row = strKey.Split('@');
                                    if (row.Length > 1)
                                    {
                                        try
                                        {
                                            row[0] = row[0].TrimStart(new char[] { '"' });
                                            row[0] = row[0].TrimEnd(new char[] { '"' });
                                            if (!m_objExportToEML.CSVDictionary.ContainsKey(row[0]))
                                            {
                                                m_objExportToEML.CSVDictionary.Add(row[0], rowSmtpTemp[1]);
                                                ++acnt;
                                            }
                                            else { ++aduplicatecnt; }
                                        }
                                        catch (Exception ex)
                                        {
                                            MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                                        }
                                        MessageClass.m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + row[0] + "<>" + rowSmtpTemp[1]);
                                    }
                                }
                            }
                            else if (rowSmtpTemp != null && rowSmtpTemp.Length == 1)
                            {
                                // This branch is reached only when the address row contains a
                                // comma but the splitter returned a single field. Here only the
                                // first CN line is stored, with the whole row as its address; any
                                // other gathered CNs are not added.
                                try
                                {
                                    row[0] = row[0].TrimStart(new char[] { '"' });
                                    row[0] = row[0].TrimEnd(new char[] { '"' });
                                    if (!m_objExportToEML.CSVDictionary.ContainsKey(row[0]))
                                    {
                                        m_objExportToEML.CSVDictionary.Add(row[0], rowSmtpTemp[0]);
                                        ++cnt;
                                    }
                                    else { ++duplicatecnt; }
                                    // strSMTP still holds whatever the last two-column row set, or
                                    // is empty. This log line can therefore show a stale value
                                    // instead of the address just stored.
                                    MessageClass.m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + row[0] + "<>" + strSMTP);
                                }
                                catch (Exception ex)
                                {
                                    MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                                }
                            }
                        }
                    }
                    else if (row.Length > 1 && !string.IsNullOrEmpty(row[0]) && !string.IsNullOrEmpty(row[1]) && !m_objExportToEML.CSVDictionary.ContainsKey(row[0]))
                    {
                        // The branch condition checks the key before quotes are trimmed, and the
                        // check below tests it again after trimming. A row whose untrimmed key is
                        // already present is skipped without counting and gets no '@'-derived key.
                        try
                        {

                            row[0] = row[0].TrimStart(new char[] { '"' });
                            row[0] = row[0].TrimEnd(new char[] { '"' });
                            if (!m_objExportToEML.CSVDictionary.ContainsKey(row[0]))
                            {
                                m_objExportToEML.CSVDictionary.Add(row[0], row[1]);
                                ++cnt;
                            }
                            else { ++duplicatecnt; }
                        }
                        catch (Exception ex)
                        {
                            MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                        }
                        MessageClass.m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + row[0] + "<>" + row[1]);
                        // strSMTP keeps this row's address so that the '@' split below can reuse
                        // it, since row is overwritten by Split.
                        strKey = row[0];
                        strSMTP = row[1];
                        // For example, a two-column row with key a@b and address X stores a→X in
                        // addition to a@b→X. That happens only when a is not yet a key.
                        if (strKey.Contains("@"))
                        {
                            row = strKey.Split('@');
                            if (row.Length > 1)
                            {
                                try
                                {
                                    row[0] = row[0].TrimStart(new char[] { '"' });
                                    row[0] = row[0].TrimEnd(new char[] { '"' });
                                    if (!m_objExportToEML.CSVDictionary.ContainsKey(row[0]))
                                    {
                                        m_objExportToEML.CSVDictionary.Add(row[0], strSMTP);
                                        ++acnt;
                                    }
                                    else { ++aduplicatecnt; }
                                }
                                catch (Exception ex)
                                {
                                    MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                                }
                                MessageClass.m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + row[0] + "<>" + strSMTP);
                            }
                        }
                    }
                    // After a CN block, line holds its address row. Reading here moves past that
                    // row, so it is never processed again as a plain two-column row.
                    line = readerCSv.ReadLine();
                }
                // Summary of the four counters, written once per file at Error level after the
                // whole file has been read.
                MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :Total Cnt = " + cnt.ToString() + ", Duplicate Count = " + duplicatecnt.ToString() + ", At Count = " + acnt.ToString() + "At Duplicate count = " + aduplicatecnt.ToString());
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
            }
            finally
            {
                // The reader is closed whether the loop finished or an exception ended it.
                // Exceptions thrown before the try block are not covered by this close.
                readerCSv.Close();
            }
        }

        /// <summary>
        /// Reads the CSV file that maps names to SMTP addresses (single CN line per entry)
        /// </summary>
        /// <param name="p_StrCSVPath"></param>
        private void ReadCSVFile_old(string p_StrCSVPath)
        {
            // Same row handling as ReadCSVFile, except that a CN block is exactly one CN line plus
            // the next line, which is taken as its address row whether or not it contains a comma.
            string strSMTP = string.Empty;
            string strKey = string.Empty;
            var readerCSv = new StreamReader(File.OpenRead(p_StrCSVPath));

            string line = readerCSv.ReadLine();
            int cnt = 0;
            int duplicatecnt = 0;
            int acnt = 0;
            int aduplicatecnt = 0;

            line = readerCSv.ReadLine();
            try
            {
                // Reading stops at the first empty line as well as at end of file, so any rows
                // after a blank line are never read.
                while (!string.IsNullOrEmpty(line))
                {

                    string[] row = ZenroTra.Classes.Common.SplitCSVLine(line);
                    if (row.Length == 1 && !string.IsNullOrEmpty(row[0]) && row[0].Contains("CN="))
                    {
                        // DN or CN= found
                        row[0] = row[0].TrimStart(new char[] { '"' });
                        row[0] = row[0].TrimEnd(new char[] { '"' });
                        // The line after a CN line is always taken as its address row. No further
                        // CN lines are gathered.
                        line = readerCSv.ReadLine();
                        if (!string.IsNullOrEmpty(line))
                        {
                            var rowSmtpTemp = ZenroTra.Classes.Common.SplitCSVLine(line);
                            if (rowSmtpTemp.Length > 1)
                            {
                                try
                                {
                                    if (!m_objExportToEML.CSVDictionary.ContainsKey(row[0]))
                                    {
                                        m_objExportToEML.CSVDictionary.Add(row[0], rowSmtpTemp[1]);
                                        ++cnt;
                                    }
                                    else { ++duplicatecnt; }
                                }
                                catch (Exception ex)
                                {
                                    m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                                }

                                m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + row[0] + "<>" + rowSmtpTemp[1]);
                                strKey = row[0];
                                if (strKey.Contains("@"))
                                {
                                    row = strKey.Split('@');
                                    if (row.Length > 1)
                                    {
                                        try
                                        {
                                            row[0] = row[0].TrimStart(new char[] { '"' });
                                            row[0] = row[0].TrimEnd(new char[] { '"' });
                                            if (!m_objExportToEML.CSVDictionary.ContainsKey(row[0]))
                                            {
                                                m_objExportToEML.CSVDictionary.Add(row[0], rowSmtpTemp[1]);
                                                ++acnt;
                                            }
                                            else { ++aduplicatecnt; }
                                        }
                                        catch (Exception ex)
                                        {
                                            m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                                        }
                                        m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + row[0] + "<>" + rowSmtpTemp[1]);
                                    }
                                }
                            }
                            else if (rowSmtpTemp != null && rowSmtpTemp.Length == 1)
                            {
                                try
                                {
                                    row[0] = row[0].TrimStart(new char[] { '"' });
                                    row[0] = row[0].TrimEnd(new char[] { '"' });
                                    if (!m_objExportToEML.CSVDictionary.ContainsKey(row[0]))
                                    {
                                        m_objExportToEML.CSVDictionary.Add(row[0], rowSmtpTemp[0]);
                                        ++cnt;
                                    }
                                    else { ++duplicatecnt; }
                                    m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + row[0] + "<>" + strSMTP);
                                }
                                catch (Exception ex)
                                {
                                    m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                                }
                            }
                        }
                    }
                    else if (row.Length > 1 && !string.IsNullOrEmpty(row[0]) && !string.IsNullOrEmpty(row[1]) && !m_objExportToEML.CSVDictionary.ContainsKey(row[0]))
                    {
                        try
                        {

                            row[0] = row[0].TrimStart(new char[] { '"' });
                            row[0] = row[0].TrimEnd(new char[] { '"' });
                            if (!m_objExportToEML.CSVDictionary.ContainsKey(row[0]))
                            {
                                m_objExportToEML.CSVDictionary.Add(row[0], row[1]);
                                ++cnt;
                            }
                            else { ++duplicatecnt; }
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                        }
                        m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + row[0] + "<>" + row[1]);
                        strKey = row[0];
                        strSMTP = row[1];
                        if (strKey.Contains("@"))
                        {
                            row = strKey.Split('@');
                            if (row.Length > 1)
                            {
                                try
                                {
                                    row[0] = row[0].TrimStart(new char[] { '"' });
                                    row[0] = row[0].TrimEnd(new char[] { '"' });
                                    if (!m_objExportToEML.CSVDictionary.ContainsKey(row[0]))
                                    {
                                        m_objExportToEML.CSVDictionary.Add(row[0], strSMTP);
                                        ++acnt;
                                    }
                                    else { ++aduplicatecnt; }
                                }
                                catch (Exception ex)
                                {
                                    m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                                }
                                m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + row[0] + "<>" + strSMTP);
                            }
                        }
                    }
                    line = readerCSv.ReadLine();
                }
                // Logs the same counter summary as ReadCSVFile, also at Error level.
                m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :Total Cnt = " + cnt.ToString() + ", Duplicate Count = " + duplicatecnt.ToString() + ", At Count = " + acnt.ToString() + "At Duplicate count = " + aduplicatecnt.ToString());
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
            }



        }


        /// <summary>
        /// Function to set Mail Filter
        /// </summary>
        public void SetMailFilter()
        {
            try
            {
                // A new dialog is created on each call. Its checkbox and date pickers start from
                // the view's current filter only when that filter is on.
                MailFilters objFilters = new MailFilters();

                if (m_objExportToEML.m_ISEmailFilter)
                {
                    objFilters.chkBoxIncldDate.Checked = true;

                    objFilters.dtEmailFrom.Value = m_objExportToEML.EmailFrom;
                    objFilters.dtEmailTo.Value = m_objExportToEML.EmailTo;
                }

                // Modal call: nothing below runs until the user closes the dialog.
                objFilters.ShowDialog();
                // If the dialog was applied with the date box checked, its range is copied to the
                // view. If it was applied unchecked, the filter is turned off but the old dates
                // are kept. If it was closed without applying, the filter is turned off and both
                // dates are reset to DateTime.MinValue.
                if (objFilters.ISFilterApplied)
                {
                    if (objFilters.chkBoxIncldDate.Checked)
                    {
                        m_objExportToEML.m_ISEmailFilter = true;
                        m_objExportToEML.EmailFrom = objFilters.EmailFrom;
                        m_objExportToEML.EmailTo = objFilters.EmailTo;
                    }
                    else
                    {
                        m_objExportToEML.m_ISEmailFilter = false;
                    }
                }
                else
                {
                    m_objExportToEML.m_ISEmailFilter = false;
                    m_objExportToEML.EmailFrom = DateTime.MinValue;
                    m_objExportToEML.EmailTo = DateTime.MinValue;
                }

                // Whenever the filter ends up off, including after cancelling, the view's mail
                // filter radio button is unchecked to match.
                if (!m_objExportToEML.m_ISEmailFilter)
                {
                    m_objExportToEML.rdBtnMailFilters.Checked = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception here is only logged; the view keeps whatever state was set before
                // it.
                m_objLogFile.Error(CLASS_NAME + "->btnMailFilter_Click(): ", ex);
            }
        }




        
    }
}
