/*
 * Applies a binary operation cell by cell to a matrix whose cells may hold numbers (NumVal) or
 * nested matrices (MatVal), and returns a new matrix with the left operand's shape. Each method
 * takes one of two forms: a matrix with one NumVal right operand, or two matrices read at the same
 * positions. Columns are walked in the outer loop and rows in the inner loop. For every cell, the
 * runtime types of the two sides pick one of four helpers; when a number meets a matrix, the
 * matrix is passed first. A cell of any other kind raises an AppException, with code 2 for the
 * left side and code 1 for the right side.
 */
using System.Runtime.CompilerServices;
using Mpl;
using Lorrevex;
using Mpl.Run;

internal partial class Module1 {

    /// <summary>
    /// Combines each cell of left with the single scalar right. A numeric cell goes to acv and a
    /// nested-matrix cell goes to wc, so the result has one helper result per cell of left.
    /// </summary>
    internal static Lorrevex.MatVal zr(Lorrevex.MatVal left, global::Lorrevex.NumVal right) {
        int row;
        int col;
        // The shape comes only from left's Data fields. Right is a scalar here, so there is no
        // second shape to compare.
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        // A fresh matrix of the same size collects the results; this method calls SetAt only on
        // result, never on left.
        MatVal result = new MatVal(rows, cols);
        col = 0;
        // Each do-while is guarded by a count check, so a 0×n or n×0 left yields an empty result
        // of that shape without any GetAt call. Example: a 2×3 left is visited as
        // (0,0),(1,0),(0,1),(1,1),(0,2),(1,2), which is six GetAt and six SetAt calls.
        if (0 < cols) {
            do {
				row = 0;
				if (0 < rows) {
					do {
						// A cell may itself be a nested matrix, so it is held as object and
						// type-tested rather than read as a number.
						object element = left.GetAt(row, col);
						NumVal leftNum = element as NumVal;
						// value starts as null and is only replaced by a successful helper call
						// below.
						object value = null;
						if (leftNum != null) {
							// right is tested as a scalar first; only a null right falls through
							// to the matrix test.
							NumVal rightNum = right;
							if (rightNum != null) {
								value = Module1.acv(leftNum, rightNum);
							}
							else {
								// right is declared NumVal, so this cast is reached only when
								// right is null. It then yields null and sends control to the code
								// 1 error.
								MatVal rightMat = (object)right as MatVal;
								if (rightMat != null) {
									// Number on the left, matrix on the right: the matrix is still
									// passed first. gn is the same helper zu uses for its
									// matrix-left, number-right cells.
									value = Module1.gn(rightMat, leftNum);
								}
								else {
									// Code 1 marks the right operand as the side that is neither a
									// number nor a matrix.
									AppException.Raise("must be a scalar or a vector", 1u);
								}
							}
						}
						else {
							MatVal leftMat = element as MatVal;
							if (leftMat == null) {
								// Code 2 marks a left cell that is neither NumVal nor MatVal; a
								// null cell lands here because both casts yield null.
								AppException.Raise("must be a scalar or a vector", 2u);
							}
							else {
								NumVal rightNum = right;
								if (rightNum != null) {
									value = Module1.wc(leftMat, rightNum);
								}
								else {
									MatVal rightMat = (object)right as MatVal;
									if (rightMat == null) {
										AppException.Raise("must be a scalar or a vector", 1u);
									}
									else {
										value = Module1.acw(leftMat, rightMat);
									}
								}
							}
						}
						// The result is stored at the same (row, col) it was read from, so the
						// result keeps left's layout cell for cell.
						result.SetAt(row, col, value);
						row++;
					}
					while (row < rows);
				}
                col++;
            }
            while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Pairs two matrices position by position, using left's row and column counts for both. wb
    /// handles two numbers and wd handles two nested matrices, while the mixed cases reuse wc and
    /// gn from zr.
    /// </summary>
    internal static Lorrevex.MatVal zu(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int row;
        int col;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        // The result size follows left alone, and this method never reads right's dimensions.
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
				row = 0;
				if (0 < rows) {
					do {
						// right is read at left's coordinates, so any extra rows or columns of
						// right are never visited. Both cells are fetched before either is
						// type-tested.
						object rightElement = right.GetAt(row, col);
						object leftElement = left.GetAt(row, col);
						NumVal leftNum = leftElement as NumVal;
						object value = null;
						if (leftNum != null) {
							NumVal rightNum = rightElement as NumVal;
							if (rightNum != null) {
								value = Module1.wb(leftNum, rightNum);
							}
							else {
								MatVal rightMat = rightElement as MatVal;
								if (rightMat == null) {
									AppException.Raise("must be a scalar or a vector", 1u);
								}
								else {
									// Number on the left, matrix on the right: wc gets the matrix
									// first, the same argument order zr uses when the matrix is on
									// the left.
									value = Module1.wc(rightMat, leftNum);
								}
							}
						}
						else {
							MatVal leftMat = leftElement as MatVal;
							if (leftMat == null) {
								// Code 2 is raised for the left cell even when the right cell is
								// also of the wrong kind, because the left side is checked first.
								AppException.Raise("must be a scalar or a vector", 2u);
							}
							else {
								NumVal rightNum = rightElement as NumVal;
								if (rightNum != null) {
									value = Module1.gn(leftMat, rightNum);
								}
								else {
									MatVal rightMat = rightElement as MatVal;
									if (rightMat == null) {
										AppException.Raise("must be a scalar or a vector", 1u);
									}
									else {
										// When both cells are nested matrices, wd receives them in
										// left-right order with no swap.
										value = Module1.wd(leftMat, rightMat);
									}
								}
							}
						}
						// The cell is written after all four type cases, so each visited position
						// is set exactly once.
						result.SetAt(row, col, value);
						row++;
					}
					while (row < rows);
				}
                col++;
            }
            while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Same cell-by-cell scheme as zr with another helper set: acx for two numbers, gr and wf for
    /// the mixed cases, and acy when a nested matrix meets a matrix right.
    /// </summary>
    internal static Lorrevex.MatVal zy(Lorrevex.MatVal left, Lorrevex.NumVal right) {
        int row;
        int col;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        // Example: a 3×1 left gives a 3×1 result filled by three helper calls, one per row of the
        // single column.
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
				row = 0;
				if (0 < rows) {
					do {
						object element = left.GetAt(row, col);
						NumVal leftNum = element as NumVal;
						object value = null;
						if (leftNum != null) {
							NumVal rightNum = right;
							if (rightNum != null) {
								value = Module1.acx(leftNum, rightNum);
							}
							else {
								// Only a null right reaches this cast, which then yields null and
								// raises code 1.
								MatVal rightMat = (object)right as MatVal;
								if (rightMat != null) {
									// gr takes the matrix first and the left number second; aab
									// uses the same helper for matrix-left, number-right cells.
									value = Module1.gr(rightMat, leftNum);
								}
								else {
									AppException.Raise("must be a scalar or a vector", 1u);
								}
							}
						}
						else {
							MatVal leftMat = element as MatVal;
							if (leftMat == null) {
								// A left cell of any other type stops processing with code 2
								// before right is examined.
								AppException.Raise("must be a scalar or a vector", 2u);
							}
							else {
								NumVal rightNum = right;
								if (rightNum != null) {
									value = Module1.wf(leftMat, rightNum);
								}
								else {
									MatVal rightMat = (object)right as MatVal;
									if (rightMat == null) {
										AppException.Raise("must be a scalar or a vector", 1u);
									}
									else {
										value = Module1.acy(leftMat, rightMat);
									}
								}
							}
						}
						// Writes the helper result back at the source coordinates.
						result.SetAt(row, col, value);
						row++;
					}
					while (row < rows);
				}
                col++;
            }
            while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Matrix-matrix form paired with zy: it reuses wf and gr for mixed cells, adds we for two
    /// numbers, and adds wg for two nested matrices.
    /// </summary>
    internal static Lorrevex.MatVal aab(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int row;
        int col;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        // Sized from left; right's shape is never consulted.
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
				row = 0;
				if (0 < rows) {
					do {
						// right is indexed with left's (row, col), so only the overlap with left's
						// extent is ever visited.
						object rightElement = right.GetAt(row, col);
						object leftElement = left.GetAt(row, col);
						NumVal leftNum = leftElement as NumVal;
						object value = null;
						if (leftNum != null) {
							NumVal rightNum = rightElement as NumVal;
							if (rightNum != null) {
								value = Module1.we(leftNum, rightNum);
							}
							else {
								MatVal rightMat = rightElement as MatVal;
								if (rightMat == null) {
									AppException.Raise("must be a scalar or a vector", 1u);
								}
								else {
									// A matrix right cell with a number left cell goes to wf with
									// the matrix first.
									value = Module1.wf(rightMat, leftNum);
								}
							}
						}
						else {
							MatVal leftMat = leftElement as MatVal;
							if (leftMat == null) {
								AppException.Raise("must be a scalar or a vector", 2u);
							}
							else {
								NumVal rightNum = rightElement as NumVal;
								if (rightNum != null) {
									// A nested left matrix with a numeric right cell goes to gr,
									// matching the mixed helper zy uses.
									value = Module1.gr(leftMat, rightNum);
								}
								else {
									MatVal rightMat = rightElement as MatVal;
									if (rightMat == null) {
										AppException.Raise("must be a scalar or a vector", 1u);
									}
									else {
										value = Module1.wg(leftMat, rightMat);
									}
								}
							}
						}
						// Each result cell depends only on the two cells at that position, so the
						// order of the loops does not change the values stored.
						result.SetAt(row, col, value);
						row++;
					}
					while (row < rows);
				}
                col++;
            }
            while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Scalar-right form using acz for number pairs, wi when a nested matrix meets the scalar, gz
    /// for the swapped mixed case, and ada for matrix pairs.
    /// </summary>
    internal static Lorrevex.MatVal aaf(Lorrevex.MatVal left, Lorrevex.NumVal right) {
        int row;
        int col;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        // The new matrix takes left's row and column counts.
        MatVal result = new MatVal(rows, cols);
        col = 0;
        // For an n×0 left the outer loop is skipped entirely and the empty result is returned.
        if (0 < cols) {
            do {
				row = 0;
				if (0 < rows) {
					do {
						object element = left.GetAt(row, col);
						NumVal leftNum = element as NumVal;
						object value = null;
						if (leftNum != null) {
							NumVal rightNum = right;
							if (rightNum != null) {
								value = Module1.acz(leftNum, rightNum);
							}
							else {
								// Because right is typed NumVal, this path is taken only for a
								// null right, which then raises code 1.
								MatVal rightMat = (object)right as MatVal;
								if (rightMat != null) {
									value = Module1.gz(rightMat, leftNum);
								}
								else {
									AppException.Raise("must be a scalar or a vector", 1u);
								}
							}
						}
						else {
							MatVal leftMat = element as MatVal;
							if (leftMat == null) {
								AppException.Raise("must be a scalar or a vector", 2u);
							}
							else {
								NumVal rightNum = right;
								if (rightNum != null) {
									// Example: for a 1×1 left holding a nested matrix and a
									// non-null scalar right, a single wi(cell, right) call fills
									// the only result cell.
									value = Module1.wi(leftMat, rightNum);
								}
								else {
									MatVal rightMat = (object)right as MatVal;
									if (rightMat == null) {
										AppException.Raise("must be a scalar or a vector", 1u);
									}
									else {
										value = Module1.ada(leftMat, rightMat);
									}
								}
							}
						}
						// The helper result is stored before row advances.
						result.SetAt(row, col, value);
						row++;
					}
					while (row < rows);
				}
                col++;
            }
            while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Matrix-matrix form paired with aaf: it shares wi and gz for the mixed cells, uses wh for two
    /// numbers, and uses wj for two nested matrices.
    /// </summary>
    internal static Lorrevex.MatVal aai(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int row;
        int col;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
				row = 0;
				if (0 < rows) {
					do {
						// Both elements come from the same position; right's size is not compared
						// with left's.
						object rightElement = right.GetAt(row, col);
						object leftElement = left.GetAt(row, col);
						NumVal leftNum = leftElement as NumVal;
						object value = null;
						if (leftNum != null) {
							NumVal rightNum = rightElement as NumVal;
							if (rightNum != null) {
								value = Module1.wh(leftNum, rightNum);
							}
							else {
								MatVal rightMat = rightElement as MatVal;
								if (rightMat == null) {
									AppException.Raise("must be a scalar or a vector", 1u);
								}
								else {
									// Number on the left, matrix on the right: wi receives the
									// matrix first.
									value = Module1.wi(rightMat, leftNum);
								}
							}
						}
						else {
							MatVal leftMat = leftElement as MatVal;
							if (leftMat == null) {
								AppException.Raise("must be a scalar or a vector", 2u);
							}
							else {
								NumVal rightNum = rightElement as NumVal;
								if (rightNum != null) {
									// Matrix on the left, number on the right goes to gz, the
									// helper aaf uses for the opposite arrangement.
									value = Module1.gz(leftMat, rightNum);
								}
								else {
									MatVal rightMat = rightElement as MatVal;
									if (rightMat == null) {
										AppException.Raise("must be a scalar or a vector", 1u);
									}
									else {
										value = Module1.wj(leftMat, rightMat);
									}
								}
							}
						}
						// Each cell is written once per pass of the inner loop.
						result.SetAt(row, col, value);
						row++;
					}
					while (row < rows);
				}
                col++;
            }
            while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Scalar-right form using adb for number pairs, hd and wl for the mixed cells, and adc when a
    /// nested matrix meets a matrix right.
    /// </summary>
    internal static Lorrevex.MatVal aam(Lorrevex.MatVal left, global::Lorrevex.NumVal right) {
        int row;
        int col;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        // The result shape copies left's m_rows and m_cols.
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
				row = 0;
				if (0 < rows) {
					do {
						object element = left.GetAt(row, col);
						NumVal leftNum = element as NumVal;
						object value = null;
						if (leftNum != null) {
							NumVal rightNum = right;
							if (rightNum != null) {
								value = Module1.adb(leftNum, rightNum);
							}
							else {
								// Only a null right reaches this cast, so this path raises code 1.
								MatVal rightMat = (object)right as MatVal;
								if (rightMat != null) {
									value = Module1.hd(rightMat, leftNum);
								}
								else {
									AppException.Raise("must be a scalar or a vector", 1u);
								}
							}
						}
						else {
							MatVal leftMat = element as MatVal;
							if (leftMat == null) {
								// A left cell that is neither a number nor a matrix raises code 2.
								AppException.Raise("must be a scalar or a vector", 2u);
							}
							else {
								NumVal rightNum = right;
								if (rightNum != null) {
									value = Module1.wl(leftMat, rightNum);
								}
								else {
									MatVal rightMat = (object)right as MatVal;
									if (rightMat == null) {
										AppException.Raise("must be a scalar or a vector", 1u);
									}
									else {
										value = Module1.adc(leftMat, rightMat);
									}
								}
							}
						}
						// Stores into the same coordinates that were read.
						result.SetAt(row, col, value);
						row++;
					}
					while (row < rows);
				}
                col++;
            }
            while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Matrix-matrix form paired with aam: it shares wl and hd, adds wk for number pairs, and adds
    /// wm for nested-matrix pairs.
    /// </summary>
    internal static Lorrevex.MatVal aap(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int row;
        int col;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
				row = 0;
				if (0 < rows) {
					do {
						// Cells are looked up at identical (row, col) in both matrices, bounded by
						// left's counts.
						object rightElement = right.GetAt(row, col);
						object leftElement = left.GetAt(row, col);
						NumVal leftNum = leftElement as NumVal;
						object value = null;
						if (leftNum != null) {
							NumVal rightNum = rightElement as NumVal;
							if (rightNum != null) {
								value = Module1.wk(leftNum, rightNum);
							}
							else {
								MatVal rightMat = rightElement as MatVal;
								if (rightMat == null) {
									AppException.Raise("must be a scalar or a vector", 1u);
								}
								else {
									// Number left, matrix right goes to wl with the matrix first.
									value = Module1.wl(rightMat, leftNum);
								}
							}
						}
						else {
							MatVal leftMat = leftElement as MatVal;
							if (leftMat == null) {
								AppException.Raise("must be a scalar or a vector", 2u);
							}
							else {
								NumVal rightNum = rightElement as NumVal;
								if (rightNum != null) {
									// Matrix left, number right goes to hd in its natural order.
									value = Module1.hd(leftMat, rightNum);
								}
								else {
									MatVal rightMat = rightElement as MatVal;
									if (rightMat == null) {
										AppException.Raise("must be a scalar or a vector", 1u);
									}
									else {
										value = Module1.wm(leftMat, rightMat);
									}
								}
							}
						}
						// The result cell takes whichever helper result was chosen.
						result.SetAt(row, col, value);
						row++;
					}
					while (row < rows);
				}
                col++;
            }
            while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Scalar-right form using ade for number pairs, hj and wo for the mixed cells, and adf for a
    /// nested matrix with a matrix right.
    /// </summary>
    internal static Lorrevex.MatVal aat(Lorrevex.MatVal left, Lorrevex.NumVal right) {
        int row;
        int col;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        // The output matrix mirrors left's dimensions.
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
				row = 0;
				if (0 < rows) {
					do {
						object element = left.GetAt(row, col);
						NumVal leftNum = element as NumVal;
						object value = null;
						if (leftNum != null) {
							NumVal rightNum = right;
							if (rightNum != null) {
								value = Module1.ade(leftNum, rightNum);
							}
							else {
								// With right typed NumVal, this cast matters only for a null
								// right, which raises code 1.
								MatVal rightMat = (object)right as MatVal;
								if (rightMat != null) {
									value = Module1.hj(rightMat, leftNum);
								}
								else {
									AppException.Raise("must be a scalar or a vector", 1u);
								}
							}
						}
						else {
							MatVal leftMat = element as MatVal;
							if (leftMat == null) {
								AppException.Raise("must be a scalar or a vector", 2u);
							}
							else {
								NumVal rightNum = right;
								if (rightNum != null) {
									// A nested-matrix cell with the scalar right goes to wo.
									value = Module1.wo(leftMat, rightNum);
								}
								else {
									MatVal rightMat = (object)right as MatVal;
									if (rightMat == null) {
										AppException.Raise("must be a scalar or a vector", 1u);
									}
									else {
										value = Module1.adf(leftMat, rightMat);
									}
								}
							}
						}
						// The value is written back before moving to the next row.
						result.SetAt(row, col, value);
						row++;
					}
					while (row < rows);
				}
                col++;
            }
            while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Matrix-matrix form paired with aat: it shares wo and hj, uses wn for number pairs, and uses
    /// wp for nested-matrix pairs.
    /// </summary>
    internal static Lorrevex.MatVal aaw(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int row;
        int col;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
				row = 0;
				if (0 < rows) {
					do {
						// Right's cell is read at left's coordinates; right's rows or columns
						// beyond left's counts are ignored.
						object rightElement = right.GetAt(row, col);
						object leftElement = left.GetAt(row, col);
						NumVal leftNum = leftElement as NumVal;
						object value = null;
						if (leftNum != null) {
							NumVal rightNum = rightElement as NumVal;
							if (rightNum != null) {
								value = Module1.wn(leftNum, rightNum);
							}
							else {
								MatVal rightMat = rightElement as MatVal;
								if (rightMat == null) {
									AppException.Raise("must be a scalar or a vector", 1u);
								}
								else {
									// Number left, matrix right goes to wo with the matrix first.
									value = Module1.wo(rightMat, leftNum);
								}
							}
						}
						else {
							MatVal leftMat = leftElement as MatVal;
							if (leftMat == null) {
								AppException.Raise("must be a scalar or a vector", 2u);
							}
							else {
								NumVal rightNum = rightElement as NumVal;
								if (rightNum != null) {
									// Matrix left, number right goes to hj.
									value = Module1.hj(leftMat, rightNum);
								}
								else {
									MatVal rightMat = rightElement as MatVal;
									if (rightMat == null) {
										AppException.Raise("must be a scalar or a vector", 1u);
									}
									else {
										value = Module1.wp(leftMat, rightMat);
									}
								}
							}
						}
						// Stores the per-cell result at the visited position.
						result.SetAt(row, col, value);
						row++;
					}
					while (row < rows);
				}
                col++;
            }
            while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Scalar-right form using adg for number pairs, hn and wr for the mixed cells, and adh for a
    /// nested matrix with a matrix right.
    /// </summary>
    internal static Lorrevex.MatVal aba(Lorrevex.MatVal left, Lorrevex.NumVal right) {
        int row;
        int col;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        // The result is allocated with left's row and column counts.
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
				row = 0;
				if (0 < rows) {
					do {
						object element = left.GetAt(row, col);
						NumVal leftNum = element as NumVal;
						object value = null;
						if (leftNum != null) {
							NumVal rightNum = right;
							if (rightNum != null) {
								value = Module1.adg(leftNum, rightNum);
							}
							else {
								// A null right is the only input that reaches this test, and it
								// leads to code 1.
								MatVal rightMat = (object)right as MatVal;
								if (rightMat != null) {
									value = Module1.hn(rightMat, leftNum);
								}
								else {
									AppException.Raise("must be a scalar or a vector", 1u);
								}
							}
						}
						else {
							MatVal leftMat = element as MatVal;
							if (leftMat == null) {
								AppException.Raise("must be a scalar or a vector", 2u);
							}
							else {
								NumVal rightNum = right;
								if (rightNum != null) {
									// A nested-matrix cell paired with the scalar goes to wr.
									value = Module1.wr(leftMat, rightNum);
								}
								else {
									MatVal rightMat = (object)right as MatVal;
									if (rightMat == null) {
										AppException.Raise("must be a scalar or a vector", 1u);
									}
									else {
										value = Module1.adh(leftMat, rightMat);
									}
								}
							}
						}
						// Writes the value at the cell's coordinates.
						result.SetAt(row, col, value);
						row++;
					}
					while (row < rows);
				}
                col++;
            }
            while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Matrix-matrix form paired with aba: it shares wr and hn, uses wq for number pairs, and uses
    /// ws for nested-matrix pairs.
    /// </summary>
    internal static Lorrevex.MatVal abd(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int row;
        int col;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
				row = 0;
				if (0 < rows) {
					do {
						// Both cells are fetched at the same position, using left's bounds.
						object rightElement = right.GetAt(row, col);
						object leftElement = left.GetAt(row, col);
						NumVal leftNum = leftElement as NumVal;
						object value = null;
						if (leftNum != null) {
							NumVal rightNum = rightElement as NumVal;
							if (rightNum != null) {
								value = Module1.wq(leftNum, rightNum);
							}
							else {
								MatVal rightMat = rightElement as MatVal;
								if (rightMat == null) {
									AppException.Raise("must be a scalar or a vector", 1u);
								}
								else {
									// Number left, matrix right goes to wr with the matrix first.
									value = Module1.wr(rightMat, leftNum);
								}
							}
						}
						else {
							MatVal leftMat = leftElement as MatVal;
							if (leftMat == null) {
								AppException.Raise("must be a scalar or a vector", 2u);
							}
							else {
								NumVal rightNum = rightElement as NumVal;
								if (rightNum != null) {
									// Matrix left, number right goes to hn.
									value = Module1.hn(leftMat, rightNum);
								}
								else {
									MatVal rightMat = rightElement as MatVal;
									if (rightMat == null) {
										AppException.Raise("must be a scalar or a vector", 1u);
									}
									else {
										value = Module1.ws(leftMat, rightMat);
									}
								}
							}
						}
						// The stored value is the helper's result for this position.
						result.SetAt(row, col, value);
						row++;
					}
					while (row < rows);
				}
                col++;
            }
            while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Scalar-right form using adi for number pairs, hr and wu for the mixed cells, and adj for a
    /// nested matrix with a matrix right.
    /// </summary>
    internal static Lorrevex.MatVal abh(Lorrevex.MatVal left, Lorrevex.NumVal right) {
        int row;
        int col;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        // The output shape is taken from left.
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
				row = 0;
				if (0 < rows) {
					do {
						object element = left.GetAt(row, col);
						NumVal leftNum = element as NumVal;
						object value = null;
						if (leftNum != null) {
							NumVal rightNum = right;
							if (rightNum != null) {
								value = Module1.adi(leftNum, rightNum);
							}
							else {
								// Only a null right reaches here, which raises code 1.
								MatVal rightMat = (object)right as MatVal;
								if (rightMat != null) {
									value = Module1.hr(rightMat, leftNum);
								}
								else {
									AppException.Raise("must be a scalar or a vector", 1u);
								}
							}
						}
						else {
							MatVal leftMat = element as MatVal;
							if (leftMat == null) {
								AppException.Raise("must be a scalar or a vector", 2u);
							}
							else {
								NumVal rightNum = right;
								if (rightNum != null) {
									// A nested-matrix cell with the scalar right goes to wu.
									value = Module1.wu(leftMat, rightNum);
								}
								else {
									MatVal rightMat = (object)right as MatVal;
									if (rightMat == null) {
										AppException.Raise("must be a scalar or a vector", 1u);
									}
									else {
										value = Module1.adj(leftMat, rightMat);
									}
								}
							}
						}
						// Writes the result for this cell.
						result.SetAt(row, col, value);
						row++;
					}
					while (row < rows);
				}
                col++;
            }
            while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Matrix-matrix form paired with abh: it shares wu and hr, uses wt for number pairs, and uses
    /// wv for nested-matrix pairs.
    /// </summary>
    internal static Lorrevex.MatVal abk(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int row;
        int col;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
				row = 0;
				if (0 < rows) {
					do {
						// right is read at left's coordinates only.
						object rightElement = right.GetAt(row, col);
						object leftElement = left.GetAt(row, col);
						NumVal leftNum = leftElement as NumVal;
						object value = null;
						if (leftNum != null) {
							NumVal rightNum = rightElement as NumVal;
							if (rightNum != null) {
								value = Module1.wt(leftNum, rightNum);
							}
							else {
								MatVal rightMat = rightElement as MatVal;
								if (rightMat == null) {
									AppException.Raise("must be a scalar or a vector", 1u);
								}
								else {
									// Number left, matrix right goes to wu with the matrix first.
									value = Module1.wu(rightMat, leftNum);
								}
							}
						}
						else {
							MatVal leftMat = leftElement as MatVal;
							if (leftMat == null) {
								AppException.Raise("must be a scalar or a vector", 2u);
							}
							else {
								NumVal rightNum = rightElement as NumVal;
								if (rightNum != null) {
									// Matrix left, number right goes to hr.
									value = Module1.hr(leftMat, rightNum);
								}
								else {
									MatVal rightMat = rightElement as MatVal;
									if (rightMat == null) {
										AppException.Raise("must be a scalar or a vector", 1u);
									}
									else {
										value = Module1.wv(leftMat, rightMat);
									}
								}
							}
						}
						// Stores the chosen helper's result.
						result.SetAt(row, col, value);
						row++;
					}
					while (row < rows);
				}
                col++;
            }
            while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Scalar-right form using adk for number pairs, hv and wx for the mixed cells, and adl for a
    /// nested matrix with a matrix right.
    /// </summary>
    internal static Lorrevex.MatVal abo(Lorrevex.MatVal left, Lorrevex.NumVal right) {
        int row;
        int col;
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        // The result has left's dimensions.
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
				row = 0;
				if (0 < rows) {
					do {
						object element = left.GetAt(row, col);
						NumVal leftNum = element as NumVal;
						object value = null;
						if (leftNum != null) {
							NumVal rightNum = right;
							if (rightNum != null) {
								value = Module1.adk(leftNum, rightNum);
							}
							else {
								// Reached only for a null right, which raises code 1.
								MatVal rightMat = (object)right as MatVal;
								if (rightMat != null) {
									value = Module1.hv(rightMat, leftNum);
								}
								else {
									AppException.Raise("must be a scalar or a vector", 1u);
								}
							}
						}
						else {
							MatVal leftMat = element as MatVal;
							if (leftMat == null) {
								AppException.Raise("must be a scalar or a vector", 2u);
							}
							else {
								NumVal rightNum = right;
								if (rightNum != null) {
									// A nested-matrix cell with the scalar right goes to wx.
									value = Module1.wx(leftMat, rightNum);
								}
								else {
									MatVal rightMat = (object)right as MatVal;
									if (rightMat == null) {
										AppException.Raise("must be a scalar or a vector", 1u);
									}
									else {
										value = Module1.adl(leftMat, rightMat);
									}
								}
							}
						}
						// Writes this cell's result before the row index advances.
						result.SetAt(row, col, value);
						row++;
					}
					while (row < rows);
				}
                col++;
            }
            while (col < cols);
        }
        return result;
    }
}
