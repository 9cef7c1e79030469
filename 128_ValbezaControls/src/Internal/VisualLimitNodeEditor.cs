/*
 * Draws an editing overlay for a limit operator: it clones the node's "lim" symbol and arrow as
 * its own visual children and, while the operator is selected, shows those clones in the caret
 * color, hides the node's originals and outlines each operand with a rounded highlighter. Changes
 * to selection, caret opacity and caret color all lead to UpdateOperatorSymbol, which switches
 * between the selected and unselected states. Measuring and arranging place the clones where the
 * adorned node's layout put the originals. Remove makes the originals visible again and drops the
 * highlighters before the base teardown.
 */
using System.Windows;
using System.Collections.Generic;
using System.Windows.Media;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;
using Valbeza.EquationEditor.Tree;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Internal
{
	internal class VisualLimitNodeEditor : VisualMathNodeEditor<VisualLimitOperatorNode>, IVisualUnaryEditor
	{
		/// <summary>
		/// Bound to the CaretHighlightOpacity setting in BindToSettings; a change only triggers a
		/// refresh of the symbols, and the new value itself is not read.
		/// </summary>
		public static readonly DependencyProperty CaretOpacityProperty = DependencyProperty.Register("CaretOpacity", typeof(double), typeof(VisualLimitNodeEditor), new FrameworkPropertyMetadata {
			AffectsRender = true,
			PropertyChangedCallback = OnCaretOpacityPropertyChanged
		});
		/// <summary>
		/// Starts false, and no callback runs for the default, so the refresh happens only once the
		/// value is actually set.
		/// </summary>
		public static readonly DependencyProperty OperatorSelectedProperty = DependencyProperty.Register("OperatorSelected", typeof(bool), typeof(VisualLimitNodeEditor), new FrameworkPropertyMetadata {
			AffectsMeasure = true,
			AffectsRender = true,
			PropertyChangedCallback = OnOperatorSelectedPropertyChanged,
			DefaultValue = false
		});

		private static void OnOperatorSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((VisualLimitNodeEditor)d).OnOperatorSelectedChanged();
		}

		private static void OnCaretOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((VisualLimitNodeEditor)d).OnCaretOpacityChanged((double)e.NewValue);
		}

		#region Overrides

		protected override void OnCaretColorChanged(System.Drawing.Color color)
		{
			UpdateOperatorSymbol();
		}

		#endregion

		#region Non-public methods

		/// <summary>
		/// Editor-owned counterparts of the node's symbols; only these get recolored, while the
		/// node's own symbols are merely hidden or shown.
		/// </summary>
		private readonly VisualSymbolNode _limitSymbol;
		private readonly VisualSymbolNode _limitArrow;
		/// <summary>
		/// Holds one highlighter per operand of the adorned node; it is filled on the first
		/// selected refresh and emptied by RemoveHighlighters.
		/// </summary>
		private readonly List<RubberBandHighlighter> _operandHighlighters = new List<RubberBandHighlighter>();

		#region Constructors

		public VisualLimitNodeEditor(VisualMathNode editNode, VisualMathRegionNode region)
			: base(editNode, region)
		{
			this._limitSymbol = this.EditNode.LimitSymbol.Clone();
			this._limitArrow = this.EditNode.LimitArrow.Clone();
			this.AddVisualChild(this._limitSymbol);
			this.AddVisualChild(this._limitArrow);
			this.BindToSettings();
		}

		#endregion

		#region Properties

		private bool OperatorSelected
		{
			get { return (bool)GetValue(OperatorSelectedProperty); }
			set { SetValue(OperatorSelectedProperty, value); }
		}

		#endregion

		#region Methods

		public void SelectOperator(bool selected)
		{
			OperatorSelected = selected;
		}

		/// <summary>
		/// Shows the clones and hides the originals whether or not the operator is selected.
		/// </summary>
		public override void GetFocus()
		{
			base.GetFocus();
			SetVisibilityOfEditorSymbols(Visibility.Visible);
		}

		public override void Remove()
		{
			// Undo any changes we might have made to the editor (since the editors are synchronized against each other)
			// The next time we create a visual editor we don't want to have these changes undone
			EditNode.LimitSymbol.Visibility = Visibility.Visible;
			EditNode.LimitArrow.Visibility = Visibility.Visible;
			RemoveHighlighters();
			base.Remove();
		}

		private void OnOperatorSelectedChanged()
		{
			UpdateOperatorSymbol();
		}

		private void OnCaretOpacityChanged(double d)
		{
			UpdateOperatorSymbol();
		}

		private void UpdateOperatorSymbol()
		{
			if (OperatorSelected)
			{
				SetVisibilityOfEditorSymbols(Visibility.Visible);
				var color = WpfUtils.GdiToWpf(GetCaretColor());
				_limitSymbol.MathFormat.FontColor = color;
				_limitArrow.MathFormat.FontColor = color;
				// Without this check, every caret color or opacity change while selected would add
				// another set of highlighters.
				if (_operandHighlighters.Count == 0)
				{
					var visualLimitOperator = (VisualLimitOperatorNode)(AdornedElement);
					foreach (var operand in visualLimitOperator.NodeChildren)
					{
						_operandHighlighters.Add(CreateNodeHighlighter(
							operand, HighlightCornerStyle.Rounded, operand));
					}
				}
			}
			else
			{
				SetVisibilityOfEditorSymbols(Visibility.Collapsed);
				RemoveHighlighters();
			}
		}

		/// <summary>
		/// The clones are measured so that their DesiredSize is valid in ArrangeOverride; the
		/// overlay reports the edit node's size so that it covers the node exactly.
		/// </summary>
		protected override Size MeasureOverride(Size constraint)
		{
			_limitSymbol.Measure(constraint);
			_limitArrow.Measure(constraint);
			return EditNode.DesiredSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// If the adorned element is not a limit node, the clones stay unarranged.
			var limitNode = AdornedElement as VisualLimitOperatorNode;
			if (limitNode == null)
				return finalSize;

			_limitSymbol.Arrange(new Rect(limitNode.LimitSymbolTopLeft, _limitSymbol.DesiredSize));
			_limitArrow.Arrange(new Rect(limitNode.LimitArrowTopLeft, _limitArrow.DesiredSize));

			return finalSize;
		}
		
		private void BindToSettings()
		{
			base.BindToSettings();
			WpfUtils.BindToSetting(MathcadSettings.Instance, this, CaretOpacityProperty, "CaretHighlightOpacity");
		}

		private void RemoveHighlighters()
		{
			foreach (RubberBandHighlighter highlighter in _operandHighlighters)
				highlighter.Remove();
			_operandHighlighters.Clear();
		}

		protected override void UpdateCaretBlinking()
		{
			int blinkPeriod = 0;

			// A period of zero is passed when Blink is off.
			if (Blink)
				blinkPeriod = GetCaretBlinkPeriod();

			WpfUtils.Blink(this, blinkPeriod);
		}

		/// <summary>
		/// Keeps exactly one of each pair visible: Visible shows the clones and collapses the
		/// node's symbols, and Collapsed does the reverse.
		/// </summary>
		private void SetVisibilityOfEditorSymbols(Visibility visibility)
		{
			var oppositeVisibility = visibility == Visibility.Visible ?
				Visibility.Collapsed : Visibility.Visible;
			EditNode.LimitSymbol.Visibility = oppositeVisibility;
			EditNode.LimitArrow.Visibility = oppositeVisibility;
			_limitSymbol.Visibility = visibility;
			_limitArrow.Visibility = visibility;
		}

		#endregion

		#endregion
	}
}
