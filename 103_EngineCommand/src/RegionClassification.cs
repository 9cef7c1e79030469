using System;

namespace Engine.Command
{
    /// <summary>
    /// Smoked region classifications tend to be orthogonal to the kinds of destinations used by AECs to organize
    /// smoked regions.
    ///
    /// <list type="HTML">
    /// <item>
    ///  <term>Inert</term>
    ///  <description>there is no meaning at all</description>
    /// </item>
    /// <item>
    ///  <term>Fragment</term>
    ///  <description>there is meaning by context only; typically more than one</description>
    /// </item>
    /// <item>
    ///  <term>Evaluation</term>
    ///  <description>has an initial error set by the AEC engine</description>
    /// </item>
    /// <item>
    ///  <term>Definition</term>
    ///  <description>has an error count of zero</description>
    /// </item>
    /// </list>
    /// </summary>
    [Flags]
    public enum RegionClassification
    {
        /// <summary>
        /// Bit flags, so a region may have several classifications at once.
        /// </summary>
        Inert = (1 << 0),
        Fragment = (1 << 1),
        Evaluation = (1 << 2),
        Definition = (1 << 3)
    }
}
