/*
 * Classifies a plot expression into a plot type at construction, then samples it into x, y and z
 * data when eval_3d_plot is called. The expression can be a function, a matrix, or a function
 * applied to arguments in which up to two range values pick the sampled parameters. The
 * constructor normalizes the limits and grid arguments, records which argument slots hold ranges,
 * and calls verifyExpression, which probes the function at sample points to set m_plotType and
 * fills in default ranges where none were given. eval_3d_plot then dispatches on m_plotType to a
 * generator that writes each sample into the shared m_param slots, calls the function and hands
 * the X, Y, Z matrices to packResult. The returned 4-element vector holds the type code, the
 * {X,Y,Z} data, the six limits and the constrained flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using Mpl.Run;
using Lorrevex;
using ElvenoMatrix = EfiMatrix;

namespace Efi
{
	public class Plot3D
	{
		/// <summary>
		/// The negative values are intermediate kinds set by verifyExpression for range-driven
		/// functions; eval_3d_plot turns them into PARAM_CURVE or EXPLICIT_SURFACE before building
		/// the result, so the returned type code is one of the non-negative values.
		/// </summary>
		private enum PlotType
		{
			FUN_OF_XY = -2,
			FUN_OF_X = -1,
			PARAM_CURVE = 0,
			PARAM_SURFACE = 1,
			EXPLICIT_SURFACE = 2,
			MAT_VAL_DATA = 3,
			SCATTERED_DATA = 4,
			CREATE_DATA = 5,
			PARAM_MAP = 6
		}

		// Relative position of the sample point used to test a function
		private const double SAMPLE_FRACTION = 0.4487989505128276;

		/// <summary>
		/// The function being sampled; verifyExpression, testMatrixData (via VectorFunction) and
		/// explicitSurface (via inverse_scale_function) may each replace it.
		/// </summary>
		protected Function m_F;
		protected Dim m_Fdim;

		// Data return values
		protected MatVal m_mdata = null;
		/// <summary>
		/// Three-element vector of the X, Y and Z matrices produced by the last generator.
		/// </summary>
		protected MatVal m_data = null;
		/// <summary>
		/// Six entries: xmin, xmax, ymin, ymax, zmin, zmax. The first four may come from the caller
		/// and act as sample bounds; setLimits overwrites pairs from the generated data.
		/// </summary>
		protected MatVal m_limits = null;
		/// <summary>
		/// Two grid counts, used only by explicitSurface; NaN entries fall back to m_gridNDefault.
		/// </summary>
		protected MatVal m_gridn = null;
		protected object m_scale;
		protected object m_expr;
		/// <summary>
		/// Positions in m_param of the ranges: entry 0 is the slot for m_u samples, entry 1 the
		/// slot for m_v samples.
		/// </summary>
		protected ArrayList m_rngIdx;
		protected RngVal m_u = null;
		protected RngVal m_v = null;
		protected object[] m_param = null;  // function arguments, when applied
		/// <summary>
		/// Holds a PlotType as int; -100 means not yet classified, and eval_3d_plot raises on it.
		/// </summary>
		protected int m_plotType;
		/// <summary>
		/// Offset added to row and column indexes when a plain matrix is mapped to x and y
		/// coordinates.
		/// </summary>
		protected int m_origin;
		/// <summary>
		/// 0 or 1, copied into slot 3 of the result; set to 1 for data types and for one-range
		/// curves.
		/// </summary>
		int m_fullyConstrained;

		// Constants
		protected int m_gridNDefault;       // number of grid points, in each direction
		protected double m_rangeIncDefault; // step of the default parameter range
		protected double m_limitMaxDefault; // default limit range
		protected double m_limitMinDefault;

		/// <summary>
		/// The steps run in this order because verifyExpression reads m_limits for its sample
		/// points and m_rangeIncDefault for default ranges, both of which must already be set.
		/// </summary>
		public Plot3D(int origin, object exp, object scale, object limits_, object gridn, object[] param)
		{
			// Set up data
			m_origin = origin;
			m_expr = exp;
			m_F = exp as Function;
			m_mdata = null;
			m_scale = scale;
			m_fullyConstrained = 0;
			m_limitMaxDefault = 10.0;
			m_limitMinDefault = -10.0;
			m_gridNDefault = 41;

			// Special processing of limits argument
			if(limits_ != null)
			{
				// limits_ can be any length; extract first 4 components if they exist
				MatVal l = Utl.as_rvector(limits_, 3);
				// Fewer than four entries is an error. With four or five entries only the first
				// four are copied into a fresh six-entry vector, so a fifth value is dropped; six
				// or more entries are used as given.
				if(l.Rows < 4)
				{
					AppException.Raise("plot3D invalid limits vector", 3);
				}
				if(l.Rows < 6)
				{
					m_limits = new MatVal(6);
					m_limits.set(0, l.get(0));
					m_limits.set(1, l.get(1));
					m_limits.set(2, l.get(2));
					m_limits.set(3, l.get(3));
				}
				else
					m_limits = l;
			}
			else
			{
				m_limits = new MatVal(6);
				m_limits.set(0, m_limitMinDefault);
				m_limits.set(1, m_limitMaxDefault);
				m_limits.set(2, m_limitMinDefault);
				m_limits.set(3, m_limitMaxDefault);
			}
			// Gridn is now generic.  It only gets used when a function with a
			// 2-Dimensional domain is specified

			// Special processing of gridn argument
			m_gridn = null;
			if(gridn != null)
			{
				// The grid vector must have exactly two entries. The first entry that is not NaN
				// becomes m_gridNDefault; if both are NaN the default of 41 stays. A resulting
				// count of 1 or less is rejected.
				m_gridn = Utl.as_ivector(gridn, 4);
				if(m_gridn.Rows != 2)
				{
					AppException.Raise("plot3D invalid grid vector", 4);
				}
				double dga = m_gridn.get_real_mixed(0);
				if(Double.IsNaN(dga))
				{
					dga = m_gridn.get_real_mixed(1);
					if(!Double.IsNaN(dga))
					{
						m_gridNDefault = (int)dga;
					}
				}
				else
					m_gridNDefault = (int)dga;

				if(m_gridNDefault <= 1)
				{
					AppException.Raise("plot3D invalid grid vector", 4);
				}
			}
			else
			{
				m_gridn = new MatVal(2);
				m_gridn.set(0, (double)m_gridNDefault);
				m_gridn.set(1, (double)m_gridNDefault);
			}

			// Compute default range size
			m_rangeIncDefault = (m_limitMaxDefault - m_limitMinDefault)/(m_gridNDefault - 1);

			m_Fdim = Dim.identity;
			m_plotType = -100;
			m_u = null;
			m_v = null;
			m_param = null;
			m_rngIdx = new ArrayList(2);
			// Keep m_param because we can pass it into the Function
			// calls
			if(param != null)
			{
				m_param = param;
				int range_args = 0;
				// The first RngVal found becomes m_u and the second m_v, and each one's argument
				// index is recorded in m_rngIdx. A third range raises.
				for(int i = 0; i < param.Length; i++)
				{
					if(param[i] is RngVal)
					{
						if(range_args == 0)
						{
							m_u = param[i] as RngVal;
						}
						else
						{
							m_v = param[i] as RngVal;
						}
						m_rngIdx.Add(i);
						range_args++;
					}
					if(range_args > 2)
					{
						AppException.Raise("plot3D more than 2 ranges found", 1);
					}
				}
			}
			verifyExpression();
		}

		// =============================================================

		private void verifyExpression()
		{
			// With no arguments the expression itself is classified: a function by probing it, a
			// matrix by its shape.
			if(m_param == null || m_param.Length == 0)
			{
				if(m_expr is Function)
				{
					m_F = m_expr as Function;
					testSimpleFunction();
				}
				else if(m_expr is MatVal)
				{
					m_mdata = m_expr as MatVal;
					testMatrixData();
				}
				else
				{
					AppException.Raise("plot3D unsupported data format", 1);
				}
			}
			// Apply Expression to determine the data type
			// Param is only needed when we are sampling at particular values
			else
			{
				// No range arguments
				if(m_rngIdx.Count == 0)
				{
					// Without ranges the function is applied once to the given arguments, and its
					// result (a function or a matrix) is then classified as if it had been passed
					// directly.
					object o = null;
					try
					{
						o = (m_expr as Function).Apply(m_param);
					}
					catch(Exception ex)
					{
						// An AppException raised by the call is wrapped with its Handle kept; any
						// other exception goes through Raise with the original as inner exception.
						if(ex is AppException ex2)
						{
							throw new AppException("plot3D encountered error while evaluating function", ex, UInt32.MaxValue, ex2.Handle);
						}
						AppException.Raise("plot3D encountered error while evaluating function", ex);
					}
					if(o is Function)
					{
						m_F = o as Function;
						testSimpleFunction();
					}
					else if(o is MatVal)
					{
						m_mdata = o as MatVal;
						testMatrixData();
					}
					else
					{
						AppException.Raise("plot3D unsupported data format", 1);
					}
				}
				else
				// range params inside Param get changed to sampling values
				{
					// Replace m_param entry corresponding to .m_u.
					m_param[(int)m_rngIdx[0]] = m_u.range_get(0);

					// Each range slot in m_param now holds the range's first sample so that the
					// function can be test-applied. The generators later overwrite these same
					// slots with every sample.
					if(m_rngIdx.Count == 2)
					{
						// replace m_param entry corresponding to .m_v
						m_param[(int)m_rngIdx[1]] = m_v.range_get(0);
						m_fullyConstrained = 1;
					}
					m_F = m_expr as Function;   // reissue for non-nested f(x,y) case
					if(m_F == null)
					{
						AppException.Raise("plot3D unsupported parametric data", 1);
					}

					// Evaluate the function at the first sample of each range to determine the kind of result

					object o = null;
					try
					{
						o = (m_expr as Function).Apply(m_param);
					}
					catch(Exception)
					{
						AppException.Raise("plot3D encountered error while evaluating function", 1);
					}
					// A scalar result with two ranges means z = f(u,v); with one range it is a
					// curve over x, which is fully constrained.
					if(o is NumVal)
					{
						if(m_rngIdx.Count == 2)
						{
							m_plotType = (int)PlotType.FUN_OF_XY;
						}
						else
						{
							m_plotType = (int)PlotType.FUN_OF_X;
							m_fullyConstrained = 1;
						}
					}
					else if(o is MatVal)
					{
						// A vector result with one range is a parametric curve; with two ranges it
						// is a parametric surface.
						MatVal m = o as MatVal;
						if(m.Cols != 1 && m.Rows != 3)
						{
							AppException.Raise("plot3D unsupported parametric data", 1);
						}
						if(!m.IsUniformScalar)
						{
							AppException.Raise("plot3D non uniform data", 1);
						}
						if(m_rngIdx.Count == 1)
						{
							m_plotType = (int)PlotType.PARAM_CURVE;
							m_fullyConstrained = 1;
						}
						else
						{
							m_plotType = (int)PlotType.PARAM_SURFACE;
						}
					}
					else if(o is Function)
					{
						// this should only happen in the remaining one-Dim range case
						if(m_rngIdx.Count == 2)
						{
							AppException.Raise("plot3D unsupported parametric data", 1);
						}
						if(m_F.Purity > 1)
						{
							AppException.Raise("plot3D unsupported parametric data", 1);
						}

						// One range was given and the call returned another function of one
						// argument. Probing that function at SAMPLE_FRACTION chooses the type: a
						// scalar gives FUN_OF_XY and a 3-element column gives PARAM_SURFACE.
						object o2 = null;
						try
						{
							// try with actual sampling point
							o2 = (o as Function).Apply1(new NumVal(SAMPLE_FRACTION));
						}
						catch(Exception)
						{
							AppException.Raise("plot3D encountered error while evaluating function", 1);
						}
						if(o2 is NumVal)
						{
							m_plotType = (int)PlotType.FUN_OF_XY;
						}
						else if(o2 is MatVal)
						{
							// Test the returned value for validity (must be a 3 element vector)
							MatVal r2 = o2 as MatVal;
							if(r2 == null || r2.Cols != 1 || r2.Rows != 3)
							{
								AppException.Raise("plot3D function must return scalar or 3 element vector", 1);
							}
							m_plotType = (int)PlotType.PARAM_SURFACE;
						}
						else
						{
							AppException.Raise("plot3D unsupported parametric data", 1);
						}
						// The second parameter gets the default range
						m_v = RngVal.Range(m_limitMinDefault, m_limitMinDefault + m_rangeIncDefault, m_limitMaxDefault, Dim.identity);
						// m_param grows by one slot, and that slot's index becomes the second
						// range index, so the generators write the default v samples into it.
						object[] mv = new object[m_param.Length + 1];
						m_param.CopyTo(mv, 0);
						m_param = mv;
						m_rngIdx.Add(m_param.Length - 1);
					}
					else
					{
						AppException.Raise("plot3D unsupported data format", 1);
					}
				}
			}
		}

		// Use this NumVal to sample at a point inside the axis limits
		private NumVal getSamplePoint(int nmb)
		{
			// Picks a point inside the axis limits. Example: x limits 0 and 10 give 0 +
			// 0.4487989505128276*10 ≈ 4.488. If only min is set the result is min+1, and if only
			// max is set it is max-1. If neither is set the result is -SAMPLE_FRACTION for x and
			// +SAMPLE_FRACTION for y.
			double min, max;
			NumVal dflt;
			if(nmb == 0)
			{
				min = m_limits.get_real_mixed(0);
				max = m_limits.get_real_mixed(1);
				dflt = new NumVal(-SAMPLE_FRACTION);
			}
			else
			{
				min = m_limits.get_real_mixed(2);
				max = m_limits.get_real_mixed(3);
				dflt = new NumVal(SAMPLE_FRACTION);
			}
			if(!Double.IsNaN(min))
			{
				if(!Double.IsNaN(max))
				{
					return new NumVal(min + SAMPLE_FRACTION*(max - min));
				}
				return new NumVal(min + 1);
			}
			if(!Double.IsNaN(max))
			{
				return new NumVal(max - 1);
			}
			return dflt;
		}

		// Testing functions:
		//	1)  Assumes that we have a function that is not nested.
		//	2)  Assumes that ranges may need to be applied to this function
		private void testSimpleFunction()
		{
			// The function's Purity selects the test. With 1 argument a scalar result gives
			// FUN_OF_X and a 3-element column gives PARAM_CURVE; both then get a default u range
			// and a one-slot m_param with range index 0. With 2 arguments both sample points are
			// passed.
			object[] sample = new object[2];
			sample[0] = getSamplePoint(0);

			object o = null;
			if(m_F.Purity == 1)
			{
				try
				{
					o = (m_F).Apply1(sample[0]);
				}
				catch(Exception)
				{
					AppException.Raise("plot3D encountered error while evaluating function", 1);
				}
				if(o is NumVal)
				{
					m_plotType = (int)PlotType.FUN_OF_X;
				}
				else if(o is MatVal)
				{
					MatVal r = o as MatVal;
					if(r == null || r.Cols != 1 || r.Rows != 3)
					{
						AppException.Raise("plot3D function must return scalar or 3 element vector", 1);
					}
					m_plotType = (int)PlotType.PARAM_CURVE;
				}
				else
					AppException.Raise("plot3D unsupported data format", 1);

				// We have a function that receives a real argument.  Fill in a default range
				m_u = RngVal.Range(m_limitMinDefault, m_limitMinDefault + m_rangeIncDefault, m_limitMaxDefault, Dim.identity);
				m_param = new object[1];
				m_rngIdx.Add(0);
			}
			else if(m_F.Purity == 2)
			{
				try
				{
					sample[1] = getSamplePoint(1);
					o = (m_F).Apply(sample);
				}
				catch(Exception)
				{
					AppException.Raise("plot3D encountered error while evaluating function", 1);
				}
				// A 3-element vector from a two-argument function gives a parametric surface over
				// two default ranges. A scalar gives EXPLICIT_SURFACE, which is sampled from
				// m_gridn and m_limits instead of from ranges.
				if(o is MatVal)
				{
					MatVal m = o as MatVal;
					if(m.Cols == 1 && m.Rows == 3)
					{
						m_u = RngVal.Range(m_limitMinDefault, m_limitMinDefault + m_rangeIncDefault, m_limitMaxDefault, Dim.identity);
						m_v = RngVal.Range(m_limitMinDefault, m_limitMinDefault + m_rangeIncDefault, m_limitMaxDefault, Dim.identity);
						m_param = new object[2];
						m_rngIdx.Add(0);
						m_rngIdx.Add(1);
						m_plotType = (int)PlotType.PARAM_SURFACE;

					}
					else
					{
						AppException.Raise("plot3D function must return scalar or 3 element vector", 1);
					}
				}
				else if(o is NumVal)
				{
					m_plotType = (int)PlotType.EXPLICIT_SURFACE;
				}
				else
				{
					AppException.Raise("plot3D function must return scalar or 3 element vector", 1);
				}
			}
			else
			{
				AppException.Raise("plot3D unsupported data format", 1);
			}
		}

		private void testMatrixData()
		{
			// A column vector with fewer than 3 rows is plain matrix data. With 3 or more rows the
			// first three elements are inspected. Three matrices form the Create format, which
			// needs exactly 3 rows, equal shapes and uniform scalars: single columns give
			// CREATE_DATA, and wider matrices with at least 2 rows give PARAM_MAP.
			if(m_mdata.Cols == 1)
			{
				if(m_mdata.Rows < 3)
				{
					m_plotType = (int)PlotType.MAT_VAL_DATA;
				}
				else
				{
					object o_0 = m_mdata.get(0);
					object o_1 = m_mdata.get(1);
					object o_2 = m_mdata.get(2);
					if(o_0 is MatVal && o_1 is MatVal && o_2 is MatVal)
					{
						MatVal x = o_0 as MatVal;
						MatVal y = o_1 as MatVal;
						MatVal z = o_2 as MatVal;
						if(x.Cols != y.Cols || x.Rows != y.Rows)
						{
							AppException.Raise("plot3D inconsistent Create format", 1);
						}
						if(x.Cols != z.Cols || x.Rows != z.Rows)
						{
							AppException.Raise("plot3D inconsistent Create format", 1);
						}
						if(m_mdata.Rows != 3)
						{
							// Need (x,y,z)_nxm = {{x}_nxm,{y}_nxm,{z}_nxm}
							AppException.Raise("plot3D unsupported data format", 1);
						}
						if(!x.IsUniformScalar || !y.IsUniformScalar || !z.IsUniformScalar)
						{
							AppException.Raise("plot3D non uniform data", 1);
						}
						if(x.Cols == 1)
						{
							m_plotType = (int)PlotType.CREATE_DATA;
						}
						else
						{
							if(x.Rows < 2)
							{
								AppException.Raise("plot3D inconsistent Create format", 1);
							}
							m_plotType = (int)PlotType.PARAM_MAP;
						}
					}
					else if(o_0 is Function || o_1 is Function || o_2 is Function)
					{
						m_F = Function.VectorFunction(m_mdata);
						testSimpleFunction();
					}
					else if(o_0 is NumVal && o_1 is NumVal && o_2 is NumVal)
					{
						m_plotType = (int)PlotType.MAT_VAL_DATA;
					}
					else AppException.Raise("plot3D unsupported data format", 1);
				}
			}
			else if(m_mdata.Cols == 3)
			{
				// Three columns are read as one (x,y,z) point per row.
				m_plotType = (int)PlotType.SCATTERED_DATA;
			}
			else
			{
				if(!m_mdata.IsUniformScalar)
				{
					AppException.Raise("plot3D non uniform data", 1);
				}
				m_plotType = (int)PlotType.MAT_VAL_DATA;
			}
		}

		// =============================================================

		// The result of the plot in the form of a 4 element vector:
		// plot type, the {x,y,z} data, the limits and the constrained flag.
		public MatVal eval_3d_plot()
		{
			// Every data type is marked fully constrained. The two range-driven kinds are
			// relabelled before generating, so the result's type code reads as a curve or an
			// explicit surface.
			switch(m_plotType)
			{
			case (int)PlotType.PARAM_CURVE:
				return paramCurve();
			case (int)PlotType.PARAM_SURFACE:
				return parametricSurface();
			case (int)PlotType.EXPLICIT_SURFACE:
				return explicitSurface();
			case (int)PlotType.MAT_VAL_DATA:
				m_fullyConstrained = 1;
				return MappedMatrixData();
			case (int)PlotType.SCATTERED_DATA:
				m_fullyConstrained = 1;
				return ScatteredData();
			case (int)PlotType.CREATE_DATA:
			case (int)PlotType.PARAM_MAP:
				m_fullyConstrained = 1;
				return CreateData();
			// Range-ized variations:
			case (int)PlotType.FUN_OF_X:
				m_plotType = (int)PlotType.PARAM_CURVE;
				return explicitCurve2D();
			case (int)PlotType.FUN_OF_XY:
				m_plotType = (int)PlotType.EXPLICIT_SURFACE;
				return explicitSurface_rangized();
			}
			AppException.Raise("plot3D unsupported data format", 1);
			// doesn't reach here
			return null;
		}

		// =============================================================

		// sets a pair of limits for X, Y, or Z data by finding
		// the smallest and largest value in the matrix
		private void setLimits(MatVal Z, int idx)
		{
			// Starts from +infinity and -infinity. NaN entries fail both comparisons and are
			// skipped, and an empty matrix leaves the infinities. Example: values {3,-1,7} with
			// idx 4 store -1 at 4 and 7 at 5, both with Z's dim.
			double min = System.Double.PositiveInfinity;
			double max = System.Double.NegativeInfinity;
			Dim dim = Z.m_dim;
			for(int c = 0; c < Z.Cols; c++)
			{
				for(int r = 0; r < Z.Rows; r++)
				{
					double x = Z.get_real_mixed(r, c);
					if(x < min)
						min = x;
					if(x > max)
						max = x;
				}
			}
			m_limits.set_1(idx, min, dim);
			m_limits.set_1(idx + 1, max, dim);
		}

		private MatVal explicitSurface()
		{
			// Assign gridn param values, if specified
			int n0;
			// Grid counts and limits fall back to defaults when NaN. The x and y bounds must be
			// strictly increasing, or the limits error is raised.
			double dga = m_gridn.get_real_mixed(0);
			if(Double.IsNaN(dga))
			{
				n0 = m_gridNDefault;
			}
			else
				n0 = (int)dga;
			int n1;
			dga = m_gridn.get_real_mixed(1);
			if(Double.IsNaN(dga))
			{
				n1 = m_gridNDefault;
			}
			else
				n1 = (int)dga;
			if(n0 <= 1 || n1 <= 1)
			{
				AppException.Raise("plot3D invalid grid vector", 4);
			}

			// Assign limits param values, if specified
			dga = m_limits.get_real_mixed(0);
			double x1;
			if(Double.IsNaN(dga))
			{
				x1 = m_limitMinDefault;
			}
			else
				x1 = dga;
			dga = m_limits.get_real_mixed(1);
			double x2;
			if(Double.IsNaN(dga))
			{
				x2 = m_limitMaxDefault;
			}
			else
				x2 = dga;
			double y1;
			dga = m_limits.get_real_mixed(2);
			if(Double.IsNaN(dga))
			{
				y1 = m_limitMinDefault;
			}
			else
				y1 = dga;
			double y2;
			dga = m_limits.get_real_mixed(3);
			if(Double.IsNaN(dga))
			{
				y2 = m_limitMaxDefault;
			}
			else
				y2 = dga;
			if(x1 >= x2 || y1 >= y2)
			{
				AppException.Raise("plot3D invalid limits vector", 3);
			}

			if(m_scale != null)
			{
				// When a scale is given, F is replaced before both the unit probe and the mesh so
				// that both see the same function.
				m_F = ElvenoMatrix.values.inverse_scale_function(m_F, m_scale) as Function;
			}

			// Determine the z-units from the F function
			NumVal xval = new NumVal(x1, 0.0, Dim.identity);
			NumVal yval = new NumVal(y1, 0.0, Dim.identity);
			NumVal test_z = m_F.Call(xval, yval) as NumVal;
			if(test_z == null)
			{
				AppException.Raise("plot3D function must return scalar or 3 element vector", 1);
			}
			m_Fdim = Utl.as_scalar(test_z).m_dim;

			try
			{
				// CreateMesh_ returns a 3-element vector whose element 2 is the z matrix over the
				// n0 by n1 grid.
				m_data = Graphics.CreateMesh_(m_F, Dim.identity, Dim.identity, x1, x2, y1, y2, n0, n1, null);
				MatVal zData = m_data.get(2) as MatVal;
				zData.m_dim = m_Fdim;
			}
			catch(Exception)
			{
				AppException.Raise("plot3D encountered error while evaluating function", 1);
			}

			// The resolved bounds are written back, so NaN limits from the caller appear as the
			// defaults in the result, and z limits come from the data.
			m_limits.set(0, x1);
			m_limits.set(1, x2);
			m_limits.set(2, y1);
			m_limits.set(3, y2);
			setLimits(m_data.get(2) as MatVal, 4);

			MatVal r = new MatVal(4);
			r.set_1(0, m_plotType, Dim.identity);
			r.set(1, m_data);
			r.set(2, m_limits);
			r.set_1(3, m_fullyConstrained, Dim.identity);
			return r;
		}

		// used for the combination of (fda x::xd :(...))
		protected MatVal explicitSurface_rangized()
		{
			// U, V and Z are m_u.Isize by m_v.Isize. count advances with u fastest, so each v
			// sample fills a block of m_u.Isize consecutive entries. m_param is changed in place,
			// and m_Fdim ends up with the unit of the last sample.
			MatVal U = new MatVal(m_u.Isize, m_v.Isize);
			MatVal V = new MatVal(m_u.Isize, m_v.Isize);
			MatVal Z = new MatVal(m_u.Isize, m_v.Isize);
			int count = 0;
			for(int i_v = 0; i_v < m_v.Isize; i_v++)
			{
				NumVal ctv = m_v.range_get(i_v) as NumVal;
				m_param[(int)m_rngIdx[1]] = ctv;
				for(int i_u = 0; i_u < m_u.Isize; i_u++)
				{
					NumVal ctu = m_u.range_get(i_u) as NumVal;
					m_param[(int)m_rngIdx[0]] = ctu;
					NumVal temp_Z = m_F.Apply(m_param) as Lorrevex.NumVal;
					if(temp_Z == null)
					{
						AppException.Raise("plot3D function must return scalar or 3 element vector", 1);
					}
					if(!ctu.IsDimless || !V.IsDimless)
					{
						AppException.Raise("plot3D inconsistent units", 1);
					}
					if(m_scale != null)
					{
						temp_Z = ElvenoMatrix.values.op_scale_inverse(temp_Z, m_scale) as NumVal;
					}
					m_Fdim = temp_Z.m_dim;
					U.set(count, ctu);
					V.set(count, ctv);
					Z.set(count, temp_Z);
					count++;
				}
			}

			return packResult(U, V, Z);
		}

		private bool try_calc_mt_explicitSurface_range(ref MatVal X, ref MatVal Y, ref MatVal Z)
		{
			// Splits the v indexes into one interval per thread; the interval bounds are
			// inclusive, hence the +1 when sizing. Each task writes into its own sub-matrices,
			// m_u.Isize rows by interval-length columns, and works on its own clone of m_param so
			// that the tasks do not overwrite each other's range slots. Returns false only when no
			// assistant instance is available.
			int num_threads = CalculationAssistant.CalculationAssistantAdHoc.Threads;
			List<CalculationAssistant.Interval> grid = CalculationAssistant.Interval.splitRange(0, m_v.Isize, num_threads);
			CalculationAssistant.CalculationAssistantAdHoc ca_1 = CalculationAssistant.CalculationAssistantAdHoc.Instance();
			if(ca_1 != null)
			{
				ThreadAbortException ta = null;
				Exception calculationException = null;
				MatVal[] XX = new MatVal[grid.Count];
				MatVal[] YY = new MatVal[grid.Count];
				MatVal[] ZZ = new MatVal[grid.Count];
				for(int i = 0; i < grid.Count; i++)
				{
					XX[i] = new MatVal(m_u.Isize, grid[i].index_end - grid[i].index_start + 1);
					YY[i] = new MatVal(m_u.Isize, grid[i].index_end - grid[i].index_start + 1);
					ZZ[i] = new MatVal(m_u.Isize, grid[i].index_end - grid[i].index_start + 1);
				}
				Dim[] fd = new Dim[grid.Count];
				for(int i = 0; i < grid.Count; i++)
				{
					fd[i] = Dim.identity;
				}
				try
				{
					List <CalculationAssistant.TaskDefinition> td = new List<CalculationAssistant.TaskDefinition>(grid.Count);
					for(int i = 0; i < grid.Count; i++)
					{
						td.Add(new CalculationAssistant.TaskDefinition()
						{
							taskAction = (source, destination, token) =>
							{
								object[] in_val = source as object[];
								object[] out_val = destination as object[];
								int mv_start = (int)in_val[0];
								int mv_end = (int)in_val[1];
								MatVal X_1 = out_val[0] as MatVal;
								MatVal Y_1 = out_val[1] as MatVal;
								MatVal Z_1 = out_val[2] as MatVal;
								Dim fd_1 = out_val[3] as Dim;
								int c = 0;
								object[] p = (object[])m_param.Clone();
								explicitSurfaceRangized_loop_function(ref X_1, ref Y_1, ref Z_1, ref p, mv_start, mv_end, 0, m_u.Isize - 1, c, ref fd_1, token);
							},
							inData = new object[] { grid[i].index_start, grid[i].index_end },
							outData = new object[] { XX[i], YY[i], ZZ[i], fd[i] }
						});
					}

					ca_1.StartTasks(td);
				}
				catch(ThreadAbortException ta_1)
				{
					ca_1.Abort();
					ta = ta_1;
				}
				finally
				{
					// Release runs first, then a thread abort is rethrown, then any task
					// exception. Only after that are the sub-matrices copied into X, Y and Z
					// column by column in interval order.
					ca_1.Release();
					if(ta != null)
					{
						throw ta;
					}
					if(ca_1.HasException(out calculationException))
					{
						throw calculationException;
					}
					for(int i = 0; i < fd.Length; i++)
					{
						m_Fdim = fd[i];
					}
					for(int r = 0; r < m_u.Isize; r++)
					{
						int c = 0;
						for(int i = 0; i < grid.Count; i++)
						{
							for(int k = 0; k < grid[i].index_end - grid[i].index_start + 1; k++)
							{
								X.SetAt(r, c, XX[i].get(r, k));
								Y.SetAt(r, c, YY[i].get(r, k));
								Z.SetAt(r, c++, ZZ[i].get(r, k));
							}
						}
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Bounds are inclusive. Cancellation stops both loops early and leaves the remaining
		/// entries unset. fd receives the unit of each value, so it ends with the unit of the last
		/// one written.
		/// </summary>
		private void explicitSurfaceRangized_loop_function(ref MatVal X, ref MatVal Y, ref MatVal Z, ref object[] param, int mv_start, int mv_end, int mu_start, int mu_end, int cnt, ref Dim fd, System.Threading.CancellationToken token)
		{
			int count = cnt;
			for(int i_v = mv_start; i_v <= mv_end && !token.IsCancellationRequested; i_v++)
			{
				NumVal ctv = m_v.range_get(i_v) as NumVal;
				param[(int)m_rngIdx[1]] = ctv;
				for(int i_u = mu_start; i_u <= mu_end && !token.IsCancellationRequested; i_u++)
				{
					NumVal ctu = m_u.range_get(i_u) as NumVal;
					param[(int)m_rngIdx[0]] = ctu;
					NumVal temp_Z = m_F.Apply(param) as Lorrevex.NumVal;
					if(temp_Z == null)
					{
						AppException.Raise("plot3D function must return scalar or 3 element vector", 1);
					}
					if(!ctu.IsDimless || !Y.IsDimless)
					{
						AppException.Raise("plot3D inconsistent units", 1);
					}
					if(m_scale != null)
					{
						temp_Z = ElvenoMatrix.values.op_scale_inverse(temp_Z, m_scale) as NumVal;
					}
					fd = temp_Z.m_dim;
					X.set(count, ctu);
					Y.set(count, ctv);
					Z.set(count, temp_Z);
					count++;
				}
			}
		}
		protected MatVal explicitSurface_rangized(bool try_multithreading)
		{
			MatVal X = new MatVal(m_u.Isize, m_v.Isize);
			MatVal Y = new MatVal(m_u.Isize, m_v.Isize);
			MatVal Z = new MatVal(m_u.Isize, m_v.Isize);
			// Runs the loop on the calling thread when multithreading is not requested, when
			// either range has fewer samples than the thread count, or when no assistant is
			// available. A pending cancellation is raised before this loop starts.
			if(!try_multithreading || m_v.Isize < CalculationAssistant.CalculationAssistantAdHoc.Threads || m_u.Isize < CalculationAssistant.CalculationAssistantAdHoc.Threads || !try_calc_mt_explicitSurface_range(ref X, ref Y, ref Z))
			{
				if(Mpl.Run.Rts.IsCancellationRequested())
				{
					throw new Mpl.Run.AbortRequestedException();
				}
				explicitSurfaceRangized_loop_function(ref X, ref Y, ref Z, ref m_param, 0, m_v.Isize - 1, 0, m_u.Isize - 1, 0, ref m_Fdim, System.Threading.CancellationToken.None);
			}
			return packResult(X, Y, Z);
		}

		// Matrix data sampled at the (origin based) row and column indexes
		private MatVal MappedMatrixData()
		{
			// The scale is applied before the unit is read and before the uniformity check. x_
			// holds row index + origin and y_ holds column index + origin. Example: origin 0 and a
			// 2x3 matrix give x limits 0..1 and y limits 0..2.
			if(m_scale != null)
			{
				m_mdata = ElvenoMatrix.values.op_scale_inverse(m_mdata, m_scale) as MatVal;
			}
			m_Fdim = m_mdata.m_dim;
			if(!m_mdata.IsUniformScalar)
			{
				AppException.Raise("plot3D non uniform data", 1);
			}
			MatVal x_ = new MatVal(m_mdata.Rows, m_mdata.Cols);
			MatVal y_ = new MatVal(m_mdata.Rows, m_mdata.Cols);
			MatVal z_ = new MatVal(m_mdata);
			x_.m_dim = Dim.identity;
			y_.m_dim = Dim.identity;
			for(int c = 0; c < m_mdata.Cols; c++)
			{
				for(int row = 0; row < m_mdata.Rows; row++)
				{
					x_.set_2(row, c, row + m_origin);
					y_.set_2(row, c, c + m_origin);
				}
			}
			// A 1x1 matrix is treated as a single scattered point
			if(m_mdata.Cols == 1 && m_mdata.Rows == 1)
			{
				m_plotType = (int)PlotType.SCATTERED_DATA;
			}
			else if(m_mdata.Cols == 1 || m_mdata.Rows == 1) // if x is a vector OR y is a vector
			{
				m_plotType = (int)PlotType.PARAM_CURVE;
				// A single-row matrix is transposed, so every curve is stored as column vectors.
				if(m_mdata.Rows == 1)
				{
					x_ = x_.Transpose();
					y_ = y_.Transpose();
					z_ = z_.Transpose();
				}
			}
			m_data = new MatVal(3);
			m_data.set(0, x_);
			m_data.set(1, y_);
			m_data.set(2, z_);
			m_limits.set(0, (double)m_origin);
			m_limits.set(1, (double)(m_mdata.Rows - 1 + m_origin));
			m_limits.set(2, (double)m_origin);
			m_limits.set(3, (double)(m_mdata.Cols - 1 + m_origin));
			setLimits(m_mdata, 4);
			MatVal r = new MatVal(4);
			r.set_1(0, m_plotType, Dim.identity);
			r.set(1, m_data);
			r.set(2, m_limits);
			r.set_1(3, m_fullyConstrained, Dim.identity);
			return r;
		}

		private MatVal ScatteredData()
		{
			// Each row is one point. x and y must be dimensionless, and the scale is applied to z
			// only.
			MatVal x = new MatVal(m_mdata.Column(0));
			MatVal y = new MatVal(m_mdata.Column(1));
			MatVal z = new MatVal(m_mdata.Column(2));
			if(!x.IsUniformScalar || !y.IsUniformScalar || !z.IsUniformScalar)
			{
				AppException.Raise("plot3D non uniform data", 1);
			}
			if(!x.IsDimless || !y.IsDimless)
			{
				AppException.Raise("plot3D inconsistent units", 1);
			}
			if(m_scale != null)
			{
				z = ElvenoMatrix.values.op_scale_inverse(z, m_scale) as MatVal;
			}
			m_Fdim = z.m_dim;

			return packResult(x, y, z);
		}

		private MatVal CreateData()
		{
			// The shapes were checked in testMatrixData; here units, uniformity and the z scale
			// are applied.
			MatVal x = m_mdata.get(0) as MatVal;
			MatVal y = m_mdata.get(1) as MatVal;
			MatVal z = m_mdata.get(2) as MatVal;
			if(!x.IsUniformScalar || !y.IsUniformScalar || !z.IsUniformScalar)
			{
				AppException.Raise("plot3D non uniform data", 1);
			}
			if(!x.IsDimless || !y.IsDimless)
			{
				AppException.Raise("plot3D inconsistent units", 1);
			}
			if(m_scale != null)
			{
				z = ElvenoMatrix.values.op_scale_inverse(z, m_scale) as MatVal;
			}
			m_Fdim = z.m_dim;
			return packResult(x, y, z);
		}

		private MatVal paramCurve()
		{
			// Each u sample goes into its range slot, and the function's 3-element column supplies
			// x, y and z for that point.
			MatVal X = new MatVal(m_u.Isize);
			MatVal Y = new MatVal(m_u.Isize);
			MatVal Z = new MatVal(m_u.Isize);

			for(int i_u = 0; i_u < m_u.Isize; i_u++)
			{
				m_param[(int)m_rngIdx[0]] = m_u.range_get(i_u);
				MatVal r = m_F.Apply(m_param) as MatVal;
				if(r == null || r.Cols != 1 || r.Rows != 3)
				{
					AppException.Raise("plot3D function must return scalar or 3 element vector", 1);
				}
				NumVal tX = r.get(0) as NumVal;
				NumVal tY = r.get(1) as NumVal;
				NumVal tZ = r.get(2) as NumVal;
				if(tX == null || tY == null || tZ == null)
				{
					AppException.Raise("plot3D unsupported data format", 1);
				}
				if(!tX.IsDimless || !Y.IsDimless)
				{
					AppException.Raise("plot3D inconsistent units", 1);
				}
				if(m_scale != null)
				{
					tZ = ElvenoMatrix.values.op_scale_inverse(tZ, m_scale) as NumVal;
				}
				m_Fdim = tZ.m_dim;
				X.set(i_u, tX);
				Y.set(i_u, tY);
				Z.set(i_u, tZ);
			}

			return packResult(X, Y, Z);
		}

		private MatVal explicitCurve2D()
		{
			// x is the u sample itself and y is fixed at 0, so the curve lies in the x-z plane.
			MatVal X = new MatVal(m_u.Isize);
			MatVal Y = new MatVal(m_u.Isize);
			MatVal Z = new MatVal(m_u.Isize);
			for(int i_u = 0; i_u < m_u.Isize; i_u++)
			{
				NumVal ct_u = m_u.range_get(i_u) as NumVal;
				m_param[(int)m_rngIdx[0]] = ct_u;
				NumVal val = m_F.Apply(m_param) as NumVal;
				if(val == null)
				{
					AppException.Raise("plot3D function must return scalar or 3 element vector", 1);
				}
				if(!ct_u.IsDimless)
				{
					AppException.Raise("plot3D inconsistent units", 1);
				}
				if(m_scale != null)
				{
					val = ElvenoMatrix.values.op_scale_inverse(val, m_scale) as NumVal;
				}
				m_Fdim = val.m_dim;
				X.set(i_u, ct_u);
				Y.set(i_u, 0.0);
				Z.set(i_u, val);
			}

			return packResult(X, Y, Z);
		}

		protected MatVal parametricSurface()
		{
			// Same sampling order as explicitSurface_rangized, but the three coordinates come from
			// the function's vector result.
			MatVal U = new MatVal(m_u.Isize, m_v.Isize);
			MatVal V = new MatVal(m_u.Isize, m_v.Isize);
			MatVal Z = new MatVal(m_u.Isize, m_v.Isize);
			int count = 0;
			for(int i_v = 0; i_v < m_v.Isize; i_v++)
			{
				m_param[(int)m_rngIdx[1]] = m_v.range_get(i_v);
				for(int i_u = 0; i_u < m_u.Isize; i_u++)
				{
					m_param[(int)m_rngIdx[0]] = m_u.range_get(i_u);
					MatVal r = m_F.Apply(m_param) as MatVal;
					if(r == null || r.Cols != 1 || r.Rows != 3)
					{
						AppException.Raise("plot3D function must return scalar or 3 element vector", 1);
					}
					NumVal tu = r.get(0) as Lorrevex.NumVal;
					NumVal tv = r.get(1) as Lorrevex.NumVal;
					NumVal tz = r.get(2) as Lorrevex.NumVal;
					if(tu == null || tv == null || tz == null)
					{
						AppException.Raise("plot3D unsupported data format", 1);
					}
					if(!tu.IsDimless || !V.IsDimless)
					{
						AppException.Raise("plot3D inconsistent units", 1);
					}
					if(m_scale != null)
					{
						tz = ElvenoMatrix.values.op_scale_inverse(tz, m_scale) as Lorrevex.NumVal;
					}
					m_Fdim = tz.m_dim;
					U.set(count, tu);
					V.set(count, tv);
					Z.set(count, tz);
					count++;
				}
			}

			return packResult(U, V, Z);
		}

		private MatVal packResult(MatVal X, MatVal Y, MatVal Z)
		{
			// now set to the X and Y dims to be identity
			X.m_dim = Dim.identity;
			Y.m_dim = Dim.identity;
			m_data = new MatVal(3);
			m_data.set(0, X);
			m_data.set(1, Y);
			m_data.set(2, Z);
			setLimits(X, 0);
			setLimits(Y, 2);
			setLimits(Z, 4);

			MatVal r = new MatVal(4);
			r.set_1(0, m_plotType, Dim.identity);
			r.set(1, m_data);
			r.set(2, m_limits);
			r.set_1(3, m_fullyConstrained, Dim.identity);
			return r;
		}

	} // Plot3D
}
