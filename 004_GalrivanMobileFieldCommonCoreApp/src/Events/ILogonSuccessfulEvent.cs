/*
 * Internal contract that resolves the current username from a repository after logon.
 */
using Galrivan.Mobile.Common.Repository;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    internal interface ILogonSuccessfulEvent
    {
        string GetCurrentUsername(IRepository repository);
    }
}
