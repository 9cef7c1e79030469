/*
 * Extends tab selection with moving the current tab and finding a window's tab index.
 */
using System.Windows;

namespace DevComponents.WpfDock
{
    public interface ITabManager : ITabSelector
    {
        void MoveCurrentTabToIndex(int targetId);
        int GetTabIndexForWindow(DockWindow wnd);
    }
}
