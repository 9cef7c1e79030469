/*
 * Reads a TextFormat and reports each property as a plain value, returning null whenever the
 * matching Mixed flag is set. Font size is given in points. Colors use Color.ToString, e.g.
 * #FF000000 for opaque black.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Valbeza.Core;

namespace Valbeza.SpiritAutomation
{
    public class TextFormatPropertiesApi : IPrimeApi
    {
        protected TextFormat TextFormat { get; private set; }

        public TextFormatPropertiesApi(TextFormat textFormat)
        {
            TextFormat = textFormat;
        }

        [SerializableMember]
        public String FontFamily
        {
            get { return TextFormat.MixedFontFamily ? null : TextFormat.FontFamily.Source; }
        }

        [SerializableMember]
        public Double? FontSize
        {
            get { return TextFormat.MixedFontSize ? default(double?) : TextFormat.FontSizeInPoints; }
        }

        [SerializableMember]
        public Boolean? Bold
        {
            // Only FontWeights.Bold counts; other heavy weights such as SemiBold give false.
            get { return TextFormat.MixedFontWeight ? default(bool?) : TextFormat.FontWeight.Equals(System.Windows.FontWeights.Bold); }
        }

        [SerializableMember]
        public Boolean? Italic
        {
            get { return TextFormat.MixedFontStyle ? default(bool?) : TextFormat.FontStyle.Equals(System.Windows.FontStyles.Italic); }
        }

        [SerializableMember]
        public Boolean? Underline
        {
            // True only when there is exactly one decoration and its location equals the standard
            // underline's, so an underline combined with a strikethrough gives false.
            get { return TextFormat.MixedTextDecorations ? default(bool?) : TextFormat.TextDecorations.Count == 1 && TextFormat.TextDecorations[0].Location.Equals(System.Windows.TextDecorations.Underline[0].Location); }
        }

        [SerializableMember]
        public String FontColor
        {
            get { return TextFormat.MixedForeground ? null : ((SolidColorBrush)TextFormat.Foreground).Color.ToString(); }
        }

        [SerializableMember]
        public String HighlightColor
        {
            get { return TextFormat.MixedBackground ? null : ((SolidColorBrush)TextFormat.Background).Color.ToString(); }
        }

        [SerializableMember]
        public TextMarkerStyle? ListStyle
        {
            get { return TextFormat.MixedMarkerStyle ? default(TextMarkerStyle?) : TextFormat.MarkerStyle; }
        }

        [SerializableMember]
        public TextAlignment? TextAlignment
        {
            get { return TextFormat.MixedTextAlignment ? default(TextAlignment?) : TextFormat.TextAlignment; }
        }

        /// <summary>
        /// Explicit implementation, so the wrapped TextFormat can be reached only through
        /// IPrimeApi.
        /// </summary>
        object IPrimeApi.WrappedObject
        {
            get { return TextFormat; }
        }
    }
}
