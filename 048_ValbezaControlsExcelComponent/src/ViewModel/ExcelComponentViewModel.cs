/*
 * View model for an Excel component built on OleBaseComponentViewModel, which reaches its Excel
 * container through the base OleContainerItem. When an item loads as an icon, it hides the input
 * and output sections and, after loading, shrinks the component and moves the output items up by
 * the height the container lost; the icon flag is then cleared. The initial section height is
 * derived from the container's initial height and snapped to the alignment grid.
 */
using System;
using System.Windows;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.ExcelComponent.Model;
using System.Windows.Threading;

namespace Valbeza.Controls.ExcelComponent.ViewModel
{
    public class ExcelComponentViewModel : OleBaseComponentViewModel, IExcelComponentViewModel
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelComponentViewModel"/> class.
        /// </summary>
        public ExcelComponentViewModel(ExcelComponentModel model, Size? gridCellSize) : this(model, new RestrictedAreaAlignmentGrid(gridCellSize))
        {
        }
        
        internal ExcelComponentViewModel(ExcelComponentModel model, IRestrictedAreaAlignmentGrid grid) : base(model, grid)
        { }

        private ExcelComponentViewModel(ExcelComponentViewModel original) : base(original) { }

        #endregion // Constructor

        /// <summary>
        /// A non-null item that is not an IExcelContainer makes this cast throw
        /// InvalidCastException.
        /// </summary>
        private IExcelContainer ExcelContainerItem
        {
            get { return (IExcelContainer)OleContainerItem; }
        }

        private IExcelContainerViewModel ExcelContainerItemViewModel
        {
            get
            {
                return ExcelContainerItem == null ? null : ExcelContainerItem.ViewModel;
            }
        }

        /// <summary>
        /// Returns null when there is no container view model, and sets are ignored in that case.
        /// </summary>
        public bool? IsAsIcon
        {
            get
            {
                return ExcelContainerItemViewModel == null ? null : ExcelContainerItemViewModel.IsAsIcon;
            }
            set
            {
                if (ExcelContainerItemViewModel != null)
                {
                    ExcelContainerItemViewModel.IsAsIcon = value;
                }
            }
        }

        public void CollapseInputOutputAfterLoading()
        {
            SetInputSectionVisibilityState(false, false);
            SetOutputSectionVisibilityState(false, false);
            // Deferred work: recompute the minimum size, force the OLE component to resize, and
            // measure how much the container height shrank. For example, 200 before and 150 after
            // gives verticalDiff 50, so each output item moves up 50 before ContentSize takes the
            // new minimum.
            Delegate0 func = () =>
            {
                MinimumSize = FindMinimumSize(true);

                double verticalDiff = OleContainerItemSize.Height;
                ForceOleComponentResizeDueToOleContainerItemResize(true);
                verticalDiff -= OleContainerItemSize.Height;

                OutputItems.Each(item =>
                {
                    Point oleComponentLocation = OleComponentItemMgr.GetItemOleComponentLocation(item);
                    oleComponentLocation.Y -= verticalDiff;
                    OleComponentItemMgr.SetItemOleComponentLocation(item, oleComponentLocation);
                });
                ContentSize = MinimumSize;
            };
            
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, func);      // execute OUTSIDE the file loading !
        }

        protected override double GetSectionInitialHeight()
		{
            Size oleContainerInitialSize = OleContainerItemInitialSize;
            // Takes half the container's initial height in grid cells, rounded, with a floor of 3.
            // For example, height 150 with 10-unit cells gives Math.Round(7.5) = 8 cells, so 80;
            // height 40 gives 2, raised to 3, so 30.
            double sectionInitialHeightInGridCells = Math.Round((oleContainerInitialSize.Height / 2.0) / _alignmentGrid.GridCellSize.Height);
            if (sectionInitialHeightInGridCells < 3)
            {
                sectionInitialHeightInGridCells = 3;
            }
            return sectionInitialHeightInGridCells * _alignmentGrid.GridCellSize.Height;
		}

        protected override void OnLoadOleContainerItem()
        {
            // IsAsIcon is read first to decide on collapsing and then reset to false, which only
            // takes effect when a container view model exists.
            if (IsAsIcon ?? false)
            {
                CollapseInputOutputAfterLoading();
            }
            IsAsIcon = false;
        }

        public override bool OutputSectionExists
        {
            get
            {
                return true;
            }
        }

        public override object Clone()
        {
            return CloneExcelComponentViewModel();
        }

        public ExcelComponentViewModel CloneExcelComponentViewModel()
        {
            var retVal = new ExcelComponentViewModel(this);
            retVal.PostClone();
            return retVal;
        }
    }
}
