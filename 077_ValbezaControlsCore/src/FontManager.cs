/*
 * Hands out ExtendedFont objects for a family, point size, style flags and color, caching each one
 * under a key of those six values so equal requests share one instance. The public overloads fill
 * missing format values with the default math family, 11 points, no styling and black, clamp the
 * size to the 4-point minimum, and funnel into the private GetFont, which builds a font only on a
 * cache miss. The cache holds at most 100 fonts: each hit or insert stamps its key with the
 * current time, and adding a 101st font evicts the key with the oldest stamp.
 */
using Valbeza.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    public class FontManager : IFontManager, Valbeza.Services.IService
    {
        /// <summary>
        /// Deriving from Tuple gives value equality and hashing over all six items, which lets it
        /// serve as a dictionary key. The size is compared exactly, so 11.0 and 11.001 are
        /// different keys.
        /// </summary>
        private class FontKey : Tuple<string, double, bool, bool, bool, Color>
        {
            public FontKey(string fontFamilyName, double fontPointSize, bool isItalic, bool isBold, bool isUnderline, Color fontColor) : base(fontFamilyName,
                                                                                                                                            fontPointSize,
                                                                                                                                            isItalic,
                                                                                                                                            isBold,
                                                                                                                                            isUnderline,
                                                                                                                                            fontColor)
            {
            }


            public string FontFamilyName => Item1;
            public double FontPointSize => Item2;
            public bool   IsItalic => Item3;
            public bool   IsBold => Item4;
            public bool   IsUnderline => Item5;
            public Color  FontColor => Item6;
        }

        public ExtendedFont GetFont(string fontFamilyName, double fontPointSize, bool isItalic, bool isBold, bool isUnderline, Color? fontColor)
        {
            // For example, a request for 3 points is raised to 4 points before the key is built.
            if (fontPointSize < FontConstants.MinimumFontSizeInPoints)
            {
                fontPointSize = FontConstants.MinimumFontSizeInPoints;
            }

            // A null color is keyed as black, so it shares its cache entry with an explicit black
            // request.
            var key = new FontKey(fontFamilyName, fontPointSize, isItalic, isBold, isUnderline, fontColor ?? Colors.Black);
            return GetFont(key);
        }

        /// <summary>
        /// Gets the font for the given math format.
        /// This call does not attempt to scale the font to the exam's scale factor.
        /// </summary>
        public ExtendedFont GetFont(IMathFormat mathFormat)
        {
            // Each null property takes the default, so a format with only FontSize = 14 yields a
            // 14-point, upright, normal-weight, black font in the default math family.
            return GetFont(mathFormat.FontFamilyName ?? FontConstants.DefaultMathFontFamilyName,
                           mathFormat.FontSize ?? FontConstants.DefaultMathFontSizeInPoints,
                           mathFormat.IsItalic ?? false,
                           mathFormat.IsBold ?? false,
                           mathFormat.IsUnderline ?? false,
                           mathFormat.FontColor ?? Colors.Black);
        }
        /// <summary>
        /// Gets the scaled font for the given math format and the given scale factor
        /// </summary>
        public ExtendedFont GetScaledFont(IMathFormat mathFormat, double scaleFactor)
        {
            // The scaled size is set on a new StaticMathFormat built from mathFormat, not on
            // mathFormat itself.
            var scaledFormat = new StaticMathFormat(mathFormat);
            scaledFormat.FontSize = GetScaledFontSize(scaledFormat, scaleFactor);
            return GetFont(scaledFormat);
        }

        public double GetScaledFontSize(IMathFormat mathFormat, double scaleFactor)
        {
            var fontSize = mathFormat.FontSize ?? FontConstants.DefaultMathFontSizeInPoints;
            // Rounding to two decimals limits how many distinct sizes reach the cache. For
            // example, 11 × 1.25 = 13.75 stays 13.75, while 11 × 0.3 = 3.3 is raised to 4.
            var scaledFontSize = Math.Max(FontConstants.MinimumFontSizeInPoints, Math.Round(fontSize * scaleFactor, 2, MidpointRounding.AwayFromZero));
            return scaledFontSize;
        }

        private const int                                 MaxCacheSize = 100;
        private readonly Dictionary<FontKey, ExtendedFont> _fontCache = new Dictionary<FontKey, ExtendedFont>();
        /// <summary>
        /// Last-use time per cached key. It must hold exactly the same keys as _fontCache, since
        /// eviction picks from here and removes from both.
        /// </summary>
        private readonly Dictionary<FontKey, DateTime>     _fontCacheMru = new Dictionary<FontKey, DateTime>();

        /// <summary>
        /// Both collections are shared by every font this manager creates rather than built per
        /// font.
        /// </summary>
        private TextDecorationCollection _emptyTextDecorations  = new TextDecorationCollection();
        private TextDecorationCollection _underlineTextDecorations = new TextDecorationCollection(TextDecorations.Underline.AsEnumerable());

        private ExtendedFont GetFont(FontKey key)
        {
            if (_fontCache.TryGetValue(key, out var font))
            {
                // A hit refreshes the key's stamp so a font in steady use is not the next to be
                // evicted.
                _fontCacheMru[key] = DateTime.Now;
                return font;
            }

            FontFamily fontFamily;
            // The two default math families are embedded, so they load from the pack URI
            // "Valbeza.Controls.Core;component/Fonts/#" plus the family name. Any other name is
            // resolved as a system family.
            if (key.FontFamilyName == FontConstants.DefaultMathFontFamilyName || key.FontFamilyName == FontConstants.DefaultConverterMathFontFamilyName)
            {
                fontFamily = new FontFamily(new Uri("pack://application:,,,"), FontConstants.EmbedFontFullPath + key.FontFamilyName);
            }
            else
            {
                fontFamily = new FontFamily(key.FontFamilyName);
            }

            // The key keeps the size in points; only the font gets the converted value.
            var fontSizeInDips = WpfUtils.PointsToDips(key.FontPointSize);
            var fontStyle = key.IsItalic    ? FontStyles.Italic             : FontStyles.Normal;
            var fontWeight = key.IsBold     ? FontWeights.Bold              : FontWeights.Normal;
            var textDeco   = key.IsUnderline? _underlineTextDecorations :_emptyTextDecorations;
            // Each cache entry gets its own brush, built from the key's color.
            var brush = new SolidColorBrush(key.FontColor);

            font = new ExtendedFont(fontFamily, fontSizeInDips, fontStyle, fontWeight, FontStretches.Normal, textDeco, brush);
            AddFontToCache(key, font);
            return font;
        }

        private void AddFontToCache(FontKey key, ExtendedFont font)
        {
            _fontCache[key] = font;
            _fontCacheMru[key] = DateTime.Now;
            // The check runs after the insert, so the count briefly reaches 101 and the oldest
            // entry is dropped to bring it back to 100.
            if (_fontCache.Count > MaxCacheSize)
            {
                // The new key has just been stamped with the current time, so an older key is
                // normally the one with the minimum stamp.
                var oldest = _fontCacheMru.MinBy(kv => kv.Value).Key;
                _fontCache.Remove(oldest);
                _fontCacheMru.Remove(oldest);
            }
        }

        #region Valbeza.Services.IService

        /// <summary>
        /// Part of the IService contract; nothing in this class reads or sets it.
        /// </summary>
        public bool IsConnected
        {
            get;
            set;
        }
        #endregion
    }
}
