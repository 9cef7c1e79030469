/*
 * Rebuilds result node trees with another node factory, and converts between simple result nodes
 * and plain .NET values. Convert checks node kinds in a fixed order, takes the first match, and
 * recurses into united values and matrix elements. Lazy matrices get a wrapped element transform
 * instead of a copy. ConvertToIResultNode turns doubles, shorts, ints, strings and object arrays
 * into simple nodes. ConvertFromIResultNode maps real, string and eager matrix nodes back to
 * double, string and object[,].
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Converts an IResultNode using a IResultNodeFactory.
	/// Use as: 
	/// ResultNodeNew = (new ResultConverter(engine.NodeFactory)).Convert(ResultNode);
	/// </summary>
	public interface IResultConverter
	{
		IResultNode Convert(IResultNode resultNode);
	}

	public class ResultConverter : IResultConverter
	{
		public ResultConverter(IResultNodeFactory newResultNodeFactory)
		{
			_newResultNodeFactory = newResultNodeFactory;
		}

		public IResultNode Convert(IResultNode resultNode)
		{
			// A null node matches none of the checks and reaches the ArgumentException at the end.
			if (resultNode is IEmptyResultNode)
			{
				return _newResultNodeFactory.CreateEmptyResultNode();
			}

			if (resultNode is IRealResultNode realResultNode)
			{
				return _newResultNodeFactory.CreateRealResultNode(realResultNode.Value);
			}

			if (resultNode is IImaginaryResultNode imaginaryResultNode)
			{
				return _newResultNodeFactory.CreateImaginaryResultNode(imaginaryResultNode.Value);
			}

			if (resultNode is IComplexResultNode complexResultNode)
			{
				return _newResultNodeFactory.CreateComplexResultNode(complexResultNode.RValue, complexResultNode.IValue);
			}

			if (resultNode is IStringResultNode stringResultNode)
			{
				return _newResultNodeFactory.CreateStringResultNode(stringResultNode.Value);
			}

			if (resultNode is IFunctionResultNode functionResultNode)
			{
				return _newResultNodeFactory.CreateFunctionResultNode(functionResultNode.Description);
			}

			if (resultNode is IUnitedValueResultNode unitedResultNode)
			{
				var newUnitedNode = _newResultNodeFactory.CreateUnitedValueResultNode();
				newUnitedNode.Value = Convert(unitedResultNode.Value);
				// Unit entries are added as they are, not converted.
				unitedResultNode.Units.Each(unit => newUnitedNode.Units.Add(unit));
				return newUnitedNode;
			}

			if (resultNode is IDisplayMatrixResultNode matrixResultNode)
			{
				// The full matrix size and viewport offset carry over, but only the viewport cells
				// are converted, at the same viewport positions.
				var newMatrixForDisplayResultNode = _newResultNodeFactory.CreateDisplayMatrixResultNode(
					matrixResultNode.Rows,
					matrixResultNode.Columns,
					matrixResultNode.ViewportOffset,
					matrixResultNode.Viewport.Size);

				for (var row = 0; row < matrixResultNode.Viewport.Rows; row++)
				{
					for (var column = 0; column < matrixResultNode.Viewport.Columns; column++)
					{
						newMatrixForDisplayResultNode.Viewport.SetElementAt(row, column,
							Convert(matrixResultNode.Viewport[row, column]));
					}
				}

				return newMatrixForDisplayResultNode;
			}

			if (resultNode is IEagerMatrixResultNode eagerMatrixResultNode)
			{
				var newMatrixResultNode = _newResultNodeFactory.CreateEagerMatrixResultNode(
					eagerMatrixResultNode.Rows,
					eagerMatrixResultNode.Columns);

				for (var row = 0; row < eagerMatrixResultNode.Rows; row++)
				{
					for (var column = 0; column < eagerMatrixResultNode.Columns; column++)
					{
						newMatrixResultNode.SetElementAt(row, column,
							Convert(eagerMatrixResultNode[row, column]));
					}
				}

				return newMatrixResultNode;
			}

			if (resultNode is ILazyMatrixResultNode lazyMatrixNode)
			{
				// Elements convert on demand: each proxy value goes through the source node's
				// transform, then through Convert into the new factory's nodes.
				Func<IValueProxyWrapper, IResultNode> transformValueToResult =
					(proxy) => Convert(lazyMatrixNode.TransformValueToResult(proxy));

				return _newResultNodeFactory.CreateLazyMatrixResultNode(lazyMatrixNode.MatrixProxy, transformValueToResult);
			}


			if (resultNode is ISymbolicResultNode symbolicNode)
			{
				return _newResultNodeFactory.CreateSymbolicResultNode(symbolicNode.Xml);
			}

			throw new ArgumentException("logic error: Cannot convert the given result node", nameof(resultNode));
		}

		[CanBeNull]
		public static SimpleResultNode ConvertToIResultNode(object value, bool isFlatMatrix = false)
		{
			if (value == null)
			{
				return new EmptySimpleResultNode();
			}

			// MathCAD8 returns a set of objects for matrices in a single row, so lets change it to a matrix with 1 row
			if (value is object[] {Length: 1} && !isFlatMatrix)
			{
				// Only object[] is unwrapped: a one-item List<object> becomes a 1-by-1 matrix
				// below, and a flat {5} stays a 1-by-1 row.
				value = ((Array)value).GetValue(0);
			}

			if (value is double)
			{
				return new RealSimpleResultNode { Value = (double)value };
			}

			if (value is short)
			{
				// short and int values are widened to double.
				return new RealSimpleResultNode { Value = (short)value };
			}

			if (value is int)
			{
				return new RealSimpleResultNode { Value = (int)value };
			}

			if (value is string)
			{
				return new StringSimpleResultNode {Value = (string) value};
			}

			if (value is object[] matrix && isFlatMatrix)
			{
				// Flat arrays become one row: {1, 2, 3} gives a 1-by-3 matrix, and its elements
				// are also converted in flat mode.
				int rows = 1;
				int cols = matrix.GetLength(0);

				var simpleResultMatrix = new EagerMatrixSimpleResultNode(rows, cols);
				for (int col = 0; col < cols; col++)
				{
					simpleResultMatrix.SetElementAt(0, col, ConvertToIResultNode(matrix[col], isFlatMatrix));
				}
				return simpleResultMatrix;
            }

			if (value is List<object> obj)
			{
				value = obj.ToArray();
			}

			if (value is object[] { Length: > 0 } columnMatrix)
			{
				int rows = 1;
				int columns = columnMatrix.GetLength(0);

				// Non-flat arrays become one column: {1.0, "a"} puts element i at row i, column 0,
				// giving a 2-by-1 matrix. Nested items are converted in non-flat mode.
				var simpleResultMatrix = new EagerMatrixSimpleResultNode(columns, rows);
				for (int columnIndex = 0; columnIndex < columns; columnIndex++)
				{
					simpleResultMatrix.SetElementAt(columnIndex, 0, ConvertToIResultNode(columnMatrix[columnIndex]));
				}
				return simpleResultMatrix;
            }

			if (value is object[,] matrix2D)
			{
				int rows = matrix2D.GetLength(0);
				int columns = matrix2D.GetLength(1);

				var simpleResultMatrix = new EagerMatrixSimpleResultNode(rows, columns);
				for (int rowIndex = 0; rowIndex < rows; rowIndex++)
				{
					for (int columnIndex = 0; columnIndex < columns; columnIndex++)
					{
						simpleResultMatrix.SetElementAt(rowIndex, columnIndex, ConvertToIResultNode(matrix2D[rowIndex, columnIndex]));
					}
				}

				return simpleResultMatrix;
			}

			// Empty non-flat arrays, and any other type such as long or bool, give an empty string
			// node.
			return new StringSimpleResultNode { Value = string.Empty };
		}

		/// <summary>
		/// Returns null for null and for any node other than real, string or eager matrix. Matrices
		/// come back as object[,], even when they were built from a flat array.
		/// </summary>
		public static object ConvertFromIResultNode(SimpleResultNode value)
		{
			if (value == null)
			{
				return null;
			}

			if (value is RealSimpleResultNode realSimpleResultNode)
			{
				return realSimpleResultNode.Value;
			}

			if (value is StringSimpleResultNode stringSimpleResultNode)
			{
				return stringSimpleResultNode.Value;
			}

			if (value is EagerMatrixSimpleResultNode eagerMatrix)
			{
				int rows = eagerMatrix.Rows;
				int columns = eagerMatrix.Columns;

				var nodeForMatrix = new object[rows, columns];
				for (int rowIndex = 0; rowIndex < rows; rowIndex++)
				{
					for (int columnIndex = 0; columnIndex < columns; columnIndex++)
					{
						nodeForMatrix[rowIndex, columnIndex] = ConvertFromIResultNode(eagerMatrix[rowIndex, columnIndex]);
					}
				}

				return nodeForMatrix;
			}

			return null;
		}

		/// <summary>
		/// Factory that creates every node built by Convert.
		/// </summary>
		private readonly IResultNodeFactory _newResultNodeFactory;
	}
}
