/*
 * Serializable settings for one CSV file: its name and a string-to-string property map, both
 * created empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace TORTEZA.Writer.SysWriterCommon
{
    [Serializable]
	public class CSVParams
	{
        public string csv_file_name;
        public Dictionary<string, string> properties;

		public CSVParams()
		{
            this.csv_file_name = string.Empty;
            this.properties = new Dictionary<string, string>();
		}
	}
}
