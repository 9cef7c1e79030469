using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// How a matrix result is shown: the size of the shown part and its offset into the matrix,
    /// the index origin, whether indices are shown and nested matrices collapsed, and the formats
    /// of nested matrices by position.
    /// </summary>
    public class MatrixFormat : PropertyAggregate, IPropertyAggregate
    {
        private static readonly Type _typeOfThis = typeof(MatrixFormat);

        /// <summary>
        /// Sets one property of a matrix format (a SetPropertyValueCommandParameter) as an undoable
        /// command.
        /// </summary>
        public static readonly RoutedCommand SetMatrixFormatFieldCommand = new RoutedCommand("SetMatrixFormatField", _typeOfThis);

        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(
            MatrixFormatPropertyNames.Size, typeof(TableSize), _typeOfThis,
            new PropertyMetadata(new TableSize(MatrixFormatCommonConstants.DefaultHeight, MatrixFormatCommonConstants.DefaultWidth)));

        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register(
            MatrixFormatPropertyNames.Offset, typeof(TableCoordinate), _typeOfThis,
            new PropertyMetadata(new TableCoordinate(MatrixFormatCommonConstants.DefaultTopRow, MatrixFormatCommonConstants.DefaultTopCol)));

        public static readonly DependencyProperty OriginProperty = DependencyProperty.Register(
            MatrixFormatPropertyNames.Origin, typeof(int), _typeOfThis, new PropertyMetadata(0));

        public static readonly DependencyProperty ShowIndicesProperty = DependencyProperty.Register(
            MatrixFormatPropertyNames.ShowIndices, typeof(bool), _typeOfThis, new PropertyMetadata(false));

        public static readonly DependencyProperty CollapseNestedMatricesProperty = DependencyProperty.Register(
            MatrixFormatPropertyNames.CollapseNestedMatrices, typeof(bool), _typeOfThis, new PropertyMetadata(true));

        private readonly NestedMatrixFroamts _nestedMatrixFormats = new NestedMatrixFroamts();

        public TableSize Size
        {
            get { return (TableSize)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        public TableCoordinate Offset
        {
            get { return (TableCoordinate)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        public int Origin
        {
            get { return (int)GetValue(OriginProperty); }
            set { SetValue(OriginProperty, value); }
        }

        public bool ShowIndices
        {
            get { return (bool)GetValue(ShowIndicesProperty); }
            set { SetValue(ShowIndicesProperty, value); }
        }

        public bool CollapseNestedMatrices
        {
            get { return (bool)GetValue(CollapseNestedMatricesProperty); }
            set { SetValue(CollapseNestedMatricesProperty, value); }
        }

        /// <summary>
        /// The formats of the matrices nested in this one, by position.
        /// </summary>
        public NestedMatrixFroamts NestedMatrixFormats
        {
            get { return _nestedMatrixFormats; }
        }

        /// <summary>
        /// Raised with the name and the new value of each property that changes.
        /// </summary>
        public event Delegate2<string, object> FormatChanged;

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            FormatChanged?.Invoke(e.Property.Name, e.NewValue);
        }

        /// <summary>
        /// A copy of the format whose offset and size lie within a matrix of the actual size.
        /// </summary>
        public static MatrixFormat GetFormatAdjustedForActualMatrixSize(TableSize actualSize, MatrixFormat format)
        {
            var offset = new TableCoordinate(
                Math.Max(0, Math.Min(format.Offset.Row, actualSize.Rows - 1)),
                Math.Max(0, Math.Min(format.Offset.Column, actualSize.Columns - 1)));
            return new MatrixFormat
            {
                Offset = offset,
                Size = new TableSize(
                    Math.Max(0, Math.Min(format.Size.Rows, actualSize.Rows - offset.Row)),
                    Math.Max(0, Math.Min(format.Size.Columns, actualSize.Columns - offset.Column))),
                Origin = format.Origin,
                ShowIndices = format.ShowIndices,
                CollapseNestedMatrices = format.CollapseNestedMatrices
            };
        }

        /// <summary>
        /// A copy of the format; the nested formats are copied too, so that changing the copy
        /// leaves this format as it is.
        /// </summary>
        public MatrixFormat Clone()
        {
            var clone = new MatrixFormat
            {
                Size = Size,
                Offset = Offset,
                Origin = Origin,
                ShowIndices = ShowIndices,
                CollapseNestedMatrices = CollapseNestedMatrices
            };
            foreach (var position in NestedMatrixFormats.PopulatedPositions)
            {
                clone.NestedMatrixFormats[position] = NestedMatrixFormats[position]?.Clone();
            }
            return clone;
        }

        public object GetValueByName(string propertyName)
        {
            return GetValue(GetProperty(propertyName));
        }

        public void SetValueByName(string propertyName, object value)
        {
            SetValue(GetProperty(propertyName), value);
        }

        private static DependencyProperty GetProperty(string propertyName)
        {
            return DependencyPropertyDescriptor.FromName(propertyName, _typeOfThis, _typeOfThis).DependencyProperty;
        }

        /// <summary>
        /// A format holding, for each property, the value common to the initial format (when
        /// given) and the formats; a property on which they differ keeps its default. The initial
        /// format is filled and returned when given.
        /// </summary>
        public static MatrixFormat GetCommonMatrixFormat(System.Collections.Generic.IEnumerable<MatrixFormat> formats, MatrixFormat initial)
        {
            var list = System.Linq.Enumerable.ToList(formats);
            var result = initial ?? new MatrixFormat();
            var initialValues = initial == null ? null : new[] { initial.Size, initial.Offset, initial.Origin, initial.ShowIndices, (object)initial.CollapseNestedMatrices };
            var properties = new[] { SizeProperty, OffsetProperty, OriginProperty, ShowIndicesProperty, CollapseNestedMatricesProperty };
            for (int i = 0; i < properties.Length; i++)
            {
                var property = properties[i];
                var values = System.Linq.Enumerable.Select(list, format => format.GetValue(property));
                if (initialValues != null)
                {
                    values = System.Linq.Enumerable.Concat(new[] { initialValues[i] }, values);
                }
                result.SetValue(property, values.HasCommonValue(out var value) ? value : property.DefaultMetadata.DefaultValue);
            }
            return result;
        }
    }
}
