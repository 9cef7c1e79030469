/*
 * Wraps a docked worksheet tab for automation. It reads the header, dirty marker, tooltip and icon
 * from named parts of the tab's visual tree, and closes the tab by running its close button's
 * command. The constructor finds the main window once, as a logical ancestor. That window is used
 * with the tab's document to decide whether the tab is active and to wrap the hosted worksheet.
 * Two wrappers are equal when they wrap the same dock window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DevComponents.WpfDock;
using Valbeza.Controls;
using System.Windows.Shapes;
using Valbeza.Wpf;

namespace Valbeza.SpiritAutomation
{
    public class WorksheetTabApi
    {
        internal readonly DockWindow _dockWindow;
        internal readonly Spirit.SpiritMainWindow _spiritMainWindow;

        /// <summary>
        /// These names must match the element names in the tab's visual tree, because every
        /// descendant lookup below relies on them.
        /// </summary>
        public const string DirtyIndicatorName = "_dirtyIndicator";
        public const string CloseButtonName = "CloseButton";
        public const string TabRectName = "tabRectangle";

        public string Header
        {
            get { return _dockWindow.Header as string; }
        }

        public Boolean HasDirtyIndicator
        {
            get
            {
                // The marker is expected to be a TextBlock showing an asterisk. Its visibility
                // decides the result, and a missing marker throws at IsVisible.
                var asterisk = _dockWindow.GetNamedDescendant<TextBlock>(DirtyIndicatorName, true);
                DebugTools.DevAssert(asterisk?.Text == "*");
                return asterisk.IsVisible;
            }
        }
        
        public void CloseTab()
        {
            var closeButton = _dockWindow.GetNamedDescendant<Button>(CloseButtonName, true);
            var closeCommand = closeButton?.Command as RoutedUICommand;
            // Only a RoutedUICommand named Close is run. Anything else fails a debug assertion and
            // leaves the tab open.
            if (closeCommand != null && closeCommand.Name == "Close")
            {
                // Clicking a tab's close button is equivalent to executing its Close command.
                closeCommand.Execute(closeButton.CommandParameter, closeButton);
            }
            else
            {
                DebugTools.FailAssertion();
            }
        }
        public bool HasTabTooltip()
        {
            var tabRect = _dockWindow.GetNamedDescendant<Rectangle>(TabRectName, true);
            DebugTools.AssertNotNull(tabRect);
            // Reports false both when the rectangle is missing and when it has no tooltip.
            return (tabRect?.ToolTip == null ? false : true);
        }

        public String GetTabTooltip()
        {
            var tabRect = _dockWindow.GetNamedDescendant<Rectangle>(TabRectName, true);
            DebugTools.AssertNotNull(tabRect);
            // Returns an empty string when there is no rectangle or no tooltip. A tooltip that is
            // not a string comes back as null through the as cast.
            return (tabRect?.ToolTip == null ? "" : tabRect.ToolTip as String);
        }

        public String IconImageSource
        {
            get
            {
                // The local path of the icon's URI when the image source is a BitmapImage. Any
                // other source, or no image, gives null.
                return (_dockWindow.Image as Image)?.Source
                    is BitmapImage bitmapImage ? bitmapImage.UriSource.LocalPath : null;
            }
        }

        /// <summary>
        /// Compares the main window's active document with the document shown in this tab.
        /// </summary>
        public bool IsActiveWorksheet => _spiritMainWindow.ActiveDocument.Equals(
            Spirit.SpiritMainWindow.GetDocumentForTab(_dockWindow));

        public WorksheetTabApi(DockWindow dockWindow)
        {
            _dockWindow = dockWindow;
            _spiritMainWindow = dockWindow.FindLogicalAncestor<Spirit.SpiritMainWindow>();
        }

        public WorksheetControlApi HostedWorksheet
        {
            get
            {
                var worksheetDocument = Spirit.SpiritMainWindow.GetDocumentForTab(_dockWindow)
                    as EngineeringDocument;
                // Null when the tab's document is not an EngineeringDocument. Otherwise each call
                // creates a new wrapper.
                return worksheetDocument==null ? null
                    : new WorksheetControlApi(worksheetDocument);
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires an exact type match, so an instance of a subclass never equals a
            // WorksheetTabApi.
            if (obj.GetType() != typeof (WorksheetTabApi)) return false;
            return Equals((WorksheetTabApi) obj);
        }

        public bool Equals(WorksheetTabApi other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Equality rests only on the dock window, the same field GetHashCode uses, which keeps
            // the two consistent.
            return Equals(other._dockWindow, _dockWindow);
        }

        public override int GetHashCode()
        {
            return _dockWindow == null ? 0 : _dockWindow.GetHashCode();
        }
    }
}
