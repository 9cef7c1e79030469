/*
 * Builds a new matrix with a's rows and columns by visiting a's cells column by column, rows
 * innermost, and storing in each cell what one of four element helpers returns. Each helper works
 * on that cell paired with b, or, in the two-matrix forms, paired with b's cell at the same row
 * and column. The helper is picked by whether each side is a NumVal or a MatVal, and a cell that
 * is neither raises "must be a scalar or a vector". The methods fall into five runs of three
 * (ic/ig/ij, io/it/iw, ja/jd/jg, jk/jn/jq, ju/jx/ka) whose members reuse one another's helpers. No
 * state is kept between calls, and each call writes into its own new MatVal.
 */
using Mpl;
using Mpl.Run;
using Microsoft.VisualC;
using System.Windows.Forms;
using Lorrevex;

internal partial class Module1 {
    /// <summary>
    /// Pairs every cell of a with the scalar b. A number cell goes to ef with b, and a matrix cell
    /// goes to eg with b, cell first. The two branches that test b as a matrix lead to eh and ei.
    /// </summary>
    internal static MatVal ic(MatVal a, NumVal b) {
        // The size is read from a.Data alone, so the result always has a's shape; b is never
        // measured here.
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        // Columns are the outer loop, so cells are written in column-major order: for a 2x2 a the
        // order is (0,0), (1,0), (0,1), (1,1). If a helper raises part way, the cells before it
        // are already set in result.
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object item = a.GetAt(row, col);
                NumVal itemNum = item as NumVal;
                if (itemNum != null) {
                    // b is declared NumVal, so this cast gives back b itself whenever b is not
                    // null. Only a null b goes on to the MatVal test below.
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        value = Module1.ef(itemNum, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            // In this method the second argument is 2U when b is neither kind and
                            // 1U when the cell is neither kind. If Raise returns, the partly
                            // filled result is handed back.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // The matrix b goes first and the number cell second. ig calls the same eh
                        // with its matrix cell first and its scalar b second.
                        value = Module1.eh(bMat, itemNum);
                    }
                } else {
                    MatVal itemMat = item as MatVal;
                    if (itemMat == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                        return result;
                    }
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        // A matrix cell with a scalar b: the cell is passed first and b second.
                        value = Module1.eg(itemMat, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // Both sides are matrices: ei is the same helper ij uses when both of its
                        // cells are matrices. No shape check is made in this method.
                        value = Module1.ei(itemMat, bMat);
                    }
                }
                // The helper's result is typed object, so what kind of value lands in the cell
                // depends on which of the four helpers ran.
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Same walk as ic with another helper set: mm for two numbers, nm for a number cell with a
    /// matrix b, eh for a matrix cell with scalar b, and mo for two matrices.
    /// </summary>
    internal static MatVal ig(MatVal a, NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object item = a.GetAt(row, col);
                NumVal itemNum = item as NumVal;
                if (itemNum != null) {
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        value = Module1.mm(itemNum, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            // The error numbers are the reverse of ic's: here 1U marks a b of
                            // neither kind and 2U a cell of neither kind.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                            return result;
                        }
                        // A matrix b paired with a number cell must have exactly one column.
                        // Example: a 3x1 b goes on to nm, while a 1x3 b raises "must be vector"
                        // with 2U. ic has no such check.
                        if (bMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2U);
                            return result;
                        }
                        value = Module1.nm(bMat, itemNum);
                    }
                } else {
                    MatVal itemMat = item as MatVal;
                    if (itemMat == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                        return result;
                    }
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        // eh gets the matrix cell first and the scalar second, the mirror of ic's
                        // call, which puts its matrix b first.
                        value = Module1.eh(itemMat, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                            return result;
                        }
                        // Two matrices go to mo with no size comparison in this method.
                        value = Module1.mo(itemMat, bMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Elementwise over two matrices: cell (row, col) of a is paired with cell (row, col) of b.
    /// Only a's size drives the loops, so any cells of b beyond a's rows or columns are never read.
    /// </summary>
    internal static MatVal ij(MatVal a, MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                // b is indexed with a's row and column, and its own size is never compared with
                // a's.
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                NumVal leftNum = left as NumVal;
                if (leftNum != null) {
                    NumVal rightNum = right as NumVal;
                    if (rightNum != null) {
                        // Two number cells go to ef, the helper ic uses for a number cell with its
                        // scalar b.
                        value = Module1.ef(leftNum, rightNum);
                    } else {
                        MatVal rightMat = right as MatVal;
                        if (rightMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // A matrix cell of b facing a number cell of a must be a single column,
                        // raised with 2U. The mirrored case below, a matrix in a facing a number
                        // in b, raises with 1U.
                        if (rightMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2U);
                            return result;
                        }
                        // The vector is passed first and the number second. fq below also takes
                        // the vector first, there from a's side.
                        value = Module1.fr(rightMat, leftNum);
                    }
                } else {
                    MatVal leftMat = left as MatVal;
                    if (leftMat == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                        return result;
                    }
                    NumVal rightNum = right as NumVal;
                    if (rightNum != null) {
                        // Example: a 2x1 matrix cell in a with a number in b goes on to fq, while
                        // a 2x2 cell raises "must be vector" with 1U.
                        if (leftMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 1U);
                            return result;
                        }
                        value = Module1.fq(leftMat, rightNum);
                    } else {
                        MatVal rightMat = right as MatVal;
                        if (rightMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // Two matrix cells go to ei, as in ic's two-matrix branch.
                        value = Module1.ei(leftMat, rightMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// The ic pattern with the ej/el/ek/em helpers: ej for two numbers, el for a matrix b with a
    /// number cell, ek for a matrix cell with scalar b, and em for two matrices. There is no
    /// one-column check.
    /// </summary>
    internal static MatVal io(MatVal a, NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object item = a.GetAt(row, col);
                NumVal itemNum = item as NumVal;
                if (itemNum != null) {
                    // As in ic, a non-null b always passes this cast, so each number cell reaches
                    // ej.
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        value = Module1.ej(itemNum, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // el takes the matrix first. it calls el the same way, with its matrix
                        // cell first and scalar b second.
                        value = Module1.el(bMat, itemNum);
                    }
                } else {
                    MatVal itemMat = item as MatVal;
                    if (itemMat == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                        return result;
                    }
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        // A matrix cell with a scalar b: ek gets the cell first.
                        value = Module1.ek(itemMat, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        value = Module1.em(itemMat, bMat);
                    }
                }
                // Cells fill in the same column-major order as ic; nothing else is written to
                // result.
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// The ig counterpart for the io run: mp for two numbers, no for a one-column b with a number
    /// cell, el for a matrix cell with scalar b, and mr for two matrices.
    /// </summary>
    internal static MatVal it(MatVal a, NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object item = a.GetAt(row, col);
                NumVal itemNum = item as NumVal;
                if (itemNum != null) {
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        value = Module1.mp(itemNum, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            // As in ig, 1U here marks a b of neither kind, and 2U marks a cell of
                            // neither kind.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                            return result;
                        }
                        // Example: a b of 4 rows and 1 column goes on to no, while one of 2 rows
                        // and 2 columns raises "must be vector" with 2U.
                        if (bMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2U);
                            return result;
                        }
                        value = Module1.no(bMat, itemNum);
                    }
                } else {
                    MatVal itemMat = item as MatVal;
                    if (itemMat == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                        return result;
                    }
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        // The matrix cell goes to el first, the same helper io uses for a matrix b
                        // with a number cell.
                        value = Module1.el(itemMat, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                            return result;
                        }
                        value = Module1.mr(itemMat, bMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Two-matrix form of the io run: ej and em as in io, with fu and ft for the mixed cases. In
    /// each mixed case the matrix-side cell must have one column.
    /// </summary>
    internal static MatVal iw(MatVal a, MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                // b's cell at a's index is read before a's cell, so if b is too small, the b
                // lookup is the first to be affected.
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                NumVal leftNum = left as NumVal;
                if (leftNum != null) {
                    NumVal rightNum = right as NumVal;
                    if (rightNum != null) {
                        value = Module1.ej(leftNum, rightNum);
                    } else {
                        MatVal rightMat = right as MatVal;
                        if (rightMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // A matrix cell of b facing a number cell of a must be one column; failing
                        // that raises with 2U.
                        if (rightMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2U);
                            return result;
                        }
                        value = Module1.fu(rightMat, leftNum);
                    }
                } else {
                    MatVal leftMat = left as MatVal;
                    if (leftMat == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                        return result;
                    }
                    NumVal rightNum = right as NumVal;
                    if (rightNum != null) {
                        // The mirrored check for a matrix cell in a raises with 1U.
                        if (leftMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 1U);
                            return result;
                        }
                        value = Module1.ft(leftMat, rightNum);
                    } else {
                        MatVal rightMat = right as MatVal;
                        if (rightMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // Two matrix cells go to em, as in io.
                        value = Module1.em(leftMat, rightMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// The ic pattern with the en/ep/eo/eq helpers: en for two numbers, ep for a matrix b with a
    /// number cell, eo for a matrix cell with scalar b, and eq for two matrices.
    /// </summary>
    internal static MatVal ja(MatVal a, NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object item = a.GetAt(row, col);
                NumVal itemNum = item as NumVal;
                if (itemNum != null) {
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        value = Module1.en(itemNum, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // ep gets the matrix first and the number second. jd calls ep with its
                        // matrix cell first and scalar b second.
                        value = Module1.ep(bMat, itemNum);
                    }
                } else {
                    MatVal itemMat = item as MatVal;
                    if (itemMat == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                        return result;
                    }
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        // A matrix cell with a scalar b: eo gets the cell first. No column count
                        // is checked.
                        value = Module1.eo(itemMat, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        value = Module1.eq(itemMat, bMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// The ig counterpart for the ja run: ms for two numbers, nq for a one-column b with a number
    /// cell, ep for a matrix cell with scalar b, and mu for two matrices.
    /// </summary>
    internal static MatVal jd(MatVal a, NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object item = a.GetAt(row, col);
                NumVal itemNum = item as NumVal;
                if (itemNum != null) {
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        value = Module1.ms(itemNum, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                            return result;
                        }
                        // Only a single-column b may meet a number cell. A 5x1 b reaches nq, while
                        // a 1x5 b raises "must be vector" with 2U.
                        if (bMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2U);
                            return result;
                        }
                        value = Module1.nq(bMat, itemNum);
                    }
                } else {
                    MatVal itemMat = item as MatVal;
                    if (itemMat == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                        return result;
                    }
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        // The matrix cell and scalar b go to ep, the helper ja uses for the
                        // reverse pairing.
                        value = Module1.ep(itemMat, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                            return result;
                        }
                        // Two matrices go to mu, with 1U marking a b of neither kind.
                        value = Module1.mu(itemMat, bMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Two-matrix form of the ja run: en and eq as in ja, with fx and fw for the mixed cases. Each
    /// mixed case needs a one-column matrix cell.
    /// </summary>
    internal static MatVal jg(MatVal a, MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                NumVal leftNum = left as NumVal;
                if (leftNum != null) {
                    NumVal rightNum = right as NumVal;
                    if (rightNum != null) {
                        value = Module1.en(leftNum, rightNum);
                    } else {
                        MatVal rightMat = right as MatVal;
                        if (rightMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // A matrix cell of b facing a number cell of a must have one column;
                        // otherwise the error is raised with 2U.
                        if (rightMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2U);
                            return result;
                        }
                        // fx gets the b-side vector first and the a-side number second.
                        value = Module1.fx(rightMat, leftNum);
                    }
                } else {
                    MatVal leftMat = left as MatVal;
                    if (leftMat == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                        return result;
                    }
                    NumVal rightNum = right as NumVal;
                    if (rightNum != null) {
                        // A matrix cell of a facing a number cell of b must also have one column,
                        // with 1U on failure.
                        if (leftMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 1U);
                            return result;
                        }
                        value = Module1.fw(leftMat, rightNum);
                    } else {
                        MatVal rightMat = right as MatVal;
                        if (rightMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // Two matrix cells go to eq, the same helper ja uses.
                        value = Module1.eq(leftMat, rightMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// The ic pattern with the er/et/es/eu helpers: er for two numbers, et for a matrix b with a
    /// number cell, es for a matrix cell with scalar b, and eu for two matrices. No column check is
    /// made.
    /// </summary>
    internal static MatVal jk(MatVal a, NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object item = a.GetAt(row, col);
                NumVal itemNum = item as NumVal;
                if (itemNum != null) {
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        value = Module1.er(itemNum, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // et gets the matrix first. jn calls et with its matrix cell first and
                        // scalar b second.
                        value = Module1.et(bMat, itemNum);
                    }
                } else {
                    MatVal itemMat = item as MatVal;
                    if (itemMat == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                        return result;
                    }
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        // es gets the matrix cell first and scalar b second.
                        value = Module1.es(itemMat, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        value = Module1.eu(itemMat, bMat);
                    }
                }
                // Each cell is set right after its helper returns, so the result is built in the
                // same column-major order the loops walk.
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// The ig counterpart for the jk run: mv for two numbers, ns for a one-column b with a number
    /// cell, et for a matrix cell with scalar b, and my for two matrices.
    /// </summary>
    internal static MatVal jn(MatVal a, NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object item = a.GetAt(row, col);
                NumVal itemNum = item as NumVal;
                if (itemNum != null) {
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        value = Module1.mv(itemNum, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                            return result;
                        }
                        // Example: a b with 3 rows and 1 column goes on to ns, while 3 rows and 2
                        // columns raises "must be vector" with 2U.
                        if (bMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2U);
                            return result;
                        }
                        value = Module1.ns(bMat, itemNum);
                    }
                } else {
                    MatVal itemMat = item as MatVal;
                    if (itemMat == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                        return result;
                    }
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        // The matrix cell and scalar b go to et, the helper jk uses for a matrix b
                        // with a number cell.
                        value = Module1.et(itemMat, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                            return result;
                        }
                        // Two matrices go to my. As in ig, 1U marks a b of neither kind.
                        value = Module1.my(itemMat, bMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Two-matrix form of the jk run: er and eu as in jk, with ga and fz for the mixed cases. Each
    /// mixed case needs a one-column matrix cell.
    /// </summary>
    internal static MatVal jq(MatVal a, MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                NumVal leftNum = left as NumVal;
                if (leftNum != null) {
                    NumVal rightNum = right as NumVal;
                    if (rightNum != null) {
                        value = Module1.er(leftNum, rightNum);
                    } else {
                        MatVal rightMat = right as MatVal;
                        if (rightMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // A matrix cell of b facing a number cell of a must have exactly one
                        // column; on failure the error is raised with 2U.
                        if (rightMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2U);
                            return result;
                        }
                        // ga gets the b-side vector first and the a-side number second.
                        value = Module1.ga(rightMat, leftNum);
                    }
                } else {
                    MatVal leftMat = left as MatVal;
                    if (leftMat == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                        return result;
                    }
                    NumVal rightNum = right as NumVal;
                    if (rightNum != null) {
                        // The mirrored case: a matrix cell in a facing a number in b must be one
                        // column, with 1U on failure.
                        if (leftMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 1U);
                            return result;
                        }
                        value = Module1.fz(leftMat, rightNum);
                    } else {
                        MatVal rightMat = right as MatVal;
                        if (rightMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // Two matrix cells go to eu, as in jk.
                        value = Module1.eu(leftMat, rightMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// The ic pattern with the ev/ex/ew/ey helpers: ev for two numbers, ex for a matrix b with a
    /// number cell, ew for a matrix cell with scalar b, and ey for two matrices.
    /// </summary>
    internal static MatVal ju(MatVal a, NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object item = a.GetAt(row, col);
                NumVal itemNum = item as NumVal;
                if (itemNum != null) {
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        value = Module1.ev(itemNum, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // ex gets the matrix first. jx calls ex with its matrix cell first and
                        // scalar b second.
                        value = Module1.ex(bMat, itemNum);
                    }
                } else {
                    MatVal itemMat = item as MatVal;
                    if (itemMat == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                        return result;
                    }
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        // ew gets the matrix cell first and scalar b second, with no column check.
                        value = Module1.ew(itemMat, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        value = Module1.ey(itemMat, bMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// The ig counterpart for the ju run: mz for two numbers, nu for a one-column b with a number
    /// cell, ex for a matrix cell with scalar b, and nb for two matrices.
    /// </summary>
    internal static MatVal jx(MatVal a, NumVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object item = a.GetAt(row, col);
                NumVal itemNum = item as NumVal;
                if (itemNum != null) {
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        value = Module1.mz(itemNum, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                            return result;
                        }
                        // Only a one-column b may meet a number cell. A 2x1 b reaches nu, while a
                        // 2x3 b raises "must be vector" with 2U.
                        if (bMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2U);
                            return result;
                        }
                        value = Module1.nu(bMat, itemNum);
                    }
                } else {
                    MatVal itemMat = item as MatVal;
                    if (itemMat == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                        return result;
                    }
                    NumVal bNum = (object)b as NumVal;
                    if (bNum != null) {
                        // The matrix cell and scalar b go to ex, the helper ju uses for the
                        // reverse pairing.
                        value = Module1.ex(itemMat, bNum);
                    } else {
                        MatVal bMat = (object)b as MatVal;
                        if (bMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                            return result;
                        }
                        // Two matrices go to nb. Here 1U marks a b of neither kind.
                        value = Module1.nb(itemMat, bMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Two-matrix form of the ju run: ev and ey as in ju, with gd and gc for the mixed cases. Each
    /// mixed case needs a one-column matrix cell.
    /// </summary>
    internal static MatVal ka(MatVal a, MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object value;
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                NumVal leftNum = left as NumVal;
                if (leftNum != null) {
                    NumVal rightNum = right as NumVal;
                    if (rightNum != null) {
                        value = Module1.ev(leftNum, rightNum);
                    } else {
                        MatVal rightMat = right as MatVal;
                        if (rightMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // A matrix cell of b facing a number cell of a must have one column; on
                        // failure the error is raised with 2U.
                        if (rightMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2U);
                            return result;
                        }
                        // gd gets the b-side vector first and the a-side number second.
                        value = Module1.gd(rightMat, leftNum);
                    }
                } else {
                    MatVal leftMat = left as MatVal;
                    if (leftMat == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                        return result;
                    }
                    NumVal rightNum = right as NumVal;
                    if (rightNum != null) {
                        // A matrix cell of a facing a number cell of b must also be one column,
                        // with 1U on failure.
                        if (leftMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 1U);
                            return result;
                        }
                        value = Module1.gc(leftMat, rightNum);
                    } else {
                        MatVal rightMat = right as MatVal;
                        if (rightMat == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
                            return result;
                        }
                        // Two matrix cells go to ey, as in ju.
                        value = Module1.ey(leftMat, rightMat);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // The result always has a's shape, whatever size b's matrix has.
        return result;
    }
}
