namespace Engine.Command
{
    /// <summary>
    /// The level of alert used to present output.
    ///
    /// <list type="HTML">
    /// <item>
    ///  <term>None</term>
    ///  <description>no alert</description>
    /// </item>
    /// <item>
    ///  <term>Low</term>
    ///  <description>low alert</description>
    /// </item>
    /// <item>
    ///  <term>Medium</term>
    ///  <description>medium alert</description>
    /// </item>
    /// <item>
    ///  <term>High</term>
    ///  <description>high alert</description>
    /// </item>
    /// </list>
    /// </summary>
    public enum AlertLevelName
    {
        /// <summary>
        /// Order is from no alert to highest.
        /// </summary>
        None,
        Low,
        Medium,
        High
    }
}
