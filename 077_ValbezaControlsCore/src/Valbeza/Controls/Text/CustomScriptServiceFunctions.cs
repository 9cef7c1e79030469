/*
 * Works out a run's script state from its marker interfaces, rebuilds a run as a different Run
 * type, and splits a run in two at a text position. Rebuilding and splitting both copy the
 * source's local formatting through one shared helper. Inside a rich text box, rebuilding inserts
 * the new run at the source's start and then clears the source's text, all within one change
 * block; outside one it only returns a detached copy.
 */
using Valbeza.Controls.Core;
using Valbeza.Wpf;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
namespace Valbeza.Controls.Text
{
    public static class CustomScriptServiceFunctions
    {
        /// <summary>
        /// ISubscript is tested first, so a run that implements both interfaces reports Subscript.
        /// </summary>
        public static ScriptState RunTypeToScriptState(Run runToCheck) => runToCheck is ISubscript ?
            ScriptState.Subscript : runToCheck is ISuperscript ?
            ScriptState.Superscript : ScriptState.None;

        internal static Run ConvertScriptLevelInternal(Run sourceRun, Type targetType, double reviveFontSize)
        {
            // A target type that is not a Run type yields null once the assert fails.
            if (DebugTools.DevAssert(typeof(Run).IsAssignableFrom(targetType)).Failed)
                return null;

            Run run;
            // This in-place path runs only when the run's document is hosted in a TextBoxBase;
            // otherwise a detached run is built below.
            if (sourceRun.ElementStart.DocumentStart.Parent is FlowDocument doc && doc.Parent is TextBoxBase txtBox)
            {
                using (txtBox.DeclareChangeBlock())
                {
                    // The target type needs a constructor taking the text and an insertion
                    // position; the new run is placed at the source's start.
                    run = Activator.CreateInstance(targetType, sourceRun.Text, sourceRun.ElementStart) as Run;
                    if (run != null)
                    {
                        CopyLocalFormattingValues(sourceRun, run);
                        // NaN means keep the font size that was copied.
                        if (!double.IsNaN(reviveFontSize))
                            run.FontSize = reviveFontSize;
                        run.Typography.Variants = FontVariants.Normal;
                        // The source is emptied only after the copy exists, so its text is never
                        // lost.
                        new TextRange(sourceRun.ElementStart, sourceRun.ElementEnd).Text = string.Empty;
                    }
                }

                return run;
            }
            run = Activator.CreateInstance(targetType, sourceRun.Text) as Run;
            if (run != null)
                CopyLocalFormattingValues(sourceRun, run);
            return run;
        }

        private static void CopyLocalFormattingValues<T>(T sourceObj, T targetObj)
            where T : TextElement
        {
            foreach (var prop in Valbeza.Core.TextFormat.ClearFormatPropsList.Concat(
                new[] { TextElementAttachedProperties.StyleKeyProperty, FrameworkContentElement.TagProperty}).ToList())
            {
                var value = sourceObj.ReadLocalValue(prop);
                // Font size needs special handling: custom-size owners report a stored size, and
                // during a drop the shown size is scaled back, e.g. 6 with a ratio of 0.5 gives
                // 12.
                if (prop.Equals(TextElement.FontSizeProperty))
                {
                    if (sourceObj is ICustomFontSizeOwner)
                        value = sourceObj.ReadLocalValue(CustomScriptRunBase.FontSizeForReportProperty);
                    else if (sourceObj is Run run && run.TryFindAncestorIncludingSelf<IRichTextBase>()?.IsOnDrop == true)
                        value = run.FontSize / CustomScriptsSettings.FontRatio;
                }

                // Unset or null values are skipped, so the target keeps its inherited value.
                if (value != null && !value.Equals(DependencyProperty.UnsetValue))
                    targetObj.SetValue(prop, value);
            }
        }

        /// <summary>
        /// Splits the run at the given position; nothing is split at the very start or end of the run.
        /// </summary>
        internal static Run SplitRun(TextPointer position) =>
            position.Parent is SubscriptRun ? SplitRun<SubscriptRun>(position) :
            position.Parent is SuperscriptRun ? SplitRun<SuperscriptRun>(position) :
            position.Parent is Run ? SplitRun<Run>(position) : null;

        private static T SplitRun<T>(TextPointer position)
            where T : Run
        {
            // A position at either end of the run returns null, so an empty run is never created.
            if (!(position.Parent is Run run) || position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.ElementEnd || position.GetPointerContext(LogicalDirection.Backward) == TextPointerContext.ElementStart)
                return default(T);
            Run run1;
            // The text after the position goes into a new run of the same type placed after the
            // original, and then that text is deleted from the original.
            var text = new TextRange(position, run.ElementEnd).Text;
            CopyLocalFormattingValues(run, run1 = (T)Activator.CreateInstance(typeof(T), text));
            run.SiblingInlines?.InsertAfter(run, run1);
            position.DeleteTextInRun(text.Length);
            return (T)run1;
        }
    }
}
