/*
 * Resize grip for a lower corner of a region. DockSide Left selects the lower-left corner and
 * anything else the lower-right. It sets the cursor and part name, mirrors the glyph, and places
 * the grip on the region's border.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Core
{
	/// <summary>
	/// Lower corner resizing control.
	/// </summary>
	public class CornerResizeGrip : ResizeGrip
	{
		/// <summary>
		/// The part names let a template or lookup find the grip by corner; non-Left values are
		/// treated as right.
		/// </summary>
		protected override void DockSideChanged(DependencyPropertyChangedEventArgs args)
		{
			DebugTools.DevAssert(args.NewValue is Dock);
			var newValue = (Dock)args.NewValue;
			if (newValue == Dock.Left)
			{
				Cursor = Cursors.SizeNESW;
				Name = "PART_BottomLeftResizeGrip";
			}
			else
			{
				DebugTools.DevAssert(newValue == Dock.Right);
				Cursor = Cursors.SizeNWSE;
				Name = "PART_BottomRightResizeGrip";
			}
		}

		/// <summary>
		/// Returns the bounding geometry shape of the thumb visual.
		/// </summary>
		protected override Geometry DefiningGeometry
		{
			get
			{
				// Three 2x2 squares meeting at the origin form the glyph; DockSide Left mirrors it
				// across the vertical axis.
				var vertical = new RectangleGeometry(new Rect(-1, -4, 2, 2));
				var horizontal = new RectangleGeometry(new Rect(-1, -1, 2, 2));
				var line = new RectangleGeometry(new Rect(-4, -1, 2, 2));
				var path = new CombinedGeometry(GeometryCombineMode.Union, line, new CombinedGeometry(GeometryCombineMode.Union, vertical, horizontal));
				if (DockSide == Dock.Left)
				{
					path.Transform = new ScaleTransform(-1, 1);
				}

				return path;
			}
		}

		protected override Rect GetBoundingRect()
		{
			// The transform is identity unless Left, giving (-6,-6,9,9) on the right and the
			// mirror (-3,-6,9,9) on the left.
			return DefiningGeometry.Transform.TransformBounds(new Rect(-6, -6, 9, 9));
		}

		public override Point GetLocation(Rect regionBorderBoundingRect, double gripThickness)
		{
			// A DockSide that is neither Left nor Right leaves the location at (0,0).
			double x = 0;
			double y = 0;

			switch (DockSide)
			{
				case Dock.Left:
					// lower left
					x = regionBorderBoundingRect.Left + gripThickness / 2;
					// Left 10, Bottom 100, thickness 4 places the lower-left grip at (12,98).
					y = regionBorderBoundingRect.Bottom - gripThickness / 2;
					break;

				case Dock.Right:
					// lower right
					x = regionBorderBoundingRect.Right - gripThickness / 2;
					y = regionBorderBoundingRect.Bottom - gripThickness / 2;
					break;

				default:
					DebugTools.DevAssert(false);
					break;
			}

			var pt = new Point(x, y);
			return pt;
		}
	}
}
