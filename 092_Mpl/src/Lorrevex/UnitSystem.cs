using System;
using System.Collections;
using System.Runtime.Remoting;

using BF = System.Reflection.BindingFlags;


namespace Lorrevex {
	/// <summary>
	/// Represents a dimension analysis system.
	/// </summary>
	public class UnitSystem : MarshalByRefObject {
		private string m_name;
		private uint m_code;
		private string m_guid;
		private int m_rank;
		private Unit[] m_base;
		private Type[] m_dims;
		private double[,] m_ltog;
		private double[,] m_gtol;
		private Hashtable m_defs;
		private Hashtable m_unit_syms = new Hashtable();
		private Unit[] m_basis_orig;
		private Unit[] m_defaults_orig;

		/// <summary>
		/// Number of this variant within its UnitSystemGroup; 0 for the system a group starts with.
		/// </summary>
		public int RO_number { get; set; }

		/// <summary>
		/// Constructs a named dimension analysis system, with a basis of independent base
		/// units, and with a set of special default units.
		/// </summary>
		/// <param name="name">
		/// Name of dimension analysis system.
		/// </param>
		/// <param name="code">
		/// Numeric code of system.
		/// </param>
		/// <param name="guid">
		/// Globally unique ID of system.
		/// </param>
		/// <param name="basis">
		/// System of independent units.
		/// </param>
		/// <param name="defaults">
		/// Defaults for each dimension, from least preferred to most preferred.
		/// </param>
		public UnitSystem(string name, uint code, string guid, Unit[] basis, Unit[] defaults) {
			m_name = name;
			m_code = code;
			m_guid = guid;
			// Basis must be set before Defaults, because the Defaults setter needs m_dims and
			// m_rank to compute coordinates.
			Basis = basis;
			Defaults = defaults;
			m_basis_orig = basis;
			m_defaults_orig = defaults;
		}

		/// <summary>Returns the name of this system.</summary>
		public override string ToString() {
			return m_name;
		}

		/// <summary>
		/// Resets the system to the state it was when constructed.
		/// </summary>
		public UnitSystem Reset() {
			// The symbol table is recreated first because the Basis and Defaults setters only add
			// symbols to it.
			m_unit_syms = new Hashtable();
			Basis = m_basis_orig;
			Defaults = m_defaults_orig;
			return this;
		}

		/// <summary>Returns the name of this dimension analysis system. Read-only.</summary>
		public string Name {
			get { return m_name; }
		}

		/// <summary>
		/// Returns the numeric code of this system.
		/// </summary>
		public uint Code {
			get { return m_code; }
		}

		/// <summary>
		/// Returns the official globally unique identifier of this system.
		/// </summary>
		public string Guid {
			get { return m_guid; }
		}

		/// <summary>
		/// The rank is the number of units in the basis.
		/// Read-only.
		/// </summary>
		public int Rank {
			get { return m_rank; }
		}

		/// <summary>
		/// A collection of dimensions that appear in the basis. Read-only.
		/// </summary>
		public Type[] Dimensions {
			get { return m_dims; }
		}

		/// <summary>
		/// Represents the basis of this dimension analysis system.
		/// </summary>
		public Unit[] Basis {
			get { return m_base; }
			set {
				if(value.Length < 8) {
					Unit[] u = new Unit[8];
					Array.Copy(value, u, value.Length);
					u[7] = new Unit("ampere", "A", "Current", 1, "V{Current      60000}");
					value = u;
				}
				m_rank = value.Length;
				m_base = value;
				m_dims = new Type[m_rank];
				m_ltog = new double[m_rank, m_rank];
				int d = 0;
				try {
					foreach(Unit u in value) {
						m_unit_syms[u.Symbol] = true;
						foreach(Type.Product.Power p in u.Dimensions.Constants)
							if(Array.IndexOf(m_dims, p.Base) < 0)
								m_dims[d++] = p.Base;
					}
					// GetDimensionIndex uses a binary search, so m_dims must be sorted before any
					// coordinates are computed.
					Array.Sort(m_dims);
					// Column i of m_ltog holds the standard coordinates of basis unit i, so m_ltog
					// maps local coordinates to global ones.
					for(int i = 0; i != m_rank; i++) {
						Type.Product t = m_base[i].Dimensions;
						int[] c = GetCoordinates(t);
						for(int k = 0; k != m_rank; k++)
							m_ltog[k, i] = c[k];
					}
					m_gtol = Inverse(m_ltog);
				}
				catch(ArgumentException e) {
					throw new ArgumentException("not a basis", "value", e);
				}
			}
		}

		/// <summary>
		/// Represents a collection of default units of measurement for a selected
		/// few dimensions, from least to most preferred, as opposed to what might be
		/// expected had the units of measurement been specified at random.
		/// </summary>
		public Unit[] Defaults {
			get {
				// Lists come out in hashtable order, so the order across dimensions is
				// unspecified.
				ArrayList l = new ArrayList(m_defs.Count * 2);
				foreach(IList i in m_defs.Values)
					foreach(Default u in i)
						l.Add(u.Unit);
				return (Unit[])l.ToArray(typeof(Unit));
			}
			set {
				m_defs = new Hashtable(value.Length);
				foreach(Unit u in value) {
					m_unit_syms[u.Symbol] = true;
					int[] c = GetCoordinates(u.Dimensions);
					Default d = new Default(c, u);
					IList il = m_defs[d] as IList;
					if(il == null)
						m_defs[d] = il = new ArrayList(1);
					il.Add(d);
				}
				// Each list is ordered from largest to smallest Order through Default.CompareTo.
				foreach(ArrayList c in m_defs.Values)
					c.Sort();
			}
		}

		/// <summary>
		/// Determines the most simple way to express some dimensional unit of
		/// measurement in this strange intergalactic system of inconsistent units.
		/// </summary>
		/// <param name="signature">
		/// Represents dimensions to be simplified.
		/// </param>
		/// <returns>
		/// Equivalent units, each one base on the dimension analysis system of this instance.
		/// </returns>
		public Units Simplify(string signature) {
			return Simplify(GetDimensions(signature));
		}

		/// <summary>
		/// Determines the most simple way to express some dimensional unit of
		/// measurement in this strange intergalactic system of inconsistent units.
		/// </summary>
		/// <param name="product">
		/// Represents dimensions to be simplified.
		/// </param>
		/// <returns>
		/// Equivalent units, each one base on the dimension analysis system of this instance.
		/// </returns>
		public Units Simplify(Type.Product product) {
			return Simplify(GetCoordinates(product));
		}

		/// <summary>
		/// Determines the most simple way to express the given coordinates over the
		/// standard dimension basis.
		/// </summary>
		public Units Simplify(int[] global) {
			// The lookup key reduces the coordinates by their greatest common divisor, so every
			// power of one dimension lands in the same list. For example, {2,0,-4} and {-2,0,4}
			// both map to the key {1,0,-2}.
			Default def = new Default(global);
			IList defs = m_defs[def] as IList;
			if(defs != null) {
				Units simp = null;
				int order = 0;
				Default defr = null;
				foreach(Default d in defs) {
					// The default is used only when the requested scalar is a whole multiple of
					// its own. For example, a scalar of 6 against defaults with scalars 1, 2 and 3
					// gives exponents 6, 3 and 2.
					if(d.Scalar != 0 && def.Scalar % d.Scalar == 0) {
						int o = def.Scalar / d.Scalar;
						if(simp == null) {
							defr = d;
							order = o;
							simp = new Units(d.Unit, o);
						}
						else if(order < 0 && o > order || o > 0 && o < order) {
							defr = d;
							order = o;
							simp = new Units(d.Unit, o);
						}
					}
				}
				// A matching default whose symbol is NOSIMPLIFY suppresses simplification, and the
				// quantity is expressed in base units instead.
				if(simp != null && defr.Unit.Symbol != "NOSIMPLIFY") {
					return simp;
				}
			}
			return Normalize(global);
		}

		/// <summary>
		/// Converts some dimensional unit of measurement to this strange intergalactic
		/// system of inconsistent units.
		/// </summary>
		/// <param name="signature">
		/// Represents dimensions to be simplified.
		/// </param>
		/// <returns>
		/// Equivalent units, each one base on the dimension analysis system of this instance.
		/// </returns>
		public Units Normalize(string signature) {
			return Normalize(GetDimensions(signature));
		}

		/// <summary>
		/// Converts some dimensional unit of measurement to this strange intergalactic
		/// system of inconsistent units.
		/// </summary>
		/// <param name="product">
		/// Represents dimensions to be simplified.
		/// </param>
		/// <returns>
		/// Equivalent units, each one base on the dimension analysis system of this instance.
		/// </returns>
		public Units Normalize(Type.Product product) {
			return Normalize(GetCoordinates(product));
		}

		/// <summary>Converts arbitrary units of measurement to a normal form.</summary>
		public Units Normalize(int[] global) {
			return GetUnits(ChangeBasis(global));
		}

		/// <summary>
		/// Determines the coordinates of the given product relative
		/// to the standard dimension basis of this system.
		/// </summary>
		public int[] GetCoordinates(Type.Product product) {
			int[] local = new int[m_rank];
			foreach(Type.Product.Power p in product.Constants) {
				int i = GetDimensionIndex(p.Base);
				local[i] += p.Exponent;
			}
			return local;
		}

		/// <summary>Sets coordinates over local dimension basis.</summary>
		public Units GetUnits(double[] local) {
			int n = Count(local);
			Units.Power[] units = new Units.Power[n];
			int j = 0, h = 0;
			// n counts the nonzero entries, so the loop stops after the last nonzero coordinate.
			while(h != n) {
				if(local[j] != 0) {
					units[h].Base = m_base[j];
					units[h].Exponent = (Rational)local[j];
					h++;
				}
				j++;
			}
			return new Units(units);
		}

		/// <summary>Sets coordinates over standard dimension basis.</summary>
		public Type.Product GetDimensions(int[] global) {
			int n = Count(global);
			Type.Product.Power[] dimens = new Type.Product.Power[n];
			int j = 0, h = 0;
			while(h != n) {
				if(global[j] != 0) {
					dimens[h].Base = m_dims[j];
					dimens[h].Exponent = global[j];
					h++;
				}
				j++;
			}
			return new Type.Product(dimens, 0);
		}

		/// <summary>
		/// Maps from a dimension basis to this unit system.
		/// </summary>
		/// <param name="global">
		/// Represents absolute SI dimensions.
		/// </param>
		/// <returns>This unit system's representation of <c>global</c>.</returns>
		public double[] ChangeBasis(int[] global) {
			double[] local = new double[m_rank];
			for(int k = 0; k != m_rank; k++) {
				for(int l = 0; l != m_rank; l++) {
					local[k] += m_gtol[k, l] * global[l];
				}
			}
			return local;
		}

		/// <summary>
		/// Maps to a dimension basis.
		/// </summary>
		/// <param name="local">
		/// Represents this dimension basis.
		/// </param>
		/// <returns>SI dimension basis equivalent of <c>local</c>.</returns>
		public int[] ChangeBasis(double[] local) {
			int[] global = new int[m_rank];
			for(int k = 0; k != m_rank; k++) {
				double s = 0;
				for(int l = 0; l != m_rank; l++) {
					// The terms are summed exactly and the total is rounded to the nearest
					// integer.
					s += m_ltog[k, l] * local[l];
				}
				global[k] = (int)Math.Round(s);
			}
			return global;
		}

		/// <summary>
		/// Returns <c>true</c> if symbol is used for unit somewhere in the system.
		/// </summary>
		public bool IsUnitSymbol(string sym) {
			return m_unit_syms.ContainsKey(sym);
		}

		/// <summary>Nulls out remoting lifetime service.</summary>
		public override object InitializeLifetimeService() {
			// A null lease keeps the remoted object alive for as long as the application domain
			// lives.
			return null;
		}

		private int GetDimensionIndex(Type dimension) {
			int i = Array.BinarySearch(m_dims, dimension);
			if(i >= 0)
				return i;
			// The dimension is not in this basis. Inside the Basis setter, this error becomes "not
			// a basis".
			throw new ArgumentException("bad dimension", dimension.ToString());
		}

		private static Type.Product GetDimensions(string signature) {
			Type t = Type.Parse(signature);
			return t.GetDimensionTypeProduct();
		}

		/// <summary>
		/// This is Gauss-Jordan elimination done on columns: matrix[j, k] is row j of column k.
		/// Column operations are mirrored on the identity matrix, which ends up as the inverse. The
		/// input is cloned and not modified.
		/// </summary>
		private static double[,] Inverse(double[,] matrix) {
			int n = matrix.GetUpperBound(0) + 1;
			double[,] inverse = new double[n, n];
			matrix = (double[,])matrix.Clone();
			for(int k = 0; k != n; k++)
				inverse[k, k] = 1;
			for(int k = 0; k != n; k++) {
				// A near-zero pivot is repaired by adding a later column whose entry in row k is
				// nonzero.
				if(IsSmall(matrix[k, k])) {
					for(int i = k + 1; i != n; i++) {
						if(!IsSmall(matrix[k, i])) {
							for(int j = 0; j != n; j++) {
								matrix[j, k] += matrix[j, i];
								inverse[j, k] += inverse[j, i];
							}
							break;
						}
					}
				}
				double a = matrix[k, k];
				if(IsSmall(a))
					throw new ArgumentException("singular matrix", "matrix");
				for(int j = 0; j != n; j++) {
					matrix[j, k] /= a;
					inverse[j, k] /= a;
				}
				for(int i = 0; i != n; i++) {
					if(i != k) {
						double b = matrix[k, i];
						if(b != 0) {
							for(int j = 0; j != n; j++) {
								matrix[j, i] -= b * matrix[j, k];
								inverse[j, i] -= b * inverse[j, k];
							}
						}
					}
				}
			}
			return inverse;
		}

		/// <summary>
		/// The tolerance of 1e-12 absorbs rounding error from the divisions in Inverse.
		/// </summary>
		private static bool IsSmall(double d) {
			return -1e-12 < d && d < 1e-12;
		}

		private static int Count(int[] array) {
			int c = 0;
			foreach(int i in array)
				if(i != 0)
					c++;
			return c;
		}

		private static int Count(double[] array) {
			int c = 0;
			foreach(double i in array) {
				double i_ = (double)i;
				if(i_ != 0)
					c++;
			}
			return c;
		}

		private class Default : IComparable {
			public readonly int[] Vector;
			public readonly int Scalar;
			public readonly int Order;
			public readonly Unit Unit;

			public Default(int[] global, Unit unit)
				: this(global) {
				Unit = unit;
			}

			/// <summary>
			/// Scalar is the GCD of the nonzero entries, signed like the first nonzero entry. Order
			/// keeps its absolute value. For example, {-4,0,6} gives Scalar -2, Order 2 and Vector
			/// {2,0,-3}. An all-zero vector keeps Scalar 0.
			/// </summary>
			public Default(int[] global) {
				Vector = (int[])global.Clone();
				Scalar = 0;
				int first_scalar = 0;
				foreach(int k in Vector) {
					if(k != 0) {
						if(first_scalar == 0)
							Scalar = Math.Abs(first_scalar = k);
						else
							Scalar = Rational.GCD(Scalar, k);
					}
				}
				Order = Scalar;
				if(first_scalar < 0)
					Scalar = -Scalar;
				else if(Scalar == 0 || Scalar == 1)
					return;
				for(int i = 0; i != Vector.Length; i++)
					Vector[i] /= Scalar;
			}

			public override int GetHashCode() {
				int hash = 0;
				foreach(int i in Vector) {
					// The hash rotates left by 4 bits and mixes in each coordinate modulo 16, so
					// vectors that are equal under Equals always hash alike.
					hash = (hash << 4) | (hash >> 28);
					hash ^= i % 16;
				}
				return hash;
			}

			/// <summary>
			/// Only the reduced vectors are compared, so defaults for different powers of one
			/// dimension are equal keys.
			/// </summary>
			public override bool Equals(object o) {
				Default d = (Default)o;
				for(int i = 0; i != Vector.Length; i++) {
					if(Vector[i] != d.Vector[i])
						return false;
				}
				return true;
			}

			/// <summary>
			/// The order is reversed so that sorting puts larger Order values first.
			/// </summary>
			public int CompareTo(object o) {
				Default d = (Default)o;
				return d.Order.CompareTo(Order);
			}
		}
	}
}
