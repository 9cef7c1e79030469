namespace Engine.Command
{
    /// <summary>
    /// The kind of action to take on timeout.
    ///
    /// <list type="HTML">
    /// <item>
    ///  <term>Announce</term>
    ///  <description>announce about the timeout</description>
    /// </item>
    /// <item>
    ///  <term>Debug</term>
    ///  <description>call complain about the timeout, which may enter debugging code</description>
    /// </item>
    /// <item>
    ///  <term>Error</term>
    ///  <description>throw an exception and break</description>
    /// </item>
    /// <item>
    ///  <term>Ignore</term>
    ///  <description>silently ignore the error and expect a script to check for it</description>
    /// </item>
    /// </list>
    /// </summary>
    public enum TimeoutModeName
    {
        /// <summary>
        /// Error is the default action on timeout.
        /// </summary>
        Announce,
        Debug,
        Error,
        Ignore
    }
}
