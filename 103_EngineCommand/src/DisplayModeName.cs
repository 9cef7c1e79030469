using System;

namespace Engine.Command
{
    /// <summary>
    /// The mode of display, that is, when maths engine programmers invoke themote functions to process results, what with they find?
    ///
    /// <list type="HTML">
    /// <item>
    ///  <term>String</term>
    ///  <description>display the string returned, if any</description>
    /// </item>
    /// <item>
    ///  <term>UnsimplifiedXML</term>
    ///  <description>display the XML returned</description>
    /// </item>
    /// <item>
    ///  <term>SimplifiedXML</term>
    ///  <description>display a simplified XML version returned</description>
    /// </item>
    /// </list>
    /// </summary>
    public enum DisplayModeName
    {
        /// <summary>
        /// SimplifiedXML is the default display mode.
        /// </summary>
        String, UnsimplifiedXML, SimplifiedXML
    }
}
