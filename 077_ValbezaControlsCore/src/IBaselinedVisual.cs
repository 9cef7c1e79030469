#region Using directives


#endregion

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Implemented by visual UI elements with a notion of a baseline, for
    /// the purpose of vertically aligning them with RichText items (whose text
    /// is baseline aligned).
    /// </summary>
    public interface IBaselinedVisual : INotifyMeasureOverride
    {
        /// <summary>
        /// Indicates the actual baseline of the visual element. Although implementors will return
        /// a value relative to visual element's top left corner, consumers treat this value as
        /// relative to the top left corner of the Whiteboard (i.e. global coordinates).
        /// </summary>
        double TextBaselineY { get; }
    }
}
