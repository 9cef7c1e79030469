using System;
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// This class stores the dependency properties and the corresponding accessor methods to read/write the mathformat attached properties.
    /// WHENEVER a property is registered or inhereited from a class, it is recommended to put the handler logic in the class containing the DPs.
    /// However, since these attached properties are public they may be used by any other control as well, so I have put the logic into a central place.
    /// 
    /// HOWEVER, IN ADDITION TO HANDLING THE DP-LOGIC, IT NEEDS TO BE GUARANTEED THAT THE EVENT IS HANDLED PROPERLY IF THE INHERITANCT OF THE ENCLOSING CONTROL IS CHANGED.
    /// THE EFFECT (I.E. THE PROPERTIES OF THE INNER ELEMENTS) MUST BE TRIGGERED AGAIN.
    /// </summary>
    public class MathFormatAttachedProperties
    {
        #region FontFamilyName
        /// <summary>
        /// Unlike the other properties this field is not readonly, so the registered property
        /// reference can be replaced at run time.
        /// </summary>
        public static DependencyProperty FontFamilyNameProperty = DependencyProperty.RegisterAttached("FontFamilyName", typeof(string), typeof(MathFormatAttachedProperties), 
            new FrameworkPropertyMetadata(FontConstants.DefaultMathFormat.FontFamilyName, FrameworkPropertyMetadataOptions.Inherits, HandleMathFormatChanged, CoerceFontFamily));

        public static string GetFontFamilyName(DependencyObject depObj) { return (string)depObj.GetValue(FontFamilyNameProperty); }
        public static void SetFontFamilyName(DependencyObject depObj, string fontFamilyName) { depObj.SetValue(FontFamilyNameProperty, fontFamilyName); }

        #endregion

        #region FontSize
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.RegisterAttached("FontSize", typeof(double), typeof(MathFormatAttachedProperties), 
            new FrameworkPropertyMetadata(FontConstants.DefaultMathFormat.FontSize, FrameworkPropertyMetadataOptions.Inherits, HandleMathFormatChanged, CoerceFontSize));

        public static double GetFontSize(DependencyObject depObj) { return (double)depObj.GetValue(FontSizeProperty); }
        public static void SetFontSize(DependencyObject depObj, double fontSize) { depObj.SetValue(FontSizeProperty, fontSize); }
        #endregion

        #region Bold
        public static readonly DependencyProperty BoldProperty = DependencyProperty.RegisterAttached("Bold", typeof(bool), typeof(MathFormatAttachedProperties), 
            new FrameworkPropertyMetadata(FontConstants.DefaultMathFormat.IsBold, FrameworkPropertyMetadataOptions.Inherits, HandleMathFormatChanged));

        public static bool GetBold(DependencyObject depObj) { return (bool)depObj.GetValue(BoldProperty); }
        public static void SetBold(DependencyObject depObj, bool bold) { depObj.SetValue(BoldProperty, bold); }
        #endregion

        #region Italic
        public static readonly DependencyProperty ItalicProperty = DependencyProperty.RegisterAttached("Italic", typeof(bool), typeof(MathFormatAttachedProperties), 
            new FrameworkPropertyMetadata(FontConstants.DefaultMathFormat.IsItalic, FrameworkPropertyMetadataOptions.Inherits, HandleMathFormatChanged));

        public static bool GetItalic(DependencyObject depObj) { return (bool)depObj.GetValue(ItalicProperty); }
        public static void SetItalic(DependencyObject depObj, bool italic) { depObj.SetValue(ItalicProperty, italic); }
        #endregion

        #region Underline
        public static readonly DependencyProperty UnderlineProperty = DependencyProperty.RegisterAttached("Underline", typeof(bool), typeof(MathFormatAttachedProperties), 
            new FrameworkPropertyMetadata(FontConstants.DefaultMathFormat.IsUnderline, FrameworkPropertyMetadataOptions.Inherits, HandleMathFormatChanged));

        public static bool GetUnderline(DependencyObject depObj) { return (bool)depObj.GetValue(UnderlineProperty); }
        public static void SetUnderline(DependencyObject depObj, bool underline) { depObj.SetValue(UnderlineProperty, underline); }
        #endregion

        #region FontColor
        public static readonly DependencyProperty FontColorProperty = DependencyProperty.RegisterAttached("FontColor", typeof(Color), typeof(MathFormatAttachedProperties),
            new FrameworkPropertyMetadata(FontConstants.DefaultMathFormat.FontColor, FrameworkPropertyMetadataOptions.Inherits, HandleMathFormatChanged));

        public static Color GetFontColor(DependencyObject depObj) { return (Color)depObj.GetValue(FontColorProperty); }
        public static void SetFontColor(DependencyObject depObj, Color fontColor) { depObj.SetValue(FontColorProperty, fontColor); }
        #endregion

        #region HighlightColor
        public static readonly DependencyProperty HighlightColorProperty = DependencyProperty.RegisterAttached("HighlightColor", typeof(Color), typeof(MathFormatAttachedProperties), 
            new FrameworkPropertyMetadata(FontConstants.DefaultMathFormat.HighlightColor, FrameworkPropertyMetadataOptions.Inherits, HandleMathFormatChanged));

        public static Color GetHighlightColor(DependencyObject depObj) { return (Color)depObj.GetValue(HighlightColorProperty); }
        public static void SetHighlightColor(DependencyObject depObj, Color highlightColor) { depObj.SetValue(HighlightColorProperty, highlightColor); }
        #endregion

        /// <summary>
        /// Copies all MathFormat related attached properties from the source to the target element. Supposed to be used mostly for links and paragraphs,
        /// where the properties are not automatically inherited by the parent elements.
        /// </summary>
        /// <param name="source">The element with the properties.</param>
        /// <param name="target">The element to write the properties to.</param>
        public static void CopyAllMathFormatProperties(DependencyObject source, DependencyObject target)
        {
            // IMPORTANT NOTE: THIS PART MUST BE SYNCHRONIZED WITH THE MathFormat-STRUCT, SINCE IT IS IMPLELENTED "MANUALLY"!

            SetFontFamilyName(target, GetFontFamilyName(source));
            // Each set is a local value on the target, so the target stops inheriting these
            // properties from its own parent afterwards.
            SetFontSize(target, GetFontSize(source));
            SetFontColor(target, GetFontColor(source));
            SetHighlightColor(target, GetHighlightColor(source));
            SetBold(target, GetBold(source));
            SetItalic(target, GetItalic(source));
            SetUnderline(target, GetUnderline(source));
        }

        #region OverrideLabelColor
        // Wether label colors shall be used.
        public static readonly DependencyProperty OverrideLabelColorProperty = DependencyProperty.RegisterAttached("OverrideLabelColor", typeof(bool), typeof(MathFormatAttachedProperties),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits, HandleMathFormatChanged));

        public static bool GetOverrideLabelColor(DependencyObject obj) { return (bool)obj.GetValue(OverrideLabelColorProperty); }
        public static void SetOverrideLabelColor(DependencyObject obj, bool val) { obj.SetValue(OverrideLabelColorProperty, val); }
        public static void ClearOverrideLabelColor(DependencyObject obj) { obj.ClearValue(OverrideLabelColorProperty); }
        #endregion

        /// <summary>
        /// This property has no change callback, so toggling it does not replay changes that were
        /// skipped while it was false.
        /// </summary>
        public static readonly DependencyProperty HandleChangesEnabledProperty = DependencyProperty.RegisterAttached("HandleChangesEnabled", typeof(bool), typeof(MathFormatAttachedProperties),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));
        public static bool GetHandleChangesEnabled(DependencyObject obj) { return (bool)obj.GetValue(HandleChangesEnabledProperty); }
        public static void SetHandleChangesEnabled(DependencyObject obj, bool value) { obj.SetValue(HandleChangesEnabledProperty, value); }
        public static void ClearHandleChangesEnabled(DependencyObject obj) { obj.ClearValue(HandleChangesEnabledProperty); }

        private static void HandleMathFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only elements that implement IMathFormatOwner react. Other elements still carry and
            // pass on the inherited values to their children.
            if (d is not IMathFormatOwner mathFormatOwner)
            {
                return;
            }
            // HandleChangesEnabled is itself inherited, so setting it false on an ancestor mutes
            // change handling for the whole subtree until it is cleared or set back.
            if (!GetHandleChangesEnabled(d))
            {
                return;
            }
            mathFormatOwner.HandleMathFormatChanged(e);
        }

        /// <summary>
        /// Enforces the default math font family if the new font family is not installed.
        /// </summary>
        /// <param name="d">The DP.</param>
        /// <param name="basevalue">The new font family.</param>
        /// <returns>If the typeface of the new font family could not be found it returns the default math font family, otherwise the new DP-value is applied.</returns>
        private static object CoerceFontFamily(DependencyObject d, object basevalue)
        {
            string fontFamilyName = basevalue as string;
            if (string.IsNullOrEmpty(fontFamilyName))
            {
                // A null or empty name is passed through unchanged, so the inherited value can be
                // null, and every reader of GetFontFamilyName must allow for that.
                return basevalue; // don't coerce null values (may be caused by binding DPs of the GUI in VS designer, e.g.)
            }

            // check if font family is installed
            FontFamily fontFamily = fontFamilyName.Contains(FontConstants.EmbedFontDelimiter)
                ? new FontFamily(new Uri("pack://application:,,,"), fontFamilyName)
                : new FontFamily(fontFamilyName);
            // Only the normal style, weight and stretch face is probed, so a family that has only
            // bold or italic faces counts as missing.
            Typeface typeface = new Typeface(fontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

            // TryGetGlyphTypeface leaves the out value null when no installed or embedded glyph
            // face matches, and that null is the only test for a missing font.
            typeface.TryGetGlyphTypeface(out var typefaceVal);
            if (typefaceVal == null)
            {
                // The fallback is the default math family name. It is returned as the coerced
                // value, so a stored value can differ from the value that was set.
                return "Mathcad UniMath Prime"; // font family not installed --> enforce default font family
            }
            else
            {
                return basevalue; // found typeface --> font family is installed
            }
        }

        private static object CoerceFontSize(DependencyObject d, object basevalue)
        {
            // Sizes below the minimum are raised to it, so GetFontSize never returns less than
            // FontConstants.MinimumFontSizeInPoints.
            if ((double)basevalue < FontConstants.MinimumFontSizeInPoints)
            {
                return FontConstants.MinimumFontSizeInPoints; // coerce font size
            }
            return basevalue; // return original value
        }
    }
}
