namespace Obtedex.EncoreBasic.OrganizationPresenter
{
    /// <summary>
    /// Enumeration that stores the values that are used in the CompanySettings settings screen.
    /// </summary>
    public enum CompanySettingsSections
    {
        /// <summary>
        /// Settings is first, so it is the default (zero) value.
        /// </summary>
        Settings,
        Lists
    };
}
