namespace PrinoVex.Web.CustomerManagement.Client.Models
{
    /// <summary>
    /// Quota, Remaining and Consumed are int, while LicenseQuota uses long, so any copied count
    /// must fit in the int range. When ActivationStatus is unset it is false, which reads as not
    /// activated.
    /// </summary>
    public class LicenseValidity
    {
        /// <summary>
        /// Gets/Sets the activation ID of the license
        /// </summary>
        public long ActivationID { get; set; }
        /// <summary>
        /// Gets/Sets the Activtation status of the license, True if the license has no expiry date or is not expired
        /// otherwise false
        /// </summary>
        public bool ActivationStatus { get; set; }
        /// <summary>
        /// Total number of time a license can be consumed
        /// </summary>
        public int Quota { get; set; }
        /// <summary>
        /// Number of times a license can still be consumed
        /// </summary>
        public int Remaining { get; set; }
        /// <summary>
        /// Number of times a license is consumed
        /// </summary>
        public int Consumed { get; set; }
        /// <summary>
        /// Message specifies the information about the license information
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// IssuerSignature is a Base64Encoded Token that contains the activation information and product id
        /// </summary>
        public string IssuerSignature { set; get; }
    }
}
