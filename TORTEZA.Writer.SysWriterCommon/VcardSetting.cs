/*
 * Serializable vCard output choice: whether to merge contacts and which version to use, defaulting
 * to false and TwoDotOne.
 */
using System;

namespace TORTEZA.Writer.SysWriterCommon
{
    [Serializable]
    public class VcardSetting
    {
        public bool MergeVcardContacts { get; set; }
        public VcardVersion vcardVersion { get; set; }

        public enum VcardVersion
        {
            TwoDotOne,
            Three,
            Four
        }
    } 
}
