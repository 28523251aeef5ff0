/*
 * Enums and a serializable holder that choose how attachments are named; by default the type is
 * NONE and both the property list and the Bates settings are null.
 */
using System;
using System.Collections;

namespace TORTEZA.Writer.SysWriterCommon
{
    public enum NamingConventionType
    {
        NONE,
        PROPERTY_BASED,
        BATESNUMBER
    }
    public enum PropType
    {
        Property,
        String
    }

    [Serializable]
    public class NamingConventionForAttachments
    {
        public NamingConventionType NamingConvntnType;
        /// <summary>
        /// An untyped ArrayList, so the types of its elements are not checked when items are added
        /// or read.
        /// </summary>
        public ArrayList AttachmentNamingConventionProperties;
        public PdfBatesNum AttachmentBatesNum;

        public NamingConventionForAttachments()
        {
            this.NamingConvntnType = NamingConventionType.NONE;
            this.AttachmentNamingConventionProperties = null;
            this.AttachmentBatesNum = null;
        }
    }
}
