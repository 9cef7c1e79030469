/*
 * Draws an empty placeholder as a small box half the width and half the height of an "x" in the
 * current font, with its bottom on the x's baseline. The box colour follows the ScopeColor setting
 * through a one-way binding on PlaceholderColor, whose change callback rebuilds the stroke and
 * fill brushes that OnRender uses. Each static measure rebuilds the formatted "x" and the box
 * rectangle, and the baselines come from the font's run.
 */
using System;

using System.Windows;

using FormattedText = System.Windows.Media.FormattedText;
using Color = System.Drawing.Color;

using System.Windows.Media;

using Visibility=System.Windows.Visibility;

using Visual=System.Windows.Media.Visual;
using Valbeza.Controls.Core;
using Valbeza.Wpf;
using Valbeza.EquationEditor.View;
using ExtendedFont=Valbeza.Controls.Core.ExtendedFont;
using IVisualNode=Valbeza.EquationEditor.View.IVisualNode;

namespace Valbeza.Controls.Internal
{
	internal class VisualPlaceholderNode : VisualMathNode, IVisualPlaceholderNode, IGeometryProvider
	{
		public static DependencyProperty PlaceholderColorProperty;

		#region Static Constructor responsible to setup callback functions of dependent properties
		static VisualPlaceholderNode()
		{
		    // AffectsRender plus the callback means a colour change rebuilds the brushes and then
		    // redraws.
		    PlaceholderColorProperty = DependencyProperty.Register("PlaceholderColor", typeof(Color), typeof(VisualPlaceholderNode), new FrameworkPropertyMetadata(default(Color), FrameworkPropertyMetadataOptions.AffectsRender, OnPlaceholderColorPropertyChanged));
		}
		
		static void OnPlaceholderColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((VisualPlaceholderNode) d).OnPlaceholderColorChanged((Color) e.NewValue);
		}

		#endregion

		System.Windows.Shapes.Rectangle _placeholderBox = new System.Windows.Shapes.Rectangle();

		FormattedText _char;
		Brush _strokeBrush;
		Brush _fillBrush;
		Rect _placeholderRect;

		public VisualPlaceholderNode()
		{
			MathFormat.IsItalic = true;
			UpdateText();

			// One-way binding from the ScopeColor setting; each change reaches
			// OnPlaceholderColorChanged.
			var binding = new System.Windows.Data.Binding("ScopeColor");
			binding.Source = MathcadSettings.Instance;
			binding.Mode = System.Windows.Data.BindingMode.OneWay;

			System.Windows.Data.BindingOperations.SetBinding(this, PlaceholderColorProperty, binding);
		}

		/// <summary>
		/// Rebuilds the "x" and the box on each static measure so font changes are picked up; the
		/// alignment point sits at half the x's baseline.
		/// </summary>
		protected override Size MeasureStaticLayout(Size availableSize)
		{
			BuildPlaceholderBox();

			_placeholderBox.Measure(PlaceHolderBoxSize);

			_alignmentPoint = new Point(0, _char.Baseline/2);

			return PlaceHolderSize;
		}
		internal static FormattedText CreateFormattedCharPlaceholder(Typeface fontTypeface, double fontSize, Brush foreground, DpiScale dpiScale)
		{
			return new System.Windows.Media.FormattedText("x", System.Globalization.CultureInfo.CurrentUICulture,
												 System.Windows.FlowDirection.LeftToRight, fontTypeface,
												 fontSize, foreground, dpiScale.PixelsPerDip); //needed for WPF
		}
		private void BuildPlaceholderBox()
		{
			_char = CreateFormattedCharPlaceholder(Font.FontTypeface,
				Font.FontSize, Font.Foreground, VisualTreeHelper.GetDpi(this));
			// The rectangle is detached before being attached again, so repeated measures do not
			// add it twice.
			if (_placeholderBox != null)
			{
				RemoveVisualChild(_placeholderBox);
			}

			// Example: an "x" 10 wide and 20 tall with baseline 16 gives a 5×10 box at (0, 6); x
			// is 0 because PlaceHolderSize is as wide as the box.
			_placeholderRect = new Rect(
							new Point(PlaceHolderSize.Width / 2 - PlaceHolderBoxSize.Width / 2,
									   _char.Baseline - PlaceHolderBoxSize.Height), PlaceHolderBoxSize);

			AddVisualChild(_placeholderBox);
		}
		private void UpdateText()
		{

		}
		protected override void OnRender(DrawingContext dc)
		{
			base.OnRender(dc);

			// The box is drawn here with a 1-unit stroke, using the brushes from the colour
			// callback.
			dc.DrawRectangle(_fillBrush, new Pen(_strokeBrush, 1), _placeholderRect);

		}
		public Size PlaceHolderBoxSize
		{
			get
			{
				return new Size(_char.Width/2, _char.Height/2);
			}
		}
		public Size PlaceHolderSize
		{
			get
			{
				return new Size(PlaceHolderBoxSize.Width, _char.Height);
			}
		}
		public Geometry Geometry
		{
			get
			{
				return new RectangleGeometry(_placeholderRect);
			}
		}
		void OnPlaceholderColorChanged(Color color)
		{
			// Stroke is opaque and fill 60% opaque, both from the same colour.
			_strokeBrush = WpfUtils.CreateSolidWpfBrush(color);
			_strokeBrush.Opacity = 1;
			_fillBrush = WpfUtils.CreateSolidWpfBrush(color);
			_fillBrush.Opacity = 0.6;

		}

		public override double TextBaselineY
		{
			get
			{
				return Font.n_Run.BaselineOrigin.Y;
			}
		}

		public override double EffectiveBaselineY
		{ 
			get
			{
				return TextBaselineY;
			}
		}

		public override double EffectiveScriptBaselineY
		{ 
			get
			{
				// The script baseline sits the run's ink height above the text baseline.
				return EffectiveBaselineY - ExtendedFont.SafeComputeInkBoundingBox(Font.n_Run).Height;
			}
		}

		protected override void OnShowOperatorOnlyWhenActiveChanged(bool value)
		{
			// When true, Opacity follows this element's ActiveElementOpacity value.
			if (value)
			{
				System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
				binding.Source = this;
				binding.Path = new System.Windows.PropertyPath(EquationControl.ActiveElementOpacityProperty);
				SetBinding(OpacityProperty, binding);
			}
		}

		internal override HitTestResult GetNodeAtPoint(Point hitPoint)
		{
			// Any point resolves to the placeholder itself, heading Down.
			return new VisualMathNodeHitTestResult(this, Direction.Down, Direction.Down, hitPoint);
		}
	}
}
