/*
 * Data holder with a single consumption id string.
 */
namespace PrinoVex.Web.CustomerManagement.Client.Models
{
    public class MachineLicense
    {
        public string ConsumptionID { get; set; }
    }
}
