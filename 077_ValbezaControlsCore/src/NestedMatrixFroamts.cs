/*
 * Presents the inner map of a sparse matrix of MatrixFormat values as a list of key/value entries
 * for serialization, and refills the map from such a list.
 */
using Valbeza.Matrices;
using Valbeza.Serialization;

namespace Valbeza.Controls.Core
{
    public class NestedMatrixFroamts :
        SparseMatrix<MatrixFormat>
    {
        #region Serialization Properties

        public MatrixFormatDictionary ItemMap
        {
            get
            {
                // Each get builds a new list, so editing the returned list does not change the
                // matrix.
                var serializableData = new MatrixFormatDictionary();
                foreach (var item in _itemMap)
                {
                    serializableData.Add(new MatrixFormatWithKey {Key = item.Key, Value = item.Value});
                }
                return serializableData;
            }
            set
            {
                // Entries are added to the current map rather than replacing it.
                foreach (var item in value)
                {
                    _itemMap.Add(item.Key, item.Value);
                }
            }
        }

        #endregion
    }
}
