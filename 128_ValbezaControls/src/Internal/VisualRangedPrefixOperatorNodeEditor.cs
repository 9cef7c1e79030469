/*
 * Adds an editing layer over a ranged prefix node: it draws a clone of the node's operator symbol
 * at the node's symbol position and hides the original while the clone is visible. Changes to
 * selection, caret colour and caret opacity all lead to UpdateOperatorSymbol. While selected, the
 * clone takes the caret colour and each operand gets its own rounded highlighter, created once.
 * Deselecting hides the clone and removes the highlighters. Remove restores the node's symbol and
 * clears the highlighters before the base removal.
 */
using System.Collections.Generic;
using System.Windows;

using Valbeza.Controls.Core;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal;

internal class VisualRangedPrefixOperatorNodeEditor : VisualMathNodeEditor<VisualRangedPrefixNode>, IVisualUnaryEditor
{
   #region Properties

   /// <summary>
   /// Bound to the CaretHighlightOpacity setting; a change only triggers a symbol refresh.
   /// </summary>
   public static readonly DependencyProperty CaretOpacityProperty =
      DependencyProperty.Register("CaretOpacity", typeof(double), typeof(VisualRangedPrefixOperatorNodeEditor), new FrameworkPropertyMetadata()
      {
         AffectsRender = true,
         PropertyChangedCallback = OnCaretOpacityPropertyChanged
      });
   private static void OnCaretOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
      var node = d as VisualRangedPrefixOperatorNodeEditor;
      node.OnCaretOpacityChanged((double)e.NewValue);
   }

   /// <summary>
   /// Selection also affects measure, so toggling it re-runs MeasureOverride as well as rendering.
   /// </summary>
   public static readonly DependencyProperty OperatorSelectedProperty =
        DependencyProperty.Register(
            "OperatorSelected",
            typeof(bool),
            typeof(VisualRangedPrefixOperatorNodeEditor),
            new FrameworkPropertyMetadata()
            {
               AffectsMeasure = true,
               AffectsRender = true,
               PropertyChangedCallback = OnOperatorSelectedPropertyChanged,
               DefaultValue = false
            });
   private static void OnOperatorSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
      var editor = d as VisualRangedPrefixOperatorNodeEditor;
      editor.OnOperatorSelectedChanged();
   }

   #endregion

   #region Private Data

   readonly VisualSymbolNode _rangedPrefixSymbol;
   /// <summary>
   /// One highlighter per operand while selected; the list is empty otherwise.
   /// </summary>
   readonly List<RubberBandHighlighter> _operandHighlighters = new List<RubberBandHighlighter>();
   #endregion

   #region Private Methods
   protected override void OnCaretColorChanged(System.Drawing.Color color)
   {
      UpdateOperatorSymbol();
   }

   private void OnOperatorSelectedChanged()
   {
      UpdateOperatorSymbol();
   }

   private void OnCaretOpacityChanged(double d)
   {
      UpdateOperatorSymbol();
   }
   #endregion

   #region Public Methods
   public VisualRangedPrefixOperatorNodeEditor(VisualRangedPrefixNode editNode, VisualMathRegionNode region)
      : base(editNode, region)
   {
      // The clone lets the editor recolour and blink the symbol without changing the node's own
      // symbol.
      _rangedPrefixSymbol = editNode.OperatorSymbol.Clone();
      AddVisualChild(_rangedPrefixSymbol);

      // Binding comes after the clone exists, because the callbacks it can trigger use
      // _rangedPrefixSymbol.
      BindToSettings();
   }

   bool OperatorSelected
   {
      get { return (bool)GetValue(OperatorSelectedProperty); }
      set { SetValue(OperatorSelectedProperty, value); }
   }

   public void SelectOperator(bool selected)
   {
      OperatorSelected = selected;
   }

   public override void GetFocus()
   {
      base.GetFocus();
      SetVisibilityOfEditorSymbols(Visibility.Visible);
   }

   public override void Remove()
   {
      // The node's symbol is shown again before removal so it is not left hidden.
      EditNode.SetVisibilityOfOperatorSymbol(Visibility.Visible);
      RemoveHighlighters();

      base.Remove();
   }

   #endregion
   #region Layout Methods

   protected override Size MeasureOverride(Size constraint)
   {
      var actualSize = AdornedElement.DesiredSize;

      if (!(AdornedElement is VisualRangedPrefixNode))
         return actualSize;

      // The clone is measured with unlimited space; its size comes from the symbol alone.
      _rangedPrefixSymbol.Measure(Valbeza.Wpf.WpfUtils.SizeInfinity);

      return actualSize;
   }

   protected override Size ArrangeOverride(Size finalSize)
   {
      var rangedPrefix = AdornedElement as VisualRangedPrefixNode;
      if (rangedPrefix == null)
      {
         return finalSize;
      }

      // The clone is placed at the symbol's top-left from the node's last layout, so the node must
      // already be measured.
      _rangedPrefixSymbol.Arrange(new Rect(rangedPrefix.OperatorSymbolTopLeft, _rangedPrefixSymbol.DesiredSize));

      return finalSize;
   }

   #endregion

   private void UpdateOperatorSymbol()
   {
      if (OperatorSelected)
      {
         SetVisibilityOfEditorSymbols(Visibility.Visible);
         var highlightColor = GetCaretColor().GdiToWpf();
         _rangedPrefixSymbol.MathFormat.FontColor = highlightColor;
         // Highlighters are created only when none exist, so repeated refreshes while selected,
         // such as caret colour changes, do not stack duplicates.
         if (_operandHighlighters.Count == 0)
         {
            foreach (var _operandNode in ((VisualRangedPrefixNode)AdornedElement).NodeChildren)
            {
               // Each highlighter adorns its own operand and spans just that operand.
               _operandHighlighters.Add(
                  CreateNodeHighlighter(
                     _operandNode,
                     HighlightCornerStyle.Rounded,
                     _operandNode));
            }
         }
      }
      else
      {
         SetVisibilityOfEditorSymbols(Visibility.Hidden);
         RemoveHighlighters();
      }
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

      // Emptying the list lets the next selection build a fresh set.
      _operandHighlighters.Clear();
   }

   protected override void UpdateCaretBlinking()
   {
      int period = 0;
      // The period stays 0 unless Blink is set.
      if (Blink)
         period = GetCaretBlinkPeriod();

      WpfUtils.Blink(_rangedPrefixSymbol, period);
   }

   private void SetVisibilityOfEditorSymbols(Visibility visibility)
   {
      // Showing the clone hides the node's symbol, and hiding the clone shows it.
      EditNode.SetVisibilityOfOperatorSymbol((visibility == Visibility.Visible) ? Visibility.Hidden : Visibility.Visible);
      _rangedPrefixSymbol.Visibility = visibility;
   }
}
