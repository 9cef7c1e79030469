/*
 * Copies a TextFormat's values onto WPF text, either a TextRange or a whole FlowDocument, and
 * skips every value the format marks as mixed. Both methods share one list of character properties
 * and one mixed check. Alignment is handled on its own, and margin, indent and list marker are
 * never applied here.
 */
using System;
using System.Windows;
using System.Windows.Documents;

namespace Valbeza.Core
{
    /// <summary>
    /// Puts a text format on text: the values it holds (not the mixed ones).
    /// </summary>
    public static class TextFormatExtensions
    {
        /// <summary>
        /// These are the same property objects as those of TextElement, Inline and Typography,
        /// because TextFormat registers them with AddOwner, so they can be set directly on ranges
        /// and documents.
        /// </summary>
        private static readonly DependencyProperty[] CharacterProperties =
        {
            TextFormat.FontFamilyProperty, TextFormat.FontSizeProperty, TextFormat.FontWeightProperty, TextFormat.FontStyleProperty,
            TextFormat.ForegroundProperty, TextFormat.BackgroundProperty, TextFormat.TextDecorationsProperty, TextFormat.VariantsProperty
        };

        /// <summary>
        /// Variants has no mixed flag in the format, so it is never reported as mixed and is always
        /// applied.
        /// </summary>
        private static bool IsMixed(TextFormat format, DependencyProperty property)
        {
            return (property == TextFormat.FontFamilyProperty && format.MixedFontFamily) ||
                   (property == TextFormat.FontSizeProperty && format.MixedFontSize) ||
                   (property == TextFormat.FontWeightProperty && format.MixedFontWeight) ||
                   (property == TextFormat.FontStyleProperty && format.MixedFontStyle) ||
                   (property == TextFormat.ForegroundProperty && format.MixedForeground) ||
                   (property == TextFormat.BackgroundProperty && format.MixedBackground) ||
                   (property == TextFormat.TextDecorationsProperty && format.MixedTextDecorations);
        }

        /// <summary>
        /// The character values on every run of the range, the alignment on its paragraphs.
        /// </summary>
        public static void ApplyTextFormatValues(this TextRange range, TextFormat format)
        {
            if (range == null || format == null)
                return;
            foreach (var property in CharacterProperties)
            {
                // A mixed property's stored value doesn't describe the whole source, so skipping
                // it leaves each run's own value as it is.
                if (!IsMixed(format, property))
                    range.ApplyPropertyValue(property, format.GetValue(property));
            }
            // Set through the range, this paragraph property reaches the paragraphs the range
            // touches.
            if (!format.MixedTextAlignment)
                range.ApplyPropertyValue(Block.TextAlignmentProperty, format.TextAlignment);
        }

        /// <summary>
        /// The character values and the alignment on the document, which its text inherits.
        /// </summary>
        public static void ApplyTextFormatValues(this FlowDocument document, TextFormat format)
        {
            if (document == null || format == null)
                return;
            foreach (var property in CharacterProperties)
            {
                // Decorations and variants are left out here, so a document gets them only when
                // the format is applied through a range.
                if (!IsMixed(format, property) && property != TextFormat.TextDecorationsProperty && property != TextFormat.VariantsProperty)
                    document.SetValue(property, format.GetValue(property));
            }
            if (!format.MixedTextAlignment)
                document.TextAlignment = format.TextAlignment;
        }
    }
}
