/*
 * Keeps the step-one list of source .nsf files. AddFiles and AddFolder add paths picked in dialogs
 * to both a grid in the view and a ListDictionary keyed by full path, which is how duplicates are
 * detected. RemoveFile drops the selected rows from both. AddNamesFile picks a single file and
 * stores its path in static MessageClass fields, which the constructor clears. Each of the four
 * actions catches its own exceptions and only logs them, so a failure leaves the grid and
 * dictionary as far as they got.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;
using TORTEZA.Reader2;
using log4net;
using SysFramework.Tools;

namespace ZenroTra.Presenter
{
    class NSFSourcePresenter
    {
        #region veriable.

        private String CLASS_NAME;
        /// <summary>
        /// Static, so every instance shares the one logger created in the static constructor.
        /// </summary>
        public static ILog m_objLogFile;
        private ZenroTra.View.NSFSourceView m_objSourceView;
        /// <summary>
        /// Maps each full path to its file name without extension, e.g. "D:\Mail\box.nsf" to "box".
        /// Keys are compared as exact strings, so the same file spelled with different letter case
        /// counts as two entries.
        /// </summary>
        private ListDictionary selectedNSF;

        #endregion
        #region Constructor.
        static NSFSourcePresenter()
        {
            m_objLogFile = LogManager.GetLogger("NSFSourcePresenter");
        }

        public NSFSourcePresenter(ZenroTra.View.NSFSourceView p_objView)
        {
            CLASS_NAME = "NSFSourcePresenter";
            m_objSourceView = null;
            selectedNSF = new ListDictionary();
            m_objSourceView = p_objView;
            // A new step 1 starts with an empty names box, so no names file from an earlier one.
            MessageClass.bIsNamesFilePathAdded = false;
            MessageClass.strNamesFilePath = "";
        }

        #endregion
        #region Methods.
        internal void AddFiles()
        {
            bool bIsDuplicate = false;
            try
            {
                OpenFileDialog openDlg = new OpenFileDialog();
                openDlg.Multiselect = true;
                openDlg.DefaultExt = ".nsf";
                openDlg.Filter = ResourceFile.NSF_FILTER;
                if (openDlg.ShowDialog() == DialogResult.OK)
                {
                    foreach (string strFile in openDlg.FileNames)
                    {
                        // Duplicates are skipped here and counted only as a flag, so one alert
                        // follows the loop however many picks were already listed.
                        if (selectedNSF.Contains(strFile))
                        {
                            bIsDuplicate = true;
                        }
                        else
                        {
                            selectedNSF.Add(strFile, Path.GetFileNameWithoutExtension(strFile));
                            m_objSourceView.NSFGridView.Rows.Add(strFile);
                        }
                    }
                    if (bIsDuplicate)
                    {
                        SysUtil.ShowAlert(MessageClass.strAppName, ResourceFile.NSF_FILE_ALREADY_ADDED, Choice.OK, IconType.ERROR);
                    }
                }
                else
                    return;

                // Reached after any OK, even if every picked file was a duplicate and no row was
                // added.
                m_objSourceView.btnRemove.Enabled = true;
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> AddFiles : ", Ex);
                m_objLogFile.Error("Stack trace :" + Ex.StackTrace);
            }
        }

        internal void AddNamesFile()
        {
            try
            {
                OpenFileDialog openDlg = new OpenFileDialog();
                openDlg.Multiselect = false;
                openDlg.DefaultExt = ".nsf";
                openDlg.Filter = ResourceFile.NSF_FILTER;
                if (openDlg.ShowDialog() == DialogResult.OK)
                {
                    m_objSourceView.txtBoxNamesFilePath.Text = openDlg.FileName;
                    // On Cancel the flag, path and box are cleared in the branch below, so
                    // cancelling also drops a names file that was picked earlier.
                    MessageClass.bIsNamesFilePathAdded = true;
                    MessageClass.strNamesFilePath = openDlg.FileName;
                }
                else
                {
                    m_objSourceView.txtBoxNamesFilePath.Text = "";
                    MessageClass.bIsNamesFilePathAdded = false;
                    MessageClass.strNamesFilePath = "";
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> AddNamesFile : ", Ex);
                m_objLogFile.Error("Stack trace :" + Ex.StackTrace);
            }
        }

        internal void AddFolder()
        {
            try
            {

                FolderBrowserDialog FolderDig = new FolderBrowserDialog();
                FolderDig.ShowNewFolderButton = false;

                if (FolderDig.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }

                if (string.IsNullOrEmpty(FolderDig.SelectedPath))
                {
                    return; // If nothing selcte 
                }
                string mainPath = FolderDig.SelectedPath;
                string Drive = Path.GetPathRoot(mainPath);

                string[] arrFilePaths = null;

                // A drive root such as "D:\" is searched at its top level only. Any other folder,
                // such as "D:\Mail", is searched through all of its subfolders.
                if (mainPath == Drive)
                {
                    arrFilePaths = Directory.GetFiles(mainPath, "*.nsf", SearchOption.TopDirectoryOnly);
                }
                else
                {
                    // If the search throws, for example on a subfolder that can't be read, the
                    // catch below logs it and nothing from this folder is added.
                    arrFilePaths = Directory.GetFiles(mainPath, "*.nsf", SearchOption.AllDirectories);
                }

                foreach (string FilePath in arrFilePaths)
                {
                    // Unlike AddFiles, paths already in the list are skipped here without an
                    // alert.
                    if (!selectedNSF.Contains(FilePath))
                    {

                        m_objSourceView.NSFGridView.Rows.Add(FilePath);
                        selectedNSF.Add(FilePath, Path.GetFileNameWithoutExtension(FilePath));
                    }
                }

                m_objSourceView.btnRemove.Enabled = true;
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnAddFolder()", Ex);
            }
        }
        internal void RemoveFile()
        {
            try
            {
                // The indexes are collected before anything is removed, because removing a row
                // renumbers every row below it.
                ArrayList selectedIndex = new ArrayList();
                DataGridViewSelectedRowCollection selectedRow = m_objSourceView.NSFGridView.SelectedRows;

                for (int i = 0; i < selectedRow.Count; i++)
                {
                    selectedIndex.Add(selectedRow[i].Index);
                }

                // Walking from the last row down keeps the indexes still to be removed valid. With
                // rows 1 and 3 of four selected, row 3 goes first, so the other row still has
                // index 1 when its turn comes.
                for (int i = m_objSourceView.NSFGridView.Rows.Count - 1; i >= 0; i--)
                {
                    DataGridViewRow dr = m_objSourceView.NSFGridView.Rows[i];
                    if (selectedIndex.Contains(i))
                    {
                        String strFilePath = dr.Cells[0].Value as string;
                        // The first cell holds the same path string that was used as the
                        // dictionary key when the row was added.
                        selectedNSF.Remove(strFilePath);
                        m_objSourceView.NSFGridView.Rows.RemoveAt(i);
                        m_objSourceView.NSFGridView.Refresh();
                    }
                }

                m_objSourceView.NSFGridView.Refresh();

                // An empty list disables Remove and unchecks the server radio button.
                if ((m_objSourceView.NSFGridView.Rows.Count == 0))
                {
                    m_objSourceView.btnRemove.Enabled = false;
                    m_objSourceView.RdBtnDominoServer.Checked = false;
                }



            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> RemoveFile()", Ex);
            }

        }


        #endregion
    }
}
