using log4net;
using Microsoft.Data.Sqlite;
using System;
using System.IO;
using System.Linq;

namespace ZenroTra
{
    /// <summary>
    /// The GPLS.db record store beside the program (SQLite): one table per record, one row per
    /// record ID, kept by LicenseActivationForm. Table and column names come from the code, values
    /// go in as parameters.
    /// </summary>
    public class DatabaseManager
    {
        #region Variables
        private const string CLASS_NAME = "DatabaseManager";
        private const string ROW_ID_COLUMN = "RID";
        private static ILog m_objLogFile = LogManager.GetLogger("DatabaseManager");
        private readonly string m_strDefaultDbFile = global::ZenroTra.Classes.Common.DatabaseFolderPath + "GPLS.db";
        #endregion

        /// <summary>
        /// The column's value in the row p_strRowId, or "" when the file, table or row is missing.
        /// </summary>
        public string GetRecord(string p_strDbFile, string p_strTable, string p_strColumn, string p_strRowId)
        {
            try
            {
                SqliteConnectionStringBuilder objBuilder = new SqliteConnectionStringBuilder { DataSource = LocalPath(p_strDbFile), Mode = SqliteOpenMode.ReadOnly };
                using (SqliteConnection objConnection = new SqliteConnection(objBuilder.ToString()))
                using (SqliteCommand objCommand = objConnection.CreateCommand())
                {
                    objConnection.Open();
                    objCommand.CommandText = "SELECT " + Quote(p_strColumn) + " FROM " + Quote(p_strTable) + " WHERE " + Quote(ROW_ID_COLUMN) + " = @rid";
                    objCommand.Parameters.AddWithValue("@rid", p_strRowId);
                    return Convert.ToString(objCommand.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetRecord: " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes the values into the row p_strRowId of GPLS.db, creating the file, table and row as
        /// needed. False when the write fails.
        /// </summary>
        public bool UpdateRecord(string p_strTable, string[] p_arrColumns, string[] p_arrValues, string p_strRowId)
        {
            try
            {
                using (SqliteConnection objConnection = new SqliteConnection("Data Source=" + LocalPath(m_strDefaultDbFile)))
                using (SqliteCommand objCommand = objConnection.CreateCommand())
                {
                    objConnection.Open();
                    string strColumns = string.Join(", ", p_arrColumns.Select(Quote));
                    objCommand.CommandText =
                        "CREATE TABLE IF NOT EXISTS " + Quote(p_strTable) + " (" + Quote(ROW_ID_COLUMN) + " TEXT PRIMARY KEY, " + string.Join(", ", p_arrColumns.Select(c => Quote(c) + " TEXT")) + ");" +
                        "INSERT INTO " + Quote(p_strTable) + " (" + Quote(ROW_ID_COLUMN) + ", " + strColumns + ") VALUES (@rid, " + string.Join(", ", p_arrColumns.Select((c, i) => "@v" + i)) + ")" +
                        " ON CONFLICT(" + Quote(ROW_ID_COLUMN) + ") DO UPDATE SET " + string.Join(", ", p_arrColumns.Select(c => Quote(c) + " = excluded." + Quote(c))) + ";";
                    objCommand.Parameters.AddWithValue("@rid", p_strRowId);
                    for (int i = 0; i < p_arrColumns.Length; i++)
                        objCommand.Parameters.AddWithValue("@v" + i, (object)p_arrValues[i] ?? DBNull.Value);
                    objCommand.ExecuteNonQuery();
                    return true;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->UpdateRecord: " + ex.Message);
                return false;
            }
        }

        private static string Quote(string p_strName)
        {
            return "\"" + p_strName.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>The path with this system's separator (the native library sees "\" literally off Windows).</summary>
        private static string LocalPath(string p_strPath)
        {
            return p_strPath.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
