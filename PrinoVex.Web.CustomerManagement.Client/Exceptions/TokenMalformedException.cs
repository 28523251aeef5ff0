/*
 * Message-only exception type that adds nothing beyond the base Exception message.
 */
using System;

namespace PrinoVex.Web.CustomerManagement.Client.Exceptions
{
    public class TokenMalformedException : Exception
    {
        public TokenMalformedException(string Message):base(Message)
        {

        }
    }
}
