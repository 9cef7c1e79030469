static partial class Module1
{
	/// <summary>
	/// Builds a new matrix shaped like left and fills each cell from the pair left[row, col] and
	/// right[row, col], picking the handler by the runtime types of the two cells: number with
	/// number goes to rq, number with matrix to rn, matrix with number to ro, and matrix with
	/// matrix to rm. Rows and columns come from left alone. If a cell is neither a NumVal nor a
	/// MatVal, the walk stops after calls to km and returns the matrix filled so far.
	/// </summary>
	internal static Lorrevex.MatVal adj(Lorrevex.MatVal left, Lorrevex.MatVal right)
	{
		int row, col;
		object value, rightItem;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		// Only left's dimensions set the loop bounds and the result shape, so a 2 by 3 left yields
		// a 2 by 3 result whatever size right has.
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		// This method writes only to result; left and right are only read through their indexers.
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		// This guard is needed because the do-while below runs its body before testing, so with
		// zero columns it would otherwise run once with col = 0. An empty left therefore gives an
		// empty result without any handler call.
		if (0 <= cols - 1)
		{
			// Columns form the outer loop and rows the inner one, so a 2 by 3 matrix is visited in
			// the order (0,0), (1,0), (0,1), (1,1), (0,2), (1,2). After an early return, only
			// cells earlier in this order hold computed values.
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					// The same zero-count guard as for columns: with no rows each column is
					// skipped and nothing is stored.
					do
					{
						// right is read at left's indices, so it must cover at least left's row
						// and column count.
						rightItem = right[row, col];
						leftItem = left[row, col];
						// as yields null instead of throwing when the cell is not a NumVal. The
						// cast to object makes the null test a plain reference comparison that no
						// operator overload on NumVal can change.
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							rightNumber = rightItem as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = rq(leftNumber, rightNumber);
							}
							else
							{
								// This is reached when the right cell is not a NumVal. A null cell
								// also ends up here, fails this test too and takes the exit below.
								rightMatrix = rightItem as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									// The right cell is neither a number nor a matrix, so km is
									// called with kn(2u) twice and then with kn(1u), and result is
									// returned with only the cells visited so far filled.
									km(kn(2u));
									km(kn(2u));
									km(kn(1u));
									return result;
								}
								// The matrix is passed first and the left number second; in this
								// method every handler for a mixed pair takes (MatVal, NumVal),
								// whichever side held the number.
								value = rn(rightMatrix, leftNumber);
							}
						}
						else
						{
							// A left cell that is not a number must be a matrix. Anything else,
							// null included, leads to the single km(kn(1u)) call and an early
							// return.
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								km(kn(1u));
								return result;
							}
							otherNumber = rightItem as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								value = ro(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = rightItem as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									// Each of the three failure exits uses its own sequence of km
									// calls, three, two or one long, so the sequence differs by
									// branch.
									km(kn(2u));
									km(kn(1u));
									return result;
								}
								value = rm(leftMatrix, otherMatrix);
							}
						}
						// Every cell that succeeds is stored before the walk moves on, which is
						// why an early return leaves a partly filled matrix.
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		// This is reached only when every cell was handled, so every position in result holds a
		// handler's value.
		return result;
	} // adj

	/// <summary>
	/// Walks every cell of left, pairs it with the single value right and builds a new matrix of
	/// left's shape. A number cell goes to anc together with right. A matrix cell goes to rn, the
	/// same handler adj and adq use for a matrix paired with a number, so nested matrices are
	/// handed on and not walked here. Failure exits call alh with values from ua.
	/// </summary>
	internal static Lorrevex.MatVal adn(Lorrevex.MatVal left, Lorrevex.NumVal right)
	{
		int row, col;
		object value;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		// The shape comes from left; right supplies one value that is paired with every cell.
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		// With zero columns, or zero rows below, the result comes back empty and right is never
		// examined.
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							// right is typed NumVal, so this test passes for any non-null right.
							// When right is null, both this test and the MatVal test below fail,
							// and the walk stops at the first cell.
							rightNumber = right as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = anc(leftNumber, rightNumber);
							}
							else
							{
								// Converting to object first lets the as test against MatVal
								// compile whatever the relation between NumVal and MatVal; only an
								// object that is both kinds can pass it.
								rightMatrix = (object)right as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									// Three alh calls, with ua(2u) twice and then ua(1u), then the
									// partly filled result is returned.
									alh(ua(2u));
									alh(ua(2u));
									alh(ua(1u));
									return result;
								}
								value = anb(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								alh(ua(1u));
								return result;
							}
							otherNumber = right as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								// A nested matrix cell paired with the number is passed to rn,
								// matrix first.
								value = rn(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = (object)right as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									alh(ua(2u));
									alh(ua(1u));
									return result;
								}
								value = ana(leftMatrix, otherMatrix);
							}
						}
						// Stored in column-major order like adj, so an early exit keeps every
						// earlier column intact.
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		return result;
	} // adn

	/// <summary>
	/// Runs the same cell walk as adj, with the single number right standing in for every
	/// right-hand cell. It uses the same handlers rq, rn, ro and rm and the same km and kn failure
	/// calls. right is read once per cell and not indexed, so no shape requirement falls on it.
	/// </summary>
	internal static Lorrevex.MatVal adq(Lorrevex.MatVal left, Lorrevex.NumVal right)
	{
		int row, col;
		object value;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							// A null right fails here and in the MatVal test. At a number cell
							// this ends the walk with three km calls; at a matrix cell it ends
							// with two.
							rightNumber = right as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = rq(leftNumber, rightNumber);
							}
							else
							{
								rightMatrix = (object)right as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									km(kn(2u));
									km(kn(2u));
									km(kn(1u));
									return result;
								}
								value = rn(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								km(kn(1u));
								return result;
							}
							otherNumber = right as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								// Matrix cell and scalar go to ro, the handler adj uses when a
								// matrix cell meets a number cell.
								value = ro(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = (object)right as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									km(kn(2u));
									km(kn(1u));
									return result;
								}
								value = rm(leftMatrix, otherMatrix);
							}
						}
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		return result;
	} // adq

	/// <summary>
	/// Cell walk over two matrices with the same shape, order and early-return rules as adj. Two
	/// numbers go to rv, a number with a matrix to rs, a matrix with a number to ru, and two
	/// matrices to rr. Failure exits call ko with values from kp.
	/// </summary>
	internal static Lorrevex.MatVal adt(Lorrevex.MatVal left, Lorrevex.MatVal right)
	{
		int row, col;
		object value, rightItem;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						// right is indexed at left's positions, so it has to be at least as large
						// as left in both directions.
						rightItem = right[row, col];
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							rightNumber = rightItem as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = rv(leftNumber, rightNumber);
							}
							else
							{
								rightMatrix = rightItem as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									ko(kp(2u));
									ko(kp(2u));
									ko(kp(1u));
									return result;
								}
								// The same rs serves adx and aea, where it receives a matrix cell
								// and the scalar right.
								value = rs(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								// A left cell of any other type stops the walk after one ko call.
								ko(kp(1u));
								return result;
							}
							otherNumber = rightItem as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								value = ru(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = rightItem as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									ko(kp(2u));
									ko(kp(1u));
									return result;
								}
								value = rr(leftMatrix, otherMatrix);
							}
						}
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		return result;
	} // adt

	/// <summary>
	/// Pairs each cell of left with the scalar right. Number cells go to amz, and matrix cells go
	/// to rs, which adt and aea also use for a matrix with a number. The result shape, column-major
	/// order and early return follow adn, with failure calls to alg using tz values.
	/// </summary>
	internal static Lorrevex.MatVal adx(Lorrevex.MatVal left, Lorrevex.NumVal right)
	{
		int row, col;
		object value;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							rightNumber = right as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = amz(leftNumber, rightNumber);
							}
							else
							{
								rightMatrix = (object)right as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									alg(tz(2u));
									alg(tz(2u));
									alg(tz(1u));
									return result;
								}
								value = amy(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								alg(tz(1u));
								return result;
							}
							otherNumber = right as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								// Matrix first and number second, the argument order rs also gets
								// in adt and aea.
								value = rs(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = (object)right as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									alg(tz(2u));
									alg(tz(1u));
									return result;
								}
								value = amx(leftMatrix, otherMatrix);
							}
						}
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		return result;
	} // adx

	/// <summary>
	/// Counterpart of adt for a scalar right: every left cell is paired with right and handled by
	/// the same rv, rs, ru and rr and the same ko and kp failure calls.
	/// </summary>
	internal static Lorrevex.MatVal aea(Lorrevex.MatVal left, Lorrevex.NumVal right)
	{
		int row, col;
		object value;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							rightNumber = right as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = rv(leftNumber, rightNumber);
							}
							else
							{
								rightMatrix = (object)right as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									ko(kp(2u));
									ko(kp(2u));
									ko(kp(1u));
									return result;
								}
								// Because right is typed NumVal, this call is reached only if
								// right is also a MatVal.
								value = rs(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								ko(kp(1u));
								return result;
							}
							otherNumber = right as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								value = ru(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = (object)right as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									ko(kp(2u));
									ko(kp(1u));
									return result;
								}
								value = rr(leftMatrix, otherMatrix);
							}
						}
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		return result;
	} // aea

	/// <summary>
	/// Cell walk over two matrices in adj's pattern. Number pairs go to rz, a number with a matrix
	/// to rx, a matrix with a number to ry, and matrix pairs to rw. Failure exits call kq with
	/// values from kr.
	/// </summary>
	internal static Lorrevex.MatVal aed(Lorrevex.MatVal left, Lorrevex.MatVal right)
	{
		int row, col;
		object value, rightItem;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						rightItem = right[row, col];
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							rightNumber = rightItem as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = rz(leftNumber, rightNumber);
							}
							else
							{
								rightMatrix = rightItem as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									kq(kr(2u));
									kq(kr(2u));
									kq(kr(1u));
									return result;
								}
								// rx takes the matrix first; aeh and aek call it with matrix cells
								// as well.
								value = rx(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								kq(kr(1u));
								return result;
							}
							otherNumber = rightItem as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								value = ry(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = rightItem as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									kq(kr(2u));
									kq(kr(1u));
									return result;
								}
								value = rw(leftMatrix, otherMatrix);
							}
						}
						// Only successful cells reach this store; every failure branch above
						// returns before it.
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		return result;
	} // aed

	/// <summary>
	/// Pairs each left cell with the scalar right. Number cells go to amw, matrix cells go to rx,
	/// which aed and aek share, and a right that is also a MatVal goes to amv or amu. Failure exits
	/// call alf with values from ty.
	/// </summary>
	internal static Lorrevex.MatVal aeh(Lorrevex.MatVal left, Lorrevex.NumVal right)
	{
		int row, col;
		object value;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							rightNumber = right as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = amw(leftNumber, rightNumber);
							}
							else
							{
								rightMatrix = (object)right as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									alf(ty(2u));
									alf(ty(2u));
									alf(ty(1u));
									return result;
								}
								value = amv(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								alf(ty(1u));
								return result;
							}
							otherNumber = right as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								// The nested matrix and the scalar go to rx in the same
								// matrix-then-number order aed uses.
								value = rx(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = (object)right as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									alf(ty(2u));
									alf(ty(1u));
									return result;
								}
								value = amu(leftMatrix, otherMatrix);
							}
						}
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		return result;
	} // aeh

	/// <summary>
	/// Scalar version of aed that shares its rz, rx, ry and rw handlers and its kq and kr failure
	/// calls. The loop bounds and result shape come from left only.
	/// </summary>
	internal static Lorrevex.MatVal aek(Lorrevex.MatVal left, Lorrevex.NumVal right)
	{
		int row, col;
		object value;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							rightNumber = right as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = rz(leftNumber, rightNumber);
							}
							else
							{
								rightMatrix = (object)right as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									kq(kr(2u));
									kq(kr(2u));
									kq(kr(1u));
									return result;
								}
								value = rx(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								// A left cell that is neither kind triggers one kq call and ends
								// the walk.
								kq(kr(1u));
								return result;
							}
							otherNumber = right as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								value = ry(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = (object)right as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									kq(kr(2u));
									kq(kr(1u));
									return result;
								}
								value = rw(leftMatrix, otherMatrix);
							}
						}
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		return result;
	} // aek

	/// <summary>
	/// Cell walk over two matrices in adj's pattern, with handlers sd, sb, sc and sa and failure
	/// calls to ks using kt values.
	/// </summary>
	internal static Lorrevex.MatVal aen(Lorrevex.MatVal left, Lorrevex.MatVal right)
	{
		int row, col;
		object value, rightItem;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						rightItem = right[row, col];
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							rightNumber = rightItem as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = sd(leftNumber, rightNumber);
							}
							else
							{
								rightMatrix = rightItem as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									ks(kt(2u));
									ks(kt(2u));
									ks(kt(1u));
									return result;
								}
								// sb also handles the matrix cells in aer and the
								// number-then-matrix case in aeu.
								value = sb(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								ks(kt(1u));
								return result;
							}
							otherNumber = rightItem as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								value = sc(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = rightItem as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									// Two ks calls on this path, against three when the left cell
									// is a number and one when it is neither kind.
									ks(kt(2u));
									ks(kt(1u));
									return result;
								}
								value = sa(leftMatrix, otherMatrix);
							}
						}
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		return result;
	} // aen

	/// <summary>
	/// Pairs each left cell with the scalar right. Number cells go to amt, matrix cells go to sb,
	/// and a right that is also a MatVal goes to ams or amr. Failure exits call ale with tx values.
	/// </summary>
	internal static Lorrevex.MatVal aer(Lorrevex.MatVal left, Lorrevex.NumVal right)
	{
		int row, col;
		object value;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							rightNumber = right as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = amt(leftNumber, rightNumber);
							}
							else
							{
								rightMatrix = (object)right as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									ale(tx(2u));
									ale(tx(2u));
									ale(tx(1u));
									return result;
								}
								value = ams(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								ale(tx(1u));
								return result;
							}
							otherNumber = right as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								// A nested matrix with the scalar goes to sb, matrix first.
								value = sb(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = (object)right as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									ale(tx(2u));
									ale(tx(1u));
									return result;
								}
								value = amr(leftMatrix, otherMatrix);
							}
						}
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		return result;
	} // aer

	/// <summary>
	/// Scalar form of aen, with the same sd, sb, sc and sa handlers and the same ks and kt failure
	/// calls.
	/// </summary>
	internal static Lorrevex.MatVal aeu(Lorrevex.MatVal left, Lorrevex.NumVal right)
	{
		int row, col;
		object value;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							rightNumber = right as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = sd(leftNumber, rightNumber);
							}
							else
							{
								rightMatrix = (object)right as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									ks(kt(2u));
									ks(kt(2u));
									ks(kt(1u));
									return result;
								}
								value = sb(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								ks(kt(1u));
								return result;
							}
							otherNumber = right as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								// Matrix cell and scalar go to sc, as a matrix cell with a number
								// cell does in aen.
								value = sc(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = (object)right as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									ks(kt(2u));
									ks(kt(1u));
									return result;
								}
								value = sa(leftMatrix, otherMatrix);
							}
						}
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		return result;
	} // aeu

	/// <summary>
	/// Cell walk over two matrices with handlers sh, sf, sg and se and failure calls to ku with kv
	/// values. Shape, order and early-return rules match adj.
	/// </summary>
	internal static Lorrevex.MatVal aex(Lorrevex.MatVal left, Lorrevex.MatVal right)
	{
		int row, col;
		object value, rightItem;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						// right is read at left's indices, so its size must cover left's.
						rightItem = right[row, col];
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							rightNumber = rightItem as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = sh(leftNumber, rightNumber);
							}
							else
							{
								rightMatrix = rightItem as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									ku(kv(2u));
									ku(kv(2u));
									ku(kv(1u));
									return result;
								}
								value = sf(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								ku(kv(1u));
								return result;
							}
							otherNumber = rightItem as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								value = sg(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = rightItem as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									ku(kv(2u));
									ku(kv(1u));
									return result;
								}
								value = se(leftMatrix, otherMatrix);
							}
						}
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		return result;
	} // aex

	/// <summary>
	/// Scalar walk whose number cells go to amq and whose matrix cells go to sf, the handler aex
	/// and afe use for a number paired with a matrix. Failure exits call ald with tw values.
	/// </summary>
	internal static Lorrevex.MatVal afb(Lorrevex.MatVal left, Lorrevex.NumVal right)
	{
		int row, col;
		object value;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							rightNumber = right as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = amq(leftNumber, rightNumber);
							}
							else
							{
								rightMatrix = (object)right as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									ald(tw(2u));
									ald(tw(2u));
									ald(tw(1u));
									return result;
								}
								value = amp(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								ald(tw(1u));
								return result;
							}
							otherNumber = right as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								// The nested matrix goes to sf with the scalar second.
								value = sf(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = (object)right as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									ald(tw(2u));
									ald(tw(1u));
									return result;
								}
								value = amo(leftMatrix, otherMatrix);
							}
						}
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		return result;
	} // afb

	/// <summary>
	/// Scalar form of aex that shares sh, sf, sg and se and the ku and kv failure calls.
	/// </summary>
	internal static Lorrevex.MatVal afe(Lorrevex.MatVal left, Lorrevex.NumVal right)
	{
		int row, col;
		object value;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							rightNumber = right as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = sh(leftNumber, rightNumber);
							}
							else
							{
								rightMatrix = (object)right as Lorrevex.MatVal;
								// A null right fails both type tests and ends the walk here with
								// three ku calls.
								if ((object)rightMatrix == null)
								{
									ku(kv(2u));
									ku(kv(2u));
									ku(kv(1u));
									return result;
								}
								value = sf(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								ku(kv(1u));
								return result;
							}
							otherNumber = right as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								value = sg(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = (object)right as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									ku(kv(2u));
									ku(kv(1u));
									return result;
								}
								value = se(leftMatrix, otherMatrix);
							}
						}
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		return result;
	} // afe

	/// <summary>
	/// Cell walk over two matrices with handlers sl, sj, sk and si and failure calls to kw with kx
	/// values. Shape, order and early-return rules match adj.
	/// </summary>
	internal static Lorrevex.MatVal afh(Lorrevex.MatVal left, Lorrevex.MatVal right)
	{
		int row, col;
		object value, rightItem;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						// As in adj, right must be indexable at every position of left.
						rightItem = right[row, col];
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							rightNumber = rightItem as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = sl(leftNumber, rightNumber);
							}
							else
							{
								rightMatrix = rightItem as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									kw(kx(2u));
									kw(kx(2u));
									kw(kx(1u));
									return result;
								}
								// sj also receives afl's matrix cells together with its scalar.
								value = sj(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								kw(kx(1u));
								return result;
							}
							otherNumber = rightItem as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								value = sk(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = rightItem as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									kw(kx(2u));
									kw(kx(1u));
									return result;
								}
								value = si(leftMatrix, otherMatrix);
							}
						}
						// The value is stored column by column, so an early return keeps earlier
						// columns complete.
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		return result;
	} // afh

	/// <summary>
	/// Scalar walk that sends number cells to amn and matrix cells to sj, which afh uses for a
	/// number paired with a matrix. A right that is also a MatVal goes to amm or aml. Failure exits
	/// call alc with tv values.
	/// </summary>
	internal static Lorrevex.MatVal afl(Lorrevex.MatVal left, Lorrevex.NumVal right)
	{
		int row, col;
		object value;
		Lorrevex.MatVal leftMatrix;
		Lorrevex.NumVal leftNumber;
		int cols;
		int rows = left.Data.m_rows;
		cols = left.Data.m_cols;
		Lorrevex.MatVal otherMatrix;
		Lorrevex.NumVal otherNumber;
		Lorrevex.NumVal rightNumber;
		object leftItem;
		Lorrevex.MatVal rightMatrix;
		Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
		col = 0;
		if (0 <= cols - 1)
		{
			do
			{
				row = 0;
				if (0 <= rows - 1)
				{
					do
					{
						leftItem = left[row, col];
						leftNumber = leftItem as Lorrevex.NumVal;
						if ((object)leftNumber != null)
						{
							rightNumber = right as Lorrevex.NumVal;
							if ((object)rightNumber != null)
							{
								value = amn(leftNumber, rightNumber);
							}
							else
							{
								rightMatrix = (object)right as Lorrevex.MatVal;
								if ((object)rightMatrix == null)
								{
									alc(tv(2u));
									alc(tv(2u));
									alc(tv(1u));
									return result;
								}
								value = amm(rightMatrix, leftNumber);
							}
						}
						else
						{
							leftMatrix = leftItem as Lorrevex.MatVal;
							if ((object)leftMatrix == null)
							{
								// A left cell of any other type ends the walk after one alc call,
								// leaving later cells unfilled.
								alc(tv(1u));
								return result;
							}
							otherNumber = right as Lorrevex.NumVal;
							if ((object)otherNumber != null)
							{
								// The nested matrix goes to sj, matrix first and scalar second.
								value = sj(leftMatrix, otherNumber);
							}
							else
							{
								otherMatrix = (object)right as Lorrevex.MatVal;
								if ((object)otherMatrix == null)
								{
									alc(tv(2u));
									alc(tv(1u));
									return result;
								}
								value = aml(leftMatrix, otherMatrix);
							}
						}
						result[row, col] = value;
						row = row + 1;
					} while (!(row > rows - 1));
				}
				col = col + 1;
			} while (!(col > cols - 1));
		}
		// Reached only after every cell has been handled, so the whole result is filled.
		return result;
	} // afl
}
