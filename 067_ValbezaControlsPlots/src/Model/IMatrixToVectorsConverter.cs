using System.Collections.Generic;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Plots.Model
{
    /// <summary>
    /// Turns one matrix into vectors read either along rows or along columns.
    /// </summary>
    public interface IMatrixToVectorsConverter
    {
        /// <summary>
        /// Reads depending on construction either row or columns as separate vectors.
        /// </summary>
        /// <param name="maxCount">Max count of vectors to be read, i.e. to limit reads to
        /// 5 rows when m equation requires 5 vectors passed to the plot.</param>
        /// <returns></returns>
        IList<IListResultNode> ReadVectors(int maxCount);

        /// <summary>
        /// Returns the most common value type among values read so far.
        /// </summary>
        /// Common types are done on these types, where complex means on real and complex
        /// complex vectors and the result is recognised as complex when any single element on any
        /// vector is complex. Missing real or imaginary means zera of respective type.
        /// | Integer | Real | Complex | String
        /// --+---------+------+---------+----------
        ///I | Integer | Real |     Complex  |
        /// --+---------+------+---------+----------
        ///R | Real    | Real |  Complex     |
        /// --+---------+------+---------+----------
        ///C | Complex |  Complex          |
        /// --+-------+-----------+---------+----------
        ///S |               | String | Unspecified
        /// --+---------------+--------+------------
        /// If either is String (other one must be NaN ot String) then string is the result, otherwise
        /// complex.
        ResultValueType GetCommonType();

        /// <summary>
        /// True if vectors are read from consecutive columns, false if read from consecutive rows.
        /// </summary>
        bool ReadAsColumns { get; }

    }
}
