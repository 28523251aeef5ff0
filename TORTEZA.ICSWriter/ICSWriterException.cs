/*
 * Defines the exception the writer raises, carrying a text message and a numeric code; it is built
 * either from free text, which gets code 0, or from an ICSErrorCode value that maps to a fixed
 * message and a code from 1 to 3.
 */
using System;

namespace ICSWriter
{
    internal class ICSWriterException : Exception
    {
        #region --Members--

        private string f_Message;

        private int f_ErrorCode;

        #endregion

        #region --Properties--

        public string WriterMessage
        {
            get { return f_Message; }
        }

        public int ErrorCode
        {
            get { return f_ErrorCode; }
        }

        #endregion

        /// <summary>
        /// Constructors
        /// </summary>
        internal ICSWriterException(string p_Message): base(p_Message)
        {
            f_ErrorCode = 0;

            f_Message = p_Message;
        }

        /// <summary>
        /// For Error Codes
        /// </summary>
        internal ICSWriterException(ICSErrorCode p_objErrorCode) : base()
        {
            // The base exception is built without text here, so WriterMessage, not Message,
            // carries the mapped text.
            f_Message = null;

            f_ErrorCode = 0;

            switch (p_objErrorCode)
            {
                case ICSErrorCode.PathNull:
                    f_Message = "Path is Null";
                    f_ErrorCode = 1;
                    break;
                case ICSErrorCode.ObjectNull:
                    f_Message = "Object is Null";
                    f_ErrorCode = 2;
                    break;
                case ICSErrorCode.FileNotSaved:
                    f_Message = "File Not Saved";
                    f_ErrorCode = 3;
                    break;
                // Any other ICSErrorCode value leaves the message null and the code 0.
                default:
                    break;
            }
        }
    }
}
