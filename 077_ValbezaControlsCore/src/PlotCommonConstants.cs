using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Valbeza.Controls.Core
{
	/// <summary>
	/// Values shared by the plots (067) and the converter of legacy plots (106): default grid
	/// colour, minimal graph size, the five line thicknesses, and the 3D camera. The 3D plot's
	/// logical space has Z up; its visual (WPF) space has Y up.
	/// </summary>
	public static class PlotCommonConstants
	{
		public enum PlotLineTicknessType
		{
			ExceedinglyThin,
			ExtraThin,
			Medium,
			ExtraThick,
			ExceedinglyThick
		}

		public const string GridlinesDefaultColorHex = "#FFD3D3D3";
		public static readonly Color DefaultGridLineColor = (Color)ColorConverter.ConvertFromString(GridlinesDefaultColorHex);

		public const double PlotsGraphMinWidth = 100.0;
		public const double PlotsGraphMinHeight = 100.0;

		public static double GetPlotLineThickness(PlotLineTicknessType ticknessType)
		{
			switch (ticknessType)
			{
				case PlotLineTicknessType.ExceedinglyThin:
					return 0.5;
				case PlotLineTicknessType.ExtraThin:
					return 1.0;
				case PlotLineTicknessType.Medium:
					return 2.0;
				case PlotLineTicknessType.ExtraThick:
					return 4.0;
				default:
					return 6.0;
			}
		}

		// The camera looks from its position at the origin, with Y up.
		public static readonly Point3D Plot3DCameraPosition = new Point3D(0.0, 0.0, 10.0);
		public static readonly Vector3D Plot3DCameraLookDirection = new Vector3D(0.0, 0.0, -10.0);
		public static readonly Vector3D Plot3DCameraUpDirection = new Vector3D(0.0, 1.0, 0.0);

		// Logical Z becomes visual Y, and back.
		public static readonly Transform3D Plot3DLogicalToVisualTransform = Frozen(new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(1.0, 0.0, 0.0), -90.0)));
		public static readonly Transform3D Plot3DVisualToLogicalTransform = Frozen(new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(1.0, 0.0, 0.0), 90.0)));

		private static Transform3D Frozen(Transform3D transform)
		{
			transform.Freeze();
			return transform;
		}
	}
}
