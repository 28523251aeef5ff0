using DralaDorUI;
using System;
using System.IO;
using System.Net;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZenroTra.Classes
{
    public static class Common
    {
        public static bool OfflineActivation = false;
        public static bool OnlineActivation = false;
        public static long RemainingQuota { get; private set; }
        public static long ConsumedQuota { get; private set; }
        public static long Quota { get; private set; }

        internal static string LauncherEXEPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\";
        internal static string DatabaseFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\";
        public static string Token { get; private set; }


        /// <summary>
        /// Splits a line of a name-to-SMTP CSV file at its commas, except those inside a quoted field.
        /// </summary>
        public static string[] SplitCSVLine(string p_strLine)
        {
            return System.Text.RegularExpressions.Regex.Split(p_strLine, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
        }

        /// <summary>
        /// Throws on any network, authorization or parsing failure, so the caller has to handle it;
        /// the three quota values are assigned only after a full response has been read.
        /// </summary>
        public static void CheckQuotaLimit()
        {
            try
            {
                var link = string.Format(CustomerSettings.LicenseAvailability, CustomerSettings.OrderID, CustomerSettings.OrderDetailsID);                
                using (var client = new WebClient())
                {
                    // Requires GenerateToken to have succeeded first: a null Token throws here.
                    client.Headers[HttpRequestHeader.Authorization] = "Bearer " + Common.Token.Trim();
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    var json = client.DownloadString(link);
                    var x = (JObject)JsonConvert.DeserializeObject(json);
                    // A missing field converts to 0, not an error.
                    Quota = Convert.ToInt64(x["Quota"]);
                    RemainingQuota = Convert.ToInt64(x["Remaining"]);
                    ConsumedQuota = Convert.ToInt64(x["Consumed"]);
                }
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Every failure is swallowed, leaving Token null or holding its earlier value, so callers
        /// cannot tell from here whether the request worked.
        /// </summary>
        public static void GenerateToken()
        {
            try
            {
                var link = CustomerSettings.GenerateTokenLink;
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    var x = new TokenRequest();
                    string tokenRequestBody = Newtonsoft.Json.JsonConvert.SerializeObject(x);
                    string OutputPostData = client.UploadString(link, "POST", tokenRequestBody);
                    Token = JsonConvert.DeserializeObject<CustomerSettings.AuthToken>(OutputPostData).Token;
                }
            }
            catch (WebException) { }
            catch (Exception) { }
        }

       
    }
}
