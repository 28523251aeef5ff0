/*
 * Exception type carrying a message and, through its second constructor, the inner exception that
 * caused it.
 */
using System;

namespace PrinoVex.Web.CustomerManagement.Client.Exceptions
{
    public class KeyValidationException : Exception
    {
        public KeyValidationException(string Message):base(Message)
        {

        }
        public KeyValidationException(string Message,Exception innerException):base(Message,innerException)
        {

        }
    }
}
