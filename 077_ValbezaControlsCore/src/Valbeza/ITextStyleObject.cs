using System.Windows;
using System.Windows.Media;

namespace Valbeza
{
    /// <summary>
    /// A text style or text format as the presentation settings save it. A null value is not set.
    /// </summary>
    public interface ITextStyleObject
    {
        string Name { get; set; }
        string StyleKey { get; set; }
        string BasedOnKey { get; set; }
        FontFamily FontFamily { get; }
        double? FontSizeInPoints { get; }
        FontWeight? FontWeight { get; }
        FontStyle? FontStyle { get; }
        TextDecorationCollection TextDecorations { get; set; }
        FontVariants? Variants { get; }
        Brush Background { get; }
        Brush Foreground { get; }
        Thickness? Margin { get; }
        TextMarkerStyle? MarkerStyle { get; }
        double? TextIndent { get; }
        TextAlignment? TextAlignment { get; }
    }
}
