/*
 * Exposes a WhiteboardControl to automation: its insertion point and grid position, its regions as
 * API wrappers, region activation, and inserting or deleting vertical space. Space edits go
 * through the private ExecuteCommand, which routes a RoutedUICommand to the focused element.
 * ExecuteCommand throws when the whiteboard itself is not focused, so the caller must focus it
 * first. Region lists and the active region are wrapped through ApiHelper.GetApiWrapper, with the
 * control passed along.
 */
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Valbeza.Controls.Whiteboard;
using Valbeza.Controls.Worksheet;
using Valbeza.Wpf;

namespace Valbeza.SpiritAutomation
{
    public class WhiteboardControlApi : InputElementApi, IWhiteboardControlApi
    {
        private readonly WhiteboardControl _control;

        public WhiteboardControlApi(WhiteboardControl control) : base(control)
        {
            _control = control;
        }

        // Selects all regions
        public void SelectAllRegions()
        {
            // Checked first so the call does nothing when the command cannot run.
            if (WhiteboardCommands.SelectAllRegions.CanExecute(null, _control))
            {
                WhiteboardCommands.SelectAllRegions.Execute(null, _control);
            }
        }

        public Point InsertionPoint => _control.InsertionPoint;

        public Point LimboGridPosition => _control.GridPosition;

        public object ActiveRegion => ApiHelper.GetApiWrapper(_control.ActiveItem as UIElement, _control);

        public bool IsInLimbo => _control.IsCrosshairVisible;

        public Size GridCellSize => _control.GridCellSize;
        /// <summary>
        /// Builds a new list of wrappers on every read; an item that is not a UIElement reaches the
        /// helper as null.
        /// </summary>
        public IList Regions => _control.WhiteboardItems.Select(item => ApiHelper.GetApiWrapper(item as UIElement, _control)).ToList();

        public int RegionCount => _control.WhiteboardItems.Count;
        public int SelectedRegionCount => _control.SelectedItems.Count();

        public void SetLimbo(double x, double y)
        {
            _control.InsertionPoint = new Point(x, y);
        }

        private void SetLimbo(Point point)
        {
            SetLimbo(point.X, point.Y);
        }

        /// <summary>
        /// The string is parsed by StringToPointConverter.Convert and ends up in InsertionPoint,
        /// the same property SetLimbo(double, double) writes.
        /// </summary>
        public void SetInsertionPoint(string strPt)
        {
            SetLimbo(StringToPointConverter.Convert(strPt));
        }

        public void SetLimboGridPosition(int x, int y)
        {
            // Whole-number grid coordinates are stored in a Point as doubles.
            _control.GridPosition = new Point(x, y);
        }

        public void SetActiveRegion(int itemIndex)
        {
            // The index follows the enumeration order of WhiteboardItems, and ElementAt throws
            // ArgumentOutOfRangeException for an index outside it.
            _control.WhiteboardItems.ElementAt(itemIndex).Activate(true);
        }

        public void InsertVerticalSpace(int numberOfLines)
        {
            ExecuteCommand(WhiteboardCommands.InsertVerticalSpace, numberOfLines);
        }

        public void InsertVerticalSpacePage()
        {
            // Page height comes from an enclosing worksheet's layout, so without a
            // WorksheetControl ancestor there is no line count to use.
            if (ParentWorksheet == null)
            {
                throw new System.InvalidProgramException(string.Format("InsertVerticalSpacePage is applicable only when {0} is contained in a Worksheet", _control.GetType().Name));
            }

            // Inserts one page of space by passing LinesPerPage as the count, using
            // WorksheetCommands.InsertSpace rather than a whiteboard command.
            ExecuteCommand(WorksheetCommands.InsertSpace, ParentWorksheet.PageLayout.LinesPerPage);
        }

        public void DeleteVerticalSpaceBelow(int numberOfLines)
        {
            ExecuteCommand(WhiteboardCommands.DeleteVerticalSpaceBelow, numberOfLines);
        }

        public void DeleteVerticalSpaceAbove(int numberOfLines)
        {
            ExecuteCommand(WhiteboardCommands.DeleteVerticalSpaceAbove, numberOfLines);
        }

        public void DeleteVerticalSpace()
        {
            // Runs the below-deletion command with a null parameter, leaving the amount to the
            // command's own handling.
            ExecuteCommand(WhiteboardCommands.DeleteVerticalSpaceBelow);
        }

        public void SetRegionGridPosition(RegionApi regionApi, double x, double y)
        {
            _control.SetItemGridPosition(regionApi.WhiteboardItemInstance, new Point(x, y));
        }

        public Point GetRegionGridPosition(RegionApi regionApi)
        {
            return _control.GetItemGridPosition(regionApi.WhiteboardItemInstance);
        }

        protected override IInputElement FocusedElement
        {
            // Reports no focused element unless the whiteboard itself has focus, which makes
            // ExecuteCommand refuse to run.
            get { return _control.IsFocused ? base.FocusedElement : null; }
        }

        private void ExecuteCommand(RoutedUICommand routedUICommand, object commandParameter = null)
        {
            // Fails with the command and control names instead of executing against a missing
            // target.
            if (FocusedElement == null)
            {
                throw new System.InvalidProgramException(string.Format("Cannot execute {0} when {1} is not active", routedUICommand.Name, _control.GetType().Name));
            }

            routedUICommand.Execute(commandParameter, FocusedElement);
        }

        protected WorksheetControl ParentWorksheet
        {
            // The ancestor search runs on every access, so InsertVerticalSpacePage walks the
            // visual tree twice.
            get { return WpfUtils.TryFindVisualAncestor<WorksheetControl>(_control, false); }
        }
    }
}
