/*
 * One serializable naming rule; PropName and Format start null, and PType defaults to Property.
 */
using System;

namespace TORTEZA.Writer.SysWriterCommon
{
    [Serializable]
    public class NamingConvention
    {
        public string PropName;
        public PropType PType;
        public string Format;

        public NamingConvention()
        {
            this.PropName = null;
            this.Format = null;
        }
    }
}
