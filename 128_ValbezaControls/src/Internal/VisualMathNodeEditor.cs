using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Valbeza.Wpf;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Color = System.Drawing.Color;
using Valbeza.EquationEditor;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;
using Valbeza.EquationEditor.EditModel;

namespace Valbeza.Controls.Internal
{
	/// <summary>
	/// VisualMathNodeEditor is an abstract class base class used for all VisualMathNode editors.
	/// </summary>
	internal abstract class VisualMathNodeEditor<TVisualNodeType> : VisualAdorner, IVisualMathNodeEditor
		where TVisualNodeType : VisualMathNode
	{
		#region public editing DP proeprties
		static VisualMathNodeEditor()
		{
			FrameworkPropertyMetadata caretColorMetadata = new FrameworkPropertyMetadata()
			{
				AffectsRender = true,
			};
			caretColorMetadata.PropertyChangedCallback += OnCaretColorPropertyChanged;

			CaretColorProperty = DependencyProperty.Register("CaretColor", typeof(Color),
				typeof(VisualMathNodeEditor<TVisualNodeType>), caretColorMetadata);

			FrameworkPropertyMetadata caretBlinkMetadata = new FrameworkPropertyMetadata()
			{
				DefaultValue = false
			};
			caretBlinkMetadata.PropertyChangedCallback += OnCaretBlinkPropertyChanged;
			CaretBlinkProperty = DependencyProperty.Register("CaretBlink", typeof(bool),
				typeof(VisualMathNodeEditor<TVisualNodeType>), caretBlinkMetadata);

			FrameworkPropertyMetadata caretBlinkPeriodMetadata = new FrameworkPropertyMetadata();
			caretBlinkPeriodMetadata.PropertyChangedCallback += OnCaretBlinkPeriodPropertyChanged;
			CaretBlinkPeriodProperty = DependencyProperty.Register("CaretBlinkPeriod", typeof(int), 
				typeof(VisualMathNodeEditor<TVisualNodeType>), caretBlinkPeriodMetadata);

			DocumentAttachedProperties.DocumentIsActiveProperty.OverrideMetadata(
				typeof(VisualMathNodeEditor<TVisualNodeType>),
					new FrameworkPropertyMetadata(
						DocumentAttachedProperties.DocumentIsActiveProperty.DefaultMetadata.DefaultValue,
						OnCaretBlinkPropertyChanged));
		}

		private static void OnCaretColorPropertyChanged(DependencyObject caret, DependencyPropertyChangedEventArgs e)
		{
			((VisualMathNodeEditor<TVisualNodeType>)caret).OnCaretColorChanged((Color)e.NewValue);
		}

		private static void OnCaretBlinkPropertyChanged(DependencyObject caret, DependencyPropertyChangedEventArgs e)
		{
			((VisualMathNodeEditor<TVisualNodeType>)caret).OnCaretBlinkChanged((bool)e.NewValue);
		}

		private static void OnCaretBlinkPeriodPropertyChanged(DependencyObject caret, DependencyPropertyChangedEventArgs e)
		{
			((VisualMathNodeEditor<TVisualNodeType>)caret).OnCaretBlinkPeriodChanged((int)e.NewValue);
		}
		#endregion

		public bool Blink
		{
			get { return _blink && IsCaretBlinkEnabled(); }
			set { _blink = value; }
		}

		#region fields and properties
		public event Delegate2<double, double> LeftButtonDown;
		public event Delegate2<double, double> LeftButtonDrag;

		private CaretAdorner _caret;
		private bool _blink;		// The starting blink value for the caret.

		#region protected fields (generally overriden by subclasses)
		// The node being edited.

		protected TVisualNodeType EditNode;

		public readonly VisualMathRegionNode Region;

		#endregion
		#endregion

		#region DPs
		protected static readonly DependencyProperty CaretBlinkPeriodProperty;
		protected static readonly DependencyProperty CaretBlinkProperty;
		protected static readonly DependencyProperty CaretColorProperty;
		#endregion

		protected abstract void OnCaretColorChanged(Color color);
		protected abstract void UpdateCaretBlinking();

		protected VisualMathNodeEditor(VisualMathNode editNode, VisualMathRegionNode region)
			: this(editNode, null, region)
		{
		}

		protected VisualMathNodeEditor(VisualMathNode editNode, FrameworkElement adornedElement, VisualMathRegionNode region)
			: base(adornedElement ?? editNode, false)
		{
			Region = region;
			Focusable = false;
			IsHitTestVisible = false;
			FocusVisualStyle = null;
			if(!AdornedElement.IsVisible || !TrySetClipEnabled())
				AdornedElement.IsVisibleChanged += AdornedElementOnIsVisibleChanged;
			EditNode = (TVisualNodeType)editNode;
			EditNode.FocusVisualStyle = null;

			HookupEvents();

			Blink = true;
		}

		// Clipping doesn't function properly during its hierarchy initialization.
		bool TrySetClipEnabled()
		{
			try
			{
				IsClipEnabled = true;
			}
			catch { }
			return IsClipEnabled;
		}

		private void AdornedElementOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if(AdornedElement.IsVisible && TrySetClipEnabled())
				AdornedElement.IsVisibleChanged -= AdornedElementOnIsVisibleChanged;
		}

		protected void BindToSettings()
		{
			this.BindToSetting(MathcadSettings.Instance, CaretColorProperty, "CaretColor");
			this.BindToSetting(MathcadSettings.Instance, CaretBlinkPeriodProperty, "CaretBlinkPeriod");
		}

		private void HookupEvents()
		{
			Region.Deactivated += OnRegionDeactivated;

			EditNode.MeasureOverideCompleted += InvalidateMeasure;
#if DEBUG
			LayoutUpdated += OnLayoutUpdatedForDebug;
#endif
		}

		private void OnLayoutUpdatedForDebug(object sender, EventArgs e)
		{
			// This breakpoint can be used to observe the final state of the layout, after all layout has been completed.
		}

		private void OnRegionDeactivated()
		{
			Remove();
		}

		public override void Remove()
		{
			base.Remove();

			ShowDefaultCaret(Direction.None);

			Region.Deactivated -= OnRegionDeactivated;
			EditNode.MeasureOverideCompleted -= InvalidateMeasure;
			this.LayoutUpdated -= OnLayoutUpdatedForDebug;
		}

		#region Measurement and layout
		protected override Size MeasureOverride(Size constraint)
		{
			if(AdornedElement.IsMeasureValid)
			{
				return base.MeasureOverride(constraint);
			}
			return new Size();
		}
		#endregion

		public virtual void GetFocus()
		{
			EditNode.Focus();
		}

		public void ShowDefaultCaret(Direction caretSide)
		{
			if (_caret != null)
			{
				if (_caret.CaretSide == caretSide)
					return;
				_caret.Remove();
			}
			if (caretSide == Direction.None)
				return;
			_caret = new CaretAdorner(EditNode, caretSide);
		}

		public virtual void SetCaretType(bool isReadWrite)
		{
			if(_caret != null)
				_caret.SetCaretType(isReadWrite);
		}

		protected void FireLeftButtonDown(double x, double y)
		{
			if (LeftButtonDown != null)
				LeftButtonDown(x, y);
		}

		protected void FireLeftButtonDrag(double x, double y)
		{
			if (LeftButtonDrag != null)
				LeftButtonDrag(x, y);
		}

		protected virtual void BindHighlighterProperties(RubberBandHighlighter highlighter)
		{
			highlighter.BindToSetting(MathcadSettings.Instance, RubberBandHighlighter.ColorProperty, "NearestNeighborColor");
			highlighter.BindToSetting(MathcadSettings.Instance, UIElement.OpacityProperty, "NearestNeighborOpacity");
		}

		protected RubberBandHighlighter CreateNodeHighlighter(UIElement root, HighlightCornerStyle style, params IVisualMathNode[] node)
		{
			return CreateNodeHighlighter(root, style,
				new List<List<UIElement>> { node.OfType<UIElement>().ToList() });
		}

		protected RubberBandHighlighter CreateNodeHighlighter(UIElement root, HighlightCornerStyle style, List<List<UIElement>> elementsToHighlight)
		{
			RubberBandHighlighter result = new RubberBandHighlighter(root ?? Region, elementsToHighlight, null, null)
			{
				CornerStyle = style
			};
			BindHighlighterProperties(result);
			return result;
		}

		protected virtual void OnCaretBlinkChanged(bool isCaretBlinkEnabled)
		{
			Blink = isCaretBlinkEnabled;
			UpdateCaretBlinking();
		}

		protected virtual void OnCaretBlinkPeriodChanged(int period)
		{
			UpdateCaretBlinking();
		}

		protected int GetCaretBlinkPeriod()
		{
			return (int)GetValue(CaretBlinkPeriodProperty);
		}

		protected Color GetCaretColor()
		{
			return (Color)GetValue(CaretColorProperty);
		}

		protected bool IsCaretBlinkEnabled()
		{
			return MathcadSettings.Instance.CaretBlink;
		}

		#region Elements for highlighting support
		/// <summary>
		/// Converts the 2-d lines of nodes into 2d lists of UIElements.
		/// </summary>
		protected static List<List<UIElement>> ConvertToCoreElements(List<List<IVisualMathNode>> linesOfnodes, bool singleBlockHighlight)
		{
			DebugTools.DevAssert(!singleBlockHighlight || (singleBlockHighlight && linesOfnodes.Count == 1));
			List<List<UIElement>> result = new List<List<UIElement>>(linesOfnodes.Count);
			List<UIElement> lastElements = null;

			foreach (var nodes in linesOfnodes)
			{
				List<UIElement> lineElements = new List<UIElement>();
				result.Add(lineElements);
				for(int j = 0; j < nodes.Count; ++j)
				{
					IVisualMathNode node = nodes[j];
					IEnumerable<UIElement> topPartElements = node.CoreElementsTopLine;
					if (topPartElements.IsNotEmpty())
					{
						if (singleBlockHighlight)
						{
							// If all nodes to highlight are expected to be on one line, we can just highlight them all at once.
							lineElements.AddRange(node.CoreElementsTopLine);
						}
						else if(DebugTools.DevAssert(j == 0 && lastElements != null).Passed)
						{
							// If the highlighted elements extend more than one line, the convention is to
							// draw the NavigatableChildElementsTopLine as part of the previous line.
							lastElements.AddRange(topPartElements);
						}
					}
					lineElements.AddRange(node.CoreElements);
				}

				lastElements = lineElements;				
			}
			return result;
		}
		#endregion
	}
}
