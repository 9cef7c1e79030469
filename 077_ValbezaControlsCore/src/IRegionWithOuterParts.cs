#region Using directives


#endregion

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// An interface for a control which has elements that draw "outside of" its min/max desiredsize.
    /// (e.g. a selection border).
    /// </summary>
    public interface IRegionWithOuterParts
    {
        /// <summary>
        /// Border drawn outside the control's desired size.
        /// </summary>
        RegionBorder RegionBorder { get; }
    }
}
