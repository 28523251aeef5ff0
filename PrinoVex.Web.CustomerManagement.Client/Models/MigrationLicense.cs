using PrinoVex.Web.CustomerManagement.Client.Factory;

namespace PrinoVex.Web.CustomerManagement.Client.Models
{
    /// <summary>
    /// An unset Source or Destination is GSuite, because that is member 0 of MigrationProvider.
    /// Both must be assigned explicitly for any other provider.
    /// </summary>
    public class MigrationLicense
    {
        /// <summary>
        /// ConsumptionID is a unique id uses to represent the particular migration
        /// </summary>
        public string ConsumptionID { get; set; }
        /// <summary>
        /// Source email ID specifies the source mailbox ID
        /// </summary>
        public string SourceEmailID { get; set; }
        /// <summary>
        /// Destination email ID specifies the destination mailbox ID
        /// </summary>
        public string DestinationEmailID { get; set; }
        /// <summary>
        /// Source provider specifies source of the migration
        /// </summary>
        public Enums.MigrationProvider Source { get; set; }
        /// <summary>
        /// Destination provider specifies destination of the migration
        /// </summary>
        public Enums.MigrationProvider Destination { get; set; }

        
    }
}
