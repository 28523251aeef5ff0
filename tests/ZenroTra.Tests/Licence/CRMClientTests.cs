using System;
using System.Configuration;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Security.Claims;
using System.Threading.Tasks;
using PrinoVex.Web.CustomerManagement.Client;
using PrinoVex.Web.CustomerManagement.Client.Exceptions;
using PrinoVex.Web.CustomerManagement.Client.Factory;
using PrinoVex.Web.CustomerManagement.Client.Models;
using Xunit;

namespace ZenroTra.Tests.Licence
{
    /// <summary>
    /// The licence-server stand-in on the port of the test setting InternetCheckUrl (the licence
    /// dialog's internet check); the setting CRM_BASE_URL points the CRM client at it.
    /// </summary>
    public sealed class LicenceServerFixture : IDisposable
    {
        private readonly global::LicenceServer.LicenceServer m_objServer;

        public LicenceServerFixture()
        {
            int iPort = new Uri(ConfigurationManager.AppSettings["InternetCheckUrl"]).Port;
            m_objServer = new global::LicenceServer.LicenceServer(iPort);
            m_objServer.Start();
            Environment.SetEnvironmentVariable("CRM_BASE_URL", "http://" + IPAddress.Loopback + ":" + iPort + "/api/");
        }

        /// <summary>An unsigned activation key with the claims the client reads.</summary>
        public static string ActivationKey(long p_lProductId)
        {
            return new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: new[]
            {
                new Claim("productId", p_lProductId.ToString()), new Claim("orderId", "11"),
                new Claim("orderDetailsId", "12"), new Claim("certserialnumber", "13")
            }));
        }

        public void Dispose()
        {
            m_objServer.Stop();
        }
    }

    [CollectionDefinition("LicenceServer")]
    public class LicenceServerCollection : ICollectionFixture<LicenceServerFixture> { }

    /// <summary>Each ICRMClient call against a licence server that refuses: the client reports the refusal.</summary>
    [Collection("LicenceServer")]
    public class CRMClientTests
    {
        [Theory]
        [InlineData("ValidateActivationKey")]
        [InlineData("ActivateMachineLicense")]
        [InlineData("ActivateMigrationLicense")]
        [InlineData("GetSummary")]
        [InlineData("UpdateSummary")]
        [InlineData("GetQuota")]
        [InlineData("GetRemainingQuota")]
        [InlineData("SetDomainType")]
        public async Task RefusedCallThrowsWithTheServersRefusal(string p_strCall)
        {
            ICRMClient objClient = CRMClientFactory.GetInstance(Enums.Environment.Production, 7);
            objClient.ActivationKey = LicenceServerFixture.ActivationKey(7);
            Func<Task> objCall;
            switch (p_strCall)
            {
                case "ValidateActivationKey": objCall = () => objClient.ValidateActivationKeyAsync(); break;
                case "ActivateMachineLicense": objCall = () => objClient.ActivateLicenseAsync(new MachineLicense { ConsumptionID = "pc" }); break;
                case "ActivateMigrationLicense": objCall = () => objClient.ActivateLicenseAsync(new MigrationLicense { ConsumptionID = "replica" }); break;
                case "GetSummary": objCall = () => objClient.GetSummary(5); break;
                case "UpdateSummary": objCall = () => objClient.UpdateSummaryAsync(new MigrationSummary(), 5); break;
                case "GetQuota": objCall = () => objClient.GetQuotaAsync(); break;
                case "GetRemainingQuota": objCall = () => objClient.GetRemainingQuota(); break;
                default: objCall = () => objClient.SetDomainType(Enums.DomainType.Public); break;
            }

            Exception objError = await Record.ExceptionAsync(objCall);

            Assert.True(objError is KeyValidationException || objError is ApiException, objError?.ToString());
            Exception objInner = objError;
            while (objInner != null && !(objInner is ServerAuthenticationException))
                objInner = objInner.InnerException;
            Assert.True(objInner != null, objError.ToString());
        }
    }
}
