/*
 * Holds the category key and text of a conversion annotation message. Text is the XAML content
 * property and is also what ToString returns.
 */
using System.Windows.Markup;

namespace Valbeza.Controls.Core.Serialization
{
    [ContentProperty("Text")]
    public class ConversionAnnotationMessage
    {
        /// <summary>
        /// Marks the key as a value that localization tools may read but must not change or
        /// translate.
        /// </summary>
        [System.Windows.Localizability(System.Windows.LocalizationCategory.None, Modifiability = System.Windows.Modifiability.Unmodifiable, Readability = System.Windows.Readability.Readable)]
        public string CategoryKey { get; set; }
        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
