/*
 * Binds eight routed integration commands on the main window to the WWGM addon, turning each one
 * into a numeric AddonMenuItemCommandId. Execution goes to CallAddonsOnCommand and the CanExecute
 * query to CallAddonsUpdateMenuItem, so the addon itself decides, on each WPF requery, whether a
 * command is available. AddonsCollection creates an instance only after at least one addon has
 * loaded. The handlers reach the collection through the static SpiritMainWindow.Addons rather than
 * through a stored reference.
 */
using System.Windows.Input;

namespace Spirit
{
    public class AddonsControls
    {
        /// <summary>
        /// Internal, so only code in this assembly, such as AddonsCollection, can create it; the
        /// bindings are added at once.
        /// </summary>
        internal AddonsControls(CommandBindingCollection commandBindings)
        {
            BindCommands(commandBindings);
        }

        /// <summary>
        /// Adding to the window's binding collection keeps these handlers alive as long as the
        /// window holds them. Each Executed and CanExecute pair uses the same command ID, so an
        /// item can run only while the addon enables that very ID.
        /// </summary>
        private void BindCommands(CommandBindingCollection commandBindings)
        {
            commandBindings.Add(new CommandBinding(IntegrationCommands.AutoCheckIn, HandleAutoCheckIn, CanExecuteHandleAutoCheckIn));
            commandBindings.Add(new CommandBinding(IntegrationCommands.CustomCheckIn, HandleCustomCheckIn, CanExecuteCustomCheckIn));
            commandBindings.Add(new CommandBinding(IntegrationCommands.CheckOut, HandleCheckOut, CanExecuteHandleCheckOut));
            commandBindings.Add(new CommandBinding(IntegrationCommands.UndoCheckOut, HandleUndoCheckOut, CanExecuteHandleUndoCheckOut));
            commandBindings.Add(new CommandBinding(IntegrationCommands.WorkgroupManager, HandleWorkgroupManager, CanExecuteHandleWorkgroupManager));
            commandBindings.Add(new CommandBinding(IntegrationCommands.ServerManagerWC, HandleServerManagerWc, CanExecuteHandleServerManagerWc));
            commandBindings.Add(new CommandBinding(IntegrationCommands.EventManager, HandleEventManager, CanExecuteHandleEventManager));
            commandBindings.Add(new CommandBinding(IntegrationCommands.WorkgroupManagerHelp, HandleWorkgroupManagerHelp, CanExecuteHandleWorkgroupManagerHelp));
        }

        /// <summary>
        /// The handler pairs that follow differ only in their command ID; every one targets the
        /// WWGM addon ID.
        /// </summary>
        private void HandleAutoCheckIn(object sender, ExecutedRoutedEventArgs e)
        {
            HandleCommandHelper((int)AddonsProperties.AddonMenuItemCommandId.CheckInAuto, AddonsProperties.IdWwgmAddon);
        }

        /// <summary>
        /// Setting CanExecute from the addon on each query means the command stays disabled
        /// whenever the addon answers false for its ID.
        /// </summary>
        private void CanExecuteHandleAutoCheckIn(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExecuteConmmandHelper((int)AddonsProperties.AddonMenuItemCommandId.CheckInAuto, AddonsProperties.IdWwgmAddon);
        }  

        private void HandleCustomCheckIn(object sender, ExecutedRoutedEventArgs e)
        {
            HandleCommandHelper((int)AddonsProperties.AddonMenuItemCommandId.CheckInCustom, AddonsProperties.IdWwgmAddon);
        }

        private void CanExecuteCustomCheckIn(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExecuteConmmandHelper((int)AddonsProperties.AddonMenuItemCommandId.CheckInCustom, AddonsProperties.IdWwgmAddon);
        }

        private void HandleCheckOut(object sender, ExecutedRoutedEventArgs e)
        {
            HandleCommandHelper((int)AddonsProperties.AddonMenuItemCommandId.CheckOut, AddonsProperties.IdWwgmAddon);
        }

        private void CanExecuteHandleCheckOut(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExecuteConmmandHelper((int)AddonsProperties.AddonMenuItemCommandId.CheckOut, AddonsProperties.IdWwgmAddon);
        }

        private void HandleUndoCheckOut(object sender, ExecutedRoutedEventArgs e)
        {
            HandleCommandHelper((int)AddonsProperties.AddonMenuItemCommandId.UndoCheckOut, AddonsProperties.IdWwgmAddon);
        }

        private void CanExecuteHandleUndoCheckOut(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExecuteConmmandHelper((int)AddonsProperties.AddonMenuItemCommandId.UndoCheckOut, AddonsProperties.IdWwgmAddon);
        }

        private void HandleWorkgroupManager(object sender, ExecutedRoutedEventArgs e)
        {
            HandleCommandHelper((int)AddonsProperties.AddonMenuItemCommandId.AccessWorkgroupManager, AddonsProperties.IdWwgmAddon);
        }

        private void CanExecuteHandleWorkgroupManager(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExecuteConmmandHelper((int)AddonsProperties.AddonMenuItemCommandId.AccessWorkgroupManager, AddonsProperties.IdWwgmAddon);
        }

        /// <summary>
        /// Only the AccessServerManagerWc ID is bound; AccessServerManagerWpp has no command in
        /// this class.
        /// </summary>
        private void HandleServerManagerWc(object sender, ExecutedRoutedEventArgs e)
        {
            HandleCommandHelper((int)AddonsProperties.AddonMenuItemCommandId.AccessServerManagerWc, AddonsProperties.IdWwgmAddon);
        }

        private void CanExecuteHandleServerManagerWc(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExecuteConmmandHelper((int)AddonsProperties.AddonMenuItemCommandId.AccessServerManagerWc, AddonsProperties.IdWwgmAddon);
        }

        private void HandleEventManager(object sender, ExecutedRoutedEventArgs e)
        {
            HandleCommandHelper((int)AddonsProperties.AddonMenuItemCommandId.AccessEventManager, AddonsProperties.IdWwgmAddon);
        }

        private void CanExecuteHandleEventManager(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExecuteConmmandHelper((int)AddonsProperties.AddonMenuItemCommandId.AccessEventManager, AddonsProperties.IdWwgmAddon);
        }

        private void HandleWorkgroupManagerHelp(object sender, ExecutedRoutedEventArgs e)
        {
            HandleCommandHelper((int)AddonsProperties.AddonMenuItemCommandId.AccessHelp, AddonsProperties.IdWwgmAddon);
        }

        private void CanExecuteHandleWorkgroupManagerHelp(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExecuteConmmandHelper((int)AddonsProperties.AddonMenuItemCommandId.AccessHelp, AddonsProperties.IdWwgmAddon);
        }

        /// <summary>
        /// When no loaded addon has this ID, the call does nothing.
        /// </summary>
        private void HandleCommandHelper(int cmdId, string addonId)
        {
            SpiritMainWindow.Addons.CallAddonsOnCommand(cmdId, addonId);
        }

        /// <summary>
        /// Gives false when no loaded addon has this ID, which leaves the command disabled.
        /// </summary>
        private bool CanExecuteConmmandHelper(int cmdId, string addonId)
        {
            return SpiritMainWindow.Addons.CallAddonsUpdateMenuItem(cmdId, addonId);
        }
    }
}
