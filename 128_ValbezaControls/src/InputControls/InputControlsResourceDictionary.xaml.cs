/*
 * Code-behind for a XAML resource dictionary; its constructor loads the markup through
 * InitializeComponent.
 */
using System.Windows;

namespace Valbeza.Controls.InputControls
{
    public partial class InputControlsResourceDictionary : ResourceDictionary
    {
        public InputControlsResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
