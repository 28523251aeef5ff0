// Namespaces that Manager.cs imports and uses nothing from.
namespace TORTEZA.Logging { }
namespace TORTEZA.VersionHelper { }
namespace MailMigrationWizard { }
