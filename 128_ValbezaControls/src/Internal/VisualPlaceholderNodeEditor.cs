/*
 * Adorner that edits a placeholder. It hides the node's own box, draws a squared highlighter
 * around it in the scope colour and opacity, and draws a vertical caret line on the left or right
 * edge depending on Direction. Remove restores the node's visibility and detaches the highlighter.
 */
using System.Collections.Generic;

using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;

using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;
using Color = System.Drawing.Color;


using Valbeza.Wpf;
namespace Valbeza.Controls.Internal
{
	internal class VisualPlaceholderNodeEditor : VisualMathNodeEditor<VisualPlaceholderNode>, IVisualPlaceholderNodeEditor
	{
		#region Dependency Properties
		public static DependencyProperty DirectionProperty;
		#endregion

		#region Static Constructors

		static VisualPlaceholderNodeEditor()
		{
			// Direction affects arrange because it decides which edge carries the caret; the
			// default Down puts it on the right.
			DirectionProperty = DependencyProperty.Register("Direction", typeof(Direction), typeof(VisualPlaceholderNodeEditor),
				new FrameworkPropertyMetadata(Direction.Down, FrameworkPropertyMetadataOptions.AffectsArrange));
		}

		#endregion

		private RubberBandHighlighter _highlighter;
		private Caret _caret = new Caret();

		public VisualPlaceholderNodeEditor(VisualMathNode node, VisualMathRegionNode region)
			: base(node, region)
		{
			// Hide editing node's uninitialized color box
			EditNode.Visibility = Visibility.Hidden;


			// Bind to passed mouse over element
			_highlighter = new RubberBandHighlighter(region.RootNode as UIElement, node);
			// The highlighter is attached to the region's root element and tracks the placeholder
			// node.
			_highlighter.CornerStyle = HighlightCornerStyle.Squared;
			WpfUtils.BindToSetting(MathcadSettings.Instance, _highlighter, RubberBandHighlighter.ColorProperty, "ScopeColor");
			WpfUtils.BindToSetting(MathcadSettings.Instance, _highlighter, OpacityProperty, "ScopeOpacity");

			AddVisualChild(_caret.Line);
		}

		public Direction Direction
		{
			get
			{
				return (Direction)GetValue(DirectionProperty);
			}
			set
			{
				SetValue(DirectionProperty, value);
			}
		}

		public override void Remove()
		{
			// Restore the visibility back to default
			VisualPlaceholderNode placeholderNode = EditNode;

			// A parent with custom operator visibility decides the restored value; otherwise the
			// node becomes plain Visible.
			IVisualBinaryOperatorNodeWithCustomVisibility visualOperatorNode = placeholderNode.Parent
				as IVisualBinaryOperatorNodeWithCustomVisibility;
			placeholderNode.Visibility =
				visualOperatorNode != null ? visualOperatorNode.CustomOperatorVisibility : Visibility.Visible;

			_highlighter.Remove();

			// Remove node according to base class implementation
			base.Remove();
		}

		protected override void OnCaretColorChanged(Color color)
		{
			_caret.Color = color;
		}

		protected override void UpdateCaretBlinking()
		{
			_caret.Blink = Blink;
		}

		protected override Size MeasureOverride(Size constraint)
		{
			Size size = base.MeasureOverride(constraint);
			_caret.Line.Measure(constraint);
			return size;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			Line line = _caret.Line;
			// BeginInit and EndInit bracket the four coordinate changes.
			line.BeginInit();

			// Example: finalSize 12×20 with Direction Down gives a line from (12, 0) to (12, 20);
			// Left puts it at x = 0.
			line.X1 = (Direction == Direction.Left) ? 0 : finalSize.Width;
			line.X2 = line.X1;
			line.Y1 = 0;
			line.Y2 = finalSize.Height;

			line.EndInit();

			// One extra unit of width keeps a line on the right edge inside the arranged
			// rectangle; the widened size is also passed to the base.
			finalSize.Width += 1;

			line.Arrange(new Rect(new Point(0, 0), finalSize));

			return base.ArrangeOverride(finalSize);
		}
	}
}
