/*
 * Declares the static routed commands of a board as shared instances that controls bind with
 * CommandBinding. WhiteboardControl binds the three vertical-space commands to its view model.
 * Each constructor takes the display text, then the command name, then the owner type.
 */
using System.Windows.Input;

namespace Valbeza.Controls.Whiteboard
{
    /// <summary>
    /// The routed commands of a whiteboard. The worksheet binds the same instances (its InsertSpace,
    /// RemoveSpaceAbove and RemoveSpaceBelow point at them), so one gesture reaches whichever board
    /// has the focus.
    /// </summary>
    public static class WhiteboardCommands
    {
        /// <summary>
        /// This command has no default gesture, so it runs only from a menu, a button or code that
        /// executes it.
        /// </summary>
        public static readonly RoutedUICommand InsertVerticalSpace =
            new RoutedUICommand("Insert Space", "InsertVerticalSpace", typeof(WhiteboardCommands));

        public static readonly RoutedUICommand DeleteVerticalSpaceAbove =
            new RoutedUICommand("Remove Space Above", "DeleteVerticalSpaceAbove", typeof(WhiteboardCommands));

        public static readonly RoutedUICommand DeleteVerticalSpaceBelow =
            new RoutedUICommand("Remove Space Below", "DeleteVerticalSpaceBelow", typeof(WhiteboardCommands));

        public static readonly RoutedUICommand SeparateOverlappedItemsHorizontally =
            new RoutedUICommand("Separate Regions Horizontally", "SeparateOverlappedItemsHorizontally", typeof(WhiteboardCommands));

        public static readonly RoutedUICommand SeparateOverlappedItemsVertically =
            new RoutedUICommand("Separate Regions Vertically", "SeparateOverlappedItemsVertically", typeof(WhiteboardCommands));

        public static readonly RoutedUICommand DeleteActiveItem =
            new RoutedUICommand("Delete Region", "DeleteActiveItem", typeof(WhiteboardCommands));

        /// <summary>
        /// Pressing Delete raises this command on the focused element, and only a board that binds
        /// it handles the press.
        /// </summary>
        public static readonly RoutedUICommand DeleteSelectedItems =
            new RoutedUICommand("Delete Selected Regions", "DeleteSelectedItems", typeof(WhiteboardCommands),
                new InputGestureCollection { new KeyGesture(Key.Delete) });

        /// <summary>
        /// Ctrl+D deletes the active item or the selection, whichever applies.
        /// </summary>
        public static readonly RoutedUICommand DeleteActiveOrSelectedItems =
            new RoutedUICommand("Delete Regions", "DeleteActiveOrSelectedItems", typeof(WhiteboardCommands),
                new InputGestureCollection { new KeyGesture(Key.D, ModifierKeys.Control) });

        public static readonly RoutedUICommand SelectAllRegions =
            new RoutedUICommand("Select All", "SelectAllRegions", typeof(WhiteboardCommands));
    }
}
