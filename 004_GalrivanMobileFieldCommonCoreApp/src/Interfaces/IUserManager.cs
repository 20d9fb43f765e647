/*
 * Declares the current user, a logged-in check, async logout and a sign-off event with no
 * arguments.
 */
using Galrivan.Mobile.Common.Data;
using System;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IUserManager
    {
        Task LogOut();

        bool IsLoggedIn { get; }

        User CurrentUser { get; set; }

        event Action UserSignOffEvent;
    }
}
