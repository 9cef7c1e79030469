using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Provides MathCAD equation text format for the Cells of the EditableComboBox
    /// </summary>
    public class EditableComboBoxTableCellsFontFormats
    {
        /// <summary>
        /// The Cells font format
        /// </summary>
        private readonly MathFormatValues _mathFontFormat = new MathFormatValues();

        private readonly Brush _unitCellForeground;
        private readonly Brush _normalCellForeground;

        /// <summary>
        /// The Cells unit font format
        /// </summary>
        private readonly MathFormatValues _unitFontFormat = new MathFormatValues();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mathFormat">The format of the values in the cells.</param>
        /// <param name="unitLabelFont">The format of the unit in the cell.</param>
        public EditableComboBoxTableCellsFontFormats(IMathFormat mathFormat, IMathFormat unitLabelFont)
        {
            _mathFontFormat.SetPropertiesFrom(mathFormat);
            _unitFontFormat.SetPropertiesFrom(unitLabelFont);
            UnitCellTextDecorations = _unitFontFormat.IsUnderline.GetValueOrDefault()
                ? TextDecorations.Underline
                : new TextDecorationCollection();
            // A frozen collection cannot be changed, and freezing a collection that is already
            // frozen is not needed, so the check comes first.
            if(!UnitCellTextDecorations.IsFrozen)
                UnitCellTextDecorations.Freeze();
            // A missing family name falls back to this font family.
            var fontFamilyCandidate = DebugTools.AssertNotNull(_mathFontFormat.FontFamilyName).Passed ? _mathFontFormat.FontFamilyName : "Mathcad UniMath Prime";
            CellFontFamily = new FontFamily(fontFamilyCandidate);
            // A missing unit colour falls back to the default math font colour, which may already
            // be frozen.
            _unitCellForeground = DebugTools.AssertNotNull(_unitFontFormat.FontColor).Passed?new SolidColorBrush(_unitFontFormat.FontColor.Value): FontConstants.DefaultMathFontColor;
            // Frozen brushes cannot be modified, and they can be shared and used across threads.
            if(!_unitCellForeground.IsFrozen)
                _unitCellForeground.Freeze();
            // Value and name cells take their colour from the math format, not from the unit label
            // format.
            _normalCellForeground = DebugTools.AssertNotNull(_mathFontFormat.FontColor).Passed?new SolidColorBrush(_mathFontFormat.FontColor.Value): FontConstants.DefaultMathFontColor;
            if (!_normalCellForeground.IsFrozen)
                _normalCellForeground.Freeze();
        }

        /// <summary>
        /// The font family (e.g. Mathcad UniMath Prime).
        /// </summary>
        public FontFamily CellFontFamily { get; }

        /// <summary>
        /// Indicates whether the Unit Label at the ComboBox table is underlined.
        /// </summary>
        public TextDecorationCollection UnitCellTextDecorations { get; }

        /// <summary>
        /// Indicates whether the Unit Label at the ComboBox table is Bold.
        /// </summary>
        public FontWeight UnitCellFontWeight => _unitFontFormat.IsBold.GetValueOrDefault() ? FontWeights.Bold : FontWeights.Normal;

        /// <summary>
        /// Indicates whether the Unit Label at the ComboBox table is Italic.
        /// </summary>
        public FontStyle UnitCellFontStyle => _unitFontFormat.IsItalic.GetValueOrDefault() ? FontStyles.Italic : FontStyles.Normal;

        /// <summary>
        /// Gets the Foreground property of the value cells data, and label cells data.
        /// </summary>
        public Brush GetCellForeground(bool isUnitCell) => isUnitCell ? _unitCellForeground : _normalCellForeground;
    }
}
