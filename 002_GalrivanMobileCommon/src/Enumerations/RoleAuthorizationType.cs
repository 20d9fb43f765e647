namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Enabled is 0, so an unset authorization counts as Enabled.
    /// </summary>
    public enum RoleAuthorizationType
    {
        Enabled,
        Disabled,
        Password
    };
}
