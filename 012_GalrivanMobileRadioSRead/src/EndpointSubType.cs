using System.ComponentModel;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Enumeration of endpoint sub types.
    /// </summary>
    public enum EndpointSubType
    {
        /// <summary>
        /// 500G Riva Direct endpoint.
        /// </summary>
        [DescriptionAttribute("EndpointType_Endpoint500G_Riva_Direct")]
        Endpoint500G_Riva_Direct,

        /// <summary>
        /// 500G Riva Remote endpoint.
        /// </summary>
        [DescriptionAttribute("EndpointType_Endpoint500G_Riva_Remote")]
        Endpoint500G_Riva_Remote,

        /// <summary>
        /// 500G Intelis endpoint.
        /// </summary>
        [DescriptionAttribute("EndpointType_Endpoint500G_Intelis")]
        Endpoint500G_Intelis,

        /// <summary>
        /// 500G INS Direct endpoint.
        /// </summary>
        [DescriptionAttribute("EndpointType_Endpoint500G_INS_Direct")]
        Endpoint500G_INS_Direct,

        /// <summary>
        /// 500G INS Remote endpoint.
        /// </summary>
        [DescriptionAttribute("EndpointType_Endpoint500G_INS_Remote")]
        Endpoint500G_INS_Remote,

        /// <summary>
        /// 500G INS Intelis endpoint.
        /// </summary>
        [DescriptionAttribute("EndpointType_Endpoint500G_INS_Intelis")]
        Endpoint500G_INS_Intelis,

        /// <summary>
        /// 500W Riva endpoint.
        /// </summary>
        [DescriptionAttribute("EndpointType_Endpoint500W_Riva")]
        Endpoint500W_Riva = 1,

        /// <summary>
        /// 500W INS endpoint.
        /// </summary>
        [DescriptionAttribute("EndpointType_Endpoint500W_INS")]
        Endpoint500W_INS = 3
    }
}
