using System;
using System.Text.RegularExpressions;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// A readonly view struct for cells selection.
    /// It contains two points of the cells selection rect represented by <see cref="TableCoordinate"/> 
    /// </summary>
    /// <seealso cref="EditableComboBoxVisualTableApi.SelectedCells" /> 
    public struct CellsSelectionRect
    {
        #region Public Properties

        /// <summary>
        /// Gets the first cell of this cells selection.
        /// </summary>
        public TableCoordinate FirstCoordinate { get; set; }

        /// <summary>
        /// Gets the second cell of this cells selection.
        /// </summary>
        public TableCoordinate SecondCoordinate { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="firstCoordinate">The first point of cells selection rect as a <see cref="TableCoordinate"/>.</param>
        /// <param name="secondCoordinate">The second point of cells selection rect as a <see cref="TableCoordinate"/>.</param>
        public CellsSelectionRect(TableCoordinate firstCoordinate, TableCoordinate secondCoordinate)
        {
            // Coordinates are stored as given, without ordering, so the first may lie after the
            // second.
            FirstCoordinate = firstCoordinate;
            SecondCoordinate = secondCoordinate;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Converts a <see cref="CellsSelectionRect"/> into a string
        /// </summary>
        /// <returns>The current string value of this Cells Selection Rect.</returns>
        public override string ToString()
        {
            // Produces the same "((r,c),(r,c))" form that Parse reads, for example
            // "((0,2),(1,0))".
            return $"(({FirstCoordinate}),({SecondCoordinate}))";
        }

        /// <summary>
        /// Parses a string into a cells selection rect
        /// </summary>
        /// <param name="input">The string representation of a cells selection rect.</param>
        /// <returns>A nullable <see cref="CellsSelectionRect"/></returns>
        public static CellsSelectionRect? Parse(string input)
        {
            // Null or empty input gives null rather than an exception.
            if (input.IsNullOrEmpty())
            {
                return null;
            }

            CellsSelectionRect? result = null;
            // Only non-negative digits are matched, with no spaces allowed, so "((0, 2),(1,0))" or
            // a negative index does not parse.
            var regex = new Regex(@"\(\(([0-9]+)\,([0-9]+)\)\,\(([0-9]+)\,([0-9]+)\)\)", RegexOptions.Singleline);
            var groups = regex.Match(input).Groups;
            // With four capture groups the count is always five on a match, so Success is the
            // deciding check; text outside the pattern is ignored because Match finds it anywhere
            // in the input.
            if (groups[0].Success && groups.Count == 5)
            {
                // Convert.ToInt32 throws OverflowException for digit runs beyond the range of int.
                result = new CellsSelectionRect(new TableCoordinate(Convert.ToInt32(groups[1].Value), Convert.ToInt32(groups[2].Value)),
                    new TableCoordinate(Convert.ToInt32(groups[3].Value), Convert.ToInt32(groups[4].Value)));
            }

            return result;
        }

        #endregion
    }
}
