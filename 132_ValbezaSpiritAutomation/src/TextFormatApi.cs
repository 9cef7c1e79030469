/*
 * Applies character formatting to a TextFormat, and list and alignment changes to an input
 * element. The character setters write straight to the TextFormat passed to the base class. The
 * list and alignment methods run WPF editing commands with the constructor's control as target.
 * That control's own command handling therefore decides which text those methods change.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Valbeza.Core;
using Valbeza.Wpf;
namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Api for Text Format.
    /// </summary>
    public class TextFormatApi : TextFormatPropertiesApi
    {
        /// <summary>
        /// Target of every EditingCommands call in this class; the character setters never use it.
        /// </summary>
        readonly IInputElement _control;

        public TextFormatApi(TextFormat textFormat, IInputElement control)
             :base(textFormat)
        {
            _control = control;
        }

        public void SetFontFamily(string fontFamily)
        {
            TextFormat.FontFamily = new FontFamily(fontFamily);
        }

        public void SetFontSize(double fontSize)
        {
            TextFormat.FontSizeInPoints = fontSize;
        }

        public void SetBold(bool bold)
        {
            // Only Bold or Normal can be set here, so weights such as SemiBold are not reachable
            // through this method.
            TextFormat.FontWeight = bold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
        }

        public void SetItalic(bool italic)
        {
            TextFormat.FontStyle = italic ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
        }

        public void SetUnderline(bool underline)
        {
            // Replaces the whole decoration collection. True leaves only Underline and false
            // leaves an empty collection, so any other decoration, such as a strikethrough, is
            // dropped either way.
            TextFormat.TextDecorations = underline ? System.Windows.TextDecorations.Underline : new TextDecorationCollection();
        }

        public void SetFontColor(string foregroundColor)
        {
            // WpfUtils.WpfColorFromName turns the name into a Color, and each call makes a new
            // brush; SetHighlightColor works the same way for the background.
            TextFormat.Foreground = new SolidColorBrush(WpfUtils.WpfColorFromName(foregroundColor));
        }

        public void SetHighlightColor(string backgroundColor)
        {
            TextFormat.Background = new SolidColorBrush(WpfUtils.WpfColorFromName(backgroundColor));
        }

        public void ToggleBulletedList()
        {
            // Runs with no parameter, so what the toggle acts on is left to the target control.
            EditingCommands.ToggleBullets.Execute(null, _control);
        }

        public void ToggleNumberedList()
        {
            EditingCommands.ToggleNumbering.Execute(null, _control);
        }

        /// <summary>
        /// Sets the list style to the given TextMarkerStyle
        /// </summary>
        /// <remarks>The list commands are toggled only when the current list style differs from the requested one.
        /// Only None, Disc and Decimal are supported; other TextMarkerStyles are ignored.</remarks>
        public void SetListStyle(TextMarkerStyle textMarkerStyle)
        {
            // Each case runs at most one toggle, chosen by comparing the request with ListStyle
            // from the base class. For example, asking for Disc while ListStyle is Decimal runs
            // ToggleBullets once. Asking for Disc while already Disc, or None while already None,
            // reaches default and changes nothing.
            switch (textMarkerStyle)
            {
                // Removing a list needs the toggle that matches the list kind now present, so None
                // has one case for bullets and one for numbering.
                case TextMarkerStyle.None when ListStyle is TextMarkerStyle.Disc:
                    EditingCommands.ToggleBullets.Execute(null, _control);
                    break;

                case TextMarkerStyle.None when ListStyle is TextMarkerStyle.Decimal:
                    EditingCommands.ToggleNumbering.Execute(null, _control);
                    break;

                case TextMarkerStyle.Disc when ListStyle is not TextMarkerStyle.Disc:
                    EditingCommands.ToggleBullets.Execute(null, _control);
                    break;

                case TextMarkerStyle.Decimal when ListStyle is not TextMarkerStyle.Decimal:
                    EditingCommands.ToggleNumbering.Execute(null, _control);
                    break;
                default:
                    break;
            }
        }

        public void SetTextAlignment(TextAlignment textAlignment)
        {
            // Each alignment maps to its own editing command, and a value matching none of these
            // cases runs nothing.
            switch (textAlignment)
            {
                case System.Windows.TextAlignment.Left:
                    EditingCommands.AlignLeft.Execute(null, _control);
                    break;
                case System.Windows.TextAlignment.Right:
                    EditingCommands.AlignRight.Execute(null, _control);
                    break;
                case System.Windows.TextAlignment.Center:
                    EditingCommands.AlignCenter.Execute(null, _control);
                    break;
                case System.Windows.TextAlignment.Justify:
                    EditingCommands.AlignJustify.Execute(null, _control);
                    break;
            }
        }
    }
}
