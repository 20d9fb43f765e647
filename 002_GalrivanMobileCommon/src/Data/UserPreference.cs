/*
 * A name/value pair keyed by user, where UserId is indexed and both Name and Value are plain
 * strings that the caller must parse.
 */
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// A per-user preference row downloaded from the server.
    /// </summary>
    public class UserPreference : AzureTableEntityBase
    {
        private string m_UserId;
        private string m_Name;
        private string m_Value;

        [Indexed]
        public string UserId { get => m_UserId; set => Set(ref m_UserId, value); }

        public string Name { get => m_Name; set => Set(ref m_Name, value); }

        public string Value { get => m_Value; set => Set(ref m_Value, value); }

        public UserPreference() : base() { }
    }
}
