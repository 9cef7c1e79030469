/*
 * A WPF widget that shows one of three plot axes at a time, lets the user switch between them with
 * selector buttons, and moves keyboard focus through each axis's equation editors with the forward
 * and backward Traverse commands. The constructor gives the three axis controls their view models,
 * builds one view model for both the widget and the selector control, starts on Z and registers
 * the command bindings. Traversal walks the active axis's equations. Past the end, it wraps to the
 * next axis in X-Y-Z order (reversed when going backward) and focuses that axis's first or last
 * equation. Focus is applied at once when layout is valid, otherwise on the next LayoutUpdated,
 * and changes to the active or highlighted axis are reported through PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Base3D.ViewModel;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.EquationEditor;
using Valbeza.Wpf;

namespace Valbeza.Controls.Plots.Plot3D.View
{
   /// <summary>
   /// Interaction logic for PlotAxesWidget3D.xaml
   /// </summary>
   public partial class PlotAxesWidget3D : INotifyPropertyChanged
   {
      /// <summary>
      /// Constant names passed to PropertyChanged, so listeners can compare against them rather
      /// than literal strings.
      /// </summary>
      public static class PropertyNames
      {
         public const string ActiveAxis = nameof(ActiveAxis);
         public const string HighlightedAxis = nameof(HighlightedAxis);
      }

      /// <summary>
      /// Backing field for ActiveAxisType; it is only changed through ActivateAxisInternal.
      /// </summary>
      private AxesType _activeAxisType;

      /// <summary>
      /// Null means no axis button is currently under the mouse.
      /// </summary>
      private AxesType? _highlightedAxis;

      /// <summary>
      /// Fixed order used when traversal wraps to another axis; a reversed copy is used for
      /// backward traversal.
      /// </summary>
      private readonly AxesType[] _axisTypesOrderedByXyz = new[] { AxesType.X, AxesType.Y, AxesType.Z };

      /// <summary>
      /// Exists only while the widget is visible; OnIsVisibleChanged disposes and recreates it.
      /// </summary>
      private AxisSelectorWidget AxisSelector { get; set; }

      internal PlotGraphAxis XAxis
      {
         get { return _xAxis; }
      }

      internal PlotGraphAxis YAxis
      {
         get { return _yAxis; }
      }

      internal PlotGraphAxis ZAxis
      {
         get { return _zAxis; }
      }

      /// <summary>
      /// Resolved through GetAxis each time, so it is the axis control that ActivateAxisInternal
      /// left visible.
      /// </summary>
      internal Plot3DLinearAxis ActiveAxis
      {
         get { return GetAxis(ActiveAxisType); }
      }

      public PlotAxesWidget3D(Base3DAxisViewModel xAxisViewModel, Base3DAxisViewModel yAxisViewModel,
         Base3DAxisViewModel zAxisViewModel)
      {
         InitializeComponent();

         _xAxis.ViewModel = xAxisViewModel;
         _yAxis.ViewModel = yAxisViewModel;
         _zAxis.ViewModel = zAxisViewModel;

         // The same view model instance backs both the widget and the selector control.
         _axisSelectorControl.DataContext =
            DataContext = new PlotAxesWidget3DViewModel(xAxisViewModel, yAxisViewModel, zAxisViewModel);

         // Makes Z the starting axis and collapses the other two.
         ActivateAxisInternal(AxesType.Z);
         HighlightedAxis = null;

         // Both commands are enabled only while keyboard focus is inside this widget (see
         // CanTraverse).
         CommandBindings.Add(new CommandBinding(EquationCommands.Traverse, OnTraverseForward, OnCanTraverseForward));
         CommandBindings.Add(new CommandBinding(
            EquationCommands.BackwardsTraverse, OnTraverseBackward, OnCanTraverseBackwards));

         IsVisibleChanged += OnIsVisibleChanged;
      }

      private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs args)
      {
         // The old selector is disposed first, so at most one exists and none remains while
         // hidden.
         if (AxisSelector != null)
         {
            AxisSelector.Dispose();
            AxisSelector = null;
         }

         if (IsVisible)
         {
            AxisSelector = new AxisSelectorWidget(this, _axisSelectorControl);
         }
      }

      private void OnCanTraverseForward(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = CanTraverse;
      }

      private void OnTraverseForward(object sender, ExecutedRoutedEventArgs e)
      {
         OnTraverse(FocusNavigationDirection.Next);
      }

      private void OnCanTraverseBackwards(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = CanTraverse;
      }

      private void OnTraverseBackward(object sender, ExecutedRoutedEventArgs e)
      {
         OnTraverse(FocusNavigationDirection.Previous);
      }

      private bool CanTraverse
      {
         get { return IsKeyboardFocusWithin; }
      }

      /// <summary>
      /// Example: Y is active with focus on its last equation and direction Next; no next equation
      /// exists, Y sits at index 1 of X,Y,Z, (1+1)%3 = 2 picks Z, and Z's StartExpressionEqn is
      /// focused. Backward from X uses Z,Y,X, where X is at index 2, (2+1)%3 = 0 picks Z, and its
      /// EndExpressionEqn is focused.
      /// </summary>
      private void OnTraverse(FocusNavigationDirection direction)
      {
         var nextEquation = GetNextTraversalItemOnAxis(direction);
         if (nextEquation == null)
         {
            // Start at the next axis.
            var traversingAxes = direction == FocusNavigationDirection.Next
               ? _axisTypesOrderedByXyz
               : Enumerable.Reverse(_axisTypesOrderedByXyz).ToArray();
            var nextAxisIndex = (Array.IndexOf(traversingAxes, ActiveAxisType) + 1)%traversingAxes.Length;
            var nextAxis = traversingAxes[nextAxisIndex];

            ActivateAxisInternal(nextAxis);
            nextEquation = direction == FocusNavigationDirection.Next
               ? ActiveAxis.StartExpressionEqn
               : ActiveAxis.EndExpressionEqn;
         }

         ActivateAxisEquation(nextEquation, direction);
      }

      /// <summary>
      /// Tries to focus at once; if the equation already holds focus it reports success without
      /// raising TraversedFocusEvent, and the event is raised only when a direction is given.
      /// </summary>
      private static void ActivateAxisEquation(EquationControl nextEquation, FocusNavigationDirection? direction)
      {
         // All our equations should be loaded at all times to allow traversing.
         DebugTools.DevAssert(nextEquation.IsLoaded);

         Func<bool> focusAction = () =>
         {
            if (nextEquation.IsKeyboardFocusWithin)
            {
               return true;
            }
            if (nextEquation.IsMeasureValid && nextEquation.IsArrangeValid)
            {
               nextEquation.Focus();
               if (direction.HasValue)
               {
                  nextEquation.RaiseEvent(new CustomRoutedEventArgs<FocusNavigationDirection>(
                     CommonRoutedEvents.TraversedFocusEvent, direction.Value));
               }
               return true;
            }
            return false;
         };

         // When layout is not yet valid, focusing is retried on the next layout pass.
         if (!focusAction())
         {
            EventHandler focusOnLayoutUpdated = null;
            // The handler refers to itself so it can unsubscribe after its first run, making the
            // retry happen only once.
            focusOnLayoutUpdated = (_, __) =>
            {
               DebugTools.DevAssert(focusAction());
               nextEquation.LayoutUpdated -= focusOnLayoutUpdated;
            };
            nextEquation.LayoutUpdated += focusOnLayoutUpdated;
         }
      }

      /// <summary>
      /// Example: equations [a,b,c] with focus on b and Next gives index 1+1 = 2, returning c. With
      /// no focused equation, FindIndex gives -1 and the result is index 0, the first equation (or
      /// the last for Previous, since the list is reversed). Focus on the final entry gives index
      /// == Count, so null is returned.
      /// </summary>
      private EquationControl GetNextTraversalItemOnAxis(FocusNavigationDirection direction)
      {
         // We're only allowing traversal only for the active axis at this point.
         var axisEquations = CollectAxesEquations(new[] { ActiveAxis });

         if (direction == FocusNavigationDirection.Previous)
         {
            axisEquations.Reverse();
         }

         var currentFocusedIndex = 1 + GetCurrentFocusedEquationIndex(axisEquations);
         if (currentFocusedIndex >= axisEquations.Count)
         {
            return null;
         }

         return axisEquations[currentFocusedIndex];
      }

      private static int GetCurrentFocusedEquationIndex(List<EquationControl> equationsList)
      {
         return equationsList.FindIndex(equation => equation.IsKeyboardFocusWithin);
      }

      /// <summary>
      /// Concatenates each axis's traversal elements in the order the axes are given.
      /// </summary>
      private static List<EquationControl> CollectAxesEquations(IEnumerable<IPlotAxisView> axes)
      {
         var editableAxisRelatedElements = new List<EquationControl>();
         axes.Each(axis => editableAxisRelatedElements.AddRange(axis.CollectElementsForTraversal()));

         return editableAxisRelatedElements;
      }

      internal AxesType ActiveAxisType
      {
         get { return _activeAxisType; }
         // Returns early on an equal value, so PropertyChanged fires only on a real change.
         private set
         {
            if (value == _activeAxisType)
               return;
            _activeAxisType = value;
            FirePropertyChanged(PropertyNames.ActiveAxis);
         }
      }

      internal AxesType? HighlightedAxis
      {
         get { return _highlightedAxis; }
         // Same rule as ActiveAxisType: no notification when the value is unchanged.
         set
         {
            if (value == _highlightedAxis)
            {
               return;
            }

            _highlightedAxis = value;
            FirePropertyChanged(PropertyNames.HighlightedAxis);
         }
      }

      /// <summary>
      /// Returns null for any value other than X, Y or Z.
      /// </summary>
      internal Plot3DLinearAxis GetAxis(AxesType axisType)
      {
         switch (axisType)
         {
            case AxesType.X:
               return _xAxis;
            case AxesType.Y:
               return _yAxis;
            case AxesType.Z:
               return _zAxis;
            default:
               return null;
         }
      }

      private IEnumerable<Plot3DLinearAxis> AllAxes()
      {
         yield return _xAxis;
         yield return _yAxis;
         yield return _zAxis;
      }

      /// <summary>
      /// Keeps the focus position across axes. For example, focus on the second equation of the
      /// current axis leads to the new axis's second equation, and no focus leads to the first. The
      /// index is read before switching because ActiveAxis changes afterwards, and if the new axis
      /// has fewer equations its last one is used.
      /// </summary>
      internal void ActivateAxis(AxesType axisTypeToActivate,
         FocusNavigationDirection? direction = FocusNavigationDirection.Next)
      {
         // Figure out which equation to focus on first.
         var axisEquations = CollectAxesEquations(new[] { ActiveAxis });
         var currentFocusedIndex = GetCurrentFocusedEquationIndex(axisEquations);
         if (currentFocusedIndex == -1)
         {
            currentFocusedIndex = 0;
         }

         ActivateAxisInternal(axisTypeToActivate);

         axisEquations = CollectAxesEquations(new[] { ActiveAxis });
         if (DebugTools.DevAssert(axisEquations.Count > currentFocusedIndex) == AssertionE.Failed)
         {
            // Just take the end.
            currentFocusedIndex = axisEquations.Count - 1;
         }
         ActivateAxisEquation(axisEquations[currentFocusedIndex], direction);
      }

      private void ActivateAxisInternal(AxesType axisTypeToActivate)
      {
         // Returns early when the axis is already active, so visibility is not reapplied.
         if (ActiveAxisType == axisTypeToActivate)
            return;

         var newActiveAxis = GetAxis(axisTypeToActivate);

         // Only the new axis stays visible; the other two are collapsed.
         AllAxes().Each(axis => axis.Visibility = axis != newActiveAxis ? Visibility.Collapsed : Visibility.Visible);
         ActiveAxisType = axisTypeToActivate;
      }

      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

      private void FirePropertyChanged(string propertyName)
      {
         if (PropertyChanged != null)
         {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
         }
      }

      /// <summary>
      /// Reads the axis from the sender's Tag; returns null when the sender is not a
      /// FrameworkElement. The unboxing cast throws if Tag does not hold an AxesType.
      /// </summary>
      private static AxesType? AxisForSender(object sender)
      {
         var senderAsButton = sender as FrameworkElement;
         if (!DebugTools.AssertNotNull(senderAsButton).Passed)
         {
            return null;
         }

         return (AxesType)senderAsButton.Tag;
      }

      private void AxisButtonClick(object sender, RoutedEventArgs args)
      {
         // Falls back to Z when the sender's axis cannot be resolved.
         var axis = AxisForSender(sender) ?? AxesType.Z;
         ActivateAxis(axis);
      }

      private void AxisButtonMouseEnter(object sender, MouseEventArgs args)
      {
         HighlightedAxis = AxisForSender(sender);
      }

      private void AxisButtonMouseLeave(object sender, MouseEventArgs args)
      {
         // Leaving a button is expected to match the highlight set when the mouse entered it; the
         // highlight is cleared either way.
         DebugTools.DevAssert(AxisForSender(sender) == HighlightedAxis);
         HighlightedAxis = null;
      }
   }
}
