/*
 * View model for a chart component built on OleBaseComponentViewModel, with no output section and
 * a fixed initial section height. It keeps its own ChartComponentModel reference so that Commit
 * can wrap the base commit in the model's pre and post steps. Clones go through a private copy
 * constructor followed by PostClone.
 */
using System;
using System.Windows;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.ExcelComponent.Model;
using Valbeza.Wpf;

namespace Valbeza.Controls.ExcelComponent.ViewModel
{
    public class ChartComponentViewModel : OleBaseComponentViewModel, IChartComponentViewModel
    {
        private ChartComponentModel _chartComponentModel;

		#region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartComponentViewModel"/> class.
        /// </summary>
        public ChartComponentViewModel(ChartComponentModel model, Size? gridCellSize) : this(model, new RestrictedAreaAlignmentGrid(gridCellSize))
        {
        }
		
		/// <summary>
		/// Math.Round makes this 76, the value GetSectionInitialHeight returns for every new
		/// section.
		/// </summary>
		readonly double _sectionInitialHeight = Math.Round(75.59055118110236);

        internal ChartComponentViewModel(ChartComponentModel model, IRestrictedAreaAlignmentGrid grid) : base(model, grid)
        {
			_chartComponentModel = model;
            // Places the insertion point 0.2 inch in on both axes, converted by InchesToDips.
            double insertionPointOffset = WpfUtils.InchesToDips(0.2);
            _insertionPoint = new Point(insertionPointOffset, insertionPointOffset);
        }

        private ChartComponentViewModel(ChartComponentViewModel original) : base(original)
        {
            _chartComponentModel = original._chartComponentModel;
        }

        #endregion // Constructor

        public override void Commit()
        {
            // The order matters: model pre-commit, then the active item if there is one, then the
            // base commit, then model post-commit.
            _chartComponentModel.CommitPre();
            if (ActiveItem != null)
			{
                Commit(ActiveItem);
			}
            base.Commit();
            _chartComponentModel.CommitPost();
        }

        public override void EndInit()
        {
            // Replaces the base EndInit without calling it, and only hides the output section.
            IsOutputSectionVisible = false;
        }

        public override bool OutputSectionExists
        {
            get
            {
                return false;
            }
        }		

		protected override double GetSectionInitialHeight()
		{
			return _sectionInitialHeight;
		}

        public override object Clone()
        {
            return CloneChartComponentViewModel();
        }

        public ChartComponentViewModel CloneChartComponentViewModel()
        {
            // The copy shares the original's chart model reference, and PostClone runs once
            // construction is done.
            var retVal = new ChartComponentViewModel(this);
            retVal.PostClone();
            return retVal;
        }
    }
}
