using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>An attachment of an item: its name, content and, for an attached item, the item.</summary>
    [Serializable]
    public class Attachment
    {
        public string FileName { get; set; }
        public string DisplayName { get; set; }
        /// <summary>File extension with its dot, e.g. ".eml".</summary>
        public string Extension { get; set; }
        public byte[] AsArray { get; set; }
        public bool IsEmbeded { get; set; }
        /// <summary>The attached item (a Mail) when IsEmbeded is set.</summary>
        public object EmbeddedMessage { get; set; }
        public bool Hidden { get; set; }
        public bool AttachmentContactPhoto { get; set; }
    }
}
