/*
 * Exception for API failures, carrying a message and optionally the exception that caused it.
 */
using System;

namespace PrinoVex.Web.CustomerManagement.Client.Exceptions
{
    public class ApiException:Exception
    {
        public ApiException(string Message):base(Message)
        {

        }
        public ApiException(string Message, Exception innerException) : base(Message, innerException)
        {

        }
    }
}
