// Stand-in for the maker's DralaDorUI licensing library (not served by any registry; the code also
// names it DralaDor): the customer's licence details, kept as JSON in CustomerDetails.pcf beside the
// program and written back by SaveChanges.
using System;
using System.IO;
using Newtonsoft.Json;

namespace DralaDorUI
{
    public static class CustomerSettings
    {
        private static readonly string m_strFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CustomerDetails.pcf");
        private static Details m_objDetails = Load();

        private class Details
        {
            public string ActivationCode, DomainName, ProductID, LicenseAvailability, GenerateTokenLink;
            public long OrderID, OrderDetailsID, Certserialnumber;
        }

        public class AuthToken
        {
            public string Token { get; set; }
        }

        public static string ActivationCode { get { return m_objDetails.ActivationCode; } set { m_objDetails.ActivationCode = value; } }
        public static string DomainName { get { return m_objDetails.DomainName; } set { m_objDetails.DomainName = value; } }
        public static string ProductID { get { return m_objDetails.ProductID; } }
        public static long OrderID { get { return m_objDetails.OrderID; } set { m_objDetails.OrderID = value; } }
        public static long OrderDetailsID { get { return m_objDetails.OrderDetailsID; } set { m_objDetails.OrderDetailsID = value; } }
        public static long Certserialnumber { get { return m_objDetails.Certserialnumber; } set { m_objDetails.Certserialnumber = value; } }
        public static string LicenseAvailability { get { return m_objDetails.LicenseAvailability; } }
        public static string GenerateTokenLink { get { return m_objDetails.GenerateTokenLink; } }

        public static void SaveChanges()
        {
            File.WriteAllText(m_strFilePath, JsonConvert.SerializeObject(m_objDetails));
        }

        private static Details Load()
        {
            try
            {
                if (File.Exists(m_strFilePath))
                    return JsonConvert.DeserializeObject<Details>(File.ReadAllText(m_strFilePath)) ?? new Details();
            }
            catch (Exception) { }
            return new Details();
        }
    }

    /// <summary>Body of the token request: the stored activation code.</summary>
    public class TokenRequest
    {
        public string ActivationCode { get; set; } = CustomerSettings.ActivationCode;
    }
}
