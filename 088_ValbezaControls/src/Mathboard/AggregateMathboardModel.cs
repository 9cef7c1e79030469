using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Whiteboard;

namespace Valbeza.Controls.Mathboard
{
    /// <summary>
    /// The model of a mathboard that the engine calculates as one unit (a solve block, a spreadsheet
    /// or chart component). The board is itself the calculatable: its Rl stands for the whole board,
    /// its calculatable children are evaluated inside it, and the engine's answers for it come back
    /// here. Its items fall into vertical sections that the subclass defines.
    /// </summary>
    public abstract class AggregateMathboardModel : MathboardModel, IAggregateMathboardModel, IVerticalWhiteboardSections
    {
        protected AggregateMathboardModel(IWhiteboardItemPositionComparer itemPositionComparer)
            : base(itemPositionComparer)
        {
        }

        #region ICalculatable

        public event Action<ICalculatable> RequestEvaluation;
        public event Func<ICalculatable, string, IResultNode> GetValueOfIdentifierBefore;
        public event Action<ICalculatable> TreatAsUpToDate;

        /// <summary>The expression the engine evaluates for the whole board.</summary>
        public abstract string Rl { get; }

        /// <summary>
        /// Commits the board's regions, then asks the engine to evaluate the board as one unit (the
        /// container of an aggregate commits the aggregate alone, so this covers its regions).
        /// </summary>
        public virtual void Commit()
        {
            WhiteboardItems.ToList().Each(CommitItem);
            FireRequestEvaluation();
        }

        protected void FireRequestEvaluation()
        {
            RequestEvaluation?.Invoke(this);
        }

        /// <summary>The board's children and then the board itself are taken as up to date.</summary>
        public virtual void SetStatusSynchronized()
        {
            CalculatableChildren.ToList().Each(child => child.SetStatusSynchronized());
            TreatAsUpToDate?.Invoke(this);
        }

        public SynchronizationStatus SynchronizationStatus { get; private set; }

        public CalculatingStatus CalculatingStatus { get; private set; } = CalculatingStatus.NotComputing;

        /// <summary>The engine's result for the board as a whole.</summary>
        public IResultNode Result { get; private set; } = new EmptySimpleResultNode();

        public IList<EngineRedefInfo> RedefinitionWarnings { get; private set; }

        public virtual void SetSynchronizationStatus(SynchronizationStatus syncStatus)
        {
            SynchronizationStatus = syncStatus;
        }

        public virtual void SetCalculatingStatus(CalculatingStatus computingStatus)
        {
            CalculatingStatus = computingStatus;
        }

        public virtual void SetResult(IResultNode result)
        {
            Result = result ?? new EmptySimpleResultNode();
        }

        /// <summary>Each aggregate routes an engine error to itself or to the child it belongs to.</summary>
        public abstract void SetError(EngineError error);

        /// <summary>
        /// Labels of identifiers that belong to the children go to those children, one call per
        /// child; the board itself shows none.
        /// </summary>
        public virtual void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap)
        {
            idLabelMap.Where(pair => pair.Key.Calculatable != null && pair.Key.Calculatable != this)
                .GroupBy(pair => pair.Key.Calculatable)
                .ToList()
                .Each(group => group.Key.SetIdentifierLabels(group.ToDictionary(pair => pair.Key, pair => pair.Value)));
        }

        /// <summary>
        /// An aggregate that runs a solver shows the algorithm the engine picked; the board itself
        /// shows none.
        /// </summary>
        public virtual void SetAutoSelectAlgorithm(IDictionary<int, string> autoAlgorithmMap)
        {
        }

        public virtual void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings)
        {
            RedefinitionWarnings = warnings;
        }

        #endregion

        /// <summary>True when one of the board's regions holds a symbolic evaluation.</summary>
        public bool ContainsSymbolicEvaluation =>
            WhiteboardItems.OfType<ICanContainSymbolicCalculation>().Any(item => item.ContainsSymbolicEvaluation);

        #region IVerticalWhiteboardSections

        public event Action SectionsMaybeChanged;

        protected void FireSectionsMaybeChanged()
        {
            SectionsMaybeChanged?.Invoke();
        }

        public abstract int BlockSectionCount { get; }

        public abstract string GetBlockSectionName(uint sectionIdx);

        public abstract IEnumerable<IWhiteboardItem> GetBlockSectionItems(uint sectionIdx);

        public abstract double GetBlockSectionMinHeightRatio(uint sectionIdx);

        /// <summary>Adding, removing or moving items may change what each section holds.</summary>
        protected override void AddItems(IEnumerable<IWhiteboardItem> items)
        {
            base.AddItems(items);
            FireSectionsMaybeChanged();
        }

        protected override void RemoveItems(IEnumerable<IWhiteboardItem> items)
        {
            base.RemoveItems(items);
            FireSectionsMaybeChanged();
        }

        protected override void MoveItems(IEnumerable<IWhiteboardItem> items)
        {
            base.MoveItems(items);
            FireSectionsMaybeChanged();
        }

        #endregion
    }
}
