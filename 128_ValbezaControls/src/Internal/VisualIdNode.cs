/*
 * Displays an identifier as a single text span child and exposes the metrics an editor needs to
 * place a caret inside it. Assigning NodeInfo rebuilds that child: it clears Children, applies any
 * label formatting to MathFormat, then adds a VisualTextSpan whose inlines come from the
 * identifier's formatted text. Baselines, caret heights and offsets, character widths and layout
 * all read that first child, and each returns zero, an empty list or an empty size when there is
 * none. Hit testing resolves to this node itself with no insertion direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza.Controls.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valbeza.EquationEditor.View;
using Valbeza.Controls;
using Valbeza.Controls.Internal;
using Valbeza.EquationEditor.Tree;
using Size = System.Windows.Size;

namespace Valbeza.Controls.Internal
{
    internal class VisualIdNode : VisualMathNode, EquationEditor.View.IVisualIdNode
    {
        public FormattedString Identifier
        {
            get { return ((IdentifierNodeInfo)NodeInfo).Value; }
        }

        public IdLabels? IdLabel => ((IdentifierNodeInfo)this.NodeInfo).IdLabelForDisplay;

        /// <summary>
        /// Per-glyph advance widths of the displayed text, which the editor sums to turn a glyph
        /// index into an x offset; a fresh empty list comes back when there is no child or the
        /// child is not IVisualText.
        /// </summary>
        public IList<double> CharacterWidths
        {
            get
            {
                if( Children.Count == 0 )
                    return new List<double>();
                var visualText = Children[0] as IVisualText;
                return visualText == null ? new List<double>() : visualText.CharacterWidths;
            }
        }

        public override INodeInfo NodeInfo
        {
            get => base.NodeInfo;
            // Italic is set before the children are rebuilt so it is the default; the label
            // formatting applied during the rebuild may then override it.
            set
            {
                base.NodeInfo = value;
                MathFormat.IsItalic = true;
                this.CreateVisualChildren();
            }
        }

        /// <summary>
        /// Maps the identifier's label to a font from the LabeledIdFormat attached property and
        /// copies bold, italic, underline and colour into MathFormat. With no label or None, the
        /// identifier is italic; when the dictionary is missing or has no entry for the label,
        /// MathFormat is left unchanged.
        /// </summary>
        private void SetMathFormatPropertiesFromLabelFormat()
        {
            if( NodeInfo == null )
                return;

            var idLabel = this.IdLabel;
            if( idLabel is null || idLabel == IdLabels.None )
            {
                MathFormat.IsItalic = true;
                return;
            }

            // Get the label format and apply it to the math format.
            var formatDictionary = (IDictionary<IdLabels, ExtendedFont>)GetValue(AttachedProperties.LabeledIdFormatProperty);
            if(formatDictionary == null || !formatDictionary.TryGetValue( idLabel.Value, out ExtendedFont limitFormat ) )
                return;

            // Bold only when the weight is exactly Bold, so weights such as SemiBold count as not
            // bold.
            MathFormat.IsBold = limitFormat.FontWeight == FontWeights.Bold;
            MathFormat.IsItalic = limitFormat.FontStyle == FontStyles.Italic;
            // Underline only when the decoration collection matches the Underline collection
            // element by element; any other decoration mix clears it.
            MathFormat.IsUnderline = limitFormat.TextDecorations.SequenceEqual(TextDecorations.Underline);

            // When the override-label-color setting is on, the label colour is not applied.
            // Otherwise the foreground must be a SolidColorBrush, since the cast throws for any
            // other brush type.
            var overrideColor = EquationControl.GetOverrideLabelColor(this);
            if ( !overrideColor )
                MathFormat.FontColor = ((System.Windows.Media.SolidColorBrush)limitFormat.Foreground).Color;
        }

        public override double TextBaselineY =>
            Children.Count == 0 ? 0 : ((IVisualText)Children[0]).Baseline;

        public override double EffectiveBaselineY => TextBaselineY;

        public override double EffectiveScriptBaselineY =>
            Children.Count == 0 ? 0 : ((IVisualText)Children[0]).SuperscriptBaseline;

        /// <summary>
        /// Full caret height for normal insertion: font size times the em-relative glyph height,
        /// e.g. size 20 with height 1.2 gives 24.
        /// </summary>
        public double CaretNormalHeight
        {
            get
            {
                if( Children.Count == 0 )
                    return 0;
                var font = ((VisualTextSpan)Children[0]).Font;
                return font.FontSize * font.GlyphTypeface.Height;
            }
        }

        /// <summary>
        /// Caret top for normal insertion, placing the caret so its baseline lines up with the text
        /// baseline: e.g. baseline 18 with size 20 and em baseline 0.8 gives 18 - 16 = 2.
        /// </summary>
        public double CaretNormalOffset
        {
            get
            {
                if ( Children.Count == 0 )
                    return 0;
                var font = ((VisualTextSpan)Children[0]).Font;
                var lineOffset = font.FontSize * font.GlyphTypeface.Baseline;
                return EffectiveBaselineY - lineOffset;
            }
        }

        /// <summary>
        /// Same as the normal caret height but computed from the span's smaller subscript font.
        /// </summary>
        public double CaretSubscriptHeight
        {
            get
            {
                if ( Children.Count == 0 )
                    return 0;
                var subFont = ((VisualTextSpan)Children[0]).GetSubscriptFont();
                return subFont.FontSize * subFont.GlyphTypeface.Height;
            }
        }

        /// <summary>
        /// Caret top for subscript insertion, aligning the subscript font's baseline with the
        /// span's subscript baseline rather than the main text baseline.
        /// </summary>
        public double CaretSubscriptOffset
        {
            get
            {
                if ( Children.Count == 0 )
                    return 0;
                var vtc = ((VisualTextSpan)Children[0]);
                var subFont = vtc.GetSubscriptFont();
                var lineOffset = subFont.FontSize * subFont.GlyphTypeface.Baseline;
                return vtc.SubscriptBaseline - lineOffset;
            }
        }

        /// <summary>
        /// Re-measures with unlimited space and maps the top-left and bottom-right corners to
        /// screen coordinates; an empty measure returns an empty rect at the origin without calling
        /// PointToScreen, which needs the node to be attached to a presentation source.
        /// </summary>
        public override Rect ScreenInkBounds
        {
            get
            {
                var size = MeasureStaticLayout(new Size(double.PositiveInfinity, double.PositiveInfinity));
                if( size == new Size(0, 0) )
                    return new Rect(0, 0, 0, 0);
                var p1 = PointToScreen(new Point(0, 0));
                var p2 = PointToScreen(new Point(size.Width, size.Height));
                return new Rect(p1, p2);
            }
        }

        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            return new VisualMathNodeHitTestResult(this, Direction.None, Direction.None, hitPoint);
        }

        protected override Size MeasureStaticLayout(Size availableSize)
        {
            if( Children.Count == 0 )
                return new Size(0, 0);

            Children[0].Measure(availableSize);
            return Children[0].DesiredSize;
        }

        /// <summary>
        /// Returns DesiredSize from the last measure rather than finalSize, so the node never takes
        /// more room than its text asked for.
        /// </summary>
        protected override Size ArrangeStaticLayout(Size finalSize)
        {
            if( Children.Count == 0 )
                return new Size(0, 0);

            Children[0].Arrange(new Rect(finalSize));
            return DesiredSize;
        }

        /// <summary>
        /// Clearing first keeps exactly one child, which every metric above reads as Children[0].
        /// </summary>
        private void CreateVisualChildren()
        {
            if( NodeInfo == null )
                return;

            Children.Clear();

            SetMathFormatPropertiesFromLabelFormat();

            VisualTextSpan visualText = new VisualTextSpan();
            Children.Add(visualText);

            visualText.Inlines = this.Identifier.WpfTextBlock.Inlines;
        }

        protected ExtendedFont GetDisplayFont()
        {
            return this.Font;
        }

        /// <summary>
        /// Explicit interface members forward to FrameworkElement's Loaded event and IsLoaded flag
        /// so callers through IVisualNode see the WPF values.
        /// </summary>
        event RoutedEventHandler IVisualNode.Loaded
        {
            add => base.Loaded += value;
            remove => base.Loaded -= value;
        }

        bool IVisualNode.IsLoaded => base.IsLoaded;
    }
}
