using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.Controls.Core;
using Valbeza.Controls.Mathboard;

namespace Valbeza.Controls
{
	/// <summary>
	/// The model of a solve block. Its regions are sorted by their RL into guess values
	/// (definitions), constraints and the solver (the last region that applies find, minerr,
	/// minimize, maximize, odesolve or pdesolve). To the engine the block is one region: the
	/// solver's solveblock form, built by a <see cref="HideableSolverAggregate"/> over the solver
	/// region, whose children are the block's other calculated regions as fragments, in the order
	/// of the regions.
	/// </summary>
	internal class SolveBlockModel : AggregateMathboardModel, ISolveBlockModel
	{
		private const uint GuessValuesSection = 0;
		private const uint ConstraintsSection = 1;
		private const uint SolverSection = 2;
		private static readonly string[] SectionNames = { "Guess Values", "Constraints", "Solver" };

		private HideableSolverAggregate _solver;

		public SolveBlockModel()
			: base(null)
		{
		}

		public event Action ChildCalcErrorChanged;

		/// <summary>
		/// The solveblock form of the solver region; "nil" while the block has no solver.
		/// </summary>
		public override string Rl => _solver?.Rl ?? SolverAggregate.RL_NIL;

		public override IEnumerable<ICalculatable> CalculatableChildren =>
			_solver?.CalculatableChildren ?? Enumerable.Empty<ICalculatable>();

		#region Regions and their roles

		public IWhiteboardItem SolverItem => _solver?.WrappedCalculatable as IWhiteboardItem ?? WhiteboardItems.LastOrDefault();

		public IEnumerable<IWhiteboardItem> GuessValueItems => ItemsOfType(SolveBlockEquationTypes.Definition);

		public IEnumerable<IWhiteboardItem> ConstraintItems => ItemsOfType(SolveBlockEquationTypes.Constraint);

		public int ChildErrorCountTotal => WhiteboardItems.OfType<ICalculatableInfo>().Count(item => item.Error != null);

		public SolveBlockEquationTypes GetEquationType(IWhiteboardItem item) =>
			SolveBlockCalculatable.GetEquationTypeOfCalc(item as ICalculatable);

		private IEnumerable<IWhiteboardItem> ItemsOfType(SolveBlockEquationTypes type) =>
			WhiteboardItems.Where(item => item != _solver?.WrappedCalculatable && GetEquationType(item) == type).ToList();

		/// <summary>
		/// The calculated regions: calculatables not hidden from the calculation, in region order.
		/// </summary>
		private List<ICalculatable> ShownCalculatables
		{
			get
			{
				var shown = _childManager.CalculatableChildren.ToList();
				return WhiteboardItems.OfType<ICalculatable>().Where(shown.Contains).ToList();
			}
		}

		protected override CalculatableChildHider InitializeChildManager()
		{
			return new CalculatableChildHider(WhiteboardItems, calc => Update(), calc => Update(), calc => Update(), true);
		}

		protected override void AddItems(IEnumerable<IWhiteboardItem> items)
		{
			// A region edited into or out of a solver changes the block's solver.
			items.OfType<ICalculatable>().Each(calc => calc.RequestEvaluation += HandleItemRequestEvaluation);
			base.AddItems(items);
		}

		protected override void RemoveItems(IEnumerable<IWhiteboardItem> items)
		{
			items.OfType<ICalculatable>().Each(calc => calc.RequestEvaluation -= HandleItemRequestEvaluation);
			base.RemoveItems(items);
		}

		private void HandleItemRequestEvaluation(ICalculatable calc)
		{
			if (FindSolver(ShownCalculatables) != _solver?.WrappedCalculatable)
			{
				Update();
			}
			FireSectionsMaybeChanged();
		}

		private static ICalculatable FindSolver(IEnumerable<ICalculatable> calcs) =>
			calcs.LastOrDefault(calc => SolveBlockCalculatable.GetEquationTypeOfCalc(calc) == SolveBlockEquationTypes.Solver);

		/// <summary>
		/// Gives the block the solver aggregate of its solver region (a new one when that region
		/// changed, and then the engine evaluates the block again), with the other calculated
		/// regions as its children in region order.
		/// </summary>
		private void Update()
		{
			var calcs = ShownCalculatables;
			var solverCalc = FindSolver(calcs);
			if (_solver?.WrappedCalculatable != solverCalc)
			{
				ReplaceSolver(solverCalc);
			}
			if (_solver != null)
			{
				var children = calcs.Where(calc => calc != solverCalc).ToList();
				_solver.Children.Except(children).ToList().Each(_solver.RemoveChild);
				ICalculatable next = null;
				for (int i = children.Count - 1; i >= 0; i--)
				{
					var child = children[i];
					if (!_solver.IsChild(child))
					{
						_solver.InsertChildBefore(next, child);
					}
					else if (_solver.GetIndexOfChild(child) != (next == null ? _solver.Children.Count() : _solver.GetIndexOfChild(next)) - 1)
					{
						_solver.MoveChildBefore(next, child);
					}
					next = child;
				}
			}
			FireSectionsMaybeChanged();
		}

		private void ReplaceSolver(ICalculatable solverCalc)
		{
			if (_solver != null)
			{
				_solver.Children.ToList().Each(_solver.RemoveChild);
				_solver.RequestEvaluation -= HandleSolverRequestEvaluation;
				_solver.PropertyChanged -= HandleSolverPropertyChanged;
				_solver.CalculatableAdded -= HandleSolverCalculatableAdded;
				_solver.CalculatableRemoved -= FireCalculatableRemoved;
				_solver.CalculatableMoved -= FireCalculatableMoved;
				_solver.Dispose();
				_solver = null;
			}
			if (solverCalc != null)
			{
				_solver = new HideableSolverAggregate(solverCalc);
				_solver.UpdateSolverRL();
				_solver.RequestEvaluation += HandleSolverRequestEvaluation;
				_solver.PropertyChanged += HandleSolverPropertyChanged;
				_solver.CalculatableAdded += HandleSolverCalculatableAdded;
				_solver.CalculatableRemoved += FireCalculatableRemoved;
				_solver.CalculatableMoved += FireCalculatableMoved;
			}
			FireRequestEvaluation();
		}

		private void HandleSolverRequestEvaluation(ICalculatable calc) => FireRequestEvaluation();

		private void HandleSolverCalculatableAdded(ICalculatableContainer container, ICalculatable calc) => FireCalculatableAdded(calc);

		/// <summary>
		/// The solver region no longer applies a solver: the block looks for its solver again.
		/// </summary>
		private void HandleSolverPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ISolveBlockCalculatable.EquationType))
			{
				Update();
			}
		}

		#endregion

		#region The engine's answers, passed on to the solver and its fragments

		public override void SetSynchronizationStatus(SynchronizationStatus syncStatus)
		{
			base.SetSynchronizationStatus(syncStatus);
			_solver?.SetSynchronizationStatus(syncStatus);
		}

		public override void SetCalculatingStatus(CalculatingStatus computingStatus)
		{
			base.SetCalculatingStatus(computingStatus);
			_solver?.SetCalculatingStatus(computingStatus);
		}

		public override void SetResult(IResultNode result)
		{
			base.SetResult(result);
			_solver?.SetResult(result);
		}

		/// <summary>
		/// An error of the block as a whole is shown on the solver region.
		/// </summary>
		public override void SetError(EngineError error)
		{
			if (error != null && !CalculatableChildren.Contains(error.ErrorSource))
			{
				error.ErrorSource = _solver;
			}
			_solver?.SetError(error);
			ChildCalcErrorChanged?.Invoke();
		}

		#endregion

		#region Sections

		public override int BlockSectionCount => SectionNames.Length;

		public override string GetBlockSectionName(uint sectionIdx) => SectionNames[sectionIdx];

		public override IEnumerable<IWhiteboardItem> GetBlockSectionItems(uint sectionIdx)
		{
			switch (sectionIdx)
			{
				case GuessValuesSection:
					return GuessValueItems;
				case ConstraintsSection:
					return ConstraintItems;
				case SolverSection:
					return _solver?.WrappedCalculatable is IWhiteboardItem solver ? new[] { solver } : Enumerable.Empty<IWhiteboardItem>();
				default:
					throw new IndexOutOfRangeException("A solve block has 3 sections");
			}
		}

		public override double GetBlockSectionMinHeightRatio(uint sectionIdx) => 0.25;

		#endregion

		public override object Clone()
		{
			var copy = new SolveBlockModel();
			CopyStateTo(copy);
			return copy;
		}
	}
}
