using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;
using System.Windows.Input;

namespace Valbeza.Controls.Core.Protection
{
    //RoutedUICommands need to be added in the xaml utilising this class, and linked to an appropriate handler.
    static public class RoutedProtectionCommands
    {
        /// <summary>
        /// One shared instance. Bindings and handlers match against this field, so it must not be
        /// recreated.
        /// </summary>
        public static readonly RoutedUICommand ToggleProtectState = new RoutedUICommandWithFunctionalityKey("ToggleProtectState", "Toggle Protect State", typeof(RoutedProtectionCommands), EnumFunctionalityKey.ProtectionDialog);
    }
}
