using System;
using System.ComponentModel;
using System.Windows;

namespace Valbeza.Controls.Core
{
    // P9 design:
    // Date: 13.08.2013
    //
    // Context:
    // IWhiteboardItem seems to implement implicitly a great deal of behavior, which blocks its reuse.
    //
    // Problems:
    // * IWhiteboardItem is platform specific.
    // * IWhiteboardItem requires features, which are not always available.
    // * IWhiteboardItem mixes two functions: item and presenter.
    //
    // Decisions:
    // * IWhiteboardItem should extend IHelpContext as well.
    // * IWhiteboardItem should begin the decoupling of the presenter behavior and the behavior that an item would
    //     ideally have, even if that ideally has to be revisited later on.
    // * IWhiteboardItem should begin its movement toward platform neutrality.
    // * IWhiteboardItem should change to accomodate UI being operated in both the Silverlight and the WPF platforms.
    // * IWhiteboardItem should reduce the number of concepts it does assume and replace them with notifications.
    // * IWhiteboardItem should not assume the presenter method.
    public interface IWhiteboardItem : IHelpContext, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets notified whet the whiteboard item gets focused on the user interface.
        /// </summary>
        event Action<IWhiteboardItem> OnGotFocusEvent;

        /// <summary>
        /// Gets notified when item requests removing from the container. This can be due to pressed backspace while item
        /// is selected / empty. 
        /// </summary>
        event Action<IWhiteboardItem, Direction> RequestRemove;

        /// <summary>
        /// Vertical shift used to line the item up with the surrounding text baseline.
        /// </summary>
        double VerticalAlignmentOffset { get; }

        /// <summary>
        /// Indicates that the whiteboard item presenter is now active or not active.
        /// </summary>
        /// <param name="isActive"><c>true</c> if it is now active. <c>false</c> if it is now deactivated.</param>
        void Activate(bool isActive = true);

        /// <summary>
        /// Requests that the whiteboard undergo some navigation.
        /// </summary>
        /// <param name="direction">Direction to navigate into.</param>
        /// <returns>The amount of spacing that should be used to space back into the container that was previously being focused on if a location was deteremined; otherwise <c>null</c> if the item doesn't navigate because there is nothing.</returns>
        Vector? NavigateIntoItem(Direction direction);

        /// <summary>
        /// Gets indication whether the item is empty and should be removed with a backspace or similar ways.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Performs simulation of mouse click on the given point
        /// </summary>
        /// <param name="location">clicked point</param>
        /// <param name="numberOfClicks">Number of clicks that should be simulated</param>
        void SimulateMouseClick(Point location, int numberOfClicks);
    }
}
