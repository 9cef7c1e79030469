/*
 * Holds pairs of commands and extenders loaded from XAML, and connects each pair to the ribbon's
 * command manager.
 */
using System.Windows;
using System.Windows.Input;
using DevComponents.WpfRibbon;

namespace Spirit;

public partial class ExtendedCommands : System.Collections.Hashtable
{
    public ExtendedCommands()
    {
        this.InitializeComponent();
    }

    public void RegisterCommands()
    {
        // A key that is not an ICommand, or a value that is not an IButtonDropDownCommandExtender,
        // makes the loop throw InvalidCastException.
        foreach (ICommand key in this.Keys)
        {
            RibbonCommandManager.Connect(key, (IButtonDropDownCommandExtender)this[key]);
        }
    }
}
