using System.Collections.Generic;

namespace Valbeza.Matrices
{
    /// <summary>
    /// A table whose cells hold a value only where one was set; the others read as the default
    /// value of T.
    /// </summary>
    public class SparseMatrix<T>
    {
        protected readonly Dictionary<TableCoordinate, T> _itemMap = new Dictionary<TableCoordinate, T>();

        public T this[TableCoordinate position]
        {
            get
            {
                T value;
                return _itemMap.TryGetValue(position, out value) ? value : default(T);
            }
            set { _itemMap[position] = value; }
        }

        public T this[int row, int column]
        {
            get { return this[new TableCoordinate(row, column)]; }
            set { this[new TableCoordinate(row, column)] = value; }
        }

        public int PopulatedCount
        {
            get { return _itemMap.Count; }
        }

        public IEnumerable<TableCoordinate> PopulatedPositions
        {
            get { return _itemMap.Keys; }
        }
    }
}
