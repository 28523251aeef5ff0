using System;
using System.Collections;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Base of every item a reader hands to the writers (mail, appointment, task, contact,
    /// journal, distribution list, note). Holds the state all item kinds share.
    /// </summary>
    [Serializable]
    public abstract class GenericMessageItem
    {
        #region Fields
        public IPMClassType m_objIPMClassType;
        protected string m_IPMClass = null;
        protected ArrayList m_Attachments = null;
        protected ArrayList m_Recipients = null;
        protected bool m_IsDeleted = false;
        private string m_strSourceFilePath = null;
        #endregion

        #region Properties
        /// <summary>Attachment objects of the item (Attachment instances).</summary>
        public ArrayList Attachments
        {
            get { return this.m_Attachments; }
            set { this.m_Attachments = value; }
        }

        public bool IsDeleted
        {
            get { return this.m_IsDeleted; }
        }

        /// <summary>Path of the source file (mailbox) the reader took the item from.</summary>
        public string SourceFilePath
        {
            get { return this.m_strSourceFilePath; }
            set { this.m_strSourceFilePath = value; }
        }
        #endregion

        #region Clone / Dispose
        /// <summary>
        /// Copies the shared state of another item into this one; the attachment list gets its
        /// own ArrayList holding the same attachment objects. Returns false for a null source.
        /// </summary>
        public virtual bool Clone(object source)
        {
            GenericMessageItem objSource = source as GenericMessageItem;
            if (objSource == null) return false;
            this.m_objIPMClassType = objSource.m_objIPMClassType;
            this.m_IPMClass = objSource.m_IPMClass;
            if (objSource.m_Attachments != null)
                this.m_Attachments = (ArrayList)objSource.m_Attachments.Clone();
            this.m_Recipients = objSource.m_Recipients;
            this.m_IsDeleted = objSource.m_IsDeleted;
            this.m_strSourceFilePath = objSource.m_strSourceFilePath;
            return true;
        }

        /// <summary>Releases the shared state, such as the attachment list.</summary>
        public virtual void Dispose()
        {
            m_Attachments = null;
            m_Recipients = null;
            m_IPMClass = null;
            m_strSourceFilePath = null;
        }
        #endregion
    }
}
