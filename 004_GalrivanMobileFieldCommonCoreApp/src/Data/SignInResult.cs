namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    /// <summary>
    /// This class serves as the result for getting UI data from the user.
    /// </summary>
    public class SignInResult
    {
        /// <summary>
        /// The supplied user identifier.
        /// </summary>
        public string UserId
        {
            get;
            set;
        }
        /// <summary>
        /// The supplied password.
        /// </summary>
        public string Password
        {
            get;
            set;
        }
        /// <summary>
        /// Property to determine whether user cancels the sign in 
        /// </summary>
        public bool Cancel
        {
            get;
            set;
        }

    }
}
