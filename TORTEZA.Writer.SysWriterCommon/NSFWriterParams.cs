/*
 * Adds Domino server options to the general writer settings, starting with the server flag off and
 * the server name and password empty rather than null.
 */
using System;

namespace TORTEZA.Writer.SysWriterCommon
{
    [Serializable]
    public class NSFWriterParams : CreateWriterParams
    {
        public bool IsDominoServer;
        public string DominoServerName;
        public string DominoClientPassword;

        public NSFWriterParams()
        {
            this.IsDominoServer = false;
            this.DominoServerName = string.Empty;
            this.DominoClientPassword = string.Empty;
        }
    }
}
