using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// A reader who may sign on to the device. The rows come from the server (empty.sqlite and the
    /// user data session); offline log-on looks a user up by UserName, online log-on by CloudUserID.
    /// </summary>
    public class User : AzureTableEntityBase
    {
        private string m_UserName;
        private string m_FCSUserName;
        private string m_CloudUserID;
        private string m_RoleName;
        private string m_ProfileName;

        [Indexed]
        public string UserName { get => m_UserName; set => Set(ref m_UserName, value); }

        /// <summary>
        /// The user's name on the head-end server; role and profile updates are matched on it.
        /// </summary>
        public string FCSUserName { get => m_FCSUserName; set => Set(ref m_FCSUserName, value); }

        /// <summary>
        /// The sign-in service's id of the user (a GUID, in "D" or "N" form).
        /// </summary>
        public string CloudUserID { get => m_CloudUserID; set => Set(ref m_CloudUserID, value); }

        /// <summary>
        /// Name of the DataCollectorRole that grants this user's permissions.
        /// </summary>
        public string RoleName { get => m_RoleName; set => Set(ref m_RoleName, value); }

        /// <summary>
        /// Name of the DataCollectorProfile that holds this user's settings.
        /// </summary>
        public string ProfileName { get => m_ProfileName; set => Set(ref m_ProfileName, value); }

        public User() : base() { }
    }
}
