/*
 * Resolves the API base address: a configured override wins; otherwise each environment maps to a
 * fixed address.
 */
using System;

namespace PrinoVex.Web.CustomerManagement.Client.Helpers
{
    public static class UrlHelper
    {
        public static string GetBaseUrl(Enums.Environment environment)
        {
            // The environment variable CRM_BASE_URL or the appSettings key CRMBaseUrl, where set,
            // points the client at another server.
            string strBaseUrl = Environment.GetEnvironmentVariable("CRM_BASE_URL") ?? System.Configuration.ConfigurationManager.AppSettings["CRMBaseUrl"];
            // The environment variable is read first and the appSettings key only when the
            // variable is null; if the result is null or empty, the switch below decides.
            if (!string.IsNullOrEmpty(strBaseUrl))
                return strBaseUrl;
            switch (environment)
            {
                case Enums.Environment.Development:
                    return "https://localhost:44398/api/";
                case Enums.Environment.Staging:
                    return "http://crm-staging.example/api/";
                case Enums.Environment.Production:
                    return "https://crm-api.example/api/";
                // Values outside the enum get the production address.
                default:
                    return "https://crm-api.example/api/";
            }
        }
    }
}
