using System.Linq;
using System.Text.RegularExpressions;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls
{
    /// <summary>
    /// The calculation of an equation region: the engine's RL of the math being edited, and what
    /// the engine gives back for it (result, error, status). The equation control hands the
    /// calculation controller's calls to it.
    /// </summary>
    public class EquationCalculatable : SimpleCalculatable
    {
        public EquationCalculatable(EquationEditModel model)
        {
            Model = model;
        }

        public EquationEditModel Model { get; }

        /// <summary>
        /// The math's RL; "nil" while a placeholder is left, which the engine skips.
        /// </summary>
        public override string Rl => Model.Rl;

        /// <summary>
        /// The result as the region shows it after its "=": a number written in the number format
        /// (a complex one as a+bi), a string, a function as its name, a value times its units, the
        /// part of a matrix that the matrix format shows as a matrix; null for none or another kind.
        /// </summary>
        public MathNode ResultMath(NumberFormat numberFormat, MatrixFormat matrixFormat) =>
            ToMath(Result, new SExpressionFormatter(numberFormat), matrixFormat);

        private static MathNode ToMath(IResultNode result, SExpressionFormatter formatter, MatrixFormat matrixFormat)
        {
            switch (result)
            {
                case IRealResultNode real:
                    return MathNode.CreateNumber(formatter.FormatReal(real.Value));
                case IImaginaryResultNode imaginary:
                    return MathNode.CreateNumber(formatter.FormatComplex(0, imaginary.Value));
                case IComplexResultNode complex:
                    return MathNode.CreateNumber(formatter.FormatComplex(complex.RValue, complex.IValue));
                case IStringResultNode text:
                    return MathNode.CreateLeaf(DefaultDescriptorTable.String, text.Value);
                case IFunctionResultNode function:
                    // A function shows as its name, which the engine gives as the RL writes it
                    // (mc_q{VARIABLE} is q).
                    return MathNode.CreateIdentifier(Regex.Replace(function.Description ?? string.Empty, @"^mc_|\{[^}]*\}$", string.Empty));
                case IUnitedValueResultNode united:
                    return united.Units.Aggregate(ToMath(united.Value, formatter, matrixFormat),
                        (math, unit) => new MathNode("MULTIPLICATION", math, UnitMath(unit)));
                case IMatrixResultNode matrix:
                    // The cells row by row, as the math keeps a matrix; a cell of another kind
                    // shows as a placeholder.
                    var shown = MatrixFormat.GetFormatAdjustedForActualMatrixSize(matrix.Size, matrixFormat);
                    var cells = from row in Enumerable.Range(shown.Offset.Row, shown.Size.Rows)
                                from column in Enumerable.Range(shown.Offset.Column, shown.Size.Columns)
                                select ToMath(matrix[row, column], formatter, matrixFormat) ?? MathNode.CreatePlaceholder();
                    return new MathNode(DefaultDescriptorTable.Matrix, cells.ToArray()) { Rows = shown.Size.Rows, Columns = shown.Size.Columns };
                default:
                    return null;
            }
        }

        /// <summary>
        /// A unit as the math writes it: its symbol labelled as a unit, raised to its power.
        /// </summary>
        private static MathNode UnitMath(Unit unit)
        {
            var id = MathNode.CreateIdentifier(DefaultUnitDescriptorTable.Instance[unit.CanonicalName].Symbol, "UNIT");
            if (unit.PowerNumerator == unit.PowerDenominator)
                return id;
            string power = unit.PowerDenominator == 1 ? unit.PowerNumerator.ToString() : unit.PowerNumerator + "/" + unit.PowerDenominator;
            return new MathNode("EXPONENT", id, MathNode.CreateNumber(power));
        }
    }
}
