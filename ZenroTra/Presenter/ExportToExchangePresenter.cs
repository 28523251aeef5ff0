/*
 * Drives the advanced-settings dialog for an export to Exchange and copies the user's choices into
 * fields of the export view it was built with. AdvSettings first fills a fresh dialog from the
 * view's stored values through ResetAdvSettingOptions, shows it modally, and on confirmation
 * writes each option back to the view. When a CSV path is given, ReadCSVFile fills the view's
 * CSVDictionary with keys mapped to addresses, including groups of several names that share one
 * address and extra keys cut from the part of a key before '@'. The view is the only state kept
 * between calls, so choices survive from one opening of the dialog to the next only through it.
 * AdvSettings logs any error through log4net rather than passing it to its caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using ZenroTra.View;
using System.Windows.Forms;
using System.IO;

using System.Collections;
namespace ZenroTra.Presenter
{
    /// <summary>
    /// Holds no settings of its own: every value read or written lives on the view given to the
    /// constructor, so a null view makes each call fail inside its try block and only log the
    /// error.
    /// </summary>
    class ExportToExchangePresenter
    {
        #region Varaibles declaration

        /// <summary>
        /// Prefix put before the method name in this class's log messages; set in the constructor.
        /// </summary>
        String CLASS_NAME;

        /// <summary>
        /// Static, so one logger named after the class is shared by all instances; ReadCSVFile logs
        /// through MessageClass's logger instead.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("ExportToExchangePresenter");

        /// <summary>
        /// View whose public fields and controls hold the export options that the methods below
        /// read and write.
        /// </summary>
        private ExportToExchange m_objExchView;

        #endregion Variables declaration


        #region Constructor

        /// <summary>
        /// Stores the view and the log prefix; nothing is read from the view until AdvSettings
        /// runs.
        /// </summary>
        public ExportToExchangePresenter(ExportToExchange p_objExchView)
        {
            CLASS_NAME = "ExportToExchangePresenter";
            m_objExchView = null;
            m_objExchView = p_objExchView;
        }

        #endregion Constructor

        /// <summary>
        /// Advanced settings option
        /// </summary>
        public void AdvSettings()
        {
            // A new dialog is built on each call, so its controls start at their designer defaults
            // and only ResetAdvSettingOptions brings back earlier choices.
            AdvanceSettings objAdvSetting = new AdvanceSettings();
            try
            {
                //Checking if domino mailbox option is selected
                if (m_objExchView.m_IsDominoMailBoxSelected == true)
                {
                    // For a Domino mailbox source the remove-encryption box and its label are
                    // disabled before the dialog is filled, so the user cannot change that option;
                    // its Checked state is still copied back on confirmation.
                    objAdvSetting.chkBoxRemoveEncryption.Enabled = false;
                    objAdvSetting.lblRemoveEncryption.Enabled = false;
                }
                // Must run before ShowDialog, which blocks until the dialog closes; filling
                // afterwards would not change what the user sees.
                ResetAdvSettingOptions(objAdvSetting);
                objAdvSetting.ShowDialog();
                // ISAdvSettingsSelected marks a confirmed dialog; any other close takes the else
                // branch below.
                if (objAdvSetting.ISAdvSettingsSelected)
                {
                    m_objExchView.m_ISAdvSettings = true;
                    m_objExchView.m_ISHTMLFormatting = objAdvSetting.chkBoxHTMLFormatting.Checked;
                    m_objExchView.m_ISInetHeader = objAdvSetting.chkBoxInetHeader.Checked;
                    m_objExchView.m_ISAllDocs = objAdvSetting.chkBoxAllDocuments.Checked;
                    m_objExchView.m_ISRemoveEncryption = objAdvSetting.chkBoxRemoveEncryption.Checked;
                    m_objExchView.m_ISDockLink = objAdvSetting.chkBoxDocklink.Checked;
                    // Format and domain are kept only while SMTP is on; otherwise both become
                    // empty strings, and ResetAdvSettingOptions does not restore them either.
                    if (objAdvSetting.chkBoxSetSMTP.Checked)
                    {
                        m_objExchView.m_ISSetSMTP = objAdvSetting.chkBoxSetSMTP.Checked;
                        m_objExchView.m_StrSMTPFormat = Convert.ToString(objAdvSetting.cmbBoxSMTPFormat.SelectedItem);
                        m_objExchView.m_StrDomainName = objAdvSetting.txtBoxDomainName.Text;
                    }
                    else
                    {
                        m_objExchView.m_ISSetSMTP = false;
                        m_objExchView.m_StrSMTPFormat = "";
                        m_objExchView.m_StrDomainName = "";
                    }

                    // The mappings of an earlier file are dropped; a chosen file then gives its own, and within the
                    // file a repeated key keeps its first address.
                    m_objExchView.CSVDictionary.Clear();
                    // An empty path turns CSV mapping off and stores null, which
                    // ResetAdvSettingOptions later puts back into the text box as an empty box.
                    if (!string.IsNullOrEmpty(objAdvSetting.txtBoxCSVFilePath.Text))
                    {
                        m_objExchView.m_StrCSVFilePath = objAdvSetting.txtBoxCSVFilePath.Text;
                        m_objExchView.m_ISAddCSV = true;
                        // Runs after the Clear above, so the dictionary ends up holding only this
                        // file's mappings; a read error leaves it holding the rows read before the
                        // error.
                        ReadCSVFile(m_objExchView.m_StrCSVFilePath);
                    }
                    else
                    {
                        m_objExchView.m_ISAddCSV = false;
                        m_objExchView.m_StrCSVFilePath = null;
                    }

                    // When on, the view takes the dialog's mapping dictionary; when off, the
                    // view's own dictionary is emptied.
                    if (objAdvSetting.chkBoxFolderMapping.Checked)
                    {
                        m_objExchView.m_ISFolderMapping = true;
                        m_objExchView.objMapFoldDictionary = objAdvSetting.objMapFoldDictionary;
                    }
                    else
                    {
                        m_objExchView.m_ISFolderMapping = false;
                        m_objExchView.objMapFoldDictionary.Clear();
                    }
                    if (objAdvSetting.chkBoxIncldFold.Checked)
                    {
                        m_objExchView.m_ISIncludeFoldList = true;
                        // Emptied first so the list mirrors the grid rows instead of growing with
                        // each confirmation.
                        m_objExchView.m_IncludeFoldList.Clear();
                        foreach (DataGridViewRow row in objAdvSetting.dtGridVwIncdFold.Rows)
                        {
                            // Null or empty cells are skipped; kept folder names are trimmed.
                            if (row.Cells["IncludeFolders"].Value != null && !string.IsNullOrEmpty(row.Cells["IncludeFolders"].Value.ToString()))
                                m_objExchView.m_IncludeFoldList.Add(row.Cells["IncludeFolders"].Value.ToString().Trim());
                        }
                    }
                    else
                    {
                        m_objExchView.m_ISIncludeFoldList = false;
                        m_objExchView.m_IncludeFoldList.Clear();
                    }

                }
                else
                {
                    // Cancelling only clears the flag; the other fields keep their values, but
                    // ResetAdvSettingOptions ignores them while the flag is false, so the next
                    // dialog opens with its defaults.
                    m_objExchView.m_ISAdvSettings = false;
                }

                //Reset the Advanced Settings check box if the Advanced option window is closed
                if (m_objExchView.m_ISAdvSettings == false)
                {
                    m_objExchView.chkAdvOptions.Checked = false;
                }

            }
            catch (Exception ex)
            {
                // An error partway leaves the assignments already made on the view in place;
                // nothing is rolled back.
                m_objLogFile.Error(CLASS_NAME + "->AdvSettings :" + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reading CSV file
        /// </summary>
        /// <param name="p_StrCSVPath">CSV File Path</param>
        private void ReadCSVFile(string p_StrCSVPath)
        {
            // strSMTP keeps the address of the last two-column row handled below.
            string strKey = string.Empty;
            string strSMTP = string.Empty;

            // A missing or locked file is logged here, so AdvSettings still applies the
            // remaining settings.
            StreamReader objStreamR = null;
            // Counts for the summary logged after the loop: new keys, keys already present, keys
            // cut before '@', and such cut keys already present.
            int iCount = 0;
            int iDuplicateCnt = 0;
            int iCountAt = 0;
            int iCountAtDup = 0;

            try
            {
                objStreamR = new StreamReader(p_StrCSVPath);

                //Read the first line of text
                string line = objStreamR.ReadLine();

                // The first line is read and dropped as a header, so a file with only one line
                // adds no mappings.
                line = objStreamR.ReadLine();
                // Blank lines are skipped; reading ends at the end of the file.
                while (line != null)
                {
                    // Commas inside a quoted field do not split it.
                    string[] values = ZenroTra.Classes.Common.SplitCSVLine(line);

                    // A lone field holding "CN=" starts a group: that name plus any following
                    // comma-free lines holding "CN=", closed by a line with a comma whose address
                    // is given to each name of the group.
                    if (values.Length == 1 && (!string.IsNullOrEmpty(values[0])) && values[0].Contains("CN="))
                    {
                        List<string> lstKey = new List<string>();
                        // Only the group's first name has its surrounding quotes removed; later
                        // group lines are added as read.
                        values[0] = values[0].TrimStart('"');
                        values[0] = values[0].TrimEnd('"');
                        lstKey.Add(values[0]);

                        line = objStreamR.ReadLine();

                        // Gathering stops at a blank line, a line with a comma, or the end of the
                        // file; comma-free lines without "CN=" are passed over.
                        while (!string.IsNullOrEmpty(line) && !line.Contains(','))
                        {
                            if (line.Contains("CN=")) lstKey.Add(line);

                            line = objStreamR.ReadLine();
                        }

                        // A group ended by a blank line or the end of the file gets no address, so
                        // none of its names are added.
                        if (!string.IsNullOrEmpty(line))
                        {
                            string[] arrEmailSMTP = ZenroTra.Classes.Common.SplitCSVLine(line);
                            // With two or more fields, the closing line's first field joins the
                            // group if it holds "CN=", and its second field becomes the address of
                            // each name. Example: lines CN=A, CN=B, then CN=C,x map CN=A, CN=B and
                            // CN=C each to x.
                            if (arrEmailSMTP.Length > 1)
                            {
                                try
                                {
                                    if (arrEmailSMTP[0].Contains("CN=")) lstKey.Add(arrEmailSMTP[0]);

                                    foreach (string k in lstKey)
                                    {
                                        // A name already present keeps its earlier address and
                                        // only raises the duplicate count.
                                        if (!m_objExchView.CSVDictionary.ContainsKey(k))
                                        {
                                            m_objExchView.CSVDictionary.Add(k, arrEmailSMTP[1]);
                                            iCount++;
                                        }
                                        else
                                            iDuplicateCnt++;
                                    }
                                }
                                catch (Exception ex)
                                {

                                    // A failed insert is logged, and the remaining steps for this
                                    // group still run.
                                    MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                                }
                                MessageClass.m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + values[0] + "<>" + arrEmailSMTP[1]);

                                // Only the group's first name is checked for '@'; its part before
                                // the first '@' becomes one more key for the same address.
                                // Example: first name CN=ab@cd with address x also maps CN=ab to
                                // x.
                                strKey = values[0];
                                if (strKey.Contains("@"))
                                {
                                    values = strKey.Split('@');
                                    if (values.Length > 1)
                                    {
                                        try
                                        {
                                            values[0] = values[0].TrimStart('"');
                                            values[0] = values[0].TrimEnd('"');

                                            if (!m_objExchView.CSVDictionary.ContainsKey(values[0]))
                                            {
                                                m_objExchView.CSVDictionary.Add(values[0], arrEmailSMTP[1]);
                                                iCountAt++;
                                            }
                                            else
                                                iCountAtDup++;


                                        }
                                        catch (Exception ex)
                                        {

                                            MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                                        }
                                        MessageClass.m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + values[0] + "<>" + arrEmailSMTP[1]);
                                    }
                                }
                            }

                            else if (arrEmailSMTP != null && arrEmailSMTP.Length == 1)
                            {
                                try
                                {
                                    values[0] = values[0].TrimStart('"');
                                    values[0] = values[0].TrimEnd('"');

                                    if (!m_objExchView.CSVDictionary.ContainsKey(values[0]))
                                    {
                                        m_objExchView.CSVDictionary.Add(values[0], arrEmailSMTP[0]);
                                        iCount++;
                                    }
                                    else
                                        iDuplicateCnt++;

                                    MessageClass.m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + values[0] + "<>" + strSMTP);
                                }
                                catch (Exception ex)
                                {

                                    MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                                }
                                
                            }
                        }

                    }
                    else if (!string.IsNullOrEmpty(values[0]) && values.Length > 1 && !string.IsNullOrEmpty(values[1]) && !m_objExchView.CSVDictionary.ContainsKey(values[0]))
                    {
                        try
                        {
                            // Quotes are stripped before the second lookup, so a quoted key and
                            // its bare form count as one entry.
                            values[0] = values[0].TrimStart('"');
                            values[0] = values[0].TrimEnd('"');
                            if (!m_objExchView.CSVDictionary.ContainsKey(values[0]))
                            {
                                m_objExchView.CSVDictionary.Add(values[0], values[1]);
                                iCount++;
                            }
                            else
                                iDuplicateCnt++;
                           

                        }
                        catch (Exception ex)
                        {

                            MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                        }
                        MessageClass.m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + values[0] + "<>" + values[1]);

                        strKey = values[0];
                        strSMTP = values[1];

                        // A key with '@' also maps its part before the first '@' to the same
                        // address. Example: row ab@cd,x adds ab@cd to x and ab to x; a later row
                        // ab@ef,y adds ab@ef to y but leaves ab mapped to x.
                        if (strKey.Contains("@"))
                        {
                            values = strKey.Split('@');
                            if (values.Length > 1)
                            {
                                try
                                {
                                    values[0] = values[0].TrimStart('"');
                                    values[0] = values[0].TrimEnd('"');
                                    if (!m_objExchView.CSVDictionary.ContainsKey(values[0]))
                                    {
                                        m_objExchView.CSVDictionary.Add(values[0], strSMTP);
                                        iCountAt++;
                                    }
                                    else
                                        iCountAtDup++;


                                }
                                catch (Exception ex)
                                {

                                    MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                                }
                                MessageClass.m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + values[0] + "<>" + strSMTP);

                            }
                        }
                    }
                    // This read also consumes the line that closed a group or the blank line that
                    // ended one.
                    line = objStreamR.ReadLine(); 
                }
                // Written once, after the whole file, with the four counts.
                MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :Total Cnt = " + iCount.ToString() + ", Duplicate Count = " + iDuplicateCnt.ToString() + ", At Count = " + iCountAt.ToString() + "At Duplicate count = "+iCountAtDup);
            }
            catch (Exception ex)
            {

                // Catches a file that cannot be opened or read; mappings added before the error
                // stay in the dictionary.
                MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
            }
            finally
            {
                // Still null when opening the file threw, hence the check before closing.
                if (objStreamR != null)
                    objStreamR.Close();
            }
        }
        /// <summary>
        /// Reading CSV file
        /// </summary>
        /// <param name="p_StrCSVPath">CSV File Path</param>
        private void ReadCSVFile_old(string p_StrCSVPath)
        {
            StreamReader objStreamR = new StreamReader(p_StrCSVPath);

            //Read the first line of text
            string line = objStreamR.ReadLine();

            line = objStreamR.ReadLine();
            try
            {
                while (!string.IsNullOrEmpty(line))
                {
                    string[] values = ZenroTra.Classes.Common.SplitCSVLine(line);
                    if (!string.IsNullOrEmpty(values[0]) && !string.IsNullOrEmpty(values[1]) && !m_objExchView.CSVDictionary.ContainsKey(values[0]))
                    {
                        m_objExchView.CSVDictionary.Add(values[0], values[1]);
                    }

                    line = objStreamR.ReadLine();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            finally
            {
                objStreamR.Close();
            }
        }

        /// <summary>
        /// Function To Reset Adv Setting On Open
        /// </summary>
        /// <param name="p_objAdvSetting">Adv Setting Object</param>
        private void ResetAdvSettingOptions(AdvanceSettings p_objAdvSetting)
        {
            try
            {
                // Without earlier confirmed settings the dialog keeps its designer defaults; each
                // step below only restores values that AdvSettings saved.
                if (m_objExchView.m_ISAdvSettings )
                {
                    p_objAdvSetting.chkBoxHTMLFormatting.Checked = m_objExchView.m_ISHTMLFormatting;
                    p_objAdvSetting.chkBoxInetHeader.Checked = m_objExchView.m_ISInetHeader;
                    p_objAdvSetting.chkBoxRemoveEncryption.Checked = m_objExchView.m_ISRemoveEncryption;
                    p_objAdvSetting.chkBoxAllDocuments.Checked = m_objExchView.m_ISAllDocs;
                    p_objAdvSetting.chkBoxDocklink.Checked = m_objExchView.m_ISDockLink;
                    p_objAdvSetting.chkBoxSetSMTP.Checked = m_objExchView.m_ISSetSMTP;
                    // Format and domain are restored only when SMTP was on, in line with
                    // AdvSettings blanking them otherwise.
                    if (p_objAdvSetting.chkBoxSetSMTP.Checked)
                    {
                        p_objAdvSetting.cmbBoxSMTPFormat.SelectedItem = m_objExchView.m_StrSMTPFormat;
                        p_objAdvSetting.txtBoxDomainName.Text = m_objExchView.m_StrDomainName;
                    }
                    p_objAdvSetting.chkBoxFolderMapping.Checked = m_objExchView.m_ISFolderMapping;
                    // The dialog gets the view's mapping dictionary and one grid row per pair, key
                    // then value; AdvSettings takes the dialog's dictionary back when mapping
                    // stays on.
                    if (p_objAdvSetting.chkBoxFolderMapping.Checked)
                    {
                        p_objAdvSetting.objMapFoldDictionary = m_objExchView.objMapFoldDictionary;
                        p_objAdvSetting.dtGridViewFoldMapping.Enabled = true;
                        foreach (KeyValuePair<string, string> kVP in m_objExchView.objMapFoldDictionary)
                        {
                            p_objAdvSetting.dtGridViewFoldMapping.Rows.Add(kVP.Key, kVP.Value);
                        }
                    }

                    // Restored in every case, so a null path stored by AdvSettings shows as an
                    // empty box.
                    p_objAdvSetting.txtBoxCSVFilePath.Text = m_objExchView.m_StrCSVFilePath;

                    p_objAdvSetting.chkBoxIncldFold.Checked = m_objExchView.m_ISIncludeFoldList;
                    if (p_objAdvSetting.chkBoxIncldFold.Checked)
                    {
                        // The grid is emptied before one row per stored folder name is added, so
                        // it shows exactly the stored list.
                        p_objAdvSetting.dtGridVwIncdFold.Rows.Clear();
                        foreach (string FolderName in m_objExchView.m_IncludeFoldList)
                        {
                            p_objAdvSetting.dtGridVwIncdFold.Rows.Add(FolderName);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // The error is only logged, so AdvSettings still shows the dialog with whatever
                // was restored before the failure.
                m_objLogFile.Error(CLASS_NAME + "->ResetAdvSettingOptions(): ", ex);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
                
            }
        }
    }
}
