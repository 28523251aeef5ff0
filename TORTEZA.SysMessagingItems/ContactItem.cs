using System;
using System.Collections.Generic;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A contact. Writers read most values by property name (reflection), so they are properties.
    /// Dates left unset stay DateTime.MinValue.
    /// </summary>
    [Serializable]
    public class ContactItem : GenericMessageItem
    {
        /// <summary>vCard version the contact came from.</summary>
        public enum ContactType
        {
            VCARD_21,
            VCARD_30
        }

        #region Fields
        public ContactType m_enumContactType;
        #endregion

        #region Properties
        public ContactID Contact_ID { get; set; }
        /// <summary>Size in bytes.</summary>
        public int Size { get; set; }
        public DateTime Birthday { get; set; }
        public DateTime Anniversary { get; set; }
        public DateTime XREV { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModificationTime { get; set; }
        public List<string> ContactList { get; set; }
        public List<string> EmailList { get; set; }
        public List<string> URLList { get; set; }
        public List<string> XSOCIALPROFILE { get; set; }
        public string AIM { get; set; }
        public string AssistantName { get; set; }
        public string Blogsite { get; set; }
        public string Body { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string BusinessAddress { get; set; }
        public string BusinessAddressCity { get; set; }
        public string BusinessAddressCountry { get; set; }
        public string BusinessAddressPostOfficeBox { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string BusinessAddressState { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string BusinessLabel { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string CallbackTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string Categories { get; set; }
        public string Children { get; set; }
        public string CompanyMainTelephoneNumber { get; set; }
        public string CompanyName { get; set; }
        public string Confidential { get; set; }
        public string Custom1 { get; set; }
        public string Custom1label { get; set; }
        public string Custom2 { get; set; }
        public string Custom2label { get; set; }
        public string Custom3 { get; set; }
        public string Custom3label { get; set; }
        public string Department { get; set; }
        public string Email1Address { get; set; }
        public string Email1LabelName { get; set; }
        public string Email2Address { get; set; } = "";
        public string Email2LabelName { get; set; }
        public string Email3Address { get; set; }
        public string Email3LabelName { get; set; }
        public string Email4Address { get; set; }
        public string Email4LabelName { get; set; }
        public string Email5Address { get; set; } = "";
        public string Email5LabelName { get; set; }
        public string FaceBook { get; set; }
        public string Fax1OriginalDisplayName { get; set; }
        public string FileAs { get; set; }
        public string FirstName { get; set; }
        public string FlatNameKey { get; set; }
        public string FullName { get; set; }
        public string GaduGadu { get; set; }
        public string GoogleTalk { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string HomeAddress { get; set; }
        public string HomeAddressCity { get; set; }
        public string HomeAddressCountry { get; set; }
        public string HomeAddressCountryCode { get; set; }
        public string HomeAddressPostOfficeBox { get; set; }
        public string HomeAddressPostalCode { get; set; }
        public string HomeAddressState { get; set; }
        public string HomeAddressStreet { get; set; }
        public string HomeFaxNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string ICQ { get; set; }
        public string IMAddress { get; set; }
        public string ISDNNumber { get; set; }
        public string InternetFreeBusyAddress { get; set; }
        public string JabberID { get; set; }
        public string JobTitle { get; set; }
        public string Language { get; set; }
        public string LastName { get; set; }
        public string Location { get; set; }
        public string MSN { get; set; }
        public string MailDomain { get; set; }
        public string ManagerName { get; set; }
        public string MessagingID { get; set; }
        public string MiddleName { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string NickName { get; set; }
        public string Notes { get; set; }
        public string OfficeLocation { get; set; }
        public string OtherAddress { get; set; }
        public string OtherAddressCity { get; set; }
        public string OtherAddressCountry { get; set; }
        public string OtherAddressCountryCode { get; set; }
        public string OtherAddressPostOfficeBox { get; set; }
        public string OtherAddressPostalCode { get; set; }
        public string OtherAddressState { get; set; }
        public string OtherAddressStreet { get; set; }
        public string OtherFaxNumber { get; set; }
        public string OtherLabel { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public string OutlookVersion { get; set; }
        public string PHOTOURL { get; set; }
        public string PagerNumber { get; set; }
        public string PersonalHomePage { get; set; }
        public string PersonalLabel { get; set; }
        public string Phone1LabelName { get; set; }
        public string Phone1Number { get; set; }
        public string Phone2LabelName { get; set; }
        public string Phone2Number { get; set; }
        public string Phone3LabelName { get; set; }
        public string Phone3Number { get; set; }
        public string Phone4LabelName { get; set; }
        public string Phone4Number { get; set; }
        public string Phone5LabelName { get; set; }
        public string Phone5Number { get; set; }
        public string Phone6LabelName { get; set; }
        public string Phone6Number { get; set; }
        public string Phone7LabelName { get; set; }
        public string Phone7Number { get; set; }
        public string Phone8LabelName { get; set; }
        public string Phone8Number { get; set; }
        public string Phone9LabelName { get; set; }
        public string Phone9Number { get; set; }
        public string Phone10LabelName { get; set; }
        public string Phone10Number { get; set; }
        public string PhoneticName { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string Profession { get; set; }
        public string QQ { get; set; }
        public string RadioTelephoneNumber { get; set; }
        public string ShortName { get; set; }
        public string Skype { get; set; }
        public string Spouse { get; set; }
        public string Subject { get; set; }
        public string Suffix { get; set; }
        public string TTYTDDTelephoneNumber { get; set; }
        public string TelexNumber { get; set; }
        public string Title { get; set; }
        public string UID { get; set; }
        public string User4 { get; set; }
        public string ViewDisplayNameFormat { get; set; }
        public string WebPage { get; set; }
        public string XIPhone { get; set; }
        public string XKIND { get; set; }
        public string XMEMBER { get; set; }
        public string XMS_OL_DEFAULT_POSTAL_ADDRESS { get; set; }
        public string XMainPhone { get; set; }
        public string XPRODID { get; set; }
        public string XROLE { get; set; }
        public string XSKYPE_COUNTRY { get; set; }
        public string XSKYPE_PROFILE { get; set; }
        public string XSKYPE_SEX { get; set; }
        public string XSKYPE_USERNAME { get; set; }
        public string XTimeZone { get; set; }
        public string Yahoo { get; set; }
        public string YomiCompanyName { get; set; }
        public string YomiFirstName { get; set; }
        public string YomiLastName { get; set; }
        public string certificate { get; set; }
        public string primaryAddress { get; set; }
        public string HTMLBody { get; set; }
        public string RTFBody { get; set; }
        public string Companies { get; set; }
        public string Hobby { get; set; }
        public string AddressCountryCode { get; set; }
        public string Address1CountryCode { get; set; }
        public string BillingInformation { get; set; }
        public string MailingAddress { get; set; }
        public string TimeZone { get; set; }
        public string Briefcase { get; set; }
        public string Logo { get; set; }
        #endregion
    }
}
