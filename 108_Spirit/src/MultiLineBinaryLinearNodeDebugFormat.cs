using DevComponents.WpfRibbon;

namespace Spirit
{
    /// <summary>
    /// The debug bar of the math format tab, added only in builds with EQUATION_WRAPPING_DEBUG
    /// (see MathFormatWithDebugTab): a ribbon bar for the multi-line equation wrapping settings.
    /// </summary>
    public class MultiLineBinaryLinearNodeDebugFormat : RibbonBar
    {
    }
}
