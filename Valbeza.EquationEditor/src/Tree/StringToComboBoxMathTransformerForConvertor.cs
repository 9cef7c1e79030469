using System.Globalization;
using System.Text.RegularExpressions;

namespace Valbeza.EquationEditor.Tree
{
    /// <summary>
    /// Turns the texts of a converted control (item names, values) into math: a number becomes a
    /// number (negated when it starts with a minus), any other text a string. Built with
    /// readNumbers false, every text stays a string.
    /// </summary>
    public class StringToComboBoxMathTransformerForConvertor
    {
        private static readonly Regex Number = new Regex(@"^\s*(-?)\s*((\d+(\.\d*)?|\.\d+)([eE][-+]?\d+)?)\s*$", RegexOptions.CultureInvariant);

        private readonly bool _readNumbers;

        public StringToComboBoxMathTransformerForConvertor(bool readNumbers = true)
        {
            _readNumbers = readNumbers;
        }

        public MathNode Transform(string text)
        {
            text = text ?? string.Empty;
            var match = _readNumbers ? Number.Match(text) : Match.Empty;
            if (!match.Success)
            {
                return MathNode.CreateLeaf(DefaultDescriptorTable.String, text);
            }
            var number = MathNode.CreateNumber(match.Groups[2].Value);
            return match.Groups[1].Value.Length > 0 ? new MathNode("NEGATION", number) : number;
        }
    }

    /// <summary>
    /// Builds the math of a converted control from its texts.
    /// </summary>
    public class ComboBoxMathCreator
    {
        private readonly StringToComboBoxMathTransformerForConvertor _transformer;

        public ComboBoxMathCreator(StringToComboBoxMathTransformerForConvertor transformer)
        {
            _transformer = transformer;
        }

        /// <summary>
        /// The math of one value.
        /// </summary>
        public MathNode CreateValueMath(string value)
        {
            return _transformer.Transform(value);
        }
    }
}
