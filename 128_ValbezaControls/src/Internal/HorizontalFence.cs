/*
 * Draws a fence laid out horizontally and sizes it to span its content; with reverseCoordinates
 * the glyphs are rotated by -90 degrees. After components are formatted, UpdateSizeProperties
 * works out each piece's usable size with its glyph gaps removed. MeasureOverride uses those sizes
 * to pick how many segments to use. OnRender draws that many, clipping the last middle piece so
 * the right end sits flush. A stretchable fence that is not composable instead fills the width by
 * tiling one glyph, padded above and below by VerticalMargin.
 */
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Internal {
	internal class HorizontalFence:Fence {
		public static DependencyProperty VerticalMarginProperty;

		static HorizontalFence() {
			FrameworkPropertyMetadata md = new FrameworkPropertyMetadata();
			md.DefaultValue = 0.0;
			// Changing the margin re-measures both this element and its parent, since it changes
			// the fence's height.
			md.AffectsMeasure = true;
			md.AffectsParentMeasure = true;

			VerticalMarginProperty =
				DependencyProperty.Register("VerticalMargin", typeof(double),
											typeof(HorizontalFence), md);
		}
		private HorizontalFence() {}
		public HorizontalFence(char fenceChar): this(new char[] { fenceChar }) {}
		public HorizontalFence(char fenceChar, bool stretchable, bool reverseCoordinates):
		this(new char[] { fenceChar }, stretchable, reverseCoordinates) {}
		public HorizontalFence(char[] componentChars): this(componentChars, true, false) {}
		public HorizontalFence(char[] componentChars, bool stretchable, bool reverseCoordinates):
		base(componentChars) {
			_stretchable = stretchable;
			_reverseCoordinates = reverseCoordinates;
			UpdateSizeProperties();
		}

		public FormattedText Left {get {return First;}}
		public FormattedText Right {get {return Last;}}
		GlyphGap LeftGap {get {return _fgap;}}
		GlyphGap MiddleGap {get {return _mgap;}}
		GlyphGap RightGap {get {return _lgap;}}
		GlyphGap SingleGap {get {return _sgap;}}
		Size LeftSize {get; set;}
		Size MiddleSize {get; set;}
		Size RightSize {get; set;}
		Size SingleSize {get; set;}

		#region IRenderElement Members
		public override Rect ScreenInkBounds { get { return ScreenBounds; } }
		public override Geometry Geometry {
			get {
				double w = 0;
				// The reported height is the glyph's ink height, taken from its bounds width when
				// the glyph is drawn rotated.
				if(!_geometry.IsEmpty()) {
					if(_reverseCoordinates) {
						w = _geometry.Bounds.Width;
					} else {
						w = _geometry.Bounds.Height;
					}
				}
				return new RectangleGeometry(new Rect(
				                               0.0, VerticalMargin, RenderSize.Width, w));
			}
		}
		#endregion

		public double VerticalMargin {get {return (double)GetValue(VerticalMarginProperty);}}

		public override double TextBaselineY {
			get {
				// Returns the baseline of the glyph used for tiling, or 0 when that component is
				// absent.
				if(_components[3] != null) {
					return _components[3].Baseline;
				}
				return 0;
			}
		}
		public override double EffectiveBaselineY { get { return 0; } }
		public override double EffectiveScriptBaselineY { get { return 0; } }

		#region Implementation
		void UpdateSizeProperties() {
			// In rotated mode the glyph's extent becomes the horizontal size and its Top and
			// Bottom gaps become the horizontal bearings. Its width becomes the height.
			if(!_reverseCoordinates) {
				SingleSize = new Size(
					Single.Width - (SingleGap.Left + SingleGap.Right), Single.Extent);
			} else {
				SingleSize = new Size(
					Single.Extent - (SingleGap.Top + SingleGap.Bottom), Single.Width);
			}
			if(IsComposable) {
				if(!_reverseCoordinates) {
					LeftSize = new Size(
						double.IsPositiveInfinity(LeftGap.Left) ? 0 : Left.Width - (LeftGap.Left + LeftGap.Right),
                         Left.Extent);
					MiddleSize = new Size(
						Middle.Width - (MiddleGap.Left + MiddleGap.Right), Middle.Extent);
					RightSize = new Size(
						double.IsPositiveInfinity(RightGap.Left) ? 0 : Right.Width - (RightGap.Left + RightGap.Right),
                         Right.Extent);
				} else {
					LeftSize = new Size(
						double.IsPositiveInfinity(LeftGap.Top) ? 0 : Left.Extent - (LeftGap.Top + LeftGap.Bottom),
                         Left.Width);
					MiddleSize = new Size(
						Middle.Extent - (MiddleGap.Top + MiddleGap.Bottom), Middle.Width);
					RightSize = new Size(
						double.IsPositiveInfinity(RightGap.Top) ? 0 : Right.Extent - (RightGap.Top + RightGap.Bottom),
                         Right.Width);
				}
			}
		}

		protected override void ReformatComponents() {
			base.ReformatComponents();
			// Sizes depend on the freshly formatted glyphs, so they are recomputed after every
			// reformat.
			UpdateSizeProperties();
		}

		protected override Size MeasureOverride(Size constraint) {
			if(!_isFormatValid) {
				ReformatComponents();
			}
			if(!IsComposable && _stretchable) {
				// Takes all the offered width up to 9999, and a height equal to the ink height
				// plus the margin on each side.
				double h = _geometry.IsEmpty() ? 0 : _geometry.Bounds.Height;
				return new Size(System.Math.Min(9999, constraint.Width),
				                h + VerticalMargin * 2);
			}
			double widthNeeded = ContentSize.Width;
			Size res;
			// Example: single 8, left 5, right 5, middle 4. Content 9 fits the two ends alone
			// (width 10). Content 20 needs ceil((20 - 10) / 4) = 3 middles, giving five segments
			// and width 20.
			if(IsComposable && widthNeeded > SingleSize.Width) {
				if(widthNeeded <= LeftSize.Width + RightSize.Width) {
					_nSegmentsToUse = 2;
					res = new Size(LeftSize.Width + RightSize.Width,
					               System.Math.Max(LeftSize.Height, RightSize.Height));
				} else {
					//  horizontal measurement is valid for both vertical and horizontal fence
					double maxHeight;
					if(!_reverseCoordinates) {
						maxHeight = System.Math.Max(
							Left.Height, System.Math.Max(Middle.Height, Right.Height));
					} else {
						maxHeight = System.Math.Max(
							Left.Width, System.Math.Max(Middle.Width, Right.Width));
					}
					int nMiddle = (int) System.Math.Ceiling(
						(ContentSize.Width - (LeftSize.Width + RightSize.Width)) / MiddleSize.Width);
					_nSegmentsToUse = 2 + nMiddle;
					res = new Size(ContentSize.Width, maxHeight);
				}
			} else {
				_nSegmentsToUse = 1;
				res = SingleSize;
			}
			FireMeasureOverideCompleted();
			return res;
		}

		protected override void OnRender(DrawingContext dc) {
			if(_components[0] == null && _stretchable) {
				dc.PushClip(new RectangleGeometry(new Rect(new Point(0, 0), RenderSize)));
				Size inkSize = RenderSize;
				// Example: a width of 50 with a 12-wide glyph gives 5 copies, and the clip pushed
				// above trims the copy that runs to 60.
				int nRepeats = (int) System.Math.Ceiling(inkSize.Width / _components[3].Width);
				double clipOffset = _geometry.IsEmpty() ? 0 : _geometry.Bounds.Top;
				for(int i = 0; i < nRepeats; i++) {
					// Subtracting the ink top places the visible ink, rather than the glyph's full
					// box, at VerticalMargin.
					dc.DrawText(_components[3], new Point(i * _components[3].Width, VerticalMargin - clipOffset));
				}
				dc.Pop();
			} else {	//  render as horizontal line
				Point loc = new Point(0, 0);
				if(_nSegmentsToUse <= 1) {
					DrawAndIncrementX(dc, Single, SingleGap, ref loc);
				} else if(_nSegmentsToUse == 2) {
					if(LeftSize.Width != 0) {
						DrawAndIncrementX(dc, Left, LeftGap, ref loc);
					}
					if(RightSize.Width != 0) {
						DrawAndIncrementX(dc, Right, RightGap, ref loc);
					}
				} else {
					if(LeftSize.Width != 0) {
						DrawAndIncrementX(dc, Left, LeftGap, ref loc);
					}
					// Starting at 3 draws nMiddle - 1 full middles, and the last middle is drawn
					// below under a clip. With five segments that is two full pieces and one
					// clipped.
					for(int i = 3; i < _nSegmentsToUse; i++) {
						DrawAndIncrementX(dc, Middle, MiddleGap, ref loc);
					}
					//  clip the last middle segment to the space left before the right end
					double pushedX = RenderSize.Width - loc.X - RightSize.Width;
					Rect clip = new Rect(loc.X, 0, pushedX, RenderSize.Height);
					dc.PushClip(new RectangleGeometry(clip));
					DrawAndIncrementX(dc, Middle, MiddleGap, ref loc);
					dc.Pop();
					// The right end is anchored to the right edge rather than following the
					// clipped middle's advance.
					loc.X = RenderSize.Width - RightSize.Width;
					if(RightSize.Width != 0) {
						DrawAndIncrementX(dc, Right, RightGap, ref loc);
					}
				}
			}
		}

		void DrawAndIncrementX(DrawingContext dc, FormattedText text, GlyphGap gap, ref Point loc) {
			if(!_reverseCoordinates) {
				// Backing up by the leading gap and advancing by width minus the trailing gap
				// makes neighbouring glyphs' ink touch with no bearing space between them.
				loc.X -= gap.Left;
				dc.DrawText(text, loc);
				loc.X += text.Width - gap.Right;
			} else {
				loc.X -= gap.Top;
				DrawRotatedText(dc, text, loc);
				loc.X += text.Extent - gap.Bottom;
			}
		}

		static void DrawRotatedText(DrawingContext dc, FormattedText text, Point loc) {
			Matrix m = Matrix.Identity;
			// Moves loc to the origin, rotates, then shifts down by the text width so the rotated
			// glyph fills the band from loc.Y to loc.Y plus its width instead of lying above loc.
			// The last translate moves it back to loc.
			m.Translate(-loc.X, -loc.Y);
			m.Rotate(-90);
			m.Translate(0, text.Width);
			m.Translate(loc.X, loc.Y);
			dc.PushTransform(new MatrixTransform(m));
			dc.DrawText(text, loc);
			dc.Pop();
		}
		#endregion Rendering

		/// <summary>
		/// A fence yields no node for hit testing.
		/// </summary>
		internal override HitTestResult GetNodeAtPoint(Point hitPoint) {return null;}

		public override object  Clone() {
			HorizontalFence res = new HorizontalFence();
			Clone(res);
			// The size properties are auto-properties of this class, so they are copied here after
			// the base Clone(res) call.
			res.SingleSize = SingleSize;
			res.LeftSize = LeftSize;
			res.MiddleSize = MiddleSize;
			res.RightSize = RightSize;
			return res;
		}

		public static HorizontalFence CreateLowerAngleBracket() {
			// A single angle-bracket glyph drawn on its side and not stretchable.
			return new HorizontalFence('⟨', false, true);
		}

		public static HorizontalFence CreateUpperAngleBracket() {
			return new HorizontalFence('⟩', false, true);
		}

		public static HorizontalFence CreateRightwardsArrow() {
			return new HorizontalFence(new[] { ' ', '―', '→', '→' });
		}
	}
}
