using log4net;
using PrinoVex.Web.CustomerManagement.Client;
using PrinoVex.Web.CustomerManagement.Client.Factory;
using PrinoVex.Web.CustomerManagement.Client.Models;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ZenroTra.Model;

namespace ZenroTra
{
    /// <summary>
    /// The product licence, checked with the licence server through the CRM client (005). A copy is
    /// a demo copy until the server has verified an activation. Every call here logs its failures
    /// and returns false/null instead of throwing; server calls run on a pool thread, so the UI
    /// thread never blocks on the client.
    /// </summary>
    internal class LicenceClass
    {
        #region Variables
        private const string CLASS_NAME = "LicenceClass";
        private static ILog m_objLogFile = LogManager.GetLogger("LicenceClass");

        internal static bool IsDemoVersion = true;
        internal static bool m_IsOfflineActivated = false;
        /// <summary>The licence report (CSV) that AddLicenceDetailsReport writes to.</summary>
        internal static string File_Path = null;
        #endregion

        #region Public Methods

        /// <summary>
        /// Validates and activates the key for this machine; true only when the server verified the
        /// activation, which also ends the demo.
        /// </summary>
        internal bool CheckActivationKey(string p_strActivationCode)
        {
            try
            {
                ICRMClient objClient = CreateClient(p_strActivationCode);
                bool bVerified = Task.Run(async () =>
                    await objClient.ValidateActivationKeyAsync()
                    && (await objClient.ActivateLicenseAsync(new MachineLicense { ConsumptionID = Environment.MachineName }))?.ActivationStatus == true).Result;
                if (bVerified)
                    IsDemoVersion = false;
                return bVerified;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->CheckActivationKey: " + ex.GetBaseException().Message);
                return false;
            }
        }

        /// <summary>The order's quota for the stored key, or null.</summary>
        internal LicenseQuota CheckQuotaDetails()
        {
            try
            {
                ICRMClient objClient = CreateClient(DralaDorUI.CustomerSettings.ActivationCode);
                return Task.Run(() => objClient.GetQuotaAsync()).Result;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->CheckQuotaDetails: " + ex.GetBaseException().Message);
                return null;
            }
        }

        /// <summary>
        /// Consumes one licence for the mailbox p_strReplicaId; null when the server refused, could
        /// not be reached or did not verify the activation.
        /// </summary>
        internal LicenseValidity Validations(string p_strReplicaId)
        {
            try
            {
                ICRMClient objClient = CreateClient(DralaDorUI.CustomerSettings.ActivationCode);
                MigrationLicense objLicense = new MigrationLicense
                {
                    ConsumptionID = p_strReplicaId,
                    Source = PrinoVex.Web.CustomerManagement.Client.Enums.MigrationProvider.LotusNotes,
                    Destination = PrinoVex.Web.CustomerManagement.Client.Enums.MigrationProvider.FileSystem
                };
                LicenseValidity objValidity = Task.Run(() => objClient.ActivateLicenseAsync(objLicense)).Result;
                return objValidity != null && objValidity.ActivationStatus ? objValidity : null;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->Validations: " + ex.GetBaseException().Message);
                return null;
            }
        }

        /// <summary>Opens (or continues) the licence report beside the program and sets File_Path.</summary>
        internal static void CreateLicenceDetailsReport()
        {
            try
            {
                File_Path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "LicenceReport.csv");
                if (!File.Exists(File_Path))
                    File.WriteAllText(File_Path, "File Name,Date,File Replica ID,Status" + Environment.NewLine);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->CreateLicenceDetailsReport: " + ex.Message);
            }
        }

        /// <summary>Appends one mailbox row to the report at the row's File_Path.</summary>
        internal static void AddLicenceDetailsReport(ExportLicenceReport p_objReport)
        {
            try
            {
                File.AppendAllText(p_objReport.File_Path, string.Join(",", new[] { p_objReport.FileName, p_objReport.Date, p_objReport.FileReplica_ID, p_objReport.Status }
                    .Select(s => (s ?? "").Replace(",", "_"))) + Environment.NewLine);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->AddLicenceDetailsReport: " + ex.Message);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// A client for this product (CustomerSettings.ProductID) holding the key; the app token comes
        /// from the appSettings key CRMAppToken, the server from CRMBaseUrl (see UrlHelper).
        /// </summary>
        private static ICRMClient CreateClient(string p_strActivationCode)
        {
            ICRMClient objClient = CRMClientFactory.GetInstance(PrinoVex.Web.CustomerManagement.Client.Enums.Environment.Production,
                Convert.ToInt64(DralaDorUI.CustomerSettings.ProductID));
            string strAppToken = ConfigurationManager.AppSettings["CRMAppToken"];
            if (!string.IsNullOrEmpty(strAppToken))
                objClient.AppToken = strAppToken;
            objClient.ActivationKey = p_strActivationCode;
            return objClient;
        }
        #endregion
    }
}
