/*
 * Code-behind that loads the XAML resources used by the area's protection dialogs.
 */
namespace Valbeza.Controls.CollapsibleArea
{
    using System.Windows;

    public partial class AreaProtectionDictionary : ResourceDictionary
    {
        public AreaProtectionDictionary()
        {
            InitializeComponent();
        }
    }
}
