using System.ComponentModel;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// EP type subtypes for 100T
    /// </summary>
    public enum Endpoint100TSubtype
    {
        /// <summary>
        /// Unspecified prototype
        /// endpoint identification type.
        /// </summary>
        [Description("Endpoint100TSubtype_Prototype")]
        Prototype = 0x00,
        /// <summary>
        /// 100T Phase 1.
        /// </summary>
        [Description("Endpoint100TSubtype_Phase1")]
        Phase1 = 0x04
    }
}
