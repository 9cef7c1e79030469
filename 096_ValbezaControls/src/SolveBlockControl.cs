/*
 * Lets a solve block sit on a worksheet as a mathboard control built over a new SolveBlockModel
 * and its view model. The guess values, constraints and solver it exposes are read straight from
 * the model, so their roles follow the model's sorting of regions by their math. The six indicator
 * properties turn the view's section indicator bands into top and bottom offsets. Saving and
 * loading go through two nested strategies: the serializer writes each region as a
 * solveBlockRegionType with its location, and the deserializer rebuilds regions with the control's
 * own region factory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Mathboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls
{
	/// <summary>
	/// A solve block on the worksheet: a mathboard whose regions are its guess values, constraints
	/// and solver, calculated by the engine as one region (see <see cref="SolveBlockModel"/>); the
	/// solver region shows the solution.
	/// </summary>
	public class SolveBlockControl : AggregateMathboardControl, ISolveBlockControl, IPersistentDataProvider
	{
		/// <summary>
		/// These indices match the section numbers SolveBlockModel uses, so indicator N belongs to
		/// that model's section N.
		/// </summary>
		private const int GuessValuesSection = 0;
		private const int ConstraintsSection = 1;
		private const int SolverSection = 2;

		private readonly SolveBlockModel _solveBlockModel;

		public SolveBlockControl()
			: this(null)
		{
		}

		public SolveBlockControl(Size? gridCellSize)
			: base(new SolveBlockViewModel(new SolveBlockModel(), gridCellSize), null)
		{
			// The model built in the base call is read back through _model as its concrete type so
			// the typed members below can reach the solve block's roles.
			_solveBlockModel = (SolveBlockModel)_model;
			// Both strategies take this control, so they can only be created here, after the base
			// constructor has run.
			SerializationStrategy = new SolveBlockSerializationStrategy(this);
			DeserializationStrategy = new SolveBlockDeserializationStrategy(this);
		}

		protected override ISerializationStrategy SerializationStrategy { get; set; }

		protected override IDeserializationStrategy DeserializationStrategy { get; set; }

		public ITextStyleChangedHandler TextStyleChangedHandler { get; set; }

		public IEnumerable<IWhiteboardItem> GuessValues => _solveBlockModel.GuessValueItems;

		public IEnumerable<IWhiteboardItem> Constraints => _solveBlockModel.ConstraintItems;

		public IWhiteboardItem Solver => _solveBlockModel.SolverItem;

		public SolveBlockEquationTypes GetSolveBlockEquationType(IWhiteboardItem item) => _solveBlockModel.GetEquationType(item);

		/// <summary>
		/// The attribute name is the enum name of the item's role in the block, for example
		/// "Constraint".
		/// </summary>
		public override string GetBlockEquationTypeAttributeName(IWhiteboardItem item) => GetSolveBlockEquationType(item).ToString();

		protected override string GetInternalHelpContext() => SolveBlockConstants.SolveBlockHelpContext;

		/// <summary>
		/// Reads the block's regions back; their roles follow from their math.
		/// </summary>
		public IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider deS11NProvider, object data) =>
			data is solveBlockType solveBlock && solveBlock.regions != null
				? DeserializationStrategy.SetRegions(solveBlock.regions, deS11NProvider)
				: null;

		/// <summary>
		/// The block's regions, each at its place in the block.
		/// </summary>
		public object GetRegionPersistentData(IS11NProvider s11NProvider) =>
			new solveBlockType { regions = SerializationStrategy.GetRegions(s11NProvider).Cast<solveBlockRegionType>().ToArray() };

		#region Section indicators, in the control's coordinates

		public double GuessValuesIndicatorTop => IndicatorTop(GuessValuesSection);
		public double GuessValuesIndicatorBottom => IndicatorBottom(GuessValuesSection);
		public double ConstraintsIndicatorTop => IndicatorTop(ConstraintsSection);
		public double ConstraintsIndicatorBottom => IndicatorBottom(ConstraintsSection);
		public double SolverIndicatorTop => IndicatorTop(SolverSection);
		public double SolverIndicatorBottom => IndicatorBottom(SolverSection);

		/// <summary>
		/// ElementAt throws when the view has fewer indicators than the section index asks for.
		/// </summary>
		private double IndicatorTop(int section) => SectionIndicators.ElementAt(section).Top;

		/// <summary>
		/// The bottom edge is the top plus the height; a band at top 40 with height 25 ends at 65.
		/// </summary>
		private double IndicatorBottom(int section) => SectionIndicators.ElementAt(section).Top + SectionIndicators.ElementAt(section).Height;

		#endregion

		/// <summary>
		/// Saves the block's regions as solve-block regions, each at its place in the block.
		/// </summary>
		private class SolveBlockSerializationStrategy : WhiteBoardSerializationStrategy
		{
			private readonly SolveBlockControl _control;

			public SolveBlockSerializationStrategy(SolveBlockControl control)
				: base(control)
			{
				_control = control;
			}

			protected override IRegionInWhiteboardType ConvertToRegionPersistantData(IS11NProvider s11NProvider, IWhiteboardItem item)
			{
				// The factory fills a new solveBlockRegionType; if the result is not that type,
				// the cast yields null.
				var region = _control.RegionFactory.ConvertToIRegionType(() => new solveBlockRegionType(), s11NProvider, item as UIElement) as solveBlockRegionType;
				// A null region gets no location and is returned as null.
				if (region != null)
				{
					region.Location = GetLocation(item);
				}
				return region;
			}

			public override void SerializeRegionsEpilog(XmlDocument xmlDocument)
			{
			}
		}

		/// <summary>
		/// Reads the block's regions back with the control's region factory.
		/// </summary>
		private class SolveBlockDeserializationStrategy : WhiteBoardDeserializationStrategy
		{
			private readonly SolveBlockControl _control;

			public SolveBlockDeserializationStrategy(SolveBlockControl control)
				: base(control)
			{
				_control = control;
			}

			/// <summary>
			/// Regions are rebuilt with the same factory the control uses to create them.
			/// </summary>
			public override IRegionFactory RegionFactory => _control.RegionFactory;

			public override void DeserializeRegionsEpilog(XmlDocument xmlContentDocument)
			{
			}
		}
	}
}
