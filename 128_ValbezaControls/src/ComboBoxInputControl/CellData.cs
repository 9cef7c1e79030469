/*
 * Holds the text of one table cell together with its row and column, and raises PropertyChanged
 * when any of the three actually changes. The table model rewrites Row and Column as rows and
 * columns are inserted or removed, so these values follow the cell's place as the table changes
 * shape.
 */
using Valbeza.EquationEditor.View;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Valbeza.Controls.ComboBoxInputControl
{
    public class CellData : ICellData, INotifyPropertyChanged, IReadonlyCellData
    {
        private int _row;
        private int _column;
        private string _text;

        /// <summary>
        /// No checks are made here, so a negative index or null text passes straight through; the
        /// setters are where the guards apply.
        /// </summary>
        internal CellData(string text, int row, int column)
        {
            _row = row;
            _column = column;
            _text = text;
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // A null value fails the assertion and is stored as an empty string instead.
                if (_text != value)
                {
                    _text = !DebugTools.AssertNotNull(value).Passed ? string.Empty : value;
                    OnPropertyChanged(nameof(Text));
                }
            }
        }

        public int Row
        {
            get
            {
                return _row;
            }
            set
            {
                // A negative row is refused: the assertion fails and the old row stays, with no
                // notification.
                if (!DebugTools.DevAssert(value >= 0).Passed)
                {
                    return;
                }
                if (_row != value)
                {
                    _row = value;
                    OnPropertyChanged(nameof(Row));
                }
            }
        }

        public int Column
        {
            get
            {
                return _column;
            }
            set
            {
                // Same guard as Row: a negative column is ignored and the old value is kept.
                if (!DebugTools.DevAssert(value >= 0).Passed)
                {
                    return;
                }
                if (_column != value)
                {
                    _column = value;
                    OnPropertyChanged(nameof(Column));
                }
            }
        }

        public bool IsEmpty()
        {
            return Text.IsNullOrEmpty();
        }

        public bool IsEmptyOrWhitespace()
        {
            return string.IsNullOrWhiteSpace(Text);
        }

        public void Clear()
        {
            // Goes through the Text setter, so listeners see the change; clearing a cell that is
            // already empty raises nothing.
            Text = string.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
