using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevComponents.WpfRibbon;
using Valbeza;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Services;
using Valbeza.Wpf;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for ApplicationMenuControl.xaml
    /// </summary>
    public partial class ApplicationMenuControl : ApplicationMenu
    {
        #region ***** ApplicationMenuControl related code *****

        #region ***** Constructors *****
        /// <summary>
        /// Subscribes to the menu's own routed and command events so that every child drop-down
        /// button and every recent-file command passes through this control first.
        /// </summary>
        public ApplicationMenuControl()
        {
            InitializeComponent();
            // PopupOpenedEvent is routed, so one handler here catches the event from every nested
            // ButtonDropDown under the menu.
            AddHandler(
                DevComponents.WpfRibbon.ButtonDropDown.PopupOpenedEvent,
                    new RoutedEventHandler(this.KeepTooltipOnTopWhenButtonPopupOpened));
            // A preview handler runs before the command's own Executed handler, so setting Handled
            // stops a limited file from opening at all.
            CommandManager.AddPreviewExecutedHandler(this, this.LimitRecentFileCommands);
        }
        #endregion

        #region ***** Events raising and handling *****
        /// <summary>
        /// A recent-list entry whose extension names a limited functionality (a template, .mctx)
        /// opens only while the licence enables it; otherwise the freemium box tells what it needs.
        /// </summary>
        private void LimitRecentFileCommands(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command is RoutedUICommandWithFunctionalityParameterKey command
                && command.TryGetFunctionalityKey(e.Parameter, out var functionalityKey)
                && !FunctionalityService.Instance.IsFunctionalityEnabled(functionalityKey))
            {
                // Marking the event handled keeps the original command from running. The freemium
                // box is shown in its place.
                e.Handled = true;
                AppCommands.DisplayFreemiumAboutBox.Execute(new DisplayFreemiumAboutBoxCommandParameter(e.OriginalSource, functionalityKey), null);
            }
        }

        /// <summary>
        /// Tooltip associated with the button on the Application Menu
        /// is initially shown below the button popup submenu item.
        /// This method raises the tooltip associated with the button
        /// above the button popup submenu item.
        /// </summary>
        /// <param name="sender">Object raising the PopupOpenedEvent event.</param>
        /// <param name="args">Arguments of the event.</param>
        private void KeepTooltipOnTopWhenButtonPopupOpened(object sender, RoutedEventArgs args)
        {
            // Test that the originating dev component control is a WpfRibbon ButtonDropDown.
            ButtonDropDown ddwnControl = args.Source as ButtonDropDown;
            if (DebugTools.AssertNotNull(ddwnControl).Failed)
            {
                return;
            }

            // Test for the WpfRibbon Application Menu.
            if (ddwnControl == this)
            {
                // The menu raises the same event for its own popup, and its tooltip needs no
                // raising.
                return;
            }

            // Test that the button has a non-null tooltip.
            ToolTip tooltip = ddwnControl.ToolTip as ToolTip;
            if (DebugTools.AssertNotNull(tooltip).Failed)
            {
                return;
            }

            // Test that the button has a non-null popup submenu.
            Popup popup = ddwnControl.Popup;
            if (DebugTools.AssertNotNull(popup).Failed)
            {
                return;
            }

            // Move tooltip on top of the popup window.
            EventHandler onOpenedHandler = null;
            // The handler removes itself after its first run, so each PopupOpened arms exactly one
            // Opened reaction. Otherwise handlers would pile up on the popup.
            onOpenedHandler = (c, d) =>
            {
                // Toggle tooltip visibility to raise it one level up:
                // to cover parent MathcadPrime window.
                if (tooltip.IsOpen)
                {
                    // Closing and reopening gives the tooltip a fresh popup window, created after
                    // the submenu's one and therefore stacked above it.
                    tooltip.IsOpen = false;
                    tooltip.IsOpen = true;
                }
                // If the IsOpen property is true when the side effect
                // of the PopupOpenedEvent event occurs, the Opened event
                // will not be raised.
                popup.Opened -= onOpenedHandler;
            };

            // Catch the PopupOpenedEvent event side effect to move
            // the tooltip object up.
            DebugTools.DevAssert(!popup.IsOpen);
            popup.Opened += onOpenedHandler;
        }
        #endregion

        #endregion
    }
}
