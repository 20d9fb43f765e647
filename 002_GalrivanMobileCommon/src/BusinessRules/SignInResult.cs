using System.Linq;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Utilities;
using Galrivan.Mobile.Common.Repository;

namespace Galrivan.Mobile.Common.BusinessRules
{	/// <summary>
    /// class to contain the results from the MVVMLight dialog
    /// </summary>
    public class SignInResult
    {
        public string UserId { get; set; }
        /// <summary>
        /// Holds the password as plain text in memory.
        /// </summary>
        public string Password { get; set; }
        public bool Cancel { get; set; }
    }
}
