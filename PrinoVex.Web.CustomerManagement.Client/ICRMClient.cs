/*
 * Declares an asynchronous client contract for validating an activation key, activating machine or
 * migration licenses, reading and updating migration summaries, checking quota and setting a
 * domain type.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;
using PrinoVex.Web.CustomerManagement.Client.Models;
using Newtonsoft.Json.Linq;
using static PrinoVex.Web.CustomerManagement.Client.Enums;

namespace PrinoVex.Web.CustomerManagement.Client
{
    public interface ICRMClient
    {
        string AppToken { get; set; }
        string ActivationKey { get; set; }
        Task<bool> ValidateActivationKeyAsync();
        Task<LicenseValidity> ActivateLicenseAsync(MachineLicense machineLicense);
        /// <summary>
        /// Overload of the method above, chosen at compile time by argument type.
        /// </summary>
        Task<LicenseValidity> ActivateLicenseAsync(MigrationLicense migrationLicense);
        Task<MigrationSummary> GetSummary(long licenseId);
        Task<MigrationSummary> UpdateSummaryAsync(MigrationSummary summary, long licenseId);
        Task<LicenseQuota> GetQuotaAsync();
        /// <summary>
        /// The default 1048576 equals 1024 × 1024.
        /// </summary>
        Task<long> GetRemainingQuota(long requestForSize = 1048576);
        Task<bool> SetDomainType(DomainType domainType);
    }
}
