using System;

namespace PrinoVex.Web.CustomerManagement.Client.Helpers
{
    public static class UrlHelper
    {
        public static string GetBaseUrl(Enums.Environment environment)
        {
            switch (environment)
            {
                case Enums.Environment.Development:
                    return "https://localhost:44398/api/";
                case Enums.Environment.Staging:
                    return "http://crm-staging.example/api/";
                case Enums.Environment.Production:
                    return "https://crm-api.example/api/";
                default:
                    return "https://crm-api.example/api/";
            }
        }
    }
}
