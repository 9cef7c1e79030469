/*
 * Gives a math format view of WPF attached properties stored on a single owner DependencyObject.
 * Each getter reads its attached property. Each setter writes a local value, but null clears the
 * local value so the effective value comes from elsewhere instead of storing null.
 * SetPropertiesFrom copies all seven values from another IMathFormat, either overwriting
 * everything or filling only properties with no local value yet.
 */
using System.Windows;
using System.Windows.Media;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core
{
    public class MathFormatDobjController : IMathFormatDobjController
    {
        public MathFormatDobjController(DependencyObject owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// Set only by the constructor, so every property on this controller always refers to the
        /// same object.
        /// </summary>
        public DependencyObject Owner { get; private set; }
        public string FontFamilyName
        {
            get => (string)Owner.GetValue(MathFormatAttachedProperties.FontFamilyNameProperty);
            set
            {
                // Clearing on null makes IsPropertySet report false afterwards, which the
                // fill-only mode of SetPropertiesFrom depends on.
                if (value == null)
                {
                    Owner.ClearValue(MathFormatAttachedProperties.FontFamilyNameProperty);
                    return;
                }

                Owner.SetValue(MathFormatAttachedProperties.FontFamilyNameProperty, value);
            }
        }

        public double? FontSize
        {
            get => (double?)Owner.GetValue(MathFormatAttachedProperties.FontSizeProperty);
            set
            {
                if (value == null)
                {
                    Owner.ClearValue(MathFormatAttachedProperties.FontSizeProperty);
                    return;
                }

                Owner.SetValue(MathFormatAttachedProperties.FontSizeProperty, value);
            }
        }

        public bool? IsBold
        {
            get => (bool?)Owner.GetValue(MathFormatAttachedProperties.BoldProperty);
            set
            {
                if (value == null)
                {
                    Owner.ClearValue(MathFormatAttachedProperties.BoldProperty);
                    return;
                }

                Owner.SetValue(MathFormatAttachedProperties.BoldProperty, value);
            }
        }

        public bool? IsItalic
        {
            get => (bool?)Owner.GetValue(MathFormatAttachedProperties.ItalicProperty);
            set
            {
                if (value == null)
                {
                    Owner.ClearValue(MathFormatAttachedProperties.ItalicProperty);
                    return;
                }

                Owner.SetValue(MathFormatAttachedProperties.ItalicProperty, value);
            }
        }

        public bool? IsUnderline
        {
            get => (bool?)Owner.GetValue(MathFormatAttachedProperties.UnderlineProperty);
            set
            {
                if (value == null)
                {
                    Owner.ClearValue(MathFormatAttachedProperties.UnderlineProperty);
                    return;
                }

                Owner.SetValue(MathFormatAttachedProperties.UnderlineProperty, value);
            }
        }

        public Color? FontColor
        {
            get => (Color?)Owner.GetValue(MathFormatAttachedProperties.FontColorProperty);
            set
            {
                if (value == null)
                {
                    Owner.ClearValue(MathFormatAttachedProperties.FontColorProperty);
                    return;
                }

                Owner.SetValue(MathFormatAttachedProperties.FontColorProperty, value);
            }
        }

        public Color? HighlightColor
        {
            get => (Color?)Owner.GetValue(MathFormatAttachedProperties.HighlightColorProperty);
            set
            {
                if (value == null)
                {
                    Owner.ClearValue(MathFormatAttachedProperties.HighlightColorProperty);
                    return;
                }

                Owner.SetValue(MathFormatAttachedProperties.HighlightColorProperty, value);
            }
        }

        /// <summary>
        /// With overwrite off, only unset properties are taken: if Owner has a local FontSize of 12
        /// and mathFormat has 14, 12 stays, while an unset FontFamilyName takes the source's. With
        /// overwrite on, a null source value clears the property.
        /// </summary>
        public void SetPropertiesFrom(IMathFormat mathFormat, bool overwriteLocalValues = true)
        {
            if (overwriteLocalValues || !IsPropertySet(MathFormatAttachedProperties.FontFamilyNameProperty))
            {
                FontFamilyName = mathFormat.FontFamilyName;
            }

            if (overwriteLocalValues || !IsPropertySet(MathFormatAttachedProperties.FontSizeProperty))
            {
                FontSize = mathFormat.FontSize;
            }

            if (overwriteLocalValues || !IsPropertySet(MathFormatAttachedProperties.ItalicProperty))
            {
                IsItalic = mathFormat.IsItalic;
            }

            if (overwriteLocalValues || !IsPropertySet(MathFormatAttachedProperties.BoldProperty))
            {
                IsBold = mathFormat.IsBold;
            }

            if (overwriteLocalValues || !IsPropertySet(MathFormatAttachedProperties.UnderlineProperty))
            {
                IsUnderline = mathFormat.IsUnderline;
            }

            if (overwriteLocalValues || !IsPropertySet(MathFormatAttachedProperties.FontColorProperty))
            {
                FontColor = mathFormat.FontColor;
            }

            if (overwriteLocalValues || !IsPropertySet(MathFormatAttachedProperties.HighlightColorProperty))
            {
                HighlightColor = mathFormat.HighlightColor;
            }
        }

        /// <summary>
        /// Delegates to WpfUtils.HasLocalValue, so a value from a style or inheritance does not
        /// count as set here.
        /// </summary>
        private bool IsPropertySet(DependencyProperty dependencyProperty)
        {
            return WpfUtils.HasLocalValue(Owner, dependencyProperty);
        }
    }
}
