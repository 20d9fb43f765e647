/*
 * Implements the logon interface by returning the username captured at construction; the
 * repository argument passed to GetCurrentUsername is never consulted.
 */
using Galrivan.Mobile.Common.Repository;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    internal class OfflineLogonSuccessfulEvent : ILogonSuccessfulEvent
    {
        private readonly string m_username;

        public OfflineLogonSuccessfulEvent(string username)
        {
            m_username = username;
        }
        /// <inheritdoc />
        public string GetCurrentUsername(IRepository repository)
        {
            return m_username;
        }
    }
}
