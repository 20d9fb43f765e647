/*
 * Holds a server authentication result: a nested user object carrying its id, plus a token string.
 * Both are plain settable properties with no validation.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications
{
    public class AuthenticateUser
    {
        #region Public Members

        public JSONUser user { get; set; }
        public string authenticationToken{ get; set; }

        #endregion

        #region Public Classes

        public class JSONUser
        {
            #region Public Members

            public string userId { get; set; }

            #endregion

        }

        #endregion
    }
}
