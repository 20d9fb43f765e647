namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Enabled is 0, so an unset authorization counts as Enabled.
    /// </summary>
    public enum RoleAuthorizationType
    {
        Enabled,
        Disabled,
        Password,
        /// <summary>
        /// The page opens, but what is changed there is not stored (the codes editor).
        /// </summary>
        ReadOnly
    };
}
