/*
 * A text cell that knows its row and column and raises PropertyChanged whenever one of its setters
 * actually changes a value. The constructor writes the fields directly, so it neither validates
 * its inputs nor sends notifications.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.InputControls
{
    public class CellData : ICellData, IReadonlyCellData, INotifyPropertyChanged
    {
        private int _row;
        private int _column;
        private string _text;


        internal CellData(string text, int row, int column)
        {
            _row = row;
            _column = column;
            _text = text;
        }


        #region ICellData

        public string Text
        {
            get { return _text; }
            set
            {
                // Assigning the same text again does nothing. When the AssertNotNull check does
                // not pass, the cell stores String.Empty instead of the value.
                if (_text != value)
                {
                    _text = DebugTools.AssertNotNull(value).Passed ? value : String.Empty;
                    OnPropertyChanged();
                }
            }
        }

        public int Row
        {
            get { return _row; }
            set
            {
                // A value is stored and announced only when the value >= 0 assertion passes and
                // the value differs from the current row.
                if (DebugTools.DevAssert(value >= 0).Passed && _row != value)
                {
                    _row = value;
                    OnPropertyChanged();
                }
            }
        }

        public int Column
        {
            get { return _column; }
            set
            {
                if (DebugTools.DevAssert(value >= 0).Passed && _column != value)
                {
                    _column = value;
                    OnPropertyChanged();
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

        /// <summary>
        /// Clearing goes through the Text setter, so an already empty cell raises no
        /// PropertyChanged event.
        /// </summary>
        public void Clear()
        {
            Text = string.Empty;
        }

        #endregion
       
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the name of the calling property, such as "Row" when called
        /// from the Row setter.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
