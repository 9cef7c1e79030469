/*
 * One per-user settings store for the equation editor, built on ApplicationSettingsBase. Each
 * property reads and writes the base indexer under its own name, so a property's name and its
 * indexer key must stay equal, and nameof keeps them equal. Values start from the string in
 * DefaultSettingValue, converted to the property's type. They are written to the user's settings
 * file only when Save is called on the store.
 */
using System.Configuration;
using System.Drawing;
using Valbeza;

namespace Valbeza.Controls.EquationProperties
{
    /// <summary>
    /// The user's settings of the equation editor, kept between sessions: the caret, highlight and
    /// scope colours, the evaluation placeholder, the line-wrapping sign and the result matrices.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance so its settings can be read and set from several
        /// threads. The wrapper is made once, when the class is first used.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The colour name is converted by Color's type converter, so any named colour or other
        /// text that converter accepts can stand here.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Red")]
        public Color TypeoverColor { get => (Color)this[nameof(TypeoverColor)]; set => this[nameof(TypeoverColor)] = value; }

        [UserScopedSetting, DefaultSettingValue("Blue")]
        public Color CaretColor { get => (Color)this[nameof(CaretColor)]; set => this[nameof(CaretColor)] = value; }

        [UserScopedSetting, DefaultSettingValue("Gray")]
        public Color ReadOnlyCaretColor { get => (Color)this[nameof(ReadOnlyCaretColor)]; set => this[nameof(ReadOnlyCaretColor)] = value; }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool CaretBlink { get => (bool)this[nameof(CaretBlink)]; set => this[nameof(CaretBlink)] = value; }

        /// <summary>
        /// Stored as a plain int; the code here sets no unit or range for the period.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("530")]
        public int CaretBlinkPeriod { get => (int)this[nameof(CaretBlinkPeriod)]; set => this[nameof(CaretBlinkPeriod)] = value; }

        /// <summary>
        /// Opacities are plain doubles; nothing here keeps them between 0 and 1.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0.3")]
        public double CaretHighlightOpacity { get => (double)this[nameof(CaretHighlightOpacity)]; set => this[nameof(CaretHighlightOpacity)] = value; }

        [UserScopedSetting, DefaultSettingValue("LightBlue")]
        public Color ScopeColor { get => (Color)this[nameof(ScopeColor)]; set => this[nameof(ScopeColor)] = value; }

        [UserScopedSetting, DefaultSettingValue("0.4")]
        public double ScopeOpacity { get => (double)this[nameof(ScopeOpacity)]; set => this[nameof(ScopeOpacity)] = value; }

        [UserScopedSetting, DefaultSettingValue("LightGray")]
        public Color NearestNeighborColor { get => (Color)this[nameof(NearestNeighborColor)]; set => this[nameof(NearestNeighborColor)] = value; }

        [UserScopedSetting, DefaultSettingValue("0.3")]
        public double NearestNeighborOpacity { get => (double)this[nameof(NearestNeighborOpacity)]; set => this[nameof(NearestNeighborOpacity)] = value; }

        /// <summary>
        /// On by default, while ParenthesizeOperands below is off by default.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool HighlightOperands { get => (bool)this[nameof(HighlightOperands)]; set => this[nameof(HighlightOperands)] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ParenthesizeOperands { get => (bool)this[nameof(ParenthesizeOperands)]; set => this[nameof(ParenthesizeOperands)] = value; }

        /// <summary>
        /// Read back as the stored double; the code sets no bound on the margin.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("2.4")]
        public double FractionBarVerticalMargin { get => (double)this[nameof(FractionBarVerticalMargin)]; set => this[nameof(FractionBarVerticalMargin)] = value; }

        [UserScopedSetting, DefaultSettingValue("?")]
        public string EvalPlaceholder { get => (string)this[nameof(EvalPlaceholder)]; set => this[nameof(EvalPlaceholder)] = value; }

        /// <summary>
        /// The C# compiler resolves the escape, so the default is a one-character string.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("\u2026")]
        public string LineWrappingSign { get => (string)this[nameof(LineWrappingSign)]; set => this[nameof(LineWrappingSign)] = value; }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double LineWrappingSignOffset { get => (double)this[nameof(LineWrappingSignOffset)]; set => this[nameof(LineWrappingSignOffset)] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ShowResultMatrixFormatIndices { get => (bool)this[nameof(ShowResultMatrixFormatIndices)]; set => this[nameof(ShowResultMatrixFormatIndices)] = value; }

        [UserScopedSetting, DefaultSettingValue("Yellow")]
        public Color ComboBoxColor { get => (Color)this[nameof(ComboBoxColor)]; set => this[nameof(ComboBoxColor)] = value; }

        /// <summary>
        /// This text is turned into a TableSize by that type's own converter, which has to accept
        /// this comma-separated form.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("10, 10")]
        public TableSize ResultMatrixMaxDisplaySize { get => (TableSize)this[nameof(ResultMatrixMaxDisplaySize)]; set => this[nameof(ResultMatrixMaxDisplaySize)] = value; }
    }
}
