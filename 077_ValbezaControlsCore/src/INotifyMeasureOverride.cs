namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Implemented by UI elements that need to do post-processing after their MeasureOverride,
    /// at a time when their new DesiredSize reflects the effect of more recent layout changes
    /// (which their DesiredSize may not themselves).
    /// </summary>
    public interface INotifyMeasureOverride
    {
        /// <summary>
        /// Fires immediately after the object's MeasureOverride completes.
        /// </summary>
        event System.Action MeasureOverideCompleted;
    }
}
