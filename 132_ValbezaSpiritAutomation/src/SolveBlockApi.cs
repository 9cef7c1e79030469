/*
 * Wraps a solve block for automation, combining the calculation-region behavior of its base class
 * with whiteboard operations. Indicator bounds, equation types and grid positions are read from
 * the SolveBlockControl directly, with each RegionApi resolved to its WhiteboardItemInstance.
 * Every IWhiteboardControlApi member is forwarded unchanged to an inner WhiteboardControlApi built
 * over the same control. Both paths therefore share one control and see the same regions, limbo
 * and insertion state.
 */
using System.Collections;
using System.Windows;
using JetBrains.Annotations;
using Valbeza.Controls;
using Valbeza.Controls.CollapsibleArea;
using Valbeza.Controls.Core;
using Valbeza.Controls.Whiteboard;

namespace Valbeza.SpiritAutomation
{
    public class SolveBlockApi : CalculatableRegionApi, IWhiteboardControlApi, IPrimeApi
    {
        private readonly SolveBlockControl _control;
        private readonly WhiteboardControlApi _whiteboardControlApi;

        public SolveBlockApi(SolveBlockControl solveBlock) : base(solveBlock, null)
        {
            _control = solveBlock;
            // Created once, here, over the same control, so whiteboard operations and the direct
            // queries below act on one shared set of items.
            _whiteboardControlApi = new WhiteboardControlApi(_control);
        }

        #region SolveBlock Specific Properties

        /// <summary>
        /// Each indicator bound is read live from the control on every access, so it reflects the
        /// current layout.
        /// </summary>
        public double GuessValuesIndicatorTop => _control.GuessValuesIndicatorTop;
        public double GuessValuesIndicatorBottom => _control.GuessValuesIndicatorBottom;
        public double ConstraintsIndicatorTop => _control.ConstraintsIndicatorTop;
        public double ConstraintsIndicatorBottom => _control.ConstraintsIndicatorBottom;
        public double SolverIndicatorTop => _control.SolverIndicatorTop;
        public double SolverIndicatorBottom => _control.SolverIndicatorBottom;

        public SolveBlockEquationTypes GetEquationType(RegionApi api)
        {
            // Classification is keyed by the underlying whiteboard item, not by the wrapper
            // object.
            return _control.GetSolveBlockEquationType(api.WhiteboardItemInstance);
        }
        #endregion

        #region region Request APIs


        public void SetRegionGridPosition(RegionApi regionApi, double x, double y)
        {
            // The two coordinates are combined into a Point and applied as a grid position, not as
            // pixels.
            _control.SetItemGridPosition(regionApi.WhiteboardItemInstance, new Point(x, y));
        }

        public Point GetRegionGridPosition(RegionApi regionApi)
        {
            return _control.GetItemGridPosition(regionApi.WhiteboardItemInstance);
        }

        public Point GetRegionGridPosition(int regionIndex)
        {
            // The index overload first looks the item up in WhiteboardItems, then runs the same
            // position query as the RegionApi overload.
            return _control.GetItemGridPosition(_control.WhiteboardItems[regionIndex]);
        }
        #endregion

        #region IWhiteboardControlApi

        public Point InsertionPoint
        {
            get { return _whiteboardControlApi.InsertionPoint; }
        }

        public Point LimboGridPosition
        {
            get { return _whiteboardControlApi.LimboGridPosition; }
        }

        public object ActiveRegion
        {
            get { return _whiteboardControlApi.ActiveRegion; }
        }


        public bool IsInLimbo
        {
            get { return _whiteboardControlApi.IsInLimbo; }
        }

        public Size GridCellSize
        {
            get { return _whiteboardControlApi.GridCellSize; }
        }

        [SerializableMember]
        public IList Regions => _whiteboardControlApi.Regions;

        public int RegionCount
        {
            get { return _whiteboardControlApi.RegionCount; }
        }

        public int SelectedRegionCount => _whiteboardControlApi.SelectedRegionCount;

        public void SelectAllRegions()
        {
            _whiteboardControlApi.SelectAllRegions();
        }

        public void SetLimbo(double x, double y)
        {
            _whiteboardControlApi.SetLimbo(x, y);
        }

        public void SetInsertionPoint(string strPt)
        {
            // The insertion point arrives as a string; parsing it is left to the whiteboard
            // wrapper.
            _whiteboardControlApi.SetInsertionPoint(strPt);
        }

        public void SetLimboGridPosition(int x, int y)
        {
            // Grid coordinates here are integers, whereas SetLimbo takes doubles.
            _whiteboardControlApi.SetLimboGridPosition(x, y);
        }

        public void SetActiveRegion(int itemIndex)
        {
            _whiteboardControlApi.SetActiveRegion(itemIndex);
        }

        public void InsertVerticalSpace(int numberOfLines)
        {
            _whiteboardControlApi.InsertVerticalSpace(numberOfLines);
        }

        public void InsertVerticalSpacePage()
        {
            _whiteboardControlApi.InsertVerticalSpacePage();
        }

        public void DeleteVerticalSpaceBelow(int numberOfLines)
        {
            _whiteboardControlApi.DeleteVerticalSpaceBelow(numberOfLines);
        }

        public void DeleteVerticalSpaceAbove(int numberOfLines)
        {
            _whiteboardControlApi.DeleteVerticalSpaceAbove(numberOfLines);
        }

        public void DeleteVerticalSpace()
        {
            _whiteboardControlApi.DeleteVerticalSpace();
        }
        #endregion

        public override string RegionErrorSExp
        {
            get
            {
                // Always null, so a solve block never reports a region error expression through
                // this property.
                return null;
            }
        }
    }
}
