/*
 * Session status reply that also names a role and a profile.
 */
namespace Galrivan.Mobile.Comms.Messages
{
    public class UserPreferencesStatus : SessionStatus
    {
        public string RoleName { get; set; }
        public string ProfileName { get; set; }
    }
}
