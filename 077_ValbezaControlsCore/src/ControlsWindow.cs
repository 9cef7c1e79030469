using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valbeza.Controls.Core;

// ControlsWindow: Simple set of Commands that may be shared by windows in the system.

// Windows with Help buttons need to support their own CommandBindings to handle the DisplayHelpCommand command.
// This is a convenience. Insert the following as a UserControl (Window) or EventSetter (Window or UserControl):
//
// 	<UserControl.CommandBindings>
//		<CommandBinding Command="{x:Static controls:ControlsWindow.DisplayHelpCommand}" Executed="HelpHandler" />
//	</UserControl.CommandBindings>
//
// DisplayHelpCommand will be routed through the visual tree to find its HelpHandler binding and execute accordingly.

namespace Valbeza.Controls.Core
{
	/// <summary>
	/// Dialog base that routes its help command to the owner window, so one help handler can serve
	/// several dialogs.
	/// </summary>
	public class ControlsWindow : Window
	{
		/// <summary>
		/// Defines a command used to display help text in a control window.
		/// </summary>
		public static readonly RoutedUICommand DisplayHelpCommand = new RoutedUICommand();

		public ControlsWindow()
		{
			CommandBinding help = new CommandBinding(DisplayHelpCommand, HelpCommandHandler);
			CommandBindings.Add(help);
		}

		private void HelpCommandHandler(object sender, ExecutedRoutedEventArgs e)
		{
			// Re-executing on Owner sends the command up the owner's tree; Owner must be set.
			DisplayHelpCommand.Execute(e.Parameter, Owner);
		}

		/// <summary>
		/// Call once the dialog has its loaded size: width then may only grow, up to the owner's
		/// width, and height is fixed.
		/// </summary>
		protected void DialogLoaded()
		{
			// For ControlWindow, we assume a window that was sized already, so lock in those dimensions.

			// Watchmaker code gets us here too soon:  It looks galling to resize these initially small dialogs constantly, 
			// so I'm retaining minimum size (assuming dialog is sized right when it opens) rather than specifying an absolute size.

			// CalcActualWidth returns NaN and fails if the dialog is opened directly from the desktop window instead of the palette
			// or if the window is minimized after the palette is closed.
			if (DebugTools.DevAssert(ActualWidth.IsGreaterThanOrEqual(MinWidth)).Passed)
				MinWidth = ActualWidth;				//  don't want window tiny

			// Max keeps MaxWidth from dropping below MinWidth when the owner is narrower than the
			// dialog.
			MaxWidth = Math.Max(Owner.ActualWidth, MinWidth);

			if (DebugTools.DevAssert(ActualHeight.IsGreaterThanOrEqual(MinHeight)).Passed)
				MaxHeight = MinHeight = ActualHeight;				// Standardize the dialog for each call.
		}

		protected virtual void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
