namespace PrinoVex.Web.CustomerManagement.Client.Models
{
    /// <summary>
    /// Values are set independently; nothing here keeps Remaining equal to Quota minus Consumed, as
    /// in 10, 3 and 7.
    /// </summary>
    public class LicenseQuota
    {
        /// <summary>
        /// The Quota represents the maximum number of times a license is allowed to be used for a particular provider
        /// </summary>
        public long Quota { get; set; }
        /// <summary>
        /// Consumed specifies the number of times a license is used.
        /// </summary>
        public long Consumed { get; set; }
        /// <summary>
        /// Remaining specifies the amount by which the license would run out.
        /// </summary>
        public long Remaining { get; set; }
    }
}
