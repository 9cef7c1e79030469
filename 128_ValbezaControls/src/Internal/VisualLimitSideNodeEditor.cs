using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;

using Wpf = Valbeza.Wpf.WpfUtils;

using Valbeza.Controls.Core;


namespace Valbeza.Controls.Internal
{
    // The editor calls the WPF helpers as Wpf.
    using Wpf = Valbeza.Wpf.WpfUtils;

    /// <summary>
    /// Limit/Sum/Product's upper and lower limits have several demands to
    /// support editing when they are markers, but also have to look clean,
    /// and render properly, even when the limits are operators. As such,
    /// we use two VisualNodes to represent this portion of the math node.
    /// The VisualLimitSideNode type provides everything we need to render
    /// the node in an appealing way. This type here simply extends that
    /// functionality to support editing.
    /// </summary>
    internal class VisualLimitSideNodeEditor : VisualMathNodeEditor<VisualLimitSideNode>
    {
        /// <summary>
        /// Changing it causes a redraw and copies the value onto the cloned symbol's Opacity.
        /// </summary>
        public static readonly DependencyProperty CaretOpacityProperty;

        private Caret _caret = new Caret();

        private RubberBandHighlighter _highlighter;
        /// <summary>
        /// Set only for non-placeholder nodes, so null means the caret-line path is in use.
        /// </summary>
        private VisualSymbolNode _limitSideSymbol;   // Includes the caret-sized '(' or ')' symbols.

        private static void OnCaretOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VisualLimitSideNodeEditor obj = (VisualLimitSideNodeEditor)d;
            obj.OnCaretOpacityChanged((double)e.NewValue);
        }

        static VisualLimitSideNodeEditor()
        {
            FrameworkPropertyMetadata fwMetadata = new FrameworkPropertyMetadata();
            fwMetadata.AffectsRender = true;

            fwMetadata.PropertyChangedCallback += new PropertyChangedCallback(OnCaretOpacityPropertyChanged);

            CaretOpacityProperty = DependencyProperty.Register("CaretOpacity", typeof(double),
                typeof(VisualLimitSideNodeEditor), fwMetadata);
        }

        protected override void UpdateCaretBlinking()
        {
            int timePeriod = 0;
            if (Blink)
            {
                timePeriod = this.GetCaretBlinkPeriod();
            }

            if (_limitSideSymbol != null)
            {
                Wpf.Blink(_limitSideSymbol, timePeriod);
            }
            else
            {
                Debug.Assert(_caret.Line != null);
                Wpf.Blink(_caret.Line, timePeriod);
            }
        }

        protected override void OnCaretColorChanged(System.Drawing.Color color)
        {
            UpdateSymbols();
        }

        private void OnCaretOpacityChanged(double d)
        {
            UpdateSymbols();
        }

        private void UpdateSymbols()
        {
            // In placeholder mode there is no symbol to recolour, so colour and opacity changes do
            // nothing.
            if (_limitSideSymbol != null)
            {
                Color drawColor = Wpf.GdiToWpf(this.GetCaretColor());
                _limitSideSymbol.MathFormat.FontColor = drawColor;
                _limitSideSymbol.Opacity = (double)GetValue(CaretOpacityProperty);
            }
        }

        /// <summary>
        /// Hides the base method and adds the opacity binding on top of the base bindings.
        /// </summary>
        private void BindToSettings()
        {
            base.BindToSettings();
            Wpf.BindToSetting(MathcadSettings.Instance, this, CaretOpacityProperty, "CaretHighlightOpacity");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public VisualLimitSideNodeEditor(VisualMathNode node, VisualMathRegionNode region) : base(node, region)
        {
            // The node stays hidden while the editor draws over its area.
            EditNode.Visibility = Visibility.Hidden;

            if (EditNode.IsPlaceholder)
            {
                // The highlight is attached to the region's root and covers only this node.
                _highlighter = new RubberBandHighlighter(region.RootNode as UIElement, new UIElement[] { node });
                _highlighter.CornerStyle = HighlightCornerStyle.Squared;
                Wpf.BindToSetting(MathcadSettings.Instance, _highlighter, RubberBandHighlighter.ColorProperty, "ScopeColor");
                Wpf.BindToSetting(MathcadSettings.Instance, _highlighter, RubberBandHighlighter.OpacityProperty, "ScopeOpacity");
                this.AddVisualChild(this._caret.Line);
            }
            else
            {
                // The node's child must be a VisualSymbolNode, or this cast throws. The clone is
                // drawn here in place of the hidden original.
                this._limitSideSymbol = ((VisualSymbolNode)EditNode.Child).Clone();
                this.AddVisualChild(this._limitSideSymbol);
            }

            BindToSettings();
        }


        #region WPF Overrides

        public override void Remove()
        {
            if (EditNode.IsPlaceholder)
            {
                // The highlighter was created only for placeholders, so the same test guards it.
                _highlighter.Remove();
            }

            EditNode.Visibility = Visibility.Visible;

            base.Remove();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (EditNode.IsPlaceholder)
            {
                Debug.Assert(this._caret.Line != null);
                _caret.Line.Measure(constraint);
            }
            else
            {
                Debug.Assert(this._limitSideSymbol != null);
                _limitSideSymbol.Measure(constraint);
            }

            // Measuring the child only prepares it; the size reported is the one from the base.
            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (EditNode.IsPlaceholder)
            {
                Debug.Assert(this._caret.Line != null);
                // BeginInit and EndInit group the four coordinate changes into one update.
                _caret.Line.BeginInit();
                // The line is vertical, at the right edge and of full height. For a final size of
                // 10 by 20, it runs from (10,0) to (10,20) and is arranged in an 11 by 20 rect.
                _caret.Line.X1 = finalSize.Width;
                _caret.Line.X2 = _caret.Line.X1;
                _caret.Line.Y1 = 0;
                _caret.Line.Y2 = finalSize.Height;
                _caret.Line.EndInit();

                // Slightly expand final width to account for line width to avoid issues with proper sizing.
                finalSize.Width += 1;
                _caret.Line.Arrange(new Rect(new Point(0, 0), finalSize));
            }
            else
            {
                Debug.Assert(this._limitSideSymbol != null);
                _limitSideSymbol.Arrange(new Rect(finalSize));
            }

            // In placeholder mode, the base receives the width widened by one.
            return base.ArrangeOverride(finalSize);
        }

        #endregion
    }
}
