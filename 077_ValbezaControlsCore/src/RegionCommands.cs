using System.Windows;
using System.Windows.Input;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Routed commands that act on the active region of any kind (text, math, plot).
    /// </summary>
    public static class RegionCommands
    {
        public static readonly RoutedUICommand DeleteRegion =
            new RoutedUICommand("Delete Region", "DeleteRegion", typeof(RegionCommands));

        public static readonly RoutedUICommand TagCommand =
            new RoutedUICommand("Tag", "TagCommand", typeof(RegionCommands));

        public static readonly RoutedUICommand RemoveTagCommand =
            new RoutedUICommand("Remove Tag", "RemoveTagCommand", typeof(RegionCommands));

        /// <summary>The parameter is the find/replace query.</summary>
        public static readonly RoutedUICommand Replace =
            new RoutedUICommand("Replace", "Replace", typeof(RegionCommands));

        /// <summary>The parameter is the BackgroundTypeE to give the plot.</summary>
        public static readonly RoutedUICommand ChangePlotBackgroundCommand =
            new RoutedUICommand("Plot Background", "ChangePlotBackgroundCommand", typeof(RegionCommands));

        /// <summary>The parameter is whether the axis expressions show.</summary>
        public static readonly RoutedUICommand ShowAxisExpressionsCommand =
            new RoutedUICommand("Show Axis Expressions", "ShowAxisExpressionsCommand", typeof(RegionCommands));

        /// <summary>Without a parameter the camera toggles; a CameraType3D parameter sets it.</summary>
        public static readonly RoutedUICommand ToggleOrSetPerspectiveCameraCommand =
            new RoutedUICommand("Perspective", "ToggleOrSetPerspectiveCameraCommand", typeof(RegionCommands));

        /// <summary>The camera type ToggleOrSetPerspectiveCameraCommand asks for, given the current one.</summary>
        public static CameraType3D ValueForToggleOrSetPerspectiveCameraCommand(object parameter, CameraType3D currentType)
        {
            if (parameter is CameraType3D requested)
                return requested;
            return currentType == CameraType3D.Perspective ? CameraType3D.Orthographic : CameraType3D.Perspective;
        }

        /// <summary>
        /// Executes the command on the target when it can execute there; otherwise, when
        /// assertIfCannotExecute, a debug assertion reports that the command was refused.
        /// </summary>
        public static bool ExecuteCommandWithAssertion(ICommand command, object parameter, IInputElement target, bool assertIfCannotExecute = true)
        {
            if (command is RoutedCommand routed ? routed.CanExecute(parameter, target) : command.CanExecute(parameter))
            {
                if (command is RoutedCommand routedCommand)
                    routedCommand.Execute(parameter, target);
                else
                    command.Execute(parameter);
                return true;
            }
            if (assertIfCannotExecute)
                DebugTools.FailAssertion("Command cannot execute: " + command);
            return false;
        }
    }
}
