using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using Valbeza.Services;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Provides an access to the logical tree and ability to execute command on a UI thread.
    /// </summary>
    public interface IUIElementFacade : IService, IUIElementArrangeInfoProvider
    {
        /// <summary>
        /// Sets the focus.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        bool SetFocus(object obj);

        /// <summary>
        /// Measures the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="size">The size.</param>
        void Measure(object obj, Size size);

        /// <summary>
        /// Arranges the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="finalRect">The final rect.</param>
        void Arrange(object obj, Rect finalRect);

        /// <summary>
        /// Gets the size of the desired.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        Size GetDesiredSize(object obj);

        /// <summary>
        /// Gets the descendant bounds.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        Rect GetDescendantBounds(object obj);

        /// <summary>
        /// Determines whether [is item measure valid] [the specified object].
        /// </summary>
        /// <param name="obj">The object.</param>
        ///   <c>true</c> if [is item measure valid] [the specified object]; otherwise, <c>false</c>.
        bool IsItemMeasureValid(object obj);

        /// <summary>
        /// Determines whether [is item arrange valid] [the specified object].
        /// </summary>
        /// <param name="obj">The object.</param>
        ///   <c>true</c> if [is item arrange valid] [the specified object]; otherwise, <c>false</c>.
        bool IsItemArrangeValid(object obj);

        /// <summary>
        /// Sets the render transform.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="transform">The transform.</param>
        void SetRenderTransform(object obj, Transform transform);

        /// <summary>
        /// Blocks the caller until the element has loaded; calling it from the UI thread can stall
        /// the dispatcher it waits on.
        /// </summary>
        void BlockUntilLoaded();

        /// <summary>
        /// Blocks the caller until pending input has been processed.
        /// </summary>
        void BlockUntilInput();

        /// <summary>
        /// Runs the action after the control's next layout pass, when measured sizes are current.
        /// </summary>
        void ExecuteOnLayoutUpdated(object control, Action action);
    }
}
