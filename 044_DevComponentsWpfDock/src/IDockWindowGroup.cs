/*
 * Contract for a container that holds dock windows as tabs, letting callers add, remove, reorder,
 * count and select them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DevComponents.WpfDock
{
    public interface IDockWindowGroup
    {
        void AddDockWindow(DockWindow wnd);
        void RemoveDockWindow(DockWindow wnd);
        void MoveCurrentTabToIndex(int index);
        int GetTabIndexForWindow(DockWindow wnd);

        IEnumerable<DockWindow> WindowItems { get; }
        int WindowsCount { get; }

        DockWindow SelectedWindow { get; set; }

        /// <summary>
        /// Moves the selection to some tab other than the current one; which tab is up to the
        /// implementation.
        /// </summary>
        void SelectDifferentTab();

        event SelectionChangedEventHandler SelectionChanged;
    }
}
