/*
 * Holds the equation debug-highlight settings as properties that raise change notifications only
 * when a value actually changes. The constructor binds two routed commands to handlers, and each
 * handler casts the command parameter and writes the matching property. The color offset command
 * adds its parameter to the current offset, while the highlight method command replaces the
 * coloring method outright. Binding targets can refer to the properties through the names in
 * PropertyNames, which match the strings passed to the notifications.
 */
using System.ComponentModel;
using System.Windows.Input;

using Valbeza.Controls.Core;
using Valbeza.Core;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Debug display settings of the occurrence editor.
    /// </summary>
    /// <remarks>
    /// By including Creo.Control.EquationControl
    /// the class will be visible, bound to the debug worksheet
    /// ribbon methods for controlling equation debug display
    /// before the Occurrence Editor is removed we should
    /// de-couple this component into a more logical form, since
    /// this is a DataContext that EquationImage is bound to
    /// and other pages are bound to this as well.
    /// </remarks>
    public class DebugStyle : ViewModelBase
    {
        /// <summary>
        /// Backing fields for the public properties; they are only written through the property
        /// setters, so every real change is announced.
        /// </summary>
        private bool _permanentHighlight;
        private int _highlightColorOffset;
        private bool _highlightOperator;
        private bool _highlightLeftOperand;
        private bool _highlightRightOperand;
        private ColoringMethod _highlightStyle;

        /// <summary>
        /// Handled by OnChangeHighlightMethod; the command parameter must be a ColoringMethod,
        /// since the handler casts it.
        /// </summary>
        public static readonly RoutedCommand SetHighlightMethodCommand = new RoutedCommand("SetHighlightMethod", typeof(DebugStyle));
        /// <summary>
        /// Handled by OnChangeHighlightColorOffsetMethod; the command parameter must be a boxed
        /// int, since the handler unboxes it.
        /// </summary>
        public static readonly RoutedCommand SetHighlightColorOffsetCommand = new RoutedCommand("SetHighlightColorOffset", typeof(DebugStyle));

        /// <summary>
        /// Property-name strings used in the change notifications, so listeners can compare against
        /// the same names.
        /// </summary>
        public static class PropertyNames
        {
            public const string PermanentHighlight = "PermanentHighlight";
            public static string HighlightColorOffset = "HighlightColorOffset";
            public static string HighlightOperator = "HighlightOperator";
            public static string HighlightLeftOperand = "HighlightLeftOperand";
            public static string HighlightRightOperand = "HighlightRightOperand";
            public static string HighlightStyle = "HighlightStyle";
        }

        /// <summary>
        /// Both bindings are made per instance, so each DebugStyle responds to the commands only
        /// through its own bindings.
        /// </summary>
        public DebugStyle()
        {
            CreateCommandBinding(SetHighlightMethodCommand, OnChangeHighlightMethod);

            CreateCommandBinding(SetHighlightColorOffsetCommand, OnChangeHighlightColorOffsetMethod);
        }

        /// <summary>
        /// Shifts the offset relative to its current value rather than setting it; e.g. offset 3
        /// with parameter -1 gives 2.
        /// </summary>
        public void OnChangeHighlightColorOffsetMethod(object param)
        {
            // Unboxing cast; a parameter that is null or not an int throws here before the offset
            // changes.
            var offset = (int)param;
            // Goes through the setter, so a parameter of 0 leaves the value unchanged and raises
            // no notification.
            HighlightColorOffset += offset;
        }

        public void OnChangeHighlightMethod(object param)
        {
            // A value equal to the current style raises no notification because of the setter's
            // equality check.
            HighlightStyle = (ColoringMethod)param;
        }

        public bool PermanentHighlight
        {
            get { return _permanentHighlight; }
            set
            {
                // Same equality guard as every other setter here: assigning the current value is a
                // no-op.
                if (_permanentHighlight != value)
                {
                    _permanentHighlight = value;
                    // Uses a literal name where the other setters use PropertyNames; the string
                    // equals PropertyNames.PermanentHighlight.
                    NotifyPropertyChanged("PermanentHighlight");
                }
            }
        }

        public int HighlightColorOffset
        {
            get { return _highlightColorOffset; }
            set
            {
                if (_highlightColorOffset != value)
                {
                    _highlightColorOffset = value;
                    NotifyPropertyChanged(PropertyNames.HighlightColorOffset);
                }
            }
        }

        public bool HighlightOperator
        {
            get { return _highlightOperator; }
            set
            {
                if (_highlightOperator != value)
                {
                    _highlightOperator = value;
                    NotifyPropertyChanged(PropertyNames.HighlightOperator);
                }
            }
        }

        public bool HighlightLeftOperand
        {
            get { return _highlightLeftOperand; }
            set
            {
                if (_highlightLeftOperand != value)
                {
                    _highlightLeftOperand = value;
                    NotifyPropertyChanged(PropertyNames.HighlightLeftOperand);
                }
            }
        }

        public bool HighlightRightOperand
        {
            get { return _highlightRightOperand; }
            set
            {
                if (_highlightRightOperand != value)
                {
                    _highlightRightOperand = value;
                    NotifyPropertyChanged(PropertyNames.HighlightRightOperand);
                }
            }
        }

        public ColoringMethod HighlightStyle
        {
            get { return _highlightStyle; }
            set
            {
                if (_highlightStyle != value)
                {
                    _highlightStyle = value;
                    NotifyPropertyChanged(PropertyNames.HighlightStyle);
                }
            }
        }

        /// <summary>
        /// Single funnel for all notifications, forwarding to the base class's OnPropertyChanged.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            OnPropertyChanged(info);
        }

    } // public class DebugStyle


} // namespace Valbeza.Controls.Internal
