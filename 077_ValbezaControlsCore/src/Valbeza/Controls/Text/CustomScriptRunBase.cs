using System.Windows;
using System.Windows.Documents;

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
