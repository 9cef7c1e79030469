/*
 * Adorner that edits a VisualPairNaryNode by overlaying clones of its operator symbols at the
 * node's stored positions. While OperatorPartIndex is set, the clones take the caret colour, the
 * selected one at full opacity and the rest at CaretOpacity; the node's own symbols are hidden and
 * each operand gets a rounded highlighter. When the index is null, the clones are hidden and the
 * node's symbols shown again. Changes to the index, the caret colour or the caret opacity all go
 * through UpdateOperatorSymbols.
 */
using System.Collections.Generic;
using Color = System.Drawing.Color;

using System.Windows;
using System.Windows.Media;

using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;

using Valbeza.Wpf;

namespace Valbeza.Controls.Internal
{
	internal class VisualPairNaryNodeEditor : VisualMathNodeEditor<VisualPairNaryNode>, IVisualPairNaryNodeEditor
	{
		#region Dependency Properties
		/// <summary>
		/// Index of the selected operator symbol, or null when none is selected; any change
		/// rebuilds highlighters, colours and blinking.
		/// </summary>
		public static readonly DependencyProperty OperatorPartIndexProperty = DependencyProperty.Register("OperatorPartIndex", typeof(int?),
			typeof(VisualPairNaryNodeEditor), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange, OnOperatorPartIndexPropertyChanged));
		/// <summary>
		/// Opacity of the unselected symbols, bound to the CaretHighlightOpacity setting in
		/// BindToSettings.
		/// </summary>
		public static readonly DependencyProperty CaretOpacityProperty = DependencyProperty.Register("CaretOpacity", typeof(double),
			typeof(VisualPairNaryNodeEditor), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender, OnCaretOpacityPropertyChanged));
		#endregion
		static void OnCaretOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((VisualPairNaryNodeEditor) d).OnCaretOpacityChanged((double) e.NewValue);
		}

		private VisualSymbolNode[] _operatorParts;
		/// <summary>
		/// One highlighter per operand, created when an index is first set and dropped when it
		/// returns to null or on Remove.
		/// </summary>
		readonly List<RubberBandHighlighter> _operandHighlighters = new List<RubberBandHighlighter>();
		static void OnOperatorPartIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((VisualPairNaryNodeEditor)d).OnOperatorPartIndexChanged((int?)e.NewValue);
		}
		void OnOperatorPartIndexChanged(int? operatorPartIndex)
		{
			UpdateOperatorSymbols();
		}
		protected override void OnCaretColorChanged(Color color)
		{
			UpdateOperatorSymbols();
		}

		void OnCaretOpacityChanged(double d)
		{
			UpdateOperatorSymbols();
		}
		public int? OperatorPartIndex
		{
			get
			{
				return (int?)GetValue(OperatorPartIndexProperty);
			}
			set
			{
				SetValue(OperatorPartIndexProperty, value);
			}
		}
		double CaretOpacity
		{
			get
			{
				return (double)GetValue(CaretOpacityProperty);
			}
		}

		public VisualPairNaryNodeEditor(VisualPairNaryNode editNode, VisualMathRegionNode region)
			: base(editNode, region)
		{		
			var nodes = editNode.OperatorParts;

			int length = nodes.Length; //1+
			_operatorParts = new VisualSymbolNode[length];
			for (int i = 0; i < length; ++i)
			{
				// Clone the node so it is totally decoupled from live region's model
				VisualSymbolNode node = ((VisualSymbolNode)nodes[i]).Clone();

				// Each clone becomes a visual child of the adorner so it can be drawn over the
				// node.
				AddVisualChild(node);
				_operatorParts[i] = node;
			}

			BindToSettings();
		}

		/// <summary>
		/// Focus shows the clones and hides the node's own symbols.
		/// </summary>
		public override void GetFocus()
		{
			base.GetFocus();

			SetVisibilityOfEditorSymbols(Visibility.Visible);
		}

		public override void Remove()
		{
			// The node's symbols are made visible before the adorner goes, since
			// SetVisibilityOfEditorSymbols may have hidden them.
			EditNode.SetVisibilityOfOperatorSymbol(Visibility.Visible);
			RemoveHighlighters();
			base.Remove();
		}

		protected override Size MeasureOverride(Size constraint)
		{
			int operatorParts = _operatorParts.Length;
			for (int i = 0; i < operatorParts; i++)
			{
				_operatorParts[i].Measure(WpfUtils.SizeInfinity);
			}

			// Takes the node's size so the overlay covers it exactly.
			return AdornedElement.DesiredSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			VisualPairNaryNode edit = AdornedElement as VisualPairNaryNode;
			if (edit == null)
			{
				// StackOverflow protection of weird third-party behavior
				return finalSize;
			}

			int operatorParts = _operatorParts.Length;
			for (int i = 0; i < operatorParts; ++i)
			{
				// Each clone goes where the node placed its own symbol, so the two overlap.
				_operatorParts[i].Arrange(new Rect(edit.OperatorPartstopLeft[i], _operatorParts[i].DesiredSize));
			}

			return finalSize;
		}

		private void BindToSettings()
		{
			base.BindToSettings();

			WpfUtils.BindToSetting(MathcadSettings.Instance, this, CaretOpacityProperty, "CaretHighlightOpacity");

		}


		private void UpdateOperatorSymbols()
		{
			// Remove existing highlighters first
			int? operatorPartIndex = OperatorPartIndex;
			if (operatorPartIndex == null)
			{
				RemoveHighlighters();
			}
			else
			{
				// Build highlighters for operands if they aren't
				if (_operandHighlighters.Count == 0)
				{
					IVisualMathNode[] operand = ((VisualPairNaryNode)AdornedElement).NodeChildren;
					foreach (VisualMathNode node in operand)
					{
						_operandHighlighters.Add(CreateNodeHighlighter(node, HighlightCornerStyle.Rounded, node));
					}
				}
			}

			// Restore the visibility of all symbols
			SetVisibilityOfEditorSymbols(Visibility.Visible);

			// Then re-adjust color and/or opacity
			operatorPartIndex = OperatorPartIndex;
			// Every clone gets the caret colour and only the selected index is fully opaque; e.g.
			// index 1 of 3 with CaretOpacity 0.4 gives opacities 0.4, 1, 0.4.
			if (operatorPartIndex != null)
			{
				System.Windows.Media.Color caretColor = WpfUtils.GdiToWpf(GetCaretColor());
				int length = _operatorParts.Length;
				for (int i = 0; i < length; ++i)
				{
					_operatorParts[i].MathFormat.FontColor = caretColor;

					if (i == operatorPartIndex)
						_operatorParts[i].Opacity = 1;
					else
						_operatorParts[i].Opacity = CaretOpacity;
				}
			}
			else
			{
				// With no selection the clones are hidden, which makes the node's symbols visible
				// again.
				SetVisibilityOfEditorSymbols(Visibility.Hidden);
			}

			// Also, update the caret blinking if necessary
			if (IsCaretBlinkEnabled())
				UpdateCaretBlinking();
		}
		private void RemoveHighlighters()
		{
			foreach (RubberBandHighlighter highlighter in _operandHighlighters)
			{
				highlighter.Remove();
			}
			_operandHighlighters.Clear();
		}
		/// <summary>
		/// Blinks only the selected clone, passing period 0 when Blink is off; the index has to lie
		/// within the clone array.
		/// </summary>
		protected override void UpdateCaretBlinking()
		{
			if (OperatorPartIndex != null)
			{
				int period = 0;
				if (Blink)
					period = GetCaretBlinkPeriod();

				WpfUtils.Blink(_operatorParts[(int) OperatorPartIndex], period);
			}
		}

		/// <summary>
		/// Clones and the node's own symbols always get opposite visibility, so one set shows at a
		/// time.
		/// </summary>
		private void SetVisibilityOfEditorSymbols(Visibility visibility)
		{
			EditNode.SetVisibilityOfOperatorSymbol((visibility == Visibility.Visible) ? Visibility.Hidden : Visibility.Visible);
			
			int length = _operatorParts.Length;
			for (int i = 0; i < length; ++i)
			{
				_operatorParts[i].Visibility = visibility;
			}

		}
	}
}
