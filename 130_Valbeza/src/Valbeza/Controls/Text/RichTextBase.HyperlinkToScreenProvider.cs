/*
 * Gives a position provider whose area is a small rectangle around a clicked text position in a
 * RichTextBox, not the whole box. The constructor computes that rectangle once, in the owner's
 * coordinates. It starts from the character rect, widens it along the line when it has zero width,
 * then grows or shrinks it in screen space to fit between the size constants scaled by the owner's
 * DPI. The IPositionProvider members offset incoming points by the rectangle's top-left and hand
 * them to the owner, so callers treat the rectangle like an element of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Valbeza.Wpf;

namespace Valbeza.Controls.Text
{
	partial class RichTextBase
	{
		protected class HyperlinkToScreenProvider : IPositionProvider
		{
			public HyperlinkToScreenProvider(RichTextBox owner, TextPointer clickedTextPosition)
			{
				_owner = owner;
				// _owner must already be assigned here, because GetRectAroundTextPosition reads it
				// for the DPI scale and the screen conversions.
				_clickInTextRect = GetRectAroundTextPosition(clickedTextPosition);
			}

			#region supporting clickInTextRect

			/// Supporting position restriction
			static readonly double MinimumWidth = 10;
			static readonly double MaximumWidth = 100;
			static readonly double MinimumHeight = 10;
			static readonly double MaximumHeight = 100;

			Rect GetRectAroundTextPosition(TextPointer clickedPosition)
			{
				var resolutionCorrection = _owner.DpiScaleForVisual();
				double minimumWidth = MinimumWidth * resolutionCorrection.Width;
				double maximumWidth = MaximumWidth * resolutionCorrection.Width;
				double minimumHeight = MinimumHeight * resolutionCorrection.Height;
				double maximumHeight = MaximumHeight * resolutionCorrection.Height;

				Rect result = clickedPosition.GetCharacterRect(clickedPosition.LogicalDirection);

				if (result.IsEmpty)
				{
					// A position with no layout gives a zero rect at the owner's origin, which the
					// inflation below turns into a minimum-size rect centred there.
					result = new Rect();
				}
				else
				{
					/// Values moved up as they will be constant.
					var reverseDirection = (clickedPosition.LogicalDirection == LogicalDirection.Backward)
						? LogicalDirection.Forward
						: LogicalDirection.Backward;
					// The walk stops at the start of the current line when going backward, or at
					// the start of the next line when going forward. If no such line start exists,
					// it stops at the document start or end.
					var endOfLine = (clickedPosition.LogicalDirection == LogicalDirection.Backward)
						? clickedPosition.GetLineStartPosition(0) ?? clickedPosition.DocumentStart
						: clickedPosition.GetLineStartPosition(+1) ?? clickedPosition.DocumentEnd
						;

					TextPointer walker = clickedPosition;

					// Caret positions often give a zero-width rect, so each next insertion
					// position's rect is unioned in until the result has width or the line
					// boundary is reached.
					while (result.Width.IsEqualTo(0) && walker.CompareTo(endOfLine) != 0)
					{
						walker = walker.GetNextInsertionPosition(clickedPosition.LogicalDirection);
						if (walker == null)
							break; /// At document end

						// At the boundary itself the rect is taken facing back toward the click,
						// so it belongs to the same line rather than the following one.
						var dirAtWalker = walker.CompareTo(endOfLine) != 0
							? clickedPosition.LogicalDirection
							: reverseDirection
							;

						result.Union(walker.GetCharacterRect(dirAtWalker));
					}
				}

				/// Convert to screen coordinates
				var clickInTextScreenRect = new Rect(
					_owner.PointToScreen(result.TopLeft),
					_owner.PointToScreen(result.BottomRight)
					);

				var expandHeight = ComputeExtend(clickInTextScreenRect.Height, minimumHeight, maximumHeight);
				var expandWidth = ComputeExtend(clickInTextScreenRect.Width, minimumWidth, maximumWidth);

				// A negative extend shrinks the rect, so Inflate clamps the size in both
				// directions.
				clickInTextScreenRect.Inflate(expandWidth, expandHeight);

				return new Rect(
					_owner.PointFromScreen(clickInTextScreenRect.TopLeft),
					_owner.PointFromScreen(clickInTextScreenRect.BottomRight)
					);
			}

			/// <summary>
			/// Returns half the distance to the nearest limit, since Inflate applies it to each
			/// side. For example, a height of 4 with minimum 10 gives 3, and the height becomes 10.
			/// A width of 150 with maximum 100 gives -25, and the width becomes 100. Sizes within
			/// the limits give 0.
			/// </summary>
			static double ComputeExtend(double value, double minRestriction, double maxRestriction)
			{
				return (
					(value < minRestriction) ? minRestriction - value
					: (value > maxRestriction) ? maxRestriction - value
					: 0
					) / 2.0;
			}

			#endregion

			#region implementation of IPositionProvider

			/// <summary>
			/// The point is offset by the rectangle's top-left, so (0,0) means the rectangle's
			/// corner rather than the owner's.
			/// </summary>
			public Point TranslatePoint(
				Point point,
				UIElement relativeTo
				)
			{
				var translatedPoint = new Point(point.X, point.Y);
				translatedPoint.Offset(_clickInTextRect.Left, _clickInTextRect.Top);
				return _owner.TranslatePoint(translatedPoint, relativeTo);
			}

			public Point PointToScreen(
				Point point
				)
			{
				var translatedPoint = new Point(point.X, point.Y);
				translatedPoint.Offset(_clickInTextRect.Left, _clickInTextRect.Top);
				return _owner.PointToScreen(translatedPoint);
			}

			/// <summary>
			/// Height and width are those of the clamped rectangle, not of the owner.
			/// </summary>
			public double ActualHeight => _clickInTextRect.Height;

			public double ActualWidth => _clickInTextRect.Width;

			public bool IsVisible => _owner.IsVisible;

			#endregion

			readonly RichTextBox _owner;
			readonly Rect _clickInTextRect;
		}
	}
}
