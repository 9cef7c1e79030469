using System.Collections.Generic;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// A nested matrix format with its position, as a list entry that serializers can write.
    /// </summary>
    public class MatrixFormatWithKey
    {
        public TableCoordinate Key { get; set; }

        public MatrixFormat Value { get; set; }
    }

    /// <summary>
    /// The nested matrix formats of a matrix format as a serializable list.
    /// </summary>
    public class MatrixFormatDictionary : List<MatrixFormatWithKey>
    {
    }
}
