namespace Engine.Command
{
    /// <summary>
    /// Smoked region classifications tend to be orthogonal to the kinds of destinations used by AECs to organize
    /// smoked regions.
    ///
    /// <list type="HTML">
    /// <item>
    ///  <term>None</term>
    ///  <description>no state, typically means not yet evaluated</description>
    /// </item>
    /// <item>
    ///  <term>One</term>
    ///  <description>there is only one assertion (which implies no descendants), so group type doesn't matter anyway</description>
    /// </item>
    /// <item>
    ///  <term>Any</term>
    ///  <description>region has descendants, some of which pass and some of which fail</description>
    /// </item>
    /// <item>
    ///  <term>All</term>
    ///  <description>region has descendants all of which fail, or all of which pass</description>
    /// </item>
    /// </list>
    /// </summary>
    public enum AssertionGroupType
    {
        /// <summary>
        /// None means not yet evaluated.
        /// </summary>
        None,
        One,
        Any,
        All
    }
}
