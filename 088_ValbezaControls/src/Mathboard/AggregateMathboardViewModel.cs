using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Whiteboard;

namespace Valbeza.Controls.Mathboard
{
    /// <summary>
    /// The view model of a mathboard calculated as one unit (a solve block, a spreadsheet or chart
    /// component). Besides the mathboard's work it keeps one indicator band per section of the
    /// model, whether the whole board is hidden from the calculation, and its copies.
    /// </summary>
    public abstract class AggregateMathboardViewModel : MathboardViewModel, IAggregateMathboardViewModel
    {
        /// <summary>One band per section of the model, in section order.</summary>
        protected SectionIndicatorInfo[] _sectionIndicators;

        bool _hideFromCalculationContext;

        protected AggregateMathboardViewModel(IAggregateMathboardModel model, IAlignmentGrid grid)
            : base(model, grid)
        {
            // The bands get their names and places once the sections are known to the subclass.
            _sectionIndicators = Enumerable.Range(0, Sections?.BlockSectionCount ?? 0)
                .Select(i => new SectionIndicatorInfo()).ToArray();
            Hookup();
        }

        /// <summary>Copy constructor for Clone: the copy gets bands of its own with the same names and places.</summary>
        protected AggregateMathboardViewModel(AggregateMathboardViewModel original)
            : base(original)
        {
            _sectionIndicators = original._sectionIndicators
                .Select(indicator => new SectionIndicatorInfo { Text = indicator.Text, Top = indicator.Top, Height = indicator.Height })
                .ToArray();
            _hideFromCalculationContext = original._hideFromCalculationContext;
            Hookup();
        }

        void Hookup()
        {
            if (Sections != null)
                Sections.SectionsMaybeChanged += UpdateSectionIndicators;
        }

        IVerticalWhiteboardSections Sections => _mathboardModel as IVerticalWhiteboardSections;

        public abstract object Clone();

        /// <summary>Completes a copy: its items are wired and its bands laid out for them.</summary>
        protected override void PostClone()
        {
            base.PostClone();
            UpdateSectionIndicators();
        }

        #region Sections

        public ISectionIndicatorInfo[] SectionIndicators => _sectionIndicators;

        /// <summary>
        /// Keeps one band per section (a band without a name takes the section's), then lays the
        /// bands out again.
        /// </summary>
        void UpdateSectionIndicators()
        {
            var sections = Sections;
            if (sections == null)
                return;
            int count = sections.BlockSectionCount;
            if (count != _sectionIndicators.Length)
            {
                _sectionIndicators = Enumerable.Range(0, count)
                    .Select(i => i < _sectionIndicators.Length ? _sectionIndicators[i] : new SectionIndicatorInfo())
                    .ToArray();
                OnPropertyChanged(nameof(SectionIndicators));
            }
            for (uint i = 0; i < count; i++)
            {
                if (string.IsNullOrEmpty(_sectionIndicators[i].Text))
                    _sectionIndicators[i].Text = sections.GetBlockSectionName(i);
            }
            SetIndicatorsDimensions();
        }

        /// <summary>
        /// Stacks the bands from the top of the board: each starts where the one above ends and is
        /// as high as its section's minimum share of the board or as its lowest item reaches,
        /// whichever is more.
        /// </summary>
        protected virtual void SetIndicatorsDimensions()
        {
            var sections = Sections;
            if (sections == null)
                return;
            double top = 0;
            for (uint i = 0; i < _sectionIndicators.Length; i++)
            {
                double minimumHeight = sections.GetBlockSectionMinHeightRatio(i) * ContentHeight;
                double itemsBottom = GetLowestItemEdge(sections.GetBlockSectionItems(i));
                var indicator = _sectionIndicators[i];
                indicator.Top = top;
                indicator.Height = Math.Max(minimumHeight, itemsBottom - top);
                top += indicator.Height;
            }
        }

        #endregion

        #region Hide from calculation

        /// <summary>Whether the whole board is left out of the calculation.</summary>
        public bool HideFromCalculationContext
        {
            get => _hideFromCalculationContext;
            set
            {
                if (_hideFromCalculationContext == value)
                    return;
                _hideFromCalculationContext = value;
                OnPropertyChanged(nameof(HideFromCalculationContext));
            }
        }

        #endregion

        #region Layout

        /// <summary>The board wants its content size (at least its minimum), within what the layout offers.</summary>
        public Size MeasureOverrideHelper(Size constraint)
        {
            return new Size(
                Math.Min(constraint.Width, Math.Max(ContentWidth, MinimumWidth)),
                Math.Min(constraint.Height, Math.Max(ContentHeight, MinimumHeight)));
        }

        #endregion

        #region Commands

        /// <summary>
        /// Pastes items into the board; once loaded, each pasted region is committed so the board
        /// calculates with it.
        /// </summary>
        public class PasteMathboardItemsCommand : PasteItemsCommand
        {
            public PasteMathboardItemsCommand(IAggregateMathboardViewModel viewModel, string commandName, IDictionary<IWhiteboardItem, Point> pasteItemsAtLocation)
                : base(viewModel, commandName, pasteItemsAtLocation)
            {
            }

            protected override bool DoWithResize()
            {
                if (!base.DoWithResize())
                    return false;
                var viewModel = (IAggregateMathboardViewModel)_viewModel;
                _itemsAtLocation.Keys.ToList().Each(item => WhiteboardItemMgr.ExecuteOnLoad(item, () =>
                {
                    if (viewModel.WhiteboardItems.Contains(item))
                        viewModel.Commit(item);
                }));
                return true;
            }
        }

        #endregion
    }
}
