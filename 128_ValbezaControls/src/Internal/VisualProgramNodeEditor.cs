/*
 * Adds an editing layer over a program node: it draws a clone of the node's fence, coloured with
 * the caret colour, and hides the node's own fences while the clone is visible. Changes to
 * selection, caret colour and caret opacity all lead to UpdateOperatorSymbol. When the operator is
 * selected, that method shows the clone and puts a single left-cornered highlighter around all
 * operands; otherwise it hides the clone and drops the highlighter. Remove puts the node's fences
 * back and clears the highlighter before the base removal.
 */
using System.Windows;
using System.Windows.Media;

using Valbeza.Controls.Core;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal;

internal class VisualProgramNodeEditor : VisualMathNodeEditor<VisualProgramNode>, IVisualUnaryEditor
{
   #region Properties

   /// <summary>
   /// Defaults to false; every change re-runs UpdateOperatorSymbol.
   /// </summary>
   public static readonly DependencyProperty OperatorSelectedProperty =
    DependencyProperty.Register(
     "OperatorSelected",
     typeof(bool),
     typeof(VisualProgramNodeEditor),
     new FrameworkPropertyMetadata()
     {
        AffectsRender = true,
        DefaultValue = false,
        PropertyChangedCallback = OnOperatorSelectedPropertyChanged
     });
   private static void OnOperatorSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
      var editor = d as VisualProgramNodeEditor;
      editor.OnOperatorSelectedChanged();
   }

   /// <summary>
   /// Bound to the CaretHighlightOpacity setting in BindToSettings. The new value is not used
   /// directly; a change only triggers a symbol refresh.
   /// </summary>
   public static readonly DependencyProperty CaretOpacityProperty =
      DependencyProperty.Register("CaretOpacity", typeof(double), typeof(VisualProgramNodeEditor), new FrameworkPropertyMetadata()
      {
         AffectsRender = true,
         PropertyChangedCallback = OnCaretOpacityPropertyChanged
      });
   private static void OnCaretOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
      var node = d as VisualProgramNodeEditor;
      node.OnCaretOpacityChanged((double)e.NewValue);
   }

   #endregion

   #region Private Data

   private readonly Fence _operatorSymbol;
   /// <summary>
   /// Holds at most one highlighter; RemoveHighlighter clears it before a new one is stored.
   /// </summary>
   private RubberBandHighlighter _operandHighlighter;

   #endregion

   #region Private Methods
   private void OnOperatorSelectedChanged()
   {
      UpdateOperatorSymbol();
   }

   protected override void OnCaretColorChanged(System.Drawing.Color color)
   {
      UpdateOperatorSymbol();
   }

   private void OnCaretOpacityChanged(double d)
   {
      UpdateOperatorSymbol();
   }
   #endregion

   #region Public Methods
   public VisualProgramNodeEditor(VisualProgramNode editNode, VisualMathRegionNode region)
      : base(editNode, region)
   {
      // Requires the node's Operator to be a Fence, or the cast fails. The clone lets the editor
      // recolour and blink its own copy without changing the node's fence.
      _operatorSymbol = (((Fence)editNode.Operator).Clone() as Fence);
      AddVisualChild(_operatorSymbol);
      // Binding happens after _operatorSymbol is assigned, because a settings change calls back
      // into UpdateOperatorSymbol, which uses it.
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
      // Gaining focus swaps to the editor's fence, which also hides the node's fences.
      SetVisibilityOfEditorSymbols(Visibility.Visible);
   }

   public override void Remove()
   {
      // The node's fences are made visible again before the editor goes away, so they are not left
      // hidden.
      EditNode.SetVisibilityOfOperatorSymbol(Visibility.Visible);
      RemoveHighlighter();
      base.Remove();
   }
   #endregion

   #region Layout Methods

   protected override Size MeasureOverride(Size constraint)
   {
      var actualSize = AdornedElement.DesiredSize;
      var stem = AdornedElement as VisualProgramNode;

      if (stem == null)
         return actualSize;

      // Copies the node fence's content size so that the clone measures to the same height as the
      // fence it covers.
      var desiredSize = (stem.Operator as Fence).ContentSize;
      _operatorSymbol.ContentSize = desiredSize;
      _operatorSymbol.Measure(Valbeza.Wpf.WpfUtils.SizeInfinity);

      return actualSize;
   }

   protected override Size ArrangeOverride(Size finalSize)
   {
      if (!(AdornedElement is VisualProgramNode))
         return finalSize;

      // Arranged at the origin, the same place where VisualProgramNode arranges its own fence.
      _operatorSymbol.Arrange(new Rect(new Point(0, 0), _operatorSymbol.DesiredSize));

      return finalSize;
   }

   #endregion

   private void UpdateOperatorSymbol()
   {
      if (OperatorSelected)
      {
         SetVisibilityOfEditorSymbols(Visibility.Visible);
         // The clone takes the current caret colour and full opacity while selected.
         _operatorSymbol.MathFormat.FontColor = GetCaretColor().GdiToWpf();
         _operatorSymbol.Opacity = 1;
         // Each update removes the previous highlighter before storing the new one.
         RemoveHighlighter();
         // The highlighter adorns the whole node, with a left corner style, and spans every entry
         // in NodeChildren.
         _operandHighlighter = CreateNodeHighlighter(
              AdornedElement,
              HighlightCornerStyle.Left,
              (AdornedElement as VisualProgramNode).NodeChildren);
      }
      else
      {
         // When not selected, the clone is hidden (which shows the node's fences again) and the
         // highlighter is dropped.
         SetVisibilityOfEditorSymbols(Visibility.Hidden);
         RemoveHighlighter();
      }

      // Blinking is refreshed only when caret blinking is enabled, so the symbol's blink follows
      // the new state.
      if (IsCaretBlinkEnabled())
         UpdateCaretBlinking();
   }

   private void BindToSettings()
   {
      base.BindToSettings();
      WpfUtils.BindToSetting(MathcadSettings.Instance, this, CaretOpacityProperty, "CaretHighlightOpacity");
   }

   private void RemoveHighlighter()
   {
      // Safe to call repeatedly; the field is null after the first call.
      if (_operandHighlighter != null)
         _operandHighlighter.Remove();
      _operandHighlighter = null;
   }

   protected override void UpdateCaretBlinking()
   {
      // The period stays 0 when Blink is false; otherwise it takes the caret blink period.
      var period = 0;
      if (Blink)
         period = GetCaretBlinkPeriod();

      WpfUtils.Blink(_operatorSymbol, period);
   }

   private void SetVisibilityOfEditorSymbols(Visibility visibility)
   {
      // Editor and node symbols always have opposite visibility: showing the clone hides the
      // node's fences, and hiding it shows them.
      EditNode.SetVisibilityOfOperatorSymbol((visibility == Visibility.Visible) ? Visibility.Hidden : Visibility.Visible);
      _operatorSymbol.Visibility = visibility;
   }
}
