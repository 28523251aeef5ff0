/*
 * Creates clients behind the ICRMClient interface from an environment, a product id and an
 * optional version; every version value, including null and Default, yields a CRMClient_v1.
 */
using System;
using PrinoVex.Web.CustomerManagement.Client;

namespace PrinoVex.Web.CustomerManagement.Client.Factory
{
    public static class CRMClientFactory
    {
        public static ICRMClient GetInstance(Enums.Environment environment, long productId, Enums.Version? version = null)
        {
            ICRMClient client = null;
            // A null version matches no case and falls to default.
            switch (version)
            {
                case Enums.Version.v1:
                    client = new CRMClient_v1(environment, productId);
                    break;
                case Enums.Version.Default:
                default:
                    client = new CRMClient_v1(environment, productId);
                    break;
            }
            return client;
        }
    }
}
