// Stand-in for Independentsoft's Autodiscover client (see MailboxStore.cs): a mailbox present in the
// local store answers with the store's address as its EWS URL; an unknown one answers with no settings.
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Independentsoft.Exchange.Autodiscover
{
    public enum UserSettingName { ExternalEwsUrl }

    public class UserSetting
    {
        public UserSettingName Name { get; internal set; }
        public string Value { get; internal set; }
    }

    public class UserSettingCollection
    {
        internal readonly Dictionary<UserSettingName, UserSetting> m_dicSettings = new Dictionary<UserSettingName, UserSetting>();
        /// <summary>The setting, or null when the answer holds none of that name.</summary>
        public UserSetting this[UserSettingName p_objName]
        {
            get { UserSetting objSetting; return m_dicSettings.TryGetValue(p_objName, out objSetting) ? objSetting : null; }
        }
    }

    public class UserResponse
    {
        public UserSettingCollection UserSettings { get; } = new UserSettingCollection();
    }

    public class GetUserSettingsResponse
    {
        public IList<UserResponse> UserResponses { get; internal set; }
    }

    public class AutodiscoverService
    {
        private readonly NetworkCredential m_objCredential;

        /// <param name="p_strUrl">the Autodiscover address; not used, the local store answers</param>
        public AutodiscoverService(string p_strUrl, NetworkCredential p_objCredential)
        {
            m_objCredential = p_objCredential;
        }

        public GetUserSettingsResponse GetUserSettings(string p_strSmtpAddress, IList<UserSettingName> p_lstNames)
        {
            string strRoot = MailboxStore.Open(m_objCredential);
            UserResponse objResponse = new UserResponse();
            if (MailboxStore.FindMailbox(strRoot, p_strSmtpAddress) != null)
                foreach (UserSettingName objName in p_lstNames.Distinct())
                    objResponse.UserSettings.m_dicSettings[objName] = new UserSetting { Name = objName, Value = new System.Uri(strRoot).AbsoluteUri };
            return new GetUserSettingsResponse { UserResponses = new List<UserResponse> { objResponse } };
        }
    }
}
