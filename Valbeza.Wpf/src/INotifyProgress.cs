using System;
using System.ComponentModel;

namespace Valbeza.Wpf
{
    /// <summary>
    /// Reports the progress of a long task (such as a calculation) that it tracks.
    /// </summary>
    public interface INotifyProgress
    {
        /// <summary>
        /// Starts tracking the task; IsTrackingInProgress stays true until it stops.
        /// </summary>
        void StartProgressTracking();

        bool IsTrackingInProgress { get; }

        event ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Raised when tracking stops, with true when the task finished.
        /// </summary>
        event Action<bool> ProgressStopped;
    }
}
