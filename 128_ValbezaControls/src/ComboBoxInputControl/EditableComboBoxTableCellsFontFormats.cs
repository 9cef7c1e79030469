/*
 * Turns a math font format and a unit label font format into the WPF values the table cells need:
 * one font family for all cells, text decorations, weight and style for unit cells, and separate
 * foreground brushes for unit cells and all other cells. Everything is worked out in the
 * constructor except weight and style, which read the copied unit format on each call. Brushes and
 * decorations are frozen once built.
 */
using Valbeza.Controls.Core;
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.ComboBoxInputControl
{
    public class EditableComboBoxTableCellsFontFormats
    {
        private readonly MathFormatValues _mathFontFormat = new MathFormatValues();

        private readonly MathFormatValues _unitFontFormat = new MathFormatValues();

        private readonly Brush _unitCellForeground;
        private readonly Brush _normalCellForeground;

        public EditableComboBoxTableCellsFontFormats(IMathFormat mathFormat, IMathFormat unitLabelFont)
        {
            _mathFontFormat.SetPropertiesFrom(mathFormat);
            _unitFontFormat.SetPropertiesFrom(unitLabelFont);
            // The format flags are nullable; only true turns underline on, so null means no
            // decoration. Bold and italic below follow the same rule.
            UnitCellTextDecorations = _unitFontFormat.IsUnderline == true ? TextDecorations.Underline : new TextDecorationCollection();
            // Frozen freezables are read-only and usable from any thread; the check skips
            // collections that are already frozen.
            if (!UnitCellTextDecorations.IsFrozen)
            {
                UnitCellTextDecorations.Freeze();
            }
            // A missing family name fails the assertion and falls back to the default math font
            // family.
            var fontFamily = DebugTools.AssertNotNull(_mathFontFormat.FontFamilyName).Passed ? _mathFontFormat.FontFamilyName : FontConstants.DefaultMathFontFamilyName;
            CellFontFamily = new FontFamily(fontFamily);

            // Without a colour the default math brush is used; the same fallback applies to normal
            // cells below.
            _unitCellForeground = DebugTools.AssertNotNull(_unitFontFormat.FontColor).Passed
                ? new SolidColorBrush(_unitFontFormat.FontColor.Value)
                : FontConstants.DefaultMathFontColor;
            if (!_unitCellForeground.IsFrozen)
            {
                _unitCellForeground.Freeze();
            }

            _normalCellForeground = DebugTools.AssertNotNull(_mathFontFormat.FontColor).Passed
                ? new SolidColorBrush(_mathFontFormat.FontColor.Value)
                : FontConstants.DefaultMathFontColor;
            if (!_normalCellForeground.IsFrozen)
            {
                _normalCellForeground.Freeze();
            }
        }

        public FontFamily CellFontFamily { get; }

        public TextDecorationCollection UnitCellTextDecorations { get; }

        public FontWeight UnitCellFontWeight => _unitFontFormat.IsBold == true ? FontWeights.Bold : FontWeights.Normal;

        public FontStyle UnitCellFontStyle => _unitFontFormat.IsItalic == true ? FontStyles.Italic : FontStyles.Normal;

        public Brush GetCellForeground(bool isUnitCell)
        {
            return isUnitCell ? _unitCellForeground : _normalCellForeground;
        }
    }
}
