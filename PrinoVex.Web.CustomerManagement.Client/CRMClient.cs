/*
 * Wraps a licensing web API behind one HttpClient. A subclass fixes the base URL and user agent,
 * the caller sets an app token and an activation key, and each public call builds a request from
 * these. Every request other than the app-token login reads BearerToken for its Authorization
 * header. That getter logs in through AuthenticateApp when no token is held or the helper flags it
 * as expiring, so the first call triggers authentication. The key also supplies order, order
 * detail and license numbers for paths, and failed responses become exceptions carrying the body
 * text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using PrinoVex.Web.CustomerManagement.Client.Exceptions;
using PrinoVex.Web.CustomerManagement.Client.Models;
using static PrinoVex.Web.CustomerManagement.Client.Enums;
using PrinoVex.Web.CustomerManagement.Client.Helpers;
using System.IO;

namespace PrinoVex.Web.CustomerManagement.Client
{
    /// <summary>
    /// Abstract with a protected constructor, so a subclass supplies the product ID and must call
    /// SetBaseUrl and SetUserAgent before any request. BaseUrl is joined directly to relative paths
    /// such as auth/apptoken, so it needs its trailing slash: a base of x/ gives x/auth/apptoken.
    /// </summary>
    public abstract class CRMClient : ICRMClient
    {
        private string _appToken;
        public string AppToken
        {
            get { return _appToken; }
            set
            {
                // An invalid value throws and leaves the previously stored token in place.
                if (!TokenHelper.IsValidToken(value))
                    throw new TokenMalformedException("The Apptoken is malformed or not valid");
                else
                    _appToken = value;

            }
        }

        private string _activationKey;
        public string ActivationKey
        {
            get
            {
                return _activationKey;
            }
            set
            {
                // The key is checked for form and also against ProductId, which the constructor
                // has already set. A well-formed key for another product is therefore rejected
                // like a malformed one.
                if (!TokenHelper.IsValidToken(value) || !TokenHelper.IsKeyForProduct(value, ProductId))
                    throw new TokenMalformedException("The authentication code is malformed or not valid");
                else
                    _activationKey = value;
            }
        }

        protected string BaseUrl { get; private set; }
        private string _bearerToken;
        protected string BearerToken
        {
            get
            {
                // Lazy login: the token is fetched on first use and fetched again when it is empty
                // or flagged as expiring. The getter blocks on the async call, so a login failure
                // surfaces, wrapped in an AggregateException by Wait, inside whichever request is
                // being built.
                if (string.IsNullOrEmpty(_bearerToken) || TokenHelper.IsTokenExpiring(_bearerToken))
                {
                    AuthenticateApp().Wait();
                }
                return _bearerToken;
            }
        }
        protected string UserAgent { get; private set; }
        public long ProductId { get; private set; }
        private readonly HttpClient _client;

        protected void SetBaseUrl(string baseUrl)
        {
            BaseUrl = baseUrl;
        }
        protected void SetUserAgent(string userAgent)
        {
            UserAgent = userAgent;
        }
        /// <summary>
        /// The HttpClient is created first and shared by every request of this instance. A product
        /// ID of zero or below is rejected; for example, 0 throws ArgumentException.
        /// </summary>
        protected CRMClient(long productID)
        {
            _client = new HttpClient();
            if (productID <= 0)
                throw new ArgumentException("The provided product ID is invalid.", nameof(productID));
            else
                ProductId = productID;
        }

        protected virtual async Task AuthenticateApp()
        {
            // Login posts the app token as JSON with a single Token member and no Authorization
            // header, because the bearer token is what this call produces.
            var path = $"{BaseUrl}auth/apptoken";
            var request = new HttpRequestMessage(HttpMethod.Post, path);
            request.Headers.Add("User-Agent", UserAgent);
            var stringContent = new
            {
                Token = AppToken
            };

            request.Content = new StringContent(JsonConvert.SerializeObject(stringContent), Encoding.UTF8, "application/json");

            var response = await _client.SendAsync(request);
            if (response.IsSuccessStatusCode)
            {
                string result;
                using (var responseStream = await response.Content.ReadAsStreamAsync())
                    result = new StreamReader(responseStream).ReadToEnd();
                // The body is parsed dynamically and only its Token member is kept. A non-success
                // status throws ServerAuthenticationException and leaves the old bearer token
                // untouched.
                dynamic authResponse = JsonConvert.DeserializeObject(result);
                _bearerToken = authResponse.Token;
            }
            else
                throw new ServerAuthenticationException("Authentication to the server failed");
        }

        public virtual async Task<bool> ValidateActivationKeyAsync()
        {
            try
            {
                var path = $"{BaseUrl}licenseactivation/validatekey";
                var request = new HttpRequestMessage(HttpMethod.Post, path);
                request.Headers.Add("User-Agent", UserAgent);
                // Reading BearerToken here may first run the whole login round trip.
                request.Headers.Add("Authorization", $"Bearer {BearerToken}");
                var stringContent = new
                {
                    Token = ActivationKey
                };
                request.Content = new StringContent(JsonConvert.SerializeObject(stringContent), Encoding.UTF8, "application/json");

                var response = await _client.SendAsync(request);
                // Success needs only a 2xx status and the body is ignored, so the method either
                // returns true or throws; it never returns false.
                if (!response.IsSuccessStatusCode)
                {
                    string result;
                    using (var responseStream = await response.Content.ReadAsStreamAsync())
                        result = new StreamReader(responseStream).ReadToEnd();
                    throw new KeyValidationException(result);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Every failure is rewrapped as a KeyValidationException whose inner exception
                // holds the original. This includes the KeyValidationException thrown just above
                // and login failures.
                throw new KeyValidationException(ex.Message, ex);
            }
        }

        public virtual async Task<LicenseValidity> ActivateLicenseAsync(MachineLicense machineLicense)
        {
            // Both public overloads build the same envelope of activation key and product ID. They
            // differ only in the property name carrying the license object, machineLicense or
            // migrationLicense, and the protected overload does the sending.
            if (machineLicense == null)
                throw new ArgumentNullException($"{nameof(machineLicense)}");
            var requestBody = new StringContent(
             JsonConvert.SerializeObject(
               new
               {
                   authenticationCode = ActivationKey,
                   productId = ProductId,
                   machineLicense = machineLicense
               }),
               Encoding.UTF8, "application/json");
            return await ActivateLicenseAsync(requestBody);
        }

        public virtual async Task<LicenseValidity> ActivateLicenseAsync(MigrationLicense migrationLicense)
        {
            if (migrationLicense == null)
                throw new ArgumentNullException($"{nameof(migrationLicense)}");
            var requestBody = new StringContent(
             JsonConvert.SerializeObject(
               new
               {
                   authenticationCode = ActivationKey,
                   productId = ProductId,
                   migrationLicense = migrationLicense
               }),
               Encoding.UTF8, "application/json");
            return await ActivateLicenseAsync(requestBody);
        }

        public virtual async Task<MigrationSummary> GetSummary(long licenseId)
        {
            try
            {
                // licenseId is placed in the path, so id 42 requests licenseactivation/42/summary
                // relative to BaseUrl.
                var path = $"{BaseUrl}licenseactivation/{licenseId.ToString()}/summary";
                var request = new HttpRequestMessage(HttpMethod.Get, path);
                request.Headers.Add("User-Agent", UserAgent);
                request.Headers.Add("Authorization", $"Bearer {BearerToken}");

                var response = await _client.SendAsync(request);
                string result;
                // The body is read before the status check so that its text can become the
                // ApiException message on failure.
                using (var responseStream = await response.Content.ReadAsStreamAsync())
                    result = new StreamReader(responseStream).ReadToEnd();
                if (response.IsSuccessStatusCode)
                {                    
                    var licenseValidity = JsonConvert.DeserializeObject<MigrationSummary>(result);
                    return licenseValidity;
                }
                throw new ApiException(result);
            }
            catch (Exception ex)
            {
                // The ApiException raised for a failed status is itself caught here and wrapped in
                // a new ApiException with the same message.
                throw new ApiException(ex.Message, ex);
            }
        }

        public virtual async Task<MigrationSummary> UpdateSummaryAsync(MigrationSummary summary, long licenseId)
        {
            try
            {
                var path = $"{BaseUrl}licenseactivation/{licenseId.ToString()}/summary";
                var request = new HttpRequestMessage(HttpMethod.Put, path);
                request.Headers.Add("User-Agent", UserAgent);
                request.Headers.Add("Authorization", $"Bearer { BearerToken}");
                // The whole summary is serialized as the PUT body. The caller gets the summary the
                // server returns, not the argument.
                request.Content = new StringContent(JsonConvert.SerializeObject(summary), Encoding.UTF8, "application/json");

                var response = await _client.SendAsync(request);
                string result;
                using (var responseStream = await response.Content.ReadAsStreamAsync())
                    result = new StreamReader(responseStream).ReadToEnd();
                if (response.IsSuccessStatusCode)
                {
                    var licenseValidity = JsonConvert.DeserializeObject<MigrationSummary>(result);
                    return licenseValidity;
                }
                throw new ApiException(result);
            }
            catch (Exception ex)
            {
                throw new ApiException(ex.Message, ex);
            }
        }

        public virtual async Task<LicenseQuota> GetQuotaAsync()
        {
            // Order and order-detail IDs come from the activation key, not from arguments, so
            // ActivationKey must be set. These lines run outside the try, so helper exceptions
            // reach the caller without being wrapped.
            var orderId = TokenHelper.GetOrderId(ActivationKey);
            var orderDetailId = TokenHelper.GetOrderDetailsId(ActivationKey);
            var path = $"{BaseUrl}orders/{orderId}/orderdetails/{orderDetailId}/quota";
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, path);
                request.Headers.Add("User-Agent", UserAgent);
                request.Headers.Add("Authorization", $"Bearer {BearerToken}");

                var response = await _client.SendAsync(request);
                string result;
                using (var responseStream = await response.Content.ReadAsStreamAsync())
                    result = new StreamReader(responseStream).ReadToEnd();
                if (response.IsSuccessStatusCode)
                {                    
                    var licenseQuota = JsonConvert.DeserializeObject<LicenseQuota>(result);
                    return licenseQuota;
                }
                throw new ApiException(result);
            }
            catch (Exception ex)
            {
                throw new ApiException(ex.Message, ex);
            }
        }

        public virtual async Task<Int64> GetRemainingQuota(long requestForSize = 1048576)
        {
            var licenseNumber = TokenHelper.GetLicenseNumber(ActivationKey);
            // Both values travel in the query string of a POST with no body; for example,
            // requestForSize 500 ends the URL with requestforsize=500.
            var path = $"{BaseUrl}licenseactivation/remainingquota?licenseNumber={licenseNumber}&requestforsize={requestForSize.ToString()}";
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, path);
                request.Headers.Add("User-Agent", UserAgent);
                request.Headers.Add("Authorization", $"Bearer {BearerToken}");

                var response = await _client.SendAsync(request);
                string result;
                using (var responseStream = await response.Content.ReadAsStreamAsync())
                    result = new StreamReader(responseStream).ReadToEnd();
                if (response.IsSuccessStatusCode)
                {                    
                    dynamic dynamicResult = JsonConvert.DeserializeObject(result);
                    // Only the availability member is read, and the dynamic value is converted to
                    // Int64 on return. A failure in that conversion is wrapped in ApiException by
                    // the catch below.
                    return dynamicResult.availability;
                }
                throw new ApiException(result);
            }
            catch (Exception ex)
            {
                throw new ApiException(ex.Message, ex);
            }
        }

        protected virtual async Task<LicenseValidity> ActivateLicenseAsync(StringContent requestBody)
        {
            try
            {
                var path = $"{BaseUrl}licenseactivation/activate";
                var request = new HttpRequestMessage(HttpMethod.Post, path);
                request.Headers.Add("User-Agent", UserAgent);
                request.Headers.Add("Authorization", $"Bearer {BearerToken}");
                // The caller-built body is attached as is. This overload owns the endpoint,
                // headers and response handling for both license kinds.
                request.Content = requestBody;

                var response = await _client.SendAsync(request);
                string responseString;
                using (var responseStream = await response.Content.ReadAsStreamAsync())
                    responseString = new StreamReader(responseStream).ReadToEnd();
                if (response.IsSuccessStatusCode)
                {
                    var licenseValidity = JsonConvert.DeserializeObject<LicenseValidity>(responseString);
                    // A null deserialization result skips signature checking and is returned to
                    // the caller as null.
                    if (licenseValidity != null)
                    {
                        try
                        {
                            // ActivationStatus is not taken from the response; it is replaced by
                            // the helper's check of IssuerSignature against the key and the
                            // product ID. Any helper failure becomes InvalidIssuerException, which
                            // the outer catch then wraps as KeyValidationException.
                            licenseValidity.ActivationStatus =
                                TokenHelper.ValidateLicenseActivation(licenseValidity.IssuerSignature, ActivationKey, this.ProductId.ToString());
                        }
                        catch (Exception)
                        {
                            throw new InvalidIssuerException("The source of license activation could not be verified");
                        }
                    }
                    return licenseValidity;
                }
                // Non-success statuses raise KeyValidationException rather than ApiException, as
                // ValidateActivationKeyAsync does.
                throw new KeyValidationException(responseString);
            }
            catch (Exception ex)
            {
                throw new KeyValidationException(ex.Message, ex);
            }
        }

        public virtual async Task<bool> SetDomainType(DomainType domainType)
        {
            var licenseNumber = TokenHelper.GetOrderId(ActivationKey);
            var orderDetailId = TokenHelper.GetOrderDetailsId(ActivationKey);
            var path = $"{BaseUrl}orders/{licenseNumber}/orderdetails/{orderDetailId}";
            try
            {
                // A JSON Patch document with one replace operation on /domaintype. The enum's
                // name, not its number, is sent as the value.
                var jsonString = new List<object>
                {
                    new
                    {
                        op = "replace",
                        path = "/domaintype",
                        value = domainType.ToString()
                    }
                };
                
                var request = new HttpRequestMessage(new HttpMethod("PATCH"), path);
                request.Headers.Add("User-Agent", UserAgent);
                request.Headers.Add("Authorization", $"Bearer {BearerToken}");
                request.Content = new StringContent(JsonConvert.SerializeObject(jsonString), Encoding.UTF8, "application/json");

                var response = await _client.SendAsync(request);
                // As with key validation, success returns true and any other outcome throws, so
                // false is never returned.
                if (!response.IsSuccessStatusCode)
                {
                    string result;
                    using (var responseStream = await response.Content.ReadAsStreamAsync())
                        result = new StreamReader(responseStream).ReadToEnd();
                    throw new ApiException(result);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new ApiException(ex.Message, ex);
            }
        }
    }
}
