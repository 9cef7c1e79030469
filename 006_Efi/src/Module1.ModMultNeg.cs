using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Text;
using Mpl.Run;
using Lorrevex;
internal partial class Module1
{
#if false // another copy of RaiseError(string, ulong); the one built is in Module1.cs
	/// <summary>
	/// Appends a terminating zero byte and pins the array with fixed, so the pointer handed to bp
	/// stays valid and terminated for the whole call.
	/// </summary>
	private static unsafe void RaiseError(string message, ulong operand)
	{
		byte[] bytes = Encoding.ASCII.GetBytes(message + "\0");
		fixed (byte* text = bytes)
		{
			bp((sbyte*)text, operand);
		}
	}
#endif

	/// <summary>
	/// Same walk as ModNested, but each element pair goes through ModScalarsSwapped, ModVectorScalarInner, ModScalarVector and ModVectorsSwapped, with
	/// errors raised through aca and SwappedModOperand.
	/// </summary>
	internal static MatVal ModNestedReversed(MatVal left, MatVal right)
	{
		int rows = left.Data.m_rows;
		int cols = left.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object rightItem = right.GetAt(row, col);
				object leftItem = left.GetAt(row, col);
				object value;
				if (leftItem is NumVal leftNumber)
				{
					if (rightItem is NumVal rightNumber)
					{
						value = ModScalarsSwapped(leftNumber, rightNumber);
					}
					else if (rightItem is MatVal rightMatrix)
					{
						value = ModVectorScalarInner(rightMatrix, leftNumber);
					}
					else
					{
						ReportModOperand(SwappedModOperand(2uL));
						ReportModOperand(SwappedModOperand(2uL));
						ReportModOperand(SwappedModOperand(1uL));
						return result;
					}
				}
				else if (leftItem is MatVal leftMatrix)
				{
					if (rightItem is NumVal number)
					{
						value = ModScalarVector(leftMatrix, number);
					}
					else if (rightItem is MatVal matrix)
					{
						value = ModVectorsSwapped(leftMatrix, matrix);
					}
					else
					{
						ReportModOperand(SwappedModOperand(2uL));
						ReportModOperand(SwappedModOperand(1uL));
						return result;
					}
				}
				else
				{
					ReportModOperand(SwappedModOperand(1uL));
					return result;
				}
				result.SetAt(row, col, value);
			}
		}
		return result;
	}

	/// <summary>
	/// Applies the modulo between every element of a nested array and one scalar. A null scalar is
	/// reported instead of computed.
	/// </summary>
	internal static MatVal ModNestedByScalar(MatVal array, NumVal scalar)
	{
		int cols = array.Data.m_cols;
		int rows = array.Data.m_rows;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object item = array.GetAt(row, col);
				object value;
				if (item is NumVal number)
				{
					if (scalar is null)
					{
						ReportModOperand(NestedModOperand(2uL));
						ReportModOperand(NestedModOperand(2uL));
						ReportModOperand(NestedModOperand(1uL));
						return result;
					}
					value = ModScalars(number, scalar);
				}
				else if (item is MatVal matrix)
				{
					if (scalar is null)
					{
						ReportModOperand(NestedModOperand(2uL));
						ReportModOperand(NestedModOperand(1uL));
						return result;
					}
					value = ModVectorScalarInner(matrix, scalar);
				}
				else
				{
					ReportModOperand(NestedModOperand(1uL));
					return result;
				}
				result.SetAt(row, col, value);
			}
		}
		return result;
	}

	internal static void ReportModOperand(ulong operand)
	{
		RaiseError("must be a scalar or a vector", operand);
	}

	/// <summary>
	/// Requires both operands to have exactly one column and the same number of rows before the
	/// element-wise modulo.
	/// </summary>
	internal static MatVal ModVectors(MatVal left, MatVal right)
	{
		if (left.Data.m_cols != 1)
		{
			// The operand numbers 1 and 2 name the left and right argument in these errors.
			RaiseError("must be vector", 1uL);
		}
		if (right.Data.m_cols != 1)
		{
			RaiseError("must be vector", 2uL);
		}
		if (left.Data.m_rows != right.Data.m_rows)
		{
			// ulong.MaxValue is the operand number for a size mismatch, since neither operand
			// alone is at fault.
			RaiseError("array size mismatch", ulong.MaxValue);
		}
		return ModArrays(left, right);
	}

	internal static NumVal ModScalars(NumVal left, NumVal right)
	{
		NumVal result = new NumVal();
		Dim rightDim = right.m_dim;
		Dim leftDim = left.m_dim;
		// The unit check runs before the arithmetic. ReferenceEquals skips Dim.Eq when both
		// operands share one Dim object, and the result takes the Dim chosen here.
		Dim dim = ReferenceEquals(leftDim, rightDim) ? leftDim : Dim.Eq(leftDim, rightDim);
        result.m_dim = dim;
		mcmod(ref result.Data, ref left.Data, ref right.Data);
		num_val data = result.Data;
		// Overflow to infinity in either part raises an error. A NaN result is not checked here.
		if (double.IsInfinity(data.ip) | double.IsInfinity(data.rp))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}

	internal static MatVal ModArrays(MatVal left, MatVal right)
	{
		// Plain arrays go through one of four routines, chosen by whether each operand has m_iarr
		// set. If either operand holds nested elements (HasPtrs), the work goes element by element
		// through ModNested instead.
		if (!left.HasPtrs && !right.HasPtrs)
		{
			MatVal result;
			Dim rightDim = right.m_dim;
			Dim leftDim = left.m_dim;
			Dim dim = ReferenceEquals(leftDim, rightDim) ? leftDim : Dim.Eq(leftDim, rightDim);
			if (left.m_iarr == null)
			{
				if (right.m_iarr == null)
				{
					result = ModRealRealMatrices(left, right);
				}
				else
				{
					result = ModRealComplexMatrices(left, right);
				}
			}
			else
			{
				if (right.m_iarr == null)
				{
					result = ModComplexRealMatrices(left, right);
				}
				else
				{
					result = ModComplexComplexMatrices(left, right);
				}
			}
            result.m_dim = dim;
			return result;
		}
		return ModNested(left, right);
	}

	/// <summary>
	/// Walks column by column over left's shape, pairing each element with right's element at the
	/// same position. Each pair is dispatched by type: number with number, number with array, array
	/// with number, or array with array. Any other element type is reported and the partly filled
	/// result is returned.
	/// </summary>
	internal static MatVal ModNested(MatVal left, MatVal right)
	{
		int rows = left.Data.m_rows;
		int cols = left.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object rightItem = right.GetAt(row, col);
				object leftItem = left.GetAt(row, col);
				object value;
				if (leftItem is NumVal leftNumber)
				{
					if (rightItem is NumVal rightNumber)
					{
						value = ModScalars(leftNumber, rightNumber);
					}
					else if (rightItem is MatVal rightMatrix)
					{
						value = ModScalarVector(rightMatrix, leftNumber);
					}
					else
					{
						// The empty operand is reported with operand numbers 2, 2, 1 in that
						// order.
						ReportModOperand(NestedModOperand(2uL));
						ReportModOperand(NestedModOperand(2uL));
						ReportModOperand(NestedModOperand(1uL));
						return result;
					}
				}
				else if (leftItem is MatVal leftMatrix)
				{
					if (rightItem is NumVal number)
					{
						value = ModVectorScalarInner(leftMatrix, number);
					}
					else if (rightItem is MatVal matrix)
					{
						// Two inner arrays must both be single-column vectors with equal row
						// counts.
						value = ModVectors(leftMatrix, matrix);
					}
					else
					{
						ReportModOperand(NestedModOperand(2uL));
						ReportModOperand(NestedModOperand(1uL));
						return result;
					}
				}
				else
				{
					ReportModOperand(NestedModOperand(1uL));
					return result;
				}
				result.SetAt(row, col, value);
			}
		}
		return result;
	}

	/// <summary>
	/// Complex product (a.rp + a.ip·i)(b.rp + b.ip·i). For example, (1+2i)(3+4i) gives rp = 3 − 8 =
	/// −5 and ip = 4 + 6 = 10. Every input part is read into a local before r is written, so r may
	/// be the same storage as a or b.
	/// </summary>
	internal static void mcmult(ref num_val r, ref num_val a, ref num_val b)
	{
		double aReal = a.rp;
		double bReal = b.rp;
		double real = bReal * aReal;
		double aImag = a.ip;
		// Fast paths when an imaginary part is exactly zero skip the terms that would be
		// multiplied by that zero.
		if (aImag == 0.0)
		{
			double bImag = b.ip;
			if (bImag == 0.0)
			{
				// Both inputs are real, so the imaginary part is set to exactly 0.
				r.rp = real;
				r.ip = 0.0;
			}
			else
			{
				// Only b has an imaginary part, so the product is (a.rp·b.rp) + (a.rp·b.ip)i.
				r.ip = bImag * aReal;
				r.rp = real;
			}
		}
		else
		{
			double bImag = b.ip;
			double imag = aImag * bReal + bImag * aReal;
			r.rp = real - bImag * aImag;
			r.ip = imag;
		}
	}

	internal static void ReportProductOperand(ulong operand)
	{
		RaiseError("must be a scalar or a matrix", operand);
	}

	/// <summary>
	/// Identity mapping: the operand numbers already match the user's order here.
	/// </summary>
	internal static ulong ProductOperand(ulong operand)
	{
		return operand;
	}

	/// <summary>
	/// Element-wise product: both operands must have identical row and column counts.
	/// </summary>
	internal static MatVal MultiplyArrays(MatVal left, MatVal right)
	{
		if (left.Data.m_rows == right.Data.m_rows && left.Data.m_cols == right.Data.m_cols)
		{
			return MultiplyArraysUnchecked(left, right);
		}
		RaiseError("array size mismatch", ulong.MaxValue);
		// Reached only if RaiseError returns.
		return null;
	}

	/// <summary>
	/// Gives a scalar times an array. For a plain array the routine is chosen by whether m_iarr is
	/// set and, if it is not set, by whether the scalar is purely real (ip exactly 0). The result
	/// keeps the array's shape and takes the Dim from the scalar/array pair.
	/// </summary>
	internal static MatVal MultiplyScalarByArray(MatVal array, NumVal scalar)
	{
		if (array.HasPtrs)
		{
			return MultiplyScalarByNested(array, scalar);
		}
		MatVal result;
		Dim scalarDim = scalar.m_dim;
		Dim arrayDim = array.m_dim;
		Dim dim = ReferenceEquals(scalarDim, arrayDim) ? scalarDim : Dim.Eq(scalarDim, arrayDim);
		if (array.m_iarr == null)
		{
			if (scalar.Data.ip == 0.0)
			{
				result = MultiplyRealScalarRealMatrix(array, ref scalar.Data);
			}
			else
			{
				result = MultiplyComplexScalarRealMatrix(array, ref scalar.Data);
			}
		}
		else
		{
			result = MultiplyScalarComplexMatrix(array, ref scalar.Data);
		}
        result.m_dim = dim;
		return result;
	}

	/// <summary>
	/// Mirror of MultiplyScalarByArray with the array as the left factor. Dim.Eq is called with the
	/// array's unit first.
	/// </summary>
	internal static MatVal MultiplyArrayByScalar(MatVal array, NumVal scalar)
	{
		if (array.HasPtrs)
		{
			return MultiplyNestedByScalar(array, scalar);
		}
		MatVal result;
		Dim scalarDim = scalar.m_dim;
		Dim arrayDim = array.m_dim;
		Dim dim = ReferenceEquals(arrayDim, scalarDim) ? arrayDim : Dim.Eq(arrayDim, scalarDim);
		if (array.m_iarr == null)
		{
			if (scalar.Data.ip == 0.0)
			{
				result = MultiplyRealMatrixRealScalar(array, ref scalar.Data);
			}
			else
			{
				result = MultiplyRealMatrixComplexScalar(array, ref scalar.Data);
			}
		}
		else
		{
			result = MultiplyComplexMatrixScalar(array, ref scalar.Data);
		}
        result.m_dim = dim;
		return result;
	}

	internal static NumVal MultiplyScalars(NumVal left, NumVal right)
	{
		NumVal result = new NumVal();
		Dim rightDim = right.m_dim;
		Dim leftDim = left.m_dim;
		Dim dim = ReferenceEquals(leftDim, rightDim) ? leftDim : Dim.Eq(leftDim, rightDim);
        result.m_dim = dim;
		mcmult(ref result.Data, ref left.Data, ref right.Data);
		num_val data = result.Data;
		if (double.IsInfinity(data.rp) | double.IsInfinity(data.ip))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Same four-way choice as ModArrays; operands holding nested elements go to MultiplyNested.
	/// The caller must already have checked that both shapes are equal.
	/// </summary>
	internal static MatVal MultiplyArraysUnchecked(MatVal left, MatVal right)
	{
		if (!left.HasPtrs && !right.HasPtrs)
		{
			MatVal result;
			Dim rightDim = right.m_dim;
			Dim leftDim = left.m_dim;
			Dim dim = ReferenceEquals(leftDim, rightDim) ? leftDim : Dim.Eq(leftDim, rightDim);
			if (left.m_iarr == null)
			{
				if (right.m_iarr == null)
				{
					result = MultiplyRealRealMatrices(left, right);
				}
				else
				{
					result = MultiplyRealComplexMatrices(left, right);
				}
			}
			else
			{
				if (right.m_iarr == null)
				{
					result = MultiplyComplexRealMatrices(left, right);
				}
				else
				{
					result = MultiplyComplexComplexMatrices(left, right);
				}
			}
            result.m_dim = dim;
			return result;
		}
		return MultiplyNested(left, right);
	}

	/// <summary>
	/// Nested walk for a scalar times an array. Errors are reported with swapped operand numbers,
	/// because the scalar was the left argument.
	/// </summary>
	internal static MatVal MultiplyScalarByNested(MatVal array, NumVal scalar)
	{
		int cols = array.Data.m_cols;
		int rows = array.Data.m_rows;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object item = array.GetAt(row, col);
				object value;
				if (item is NumVal number)
				{
					if (scalar is null)
					{
						ReportSwappedProductOperand(SwappedProductOperand(2uL));
						ReportSwappedProductOperand(SwappedProductOperand(2uL));
						ReportSwappedProductOperand(SwappedProductOperand(1uL));
						return result;
					}
					value = MultiplyScalarsSwapped(number, scalar);
				}
				else if (item is MatVal matrix)
				{
					if (scalar is null)
					{
						ReportSwappedProductOperand(SwappedProductOperand(2uL));
						ReportSwappedProductOperand(SwappedProductOperand(1uL));
						return result;
					}
					value = MultiplyScalarByArray(matrix, scalar);
				}
				else
				{
					ReportSwappedProductOperand(SwappedProductOperand(1uL));
					return result;
				}
				result.SetAt(row, col, value);
			}
		}
		return result;
	}

	internal static MatVal MultiplyNestedByScalar(MatVal array, NumVal scalar)
	{
		int cols = array.Data.m_cols;
		int rows = array.Data.m_rows;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object item = array.GetAt(row, col);
				object value;
				if (item is NumVal number)
				{
					if (scalar is null)
					{
						ReportProductOperand(ProductOperand(2uL));
						ReportProductOperand(ProductOperand(2uL));
						ReportProductOperand(ProductOperand(1uL));
						return result;
					}
					value = MultiplyScalars(number, scalar);
				}
				else if (item is MatVal matrix)
				{
					if (scalar is null)
					{
						ReportProductOperand(ProductOperand(2uL));
						ReportProductOperand(ProductOperand(1uL));
						return result;
					}
					value = MultiplyArrayByScalar(matrix, scalar);
				}
				else
				{
					ReportProductOperand(ProductOperand(1uL));
					return result;
				}
				result.SetAt(row, col, value);
			}
		}
		return result;
	}

	internal static MatVal MultiplyNested(MatVal left, MatVal right)
	{
		int rows = left.Data.m_rows;
		int cols = left.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object rightItem = right.GetAt(row, col);
				object leftItem = left.GetAt(row, col);
				object value;
				if (leftItem is NumVal leftNumber)
				{
					if (rightItem is NumVal rightNumber)
					{
						value = MultiplyScalars(leftNumber, rightNumber);
					}
					else if (rightItem is MatVal rightMatrix)
					{
						value = MultiplyScalarByArray(rightMatrix, leftNumber);
					}
					else
					{
						ReportProductOperand(ProductOperand(2uL));
						ReportProductOperand(ProductOperand(2uL));
						ReportProductOperand(ProductOperand(1uL));
						return result;
					}
				}
				else if (leftItem is MatVal leftMatrix)
				{
					if (rightItem is NumVal number)
					{
						value = MultiplyArrayByScalar(leftMatrix, number);
					}
					else if (rightItem is MatVal matrix)
					{
						value = MultiplyArrays(leftMatrix, matrix);
					}
					else
					{
						ReportProductOperand(ProductOperand(2uL));
						ReportProductOperand(ProductOperand(1uL));
						return result;
					}
				}
				else
				{
					ReportProductOperand(ProductOperand(1uL));
					return result;
				}
				result.SetAt(row, col, value);
			}
		}
		return result;
	}

	internal static void ReportSwappedProductOperand(ulong operand)
	{
		RaiseError("must be a scalar or a matrix", operand);
	}

	/// <summary>
	/// Maps operand number 1 to 2 and 2 to 1, so an error points at the argument in the order the
	/// user wrote them. For example, SwappedProductOperand(1) gives 2.
	/// </summary>
	internal static ulong SwappedProductOperand(ulong operand)
	{
		return 3uL - operand;
	}

	internal static MatVal MultiplyArraysSwapped(MatVal left, MatVal right)
	{
		if (left.Data.m_rows == right.Data.m_rows && left.Data.m_cols == right.Data.m_cols)
		{
			return MultiplyArraysSwappedUnchecked(left, right);
		}
		RaiseError("array size mismatch", ulong.MaxValue);
		return null;
	}

	internal static MatVal MultiplyArrayByScalarSwapped(MatVal array, NumVal scalar)
	{
		if (array.HasPtrs)
		{
			return MultiplyNestedByScalarSwapped(array, scalar);
		}
		MatVal result;
		Dim scalarDim = scalar.m_dim;
		Dim arrayDim = array.m_dim;
		Dim dim = ReferenceEquals(arrayDim, scalarDim) ? arrayDim : Dim.Eq(arrayDim, scalarDim);
		if (array.m_iarr == null)
		{
			if (scalar.Data.ip == 0.0)
			{
				result = MultiplyRealMatrixRealScalar(array, ref scalar.Data);
			}
			else
			{
				result = MultiplyRealMatrixComplexScalarSwapped(array, ref scalar.Data);
			}
		}
		else
		{
			result = MultiplyComplexMatrixScalarSwapped(array, ref scalar.Data);
		}
        result.m_dim = dim;
		return result;
	}

	/// <summary>
	/// Passes the operands to mcmult in reverse order. The complex value matches the unswapped
	/// product, but Dim.Eq receives the right operand's unit first.
	/// </summary>
	internal static NumVal MultiplyScalarsSwapped(NumVal left, NumVal right)
	{
		NumVal result = new NumVal();
		Dim rightDim = right.m_dim;
		Dim leftDim = left.m_dim;
		Dim dim = ReferenceEquals(rightDim, leftDim) ? rightDim : Dim.Eq(rightDim, leftDim);
        result.m_dim = dim;
		mcmult(ref result.Data, ref right.Data, ref left.Data);
		num_val data = result.Data;
		if (double.IsInfinity(data.rp) | double.IsInfinity(data.ip))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}

	internal static MatVal MultiplyArraysSwappedUnchecked(MatVal left, MatVal right)
	{
		if (!left.HasPtrs && !right.HasPtrs)
		{
			MatVal result;
			Dim rightDim = right.m_dim;
			Dim leftDim = left.m_dim;
			Dim dim = ReferenceEquals(rightDim, leftDim) ? rightDim : Dim.Eq(rightDim, leftDim);
			if (left.m_iarr == null)
			{
				if (right.m_iarr == null)
				{
					result = MultiplyRealRealMatricesSwapped(left, right);
				}
				else
				{
					result = MultiplyRealComplexMatricesSwapped(left, right);
				}
			}
			else
			{
				if (right.m_iarr == null)
				{
					result = MultiplyComplexRealMatricesSwapped(left, right);
				}
				else
				{
					result = MultiplyComplexComplexMatricesSwapped(left, right);
				}
			}
            result.m_dim = dim;
			return result;
		}
		return MultiplyNestedSwapped(left, right);
	}

	internal static MatVal MultiplyNestedByScalarSwapped(MatVal array, NumVal scalar)
	{
		int cols = array.Data.m_cols;
		int rows = array.Data.m_rows;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object item = array.GetAt(row, col);
				object value;
				if (item is NumVal number)
				{
					if (scalar is null)
					{
						ReportSwappedInnerOperand(SwappedInnerOperand(2uL));
						ReportSwappedInnerOperand(SwappedInnerOperand(2uL));
						ReportSwappedInnerOperand(SwappedInnerOperand(1uL));
						return result;
					}
					value = MultiplyScalarsSwappedInner(number, scalar);
				}
				else if (item is MatVal matrix)
				{
					if (scalar is null)
					{
						ReportSwappedInnerOperand(SwappedInnerOperand(2uL));
						ReportSwappedInnerOperand(SwappedInnerOperand(1uL));
						return result;
					}
					value = MultiplyArrayByScalarSwapped(matrix, scalar);
				}
				else
				{
					ReportSwappedInnerOperand(SwappedInnerOperand(1uL));
					return result;
				}
				result.SetAt(row, col, value);
			}
		}
		return result;
	}

	/// <summary>
	/// Like MultiplyNested, but it routes to the swapped helpers and reports errors with swapped
	/// operand numbers.
	/// </summary>
	internal static MatVal MultiplyNestedSwapped(MatVal left, MatVal right)
	{
		int rows = left.Data.m_rows;
		int cols = left.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object rightItem = right.GetAt(row, col);
				object leftItem = left.GetAt(row, col);
				object value;
				if (leftItem is NumVal leftNumber)
				{
					if (rightItem is NumVal rightNumber)
					{
						value = MultiplyScalarsSwapped(leftNumber, rightNumber);
					}
					else if (rightItem is MatVal rightMatrix)
					{
						value = MultiplyArrayByScalarSwapped(rightMatrix, leftNumber);
					}
					else
					{
						ReportSwappedProductOperand(SwappedProductOperand(2uL));
						ReportSwappedProductOperand(SwappedProductOperand(2uL));
						ReportSwappedProductOperand(SwappedProductOperand(1uL));
						return result;
					}
				}
				else if (leftItem is MatVal leftMatrix)
				{
					if (rightItem is NumVal number)
					{
						value = MultiplyScalarByArray(leftMatrix, number);
					}
					else if (rightItem is MatVal matrix)
					{
						value = MultiplyArraysSwapped(leftMatrix, matrix);
					}
					else
					{
						ReportSwappedProductOperand(SwappedProductOperand(2uL));
						ReportSwappedProductOperand(SwappedProductOperand(1uL));
						return result;
					}
				}
				else
				{
					ReportSwappedProductOperand(SwappedProductOperand(1uL));
					return result;
				}
				result.SetAt(row, col, value);
			}
		}
		return result;
	}

	internal static void ReportSwappedInnerOperand(ulong operand)
	{
		RaiseError("must be a scalar or a matrix", operand);
	}

	/// <summary>
	/// Same 1↔2 mapping as SwappedProductOperand, for the inner swapped variants.
	/// </summary>
	internal static ulong SwappedInnerOperand(ulong operand)
	{
		return 3uL - operand;
	}

	internal static MatVal MultiplyArraysSwappedInner(MatVal left, MatVal right)
	{
		if (left.Data.m_rows == right.Data.m_rows && left.Data.m_cols == right.Data.m_cols)
		{
			return MultiplyArraysSwappedInnerUnchecked(left, right);
		}
		RaiseError("array size mismatch", ulong.MaxValue);
		return null;
	}

	/// <summary>
	/// Keeps left-first order for both the units and the product. Only the operand numbers in its
	/// error reports are swapped.
	/// </summary>
	internal static NumVal MultiplyScalarsSwappedInner(NumVal left, NumVal right)
	{
		NumVal result = new NumVal();
		Dim rightDim = right.m_dim;
		Dim leftDim = left.m_dim;
		Dim dim = ReferenceEquals(leftDim, rightDim) ? leftDim : Dim.Eq(leftDim, rightDim);
        result.m_dim = dim;
		mcmult(ref result.Data, ref left.Data, ref right.Data);
		num_val data = result.Data;
		if (double.IsInfinity(data.rp) | double.IsInfinity(data.ip))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}

	internal static MatVal MultiplyArraysSwappedInnerUnchecked(MatVal left, MatVal right)
	{
		if (!left.HasPtrs && !right.HasPtrs)
		{
			MatVal result;
			Dim rightDim = right.m_dim;
			Dim leftDim = left.m_dim;
			Dim dim = ReferenceEquals(leftDim, rightDim) ? leftDim : Dim.Eq(leftDim, rightDim);
			if (left.m_iarr == null)
			{
				if (right.m_iarr == null)
				{
					result = MultiplyRealRealMatrices(left, right);
				}
				else
				{
					result = MultiplyRealComplexMatricesSwappedInner(left, right);
				}
			}
			else
			{
				if (right.m_iarr == null)
				{
					result = MultiplyComplexRealMatricesSwappedInner(left, right);
				}
				else
				{
					result = MultiplyComplexComplexMatricesSwappedInner(left, right);
				}
			}
            result.m_dim = dim;
			return result;
		}
		return MultiplyNestedSwappedInner(left, right);
	}

	/// <summary>
	/// Inner-swapped walk: numbers and scalar-array pairs use the helpers shown. Array pairs must
	/// have equal shapes.
	/// </summary>
	internal static MatVal MultiplyNestedSwappedInner(MatVal left, MatVal right)
	{
		int rows = left.Data.m_rows;
		int cols = left.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object rightItem = right.GetAt(row, col);
				object leftItem = left.GetAt(row, col);
				object value;
				if (leftItem is NumVal leftNumber)
				{
					if (rightItem is NumVal rightNumber)
					{
						value = MultiplyScalarsSwappedInner(leftNumber, rightNumber);
					}
					else if (rightItem is MatVal rightMatrix)
					{
						value = MultiplyScalarByArray(rightMatrix, leftNumber);
					}
					else
					{
						ReportSwappedInnerOperand(SwappedInnerOperand(2uL));
						ReportSwappedInnerOperand(SwappedInnerOperand(2uL));
						ReportSwappedInnerOperand(SwappedInnerOperand(1uL));
						return result;
					}
				}
				else if (leftItem is MatVal leftMatrix)
				{
					if (rightItem is NumVal number)
					{
						value = MultiplyArrayByScalarSwapped(leftMatrix, number);
					}
					else if (rightItem is MatVal matrix)
					{
						value = MultiplyArraysSwappedInner(leftMatrix, matrix);
					}
					else
					{
						ReportSwappedInnerOperand(SwappedInnerOperand(2uL));
						ReportSwappedInnerOperand(SwappedInnerOperand(1uL));
						return result;
					}
				}
				else
				{
					ReportSwappedInnerOperand(SwappedInnerOperand(1uL));
					return result;
				}
				result.SetAt(row, col, value);
			}
		}
		return result;
	}

	/// <summary>
	/// Negates both parts. Since r's parts are written from a's parts of the same name, r may be
	/// the same storage as a.
	/// </summary>
	internal static void mcneg(ref num_val r, ref num_val a)
	{
		r.rp = -a.rp;
		r.ip = -a.ip;
	}

	internal static void ReportNegateOperand()
	{
		RaiseError("must be a scalar or a matrix", 1uL);
	}

	/// <summary>
	/// Operands holding nested elements are negated element by element. For plain arrays the
	/// routine is chosen by whether m_iarr is set, and the input's Dim is kept.
	/// </summary>
	internal static MatVal NegateArray(MatVal array)
	{
		if (array.HasPtrs)
		{
			return NegateNested(array);
		}
		MatVal result;
		Dim dim = array.m_dim;
		if (array.m_iarr == null)
		{
			result = aeu(array);
		}
		else
		{
			result = aet(array);
		}
        result.m_dim = dim;
		return result;
	}

	/// <summary>
	/// The unit carries over unchanged. Negation yields infinity only from an input that is already
	/// infinite.
	/// </summary>
	internal static NumVal NegateScalar(NumVal number)
	{
		NumVal result = new NumVal();
        result.m_dim = number.m_dim;
		mcneg(ref result.Data, ref number.Data);
		num_val data = result.Data;
		if (double.IsInfinity(data.rp) | double.IsInfinity(data.ip))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Negates each element by type. Any element that is neither a number nor an array is reported
	/// as operand 1, and the partly filled result is returned.
	/// </summary>
	internal static MatVal NegateNested(MatVal array)
	{
		int rows = array.Data.m_rows;
		int cols = array.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object item = array.GetAt(row, col);
				object value;
				if (item is NumVal number)
				{
					value = NegateScalar(number);
				}
				else if (item is MatVal matrix)
				{
					value = NegateArray(matrix);
				}
				else
				{
					ReportNegateOperand();
					return result;
				}
				result.SetAt(row, col, value);
			}
		}
		return result;
	}
}
