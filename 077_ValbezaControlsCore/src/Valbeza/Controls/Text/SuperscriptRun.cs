/*
 * A text run locked to superscript alignment. The type-level coercion installed in the static
 * constructor discards any requested BaselineAlignment and substitutes DefaultAlignment, and each
 * constructor sets the same value again. DefaultAlignment is read from CustomScriptsSettings once,
 * when this type initializes, so changing that setting afterwards leaves existing and new runs
 * unchanged.
 */
using System;
using Valbeza.Wpf;
using System.Windows.Documents;
using System.Windows;
using System.Runtime;

namespace Valbeza.Controls.Text
{
    public class SuperscriptRun : CustomScriptRunBase, Valbeza.Wpf.ISuperscript, Valbeza.Wpf.ICustomFontSizeOwner
    {
        private static readonly Type TypeOfThis = typeof(SuperscriptRun);
        public static readonly BaselineAlignment DefaultAlignment = CustomScriptsSettings.SuperscriptAlignment;

        static SuperscriptRun()
        {
            // Reuses the inherited default and adds no changed callback; only the coercion differs
            // from the base metadata.
            BaselineAlignmentProperty.OverrideMetadata(TypeOfThis,
                new FrameworkPropertyMetadata(BaselineAlignmentProperty.DefaultMetadata.DefaultValue, null,
                new CoerceValueCallback(CoerceBaselineAlignmentCallback)));
        }

        private static object CoerceBaselineAlignmentCallback(DependencyObject depObj, object value)
        {
            // Ignores value entirely, so for example assigning Bottom still leaves the run at
            // superscript alignment.
            return SuperscriptRun.DefaultAlignment;
        }
        public SuperscriptRun()
            : base()
        {
            InitBaseline();
        }
        public SuperscriptRun(string text)
            : base(text)
        {
            InitBaseline();
        }
        public SuperscriptRun(string text, TextPointer insertionPosition)
            : base(text, insertionPosition)
        {
            InitBaseline();
        }

        void InitBaseline()
        {
            BaselineAlignment = DefaultAlignment;
        }

        /// <summary>
        /// Supplies the Superscript font variant to the base class through this override.
        /// </summary>
        protected override FontVariants FontVariantsForCopy
        {
            get { return FontVariants.Superscript; }
        }
    }
}
