/*
 * Runs the export screen's option dialogs and keeps their results in public fields of the
 * ExportToPST view, which holds the shared state between calls. Each public method builds a new
 * modal dialog, seeds it from the view's stored values when the matching option is already on, and
 * shows it. It then writes the choices back or turns the option off, and unchecks the view's
 * control when the option ends up off. Confirming the advanced settings with a CSV path also
 * parses name-to-address mappings into the view's CSVDictionary through ReadCSVFile. Exceptions
 * are logged rather than rethrown, so a failure keeps whatever state was written before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using log4net;
using ZenroTra.View;

namespace ZenroTra.Presenter
{
	/// <summary>
	/// Holds no export state itself; settings live on the view passed to the constructor, so a new
	/// presenter over the same view sees earlier choices.
	/// </summary>
	internal class ExportToPSTPresenter
	{
		/// <summary>
		/// Prefix for log messages; ReadCSVFile also uses it, but logs through MessageClass's
		/// logger instead of m_objLogFile.
		/// </summary>
		private string CLASS_NAME;

		/// <summary>
		/// No method checks this for null; a null view makes a method fail inside its try block and
		/// only log the error.
		/// </summary>
		private ExportToPST m_objExportToPST;

		/// <summary>
		/// Static, so all presenter instances share this one named logger.
		/// </summary>
		public static ILog m_objLogFile = LogManager.GetLogger("ExportToPSTPresenter");

		public ExportToPSTPresenter(ExportToPST p_objView)
		{
			CLASS_NAME = "ExportToPSTPresenter";
			m_objExportToPST = null;
			m_objExportToPST = p_objView;
		}

		/// <summary>
		/// Only a confirmed dialog copies values back. Cancelling just clears m_ISAdvSettings and
		/// leaves the old values stored but unused, because ResetAdvSettingOptions seeds the next
		/// dialog only while that flag is on.
		/// </summary>
		public void AdvSettings()
		{
			// Created outside the try block, so an exception from the dialog's constructor is not
			// caught here.
			AdvanceSettings advanceSettings = new AdvanceSettings();
			try
			{
				// Disabling the checkbox keeps its Checked value, which ResetAdvSettingOptions may
				// set from the stored setting and which is still copied back below.
				if (m_objExportToPST.m_IsDominoMailBoxSelected)
				{
					advanceSettings.chkBoxRemoveEncryption.Enabled = false;
					advanceSettings.lblRemoveEncryption.Enabled = false;
				}
				// Seeding must come before ShowDialog, which blocks until the dialog closes.
				ResetAdvSettingOptions(advanceSettings);
				advanceSettings.ShowDialog();
				if (advanceSettings.ISAdvSettingsSelected)
				{
					m_objExportToPST.m_ISAdvSettings = true;
					m_objExportToPST.m_ISHTMLFormatting = advanceSettings.chkBoxHTMLFormatting.Checked;
					m_objExportToPST.m_ISInetHeader = advanceSettings.chkBoxInetHeader.Checked;
					m_objExportToPST.m_ISAllDocs = advanceSettings.chkBoxAllDocuments.Checked;
					m_objExportToPST.m_ISRemoveEncryption = advanceSettings.chkBoxRemoveEncryption.Checked;
					m_objExportToPST.m_ISDockLink = advanceSettings.chkBoxDocklink.Checked;
					if (advanceSettings.chkBoxSetSMTP.Checked)
					{
						m_objExportToPST.m_ISSetSMTP = advanceSettings.chkBoxSetSMTP.Checked;
						// Convert.ToString turns a null SelectedItem into an empty string, so
						// having no format chosen is stored as an empty string.
						m_objExportToPST.m_StrSMTPFormat = Convert.ToString(advanceSettings.cmbBoxSMTPFormat.SelectedItem);
						m_objExportToPST.m_StrDomainName = advanceSettings.txtBoxDomainName.Text;
					}
					else
					{
						m_objExportToPST.m_ISSetSMTP = false;
						m_objExportToPST.m_StrSMTPFormat = "";
						m_objExportToPST.m_StrDomainName = "";
					}
					// The mappings of an earlier file are dropped; a chosen file then gives its own.
					m_objExportToPST.CSVDictionary.Clear();
					// The file is read again on every confirmation, even when the path is
					// unchanged, so the dictionary reflects the file's current contents.
					if (!string.IsNullOrEmpty(advanceSettings.txtBoxCSVFilePath.Text))
					{
						m_objExportToPST.m_StrCSVFilePath = advanceSettings.txtBoxCSVFilePath.Text;
						m_objExportToPST.m_ISAddCSV = true;
						ReadCSVFile(m_objExportToPST.m_StrCSVFilePath);
					}
					else
					{
						m_objExportToPST.m_ISAddCSV = false;
						m_objExportToPST.m_StrCSVFilePath = null;
					}
					if (advanceSettings.chkBoxFolderMapping.Checked)
					{
						m_objExportToPST.m_ISFolderMapping = true;
						// The dialog's dictionary object itself is assigned, not its entries added
						// one by one; ResetAdvSettingOptions hands the stored object back to the
						// next dialog.
						m_objExportToPST.objMapFoldDictionary = advanceSettings.objMapFoldDictionary;
					}
					else
					{
						m_objExportToPST.m_ISFolderMapping = false;
						m_objExportToPST.objMapFoldDictionary.Clear();
					}
					if (advanceSettings.chkBoxIncldFold.Checked)
					{
						m_objExportToPST.m_ISIncludeFoldList = true;
						m_objExportToPST.m_IncludeFoldList.Clear();
						// The include list is rebuilt from the grid each time. Null or empty cells
						// are skipped, and the trim runs after that check, so a cell holding only
						// spaces is stored as an empty string.
						foreach (DataGridViewRow row in advanceSettings.dtGridVwIncdFold.Rows)
						{
							if (row.Cells["IncludeFolders"].Value != null && !string.IsNullOrEmpty(row.Cells["IncludeFolders"].Value.ToString()))
							{
								m_objExportToPST.m_IncludeFoldList.Add(row.Cells["IncludeFolders"].Value.ToString().Trim());
							}
						}
					}
					else
					{
						m_objExportToPST.m_ISIncludeFoldList = false;
						m_objExportToPST.m_IncludeFoldList.Clear();
					}
				}
				else
				{
					m_objExportToPST.m_ISAdvSettings = false;
				}
				// Keeps the view's checkbox in step with the flag, so the option shows as off
				// after a cancel.
				if (!m_objExportToPST.m_ISAdvSettings)
				{
					m_objExportToPST.chkAdvSettings.Checked = false;
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.Error(CLASS_NAME + "->AdvSettings(): ", ex);
			}
		}

		/// <summary>
		/// Entries are added to the view's CSVDictionary, which AdvSettings clears first. A missing
		/// file and parse errors are logged and never surfaced to the user.
		/// </summary>
		private void ReadCSVFile(string p_StrCSVPath)
		{
			// strKey holds the key whose part before "@" becomes a second key; strSMTP holds the
			// address of the latest two-column row.
			string strKey = string.Empty;
			string strSMTP = string.Empty;
			try
			{
				// The file is read at once, so no handle stays open on it.
				StringReader objReader = new StringReader(File.ReadAllText(p_StrCSVPath));
				string line = objReader.ReadLine();
				int iCount = 0;
				int iDuplicateCnt = 0;
				int iCountAt = 0;
				int iCountAtDup = 0;
				// The first ReadLine result is discarded, so the first line of the file is always
				// treated as a header and never mapped. Blank lines are skipped; reading ends at the
				// end of the file.
				line = objReader.ReadLine();
				while (line != null)
				{
					// Commas inside a quoted field do not split it.
					string[] values = ZenroTra.Classes.Common.SplitCSVLine(line);
					if (values.Length == 1 && !string.IsNullOrEmpty(values[0]) && values[0].Contains("CN="))
					{
						List<string> lstKey = new List<string>();
						values[0] = values[0].TrimStart('"');
						values[0] = values[0].TrimEnd('"');
						lstKey.Add(values[0]);
						// The comma test looks at the raw line, so a comma inside quotes also ends
						// the gathering; that line is then handled by the one-field case below.
						for (line = objReader.ReadLine(); !string.IsNullOrEmpty(line) && !line.Contains(','); line = objReader.ReadLine())
						{
							if (line.Contains("CN="))
							{
								lstKey.Add(line);
							}
						}
						// If the file ends or an empty line follows the gathered "CN=" lines, none
						// of them is added.
						if (!string.IsNullOrEmpty(line))
						{
							string[] arrEmailSMTP = ZenroTra.Classes.Common.SplitCSVLine(line);
							// The first field becomes the last key only when it contains "CN=";
							// the second field is the address that every gathered key maps to, and
							// any later fields are ignored.
							if (arrEmailSMTP.Length > 1)
							{
								try
								{
									if (arrEmailSMTP[0].Contains("CN="))
									{
										lstKey.Add(arrEmailSMTP[0]);
									}
									foreach (string item in lstKey)
									{
										// A key already present keeps its earlier address and only
										// raises the duplicate count, so the first mapping read
										// wins.
										if (!m_objExportToPST.CSVDictionary.ContainsKey(item))
										{
											m_objExportToPST.CSVDictionary.Add(item, arrEmailSMTP[1]);
											iCount++;
										}
										else
										{
											iDuplicateCnt++;
										}
									}
								}
								catch (Exception ex)
								{
									MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
								}
								// The log shows only the group's first key.
								MessageClass.m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + values[0] + "<>" + arrEmailSMTP[1]);
								// Only the group's first key can yield a part-before-"@" key; for
								// example, CN=jdoe@corp would add CN=jdoe.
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
											if (!m_objExportToPST.CSVDictionary.ContainsKey(values[0]))
											{
												m_objExportToPST.CSVDictionary.Add(values[0], arrEmailSMTP[1]);
												iCountAt++;
											}
											else
											{
												iCountAtDup++;
											}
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
									if (!m_objExportToPST.CSVDictionary.ContainsKey(values[0]))
									{
										m_objExportToPST.CSVDictionary.Add(values[0], arrEmailSMTP[0]);
										iCount++;
									}
									else
									{
										iDuplicateCnt++;
									}
									MessageClass.m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + values[0] + "<>" + strSMTP);
								}
								catch (Exception ex)
								{
									MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
								}
							}
						}
					}
					else if (!string.IsNullOrEmpty(values[0]) && values.Length > 1 && !string.IsNullOrEmpty(values[1]) && !m_objExportToPST.CSVDictionary.ContainsKey(values[0]))
					{
						try
						{
							// Only leading and trailing double quotes are removed.
							values[0] = values[0].TrimStart('"');
							values[0] = values[0].TrimEnd('"');
							if (!m_objExportToPST.CSVDictionary.ContainsKey(values[0]))
							{
								m_objExportToPST.CSVDictionary.Add(values[0], values[1]);
								iCount++;
							}
							else
							{
								iDuplicateCnt++;
							}
						}
						catch (Exception ex)
						{
							MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
						}
						MessageClass.m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + values[0] + "<>" + values[1]);
						strKey = values[0];
						strSMTP = values[1];
						if (strKey.Contains("@"))
						{
							// Splitting on every "@" keeps only the part before the first one, so
							// a@b@c gives a.
							values = strKey.Split('@');
							if (values.Length > 1)
							{
								try
								{
									values[0] = values[0].TrimStart('"');
									values[0] = values[0].TrimEnd('"');
									if (!m_objExportToPST.CSVDictionary.ContainsKey(values[0]))
									{
										m_objExportToPST.CSVDictionary.Add(values[0], strSMTP);
										iCountAt++;
									}
									else
									{
										iCountAtDup++;
									}
								}
								catch (Exception ex)
								{
									MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
								}
								MessageClass.m_objLogFile.Info(CLASS_NAME + "->ReadCSVFile :" + values[0] + "<>" + strSMTP);
							}
						}
					}
					// Also runs after a key group, whose ending line was already consumed by the
					// gathering loop, so that line is never parsed again as a plain row.
					line = objReader.ReadLine();
				}
				// This summary is logged at Error level even on success. iCount and iDuplicateCnt count
				// keys added or skipped directly; iCountAt and iCountAtDup count the derived
				// part-before-"@" keys.
				MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + "Total Cnt = " + iCount + ", Duplicate Count = " + iDuplicateCnt + ", At Count = " + iCountAt + "At Duplicate count = " + iCountAtDup);
			}
			catch (Exception ex)
			{
				MessageClass.m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
			}
		}

		/// <summary>
		/// Copies stored settings into a fresh dialog only while m_ISAdvSettings is on; otherwise
		/// the dialog opens with its own defaults.
		/// </summary>
		private void ResetAdvSettingOptions(AdvanceSettings p_objAdvSetting)
		{
			try
			{
				if (m_objExportToPST.m_ISAdvSettings)
				{
					p_objAdvSetting.chkBoxHTMLFormatting.Checked = m_objExportToPST.m_ISHTMLFormatting;
					p_objAdvSetting.chkBoxInetHeader.Checked = m_objExportToPST.m_ISInetHeader;
					p_objAdvSetting.chkBoxRemoveEncryption.Checked = m_objExportToPST.m_ISRemoveEncryption;
					p_objAdvSetting.chkBoxAllDocuments.Checked = m_objExportToPST.m_ISAllDocs;
					p_objAdvSetting.chkBoxDocklink.Checked = m_objExportToPST.m_ISDockLink;
					p_objAdvSetting.chkBoxSetSMTP.Checked = m_objExportToPST.m_ISSetSMTP;
					// Format and domain are restored only when SMTP is on, matching AdvSettings,
					// which blanks them when SMTP is off.
					if (p_objAdvSetting.chkBoxSetSMTP.Checked)
					{
						p_objAdvSetting.cmbBoxSMTPFormat.SelectedItem = m_objExportToPST.m_StrSMTPFormat;
						p_objAdvSetting.txtBoxDomainName.Text = m_objExportToPST.m_StrDomainName;
					}
					p_objAdvSetting.chkBoxFolderMapping.Checked = m_objExportToPST.m_ISFolderMapping;
					if (p_objAdvSetting.chkBoxFolderMapping.Checked)
					{
						p_objAdvSetting.objMapFoldDictionary = m_objExportToPST.objMapFoldDictionary;
						p_objAdvSetting.dtGridViewFoldMapping.Enabled = true;
						// Rows are appended without clearing the grid first, unlike the
						// include-folder grid below.
						foreach (KeyValuePair<string, string> item in m_objExportToPST.objMapFoldDictionary)
						{
							p_objAdvSetting.dtGridViewFoldMapping.Rows.Add(item.Key, item.Value);
						}
					}
					// A null path shows as an empty text box, which AdvSettings reads back as
					// having no CSV file.
					p_objAdvSetting.txtBoxCSVFilePath.Text = m_objExportToPST.m_StrCSVFilePath;
					p_objAdvSetting.chkBoxIncldFold.Checked = m_objExportToPST.m_ISIncludeFoldList;
					if (p_objAdvSetting.chkBoxIncldFold.Checked)
					{
						p_objAdvSetting.dtGridVwIncdFold.Rows.Clear();
						foreach (string includeFold in m_objExportToPST.m_IncludeFoldList)
						{
							p_objAdvSetting.dtGridVwIncdFold.Rows.Add(includeFold);
						}
					}
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.Error(CLASS_NAME + "->ResetAdvSettingOptions(): ", ex);
			}
		}

		/// <summary>
		/// Closing the dialog without applying turns the filter off and resets both dates to
		/// DateTime.MinValue. Applying with the date box unchecked turns the filter off but keeps
		/// the old dates.
		/// </summary>
		public void SetMailFilter()
		{
			try
			{
				MailFilters mailFilters = new MailFilters();
				// Within this class the flag becomes true only together with dates from an applied
				// dialog, so the MinValue reset never reaches the date pickers here.
				if (m_objExportToPST.m_ISEmailFilter)
				{
					mailFilters.chkBoxIncldDate.Checked = true;
					mailFilters.dtEmailFrom.Value = m_objExportToPST.EmailFrom;
					mailFilters.dtEmailTo.Value = m_objExportToPST.EmailTo;
				}
				mailFilters.ShowDialog();
				if (mailFilters.ISFilterApplied)
				{
					if (mailFilters.chkBoxIncldDate.Checked)
					{
						m_objExportToPST.m_ISEmailFilter = true;
						m_objExportToPST.EmailFrom = mailFilters.EmailFrom;
						m_objExportToPST.EmailTo = mailFilters.EmailTo;
					}
					else
					{
						m_objExportToPST.m_ISEmailFilter = false;
					}
				}
				else
				{
					m_objExportToPST.m_ISEmailFilter = false;
					m_objExportToPST.EmailFrom = DateTime.MinValue;
					m_objExportToPST.EmailTo = DateTime.MinValue;
				}
				if (!m_objExportToPST.m_ISEmailFilter)
				{
					m_objExportToPST.rdBtnMailFilters.Checked = false;
				}
			}
			catch (Exception ex)
			{
				// Errors are logged under btnMailFilter_Click rather than this method's name, so
				// search the log for that name.
				m_objLogFile.Error(CLASS_NAME + "->btnMailFilter_Click(): ", ex);
			}
		}

		/// <summary>
		/// Same flow as SetMailFilter, except that the dates are read from the pickers directly
		/// rather than through dialog properties.
		/// </summary>
		public void SetCalFilter()
		{
			CalendarFilters calendarFilters = null;
			try
			{
				calendarFilters = new CalendarFilters();
				if (m_objExportToPST.m_ISCalFilter)
				{
					calendarFilters.chkBoxIncldDate.Checked = true;
					calendarFilters.dtFrom.Value = m_objExportToPST.CalFrom;
					calendarFilters.dtTo.Value = m_objExportToPST.CalTo;
				}
				calendarFilters.ShowDialog();
				if (calendarFilters.ISFilterApplied)
				{
					if (calendarFilters.chkBoxIncldDate.Checked)
					{
						m_objExportToPST.m_ISCalFilter = true;
						m_objExportToPST.CalFrom = calendarFilters.dtFrom.Value;
						m_objExportToPST.CalTo = calendarFilters.dtTo.Value;
					}
					else
					{
						m_objExportToPST.m_ISCalFilter = false;
					}
				}
				else
				{
					m_objExportToPST.m_ISCalFilter = false;
					m_objExportToPST.CalFrom = DateTime.MinValue;
					m_objExportToPST.CalTo = DateTime.MinValue;
				}
				if (!m_objExportToPST.m_ISCalFilter)
				{
					m_objExportToPST.rdBtnCalFilters.Checked = false;
				}
			}
			catch (Exception ex)
			{
				// Logged under btnCalFilter_Click.
				m_objLogFile.Error(CLASS_NAME + "->btnCalFilter_Click(): ", ex);
			}
		}

		/// <summary>
		/// Follows SetMailFilter's flow for task dates, including the reset to DateTime.MinValue on
		/// cancel.
		/// </summary>
		public void SetTaskFilter()
		{
			try
			{
				TaskFilter taskFilter = new TaskFilter();
				if (m_objExportToPST.m_ISTaskFilter)
				{
					taskFilter.chkIncldDate.Checked = true;
					taskFilter.dtFrom.Value = m_objExportToPST.TaskFrom;
					taskFilter.dtTo.Value = m_objExportToPST.TaskTo;
				}
				taskFilter.ShowDialog();
				if (taskFilter.ISFilterApplied)
				{
					if (taskFilter.chkIncldDate.Checked)
					{
						m_objExportToPST.m_ISTaskFilter = true;
						m_objExportToPST.TaskFrom = taskFilter.dtFrom.Value;
						m_objExportToPST.TaskTo = taskFilter.dtTo.Value;
					}
					else
					{
						m_objExportToPST.m_ISTaskFilter = false;
					}
				}
				else
				{
					m_objExportToPST.m_ISTaskFilter = false;
					m_objExportToPST.TaskFrom = DateTime.MinValue;
					m_objExportToPST.TaskTo = DateTime.MinValue;
				}
				if (!m_objExportToPST.m_ISTaskFilter)
				{
					m_objExportToPST.rdBtnTaskFilters.Checked = false;
				}
			}
			catch (Exception ex)
			{
				// Logged under btnTaskFilter_Click.
				m_objLogFile.Error(CLASS_NAME + "->btnTaskFilter_Click(): ", ex);
			}
		}

		/// <summary>
		/// Same flow for journal dates; a cancel unchecks rdBtnJournalFilters even if the filter
		/// was on before.
		/// </summary>
		public void SetJournalFilter()
		{
			try
			{
				JournalFilters journalFilters = new JournalFilters();
				if (m_objExportToPST.m_ISJournalFilter)
				{
					journalFilters.chkIncldDate.Checked = true;
					journalFilters.dtFrom.Value = m_objExportToPST.JournalFrom;
					journalFilters.dtTo.Value = m_objExportToPST.JournalTo;
				}
				journalFilters.ShowDialog();
				if (journalFilters.ISFilterApplied)
				{
					if (journalFilters.chkIncldDate.Checked)
					{
						m_objExportToPST.m_ISJournalFilter = true;
						m_objExportToPST.JournalFrom = journalFilters.dtFrom.Value;
						m_objExportToPST.JournalTo = journalFilters.dtTo.Value;
					}
					else
					{
						m_objExportToPST.m_ISJournalFilter = false;
					}
				}
				else
				{
					m_objExportToPST.m_ISJournalFilter = false;
					m_objExportToPST.JournalFrom = DateTime.MinValue;
					m_objExportToPST.JournalTo = DateTime.MinValue;
				}
				if (!m_objExportToPST.m_ISJournalFilter)
				{
					m_objExportToPST.rdBtnJournalFilters.Checked = false;
				}
			}
			catch (Exception ex)
			{
				// Logged under btnJournalFilter_Click, with no trailing colon.
				m_objLogFile.Error(CLASS_NAME + "->btnJournalFilter_Click()", ex);
			}
		}

		/// <summary>
		/// Unlike the date filters, cancelling keeps the previous field list and flag; only an
		/// empty list after the dialog turns the option off.
		/// </summary>
		public void SetContFilter()
		{
			// Created outside the try block, so a failure while constructing it is not caught
			// here.
			DupContactsFields dupContactsFields = new DupContactsFields();
			try
			{
				if (m_objExportToPST.m_ISDupContFields)
				{
					// Only these three boxes are cleared first; the other nine keep their initial
					// state and can only be switched on below.
					dupContactsFields.chkBoxFullName.Checked = false;
					dupContactsFields.chkBoxMailAddr.Checked = false;
					dupContactsFields.chkBoxMobileNo.Checked = false;
					// Matching is exact string equality on the stored field names; a name outside
					// these twelve is ignored.
					foreach (string objDupContField in m_objExportToPST.m_objDupContFields)
					{
						if (objDupContField == "FullName")
						{
							dupContactsFields.chkBoxFullName.Checked = true;
						}
						if (objDupContField == "Email1Address")
						{
							dupContactsFields.chkBoxMailAddr.Checked = true;
						}
						if (objDupContField == "MobileTelephoneNumber")
						{
							dupContactsFields.chkBoxMobileNo.Checked = true;
						}
						if (objDupContField == "JobTitle")
						{
							dupContactsFields.chkBoxJobTitle.Checked = true;
						}
						if (objDupContField == "BusinessAddress")
						{
							dupContactsFields.chkBusinessAddr.Checked = true;
						}
						if (objDupContField == "HomeTelephoneNumber")
						{
							dupContactsFields.chkBoxHomePhNo.Checked = true;
						}
						if (objDupContField == "Location")
						{
							dupContactsFields.chkBoxLocation.Checked = true;
						}
						if (objDupContField == "Categories")
						{
							dupContactsFields.chkBoxCategories.Checked = true;
						}
						if (objDupContField == "CompanyName")
						{
							dupContactsFields.chkBoxCompany.Checked = true;
						}
						if (objDupContField == "Birthday")
						{
							dupContactsFields.chkBoxBirthDay.Checked = true;
						}
						if (objDupContField == "BusinessFaxNumber")
						{
							dupContactsFields.chkBoxBussinessFaxNo.Checked = true;
						}
						if (objDupContField == "BusinessTelephoneNumber")
						{
							dupContactsFields.chkBoxBussinessPhNo.Checked = true;
						}
					}
				}
				dupContactsFields.ShowDialog();
				if (dupContactsFields.ISFilterApplied)
				{
					m_objExportToPST.m_ISDupContFields = true;
					// The dialog's list object is stored, replacing the previous list.
					m_objExportToPST.m_objDupContFields = dupContactsFields.m_objArrList;
				}
				// Also runs after a cancel, so a stored empty list turns the option off and
				// unchecks the view's checkbox.
				if (m_objExportToPST.m_objDupContFields.Count == 0)
				{
					m_objExportToPST.m_ISDupContFields = false;
					m_objExportToPST.chkBoxExcldDupContacts.Checked = false;
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.Error(CLASS_NAME + "->btnContFilter_Click(): ", ex);
			}
		}
	}
}
