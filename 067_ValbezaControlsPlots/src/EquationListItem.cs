/*
 * Shows one equation of an equation list above a row of short sample lines, one for each trace
 * drawn for it, in that trace's colour and weight. The _traces list and the sample panel are kept
 * in the same order, so a single index addresses both in AddTrace and RemoveTrace. Keyboard focus
 * entering the item raises ItemChange, and IsItemActive asks the enclosing EquationList about this
 * item's position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Valbeza.Controls.Plots
{
    /// <summary>
    /// An entry of an equation list: the plot equation, and below it a short sample line of each
    /// trace drawn for it, in the trace's colour.
    /// </summary>
    public class EquationListItem : UserControl, IEquationListItem
    {
        private readonly StackPanel _panel = new StackPanel();
        private readonly ContentControl _equationHost = new ContentControl { Focusable = false };
        private readonly StackPanel _traceSamples = new StackPanel { Orientation = Orientation.Horizontal };
        private readonly List<IPlotTrace> _traces = new List<IPlotTrace>();
        private IPlotEquation _equation;

        public event Action<EquationListItem> ItemChange;

        public EquationListItem()
        {
            Focusable = false;
            _panel.Children.Add(_equationHost);
            _panel.Children.Add(_traceSamples);
            Content = _panel;
            // handledEventsToo is true, so focus moving into the hosted equation still raises
            // ItemChange even when a child has already handled the event.
            AddHandler(GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler((s, e) => ItemChange?.Invoke(this)), true);
        }

        public IPlotEquation Equation
        {
            get => _equation;
            set
            {
                _equation = value;
                _equationHost.Content = value;
            }
        }

        public IEnumerable<IPlotTrace> Traces => _traces;

        public bool IsItemActive
        {
            get
            {
                DependencyObject list = this;
                // Climbs the logical tree, falling back to the visual parent where there is no
                // logical one, until it reaches an EquationList or runs out of parents.
                while (list != null && !(list is EquationList))
                    list = LogicalTreeHelper.GetParent(list) ?? VisualTreeHelper.GetParent(list);
                // The item is active only when it sits in a Panel inside an EquationList; its
                // index in that panel is what the list checks.
                return list is EquationList equationList && Parent is Panel panel && equationList.IsItemActive(panel.Children.IndexOf(this));
            }
        }

        /// <summary>
        /// True when a trace of this equation shows labels (string values) on an axis.
        /// </summary>
        public bool ContainsLabels => _traces.Any(trace =>
            (trace.XAxis != null && trace.XAxis.IsDiscrete) || (trace.YAxis != null && trace.YAxis.IsDiscrete));

        public void AddTrace(IPlotTrace trace)
        {
            AddTrace(trace, _traces.Count);
        }

        public void AddTrace(IPlotTrace trace, int index)
        {
            // Clamps the index: with 3 traces, 10 becomes 3 (an append) and -2 becomes 0.
            index = Math.Max(0, Math.Min(index, _traces.Count));
            _traces.Insert(index, trace);
            _traceSamples.Children.Insert(index, CreateSample(trace));
        }

        public void RemoveTrace(int index)
        {
            // Out-of-range indexes are ignored rather than raising an exception.
            if (index < 0 || index >= _traces.Count)
                return;
            _traces.RemoveAt(index);
            _traceSamples.Children.RemoveAt(index);
        }

        public void ClearTraces()
        {
            _traces.Clear();
            _traceSamples.Children.Clear();
        }

        private static FrameworkElement CreateSample(IPlotTrace trace)
        {
            var line = new System.Windows.Shapes.Line { X1 = 0, X2 = 20, Y1 = 3, Y2 = 3, Margin = new Thickness(2, 0, 2, 0) };
            line.Stroke = new SolidColorBrush(trace.Color);
            line.StrokeThickness = trace.LineWeight;
            // Keeps the sample in step with later colour and weight changes of the trace.
            trace.TraceChanged += changed =>
            {
                line.Stroke = new SolidColorBrush(changed.Color);
                line.StrokeThickness = changed.LineWeight;
            };
            return line;
        }
    }
}
