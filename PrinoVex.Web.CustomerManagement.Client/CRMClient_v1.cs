/*
 * Version 1 client: it hands the product id to the CRMClient base, then sets the server address
 * and a fixed user agent.
 */
using PrinoVex.Web.CustomerManagement.Client.Helpers;
using System;

namespace PrinoVex.Web.CustomerManagement.Client
{
    public class CRMClient_v1: CRMClient
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CRMClient_v1(Enums.Environment environment, long productId): base(productId)
        {
            // A configured override address takes precedence over the environment.
            SetBaseUrl(UrlHelper.GetBaseUrl(environment));
            SetUserAgent("crm-client-v1");
        }
    }
}
