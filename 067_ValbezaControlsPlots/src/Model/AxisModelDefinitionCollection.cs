using System.Collections.Generic;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.Model
{
	/// <summary>
	/// Defaults of one axis of one kind of plot: how many tick marks it starts with and the
	/// magnitude (power of ten) from which its tick values are written with an exponent.
	/// </summary>
	internal class AxisModelDefinition
	{
		public AxisModelDefinition(int tickMarksDefault, int defaultTickMagnitudeThreashold)
		{
			TickMarksDefault = tickMarksDefault;
			DefaultTickMagnitudeThreashold = defaultTickMagnitudeThreashold;
		}

		public int TickMarksDefault { get; }

		public int DefaultTickMagnitudeThreashold { get; }
	}

	/// <summary>
	/// The axis defaults by axis and plot kind. XY axes take the 11 tick marks of
	/// PlotGraphAxisBase.TickMarksDefault (10 intervals); the angular axis of a polar plot one every
	/// 30 degrees from 0 to 360.
	/// </summary>
	internal class AxisModelDefinitionCollection
	{
		public static readonly AxisModelDefinitionCollection Instance = new AxisModelDefinitionCollection();

		private const int MagnitudeThreshold = 3;

		/// <summary>
		/// PlotGraphAxisBase.TickMarksDefault.
		/// </summary>
		private const int XyTickMarks = 11;

		private readonly Dictionary<(AxesType, PlotType), AxisModelDefinition> _definitions =
			new Dictionary<(AxesType, PlotType), AxisModelDefinition>
			{
				[(AxesType.X, PlotType.XY)] = new AxisModelDefinition(XyTickMarks, MagnitudeThreshold),
				[(AxesType.Y, PlotType.XY)] = new AxisModelDefinition(XyTickMarks, MagnitudeThreshold),
				[(AxesType.Angular, PlotType.Polar)] = new AxisModelDefinition(13, MagnitudeThreshold),
				[(AxesType.Y, PlotType.Polar)] = new AxisModelDefinition(6, MagnitudeThreshold),
				[(AxesType.X, PlotType.Plot3D)] = new AxisModelDefinition(6, MagnitudeThreshold),
				[(AxesType.Y, PlotType.Plot3D)] = new AxisModelDefinition(6, MagnitudeThreshold),
				[(AxesType.Z, PlotType.Plot3D)] = new AxisModelDefinition(6, MagnitudeThreshold),
				[(AxesType.X, PlotType.Contour)] = new AxisModelDefinition(6, MagnitudeThreshold),
				[(AxesType.Y, PlotType.Contour)] = new AxisModelDefinition(6, MagnitudeThreshold),
				[(AxesType.Z, PlotType.Contour)] = new AxisModelDefinition(6, MagnitudeThreshold),
			};

		/// <summary>
		/// A pair with no entry throws KeyNotFoundException.
		/// </summary>
		public AxisModelDefinition this[AxesType axis, PlotType plot] => _definitions[(axis, plot)];
	}
}
