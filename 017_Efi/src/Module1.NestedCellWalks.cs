internal partial class Module1 {

/// <summary>
/// Builds a matrix the size of left by pairing each cell of left with the cell of right at the same
/// (i, j). It picks one of four helpers by the runtime types of that pair: two NumVal cells go to
/// mm, a NumVal left cell with a MatVal right cell to mn, a MatVal left cell with a NumVal right
/// cell to eh, and two MatVal cells to mo. Rows and columns come from left alone, so right is read
/// at left's positions and its size is not compared here.
/// </summary>
internal static Lorrevex.MatVal ot(Lorrevex.MatVal left, Lorrevex.MatVal right) {

	object rightItem;
	object leftItem;

	Lorrevex.MatVal leftMat;
	Lorrevex.NumVal leftNum;

	// These dimensions set the output's shape. A left with 0 rows or 0 columns skips both loops
	// and returns an empty matrix without reading right at all.
	int rows = left.Data.m_rows;
	int cols = left.Data.m_cols;

	Lorrevex.MatVal rightMatB;
	Lorrevex.MatVal rightMatA;

	Lorrevex.NumVal rightNumB;
	Lorrevex.NumVal rightNumA;

	object element;
	// Cells are filled in place through SetAt as the walk proceeds. If Raise returns, the early
	// return hands back a matrix in which only the cells visited before the failing one have been
	// set.
	Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
	int j = 0;
	// The walk is column-major, with j as the outer index and i as the inner one; for a 2x2 left
	// the order is (0,0), (1,0), (0,1), (1,1). The guard keeps this endless for from starting when
	// there are no columns, and the break at its bottom ends it after column cols-1.
	if (0 < cols) for (; ; ) {
		int i = 0;
		if (0 < rows) for (; ; ) {
			// Both cells are fetched before any type test, so the right cell is read even when the
			// left cell later turns out to be invalid.
			rightItem = right.GetAt(i, j);
			leftItem = left.GetAt(i, j);
			// Each cell is tried as a NumVal first and only then as a MatVal, so a cell that is
			// neither reaches a Raise.
			leftNum = leftItem as Lorrevex.NumVal;
			if (leftNum != null) {
				rightNumA = rightItem as Lorrevex.NumVal;
				if (rightNumA != null) {
					element = mm(leftNum, rightNumA);
				} else {
					rightMatA = rightItem as Lorrevex.MatVal;
					// The left cell is a number but the right cell is neither kind, so 1 is passed
					// to Raise here for the right operand.
					if (rightMatA == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					// The matrix is passed first and the number second, so when the number sits on
					// the left the argument order is the reverse of the operand order.
					element = mn(rightMatA, leftNum);
				}
			} else {
				leftMat = leftItem as Lorrevex.MatVal;
				// A left cell of neither kind is reported with 2, and this happens before the
				// right cell's type is looked at.
				if (leftMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2); return result; }
				rightNumB = rightItem as Lorrevex.NumVal;
				if (rightNumB != null) {
					element = eh(leftMat, rightNumB);
				} else {
					rightMatB = rightItem as Lorrevex.MatVal;
					if (rightMatB == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = mo(leftMat, rightMatB);
				}
			}
			// Whatever the chosen helper returns is stored as this cell's value.
			result.SetAt(i, j, element);
			// The row index advances here; once i reaches rows-1 the inner loop breaks and control
			// moves to the column step.
			if (i + 1 < rows) { ++i; continue; } else break;
		}
		if (j + 1 < cols) { ++j; continue; } else break;
	}
	return result;
}

/// <summary>
/// Runs the same column-major walk as ot, but the right operand is a single NumVal applied to every
/// cell of left, so only left is indexed. A number cell is combined with right through rc, which is
/// defined below, and a matrix cell through mq, the same helper pa calls when its left cell is a
/// number and its right cell a matrix.
/// </summary>
internal static Lorrevex.MatVal ox(Lorrevex.MatVal left, Lorrevex.NumVal right) {

	object leftItem;

	Lorrevex.MatVal leftMat;
	Lorrevex.NumVal leftNum;

	int rows = left.Data.m_rows;
	int cols = left.Data.m_cols;

	Lorrevex.MatVal rightMatB;
	Lorrevex.MatVal rightMatA;

	Lorrevex.NumVal rightNumB;
	Lorrevex.NumVal rightNumA;

	object element;
	Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
	int j = 0;
	if (0 < cols) for (; ; ) {
		int i = 0;
		if (0 < rows) for (; ; ) {
			// Only left is read with GetAt. Right is not a matrix here, so there is no second
			// lookup and no shape to match.
			leftItem = left.GetAt(i, j);
			leftNum = leftItem as Lorrevex.NumVal;
			if (leftNum != null) {
				// The same right object serves every cell, so a non-null right leads each number
				// cell into the same rc call.
				rightNumA = right;
				if (rightNumA != null) {
					element = rc(leftNum, rightNumA);
				} else {
					rightMatA = (object)right as Lorrevex.MatVal;
					if (rightMatA == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = el(rightMatA, leftNum);
				}
			} else {
				// As in ot, a left cell of neither kind stops the walk with 2.
				leftMat = leftItem as Lorrevex.MatVal;
				if (leftMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2); return result; }
				rightNumB = right;
				if (rightNumB != null) {
					element = mq(leftMat, rightNumB);
				} else {
					rightMatB = (object)right as Lorrevex.MatVal;
					if (rightMatB == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = rd(leftMat, rightMatB);
				}
			}
			result.SetAt(i, j, element);
			if (i + 1 < rows) { ++i; continue; } else break;
		}
		if (j + 1 < cols) { ++j; continue; } else break;
	}
	return result;
}

/// <summary>
/// Walks two matrices cell by cell with the shape of left, like ot but with its own helpers: mp for
/// two numbers, mq for a left number against a right matrix, el for a left matrix against a right
/// number, and mr for two matrices. Because ox also sends its matrix cells to mq with the matrix
/// first, both walks handle a matrix-and-number pair through the same helper in the same argument
/// order.
/// </summary>
internal static Lorrevex.MatVal pa(Lorrevex.MatVal left, Lorrevex.MatVal right) {

	object rightItem;
	object leftItem;

	Lorrevex.MatVal leftMat;
	Lorrevex.NumVal leftNum;

	int rows = left.Data.m_rows;
	int cols = left.Data.m_cols;

	Lorrevex.MatVal rightMatB;
	Lorrevex.MatVal rightMatA;

	Lorrevex.NumVal rightNumB;
	Lorrevex.NumVal rightNumA;

	object element;
	Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
	int j = 0;
	if (0 < cols) for (; ; ) {
		int i = 0;
		if (0 < rows) for (; ; ) {
			rightItem = right.GetAt(i, j);
			leftItem = left.GetAt(i, j);
			leftNum = leftItem as Lorrevex.NumVal;
			if (leftNum != null) {
				rightNumA = rightItem as Lorrevex.NumVal;
				if (rightNumA != null) {
					element = mp(leftNum, rightNumA);
				} else {
					rightMatA = rightItem as Lorrevex.MatVal;
					if (rightMatA == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = mq(rightMatA, leftNum);
				}
			} else {
				leftMat = leftItem as Lorrevex.MatVal;
				if (leftMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2); return result; }
				rightNumB = rightItem as Lorrevex.NumVal;
				if (rightNumB != null) {
					element = el(leftMat, rightNumB);
				} else {
					rightMatB = rightItem as Lorrevex.MatVal;
					if (rightMatB == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = mr(leftMat, rightMatB);
				}
			}
			// As an example, a 1x2 left holding [number, matrix] against a right holding [number,
			// number] calls mp for column 0 and el for column 1, and stores each return value at
			// its own cell.
			result.SetAt(i, j, element);
			if (i + 1 < rows) { ++i; continue; } else break;
		}
		if (j + 1 < cols) { ++j; continue; } else break;
	}
	return result;
}

/// <summary>
/// The scalar-right walk in the same style as ox pairs every left cell with the one NumVal right.
/// It uses re for a number cell and mt for a matrix cell; mt is also the helper ph uses when its
/// left cell is a number and its right cell a matrix, again with the matrix first.
/// </summary>
internal static Lorrevex.MatVal pe(Lorrevex.MatVal left, Lorrevex.NumVal right) {

	object leftItem;

	Lorrevex.MatVal leftMat;
	Lorrevex.NumVal leftNum;

	int rows = left.Data.m_rows;
	int cols = left.Data.m_cols;

	Lorrevex.MatVal rightMatB;
	Lorrevex.MatVal rightMatA;

	Lorrevex.NumVal rightNumB;
	Lorrevex.NumVal rightNumA;

	object element;
	// The result is allocated before the walk, so both the normal end and an early return after a
	// failed type check yield a matrix with left's shape.
	Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
	int j = 0;
	if (0 < cols) for (; ; ) {
		int i = 0;
		if (0 < rows) for (; ; ) {
			leftItem = left.GetAt(i, j);
			leftNum = leftItem as Lorrevex.NumVal;
			if (leftNum != null) {
				rightNumA = right;
				if (rightNumA != null) {
					// re runs once per number cell with the same right, so a 3x1 left of numbers
					// calls it three times.
					element = re(leftNum, rightNumA);
				} else {
					rightMatA = (object)right as Lorrevex.MatVal;
					if (rightMatA == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = ep(rightMatA, leftNum);
				}
			} else {
				leftMat = leftItem as Lorrevex.MatVal;
				if (leftMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2); return result; }
				rightNumB = right;
				if (rightNumB != null) {
					element = mt(leftMat, rightNumB);
				} else {
					rightMatB = (object)right as Lorrevex.MatVal;
					if (rightMatB == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = rf(leftMat, rightMatB);
				}
			}
			result.SetAt(i, j, element);
			if (i + 1 < rows) { ++i; continue; } else break;
		}
		if (j + 1 < cols) { ++j; continue; } else break;
	}
	return result;
}

/// <summary>
/// Walks two matrices cell by cell over left's shape with helpers ms, mt, ep and mu for the four
/// type pairings. Its number-left, matrix-right case shares mt with pe.
/// </summary>
internal static Lorrevex.MatVal ph(Lorrevex.MatVal left, Lorrevex.MatVal right) {

	object rightItem;
	object leftItem;

	Lorrevex.MatVal leftMat;
	Lorrevex.NumVal leftNum;

	int rows = left.Data.m_rows;
	int cols = left.Data.m_cols;

	Lorrevex.MatVal rightMatB;
	Lorrevex.MatVal rightMatA;

	Lorrevex.NumVal rightNumB;
	Lorrevex.NumVal rightNumA;

	object element;
	Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
	int j = 0;
	if (0 < cols) for (; ; ) {
		int i = 0;
		if (0 < rows) for (; ; ) {
			rightItem = right.GetAt(i, j);
			leftItem = left.GetAt(i, j);
			leftNum = leftItem as Lorrevex.NumVal;
			if (leftNum != null) {
				rightNumA = rightItem as Lorrevex.NumVal;
				if (rightNumA != null) {
					element = ms(leftNum, rightNumA);
				} else {
					rightMatA = rightItem as Lorrevex.MatVal;
					if (rightMatA == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					// The matrix from right goes first and the number from left second, which
					// matches how pe calls mt with its matrix cell and scalar.
					element = mt(rightMatA, leftNum);
				}
			} else {
				leftMat = leftItem as Lorrevex.MatVal;
				if (leftMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2); return result; }
				rightNumB = rightItem as Lorrevex.NumVal;
				if (rightNumB != null) {
					element = ep(leftMat, rightNumB);
				} else {
					rightMatB = rightItem as Lorrevex.MatVal;
					if (rightMatB == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = mu(leftMat, rightMatB);
				}
			}
			result.SetAt(i, j, element);
			if (i + 1 < rows) { ++i; continue; } else break;
		}
		if (j + 1 < cols) { ++j; continue; } else break;
	}
	return result;
}

/// <summary>
/// The scalar-right walk for this group uses rg on number cells and mw on matrix cells; po sends
/// its number-left, matrix-right pairs to mw as well.
/// </summary>
internal static Lorrevex.MatVal pl(Lorrevex.MatVal left, Lorrevex.NumVal right) {

	object leftItem;

	Lorrevex.MatVal leftMat;
	Lorrevex.NumVal leftNum;

	int rows = left.Data.m_rows;
	int cols = left.Data.m_cols;

	Lorrevex.MatVal rightMatB;
	Lorrevex.MatVal rightMatA;

	Lorrevex.NumVal rightNumB;
	Lorrevex.NumVal rightNumA;

	object element;
	Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
	int j = 0;
	if (0 < cols) for (; ; ) {
		int i = 0;
		if (0 < rows) for (; ; ) {
			// A 2x3 left yields six GetAt calls in the order (0,0), (1,0), (0,1), (1,1), (0,2),
			// (1,2), and each result is written back at the same position.
			leftItem = left.GetAt(i, j);
			leftNum = leftItem as Lorrevex.NumVal;
			if (leftNum != null) {
				rightNumA = right;
				if (rightNumA != null) {
					element = rg(leftNum, rightNumA);
				} else {
					rightMatA = (object)right as Lorrevex.MatVal;
					if (rightMatA == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = et(rightMatA, leftNum);
				}
			} else {
				leftMat = leftItem as Lorrevex.MatVal;
				if (leftMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2); return result; }
				rightNumB = right;
				if (rightNumB != null) {
					element = mw(leftMat, rightNumB);
				} else {
					rightMatB = (object)right as Lorrevex.MatVal;
					if (rightMatB == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = rh(leftMat, rightMatB);
				}
			}
			result.SetAt(i, j, element);
			if (i + 1 < rows) { ++i; continue; } else break;
		}
		if (j + 1 < cols) { ++j; continue; } else break;
	}
	return result;
}

/// <summary>
/// Walks two matrices cell by cell over left's shape with mv, mw, et and my as the four helpers. It
/// reads right at left's indices, as the other two-matrix walks here do.
/// </summary>
internal static Lorrevex.MatVal po(Lorrevex.MatVal left, Lorrevex.MatVal right) {

	object rightItem;
	object leftItem;

	Lorrevex.MatVal leftMat;
	Lorrevex.NumVal leftNum;

	int rows = left.Data.m_rows;
	int cols = left.Data.m_cols;

	Lorrevex.MatVal rightMatB;
	Lorrevex.MatVal rightMatA;

	Lorrevex.NumVal rightNumB;
	Lorrevex.NumVal rightNumA;

	object element;
	Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
	int j = 0;
	if (0 < cols) for (; ; ) {
		int i = 0;
		if (0 < rows) for (; ; ) {
			rightItem = right.GetAt(i, j);
			leftItem = left.GetAt(i, j);
			leftNum = leftItem as Lorrevex.NumVal;
			if (leftNum != null) {
				rightNumA = rightItem as Lorrevex.NumVal;
				if (rightNumA != null) {
					element = mv(leftNum, rightNumA);
				} else {
					rightMatA = rightItem as Lorrevex.MatVal;
					if (rightMatA == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					// This is the same mw that pl applies to its matrix cells, with the matrix
					// passed first.
					element = mw(rightMatA, leftNum);
				}
			} else {
				leftMat = leftItem as Lorrevex.MatVal;
				if (leftMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2); return result; }
				rightNumB = rightItem as Lorrevex.NumVal;
				if (rightNumB != null) {
					element = et(leftMat, rightNumB);
				} else {
					rightMatB = rightItem as Lorrevex.MatVal;
					if (rightMatB == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					// Only a pair of two matrix cells reaches my; every mixed pair goes to mw or
					// et.
					element = my(leftMat, rightMatB);
				}
			}
			result.SetAt(i, j, element);
			if (i + 1 < rows) { ++i; continue; } else break;
		}
		if (j + 1 < cols) { ++j; continue; } else break;
	}
	return result;
}

/// <summary>
/// The scalar-right walk uses ri for number cells and na for matrix cells. na is the helper pv
/// calls for a number on the left and a matrix on the right.
/// </summary>
internal static Lorrevex.MatVal ps(Lorrevex.MatVal left, Lorrevex.NumVal right) {

	object leftItem;

	Lorrevex.MatVal leftMat;
	Lorrevex.NumVal leftNum;

	int rows = left.Data.m_rows;
	int cols = left.Data.m_cols;

	Lorrevex.MatVal rightMatB;
	Lorrevex.MatVal rightMatA;

	Lorrevex.NumVal rightNumB;
	Lorrevex.NumVal rightNumA;

	object element;
	Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
	int j = 0;
	if (0 < cols) for (; ; ) {
		int i = 0;
		if (0 < rows) for (; ; ) {
			// The left cell decides the branch here, since right's type is fixed by the parameter.
			leftItem = left.GetAt(i, j);
			leftNum = leftItem as Lorrevex.NumVal;
			if (leftNum != null) {
				rightNumA = right;
				if (rightNumA != null) {
					element = ri(leftNum, rightNumA);
				} else {
					rightMatA = (object)right as Lorrevex.MatVal;
					if (rightMatA == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = ex(rightMatA, leftNum);
				}
			} else {
				leftMat = leftItem as Lorrevex.MatVal;
				if (leftMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2); return result; }
				rightNumB = right;
				if (rightNumB != null) {
					element = na(leftMat, rightNumB);
				} else {
					rightMatB = (object)right as Lorrevex.MatVal;
					if (rightMatB == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = rj(leftMat, rightMatB);
				}
			}
			result.SetAt(i, j, element);
			if (i + 1 < rows) { ++i; continue; } else break;
		}
		if (j + 1 < cols) { ++j; continue; } else break;
	}
	return result;
}

/// <summary>
/// Walks two matrices cell by cell with mz, na, ex and nb. The number-left, matrix-right case
/// shares na with ps.
/// </summary>
internal static Lorrevex.MatVal pv(Lorrevex.MatVal left, Lorrevex.MatVal right) {

	object rightItem;
	object leftItem;

	Lorrevex.MatVal leftMat;
	Lorrevex.NumVal leftNum;

	int rows = left.Data.m_rows;
	int cols = left.Data.m_cols;

	Lorrevex.MatVal rightMatB;
	Lorrevex.MatVal rightMatA;

	Lorrevex.NumVal rightNumB;
	Lorrevex.NumVal rightNumA;

	object element;
	Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
	int j = 0;
	if (0 < cols) for (; ; ) {
		int i = 0;
		if (0 < rows) for (; ; ) {
			rightItem = right.GetAt(i, j);
			leftItem = left.GetAt(i, j);
			leftNum = leftItem as Lorrevex.NumVal;
			if (leftNum != null) {
				rightNumA = rightItem as Lorrevex.NumVal;
				if (rightNumA != null) {
					element = mz(leftNum, rightNumA);
				} else {
					rightMatA = rightItem as Lorrevex.MatVal;
					if (rightMatA == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = na(rightMatA, leftNum);
				}
			} else {
				leftMat = leftItem as Lorrevex.MatVal;
				if (leftMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2); return result; }
				rightNumB = rightItem as Lorrevex.NumVal;
				if (rightNumB != null) {
					element = ex(leftMat, rightNumB);
				} else {
					rightMatB = rightItem as Lorrevex.MatVal;
					if (rightMatB == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					// For a 1x1 left whose single cell is a matrix, paired with a 1x1 right whose
					// single cell is also a matrix, nb is called exactly once and its return value
					// becomes the only cell.
					element = nb(leftMat, rightMatB);
				}
			}
			result.SetAt(i, j, element);
			if (i + 1 < rows) { ++i; continue; } else break;
		}
		if (j + 1 < cols) { ++j; continue; } else break;
	}
	return result;
}

/// <summary>
/// The scalar-right walk uses rk for number cells and nd for matrix cells; qc calls the same nd
/// when its left cell is a number and its right cell a matrix.
/// </summary>
internal static Lorrevex.MatVal pz(Lorrevex.MatVal left, Lorrevex.NumVal right) {

	object leftItem;

	Lorrevex.MatVal leftMat;
	Lorrevex.NumVal leftNum;

	int rows = left.Data.m_rows;
	int cols = left.Data.m_cols;

	Lorrevex.MatVal rightMatB;
	Lorrevex.MatVal rightMatA;

	Lorrevex.NumVal rightNumB;
	Lorrevex.NumVal rightNumA;

	object element;
	Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
	int j = 0;
	if (0 < cols) for (; ; ) {
		int i = 0;
		if (0 < rows) for (; ; ) {
			// The same column-major order and the same Raise codes apply as in the other walks;
			// only the helpers differ.
			leftItem = left.GetAt(i, j);
			leftNum = leftItem as Lorrevex.NumVal;
			if (leftNum != null) {
				rightNumA = right;
				if (rightNumA != null) {
					element = rk(leftNum, rightNumA);
				} else {
					rightMatA = (object)right as Lorrevex.MatVal;
					if (rightMatA == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = fd(rightMatA, leftNum);
				}
			} else {
				leftMat = leftItem as Lorrevex.MatVal;
				if (leftMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2); return result; }
				rightNumB = right;
				if (rightNumB != null) {
					element = nd(leftMat, rightNumB);
				} else {
					rightMatB = (object)right as Lorrevex.MatVal;
					if (rightMatB == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = rl(leftMat, rightMatB);
				}
			}
			result.SetAt(i, j, element);
			if (i + 1 < rows) { ++i; continue; } else break;
		}
		if (j + 1 < cols) { ++j; continue; } else break;
	}
	return result;
}

/// <summary>
/// Walks two matrices cell by cell with nc, nd, fd and ne for the four type pairings. As in the
/// other two-matrix walks, the output has left's rows and columns.
/// </summary>
internal static Lorrevex.MatVal qc(Lorrevex.MatVal left, Lorrevex.MatVal right) {

	object rightItem;
	object leftItem;

	Lorrevex.MatVal leftMat;
	Lorrevex.NumVal leftNum;

	int rows = left.Data.m_rows;
	int cols = left.Data.m_cols;

	Lorrevex.MatVal rightMatB;
	Lorrevex.MatVal rightMatA;

	Lorrevex.NumVal rightNumB;
	Lorrevex.NumVal rightNumA;

	object element;
	Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
	int j = 0;
	if (0 < cols) for (; ; ) {
		int i = 0;
		if (0 < rows) for (; ; ) {
			rightItem = right.GetAt(i, j);
			leftItem = left.GetAt(i, j);
			leftNum = leftItem as Lorrevex.NumVal;
			if (leftNum != null) {
				rightNumA = rightItem as Lorrevex.NumVal;
				if (rightNumA != null) {
					element = nc(leftNum, rightNumA);
				} else {
					rightMatA = rightItem as Lorrevex.MatVal;
					if (rightMatA == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					// This nd call uses the argument order that pz uses, so a matrix-and-number
					// pair reaches the helper the same way from either walk.
					element = nd(rightMatA, leftNum);
				}
			} else {
				leftMat = leftItem as Lorrevex.MatVal;
				if (leftMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2); return result; }
				rightNumB = rightItem as Lorrevex.NumVal;
				if (rightNumB != null) {
					element = fd(leftMat, rightNumB);
				} else {
					rightMatB = rightItem as Lorrevex.MatVal;
					if (rightMatB == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = ne(leftMat, rightMatB);
				}
			}
			result.SetAt(i, j, element);
			if (i + 1 < rows) { ++i; continue; } else break;
		}
		if (j + 1 < cols) { ++j; continue; } else break;
	}
	return result;
}

/// <summary>
/// The scalar-right walk uses rm for number cells and ng for matrix cells; qj shares ng for its
/// number-left, matrix-right case.
/// </summary>
internal static Lorrevex.MatVal qg(Lorrevex.MatVal left, Lorrevex.NumVal right) {

	object leftItem;

	Lorrevex.MatVal leftMat;
	Lorrevex.NumVal leftNum;

	int rows = left.Data.m_rows;
	int cols = left.Data.m_cols;

	Lorrevex.MatVal rightMatB;
	Lorrevex.MatVal rightMatA;

	Lorrevex.NumVal rightNumB;
	Lorrevex.NumVal rightNumA;

	object element;
	Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
	int j = 0;
	if (0 < cols) for (; ; ) {
		int i = 0;
		if (0 < rows) for (; ; ) {
			leftItem = left.GetAt(i, j);
			leftNum = leftItem as Lorrevex.NumVal;
			if (leftNum != null) {
				rightNumA = right;
				if (rightNumA != null) {
					element = rm(leftNum, rightNumA);
				} else {
					rightMatA = (object)right as Lorrevex.MatVal;
					if (rightMatA == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = fh(rightMatA, leftNum);
				}
			} else {
				leftMat = leftItem as Lorrevex.MatVal;
				if (leftMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2); return result; }
				rightNumB = right;
				if (rightNumB != null) {
					element = ng(leftMat, rightNumB);
				} else {
					rightMatB = (object)right as Lorrevex.MatVal;
					if (rightMatB == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = rn(leftMat, rightMatB);
				}
			}
			result.SetAt(i, j, element);
			if (i + 1 < rows) { ++i; continue; } else break;
		}
		if (j + 1 < cols) { ++j; continue; } else break;
	}
	return result;
}

/// <summary>
/// Walks two matrices cell by cell with nf, ng, fh and nh, and has the same empty-matrix and
/// early-return behaviour as ot.
/// </summary>
internal static Lorrevex.MatVal qj(Lorrevex.MatVal left, Lorrevex.MatVal right) {

	object rightItem;
	object leftItem;

	Lorrevex.MatVal leftMat;
	Lorrevex.NumVal leftNum;

	int rows = left.Data.m_rows;
	int cols = left.Data.m_cols;

	Lorrevex.MatVal rightMatB;
	Lorrevex.MatVal rightMatA;

	Lorrevex.NumVal rightNumB;
	Lorrevex.NumVal rightNumA;

	object element;
	Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
	int j = 0;
	if (0 < cols) for (; ; ) {
		int i = 0;
		if (0 < rows) for (; ; ) {
			rightItem = right.GetAt(i, j);
			leftItem = left.GetAt(i, j);
			leftNum = leftItem as Lorrevex.NumVal;
			if (leftNum != null) {
				rightNumA = rightItem as Lorrevex.NumVal;
				if (rightNumA != null) {
					element = nf(leftNum, rightNumA);
				} else {
					rightMatA = rightItem as Lorrevex.MatVal;
					if (rightMatA == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = ng(rightMatA, leftNum);
				}
			} else {
				leftMat = leftItem as Lorrevex.MatVal;
				if (leftMat == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 2); return result; }
				rightNumB = rightItem as Lorrevex.NumVal;
				if (rightNumB != null) {
					element = fh(leftMat, rightNumB);
				} else {
					rightMatB = rightItem as Lorrevex.MatVal;
					if (rightMatB == null) { Mpl.Run.AppException.Raise("must be a scalar or a vector", 1); return result; }
					element = nh(leftMat, rightMatB);
				}
			}
			result.SetAt(i, j, element);
			if (i + 1 < rows) { ++i; continue; } else break;
		}
		if (j + 1 < cols) { ++j; continue; } else break;
	}
	return result;
}

/// <summary>
/// Combines two scalars through KelvinBei. The result's dimension is taken from right, and a result
/// with an infinite real or imaginary part raises "floating point error".
/// </summary>
internal static Lorrevex.NumVal qw(Lorrevex.NumVal left, Lorrevex.NumVal right) {

	Lorrevex.NumVal result = new Lorrevex.NumVal();
	Lorrevex.Dim rightDim = right.m_dim;
	Lorrevex.Dim resultDim;
	Lorrevex.Dim leftDim = left.m_dim;
	// The value Dim.Id returns for left's dimension is dropped; the call is made with 1 only when
	// that dimension is not Dim.identity.
	if (leftDim != Lorrevex.Dim.identity) Lorrevex.Dim.Id(leftDim, 1);
	// If right's dimension is Dim.identity the result carries identity without calling Id;
	// otherwise the value Id returns for right, called with 2, becomes the result's dimension. For
	// example, with a non-identity left and an identity right, Id runs once, for left, and the
	// result is identity.
	if (rightDim != Lorrevex.Dim.identity) resultDim = Lorrevex.Dim.Id(rightDim, 2); else resultDim = rightDim;
        result.m_dim = resultDim;
	// The result's Data is handed to KelvinBei by reference together with both inputs' Data, and
	// the check below reads its rp and ip fields.
	KelvinBei(ref result.Data, ref left.Data, ref right.Data);
	// Only infinity is tested, in either part: a finite rp with an infinite ip still raises.
	if (System.Double.IsInfinity(result.Data.ip)
			|| System.Double.IsInfinity(result.Data.rp))
		Mpl.Run.AppException.Raise("floating point error");
	return result;
}

/// <summary>
/// Accepts only single-column matrices with equal row counts, then hands both to ro.
/// </summary>
internal static Lorrevex.MatVal qx(Lorrevex.MatVal left, Lorrevex.MatVal right) {

	// The checks run in order: left's columns, then right's columns, then row counts. A 3x2 left
	// against a 4x1 right therefore fails first with "must be vector" and 1.
	if (left.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1);
	if (right.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
	if (left.Data.m_rows != right.Data.m_rows)
		Mpl.Run.AppException.Raise("array size mismatch", System.UInt32.MaxValue);
	return ro(left, right);
}

/// <summary>
/// Has the same shape as qw, with the same dimension rule and infinity check, but calls KelvinBer
/// on the two scalars' Data.
/// </summary>
internal static Lorrevex.NumVal qy(Lorrevex.NumVal left, Lorrevex.NumVal right) {

	Lorrevex.NumVal result = new Lorrevex.NumVal();
	Lorrevex.Dim rightDim = right.m_dim;
	Lorrevex.Dim resultDim;
	Lorrevex.Dim leftDim = left.m_dim;
	if (leftDim != Lorrevex.Dim.identity) Lorrevex.Dim.Id(leftDim, 1);
	if (rightDim != Lorrevex.Dim.identity) resultDim = Lorrevex.Dim.Id(rightDim, 2); else resultDim = rightDim;
        result.m_dim = resultDim;
	// KelvinBer fills result.Data. The result's dimension was already set from right before this
	// call.
	KelvinBer(ref result.Data, ref left.Data, ref right.Data);
	if (System.Double.IsInfinity(result.Data.ip)
			|| System.Double.IsInfinity(result.Data.rp))
		Mpl.Run.AppException.Raise("floating point error");
	return result;
}

/// <summary>
/// Applies the same single-column and equal-row checks as qx before delegating to rq. Two 5x1
/// inputs pass all three checks.
/// </summary>
internal static Lorrevex.MatVal qz(Lorrevex.MatVal left, Lorrevex.MatVal right) {

	if (left.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1);
	if (right.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
	if (left.Data.m_rows != right.Data.m_rows)
		Mpl.Run.AppException.Raise("array size mismatch", System.UInt32.MaxValue);
	return rq(left, right);
}

/// <summary>
/// Has the same scalar pattern as qw and qy, but the Data of both operands goes to
/// UpperIncompleteGamma.
/// </summary>
internal static Lorrevex.NumVal ra(Lorrevex.NumVal left, Lorrevex.NumVal right) {

	Lorrevex.NumVal result = new Lorrevex.NumVal();
	Lorrevex.Dim rightDim = right.m_dim;
	Lorrevex.Dim resultDim;
	Lorrevex.Dim leftDim = left.m_dim;
	if (leftDim != Lorrevex.Dim.identity) Lorrevex.Dim.Id(leftDim, 1);
	if (rightDim != Lorrevex.Dim.identity) resultDim = Lorrevex.Dim.Id(rightDim, 2); else resultDim = rightDim;
        result.m_dim = resultDim;
	// Any infinite part in the output raises "floating point error"; a finite output is returned
	// with right's dimension, or with Dim.identity when right's dimension is identity.
	UpperIncompleteGamma(ref result.Data, ref left.Data, ref right.Data);
	if (System.Double.IsInfinity(result.Data.ip)
			|| System.Double.IsInfinity(result.Data.rp))
		Mpl.Run.AppException.Raise("floating point error");
	return result;
}

/// <summary>
/// Applies the same vector and size checks as qx and qz and then returns rr's result. A 1x1 pair
/// counts as two one-row vectors and passes.
/// </summary>
internal static Lorrevex.MatVal rb(Lorrevex.MatVal left, Lorrevex.MatVal right) {

	if (left.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1);
	if (right.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
	if (left.Data.m_rows != right.Data.m_rows)
		Mpl.Run.AppException.Raise("array size mismatch", System.UInt32.MaxValue);
	return rr(left, right);
}

/// <summary>
/// This is the per-cell function ox calls for each number cell against its scalar right. It applies
/// the dimension rule of qw and then HermitePolynomial.
/// </summary>
internal static Lorrevex.NumVal rc(Lorrevex.NumVal left, Lorrevex.NumVal right) {

	Lorrevex.NumVal result = new Lorrevex.NumVal();
	Lorrevex.Dim rightDim = right.m_dim;
	Lorrevex.Dim resultDim;
	Lorrevex.Dim leftDim = left.m_dim;
	if (leftDim != Lorrevex.Dim.identity) Lorrevex.Dim.Id(leftDim, 1);
	if (rightDim != Lorrevex.Dim.identity) resultDim = Lorrevex.Dim.Id(rightDim, 2); else resultDim = rightDim;
        result.m_dim = resultDim;
	// HermitePolynomial writes into result.Data, and the infinity check below then tests its rp
	// and ip fields.
	HermitePolynomial(ref result.Data, ref left.Data, ref right.Data);
	if (System.Double.IsInfinity(result.Data.ip)
			|| System.Double.IsInfinity(result.Data.rp))
		Mpl.Run.AppException.Raise("floating point error");
	return result;
}
} // Module1
