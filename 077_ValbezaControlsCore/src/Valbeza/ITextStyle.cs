/*
 * Declares a named text style: its identifying keys, the character and paragraph values it may
 * set, the WPF Style it yields, and the operations that relate it to the style it is based on.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Valbeza
{
    /// <summary>
    /// A named text style as the style editor and the worksheet read and change it
    /// (<see cref="TextStyle"/>).
    /// </summary>
    public interface ITextStyle
    {
        string Name { get; set; }
        string StyleKey { get; set; }
        string BasedOnKey { get; set; }
        FontFamily FontFamily { get; set; }
        /// <summary>
        /// These values are nullable, so a style can hold no value for a property, while TextFormat
        /// always holds one.
        /// </summary>
        double? FontSize { get; set; }
        FontWeight? FontWeight { get; set; }
        FontStyle? FontStyle { get; set; }
        TextDecorationCollection TextDecorations { get; set; }
        Brush Background { get; set; }
        Brush Foreground { get; set; }
        Thickness? Margin { get; set; }
        TextMarkerStyle? MarkerStyle { get; set; }
        double? TextIndent { get; set; }
        TextAlignment? TextAlignment { get; set; }
        /// <summary>
        /// These members have getters only, unlike the values above, so callers can't replace them
        /// through this interface.
        /// </summary>
        TextEffectCollection TextEffects { get; }
        BaselineAlignment? BaselineAlignment { get; }
        Style Style { get; }
        void UpdateBasedOn(TextStyle basedOn, IList<TextStyleData> stylesCollection, bool dropInherited);
        void MergeBasedOn();
        Dictionary<string, TextStylePropertyInfoExt> GetSetters(Style style, Dictionary<string, TextStylePropertyInfoExt> setters, bool isBasedOn);
    }
}
