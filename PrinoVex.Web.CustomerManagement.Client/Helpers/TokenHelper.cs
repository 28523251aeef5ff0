/*
 * Reads JSON Web Tokens for the client: whether a string parses as a token, whether it expires
 * soon, which product, order and license claims an activation key holds, and whether an issuer
 * signature verifies against a key derived from an activation code. The other methods only parse;
 * ValidateLicenseActivation is the one that checks a signature.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Text;

namespace PrinoVex.Web.CustomerManagement.Client.Helpers
{
    static class TokenHelper
    {
        public static bool IsTokenExpiring(string bearerToken)
        {
            var token = new JwtSecurityTokenHandler().ReadToken(bearerToken) as System.IdentityModel.Tokens.Jwt.JwtSecurityToken;
            // True when fewer than five minutes remain, including tokens already past ValidTo; for
            // example, ValidTo 3 minutes ahead gives 3 < 5, so true. Expects a string that
            // IsValidToken accepts.
            if ((token.ValidTo - DateTime.UtcNow).TotalMinutes < 5)
            {
                return true;
            }
            return false;
        }
        public static bool IsValidToken(string token)
        {
            try
            {
                if (string.IsNullOrEmpty(token))
                {
                    return false;
                }
                // Parsing only: signature and lifetime are not checked, and any parse error is
                // caught below and reported as false.
                var secToken = new JwtSecurityTokenHandler().ReadToken(token);
                if (secToken as JwtSecurityToken == null)
                    return false;
                else
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public static bool IsKeyForProduct(string activationkey,long productId)
        {
            var handler = new JwtSecurityTokenHandler();
            var jwtToken = handler.ReadToken(activationkey) as JwtSecurityToken;
            var claim = jwtToken.Claims.FirstOrDefault(claim => claim.Type == "productId");
            // A key without a productId claim passes null to Int64.Parse, which throws instead of
            // returning false.
            long pid = Int64.Parse(claim?.Value);
            if(productId != pid)
            {
                return false;
            }
            return true;
        }
        public static string GetOrderId(string activationKey)
        {
            var handler = new JwtSecurityTokenHandler();
            var jwtToken = handler.ReadToken(activationKey) as JwtSecurityToken;
            // Null when the key has no orderId claim.
            return jwtToken.Claims.FirstOrDefault(claim => claim.Type == "orderId")?.Value;
        }
        public static string GetOrderDetailsId(string activationKey)
        {
            var handler = new JwtSecurityTokenHandler();
            var jwtToken = handler.ReadToken(activationKey) as JwtSecurityToken;
            return jwtToken.Claims.FirstOrDefault(claim => claim.Type == "orderDetailsId")?.Value;
        }
        public static string GetLicenseNumber(string activationKey)
        {
            var handler = new JwtSecurityTokenHandler();
            var jwtToken = handler.ReadToken(activationKey) as JwtSecurityToken;
            return jwtToken.Claims.FirstOrDefault(claim => claim.Type == "certserialnumber")?.Value;
        }
        internal static bool ValidateLicenseActivation(string IssuerSignature, string activationCode, string productId)
        {
            // The signing secret is the activation code followed by a fixed suffix, so only a
            // signature made with the same code verifies.
            string secret = activationCode + "<SIGNING_SECRET_SUFFIX>";
            // Issuer must equal the fixed name and audience must equal the product id; expiry is
            // ignored.
            var validationParameters = new Microsoft.IdentityModel.Tokens.TokenValidationParameters()
            {
                ValidateIssuer = true,
                ValidIssuer = "PrinoVex Software Pvt. Ltd.",
                ValidateAudience = true,
                ValidAudience = productId,
                ValidateLifetime = false,
                ValidateIssuerSigningKey = true,
                IssuerSigningKey = new Microsoft.IdentityModel.Tokens.SymmetricSecurityKey(Encoding.UTF8.GetBytes(secret))
            };

            Microsoft.IdentityModel.Tokens.SecurityToken validatedToken;
            var handler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();

            // ValidateToken throws when the signature, issuer or audience check fails, so a failed
            // validation reaches the caller as an exception, not as false.
            handler.ValidateToken(IssuerSignature, validationParameters, out validatedToken);
            return validatedToken == null ? false : true;
        }
    }
}
