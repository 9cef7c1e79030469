/*
 * Validates design-of-experiments matrices and hands them, with loosely typed arguments, to the
 * DOE generators, analyzers, fitters and plot builders. A design matrix has a row 0 of string
 * headers, a run-number column 0, a block column 1 and factor columns from 2 on. Each public
 * method converts its arguments with Utl helpers, checks realness, dimensionlessness, sizes and
 * the matrix layout, and raises AppException on the first violation. It then builds one DOE or
 * Plots object and returns its matrix or a DelegateFunction. The three verify methods and
 * verifyBlocking are the shared validation path that most analysis methods run first, and no state
 * is shared between calls.
 */
using Lorrevex;
using Efi;
using Mpl.Run;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DOE;
namespace Elveno
{
public struct Sixsigma
	{
		/// <summary>
		/// Accepts a design matrix whose factor columns may hold text levels. The argument is
		/// wrapped in a new MatVal before checking, and that same matrix is returned. Every header
		/// cell must be a StrVal, and the data rows of the run and block columns must be
		/// dimensionless.
		/// </summary>
		public static MatVal verifyGeneralDMatrixFormat(object arg1)
		{
			MatVal MatVal = new MatVal(Utl.as_matrix(arg1));
			object arg2;
			if(MatVal.HasImag)
			{
				AppException.Raise("must be real");
			}
			int i;
			StrVal StrVal;
			for(i = 0; i < MatVal.Cols; i++)
			{
				StrVal = MatVal.GetAt(0, i) as StrVal;
				if(StrVal == null)
				{
					AppException.Raise("matrix format error");
				}
			}
			// SubMatrix bounds are end-exclusive, so this takes rows 1..Rows-1 of columns 0 and 1,
			// the run and block data without the header.
			arg2 = MatVal.SubMatrix(1, (uint)MatVal.Rows, 0, 2);
			if(((DimVal)arg2).IsDimless == false)
			{
				AppException.Raise("run and block columns must be dimless");
			}
			int j;
			for(j = 2; j < MatVal.Cols; j++)
			{
				arg2 = MatVal.SubMatrix(1, (uint)MatVal.Rows, (uint)j, (uint)(j + 1));
				// A factor column that is not one uniform numeric scalar column is accepted only
				// if every data cell is a string. A mix such as 1, "low", 2 is rejected.
				if(((MatVal)arg2).IsUniformScalar == false)
				{
					// colonna di stringhe oppure numeri
					int z;
					for(z = 1; z < MatVal.Rows; z++)
					{
						StrVal = MatVal.GetAt(z, j) as StrVal;
						if(StrVal == null) AppException.Raise("levels must be all strings or numeric");
					}
				}
			}
			return MatVal;
		}

		/// <summary>
		/// Same checks as verifyGeneralDMatrixFormat, except every factor column must be a uniform
		/// numeric scalar column, so text levels are rejected.
		/// </summary>
		public static MatVal verifyNumericDMatrixFormat(object arg1)
		{
			MatVal MatVal = new MatVal(Utl.as_matrix(arg1));
			object arg2;
			if(MatVal.HasImag)
			{
				AppException.Raise("must be real");
			}
			int i;
			StrVal StrVal;
			for(i = 0; i < MatVal.Cols; i++)
			{
				StrVal = MatVal.GetAt(0, i) as StrVal;
				if(StrVal == null)
				{
					AppException.Raise("matrix format error");
				}
			}
			arg2 = MatVal.SubMatrix(1, (uint)MatVal.Rows, 0, 2);
			if(((DimVal)arg2).IsDimless == false)
			{
				AppException.Raise("run and block columns must be dimless");
			}
			int j;
			for(j = 2; j < MatVal.Cols; j++)
			{
				arg2 = MatVal.SubMatrix(1, (uint)MatVal.Rows, (uint)j, (uint)(j + 1));
				if(((MatVal)arg2).IsUniformScalar == false)
				{
					AppException.Raise("matrix format error");
				}
			}
			return MatVal;
		}

		/// <summary>
		/// Builds on the numeric check and requires every factor data cell to be exactly -1.0 or
		/// +1.0. For example, a 0 centre point or a 2 fails.
		/// </summary>
		public static MatVal verify2LCodedDMatrix(object arg1)
		{
			MatVal MatVal = Sixsigma.verifyNumericDMatrixFormat(arg1);
			int i;
			for(i = 2; i < MatVal.Cols; i++)
			{
				int j;
				for(j = 1; j < MatVal.Rows; j++)
				{
					double real = MatVal.get_real(j, i);
					if(real != -1.0 && real != 1.0)
					{
						AppException.Raise("must be 2 level -1/+1 coded matrix");
					}
				}
			}
			return MatVal;
		}

		/// <summary>
		/// Checks that the block column describes equal, contiguous, 1-based blocks and returns
		/// {block count, runs per block}. Block numbers are truncated to int and must be positive.
		/// The largest one is taken as the block count, and the run count must divide evenly by it.
		/// Block j must then fill exactly rows (j-1)*size+1 to j*size. For example, 8 runs labelled
		/// 1,1,1,1,2,2,2,2 give {2,4}; 1,2,1,2 or 1,1,1,2,2 are rejected; all 1s give {1, runs}.
		/// </summary>
		private static int[] verifyBlocking(MatVal A)
		{
			MatVal MatVal = A.SubMatrix(1, (uint)A.Rows, 1, 2);
			if(MatVal.IsDimless == false)
			{
				AppException.Raise("invalid blocking", 1u);
			}
			int[] array = new int[A.Rows - 1];
			int num = 0;
			int i;
			for(i = 1; i < A.Rows; i++)
			{
				// Reads column 1 directly from the column-major storage, where column 1 starts Anr
				// entries into the array, shifted by the matrix Offset.
				array[i - 1] = (int)A.m_rarr[A.Anr + i + A.Offset];
				if(array[i - 1] <= 0)
				{
					AppException.Raise("invalid blocking", 1u);
				}
				num = Math.Max(num, array[i - 1]);
			}
			int num2 = A.Rows - 1;
			if(num2 % num != 0)
			{
				AppException.Raise("invalid blocking", 1u);
			}
			int num3 = num2 / num;
			int j;
			for(j = 1; j <= num; j++)
			{
				int k;
				for(k = 0; k < num3; k++)
				{
					int num4 = k + (j - 1) * num3;
					if(array[num4] != j)
					{
						AppException.Raise("invalid blocking", 1u);
					}
				}
			}
			return new int[]
			{
				num,
				num3
			};
		}
		/// <summary>
		/// Reports whether all non-NaN cells of Y share one dimension, skipping NaN cells so they
		/// do not block the check. On success it overwrites Y.m_dim with the common dimension, so
		/// callers get a Y whose unit is stamped. If every cell is NaN, m_dim becomes Dim.identity.
		/// </summary>
		public static bool is_Y_UniformScalar(MatVal Y) {
			if(Y.IsUniformScalar) return true;
			Dim newDim=Dim.identity;
			bool first=true;
			for(int j=0;j<Y.Cols;j++)
			for(int i=0;i<Y.Rows;i++) {
				if(!double.IsNaN(Y.get_real_mixed(i,j))) {
					if(first) {
						first=false;
						newDim=Y.get_2_dim(i,j); 
					} else {
						Dim dj=Y.get_2_dim(i,j);
						if(!Dim.Eq_b(newDim,dj)) return false;
					}
				}
			}
			Y.m_dim=newDim;
			return true;
		}

		/// <summary>
		/// Shuffles run order inside each block of a copy of the design matrix. verifyBlocking
		/// supplies the block count and block size. Rows never move across blocks, so the block
		/// layout stays valid.
		/// </summary>
		public static MatVal randomize(object arg1)
		{
			MatVal MatVal = new MatVal(Utl.as_matrix(arg1));
			if(MatVal.HasImag)
			{
				AppException.Raise("must be real");
			}
			if(MatVal.Cols < 3)
			{
				AppException.Raise("must have at least three columns");
			}
			int[] array = Sixsigma.verifyBlocking(MatVal);
			int num = array[0];
			int num2 = array[1];
			int i;
			for(i = 0; i < num; i++)  // numero blocchi (se non bloccato: num=1)
			{
				int j;
				for(j = 0; j < num2 - 1; j++)  // numero di run del blocco (escluse intestazioni)
				{
					// Forward Fisher-Yates step. With uniform() in [0,1), num3 lands in j..num2-1,
					// and the last position needs no draw, hence j < num2-1. For a block of 4 at
					// j=1, the factor 3 gives num3 in 1..3.
					int num3 = j + (int)(StatisticsExports.uniform() * (double)((float)(num2 - j)));
					if(j != num3)
					{
						// The leading 1 skips the header row and i*num2 jumps to the block's first
						// run. For example, block index 1 of size 4 at j=0 maps to row 5.
						int num4 = 1 + j + i * num2;
						int num5 = 1 + num3 + i * num2;
						int k;
						for(k = 0; k < MatVal.Cols; k++) // colonne (file) di MatVal da intercambiare
						{
							// The run column is swapped along with the factors, so each row keeps
							// its original run number as a record of standard order.
							if(k != 1) // nella colonna dei blocchi non si randomizza
							{
								object object1 = MatVal.GetAt(num4, k);
								object object2 = MatVal.GetAt(num5, k);
								MatVal.SetAt(num5, k, object1);
								MatVal.SetAt(num4, k, object2);
							}
						}
					}
				}
			}
			return MatVal;
		}

		/// <summary>
		/// Builds a full factorial design for num factors. A null arg2 uses the Permutations
		/// default levels. A number gives every factor that many levels, and a vector gives one
		/// level count per factor. keepOldOrder is passed through unchanged.
		/// </summary>
		private static MatVal fullfact_(object arg1, object arg2, bool keepOldOrder)
		{
			int num = (int)Utl.as_pint(arg1, 1u);
			if(DimVal.IsDimOf(arg1, Dim.identity) == false)
			{
				AppException.Raise("must be dimless", 1u);
			}
			MatVal result;
			if(arg2 != null)
			{
				int[] array = new int[num];
				if(arg2 is NumVal)
				{
					int num2 = (int)Utl.as_pint(arg2, 2u);
					if(DimVal.IsDimOf(arg2, Dim.identity) == false)
					{
						AppException.Raise("must be dimless", 2u);
					}
					int i;
					for(i = 0; i < num; i++)
					{
						array[i] = num2;
					}
				}
				else if(arg2 is MatVal)
				{
					// The vector must have exactly one entry per factor. Entries are read from its
					// storage starting at m_offset.
					MatVal MatVal = Utl.as_ivector(arg2, 2);
					if(DimVal.IsDimOf(arg2, Dim.identity) == false)
					{
						AppException.Raise("must be dimless", 2u);
					}
					if(MatVal.Rows != num)
					{
						AppException.Raise("wrong size vector", 2u);
					}
					int j;
					for(j = 0; j < num; j++)
					{
						array[j] = (int)MatVal.m_rarr[j + MatVal.m_offset];
					}
				}
				else
				{
					AppException.Raise("must be an integer or a vector", 2u);
				}
				DOE.Permutations permutations = new DOE.Permutations(num, array, keepOldOrder);
				permutations.getDesignMatrix(out result);
			}
			else
			{
				DOE.Permutations permutations2 = new DOE.Permutations(num, keepOldOrder);
				permutations2.getDesignMatrix(out result);
			}
			return result;
		}

		/// <summary>
		/// A string arg1 is a generator specification, and a second argument is then an error.
		/// Otherwise arg1 and arg2 are both positive dimensionless integers given to the numeric
		/// FractFact constructor.
		/// </summary>
		private static MatVal fractfact_(object arg1, object arg2, bool keepOldOrder)
		{
			MatVal result;
			if(arg1 is StrVal)
			{
				if(arg2 != null)
				{
					AppException.Raise("argument not allowed", 2u);
				}
				string @string = (arg1 as StrVal).m_string;
				if(@string.Equals(""))
				{
					AppException.Raise("invalid argument", 1u);
				}
				FractFact fractFact = new FractFact(@string, keepOldOrder);
				fractFact.getDesignMatrix(out result);
				return result;
			}
			int num = (int)Utl.as_pint(arg1, 1u, "must be positive integer or string");
			if(DimVal.IsDimOf(arg1, Dim.identity) == false)
			{
				AppException.Raise("must be dimless", 1u);
			}
			int num2 = (int)Utl.as_pint(arg2, 2u);
			if(DimVal.IsDimOf(arg2, Dim.identity) == false)
			{
				AppException.Raise("must be dimless", 2u);
			}
			FractFact fractFact2 = new FractFact(num, num2, keepOldOrder);
			MatVal MatVal;
			fractFact2.getDesignMatrix(out MatVal);
			return MatVal;
		}

		/// <summary>
		/// Folds a two-level fractional factorial over, doubling its runs. The original half goes
		/// in block 1 and the mirrored half in block 2. By default every factor is sign-flipped. A
		/// string in arg2 limits the flip to the named factors.
		/// </summary>
		public static MatVal foldover(object arg1, object arg2)
		{
			MatVal MatVal = Sixsigma.verify2LCodedDMatrix(arg1);
			int i = MatVal.Cols - 2;
			int num = MatVal.Rows - 1;
			// Here i is the factor count k and num is the run count n. num2 is p = log2(2^k/n),
			// the number of generators. For k=5 and n=8: d=4 and p=2.
			double d = Math.Pow(2.0, i) / num;
			double num2 = Math.Log(d) / Math.Log(2.0);
			// Shift binds looser than minus, so this is 1 << (k - floor(p)), and the next line
			// uses p rounded. Both are compared so that a p slightly off an integer through
			// floating error is still accepted. For k=5 and n=8 both give 8.
			int num3 = 1 << i - (int)num2;
			int num4 = 1 << i - (int)(num2 + 0.5);
			// p == 0 means n = 2^k, a full factorial, which is rejected. A run count that is not
			// 2^(k-p) is also rejected.
			if(num2 == 0.0 || (num != num3 && num != num4))
			{
				AppException.Raise("must be a fractional factorial design");
			}
			int[] array = Sixsigma.verifyBlocking(MatVal);
			if(array[0] != 1)
			{
				AppException.Raise("must be unblocked 2 level coded fractfact design");
			}
			// The output has 2n data rows plus one header row. (2*Rows - 1) = 2(n+1) - 1.
			MatVal MatVal2 = new MatVal(2 * MatVal.Rows - 1, MatVal.Cols);
			int j;
			for(j = 0; j < MatVal.Cols; j++)
			{
				MatVal2.SetAt(0, j, MatVal.GetAt(0, j));
			}
			// One sign multiplier per factor, all -1 by default, which mirrors every factor.
			int[] array2 = new int[MatVal.Cols - 2];
			for(int k = 0; k < MatVal.Cols - 2; k++)
			{
				array2[k] = -1;
			}
			if(arg2 != null) // dare la stringa delle colonne da flippare
			{
				if(!(arg2 is StrVal))
				{
					AppException.Raise("must be string", 2u);
				}
				string string1 = (arg2 as StrVal).m_string;
				if(string1.Equals(""))
				{
					AppException.Raise("invalid argument", 2u);
				}
				// Factor names may be separated by spaces, commas, tabs, colons or semicolons, and
				// they are upper-cased in place before lookup.
				string[] array3 = string1.Split(new char[]
				{
					' ',
					',',
					'\t',
					':',
					';'
				}, StringSplitOptions.RemoveEmptyEntries);
				int l = 0;
				string[] array4 = array3;
				for(int k = 0; k < array4.Length; k++)
				{
					string str = array4[k];
					array3[l++] = str.ToUpper();
				}
				Utils utils = new Utils();
				for(int k = 0; k < array3.Length; k++)
				{
					int[] array5;
					// Each name must resolve through getGenIndices to a single factor index below
					// k. A name listed twice just sets the same entry again.
					if(!utils.getGenIndices(array3[k], out array5) || array5.Length > 1 || array5[0] >= MatVal.Cols - 2)
					{
						AppException.Raise("invalid factor", 2u);
					}
					array2[array5[0]] = 1;
				}
				// Named factors were marked +1 and the rest left -1. Negating makes named factors
				// -1, so they are flipped, and the others +1, so they are copied. For example, "A"
				// flips only the first factor.
				for(int k = 0; k < MatVal.Cols - 2; k++)
				{
					array2[k] = -array2[k];
				}
			}
			// Writes directly into storage with Anr as the column stride. Column 0 numbers runs
			// 1..2n, and column 1 holds block 1 for the first half and block 2 for the second.
			for(int t = 1; t < MatVal.Rows; t++)
			{
				MatVal2.m_rarr[t] = t;
				MatVal2.m_rarr[t + num] = t + num;
				MatVal2.m_rarr[t + MatVal2.Anr] = 1.0;
				MatVal2.m_rarr[t + num + MatVal2.Anr] = 2.0;
			}
			// The first half copies the original factor values. The second half multiplies that
			// copy by the factor's sign. For example, +1 with multiplier -1 becomes -1.
			for(int k = 2; k < MatVal.Cols; k++)
			{
				for(int s = 1; s < MatVal.Rows; s++)
				{
					MatVal2.m_rarr[s + k * MatVal2.Anr] = MatVal.get_real(s, k);
					MatVal2.m_rarr[s + num + k * MatVal2.Anr] = array2[k - 2] * MatVal2.m_rarr[s + k * MatVal2.Anr];
				}
			}
			return MatVal2;
		}

		/// <summary>
		/// Returns the resolution of the design defined by a non-empty generator string as a
		/// NumVal.
		/// </summary>
		public static NumVal fractresoln(object arg1)
		{
			if(!(arg1 is StrVal))
			{
				AppException.Raise("must be string", 1u);
			}
			string @string = (arg1 as StrVal).m_string;
			if(@string.Equals(""))
			{
				AppException.Raise("invalid argument", 1u);
			}
			FractFact fractFact = new FractFact(@string, true);
			return new NumVal((double)fractFact.getResolution());
		}

		/// <summary>
		/// Returns the run count (nruns) of the design defined by a non-empty generator string.
		/// </summary>
		public static NumVal fractruns(object arg1)
		{
			if(!(arg1 is StrVal))
			{
				AppException.Raise("must be string", 1u);
			}
			string @string = (arg1 as StrVal).m_string;
			if(@string.Equals(""))
			{
				AppException.Raise("invalid argument", 1u);
			}
			FractFact fractFact = new FractFact(@string, true);
			return new NumVal((double)fractFact.nruns);
		}

		/// <summary>
		/// Builds one row per requested effect name, holding the name as typed and its aliasing
		/// string from the generator design. Names are split on the same separators as foldover and
		/// upper-cased only for the lookup. The optional arg3 must be a positive dimensionless
		/// integer, and when it is absent -1 is passed.
		/// </summary>
		public static MatVal fractalias(object arg1, object arg2, object arg3)
		{
			if(!(arg1 is StrVal))
			{
				AppException.Raise("must be string", 1u);
			}
			if(!(arg2 is StrVal))
			{
				AppException.Raise("must be string", 2u);
			}
			int num = 0;
			if(arg3 == null)
			{
				num = -1;
			}
			else if(arg3 is NumVal)
			{
				num = (int)Utl.as_pint(arg3, 3u);
				if(DimVal.IsDimOf(arg3, Dim.identity) == false)
				{
					AppException.Raise("must be dimless", 3u);
				}
			}
			else
			{
				AppException.Raise("invalid argument", 2u);
			}
			string @string = (arg1 as StrVal).m_string;
			if(@string.Equals(""))
			{
				AppException.Raise("invalid argument", 1u);
			}
			FractFact fractFact = new FractFact(@string, true);
			string string2 = (arg2 as StrVal).m_string;
			if(string2.Equals(""))
			{
				AppException.Raise("invalid argument", 2u);
			}
			string[] array = string2.Split(new char[]
			{
				' ',
				',',
				'\t',
				':',
				';'
			}, StringSplitOptions.RemoveEmptyEntries);
			MatVal MatVal = new MatVal(array.Length, 2);
			for(int i = 0; i < array.Length; i++)
			{
				string aliasing = fractFact.getAliasing(array[i].ToUpper(), num);
				MatVal.SetAt(i, 0, new StrVal(array[i]));
				MatVal.SetAt(i, 1, new StrVal(aliasing));
			}
			return MatVal;
		}

		/// <summary>
		/// Box-Behnken design for a positive dimensionless factor count. Any further checks are
		/// left to DOE.BoxBehnken.
		/// </summary>
		public static MatVal BoxBehnken(object arg1)
		{
			int num = (int)Utl.as_pint(arg1, 1u);
			if(DimVal.IsDimOf(arg1, Dim.identity) == false)
			{
				AppException.Raise("must be dimless", 1u);
			}
			DOE.BoxBehnken boxBehnken = new DOE.BoxBehnken(num);
			MatVal MatVal;
			boxBehnken.getDesignMatrix(out MatVal);
			return MatVal;
		}

		/// <summary>
		/// Central composite design for at least 2 factors. arg2 and arg3 must be both absent or
		/// both numbers. When both are absent the DOE.BoxWilson defaults apply. Otherwise arg2 is a
		/// positive integer and arg3 any real, both dimensionless.
		/// </summary>
		private static MatVal BoxWilson_(object arg1, object arg2, object arg3, bool keepOldOrder)
		{
			if(!(arg1 is NumVal))
			{
				AppException.Raise("must be positive integer", 1u);
			}
			int num = (int)Utl.as_pint(arg1, 1u);
			if(DimVal.IsDimOf(arg1, Dim.identity) == false)
			{
				AppException.Raise("must be dimless", 1u);
			}
			if(num < 2)
			{
				AppException.Raise("must have at least 2 factors", 1u);
			}
			MatVal result;
			if(arg2 == null && arg3 == null)
			{
				DOE.BoxWilson boxWilson = new DOE.BoxWilson(num, keepOldOrder);
				MatVal MatVal;
				boxWilson.getDesignMatrix(out MatVal);
				result = MatVal;
			}
			else
			{
				if(!(arg2 is NumVal) || !(arg3 is NumVal))
				{
					AppException.Raise("inconsistent arguments");
					result = null;
				}
				else
				{
					int num2 = (int)Utl.as_pint(arg2, 2u);
					if(DimVal.IsDimOf(arg2, Dim.identity) == false)
					{
						AppException.Raise("must be dimless", 2u);
					}
					double a = Utl.as_real(arg3, 3u);
					if(DimVal.IsDimOf(arg3, Dim.identity) == false)
					{
						AppException.Raise("must be dimless", 3u);
					}
					DOE.BoxWilson boxWilson2 = new DOE.BoxWilson(num, num2, a, keepOldOrder);
					MatVal MatVal;
					boxWilson2.getDesignMatrix(out MatVal);
					result = MatVal;
				}
			}
			return result;
		}

		/// <summary>
		/// Plackett-Burman design for a positive dimensionless integer. The empty MatVal created
		/// here is replaced by the out result.
		/// </summary>
		public static MatVal PlackettBurman(object arg1)
		{
			int num = (int)Utl.as_pint(arg1, 1u);
			if(DimVal.IsDimOf(arg1, Dim.identity) == false)
			{
				AppException.Raise("must be dimless", 1u);
			}
			MatVal MatVal = new MatVal();
			DOE.PlackettBurman plackettBurman = new DOE.PlackettBurman(num);
			plackettBurman.getDesignMatrix(out MatVal);
			return MatVal;
		}

		/// <summary>
		/// Returns the box-plot statistics matrix for real data, and mixed units are allowed.
		/// </summary>
		public static MatVal boxplot(object arg1)
		{
			Plots plots = new Plots();
			MatVal MatVal = Utl.as_matrix(arg1, 1);
			if(!MatVal.IsRealMatrixMixed) AppException.Raise("must be real", 1u);
			return plots.BoxPlot(MatVal);
		}
		/// <summary>
		/// Packages the transposed box-plot statistics with a label vector as a two-element result:
		/// labels first, numbers second. Each label comes from utils.icharMap, looked up by
		/// zero-based row index.
		/// </summary>
		public static MatVal boxplotgraph(object arg1)
		{
			Plots plots = new Plots();
			MatVal MatVal = Utl.as_matrix(arg1, 1);
			if(!MatVal.IsRealMatrixMixed) AppException.Raise("must be real");
			MatVal MatVal2 = plots.BoxPlot(MatVal);
			MatVal2 = MatVal2.Transpose();
			MatVal MatVal3 = new MatVal(MatVal2.Rows);
			Utils utils = new Utils();
			SortedDictionary<int, string> icharMap = utils.icharMap;
			for(int i = 0; i < MatVal2.Rows; i++) { MatVal3.SetLinear(i, new StrVal(icharMap[i])); }
			MatVal MatVal4 = new MatVal(2);
			MatVal4.SetLinear(0, MatVal3);
			MatVal4.SetLinear(1, MatVal2);
			return MatVal4;
		}
		/// <summary>
		/// Accepts only a four-column effects table whose column 3 header is "(+) - (-)". Returns a
		/// two-element vector holding column 0 and columns 1-2 of the data rows, with column 3 left
		/// out.
		/// </summary>
		public static MatVal effectsgraph(object arg1)
		{
			MatVal MatVal = Utl.as_matrix(arg1, 1);
			if(MatVal.Cols!=4) AppException.Raise("invalid argument", new uint[] { 1 });
			StrVal StrVal = (MatVal.GetAt(0, 3) as StrVal);
			if(StrVal == null || !StrVal.asString().Equals("(+) - (-)")) AppException.Raise("invalid argument", new uint[] { 1 });
			MatVal MatVal2 = MatVal.SubMatrix(1u, (uint)MatVal.Rows, 0u, 1u);
			MatVal MatVal3 = MatVal.SubMatrix(1u, (uint)MatVal.Rows, 1u, 3u);
			MatVal MatVal4 = new MatVal(2);
			MatVal4.SetLinear(0 , MatVal2);
			MatVal4.SetLinear(1 , MatVal3);
			return MatVal4;
		}
		/// <summary>
		/// Taguchi array from two positive dimensionless integers.
		/// </summary>
		public static MatVal Taguchi(object arg1, object arg2)
		{
			int num = (int)Utl.as_pint(arg1, 1);
			if(DimVal.IsDimOf(arg1, Dim.identity) == false)
			{
				AppException.Raise("must be dimless", 1u);
			}
			int num2 = (int)Utl.as_pint(arg2, 2);
			if(DimVal.IsDimOf(arg2, Dim.identity) == false)
			{
				AppException.Raise("must be dimless", 2u);
			}
			DOE.Taguchi taguchi = new DOE.Taguchi(num, num2);
			MatVal MatVal;
			taguchi.getDesignMatrix(out MatVal);
			return MatVal;
		}
		/// <summary>
		/// Mixed-level Taguchi array from four positive dimensionless integers, passed in order to
		/// the four-argument DOE.Taguchi constructor.
		/// </summary>
		public static MatVal MixedTaguchi(object arg1, object arg2, object arg3, object arg4)
		{
			int num = (int)Utl.as_pint(arg1, 1);
			if(DimVal.IsDimOf(arg1, Dim.identity) == false)
			{
				AppException.Raise("must be dimless", 1u);
			}
			int num2 = (int)Utl.as_pint(arg2, 2);
			if(DimVal.IsDimOf(arg2, Dim.identity) == false)
			{
				AppException.Raise("must be dimless", 2u);
			}
			int num3 = (int)Utl.as_pint(arg3, 3);
			if(DimVal.IsDimOf(arg3, Dim.identity) == false)
			{
				AppException.Raise("must be dimless", 3u);
			}
			int num4 = (int)Utl.as_pint(arg4, 4);
			if(DimVal.IsDimOf(arg4, Dim.identity) == false)
			{
				AppException.Raise("must be dimless", 4u);
			}
			DOE.Taguchi taguchi = new DOE.Taguchi(num, num2, num3, num4);
			MatVal MatVal;
			taguchi.getDesignMatrix(out MatVal);
			return MatVal;
		}
		/// <summary>
		/// Analysis of variance for a numeric design and a response matrix with one row per run and
		/// one column per replicate.
		/// </summary>
		public static MatVal Anova(object arg1, object arg2, object arg3)
		{
			MatVal MatVal = Sixsigma.verifyNumericDMatrixFormat(arg1);
			// Called only for its validation; the block counts it returns are not used here.
			Sixsigma.verifyBlocking(MatVal);
			// Unlike the format check, which only covers run and block columns, this requires
			// every data cell, factor columns included, to be dimensionless.
			MatVal MatVal2 = MatVal.SubMatrix(1, (uint)MatVal.Rows, 0, (uint)MatVal.Cols);
			if(MatVal2.IsDimless == false)
			{
				AppException.Raise("must be dimless", 1u);
			}
			MatVal MatVal3 = Utl.as_rmatrix(arg2, 2);
			if(MatVal3.IsUniformScalar == false)
			{
				AppException.Raise("must be of uniform dimension", 2u);
			}
			if(MatVal3.Rows!=MatVal.Rows-1)
			{
				AppException.Raise("invalid matrix size", new uint[] { 2 });
			}
			// Replicate columns are required; a single response column raises here.
			if(MatVal3.Cols<2)
			{
				AppException.Raise("at least 2 replicas are required to compute Anova", 2u);
			}
			DOE.Anova anova = new DOE.Anova(MatVal, MatVal3);
			MatVal MatVal4 = null;
			// No third argument passes -1 as the interaction order. A number passes that order,
			// and a non-empty string passes a term specification.
			if(arg3 == null)
			{
				anova.anovaTable(out MatVal4, -1);
			}
			else if(arg3 is NumVal)
			{
				int interactionOrder = (int)Utl.as_pint(arg3, 3u);
				if(DimVal.IsDimOf(arg3, Dim.identity) == false)
				{
					AppException.Raise("must be dimless", 3u);
				}
				anova.anovaTable(out MatVal4, interactionOrder);
			}
			else if(arg3 is StrVal)
			{
				string @string = (arg3 as StrVal).m_string;
				if(@string.Equals(""))
				{
					AppException.Raise("invalid argument", 3u);
				}
				anova.anovaTable(out MatVal4, @string);
			}
			else if(arg3 != null)
			{
				AppException.Raise("invalid argument", 3u);
			}
			return MatVal4;
		}
		/// <summary>
		/// Effects table for a -1/+1 coded design. Y must be real with one dimension across its
		/// non-NaN cells and one row per run. Its column count is not checked. The third argument
		/// is dispatched as in Anova.
		/// </summary>
		public static MatVal QuickScreen(object arg1, object arg2, object arg3)
		{
			MatVal MatVal = Sixsigma.verify2LCodedDMatrix(arg1);
			Sixsigma.verifyBlocking(MatVal);
			MatVal MatVal2 = Utl.as_matrix(arg2, 2u);
			if(!MatVal2.IsRealMatrixMixed) AppException.Raise("must be real", 2u);
			// This call also stamps the common dimension onto MatVal2 before DOE.Effects sees it.
			if(Sixsigma.is_Y_UniformScalar(MatVal2) == false) {
				AppException.Raise("must be of uniform dimension", 2u);
			}
			if(MatVal2.Rows!=MatVal.Rows-1) AppException.Raise("invalid matrix size", 2u);
			DOE.Effects effects = new DOE.Effects(MatVal, MatVal2);
			MatVal MatVal4 = null;
			if(arg3 == null)
			{
				effects.effectsTable(out MatVal4, -1);
			}
			else if(arg3 is NumVal)
			{
				int num = (int)Utl.as_pint(arg3, 3u);
				if(DimVal.IsDimOf(arg3, Dim.identity) == false)
				{
					AppException.Raise("must be dimless", 3u);
				}
				effects.effectsTable(out MatVal4, num);
			}
			else if(arg3 is StrVal)
			{
				string @string = (arg3 as StrVal).m_string;
				if(@string.Equals(""))
				{
					AppException.Raise("invalid argument", 3u);
				}
				effects.effectsTable(out MatVal4, @string);
			}
			else if(arg3 != null)
			{
				AppException.Raise("invalid argument", 3u);
			}
			return MatVal4;
		}
		/// <summary>
		/// Like QuickScreen, but it accepts text or numeric factor levels through the general
		/// format check. It returns get_general_effect directly, using order 1 when no third
		/// argument is given.
		/// </summary>
		public static MatVal Effects(object arg1, object arg2, object arg3)
		{
			MatVal MatVal = Sixsigma.verifyGeneralDMatrixFormat(arg1);
			Sixsigma.verifyBlocking(MatVal);
			MatVal MatVal2 = Utl.as_matrix(arg2, 2u);
			if(!MatVal2.IsRealMatrixMixed) AppException.Raise("must be real", 2u);
			if(Sixsigma.is_Y_UniformScalar(MatVal2) == false) AppException.Raise("must be of uniform dimension", 2u);
			if(MatVal2.Rows!=MatVal.Rows-1) AppException.Raise("invalid matrix size", 2u);
			DOE.Effects effects = new DOE.Effects(MatVal, MatVal2);
			if(arg3 == null) return effects.get_general_effect(1);
			if(arg3 is NumVal)
			{
				int num = (int)Utl.as_pint(arg3, 3u);
				if(DimVal.IsDimOf(arg3, Dim.identity) == false)
				{
					AppException.Raise("must be dimless", 3u);
				}
				return effects.get_general_effect(num);
			}
			if(arg3 is StrVal)
			{
				string @string = (arg3 as StrVal).m_string;
				if(@string.Equals(""))
				{
					AppException.Raise("invalid argument", 3u);
				}
				return effects.get_general_effect(@string);
			}
			if(arg3 != null)
			{
				AppException.Raise("invalid argument", 3u);
			}
			return null;
		}
		/// <summary>
		/// Signature for the one-argument evaluator that Polyfit and PolyLMfit wrap as a callable
		/// Function.
		/// </summary>
		public delegate NumVal polyfit_del(object arg);
		/// <summary>
		/// Fits a least-squares polynomial and returns it as a callable function. X is either a
		/// design matrix, detected by a string in cell (0,0) and then fully format-checked, or a
		/// plain real matrix with one unit per column. Y must be real with a common dimension. A
		/// number in arg3 fits a full polynomial of that order, and a matrix or string gives user
		/// terms. Scaling is always enabled here.
		/// </summary>
		public static Function Polyfit(double tol, object arg1, object arg2, object arg3)
		{

			MatVal MatVal = Utl.as_matrix(arg1);
			StrVal StrVal = MatVal.GetAt(0, 0) as StrVal;
			if(StrVal!=null)
				MatVal = Sixsigma.verifyNumericDMatrixFormat(arg1);
			else {
				if(!MatVal.IsRealMatrixMixed) AppException.Raise("must be real", new uint[] { 1 });
				for(int c=0;c<MatVal.Cols;c++)
					if(!MatVal.Column(c).IsUniformScalar) AppException.Raise("mixed units in column", 1);
			} 
			MatVal MatVal2 = Utl.as_matrix(arg2, 2);
			if(!MatVal2.IsRealMatrixMixed) AppException.Raise("must be real", 2);
			if(Sixsigma.is_Y_UniformScalar(MatVal2) == false) {
				AppException.Raise("must be of uniform dimension");
			}
			DOE.Polyfit polyfit=new DOE.Polyfit(MatVal,MatVal2);
			polyfit.scaling = true;
			int order; string s;
			if(arg3 is NumVal) { 
				order = (int)Utl.as_pint(arg3, 3);
				if(!DimVal.IsDimOf(arg3, Dim.identity))	AppException.Raise("must be dimless", 3);
				polyfit.fitfull(order,DOE.Polyfit.m_fittype.LS); }
			else if(arg3 is MatVal) polyfit.fituser(arg3 as MatVal,DOE.Polyfit.m_fittype.LS);
			else if(arg3 is StrVal) {
				s=(arg3 as StrVal).m_string;
				if(s.Equals("")) AppException.Raise("invalid argument", 3);
				polyfit.fituser(s,DOE.Polyfit.m_fittype.LS); }
			else AppException.Raise("invalid argument", 3u);
			// polyfit.evalPoly is bound to the fitted instance, so the returned function keeps
			// that fit alive.
			Sixsigma.polyfit_del polyfit_del = new Sixsigma.polyfit_del(polyfit.evalPoly);
			DelegateFunction delegateFunction = DelegateFunction.make(polyfit_del, 1);
			return delegateFunction;
		}

		/// <summary>
		/// Same input checks and model choice as Polyfit, but scaling is enabled only for the
		/// order-based full fit. Returns fit statistics at confidence level p instead of a
		/// function.
		/// </summary>
		public static MatVal Polyfitc(double tol, object arg1, object arg2, object arg3, object arg4)
		{
			MatVal MatVal = Utl.as_matrix(arg1);
			StrVal StrVal = MatVal.GetAt(0, 0) as StrVal;
			if(StrVal != null) MatVal = Sixsigma.verifyNumericDMatrixFormat(arg1);
			else {
				if(!MatVal.IsRealMatrixMixed) AppException.Raise("must be real", 1);
				for(int c = 0; c < MatVal.Cols; c++)
					if(!MatVal.Column(c).IsUniformScalar) AppException.Raise("mixed units in column", 1);
			} 
			MatVal MatVal2 = Utl.as_matrix(arg2, 2);
			if(!MatVal2.IsRealMatrixMixed) AppException.Raise("must be real", 2);
			if(Sixsigma.is_Y_UniformScalar(MatVal2) == false) {
				AppException.Raise("must be of uniform dimension");
			}
			DOE.Polyfit polyfit = new DOE.Polyfit(MatVal, MatVal2);
			int order; string s;
			if(arg3 is NumVal) { 
				polyfit.scaling = true;
				order = (int)Utl.as_pint(arg3, 3);
				if(!DimVal.IsDimOf(arg3, Dim.identity))	AppException.Raise("must be dimless", 3);
				polyfit.fitfull(order, DOE.Polyfit.m_fittype.LS);
			}
			else if(arg3 is MatVal) {
				polyfit.scaling = false;
				polyfit.fituser(arg3 as MatVal,DOE.Polyfit.m_fittype.LS);
			}
			else if(arg3 is StrVal) {
				polyfit.scaling = false;
				s = (arg3 as StrVal).m_string;
				if(s.Equals("")) AppException.Raise("invalid argument", 3);
				polyfit.fituser(s,DOE.Polyfit.m_fittype.LS);
			}
			else AppException.Raise("invalid argument", 3);
			// Defaults to 0.95 when no fourth argument is given; otherwise Utl.as_preal converts
			// and checks it.
			double p = 0.95; // in arg4 possiamo passare il confidence level richiesto nell'analisi
			if(arg4 != null) p = Utl.as_preal(arg4, 4, "this value must be a real between 0 and 1");
			return polyfit.getFitStatistics(p, true);
		}
		/// <summary>
		/// Identical to Polyfitc except that false is passed as the second argument of
		/// getFitStatistics.
		/// </summary>
		public static MatVal PolyfitStat(double tol, object arg1, object arg2, object arg3, object arg4)
		{
			MatVal MatVal = Utl.as_matrix(arg1);
			StrVal StrVal = MatVal.GetAt(0, 0) as StrVal;
			if(StrVal != null) MatVal = Sixsigma.verifyNumericDMatrixFormat(arg1);
			else {
				if(!MatVal.IsRealMatrixMixed) AppException.Raise("must be real", new uint[] { 1 });
				for(int c = 0; c < MatVal.Cols; c++)
					if(!MatVal.Column(c).IsUniformScalar) AppException.Raise("mixed units in column", 1);
			} 
			MatVal MatVal2 = Utl.as_matrix(arg2, 2);
			if(!MatVal2.IsRealMatrixMixed) AppException.Raise("must be real", 2);
			if(Sixsigma.is_Y_UniformScalar(MatVal2) == false) {
				AppException.Raise("must be of uniform dimension");
			}
			DOE.Polyfit polyfit = new DOE.Polyfit(MatVal, MatVal2);
			int order; string s;
			if(arg3 is NumVal) { 
				polyfit.scaling = true;
				order = (int)Utl.as_pint(arg3, 3);
				if(!DimVal.IsDimOf(arg3, Dim.identity))	AppException.Raise("must be dimless", 3);
				polyfit.fitfull(order,DOE.Polyfit.m_fittype.LS);
			}
			else if(arg3 is MatVal) {
				polyfit.scaling = false;
				polyfit.fituser(arg3 as MatVal,DOE.Polyfit.m_fittype.LS);
			}
			else if(arg3 is StrVal) {
				polyfit.scaling = false;
				s = (arg3 as StrVal).m_string;
				if(s.Equals("")) AppException.Raise("invalid argument", 3);
				polyfit.fituser(s,DOE.Polyfit.m_fittype.LS);
			}
			else AppException.Raise("invalid argument", 3u);

			double p = 0.95; // in arg4 possiamo passare il confidence level richiesto nell'analisi
			if(arg4 != null) p = Utl.as_preal(arg4, 4, "this value must be a real between 0 and 1");
			return polyfit.getFitStatistics(p, false);
		}
		/// <summary>
		/// Fits the user model in arg3 with the LM fit type, unscaled, and returns the evaluator as
		/// a function. Only Y is checked for a common dimension. X and the model matrix are just
		/// converted to matrices.
		/// </summary>
		public static Function PolyLMfit(double tol, object arg1, object arg2, object arg3)
		{
			MatVal MatVal = Utl.as_matrix(arg1, 1);
			MatVal MatVal2 = Utl.as_matrix(arg2, 2);
			MatVal MatVal3 = Utl.as_matrix(arg3, 3);
			if(Sixsigma.is_Y_UniformScalar(MatVal2) == false)
			{
				AppException.Raise("must be of uniform dimension", 2);
			}
			DOE.Polyfit polyfit = new DOE.Polyfit(MatVal, MatVal2);
			polyfit.scaling = false;
			polyfit.fituser(MatVal3, DOE.Polyfit.m_fittype.LM);
			Sixsigma.polyfit_del polyfit_del = new Sixsigma.polyfit_del(polyfit.evalPoly);
			DelegateFunction delegateFunction = DelegateFunction.make(polyfit_del, 1);
			return delegateFunction;
		}

		/// <summary>
		/// Same LM fit as PolyLMfit, but hands the caller's tol to the fitter and returns the
		/// fitter's polyMat matrix instead of a function.
		/// </summary>
		public static MatVal PolyLMfitc(double tol, object arg1, object arg2, object arg3)
		{
			MatVal MatVal = Utl.as_matrix(arg1, 1);
			MatVal MatVal2 = Utl.as_matrix(arg2, 2);
			MatVal MatVal3 = Utl.as_matrix(arg3, 3);
			if(Sixsigma.is_Y_UniformScalar(MatVal2) == false)
			{
				AppException.Raise("must be of uniform dimension", 2);
			}
			DOE.Polyfit polyfit = new DOE.Polyfit(MatVal, MatVal2);
			polyfit.scaling = false;
			polyfit.tol = tol;
			polyfit.fituser(MatVal3, DOE.Polyfit.m_fittype.LM);
			return polyfit.polyMat;
		}

		/// <summary>
		/// Checks X as in Polyfit, Y for realness and a common dimension, arg3 for realness and
		/// arg4 for being a Function. Then it passes arg3, the function and tol to
		/// DOE.Polyfit.Multidfit.
		/// </summary>
		public static MatVal Multidfit(double tol, object arg1, object arg2, object arg3, object arg4)
		{
			// arg1: 6sigma.matrix

			MatVal MatVal = Utl.as_matrix(arg1);
			StrVal StrVal = MatVal.GetAt(0, 0) as StrVal;
			if(StrVal != null) MatVal = Sixsigma.verifyNumericDMatrixFormat(arg1);
			else {
				if(!MatVal.IsRealMatrixMixed) AppException.Raise("must be real", new uint[] { 1 });
				for(int c = 0; c < MatVal.Cols; c++)
					if(!MatVal.Column(c).IsUniformScalar) AppException.Raise("mixed units in column", 1);
			} 
			MatVal MatVal2 = Utl.as_matrix(arg2, 2);
			if(!MatVal2.IsRealMatrixMixed) AppException.Raise("must be real", 2);
			if(Sixsigma.is_Y_UniformScalar(MatVal2) == false) AppException.Raise("must be of uniform dimension");
			MatVal MatVal3 = Utl.as_matrix(arg3, 3);
			if(!MatVal3.IsRealMatrixMixed) AppException.Raise("must be real", 3);
			Function function = arg4 as Function;
			if(function == null) AppException.Raise("must be function", 4);
			DOE.Polyfit polyfit = new DOE.Polyfit(MatVal, MatVal2);
			polyfit.tol = tol;
			return polyfit.Multidfit(MatVal3, function);
		}

		/// <summary>
		/// Runs DOE.MonteCarlo with a function, a positive dimensionless integer and a real
		/// three-column matrix, and returns Sample_().
		/// </summary>
		public static MatVal MonteCarlo(object arg1, object arg2, object arg3, object arg4, object arg5)
		{
			Function function = arg1 as Function;
			if(function == null) AppException.Raise("must be function", 1u);
			int num = (int)Utl.as_pint(arg2, 2u);
			if(DimVal.IsDimOf(arg2, Dim.identity) == false)
			{
				AppException.Raise("must be dimless", 2u);
			}
			MatVal MatVal = Utl.as_matrix(arg3, 3u);
			if(MatVal.HasImag)
			{
				AppException.Raise("must be real", 3u);
			}
			if(MatVal.Cols!=3) { AppException.Raise("array must have three columns", 3u); } 
			DOE.MonteCarlo monteCarlo=null;
			// The constructor overload depends on which optional matrices are present: neither,
			// only arg4, or otherwise both arg4 and arg5.
			if(arg4 == null && arg5==null) monteCarlo = new DOE.MonteCarlo(function, num, MatVal);
			else if(arg4 != null && arg5==null) monteCarlo = new DOE.MonteCarlo(function, num, MatVal, Utl.as_matrix(arg4, 4));
			else monteCarlo = new DOE.MonteCarlo(function, num, MatVal, Utl.as_matrix(arg4, 4), Utl.as_matrix(arg5, 5));
			return monteCarlo.Sample_();
		}
		/// <summary>
		/// Splits an unblocked -1/+1 coded design into blocks. A positive integer or a non-empty
		/// string in arg2 selects the blocking.
		/// </summary>
		public static MatVal Block(object arg1, object arg2)
		{
			MatVal MatVal = Sixsigma.verify2LCodedDMatrix(arg1);
			int[] array = Sixsigma.verifyBlocking(MatVal);
			if(array[0] != 1)
			{
				AppException.Raise("must be unblocked 2 level coded fact/fractfact design", 1u);
			}
			// Copies only the factor data, without header, run and block columns, into a
			// runs-by-factors array.
			double[,] array2 = new double[MatVal.Rows - 1, MatVal.Cols - 2];
			int i;
			for(i = 2; i < MatVal.Cols; i++)
			{
				int j;
				for(j = 1; j < MatVal.Rows; j++)
				{
					// Column-major index: column i starts at i*Anr, shifted by the row and the
					// matrix Offset.
					int num = i * MatVal.Anr + j + MatVal.Offset;
					array2[j - 1, i - 2] = MatVal.m_rarr[num];
				}
			}
			MatVal result;
			if(arg2 is NumVal)
			{
				int num2 = (int)Utl.as_pint(arg2, 2u);
				if(DimVal.IsDimOf(arg2, Dim.identity) == false)
				{
					AppException.Raise("must be dimless", 2u);
				}
				DOE.Blocking blocking = new DOE.Blocking(array2, num2);
				MatVal MatVal2;
				blocking.getBlockMatrix(out MatVal2);
				result = MatVal2;
			}
			else
			{
				if(arg2 is StrVal)
				{
					string @string = (arg2 as StrVal).m_string;
					if(@string.Equals(""))
					{
						AppException.Raise("invalid argument", 2u);
					}
					DOE.Blocking blocking2 = new DOE.Blocking(array2, @string);
					MatVal MatVal2;
					blocking2.getBlockMatrix(out MatVal2);
					result = MatVal2;
				}
				else
				{
					AppException.Raise("invalid argument", 2u);
					result = null;
				}
			}
			return result;
		}
		/// <summary>
		/// Converts coded levels to real values using the labels in a numeric design matrix. The
		/// copied arg2 must have at least one row per factor (Cols - 2).
		/// </summary>
		public static MatVal DoeLabel(object arg1, object arg2)
		{
			MatVal MatVal = Sixsigma.verifyNumericDMatrixFormat(arg1);
			MatVal MatVal2 = new MatVal(Utl.as_matrix(arg2, 2u));
			if(MatVal2.Rows < MatVal.Cols - 2)
			{
				AppException.Raise("invalid matrix size", 2u);
			}
			DOE.DoeLabel doeLabel = new DOE.DoeLabel(MatVal);
			return doeLabel.coded2Real(MatVal2);
		}
		/// <summary>
		/// Builds a Pareto chart from a real two-column matrix. The second column is run through
		/// Utl.as_rmatrix and must have one uniform dimension or none. The whole matrix is then
		/// passed to ParetoPlot.
		/// </summary>
		public static MatVal Pareto(object arg1)
		{
			MatVal MatVal = new MatVal(Utl.as_matrix(arg1, 1u));
			if(MatVal.HasImag)
			{
				AppException.Raise("must be real", 1u);
			}
			if(MatVal.Cols != 2)
			{
				AppException.Raise("must be matrix of 2 columns", 2u);
			}
			MatVal MatVal2 = Utl.as_rmatrix(MatVal.Column(1), 1, "values in 2nd column must be positive");
			if(MatVal2.IsUniformScalar == false)
			{
				AppException.Raise("data must be dimless or uniform", 1u);
			}
			Plots plots = new Plots();
			return plots.ParetoPlot(MatVal);
		}
		/// <summary>
		/// The fullfact, fractfact and BoxWilson wrapper pairs differ only in the order flag given
		/// to the shared builder: names without a 2 pass false, names ending in 2 pass true.
		/// </summary>
		public static MatVal fullfact(object arg1, object arg2)
		{
			return Sixsigma.fullfact_(arg1, arg2, false);
		}
		public static MatVal fullfact2(object arg1, object arg2)
		{
			return Sixsigma.fullfact_(arg1, arg2, true);
		}
		public static MatVal fractfact(object arg1, object arg2)
		{
			return Sixsigma.fractfact_(arg1, arg2, false);
		}
		public static MatVal fractfact2(object arg1, object arg2)
		{
			return Sixsigma.fractfact_(arg1, arg2, true);
		}
		public static MatVal BoxWilson(object arg1, object arg2, object arg3, bool keepOldOrder)
		{
			return Sixsigma.BoxWilson_(arg1, arg2, arg3, false);
		}
		public static MatVal BoxWilson2(object arg1, object arg2, object arg3, bool keepOldOrder)
		{
			return Sixsigma.BoxWilson_(arg1, arg2, arg3, true);
		}
	}
}
