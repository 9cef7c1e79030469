using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// An interface that describes all the methods a class that helps to find the visual relations between different
    /// visual elements needs to implement.
    /// </summary>
    public interface IWorksheetVisualHelper
    {
        /// <summary>
        /// Walks up from the child to the nearest whiteboard item; the child itself is not
        /// considered, unlike the IncludingSelf variant below.
        /// </summary>
        IWhiteboardItem FindWhiteboardItemAncestor(object child);
        /// <summary>
        /// Same search as above, but returns the child itself when it is already a whiteboard item.
        /// </summary>
        IWhiteboardItem FindWhiteboardItemAncestorIncludingSelf(object child);
        /// <summary>
        /// Resolves the container that holds the item, which is the parent level used when an item
        /// is nested inside another.
        /// </summary>
        IWhiteboardItemContainer FindContainerAncestor(IWhiteboardItem item);
        /// <summary>
        /// Walks up from the child to the page that hosts it, whatever kind of visual or item the
        /// child is.
        /// </summary>
        IWorksheetPage FindWorksheetPageAncestor(object child);
        /// <summary>
        /// Finds nearest ancestor in visual tree that is technically not a wrapper.
        /// </summary>
        /// <example>
        /// Example of special containers are <see cref="ContentPresenter"/> and <see cref="Viewbox"/>.
        /// </example>
        /// <param name="child">The child.</param>
        /// <returns></returns>
        UIElement FindUIElementAncestorOrSelf(object child);
        /// <summary>
        /// The location and the returned section are matched within the given worksheet, so the
        /// point must be expressed in that worksheet's coordinate system.
        /// </summary>
        IWorksheetPageSection FindPageSectionContainingPoint(Point location, IWorksheetControl worksheet);
        /// <summary>
        /// Walks up from the child to the worksheet control that hosts it, which gives access to
        /// its scroll viewer and pages.
        /// </summary>
        IWorksheetControl FindWorksheetControlAncestor(object child);
        /// <summary>
        ///     In case of whiteboard item the method will return null.
        /// </summary>
        object FindOneOfPageRelatedAncestorsIncludingSelf(object child);
        /// <summary>
        /// Translates the specified point from one control to another.
        /// </summary>
        Point TranslatePoint(Point point, object translateFrom, object translateTo);

        /// <summary>
        /// Determines whether based on the current UI state (keyboard modifiers) it must toggle
        /// the selection of objects.
        /// </summary>
        bool ShouldToggleSelect { get; }

        /// <summary>
        /// Determines whether based on the current UI state (keyboard modifiers) it must contiguously
        /// select objects (via Shift+[Mouse Click]).
        /// </summary>
        bool ShouldContiguousSelect { get; }

        /// <summary>
        /// Creates a copy of the specified bounds that is transformed from one plane to another plane of reference.
        /// </summary>
        /// <param name="bounds">The original bounds that starts on plane of reference of <see cref="fromItem"/> worksheet item.</param>
        /// <param name="transformTo">The object that defines another plane of reference, to which
        /// the specified bounds must be transformed to.</param>
        Rect TransformBounds(IWhiteboardItem fromItem, object transformTo, Rect bounds);

        /// <summary>
        /// Determines whether this worksheet has significant distance in one of the axis.
        /// </summary>
        bool IsSignificantDistance(Vector vector);

        /// <summary>
        /// Scrolls so the whole item is visible; the overload below limits this to a target area of
        /// the item.
        /// </summary>
        void BringIntoView(IWhiteboardItem item);

        /// <summary>
        /// Scrolls specified <see cref="IWorksheetControl.ScrollViewer"/> as necessary so the specified item is visible to the user.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="targetRect">The target rectangular area which is made visible to the user.</param>
        void BringIntoView(IWhiteboardItem item, Rect targetRect);

        /// <summary>
        /// Scrolls main <see cref="IWorksheetControl.ScrollViewer"/> as necessary so the specified item is visible to the user.
        /// </summary>
        /// <param name="targetRect">The target rectangular area which is made visible to the user.</param>
        void BringIntoView(IWorksheetPageSection section, Rect target);

        /// <summary>
        /// Temporarily suppress visual artifacts of the specified pageSection and executes the specified action.
        /// </summary>
        /// <exception cref="System.ArgumentNullException"><c>pageSection</c> or <c>action</c> is <c>null</c>.</exception>
        void SuppressBringIntoViewAndExecute(IWorksheetPageSection pageSection, System.Action action);

        /// <summary>
        /// Works like BringIntoView for a target area of the item, as a separate entry point so
        /// implementations can scroll without the extra view adjustments that BringIntoView makes.
        /// </summary>
        void ScrollIntoView(IWhiteboardItem item, Rect target);

        /// <summary>
        /// Returns a dictionary so that callers can look up the font for each id label
        /// independently; a label without an entry has no default.
        /// </summary>
        IDictionary<IdLabels, ExtendedFont> GetDefaultLabeledIdFormat();

        /// <summary>
        /// <para>Gets item's upper left corner location in printer's device coordinate system</para>
        /// 
        /// <para>
        /// <b>Printer's device coordinate system</b>: The upper left corner of page's top left cell
        /// is the origin of the page-local device coordinate system.
        /// Coordinates of all points on the page are specified with respect to that origin. 
        /// </para>
        /// </summary>
        Point GetVisualLocation(IWhiteboardItem item);

        /// <summary>
        /// Scrolls the <see cref="IWorksheetControl.ScrollViewer"/> so that the bounding box of the specified items is visible.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="mode"></param>
        void BringItemsBoundingBoxIntoView(IEnumerable<IWhiteboardItem> items, PageLayoutMode mode);

        /// <summary>
        /// The snapshot is disposable and holds a copy of the page visuals, so the caller owns it
        /// and must dispose it after printing; pageIndex selects the page within the given view
        /// model.
        /// </summary>
        Printing.IPageSnapshot CreatePageSnapshot(IWorksheetViewModel wsViewModel, int pageIndex);

        /// <summary>
        /// Executes the specified command on the control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="command">The command.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        bool ExecuteCommandOnItem(IEquationControl control, ICommand command, object parameter);

        /// <summary>
        /// Displays the error message.
        /// </summary>
        /// <param name="message">Message to display.</param>
        void DisplayErrorMessage(string message);

        /// <summary>
        /// Displays the warning message.
        /// </summary>
        /// <param name="message">Message to display.</param>
        void DisplayWarningMessage(string message);

        /// <summary>
        /// Displays the message.
        /// </summary>
        /// <param name="prompt">The prompt.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="checkBoxes">The check boxes.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="defaultButton">The default button.</param>
        /// <param name="cancelButton">The cancel button.</param>
        /// <returns></returns>
        int DisplayMessage(string prompt, MessageBoxImage icon, CheckBoxData[] checkBoxesData, string[] buttonsKey, string defaultButtonKey, string cancelButtonKey);
        /// <summary>
        /// Gets the ScrollInfo and the size of the Viewer.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <param name="mainScrollViewerBounds">A bounds of the main scroll viewer in coordinate system of the specified child.</param>
        /// <returns></returns>
        IScrollInfo GetScrollViewerRect(object child, out Rect mainScrollViewerBounds);

        /// <summary>
        /// Determines whether the specified item is in view.
        /// </summary>
        bool IsItemInView(IWhiteboardItem item, IWorksheetControl parentWorksheet);

        /// <summary>
        /// Translates the provided location, defined in scroll viewport coordinate system to
        /// worksheet's coordinate system.
        /// </summary>
        double TranslateScrollViewportLocationToWorksheet(IScrollInfo scrollViewer, IWorksheetControl wc, double yLocationInScrollViewport, Direction direction);

        /// <summary>
        /// Translates the provided location, defined in worksheet's coordinate system to
        /// scroll controller coordinate system.
        /// </summary>
        double TranslateWorksheetLocationToScrollViewport(IScrollInfo scrollViewer, IWorksheetControl wc,
                                                          double yLocationInWorksheet);

        /// <summary>
        ///     Returns a pixel location within <see cref="IWorksheetViewModel.WorksheetItemsCanvas"/>.
        /// </summary>
        /// <returns></returns>
        Point TranslateWorksheetItemsCanvasPointToWorksheet(Point point, IWorksheetViewModel worksheetViewModel, Direction? direction = null);

        /// <summary>
        ///     Aligns left edge of contentPresenter with the left edge of <paramref name="firstVisiblePage"/>.
        /// </summary>
        void ScrollToPage(IWorksheetPage firstVisiblePage, IWorksheetPage targetPage, bool isViewPortCorrection = false);

        /// <summary>
        /// Takes the first visible page as the reference, as ScrollToPage does, so that the active
        /// page is positioned relative to what is already on screen.
        /// </summary>
        void LoadActivePage(IWorksheetPage firstVisiblePage, IWorksheetPage activePage);

        /// <summary>
        /// Finds the top whiteboard item ancestor.
        /// </summary>
        IWhiteboardItem FindTopWhiteboardItemAncestorIncludingSelf(object source);
    }
}
