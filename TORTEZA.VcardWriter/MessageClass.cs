/*
 * Holds one log4net logger, created once by the static constructor, in an internal static field.
 */
using log4net;

namespace TORTEZA.VcardWriter
{
    internal class MessageClass
    {
		public MessageClass()
        {
        }

		static MessageClass()
        {
            MessageClass.m_ObjLogger = LogManager.GetLogger("");
        }

        internal static ILog m_ObjLogger;
    }
}
