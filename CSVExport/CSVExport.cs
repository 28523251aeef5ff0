/*
 * Writes rows of string values to a CSV file, starting a numbered file when a size limit is
 * reached. AddCSVHeader must come first: it creates a file under a free name, opens the shared
 * writer and records the header dictionary. AddEntry writes one row per call and closes the writer
 * afterwards, so the next call reopens the file through appendCSVFile. split_csv_ifMaxSize_exceed
 * can be called between entries; it moves m_csvFilePath to a file named "name(n).csv" and writes
 * the saved header again if that file is new. Every public method catches and logs its own
 * exceptions rather than throwing them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Logger;
using System.Linq;

namespace CSVExport
{
    /// <summary>
    /// Holds the folder and file name for a CSVExport. Both start empty, and the constructor joins
    /// them with a backslash.
    /// </summary>
    public class CSVExportParams
    {
        public string sDestinationPath ;
        public string sFileName;

        public CSVExportParams()
        {
            sDestinationPath = string.Empty;
            sFileName = string.Empty;
        }
    }
    public class CSVExport
    {

        #region GLOBAL VARIABLE DECLARATION

        /// <summary>
        /// Path of the file currently being written. createCSVFile and appendCSVFile set it from
        /// m_csvFilePath.
        /// </summary>
        public string m_DestinationFilePath = null;
        string m_DestinationFolderPath = null;
        bool m_CSVFileCreated = false;
        StreamWriter m_StreamWriter = null;

        StringBuilder m_StrBuildr_header_data = null;
        StringBuilder m_StrBuilder_data = null;
        
        /// <summary>
        /// Writer and stream shared by the write methods. They stay null between AddEntry calls and
        /// are closed by saveCSVFile.
        /// </summary>
        StreamWriter m_common_stream_writer = null;
        FileStream m_file_stream = null;

        /// <summary>
        /// Last header dictionary given. split_csv_ifMaxSize_exceed writes it again at the top of
        /// each new split file.
        /// </summary>
        Dictionary<string, string> m_list_of_header_data = new Dictionary<string, string>();
        /// <summary>
        /// Static, so every instance writes to the same logger.
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("CSVExport");
        string m_csvFilePath = string.Empty;
        /// <summary>
        /// Number tried for the next split file. It starts at 1 and is kept across splits.
        /// </summary>
        int m_splitCsvCount = 1;

        #endregion GLOBAL VARIABLE DECLARATION

        #region METHODS, CONSTRUCTOR

        /// <summary>
        /// Builds the path only. No file is created until AddCSVHeader runs.
        /// </summary>
        public CSVExport(CSVExportParams p_Params)
        {
            m_DestinationFolderPath = p_Params.sDestinationPath;
            m_DestinationFilePath = p_Params.sFileName;
            m_csvFilePath = m_DestinationFolderPath + "\\" + m_DestinationFilePath;
            
        }

        /// <summary>
        /// Finds a free name, creates the file empty and leaves an append writer open on it in
        /// m_common_stream_writer.
        /// </summary>
        void createCSVFile()
        {
            const string strFormFuncName = "createCSVFile";
            m_objLogFile.LogDebug(" In createCSVFile ");
            try
            {
                string fileExtension = Path.GetExtension(m_csvFilePath);
                string fileName = Path.GetFileNameWithoutExtension(m_csvFilePath);
                if (File.Exists(m_csvFilePath))
                {
                    // When "out.csv" exists, the loop checks "out(1).csv", "out(2).csv" and so on.
                    // i++ runs after each check, so i ends one past the first free number.
                    int i = 1;
                    while (File.Exists(m_DestinationFolderPath + "\\" + fileName + "(" + i++ + ")" + fileExtension))
                    {
                        ;
                    }
                    // The --i undoes that extra step. If "out(1).csv" exists and "out(2).csv" does
                    // not, i ends at 3 and the name becomes "out(2).csv".
                    m_csvFilePath = m_DestinationFolderPath + "\\" + fileName + "(" + --i + ")" + fileExtension;


                }
                m_DestinationFilePath = m_csvFilePath;
                {
                    
                        // The file is created and closed at once, then reopened in append mode for
                        // the writer.
                        m_file_stream = File.Create(m_DestinationFilePath);
                        m_CSVFileCreated = true;
                        m_file_stream.Close();

                        m_objLogFile.LogError("CSVExport", strFormFuncName, "CSV File Created sucessfully");
                        m_file_stream = new FileStream(m_DestinationFilePath, FileMode.Append, FileAccess.Write);
                        m_common_stream_writer = new StreamWriter(m_file_stream);

                }

            }
            catch (Exception ex)
            { 
                m_objLogFile.LogError("CSVExport", strFormFuncName, "Exception : " + ex.ToString());
            }

            m_objLogFile.LogDebug(" Out createCSVFile ");
            
        }

        /// <summary>
        /// Reopens the current file for appending and points m_DestinationFilePath at it. The
        /// header list, when given, is kept for the file a later split starts.
        /// </summary>
        public void appendCSVFile(Dictionary<string, string> p_listCSVHeaderObject = null)
        {
            const string strFormFuncName = "appendCSVFile";
            m_objLogFile.LogDebug(" In appendCSVFile ");
            try
            {
                if (p_listCSVHeaderObject != null)
                    m_list_of_header_data = p_listCSVHeaderObject;
                string fileExtension = Path.GetExtension(m_csvFilePath);
                string fileName = Path.GetFileNameWithoutExtension(m_csvFilePath);
                m_DestinationFilePath = m_csvFilePath;

                // Append mode writes after any existing content and creates the file if it is
                // missing.
                m_file_stream = new FileStream(m_DestinationFilePath, FileMode.Append, FileAccess.Write);
                m_common_stream_writer = new StreamWriter(m_file_stream);
                
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSVExport", strFormFuncName, "Exception : " + ex.ToString());
            }
            m_objLogFile.LogDebug(" Out appendCSVFile ");
            
        }

        /// <summary>
        /// Writes one header row from the dictionary's values. It always goes to a freshly created
        /// file, never to an existing one.
        /// </summary>
        public void AddCSVHeader(Dictionary<string, string> p_listCSVHeaderObject)
        {
            const string strFormFuncName = "AddCSVHeader";
            
            
                try
                {
                    createCSVFile();
                    m_list_of_header_data = p_listCSVHeaderObject;
                    // The builder is filled only when the file exists. Otherwise the WriteLine
                    // below receives a null builder.
                    if(File.Exists(m_DestinationFilePath))
                    {
                        m_StrBuildr_header_data = new StringBuilder();

                        // Values go out in the dictionary's enumeration order, and each one ends
                        // with a comma. Entry rows use the same layout, so columns line up by
                        // position only.
                        foreach (string headerValue in p_listCSVHeaderObject.Values)
                        {
                            string temp = headerValue;
                            temp = validate(temp);

                            m_StrBuildr_header_data.Append(temp + ",");

                        }
                    }
                   m_common_stream_writer.WriteLine(m_StrBuildr_header_data);
                    
                    m_objLogFile.LogDebug("CSV Header Data added sucessfully");
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("CSVExport", strFormFuncName, "Exception : " + ex.ToString());
                }
            finally
            {
                m_StrBuildr_header_data = null;
            }
            
        }

        /// <summary>
        /// Returns true once the row has been written. A null value makes Trim throw; the exception
        /// is logged and false is returned.
        /// </summary>
        public bool AddEntry(Dictionary<string, string> p_dict_of_entry)
        {
            const string strFormFuncName = "AddEntry";
            StringBuilder sbEntryData = new StringBuilder();
            bool isEntryAdded = false;
            string temp = string.Empty;
            try
            {
                // The stream is closed after each entry, so a reused export reopens its file.
                if (m_common_stream_writer == null)
                    appendCSVFile();
                if(File.Exists(m_DestinationFilePath))
                {
                    // Each value is trimmed, run through validate and followed by a comma. So the
                    // values a, "x,y" give the row: a,"x,y",
                    foreach (string key in p_dict_of_entry.Keys)
                    {
                        p_dict_of_entry.TryGetValue(key, out temp);
                        temp = temp.Trim();
                        temp = validate(temp);
                        sbEntryData.Append(temp + ",");
                    }
                    
                }
                
                m_common_stream_writer.WriteLine(sbEntryData);
                isEntryAdded = true;
            }
                catch (Exception ex)
            {
                m_objLogFile.LogError("CSVExport", strFormFuncName, "Exception : " + ex.ToString());
            }
            finally
            {
                // The writer and stream are closed after every entry, whether it succeeded or not.
                // The next AddEntry reopens them through appendCSVFile.
                sbEntryData = null;
                // Closes the writer even when an exception was thrown. The fields are then nulled
                // so the next call's null check reopens the file.
                saveCSVFile();
                m_common_stream_writer = null;
                m_file_stream = null;
                
            }

            return isEntryAdded;

        }

        /// <summary>
        /// Closes the writer, then the stream. Fields that are null are skipped.
        /// </summary>
        public void saveCSVFile()
        {
            m_common_stream_writer?.Close();
            m_file_stream?.Close();
           
        }

        /// <summary>
        /// Turns a value into a single-line CSV field. Any run of whitespace, newlines included,
        /// becomes one space.
        /// </summary>
        private string validate(string p_temp)
        { 
                string temp = p_temp.ToString();
                temp = Regex.Replace(temp, @"\s+", " ");
                temp = Regex.Replace(temp, @"\n+", " ");
                // Quotes are doubled, and the value is wrapped in quotes when it contains a comma
                // or a quote.
                if (temp.Contains("\""))
                    temp = temp.Replace("\"", "\"\"");
                // The check runs after the doubling, so the value say "hi" becomes "say ""hi"""
                // wrapped in quotes.
                if (temp.Contains(",") || temp.Contains("\""))
                    temp = "\"" + temp + "\"";
                // These three percent-escapes are decoded after quoting, so a decoded character
                // does not itself cause the value to be quoted.
                temp = temp.Replace("%2F", "/");
                temp = temp.Replace("%25", "%");
                temp = temp.Replace("%5C", "\\");
            
            return temp;
        }

        /// <summary>
        /// Returns true only when the current file has reached the limit and the export moved on
        /// to a numbered file (a new one with a header, or an earlier one with room left).
        /// </summary>
        public bool split_csv_ifMaxSize_exceed(long size)
        {
            // size is in megabytes, and 0 means 10. A limit of 10 splits once the file reaches 10
            // × 1048576 = 10485760 bytes.
            long maxSize = size;
            long currentSize = 0;
            bool isCSVfileSplit = false;
            try
            {
                if(maxSize == 0)
                {
                    maxSize = 10;
                }
                FileInfo csvFile = null;
                // A missing or empty path leaves currentSize at 0, so no split happens unless
                // maxSize is negative.
                if (!string.IsNullOrEmpty(m_csvFilePath) && File.Exists(m_csvFilePath))
                {
                    csvFile = new FileInfo(m_csvFilePath);
                    csvFile.Refresh();
                    currentSize = csvFile.Length;
                }
                if (currentSize >= maxSize * 1048576)
                {
                    FileInfo currentFile = new FileInfo(m_csvFilePath);
                    DirectoryInfo parentDirectory = currentFile.Directory;
                    string requiredPath = parentDirectory.FullName;
                    // The base name has any "(n)" suffix removed, so a split of "report(2).csv" is
                    // named "report(n).csv" and not "report(2)(n).csv".
                    string filename = getFileNameWithoutExtension(m_csvFilePath);
                    
                    // The counter is kept across splits. Numbers whose files already exist and
                    // are full are skipped; one that still has room is appended to.
                    while (File.Exists(Path.Combine(requiredPath, filename+"(" + m_splitCsvCount + ")" + ".csv"))
                        && new FileInfo(Path.Combine(requiredPath, filename + "(" + m_splitCsvCount + ")" + ".csv")).Length >= maxSize * 1048576)
                    {
                        m_splitCsvCount++;
                    }
                    // Split files always end in ".csv", whatever the first file's extension was.
                    m_csvFilePath = Path.Combine(requiredPath, filename + "(" + m_splitCsvCount + ")" + ".csv");
                    // The counter moves past the chosen number, so the next split starts looking
                    // at the following one.
                    m_splitCsvCount++;
                    // The stream on the full file is closed before the writer moves on.
                    saveCSVFile();
                    // A new file gets the header again with the same columns.
                    if (File.Exists(m_csvFilePath))
                        appendCSVFile();
                    else
                        AddCSVHeader(m_list_of_header_data);
                    isCSVfileSplit = true;
                }
                else
                {
                    isCSVfileSplit = false;
                }
            }
            catch(Exception ex)
            {
                m_objLogFile.LogError("CSVExport", "csv_file_split_ifMaxSize_exceed", "Exception : " + ex.ToString());
            }
            return isCSVfileSplit;
        }

        /// <summary>
        /// Returns the last path segment with ".csv" removed and with everything from its first "("
        /// cut off. For example, "C:\out\report(3).csv" gives "report". A path without ".csv" makes
        /// Substring throw; the exception is logged and an empty string is returned.
        /// </summary>
        private string getFileNameWithoutExtension(string p_csvFilePath)
        {
            string pathWithoutExtension = string.Empty;
            
            string fileNameWithoutExtension = string.Empty;
            try
            {
                if (p_csvFilePath != null && p_csvFilePath != "")
                {
                    int extensionIndex = p_csvFilePath.LastIndexOf(".csv");
                    
                    pathWithoutExtension = p_csvFilePath.Substring(0, extensionIndex);
                    
                    // The path is split on backslashes only, so forward-slash separators stay part
                    // of the name.
                    string [] splitFilePath = pathWithoutExtension.Split('\\');
                    if (splitFilePath[splitFilePath.Length-1].Contains("(") && splitFilePath[splitFilePath.Length-1].Contains(")"))
                    {
                        for (int i = 0; i < splitFilePath.Length;i++)
                        {
                            if (i == splitFilePath.Length-1)
                            {
                                if (splitFilePath[i].Contains("(") && splitFilePath[i].Contains(")"))
                                {
                                    // This is the first "(" in the segment, so "a(b)(2)" gives
                                    // "a".
                                    int index = splitFilePath[i].IndexOf('(');
                                    string filename = splitFilePath[i].Substring(0, index);
                                    fileNameWithoutExtension = filename;
                                }
                            }
                        }
                    }
                    else
                    fileNameWithoutExtension = Path.GetFileNameWithoutExtension(p_csvFilePath);
                }
                
            }
            catch(Exception ex)
            {
                m_objLogFile.LogError("CSVExport", "getFileNameWithoutExtension", "Exception : " + ex.ToString());
            }
            return fileNameWithoutExtension;
        }
        
        #endregion METHODS, CONSTRUCTOR   
    }
}
