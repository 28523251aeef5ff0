// Stand-in for Aspose.Email.Mime.HeaderCollection (see MailMessage.cs): the headers of a loaded message.
using System.Collections.Specialized;
using System.Linq;

namespace Aspose.Email.Mime
{
    public class HeaderCollection : NameValueCollection
    {
        /// <summary>"Name: value" lines, one per header value.</summary>
        public override string ToString()
        {
            return string.Concat(AllKeys.SelectMany(k => GetValues(k).Select(v => k + ": " + v + "\r\n")));
        }
    }
}
