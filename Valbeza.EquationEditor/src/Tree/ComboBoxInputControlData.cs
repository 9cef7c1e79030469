using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree.Transform;

namespace Valbeza.EquationEditor.Tree
{
    /// <summary>
    /// What the editable combo box's table shows, as texts: the title, the units of the value
    /// columns, and per row its name and its values.
    /// </summary>
    public interface IComboBoxInputControlDataAdapter
    {
        IList<string> Units { get; }

        IList<(string Name, IList<string> values)> GroupByRows { get; }

        string TableTitle { get; }

        int SelectedValueRow { get; }
    }

    /// <summary>
    /// The data of a combo box input control: a table whose rows have a name and values, under a
    /// title and the units of the value columns. The selected row gives the math its values. The
    /// values and units are math, the names text.
    /// </summary>
    public class ComboBoxInputControlData : IInputControlData, IComboBoxInputControlDataAdapter
    {
        private const string TableElement = "table";

        private readonly List<string> _titles = new List<string>();
        private readonly List<List<MathNode>> _values = new List<List<MathNode>>();

        public ComboBoxInputControlData()
        {
            Units = new List<MathNode>();
        }

        /// <summary>
        /// The data of the table the user edits; its texts are read as math by the converter for
        /// typed cells.
        /// </summary>
        public ComboBoxInputControlData(IComboBoxInputControlDataAdapter adapter)
            : this()
        {
            var transformer = new StringToComboBoxMathTransformerForConvertor();
            TableTitle = adapter.TableTitle;
            SelectedRowId = adapter.SelectedValueRow;
            foreach (var unit in adapter.Units)
            {
                Units.Add(transformer.Transform(unit));
            }
            foreach (var row in adapter.GroupByRows)
            {
                _titles.Add(row.Name);
                _values.Add(row.values.Select(transformer.Transform).ToList());
            }
        }

        /// <summary>
        /// A table of rows by valueColumns values. Each row's name is its key (or empty), its
        /// values are the displayed values or, when there are none, the output values; the texts
        /// become math through transformer. The units start as placeholders.
        /// </summary>
        public static ComboBoxInputControlData CreateComboBoxInputControlData(int rows, int valueColumns, int selectedRow,
            string title, IList<string> keys, IList<string> values, IList<string> outputValues,
            StringToComboBoxMathTransformerForConvertor transformer)
        {
            var data = new ComboBoxInputControlData { TableTitle = title, SelectedRowId = selectedRow };
            var cells = values ?? outputValues;
            for (int column = 0; column < valueColumns; column++)
            {
                data.Units.Add(MathNode.CreatePlaceholder());
            }
            for (int row = 0; row < rows; row++)
            {
                data._titles.Add(keys != null && row < keys.Count ? keys[row] : string.Empty);
                var rowValues = new List<MathNode>();
                for (int column = 0; column < valueColumns; column++)
                {
                    int index = row * valueColumns + column;
                    rowValues.Add(cells != null && index < cells.Count ? transformer.Transform(cells[index]) : MathNode.CreatePlaceholder());
                }
                data._values.Add(rowValues);
            }
            return data;
        }

        public InputControlTypes ControlType { get; internal set; } = InputControlTypes.ComboBoxControl;

        public string TableTitle { get; set; }

        public int SelectedRowId { get; set; }

        public int Rows => _values.Count;

        public int Cols => Units.Count;

        public IList<MathNode> Units { get; }

        /// <summary>
        /// The names of the rows.
        /// </summary>
        public IList<string> Titles => _titles;

        // The table as the combo box's view model loads it: the units and the values as the
        // cells show them.
        IList<string> IComboBoxInputControlDataAdapter.Units => Units.Select(MathNodeToStringTransformer.TransformToUnitViewString).ToList();

        IList<(string Name, IList<string> values)> IComboBoxInputControlDataAdapter.GroupByRows =>
            _titles.Select((title, row) => (title, (IList<string>)_values[row].Select(MathNodeToStringTransformer.TransformToValueViewString).ToList())).ToList();

        int IComboBoxInputControlDataAdapter.SelectedValueRow => SelectedRowId;

        public MathNode GetValueByRowCol(int row, int column)
        {
            return _values[row][column];
        }

        /// <summary>
        /// A table with at least one row and one value column, every row as wide as the units, and
        /// its selected row among its rows.
        /// </summary>
        public bool IsValid()
        {
            return Rows > 0 && Cols > 0 && _values.All(r => r.Count == Cols) && SelectedRowId >= 0 && SelectedRowId < Rows;
        }

        /// <summary>
        /// Whether other holds the same table: title, selection, and the same math in every cell.
        /// </summary>
        public bool IsEquivalentTo(ComboBoxInputControlData other)
        {
            return other != null && TableTitle == other.TableTitle && SelectedRowId == other.SelectedRowId
                && Rows == other.Rows && Cols == other.Cols
                && Units.Select(u => u.SExpression).SequenceEqual(other.Units.Select(u => u.SExpression))
                && _titles.SequenceEqual(other._titles)
                && _values.Zip(other._values, (a, b) => a.Select(v => v.SExpression).SequenceEqual(b.Select(v => v.SExpression))).All(same => same);
        }

        public ComboBoxInputControlData Clone()
        {
            var copy = new ComboBoxInputControlData { ControlType = ControlType, TableTitle = TableTitle, SelectedRowId = SelectedRowId };
            foreach (var unit in Units)
            {
                copy.Units.Add(unit.Clone());
            }
            copy._titles.AddRange(_titles);
            copy._values.AddRange(_values.Select(r => r.Select(v => v.Clone()).ToList()));
            return copy;
        }

        /// <summary>
        /// Writes the table: &lt;ml:table title selectedRow&gt; with &lt;ml:units&gt; and one
        /// &lt;ml:row name&gt; per row with its values.
        /// </summary>
        internal void WriteTable(XmlElement control, MathNodeToXmlTransform transform)
        {
            var document = control.OwnerDocument;
            var table = MathNodeToXmlTransform.Create(document, TableElement);
            if (TableTitle != null)
            {
                table.SetAttribute("title", TableTitle);
            }
            table.SetAttribute("selectedRow", SelectedRowId.ToString(CultureInfo.InvariantCulture));
            var units = MathNodeToXmlTransform.Create(document, "units");
            foreach (var unit in Units)
            {
                units.AppendChild(transform.Transform(unit, document));
            }
            table.AppendChild(units);
            for (int row = 0; row < Rows; row++)
            {
                var rowElement = MathNodeToXmlTransform.Create(document, "row");
                rowElement.SetAttribute("name", _titles[row] ?? string.Empty);
                foreach (var value in _values[row])
                {
                    rowElement.AppendChild(transform.Transform(value, document));
                }
                table.AppendChild(rowElement);
            }
            control.AppendChild(table);
        }

        /// <summary>
        /// Reads the table written by <see cref="WriteTable"/>; false for any other element.
        /// </summary>
        internal bool ReadTablePart(XmlElement element, System.Func<XmlElement, MathNode> read)
        {
            if (element.LocalName != TableElement)
            {
                return false;
            }
            TableTitle = element.HasAttribute("title") ? element.GetAttribute("title") : null;
            SelectedRowId = int.Parse(element.GetAttribute("selectedRow"), CultureInfo.InvariantCulture);
            foreach (var part in XmlNodeToMathNodeTransform.Elements(element))
            {
                var cells = XmlNodeToMathNodeTransform.Elements(part).Select(read).ToList();
                if (part.LocalName == "units")
                {
                    cells.ForEach(Units.Add);
                }
                else if (part.LocalName == "row")
                {
                    _titles.Add(part.GetAttribute("name"));
                    _values.Add(cells);
                }
                else
                {
                    throw new System.FormatException("Unknown part of a combo box table: " + part.Name);
                }
            }
            return true;
        }
    }
}
