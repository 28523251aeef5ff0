/*
 * Lets the user set advanced export options, date filters for mail, calendar, task and journal
 * items, and the fields that identify duplicate contacts for an export to Office 365, storing each
 * choice on the view given to the constructor. Each public method builds a new modal dialog, fills
 * it from the view when the matching option is already on, shows it, then writes the result back.
 * The date filters and the advanced settings turn their option off when the dialog is closed
 * without applying, while the contact filter turns off only when its field list is empty; most
 * methods then untick the matching control on the view. AdvSettings fills the dialog through
 * ResetAdvSettingOptions and, for a chosen CSV path, fills the view's CSVDictionary through
 * ReadCSVFile with one key and address per row. Errors are logged through the class's log4net
 * logger and not passed on.
 */
using log4net;
using System;
using ZenroTra.View;
namespace ZenroTra.Presenter
{
    /// <summary>
    /// Unlike the Exchange presenter, the view field is public, and all logging, including the CSV
    /// reader's, goes through this class's own logger.
    /// </summary>
    class ExportToOffice365Presenter
    {
        #region Varaibles declaration

        /// <summary>
        /// Prefix put before the method name in this class's log messages; set in the constructor.
        /// </summary>
        String CLASS_NAME;

        /// <summary>
        /// Static, so one logger named after the class is shared by all instances.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("ExportToOffice365Presenter");

        /// <summary>
        /// View holding every option and filter these methods read and write.
        /// </summary>
        public ExportToOffice365 m_objExpToOffice365;

        #endregion Variables declaration


        #region Constructor

        /// <summary>
        /// Stores the view and the log prefix; nothing is read from the view until one of the
        /// methods below runs.
        /// </summary>
        public ExportToOffice365Presenter(ExportToOffice365 p_objView)
        {
            CLASS_NAME = "ExportToOffice365Presenter";
            m_objExpToOffice365 = null;
            m_objExpToOffice365 = p_objView;
        }

        #endregion Constructor

        /// <summary>
        /// Advanced settings option
        /// </summary>
        public void AdvSettings()
        {
            // The flow matches the Exchange presenter.
            AdvanceSettings objAdvSetting = new AdvanceSettings();
            try
            {
                //Checking if domino mailbox option is selected
                if (m_objExpToOffice365.m_IsDominoMailBoxSelected == true)
                {
                    // For a Domino mailbox source the remove-encryption box and its label are
                    // disabled before the dialog is filled; the box's Checked state is still
                    // copied back on confirmation.
                    objAdvSetting.chkBoxRemoveEncryption.Enabled = false;
                    objAdvSetting.lblRemoveEncryption.Enabled = false;
                }
                // Must run before ShowDialog, which blocks until the dialog closes.
                ResetAdvSettingOptions(objAdvSetting);
                objAdvSetting.ShowDialog();
                // ISAdvSettingsSelected marks a confirmed dialog; any other close takes the else
                // branch below.
                if (objAdvSetting.ISAdvSettingsSelected)
                {
                    m_objExpToOffice365.m_ISAdvSettings = true;
                    m_objExpToOffice365.m_ISHTMLFormatting = objAdvSetting.chkBoxHTMLFormatting.Checked;
                    m_objExpToOffice365.m_ISInetHeader = objAdvSetting.chkBoxInetHeader.Checked;
                    m_objExpToOffice365.m_ISAllDocs = objAdvSetting.chkBoxAllDocuments.Checked;
                    m_objExpToOffice365.m_ISRemoveEncryption = objAdvSetting.chkBoxRemoveEncryption.Checked;
                    m_objExpToOffice365.m_ISDockLink = objAdvSetting.chkBoxDocklink.Checked;
                    // Format and domain are kept only while SMTP is on; otherwise both become
                    // empty strings.
                    if (objAdvSetting.chkBoxSetSMTP.Checked)
                    {
                        m_objExpToOffice365.m_ISSetSMTP = objAdvSetting.chkBoxSetSMTP.Checked;
                        m_objExpToOffice365.m_StrSMTPFormat = Convert.ToString(objAdvSetting.cmbBoxSMTPFormat.SelectedItem);
                        m_objExpToOffice365.m_StrDomainName = objAdvSetting.txtBoxDomainName.Text;
                    }
                    else
                    {
                        m_objExpToOffice365.m_ISSetSMTP = false;
                        m_objExpToOffice365.m_StrSMTPFormat = "";
                        m_objExpToOffice365.m_StrDomainName = "";
                    }

                    // The mappings of an earlier file are dropped; a chosen file then gives its own.
                    m_objExpToOffice365.CSVDictionary.Clear();
                    // An empty path turns CSV mapping off and stores null, which later shows as an
                    // empty box.
                    if (!string.IsNullOrEmpty(objAdvSetting.txtBoxCSVFilePath.Text))
                    {
                        m_objExpToOffice365.m_StrCSVFilePath = objAdvSetting.txtBoxCSVFilePath.Text;
                        m_objExpToOffice365.m_ISAddCSV = true;
                        // Runs after the Clear above, so the dictionary ends up holding only this
                        // file's rows.
                        ReadCSVFile(m_objExpToOffice365.m_StrCSVFilePath);
                    }
                    else
                    {
                        m_objExpToOffice365.m_ISAddCSV = false;
                        m_objExpToOffice365.m_StrCSVFilePath = null;
                    }

                    // When on, the view takes the dialog's mapping dictionary; when off, the
                    // view's own dictionary is emptied.
                    if (objAdvSetting.chkBoxFolderMapping.Checked)
                    {
                        m_objExpToOffice365.m_ISFolderMapping = true;
                        m_objExpToOffice365.objMapFoldDictionary = objAdvSetting.objMapFoldDictionary;
                    }
                    else
                    {
                        m_objExpToOffice365.m_ISFolderMapping = false;
                        m_objExpToOffice365.objMapFoldDictionary.Clear();
                    }
                    if (objAdvSetting.chkBoxIncldFold.Checked)
                    {
                        m_objExpToOffice365.m_ISIncludeFoldList = true;
                        // Emptied first so the list mirrors the grid; null or empty cells are
                        // skipped and kept names are trimmed.
                        m_objExpToOffice365.m_IncludeFoldList.Clear();
                        foreach (System.Windows.Forms.DataGridViewRow row in objAdvSetting.dtGridVwIncdFold.Rows)
                        {
                            if (row.Cells["IncludeFolders"].Value != null && !string.IsNullOrEmpty(row.Cells["IncludeFolders"].Value.ToString()))
                                m_objExpToOffice365.m_IncludeFoldList.Add(row.Cells["IncludeFolders"].Value.ToString().Trim());
                        }
                    }
                    else
                    {
                        m_objExpToOffice365.m_ISIncludeFoldList = false;
                        m_objExpToOffice365.m_IncludeFoldList.Clear();
                    }
                }
                else
                {
                    // Cancelling only clears the flag; the other fields keep their values, but
                    // ResetAdvSettingOptions ignores them while the flag is false, so the next
                    // dialog opens with its defaults.
                    m_objExpToOffice365.m_ISAdvSettings = false;
                }
                //Reset the Advanced Settings check box if the Advanced option window is closed
                if (m_objExpToOffice365.m_ISAdvSettings == false)
                {
                    m_objExpToOffice365.chkAdvOptions.Checked = false;
                }
            }
            catch (Exception ex)
            {
                // An error partway leaves the assignments already made on the view in place.
                m_objLogFile.Error(CLASS_NAME + "->AdvSettings(): ", ex);
            }
        }

        /// <summary>
        /// Reading CSV file
        /// </summary>
        /// <param name="p_StrCSVPath">CSV File Path</param>
        private void ReadCSVFile(string p_StrCSVPath)
        {
            // A missing or unreadable file is logged here, so AdvSettings still applies the
            // remaining settings.
            System.IO.StreamReader objStreamR = null;
            try
            {
                // AdvSettings calls this only with a non-empty path; a file that cannot be opened
                // is caught and logged below.
                objStreamR = new System.IO.StreamReader(p_StrCSVPath);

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
                    // A row needs a non-empty first and second field; the first field is used as
                    // SplitCSVLine returns it, without the quote stripping, '@' keys or name
                    // groups of the Exchange reader, and a key already present keeps its first
                    // address. Example: rows a,x then a,y leave a mapped to x.
                    if (!string.IsNullOrEmpty(values[0]) && values.Length > 1 && !string.IsNullOrEmpty(values[1]) && !m_objExpToOffice365.CSVDictionary.ContainsKey(values[0]))
                    {
                        m_objExpToOffice365.CSVDictionary.Add(values[0], values[1]);
                    }

                    // Reached for every row, so rows failing the test above are skipped without a
                    // log entry.
                    line = objStreamR.ReadLine();
                }
            }
            catch (Exception ex)
            {

                // Pairs added before a read error stay in the dictionary.
                m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
            }
            finally
            {
                // Still null when opening the file threw, hence the check before closing.
                if (objStreamR != null)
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
                if (m_objExpToOffice365.m_ISAdvSettings)
                {
                    p_objAdvSetting.chkBoxHTMLFormatting.Checked = m_objExpToOffice365.m_ISHTMLFormatting;
                    p_objAdvSetting.chkBoxInetHeader.Checked = m_objExpToOffice365.m_ISInetHeader;
                    p_objAdvSetting.chkBoxRemoveEncryption.Checked = m_objExpToOffice365.m_ISRemoveEncryption;
                    p_objAdvSetting.chkBoxAllDocuments.Checked = m_objExpToOffice365.m_ISAllDocs;
                    p_objAdvSetting.chkBoxDocklink.Checked = m_objExpToOffice365.m_ISDockLink;
                    p_objAdvSetting.chkBoxSetSMTP.Checked = m_objExpToOffice365.m_ISSetSMTP;
                    // Format and domain are restored only when SMTP was on, in line with
                    // AdvSettings blanking them otherwise.
                    if (p_objAdvSetting.chkBoxSetSMTP.Checked)
                    {
                        p_objAdvSetting.cmbBoxSMTPFormat.SelectedItem = m_objExpToOffice365.m_StrSMTPFormat;
                        p_objAdvSetting.txtBoxDomainName.Text = m_objExpToOffice365.m_StrDomainName;
                    }
                    p_objAdvSetting.chkBoxFolderMapping.Checked = m_objExpToOffice365.m_ISFolderMapping;
                    // The dialog gets the view's mapping dictionary and one grid row per pair, key
                    // then value.
                    if (p_objAdvSetting.chkBoxFolderMapping.Checked)
                    {
                        p_objAdvSetting.objMapFoldDictionary = m_objExpToOffice365.objMapFoldDictionary;
                        p_objAdvSetting.dtGridViewFoldMapping.Enabled = true;
                        foreach (System.Collections.Generic.KeyValuePair<string, string> kVP in m_objExpToOffice365.objMapFoldDictionary)
                        {
                            p_objAdvSetting.dtGridViewFoldMapping.Rows.Add(kVP.Key, kVP.Value);
                        }
                    }

                    // Restored in every case, so a null stored path shows as an empty box.
                    p_objAdvSetting.txtBoxCSVFilePath.Text = m_objExpToOffice365.m_StrCSVFilePath;

                    p_objAdvSetting.chkBoxIncldFold.Checked = m_objExpToOffice365.m_ISIncludeFoldList;
                    if (p_objAdvSetting.chkBoxIncldFold.Checked)
                    {
                        // The grid is emptied before one row per stored folder name is added.
                        p_objAdvSetting.dtGridVwIncdFold.Rows.Clear();
                        foreach (string FolderName in m_objExpToOffice365.m_IncludeFoldList)
                        {
                            p_objAdvSetting.dtGridVwIncdFold.Rows.Add(FolderName);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // The error is only logged, so AdvSettings still shows the dialog with whatever
                // was restored before it.
                m_objLogFile.Error(CLASS_NAME + "->ResetAdvSettingOptions(): ", ex);
            }
        }
        public void SetMailFilter()
        {

            try
            {
                // A fresh dialog on each call; the earlier range reaches it only through the block
                // below.
                MailFilters objMailFilters = new MailFilters();
                // Setting a picker's Value outside its allowed range throws, which the catch below
                // only logs, and the dialog is then not shown.
                if (m_objExpToOffice365.m_ISEmailFilter)
                {

                    objMailFilters.chkBoxIncldDate.Checked = true;
                    objMailFilters.dtEmailFrom.Value = m_objExpToOffice365.EmailFrom;
                    objMailFilters.dtEmailTo.Value = m_objExpToOffice365.EmailTo;
                }

                objMailFilters.ShowDialog();
                // Applied with the box ticked stores the range from the dialog's EmailFrom and
                // EmailTo properties rather than from its pickers; applied with the box unticked
                // turns the filter off but keeps the old dates.
                if (objMailFilters.ISFilterApplied)
                {
                    if (objMailFilters.chkBoxIncldDate.Checked)
                    {
                        m_objExpToOffice365.m_ISEmailFilter = true;
                        m_objExpToOffice365.EmailFrom = objMailFilters.EmailFrom;
                        m_objExpToOffice365.EmailTo = objMailFilters.EmailTo;
                    }
                    else
                    {
                        m_objExpToOffice365.m_ISEmailFilter = false;
                    }
                }
                else
                {
                    // Closing without applying turns the filter off and resets both dates to
                    // DateTime.MinValue.
                    m_objExpToOffice365.m_ISEmailFilter = false;
                    m_objExpToOffice365.EmailFrom = DateTime.MinValue;
                    m_objExpToOffice365.EmailTo = DateTime.MinValue;
                }
                if (!m_objExpToOffice365.m_ISEmailFilter)
                {
                    // The radio button is only unticked here, never ticked, so it follows the flag
                    // only when the filter ends up off.
                    m_objExpToOffice365.rdBtnMailFilters.Checked = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnMailFilter_Click(): ", ex);
            }
        }

        public void SetCalFilter()
        {
            // Declared before the try so the dialog exists for the whole method; it is created
            // inside the try, so a failure there is logged.
            CalendarFilters frmCalFilter = null;
            try
            {
                frmCalFilter = new CalendarFilters();
                // When the filter is on, the date box is ticked and both pickers get the stored
                // range.
                if (m_objExpToOffice365.m_ISCalFilter)
                {
                    frmCalFilter.chkBoxIncldDate.Checked = true;
                    frmCalFilter.dtFrom.Value = m_objExpToOffice365.CalFrom;
                    frmCalFilter.dtTo.Value = m_objExpToOffice365.CalTo;
                }
                frmCalFilter.ShowDialog();
                // Unlike the mail filter, the stored range is read straight from the two pickers.
                if (frmCalFilter.ISFilterApplied)
                {
                    if (frmCalFilter.chkBoxIncldDate.Checked)
                    {
                        m_objExpToOffice365.m_ISCalFilter = true;
                        m_objExpToOffice365.CalFrom = frmCalFilter.dtFrom.Value;
                        m_objExpToOffice365.CalTo = frmCalFilter.dtTo.Value;
                    }
                    else
                    {
                        m_objExpToOffice365.m_ISCalFilter = false;
                    }
                }
                else
                {
                    // Closing without applying turns the filter off and resets both dates to
                    // DateTime.MinValue; applying with the box unticked keeps them.
                    m_objExpToOffice365.m_ISCalFilter = false;
                    m_objExpToOffice365.CalFrom = DateTime.MinValue;
                    m_objExpToOffice365.CalTo = DateTime.MinValue;
                }
                if (!m_objExpToOffice365.m_ISCalFilter)
                {
                    // Unticks the view's calendar filter button whenever the filter ended up off
                    // by either path above.
                    m_objExpToOffice365.rdBtnCalFilters.Checked = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnCalFilter_Click(): ", ex);
            }
        }

        /// <summary>
        /// Call On Button Task Filter Click
        /// </summary>
        public void SetTaskFilter()
        {
            try
            {
                TaskFilter frmTaskFilter = new TaskFilter();

                // When the filter is on, the date box is ticked and both pickers get the stored
                // task range.
                if (m_objExpToOffice365.m_ISTaskFilter)
                {
                    frmTaskFilter.chkIncldDate.Checked = true;
                    frmTaskFilter.dtFrom.Value = m_objExpToOffice365.TaskFrom;
                    frmTaskFilter.dtTo.Value = m_objExpToOffice365.TaskTo;
                }

                frmTaskFilter.ShowDialog();
                // Applied with the box ticked stores the pickers' range; applied with it unticked
                // turns the filter off but keeps the old dates.
                if (frmTaskFilter.ISFilterApplied)
                {
                    if (frmTaskFilter.chkIncldDate.Checked)
                    {
                        m_objExpToOffice365.m_ISTaskFilter = true;
                        m_objExpToOffice365.TaskFrom = frmTaskFilter.dtFrom.Value;
                        m_objExpToOffice365.TaskTo = frmTaskFilter.dtTo.Value;
                    }
                    else
                    {
                        m_objExpToOffice365.m_ISTaskFilter = false;
                    }
                }
                else
                {
                    // Closing without applying turns the filter off and resets both dates to
                    // DateTime.MinValue.
                    m_objExpToOffice365.m_ISTaskFilter = false;
                    m_objExpToOffice365.TaskFrom = DateTime.MinValue;
                    m_objExpToOffice365.TaskTo = DateTime.MinValue;
                }
                if (!m_objExpToOffice365.m_ISTaskFilter)
                {
                    // Unticks the view's task filter button whenever the filter ended up off.
                    m_objExpToOffice365.rdBtnTaskFilters.Checked = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnTaskFilter_Click(): ", ex);
            }
        }

        /// <summary>
        /// Call On Button Journal Filters Click
        /// </summary>
        public void SetJournalFilter()
        {
            try
            {
                JournalFilters frmJournalFilters = new JournalFilters();
                // When the filter is on, the date box is ticked and both pickers get the stored
                // journal range.
                if (m_objExpToOffice365.m_ISJournalFilter)
                {
                    frmJournalFilters.chkIncldDate.Checked = true;
                    frmJournalFilters.dtFrom.Value = m_objExpToOffice365.JournalFrom;
                    frmJournalFilters.dtTo.Value = m_objExpToOffice365.JournalTo;
                }

                frmJournalFilters.ShowDialog();
                // Applied with the box ticked stores the pickers' range; applied with it unticked
                // turns the filter off but keeps the old dates.
                if (frmJournalFilters.ISFilterApplied)
                {
                    if (frmJournalFilters.chkIncldDate.Checked)
                    {
                        m_objExpToOffice365.m_ISJournalFilter = true;
                        m_objExpToOffice365.JournalFrom = frmJournalFilters.dtFrom.Value;
                        m_objExpToOffice365.JournalTo = frmJournalFilters.dtTo.Value;
                    }
                    else
                    {
                        m_objExpToOffice365.m_ISJournalFilter = false;
                    }
                }
                else
                {
                    // Closing without applying turns the filter off and resets both dates to
                    // DateTime.MinValue.
                    m_objExpToOffice365.m_ISJournalFilter = false;
                    m_objExpToOffice365.JournalFrom = DateTime.MinValue;
                    m_objExpToOffice365.JournalTo = DateTime.MinValue;
                }
                if (!m_objExpToOffice365.m_ISJournalFilter)
                {
                    // Unticks the view's journal filter button whenever the filter ended up off.
                    m_objExpToOffice365.rdBtnJournalFilters.Checked = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnJournalFilter_Click()", ex);
            }
        }

        /// <summary>
        /// Call On Text Change Of Contact Filter Check Box
        /// </summary>
        public void SetContFilter()
        {
            DupContactsFields frmDupContactsFields = new DupContactsFields();
            try
            {
                // With the option on, the full-name, mail-address and mobile boxes are first
                // unticked, then each stored field name ticks its box.
                if (m_objExpToOffice365.m_ISDupContFields)
                {
                    frmDupContactsFields.chkBoxFullName.Checked = false;
                    frmDupContactsFields.chkBoxMailAddr.Checked = false;
                    frmDupContactsFields.chkBoxMobileNo.Checked = false;

                    // Each name is compared exactly, case included, against twelve field names,
                    // each tied to its own box; a name matching none is ignored, and the order of
                    // the list does not matter.
                    foreach (string strDupContField in m_objExpToOffice365.m_objDupContFields)
                    {
                        if (strDupContField == "FullName")
                        {
                            frmDupContactsFields.chkBoxFullName.Checked = true;
                        }
                        if (strDupContField == "Email1Address")
                        {
                            frmDupContactsFields.chkBoxMailAddr.Checked = true;
                        }
                        if (strDupContField == "MobileTelephoneNumber")
                        {
                            frmDupContactsFields.chkBoxMobileNo.Checked = true;
                        }
                        if (strDupContField == "JobTitle")
                        {
                            frmDupContactsFields.chkBoxJobTitle.Checked = true;
                        }

                        if (strDupContField == "BusinessAddress")
                        {
                            frmDupContactsFields.chkBusinessAddr.Checked = true;
                        }

                        if (strDupContField == "HomeTelephoneNumber")
                        {
                            frmDupContactsFields.chkBoxHomePhNo.Checked = true;
                        }

                        if (strDupContField == "Location")
                        {
                            frmDupContactsFields.chkBoxLocation.Checked = true;
                        }

                        if (strDupContField == "Categories")
                        {
                            frmDupContactsFields.chkBoxCategories.Checked = true;
                        }

                        if (strDupContField == "CompanyName")
                        {
                            frmDupContactsFields.chkBoxCompany.Checked = true;
                        }

                        if (strDupContField == "Birthday")
                        {
                            frmDupContactsFields.chkBoxBirthDay.Checked = true;
                        }

                        if (strDupContField == "BusinessFaxNumber")
                        {
                            frmDupContactsFields.chkBoxBussinessFaxNo.Checked = true;
                        }

                        if (strDupContField == "BusinessTelephoneNumber")
                        {
                            frmDupContactsFields.chkBoxBussinessPhNo.Checked = true;
                        }
                    }
                }

                frmDupContactsFields.ShowDialog();
                // An applied dialog turns the option on and takes the dialog's field list; a
                // dialog closed otherwise leaves the flag and list as they were.
                if (frmDupContactsFields.ISFilterApplied)
                {
                    m_objExpToOffice365.m_ISDupContFields = true;
                    m_objExpToOffice365.m_objDupContFields = frmDupContactsFields.m_objArrList;
                }
                // Runs in both cases: an empty list, whether just applied or kept from before,
                // turns the option off and unticks the view's exclude-duplicates box.
                if (m_objExpToOffice365.m_objDupContFields.Count == 0)
                {
                    m_objExpToOffice365.m_ISDupContFields = false;
                    m_objExpToOffice365.chkBoxExcldDupContacts.Checked = false;
                }
            }
            catch (Exception ex)
            {
                // An error is only logged; assignments already made on the view stay.
                m_objLogFile.Error(CLASS_NAME + "->btnContFilter_Click(): ", ex);
            }
        }
    }
}
