using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Core;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// A font of the worksheet (as the font of one kind of label): the members read and write the
    /// wrapped font itself, so a change shows on every region that uses it. Style, weight and
    /// decorations are given in the API's own enumerations, which carry the names WPF gives them.
    /// </summary>
    public class ExtendedFontApi : IPrimeApi
    {
        private readonly ExtendedFont _font;

        public ExtendedFontApi(ExtendedFont font)
        {
            _font = font;
        }

        [SerializableMember]
        public string FontFamily => _font.FontFamily?.Source;

        [SerializableMember]
        public double FontSize => _font.FontSize;

        [SerializableMember]
        public FontStyles FontStyle => (FontStyles)Enum.Parse(typeof(FontStyles), _font.FontStyle.ToString());

        [SerializableMember]
        public FontWeights FontWeight => (FontWeights)Enum.Parse(typeof(FontWeights), _font.FontWeight.ToString());

        /// <summary>
        /// The location of the first decoration, or Empty when there is none.
        /// </summary>
        [SerializableMember]
        public TextDecorations TextDecorations
        {
            get
            {
                var decoration = _font.TextDecorations?.FirstOrDefault();
                return decoration == null
                    ? TextDecorations.Empty
                    : (TextDecorations)Enum.Parse(typeof(TextDecorations), decoration.Location.ToString(), true);
            }
        }

        /// <summary>
        /// The color of a solid foreground, as #AARRGGBB.
        /// </summary>
        [SerializableMember]
        public string FontColor => (_font.Foreground as SolidColorBrush)?.Color.ToString();

        public void SetFontFamily(string fontFamily)
        {
            _font.FontFamily = new System.Windows.Media.FontFamily(fontFamily);
        }

        public void SetFontSize(double fontSize)
        {
            _font.FontSize = fontSize;
        }

        public void SetFontStyle(FontStyles fontStyle)
        {
            _font.FontStyle = (System.Windows.FontStyle)new FontStyleConverter().ConvertFromInvariantString(fontStyle.ToString());
        }

        public void SetFontWeight(FontWeights fontWeight)
        {
            _font.FontWeight = (System.Windows.FontWeight)new FontWeightConverter().ConvertFromInvariantString(fontWeight.ToString());
        }

        public void SetTextDecorations(TextDecorations textDecorations)
        {
            switch (textDecorations)
            {
                case TextDecorations.Underline:
                    _font.TextDecorations = System.Windows.TextDecorations.Underline;
                    break;
                case TextDecorations.Strikethrough:
                    _font.TextDecorations = System.Windows.TextDecorations.Strikethrough;
                    break;
                case TextDecorations.Baseline:
                    _font.TextDecorations = System.Windows.TextDecorations.Baseline;
                    break;
                case TextDecorations.Overline:
                    _font.TextDecorations = System.Windows.TextDecorations.OverLine;
                    break;
                default:
                    _font.TextDecorations = new TextDecorationCollection();
                    break;
            }
        }

        public void SetFontColor(string fontColor)
        {
            _font.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(fontColor));
        }

        public object WrappedObject => _font;
    }
}
