/*
 * Declares public string constants and nothing else: three record type names, three ID field
 * names, a method name, a registration key setting and an MD5 key name.
 */
using System.Security.Cryptography;
using Logger;
using System.Collections.Concurrent;
namespace CSVWriter
{
    public class Message
    {
        public const string _CHAT = "FileItems.ChatRecord";
        public const string _CALL = "FileItems.CallRecord";
        public const string _SMS = "FileItems.SMSRecord";

       
        public const string _ChatID = "ChatID";
        public const string _CallID = "CallID";
        public const string _SMSID = "SMSID";
      
        public const string _MethodName = "GetUniqueId";
        public const string UseOffice_RegKey = "YOUR_USEOFFICE_REGISTRATION_KEY";
        public const string _String_Md5_messanger = "MessengerMD5";
    }
}
