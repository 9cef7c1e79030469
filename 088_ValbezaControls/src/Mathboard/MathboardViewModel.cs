using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Whiteboard;
using Valbeza.Core;
using Valbeza.Undo;

namespace Valbeza.Controls.Mathboard
{
    /// <summary>
    /// A whiteboard of worksheet regions (math, text, plots). It adds to the whiteboard the
    /// formats of the current regions, committing regions for calculation, input/output
    /// designation and hiding regions from the calculation.
    /// </summary>
    public abstract class MathboardViewModel : WhiteboardViewModel, IMathboardViewModel
    {
        protected readonly IMathboardModel _mathboardModel;

        protected MathboardViewModel(IMathboardModel model, Size? gridCellSize = null)
            : base(model, true, gridCellSize)
        {
            _mathboardModel = model;
            Hookup();
        }

        protected MathboardViewModel(IMathboardModel model, IAlignmentGrid grid)
            : base(model, grid)
        {
            _mathboardModel = model;
            Hookup();
        }

        /// <summary>Copy constructor for Clone; the model is the clone the base made.</summary>
        protected MathboardViewModel(MathboardViewModel original)
            : base(original)
        {
            _mathboardModel = (IMathboardModel)_whiteboardModel;
            Hookup();
        }

        void Hookup()
        {
            PropertyChanged += HandleOwnPropertyChanged;
            _mathboardModel.CalculatableHiddenStatusChanged += hideable => FireHideButtonStatusChanged();
        }

        /// <summary>A new active item or selection changes which regions the format and button properties describe.</summary>
        void HandleOwnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ActiveDescendant) || e.PropertyName == nameof(SelectedDescendants))
            {
                OnPropertyChanged(nameof(CurrentNumberFormat));
                OnPropertyChanged(nameof(CurrentMatrixFormat));
                OnPropertyChanged(nameof(CurrentTextFormat));
                FireHideButtonStatusChanged();
            }
        }

        void FireHideButtonStatusChanged()
        {
            OnPropertyChanged(nameof(HideFromCalculationButtonEnabled));
            OnPropertyChanged(nameof(HideFromCalculationButtonChecked));
        }

        public new IMathboardModel Model => _mathboardModel;

        /// <summary>The regions the format and toggle commands act on: the selection, else the active item.</summary>
        protected IEnumerable<IWhiteboardItem> CurrentRegions =>
            SelectedDescendants.Count > 0
                ? SelectedDescendants
                : (ActiveDescendant != null ? new[] { ActiveDescendant } : Enumerable.Empty<IWhiteboardItem>());

        #region Formats

        /// <summary>The number format shared by the current regions (null when they differ or there are none); setting it sets theirs.</summary>
        public NumberFormat CurrentNumberFormat
        {
            get => CommonValue(r => ((ICurrentNumberFormatProperty)r).CurrentNumberFormat, typeof(ICurrentNumberFormatProperty));
            set
            {
                CurrentRegions.OfType<ICurrentNumberFormatProperty>().ToList().Each(r => r.CurrentNumberFormat = value);
                OnPropertyChanged(nameof(CurrentNumberFormat));
            }
        }

        public MatrixFormat CurrentMatrixFormat
        {
            get => CommonValue(r => ((ICurrentMatrixFormatProperty)r).CurrentMatrixFormat, typeof(ICurrentMatrixFormatProperty));
            set
            {
                CurrentRegions.OfType<ICurrentMatrixFormatProperty>().ToList().Each(r => r.CurrentMatrixFormat = value);
                OnPropertyChanged(nameof(CurrentMatrixFormat));
            }
        }

        public TextFormat CurrentTextFormat
        {
            get => CommonValue(r => ((ICurrentTextFormatProperty)r).CurrentTextFormat, typeof(ICurrentTextFormatProperty));
            set
            {
                CurrentRegions.OfType<ICurrentTextFormatProperty>().ToList().Each(r => r.CurrentTextFormat = value);
                OnPropertyChanged(nameof(CurrentTextFormat));
            }
        }

        T CommonValue<T>(Func<IWhiteboardItem, T> get, Type ownerType) where T : class
        {
            var owners = CurrentRegions.Where(ownerType.IsInstanceOfType).ToList();
            if (owners.Count == 0)
                return null;
            var first = get(owners[0]);
            return owners.Skip(1).All(owner => Equals(get(owner), first)) ? first : null;
        }

        #endregion

        #region Calculation

        /// <summary>Commits every calculatable region of the board.</summary>
        public virtual void Commit()
        {
            _mathboardModel.CalculatableChildren.ToList().Each(calculatable => calculatable.Commit());
        }

        public void Commit(IWhiteboardItem item) => _mathboardModel.CommitItem(item);

        /// <summary>The commit command (Enter in a region): the active region is committed, or the whole board when none is active.</summary>
        public void RecalculateCmdHandler()
        {
            if (ActiveItem != null)
                Commit(ActiveItem);
            else
                Commit();
        }

        public bool IsInPrinting
        {
            get => _mathboardModel.IsInPrinting;
            set => _mathboardModel.IsInPrinting = value;
        }

        #endregion

        #region Input/output regions

        IEnumerable<IIORegion> SelectedIORegions => CurrentRegions.OfType<IIORegion>().ToList();

        public bool CanToggleRegionsAsInput() =>
            _mathboardModel.IoRegionManager != null && SelectedIORegions.Any() && _mathboardModel.IoRegionManager.CanToggleRegionsAsInput(SelectedIORegions);

        public bool CanToggleRegionsAsOutput() =>
            _mathboardModel.IoRegionManager != null && SelectedIORegions.Any() && _mathboardModel.IoRegionManager.CanToggleRegionsAsOutput(SelectedIORegions);

        public void ToggleInputRegions()
        {
            if (CanToggleRegionsAsInput())
                _mathboardModel.IoRegionManager.ToggleInputRegions(SelectedIORegions);
        }

        public void ToggleOutputRegions()
        {
            if (CanToggleRegionsAsOutput())
                _mathboardModel.IoRegionManager.ToggleOutputRegions(SelectedIORegions);
        }

        #endregion

        #region Hide from calculation

        IList<ICalculationHideableChild> HideableRegions =>
            (CurrentRegions.Any() ? CurrentRegions : WhiteboardItems)
                .OfType<ICalculationHideableChild>().Where(hideable => hideable.CanHideFromCalculationContext).ToList();

        public bool HideFromCalculationButtonEnabled => HideableRegions.Count > 0;

        /// <summary>Checked when every region the toggle acts on is hidden.</summary>
        public bool HideFromCalculationButtonChecked
        {
            get
            {
                var hideables = HideableRegions;
                return hideables.Count > 0 && hideables.All(hideable => hideable.HideFromCalculationContext);
            }
        }

        /// <summary>
        /// Hides the regions (the selection, else the active region, else the whole board) from the
        /// calculation, or shows them again when all are hidden; one undo step.
        /// </summary>
        public void ToggleHideFromCalculationContext()
        {
            var hideables = HideableRegions;
            if (hideables.Count == 0)
                return;
            var hide = !hideables.All(hideable => hideable.HideFromCalculationContext);
            var oldValues = hideables.ToDictionary(hideable => hideable, hideable => hideable.HideFromCalculationContext);
            CommandBuffer.Execute(new UndoableCommand("Hide From Calculation",
                () =>
                {
                    hideables.Each(hideable => hideable.HideFromCalculationContext = hide);
                    FireHideButtonStatusChanged();
                    return true;
                },
                () =>
                {
                    oldValues.Each(pair => pair.Key.HideFromCalculationContext = pair.Value);
                    FireHideButtonStatusChanged();
                }));
        }

        #endregion
    }
}
