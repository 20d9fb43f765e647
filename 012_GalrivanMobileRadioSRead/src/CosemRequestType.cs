namespace Galrivan.Mobile.Radio.SRead
{
    public enum CosemRequestType : int
    {
        /// <summary>
        /// Unknown = 0 is the default value of an unset field.
        /// </summary>
        Unknown = 0,
        GET_Request_Normal = 0xC001,
        UnixTime = 1,
        SignedAuthorization = 2,
        Consumption = 3,
        /// <summary>
        /// A command's data, as the app's COSEM response handling tells it apart; above the
        /// 16-bit request codes, so no received code can take it.
        /// </summary>
        CommandData = 0x10000,
    }
}
