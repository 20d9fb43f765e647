/*
 * Stores a user id and resolves the username on demand through the repository, yielding null when
 * GetUserById returns no user.
 */
using Galrivan.Mobile.Common.Repository;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    internal class OnlineLogonSuccessfulEvent : ILogonSuccessfulEvent
    {
        private readonly string m_id;

        public OnlineLogonSuccessfulEvent(string id)
        {
            m_id = id;
        }
        /// <inheritdoc />
        public string GetCurrentUsername(IRepository repository)
        {
            return repository.GetUserById(m_id)?.UserName;
        }
    }
}
