namespace Engine.Command
{
    /// <summary>
    /// The interpretation of input text.
    ///
    /// <list type="HTML">
    /// <item>
    ///  <term>RL</term>
    ///  <description>real life, uncompressed, uncensored, un-prettified mathematical discourse</description>
    /// </item>
    /// <item>
    ///  <term>MuPad</term>
    ///  <description>MuPad</description>
    /// </item>
    /// <item>
    ///  <term>Mathcad</term>
    ///  <description>Mathcad</description>
    /// </item>
    /// <item>
    ///  <term>Command</term>
    ///  <description>a command for the kernel (start, or an editing mode such as insert), else RL</description>
    /// </item>
    /// </list>
    /// </summary>
    public enum InputModeName
    {
        /// <summary>
        /// RL is the default input mode.
        /// </summary>
        RL,
        MuPad,
        Mathcad,
        Command
    }
}
