/*
 * Runs the licence activation dialog in two modes, chosen by the radio buttons: online, where a
 * pasted activation code is checked and its claims are stored in the customer settings, and
 * offline, where a chosen .Lic file is copied beside the executable and judged by its licence
 * status. Building the form checks the online button, whose handler sets the shared
 * Common.OnlineActivation and Common.OfflineActivation flags, then runs OfflineActivationHelper.
 * That helper creates the database manager and seeds the local licence records, and
 * UpdateDemotoFull later needs both. The validate button reads the Common flags to pick its
 * branch. Success is reported through the static IsOnlineActivated or IsOfflineActivated flag and
 * by closing the form.
 */
using log4net;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using SysFramework.Tools;
using SysLicensGeneration;
using ZenroTra.Classes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace ZenroTra.View
{

    public partial class LicenseActivationForm : Form
    {
        /// <summary>
        /// Shared logger for every instance of the form; every failure path below logs here rather
        /// than rethrowing.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("MainForm");
        /// <summary>
        /// Stays null until OfflineActivationHelper runs in the constructor, so UpdateTargetRecord
        /// and UpdateDemotoFull depend on that call having happened first.
        /// </summary>
        DatabaseManager m_databaseManager = null;

        /// <summary>
        /// These fields are filled by OfflineActivationHelper and are only used to seed the licence
        /// records when any of them is missing.
        /// </summary>
        string m_mainExeName = null;
        string m_mainExePath = null;
        string m_UinqueID = null;
        string m_productName = null;
        string m_productVersion = null;
        string m_md5ofMainExe = null;
        string m_md5ofLauncherExe = null;
        string m_launcherExePath = null;
        string m_launcherExeName = null;

        /// <summary>
        /// Static, so the result stays readable after the form is closed and disposed;
        /// IsOfflineActivated is set only after a FULL licence whose product name matches the
        /// configuration.
        /// </summary>
        public static bool IsOfflineActivated = false;
        /// <summary>
        /// Set only inside the posted success callback, after the user dismisses the "License
        /// Activated." alert and just before the form closes.
        /// </summary>
        public static bool IsOnlineActivated = false;
        public static string DemoText = string.Empty;

        private LicenceClass licenceClass = new LicenceClass();

        /// <summary>
        /// Checking the online button after InitializeComponent raises its CheckedChanged handler,
        /// which shows the code box, hides the licence-file panel and sets the shared mode flags.
        /// The record seeding then runs, and its returned product type is discarded here.
        /// </summary>
        public LicenseActivationForm()
        {
            InitializeComponent();
            this.rdbtnOnlineActivation.Checked = true;
            OfflineActivationHelper();
        }

        /// <summary>
        /// Lets the code box take a pasted code without typing. Ctrl+A, Ctrl+C and Ctrl+V pass
        /// through, as do Backspace, Delete, the Ctrl key itself and the navigation keys; any other
        /// key, including a plain A, C or V, is swallowed.
        /// </summary>
        private void txt_ActivationCode_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.A:
                case Keys.C:
                case Keys.V:
                    // Without Ctrl held, these letters fall out of the switch and are suppressed
                    // below like any other key.
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        e.SuppressKeyPress = false;
                        return;
                    }
                    break;
                case Keys.Back:
                // The Ctrl key's own key-down must also pass, or holding Ctrl before pressing V
                // would be swallowed first.
                case Keys.ControlKey:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.Delete:
                    return;
            }

            // Setting both flags stops the character from reaching the text box and stops further
            // handling of the key.
            e.SuppressKeyPress = true;
            e.Handled = true;
        }

        /// <summary>
        /// Branches on the shared Common flags set by the radio button handlers rather than on the
        /// buttons themselves. The outer catch swallows any exception that escapes the inner
        /// handlers.
        /// </summary>
        private void btn_ValidateCode_Click(object sender, EventArgs e)
        {
            try
            {
                if (global::ZenroTra.Classes.Common.OnlineActivation)
                {
                    // An empty code box returns silently with no alert.
                    if (string.IsNullOrEmpty(txt_ActivationCode.Text))
                    {
                        return;
                    }
                    // Both values are trimmed, so a code pasted with surrounding whitespace or
                    // line breaks compares equal to the stored one.
                    string p_ActivationCode = txt_ActivationCode.Text.Trim();
                    string DomainName = txt_domainName.Text.Trim();
                    try
                    {

                        // No activation check runs without a connection; that case only shows the
                        // "No internet connection" alert at the end of this branch.
                        if (CheckForInternetConnection())
                        {
                            bool flagactivationKey = licenceClass.CheckActivationKey(p_ActivationCode);
                            if (!flagactivationKey)
                            {
                                DialogResult result = SysUtil.ShowAlert(
                                     MessageClass.strAppName,
                                      "Invalid Activation Code",
                                     Choice.OK,
                                       IconType.Information
                                     );
                                return;
                            }
                            // ValidateProductID shows its own alert on a product mismatch. On a
                            // match it has already written the order, order-detail and certificate
                            // numbers and saved the settings before the duplicate-key check below
                            // runs.
                            if (!ValidateProductID(p_ActivationCode))
                                return;
                            if (flagactivationKey)
                            {
                                // Rejects re-entering the key already stored in the customer
                                // settings, compared after trimming.
                                if (DralaDorUI.CustomerSettings.ActivationCode != null && DralaDorUI.CustomerSettings.ActivationCode == p_ActivationCode)
                                {
                                    DialogResult result = SysFramework.Tools.SysUtil.ShowAlert(
                                        MessageClass.strAppName,
                                        "Application already activated with same key.",
                                        SysFramework.Tools.Choice.OK,
                                        SysFramework.Tools.IconType.Information


                                        );
                                    return;
                                }
                            }
                            // Both checks run again. On success, the code and the domain text are
                            // stored in the customer settings.
                            if (licenceClass.CheckActivationKey(p_ActivationCode) && ValidateProductID(p_ActivationCode))
                            {
                                DralaDorUI.CustomerSettings.ActivationCode = p_ActivationCode;
                                DralaDorUI.CustomerSettings.DomainName = DomainName;
                                // BeginInvoke posts the alert and Close to the message loop, so
                                // they run after this click handler has returned rather than
                                // inside it.
                                this.BeginInvoke((System.Action)delegate ()
                                {
                                    DialogResult result = SysUtil.ShowAlert(
                                      MessageClass.strAppName,
                                       "License Activated.",
                                      Choice.OK,
                                        IconType.Information
                                      );
                                    IsOnlineActivated = true;
                                    this.Close();
                                });
                            }
                            else
                            {
                                // This alert is also posted, so it appears after the handler
                                // returns.
                                this.BeginInvoke(
                                       (Action)delegate ()
                                       {
                                           DialogResult result = SysUtil.ShowAlert(
                                             MessageClass.strAppName,
                                              "Invalid Activation Code",
                                              Choice.OK,
                                             IconType.Information
                                             );
                                       });
                            }
                        }
                        else
                        {
                            DialogResult result = SysUtil.ShowAlert(
                                  MessageClass.strAppName,
                                    "No internet connection please connect to the internet. ",
                                  Choice.OK,
                                IconType.Information
                                  );
                        }
                    }
                    catch (Exception exc)
                    {
                        // Errors from the online branch are only logged; the user sees no alert
                        // for them.
                        m_objLogFile.Error("LicenseActivation->ValidateCode: " + exc);
                        m_objLogFile.Error("Stack Trace: " + exc.StackTrace);
                    }
                }
                else
                {
                    if (global::ZenroTra.Classes.Common.OfflineActivation)
                    {
                        try
                        {

                            // The path comes from the text box, so a typed path is accepted as
                            // well as one picked with Browse.
                            string licfilepath = txtBoxLicPath.Text;
                            if (!string.IsNullOrEmpty(licfilepath))
                            {
                                // EndsWith here is case-sensitive, so a file ending in ".lic" or
                                // ".LIC" is refused as an invalid licence file.
                                if (licfilepath.EndsWith(".Lic"))
                                {
                                    string fileName = Path.GetFileName(licfilepath);
                                    string destPath = Path.Combine(Application.StartupPath, fileName);
                                    // Copies the file beside the running executable under its own
                                    // name, overwriting any earlier copy, before the status is
                                    // read.
                                    File.Copy(licfilepath, destPath, true);
                                    // GetLicenseStatus takes no argument, so the status is read
                                    // after the copy above has been put in place beside the
                                    // executable.
                                    LicenseStatus licenseStatus = SysLicenseUtil.GetLicenseStatus();
                                    switch (licenseStatus)
                                    {
                                        // Every rejected status except VERSION_MISSING shows an
                                        // alert, removes the copied file and every other .Lic file
                                        // through DeleteLicenseFile, and clears the path box.
                                        case LicenseStatus.DEMO:
                                            SysUtil.ShowAlert(MessageClass.strAppName, "This is demo version license.");
                                            DeleteLicenseFile(destPath);
                                            txtBoxLicPath.Text = string.Empty;
                                            break;
                                        case LicenseStatus.EXPIRED:
                                            SysUtil.ShowAlert(MessageClass.strAppName, "License expired.");
                                            DeleteLicenseFile(destPath);
                                            txtBoxLicPath.Text = string.Empty;
                                            break;
                                        case LicenseStatus.FULL:
                                            // Spaces become underscores on both sides before
                                            // comparing. For example, a licence product "Acme
                                            // Tool" becomes "Acme_Tool", and brand "Acme" with
                                            // name "Tool" from appSettings also gives "Acme_Tool",
                                            // so the two match.
                                            string licenseProductName = SysLicenseUtil.GetProductName().Replace(" ", "_");
                                            string productName = ConfigurationManager.AppSettings["Product Brand"].Replace(" ", "_") + "_" + ConfigurationManager.AppSettings["Product Name"].Replace(" ", "_");
                                            if (licenseProductName.Equals(productName))
                                            {
                                                SysUtil.ShowAlert(MessageClass.strAppName, "License Activated Successfully.", Choice.OK, IconType.Information);
                                                // Marks the local records as FULL; this needs the
                                                // database manager created by
                                                // OfflineActivationHelper in the constructor.
                                                UpdateDemotoFull("100");
                                                // Close runs before the customer-details file is
                                                // removed and the static flag is set. Those two
                                                // steps still run because this handler continues
                                                // after Close.
                                                Close();
                                                DeletePCFFile();
                                                IsOfflineActivated = true;
                                            }
                                            else
                                            {
                                                SysUtil.ShowAlert(MessageClass.strAppName, "Invalid license file.");
                                                DeleteLicenseFile(destPath);
                                                txtBoxLicPath.Text = string.Empty;
                                            }
                                            break;
                                        case LicenseStatus.INVALID_LICENSE:
                                            SysUtil.ShowAlert(MessageClass.strAppName, "Invalid license file.");
                                            DeleteLicenseFile(destPath);
                                            txtBoxLicPath.Text = string.Empty;
                                            break;
                                        case LicenseStatus.NOT_EXIST:
                                            SysUtil.ShowAlert(MessageClass.strAppName, "Invalid license file.");
                                            DeleteLicenseFile(destPath);
                                            txtBoxLicPath.Text = string.Empty;
                                            break;
                                        case LicenseStatus.TRAIL_EXPIRED:
                                            SysUtil.ShowAlert(MessageClass.strAppName, "License expired.");
                                            DeleteLicenseFile(destPath);
                                            txtBoxLicPath.Text = string.Empty;
                                            break;
                                        // A trial licence closes the form with no alert, leaves
                                        // the copied file in place and sets no activation flag.
                                        case LicenseStatus.TRIAL_VERSION:
                                            Close();
                                            break;
                                        // A missing version removes the licence files silently and
                                        // leaves the path box as it was.
                                        case LicenseStatus.VERSION_MISSING:
                                            DeleteLicenseFile(destPath);
                                            break;
                                    }
                                }
                                else
                                {
                                    SysUtil.ShowAlert(MessageClass.strAppName, "Invalid license file.");
                                }
                            }
                            else
                            {
                                SysUtil.ShowAlert(MessageClass.strAppName, "Please select license file");
                            }
                        }
                        catch (Exception exc)
                        {
                            // File copy or licence-library failures in offline mode are only
                            // logged.
                            m_objLogFile.Error("LicenseActivation->OfflineMode: " + exc);
                            m_objLogFile.Error("Stack Trace: " + exc.StackTrace);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Decodes the activation code as a JWT and reads four claims by type, taking the first
        /// value of each, or null when a claim is absent. A code that cannot be parsed, or that
        /// fails the numeric conversion, throws into the catch, which returns false with no alert.
        /// </summary>
        private bool ValidateProductID(string ActivationCode)
        {
            IEnumerable<Claim> claims = null;
            try
            {
                var handler = new JwtSecurityTokenHandler();
                var datatoken = handler.ReadToken(ActivationCode) as JwtSecurityToken;
                claims = datatoken.Claims;
                var productId = datatoken.Claims.Where(claim => claim.Type == "productId").Select(claim => claim.Value).FirstOrDefault();
                var orderId = datatoken.Claims.Where(claim => claim.Type == "orderId").Select(claim => claim.Value).FirstOrDefault();
                var orderDetailsId = datatoken.Claims.Where(claim => claim.Type == "orderDetailsId").Select(claim => claim.Value).FirstOrDefault();
                var certserialnumber = datatoken.Claims.Where(claim => claim.Type == "certserialnumber").Select(claim => claim.Value).FirstOrDefault();

                // A match requires the token's productId claim to equal the stored ProductID
                // exactly; a missing claim gives null and fails unless ProductID is also null.
                if (DralaDorUI.CustomerSettings.ProductID == productId)
                {
                    // Convert.ToInt64 turns a null claim into 0 and a text such as "1234" into
                    // 1234. Non-numeric text throws, so false is returned, possibly after some of
                    // these fields were already assigned but before SaveChanges.
                    DralaDorUI.CustomerSettings.OrderID = Convert.ToInt64(orderId);
                    DralaDorUI.CustomerSettings.OrderDetailsID = Convert.ToInt64(orderDetailsId);
                    DralaDorUI.CustomerSettings.Certserialnumber = Convert.ToInt64(certserialnumber);
                    DralaDorUI.CustomerSettings.SaveChanges();
                    return true;
                }
                // The mismatch alert is posted, so it shows after the calling click handler
                // returns, after any later alerts that handler shows directly.
                this.BeginInvoke(
                                        (Action)delegate ()
                                        {
                                            DialogResult result = SysUtil.ShowAlert(
                                              MessageClass.strAppName,
                                               "Invalid Activation Code",
                                               Choice.OK,
                                              IconType.Information
                                              );
                                        });
                return false;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("\n Activation failed = Error = " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Opens the support page with the system's default handler for the address.
        /// </summary>
        private void lbl_GetCode_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://www.support-desk.example/live-support/");
        }

        /// <summary>
        /// Only the button that became checked acts. When the other button is unchecked it raises
        /// this event too, but this check skips it.
        /// </summary>
        private void rdbtnOnlineActivation_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.rdbtnOnlineActivation.Checked)
                {
                    // A chained assignment sets all three Visible properties to true in one
                    // statement.
                    grp_txtActivation.Visible = this.txt_ActivationCode.Visible = lbl_GetCode.Visible = true;
                    this.panel1.Visible = false;
                    // The validate button reads these shared flags, so they, and not the radio
                    // buttons, decide which branch runs.
                    global::ZenroTra.Classes.Common.OnlineActivation = true;
                    global::ZenroTra.Classes.Common.OfflineActivation = false;
                    this.grp_txtActivation.Text = "Paste Activation Code here.";
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("\n Activation failed = Error = " + ex.Message);
            }
        }

        private void rdbtnOfflineActivation_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.rdbtnOfflineActivation.Checked)
                {
                    // Rebuilds the intro text from the "Product Brand" and "Product Name"
                    // appSettings, replacing the fixed text set in the designer.
                    this.IntroText.Text = "Thanks for selecting " +
                    ConfigurationManager.AppSettings["Product Brand"] + " " + ConfigurationManager.AppSettings["Product Name"] + ". " + Environment.NewLine +
                    "You are currently using the evaluation version of the product which" + Environment.NewLine +
                    "has limited functionalities.";

                    // The offline mode hides every online control, including the domain-name
                    // group, and shows only the licence-file panel.
                    grp_txtActivation.Visible = this.txt_ActivationCode.Visible = false;
                    this.panel1.Visible = true;
                    global::ZenroTra.Classes.Common.OnlineActivation = false;
                    global::ZenroTra.Classes.Common.OfflineActivation = true;
                    grp_txtActivation.Visible = false;
                    txt_ActivationCode.Visible = false;
                    grp_txtDomainName.Visible = false;
                    txt_domainName.Visible = false;
                    this.lbl_GetCode.Visible = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("\n Activation failed = Error = " + ex.Message);
            }
        }

        /// <summary>
        /// Deletes the given file and then every file matching *.Lic directly in the startup
        /// folder, so an earlier accepted licence there is removed too. Any failure stops the loop
        /// and is logged.
        /// </summary>
        private void DeleteLicenseFile(string p_LicensePath)
        {
            try
            {
                File.Delete(p_LicensePath);
                string[] licfiles = Directory.GetFiles(Application.StartupPath, "*.Lic", SearchOption.TopDirectoryOnly);
                foreach (string licfil in licfiles)
                {
                    File.Delete(licfil);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("\n DeleteLicenseFile" + ex.Message);
            }
        }

        /// <summary>
        /// Removes CustomerDetails.pcf from the folder of the executing assembly, if it exists,
        /// after a successful offline activation.
        /// </summary>
        public void DeletePCFFile()
        {
            try
            {
                if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\CustomerDetails.pcf"))
                    File.Delete(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                         + "\\CustomerDetails.pcf");
            }
            catch (Exception ex)
            { m_objLogFile.Error("\n DeletePCFFile" + ex.Message); }
        }

        /// <summary>
        /// Writes the encrypted code into TB28.PCTCDE and the encrypted text "FULL" into TB23.PTYPE
        /// of the record keyed "21". Those are the values OfflineActivationHelper reads back as the
        /// product type.
        /// </summary>
        internal void UpdateDemotoFull(string p_ActCode)
        {
            bool blfalg = false;
            bool blfalg1 = false;
            try
            {

                string[] columnames = { "PCTCDE" };
                string encryptedActivationCode = StringCipher.Encrypt(p_ActCode, "<encryption-key>");
                string[] columnvalues = { encryptedActivationCode };
                // The update results are kept in local flags only, so a failed write is not
                // reported to the caller.
                blfalg = m_databaseManager.UpdateRecord("TB28",
                                                        columnames,
                                                        columnvalues,
                                                        "21");

                string encryptedPtype = StringCipher.Encrypt("FULL", "<encryption-key>");
                string[] coulumnames = { "PTYPE" };
                string[] coulumvalues = { encryptedPtype };
                blfalg1 = m_databaseManager.UpdateRecord("TB23",
                                                        coulumnames,
                                                        coulumvalues,
                                                        "21");
                string md5ofMainExeRecord = m_databaseManager.GetRecord(global::ZenroTra.Classes.Common.DatabaseFolderPath + "GPLS.db",
                                           "TB17", "MDOME", "21");
                string md5ofLauncherExeRecord = m_databaseManager.GetRecord(global::ZenroTra.Classes.Common.DatabaseFolderPath + "GPLS.db",
                                          "TB20", "MDOLE", "21");
            }
            catch (Exception ex)
            { m_objLogFile.Error("\n UpdateDemotoFull" + ex.Message); }
        }

        /// <summary>
        /// Seeds and reads the local licence records. If any of the eight records is null or empty,
        /// all eight are rewritten, so a previous FULL product type is reset to DEMO when only one
        /// other record is missing. It returns the decrypted product type, or an empty string on
        /// any failure.
        /// </summary>
        public string OfflineActivationHelper()
        {
            try
            {
                // Both names come from the same "ProductExeName" key under the launcher folder, so
                // both paths, and their hashes, point at the same file.
                m_mainExeName = ConfigurationManager.AppSettings["ProductExeName"];
                m_launcherExeName = ConfigurationManager.AppSettings["ProductExeName"];
                m_mainExePath = Path.Combine(global::ZenroTra.Classes.Common.LauncherEXEPath, m_mainExeName);
                m_launcherExePath = Path.Combine(global::ZenroTra.Classes.Common.LauncherEXEPath, m_launcherExeName);

                // Hashes the executable at the resolved path; a missing file throws from
                // CalculateMD5 and sends this method to its catch.
                m_md5ofMainExe = CalculateMD5(m_mainExePath);
                m_md5ofLauncherExe = CalculateMD5(m_launcherExePath);
                m_productName = m_mainExeName;
                m_productVersion = ResourceFile.APP_VERSION;
                m_UinqueID = GetUUID();
                // The manager is created here, and every later database call in this form relies
                // on this having run.
                m_databaseManager = new DatabaseManager();
                string[] licfiles = Directory.GetFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "*Lic");

                string productNameRecord = m_databaseManager.GetRecord(global::ZenroTra.Classes.Common.DatabaseFolderPath + "GPLS.db",
                                            "TB4", "PN", "21");
                string productVersionRecord = m_databaseManager.GetRecord(global::ZenroTra.Classes.Common.DatabaseFolderPath + "GPLS.db",
                                            "TB7", "PV", "21");
                string installeddatetimeRecord = m_databaseManager.GetRecord(global::ZenroTra.Classes.Common.DatabaseFolderPath + "GPLS.db",
                                            "TB10", "ID", "21");
                string uuiDRecord = m_databaseManager.GetRecord(global::ZenroTra.Classes.Common.DatabaseFolderPath + "GPLS.db",
                                            "TB12", "MID", "21");
                string md5ofMainExeRecord = m_databaseManager.GetRecord(global::ZenroTra.Classes.Common.DatabaseFolderPath + "GPLS.db",
                                            "TB17", "MDOME", "21");
                string md5ofLauncherExeRecord = m_databaseManager.GetRecord(global::ZenroTra.Classes.Common.DatabaseFolderPath + "GPLS.db",
                                            "TB20", "MDOLE", "21");
                string producttypeRecord = m_databaseManager.GetRecord(global::ZenroTra.Classes.Common.DatabaseFolderPath + "GPLS.db",
                                            "TB23", "PTYPE", "21");
                string productypecodeRecord = m_databaseManager.GetRecord(global::ZenroTra.Classes.Common.DatabaseFolderPath + "GPLS.db",
                                           "TB28", "PCTCDE", "21");

                // Any single missing record rewrites all eight, not just the missing one.
                if (string.IsNullOrEmpty(productNameRecord) || string.IsNullOrEmpty(productVersionRecord) || string.IsNullOrEmpty(installeddatetimeRecord) || string.IsNullOrEmpty(uuiDRecord) ||
                    string.IsNullOrEmpty(md5ofMainExeRecord) || string.IsNullOrEmpty(md5ofLauncherExeRecord) || string.IsNullOrEmpty(producttypeRecord) ||
                    string.IsNullOrEmpty(productypecodeRecord))
                {
                    UpdateTargetRecord("TB4", "PN", StringCipher.Encrypt(m_productName, "<encryption-key>"));
                    UpdateTargetRecord("TB7", "PV", StringCipher.Encrypt(m_productVersion, "<encryption-key>"));
                    // DateTime.Now is turned into text with the current culture, so the stored
                    // install time's format depends on the machine's regional settings.
                    UpdateTargetRecord("TB10", "ID", StringCipher.Encrypt(Convert.ToString(DateTime.Now), "<encryption-key>"));
                    UpdateTargetRecord("TB12", "MID", StringCipher.Encrypt(m_UinqueID, "<encryption-key>"));
                    // The two hashes are stored as plain hex, while every other seeded value goes
                    // through StringCipher.
                    UpdateTargetRecord("TB17", "MDOME", m_md5ofMainExe);
                    UpdateTargetRecord("TB20", "MDOLE", m_md5ofLauncherExe);
                    UpdateTargetRecord("TB23", "PTYPE", StringCipher.Encrypt("DEMO", "<encryption-key>"));
                    UpdateTargetRecord("TB28", "PCTCDE", StringCipher.Encrypt("SYS-0123-345", "<encryption-key>"));
                }

                // Read again after any rewrite, so the result reflects the record as it is now
                // stored.
                producttypeRecord = m_databaseManager.GetRecord(global::ZenroTra.Classes.Common.DatabaseFolderPath + "GPLS.db",
                    "TB23", "PTYPE", "21");
                string productType = StringCipher.Decrypt(producttypeRecord, "<encryption-key>");
                return productType;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("OfflineActivationHelper", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes one column of the record keyed "21" in the given table; failures are logged and
        /// not returned.
        /// </summary>
        private void UpdateTargetRecord(string p_tableName, string p_ColumnName, string p_ColumValue)
        {
            try
            {
                string[] columnames = { p_ColumnName };
                string[] columnvalues = { p_ColumValue };
                m_databaseManager.UpdateRecord(p_tableName,
                                           columnames,
                                           columnvalues,
                                           "21");
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("UpdateTargetRecord", ex);
            }
        }
        /// <summary>
        /// Hashes the whole file opened read-only and builds lowercase hex with two digits per
        /// byte: 16 bytes give 32 characters, and a byte of 10 gives "0a".
        /// </summary>
        private string CalculateMD5(string p_exePath)
        {
            StringBuilder md5Data = null;
            try
            {
                FileStream fs = new FileStream(p_exePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] buffer = md5.ComputeHash(fs);
                fs.Close();
                md5Data = new StringBuilder();
                for (int i = 0; i < buffer.Length; i++)
                {
                    md5Data.Append(buffer[i].ToString("x2"));
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("CalculateMD5", ex);
            }
            return md5Data.ToString();
        }

        /// <summary>
        /// Queries WMI's Win32_ComputerSystemProduct and returns the UUID of the first instance
        /// only. It returns an empty string when there is no instance or the query throws.
        /// </summary>
        private string GetUUID()
        {
            string uuid = string.Empty;
            try
            {
                ManagementClass mc = new ManagementClass("Win32_ComputerSystemProduct");
                ManagementObjectCollection moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    uuid = mo.Properties["UUID"].Value.ToString();
                    break;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("GetUUID", ex);
            }
            return uuid;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                // Limits the picker to a single file with the .Lic pattern. If the dialog is
                // cancelled, FileName stays empty, so the path box is cleared.
                OpenFileDialog ofd = new OpenFileDialog() { Filter = "License File (*.Lic)|*.Lic", Multiselect = false };
                ofd.ShowDialog();
                txtBoxLicPath.Text = ofd.FileName;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("btnBrowse_Click", ex);
            }
        }

        /// <summary>
        /// Returns true once the check address opens for reading. If that throws for any reason, it
        /// falls back to an ICMP ping of a fixed public host.
        /// </summary>
        public bool CheckForInternetConnection()
        {
            bool blFlag = false;
            try
            {
                using (WebClient client = new WebClient())
                {
                    // The appSettings key InternetCheckUrl, where set, names the address to open.
                    using (client.OpenRead(ConfigurationManager.AppSettings["InternetCheckUrl"] ?? "http://www.google.com"))
                    {
                        blFlag = true;
                        return blFlag;
                    }
                }
            }
            catch (Exception)
            {
                try
                {
                    // The ping sends a 32-byte buffer with a 1000 ms timeout and counts only an
                    // IPStatus.Success reply; a timeout or other status leaves the result false.
                    Ping myPing = new Ping();
                    String host = "google.com";
                    byte[] buffer = new byte[32];
                    int timeout = 1000;
                    PingOptions pingOptions = new PingOptions();
                    PingReply reply = myPing.Send(host, timeout, buffer, pingOptions);
                    if (reply.Status == IPStatus.Success)
                    {
                        blFlag = true;
                        return blFlag;
                    }
                }
                catch (Exception exce)
                {
                    blFlag = false;
                    m_objLogFile.Error("CheckForInternetConnection", exce);
                }
            }
            return blFlag;
        }
    }
}
