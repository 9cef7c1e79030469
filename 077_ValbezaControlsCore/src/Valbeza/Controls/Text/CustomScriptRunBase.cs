using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Valbeza.Wpf;

namespace Valbeza.Controls.Text
{
    /// <summary>
    /// Base of the subscript and superscript runs: a run drawn smaller than the text around it,
    /// which reports (and saves) the size of that text. While its document is serialized (copied or
    /// saved) it carries its script as a font variant, so the text keeps it outside these run types.
    /// </summary>
    public abstract class CustomScriptRunBase : Run
    {
        /// <summary>
        /// The font size the run reports: that of the surrounding text, before the script ratio.
        /// </summary>
        public static readonly DependencyProperty FontSizeForReportProperty = DependencyProperty.Register(
            "FontSizeForReport", typeof(double), typeof(CustomScriptRunBase), new FrameworkPropertyMetadata(double.NaN, OnFontSizeForReportChanged));

        /// <summary>
        /// Set (inherited) on a document while it is serialized.
        /// </summary>
        public static readonly DependencyProperty IsInSerializationProperty = DependencyProperty.RegisterAttached(
            "IsInSerialization", typeof(bool), typeof(CustomScriptRunBase),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits, OnIsInSerializationChanged));

        protected CustomScriptRunBase()
        {
        }

        protected CustomScriptRunBase(string text)
            : base(text)
        {
        }

        protected CustomScriptRunBase(string text, TextPointer insertionPosition)
            : base(text, insertionPosition)
        {
        }

        public double FontSizeForReport
        {
            get { return (double)GetValue(FontSizeForReportProperty); }
            set { SetValue(FontSizeForReportProperty, value); }
        }

        /// <summary>
        /// The font variant that stands for this run's script in a copy.
        /// </summary>
        protected abstract FontVariants FontVariantsForCopy { get; }

        /// <summary>
        /// Gives the runs the range covers the script state: plain runs, subscript runs or
        /// superscript runs; reviveFontSize is the font size of the converted runs (NaN keeps
        /// theirs).
        /// </summary>
        public static void ToggleRangeText(TextRange range, ScriptState state, double reviveFontSize)
        {
            var targetType = state == ScriptState.Subscript ? typeof(SubscriptRun)
                : state == ScriptState.Superscript ? typeof(SuperscriptRun) : typeof(Run);
            foreach (var run in range.EnumerateInlinesInRange<Run>(false).ToList())
            {
                if (CustomScriptServiceFunctions.RunTypeToScriptState(run) != state)
                    CustomScriptServiceFunctions.ConvertScriptLevelInternal(run, targetType, reviveFontSize);
            }
        }

        /// <summary>
        /// Copied script runs arrive as plain runs carrying the subscript or superscript font
        /// variant (see IsInSerialization); they become script runs again.
        /// </summary>
        public static void RecoverSubSuperscriptRunsInRange(TextRange range)
        {
            foreach (var run in range.EnumerateInlinesInRange<Run>(true).ToList())
            {
                if (run is CustomScriptRunBase)
                    continue;
                var variant = run.Typography.Variants;
                if (variant == FontVariants.Subscript)
                    CustomScriptServiceFunctions.ConvertScriptLevelInternal(run, typeof(SubscriptRun), double.NaN);
                else if (variant == FontVariants.Superscript)
                    CustomScriptServiceFunctions.ConvertScriptLevelInternal(run, typeof(SuperscriptRun), double.NaN);
            }
        }

        private static void OnFontSizeForReportChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var size = (double)e.NewValue;
            if (!double.IsNaN(size))
            {
                ((CustomScriptRunBase)d).FontSize = size * CustomScriptsSettings.FontRatio;
            }
        }

        private static void OnIsInSerializationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CustomScriptRunBase run)
            {
                run.Typography.Variants = (bool)e.NewValue ? run.FontVariantsForCopy : FontVariants.Normal;
            }
        }
    }
}
