/*
 * Exposes the tab views as UI elements, along with the index of the selected one.
 */
using System.Collections.Generic;
using System.Windows;

namespace DevComponents.WpfDock
{
    public interface ITabSelector
    {
        int SelectedViewIndex { get; set; }
        IList<UIElement> ViewItems { get; }
    }
}
