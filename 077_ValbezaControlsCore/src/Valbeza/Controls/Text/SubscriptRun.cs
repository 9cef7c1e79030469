/*
 * A text run locked to subscript alignment. The static constructor overrides BaselineAlignment
 * metadata for this type with a coercion that ignores the requested value and returns
 * DefaultAlignment, and every constructor also assigns it. DefaultAlignment is captured from
 * CustomScriptsSettings at type initialization, so later edits to that setting do not reach this
 * type.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Runtime;

namespace Valbeza.Controls.Text
{
    public class SubscriptRun : CustomScriptRunBase, Valbeza.Wpf.ISubscript, Valbeza.Wpf.ICustomFontSizeOwner
    {
        private static readonly Type TypeOfThis = typeof(SubscriptRun);
        public static readonly BaselineAlignment DefaultAlignment = CustomScriptsSettings.SubscriptAlignment;

        static SubscriptRun()
        {
            // Keeps the inherited default value and adds no change callback; only the coercion is
            // new.
            BaselineAlignmentProperty.OverrideMetadata(TypeOfThis,
                new FrameworkPropertyMetadata(BaselineAlignmentProperty.DefaultMetadata.DefaultValue, null,
                new CoerceValueCallback(CoerceBaselineAlignmentCallback)));
        }

        /// <summary>
        /// Returns DefaultAlignment whatever value is requested, so setting Top still yields the
        /// subscript alignment.
        /// </summary>
        private static object CoerceBaselineAlignmentCallback(DependencyObject depObj, object value)
        {
            return SubscriptRun.DefaultAlignment;
        }

        public SubscriptRun()
            : base()
        {
            InitBaseline();
        }
        public SubscriptRun(string text)
            : base(text)
        {
            InitBaseline();
        }
        public SubscriptRun(string text, TextPointer insertionPosition)
            : base(text, insertionPosition)
        {
            InitBaseline();
        }

        void InitBaseline()
        {
            BaselineAlignment = DefaultAlignment;
        }

        /// <summary>
        /// Supplies the Subscript font variant to the base class through this override.
        /// </summary>
        protected override FontVariants FontVariantsForCopy
        {
            get { return FontVariants.Subscript; }
        }
    }
}
