/*
 * Groups the enumerations the client uses: server environment, API version, migration source and
 * destination providers, item categories and domain visibility.
 */
namespace PrinoVex.Web.CustomerManagement.Client
{
    public class Enums
    {
        public enum Environment
        {
            Development,
            Staging,
            Production,
        }
        public enum Version
        {
            Default,
            v1
        }

        public enum MigrationProvider
        {
            GSuite,
            Office365,
            FileSystem,
            ExchangeServer,
            Outlook,
            IMAP,
            LotusNotes,
            CSV,
            MBOX,
            GoogleVault
        }
        public enum CategoryType
        {
            /// <summary>
            /// Numbering starts at 1, so a default value of 0 matches no named category.
            /// </summary>
            Document = 1,
            Email = 2,
            Calendar = 3,
            Contact = 4
        }
        public enum DomainType
        {
            Private,
            Public
        }
    }
    
}
