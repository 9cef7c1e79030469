using System.Collections.Generic;
using System.Linq;
using Valbeza.Calculation.Core;
using Valbeza.EquationEditor.SpecTable.Model;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.Tree.Transform;

namespace Valbeza.Controls
{
    /// <summary>
    /// A column of a spec table: its header cell (the name the column defines), its scaling cell
    /// (the units) and its data cells, each an equation. The column is what the engine calculates:
    /// the definition "header := data scaled by the units", the data a one-column matrix of the
    /// cells down to the last one filled. The cells' math goes to the engine when a cell commits.
    /// </summary>
    internal class SpecTableColumn : EquationCalculatable, ISpecTableColumn
    {
        public const string ScalingCell = "SPEC_TABLE_SCALING_CELL";

        private readonly SpecTableControl _table;

        public SpecTableColumn(SpecTableControl table, EquationControl header, EquationControl scaling, IEnumerable<EquationControl> data)
            : base(new EquationEditModel())
        {
            _table = table;
            Header = header;
            Scaling = scaling;
            Data = data.ToList();
        }

        public EquationControl Header { get; }

        public EquationControl Scaling { get; }

        public List<EquationControl> Data { get; }

        /// <summary>
        /// The cells from the top: header, scaling, data.
        /// </summary>
        public IEnumerable<EquationControl> Cells => new[] { Header, Scaling }.Concat(Data);

        /// <summary>
        /// Whether a cell changed since the column was last committed.
        /// </summary>
        public bool IsChanged { get; set; }

        #region ISpecTableColumn

        public string SExpression => Definition(false).SExpression;

        public int DataCellCount => Data.FindLastIndex(cell => !cell.IsEmpty) + 1;

        public string GetHeaderSExpression() => Header.EquationSExpression;

        public string GetScaleSExpression() => Units.SExpression;

        public string GetDataSExpression() => DataMatrix.SExpression;

        #endregion

        /// <summary>
        /// The units: what the scaling cell holds inside its scaling node.
        /// </summary>
        private MathNode Units
        {
            get
            {
                var root = Scaling.EquationRoot;
                return Copy(root.DescriptorName == ScalingCell && root.Children.Count == 1 ? root.Children[0] : root);
            }
        }

        private MathNode DataMatrix
        {
            get
            {
                int rows = DataCellCount;
                var cells = rows == 0
                    ? new[] { MathNode.CreatePlaceholder() }
                    : Data.Take(rows).Select(cell => Copy(cell.EquationRoot)).ToArray();
                return new MathNode(DefaultDescriptorTable.Matrix, cells) { Rows = cells.Length, Columns = 1 };
            }
        }

        /// <summary>
        /// The column's math: "header := scale(data, units)" as the worksheet file keeps it; for
        /// the engine a column without units defines the data alone.
        /// </summary>
        public MathNode Definition(bool forEngine)
        {
            var units = Units;
            var value = forEngine && units.IsPlaceholder ? DataMatrix : new MathNode("SCALE", DataMatrix, units);
            return new MathNode("DEFINITION", Copy(Header.EquationRoot), value);
        }

        private static MathNode Copy(MathNode node) => SExpressionToMathNodeTransform.Default.Transform(node.SExpression);

        /// <summary>
        /// The three parts of a column's math: the header, the units (a placeholder when none)
        /// and the data cells (a one-column matrix gives its elements, anything else is one cell).
        /// </summary>
        public static void Split(MathNode definition, out MathNode header, out MathNode units, out IList<MathNode> data)
        {
            var value = definition;
            header = MathNode.CreatePlaceholder();
            if (definition.DescriptorName == "DEFINITION" && definition.Children.Count == 2)
            {
                header = definition.Children[0];
                value = definition.Children[1];
            }
            units = MathNode.CreatePlaceholder();
            if (value.DescriptorName == "SCALE" && value.Children.Count == 2)
            {
                units = value.Children[1];
                value = value.Children[0];
            }
            data = value.DescriptorName == DefaultDescriptorTable.Matrix ? value.Children.ToList() : new List<MathNode> { value };
        }

        /// <summary>
        /// The scaling cell's math for the units.
        /// </summary>
        public static string ScalingCellSExpression(MathNode units) => new MathNode(ScalingCell, Copy(units)).SExpression;

        #region Calculation

        public override string Rl => _table.HideFromCalculationContext ? MathNodeToRlTransformer.NilRl : base.Rl;

        /// <summary>
        /// Gives the engine the column's math as the cells now hold it.
        /// </summary>
        public override void Commit()
        {
            Model.SetRoot(Definition(true));
            IsChanged = false;
            base.Commit();
        }

        /// <summary>
        /// The column's error shows on its header cell.
        /// </summary>
        public override void SetError(EngineError error)
        {
            base.SetError(error);
            Header.SetError(error);
        }

        #endregion
    }
}
