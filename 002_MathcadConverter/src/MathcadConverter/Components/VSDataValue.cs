using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using MathcadConverter.Automation;
using VSINTERFACESLib;
using Lorrevex;
using Type = Mcd.Type;

namespace MathcadConverter.Components
{
	public class VSDataValue : MatrixValue, IVSDataType, IVSUnitData, IPersistStream, IPersist, IVSPersistStream
	{
		/// <summary>
		/// Fixed 8-dimension basis used to exchange unit powers; only the first 7 have names in
		/// GetUnitName.
		/// </summary>
		private static readonly UnitSystem UnitSystemSI = new UnitSystem("", 4, "",
			new Unit[] { new Unit("", "", "", 1, "V{Mass        60000}"),
						 new Unit("", "", "", 1, "V{Length      60000}"),
						 new Unit("", "", "", 1, "V{Time        60000}"),
						 new Unit("", "", "", 1, "V{Current     60000}"),
						 new Unit("", "", "", 1, "V{Temperature 60000}"),
						 new Unit("", "", "", 1, "V{Luminosity  60000}"),
						 new Unit("", "", "", 1, "V{Substance   60000}"),
						 new Unit("", "", "", 1, "V{Money       60000}")},
			new Unit[] {});


		/// <summary>
		/// Seven 0xFF bytes: a 0xFF length byte, a 0xFFFF ushort and a 0xFFFFFFFF uint, which
		/// ReadString reads as null, meaning a nested record follows.
		/// </summary>
		private static readonly byte[] MatrixMarker = { 255, 255, 255, 255, 255, 255, 255 };

		GCHandle handleR;
		GCHandle handleI;
		double[] powers;

		public VSDataValue()
		{
		}

		public VSDataValue(MatVal mat) : base(mat)
		{ }

		public VSDataValue(MatVal mat, Type type) : base(mat, type)
		{ }

		public VSDataValue(MatVal mat, Type type, UnitSystem unitSystem) : base(mat, type, unitSystem)
		{ }

		/// <summary>
		/// Powers are computed lazily from the type's product, edited through SetUnitValue, and
		/// folded back into the type by MplType.
		/// </summary>
		protected double[] Powers
		{
			get
			{
				if (powers == null)
				{
					Type.Product product = this.Product;
					if (product == null)
						powers = new double[UnitSystemSI.Rank]; // dimensionless values
					else
					{
						int[] st = UnitSystemSI.GetCoordinates(product);
						powers = UnitSystemSI.ChangeBasis(st);
					}
				}

				return powers;
			}
		}

		public override Type MplType
		{
			get
			{
				// Pending power edits are written into the 'V' node under any 'M' wrappers, then
				// cleared so later reads use the type tree.
				if (powers != null)
				{
					// construct Mcd product
					int[] st = UnitSystemSI.ChangeBasis(powers);

					Type.Product product = UnitSystemSI.GetDimensions(st);

					// update type tree with new product
					Type type = base.MplType;
					for (; type.Root == 'M'; type = type[1]) { }
					if (type.Root == 'V')
					{
						type[1] = product;
					}

					powers = null;
				}

				return base.MplType; //type tree is always up to date
			}
		}

		public bool IsScalar
		{
			get
			{
				return Matrix.Rows == 1 && Matrix.Cols == 1;
			}
		}

		public object Core
		{
			set
			{
				core = value;
			}
		}

		// ------------------
		// --- IVSDataType
		// ------------------

		bool IVSDataType.IsComplex
		{
			get { return base.IsComplex; }
			set { base.IsComplex = value; }
		}

		public void InitNew(UInt32 rows, UInt32 cols, bool bImag)
		{
			core = new MatVal((int)rows, (int)cols, bImag);
		}

		public IVSDataType Clone()
		{
			MatVal clone = new MatVal(base.Matrix);
			return new VSDataValue(clone, MplType, UnitSystem);
		}

		public VSDATATYPE DataType
		{
			get
			{
				// is string?
				if (IsScalar && IsString(0, 0))
					return VSDATATYPE.VT_STR;
				// complex?
				if (IsComplex)
					return VSDATATYPE.VT_CPLX;

				return VSDATATYPE.VT_DBL;
			}
		}

		public uint Dimensions
		{
			get
			{
				// matrix or scalar?
				if (!IsScalar)
					return 2;
				else
					return 1;
			}
		}

		public VSDATABOUNDS Bounds
		{
			get
			{
				return new VSDATABOUNDS() { Rows = Matrix.Rows, Cols = Matrix.Cols };
			}
			set
			{
				// The shrink branch also runs when one side grows and the other shrinks; the new
				// matrix takes the target size and keeps the overlapping top-left block.
				if (value.Rows < Rows || value.Cols < Cols) // shrink matrix
				{
					// copy necessary terms before reallocating
					MatVal temp = Matrix;

					// preserve submatrices
					if (Rows > value.Rows || Cols > value.Cols)
						temp = temp.SubMatrix(0, (uint)Math.Min(Rows, value.Rows),
											  0, (uint)Math.Min(Cols, value.Cols));

					// reallocate
					core = new MatVal(value.Rows, value.Cols);

					// restore preserved entries
					Matrix.setmatrix(0, 0, temp);
				}
				else if (value.Rows > Rows || value.Cols > Cols) // grow matrix
				{
					// set() automatically resizes the matrix 
					core = Matrix.mcd_set_2((int)(value.Rows - 1), (int)(value.Cols - 1),
											new NumVal(0));
				}
			}
		}

		public int Lock(bool writeLock)
		{
			lock (this)
			{
				// Only one pin at a time; empty matrices have no buffer to expose.
				if (handleR.IsAllocated || Matrix.Rows == 0 || Matrix.Cols == 0)
					throw HRESULT.S_FALSE;

				// Unpacked matrices, and immutable ones opened for writing, are copied first so
				// the pinned buffer is contiguous and private.
				if (!Matrix.Packed || writeLock && Matrix.Immutable)
				{
					// reallocate using a copy    
					core = new MatVal(Matrix);
				}


				// pin array, saving the gc handles for later
				handleR = GCHandle.Alloc(Matrix.m_rarr, GCHandleType.Pinned);
				IntPtr ptrR = handleR.AddrOfPinnedObject();

				// return function result
				return ptrR.ToInt32();
			}
		}

		public int LockI(bool writeLock)
		{
			lock (this)
			{
				if (handleI.IsAllocated || !IsComplex || Matrix.Rows == 0 || Matrix.Cols == 0)
					throw HRESULT.S_FALSE;

				if (!Matrix.Packed || writeLock && Matrix.Immutable)
				{
					// reallocate using a copy    
					core = new MatVal(Matrix);
				}


				// pin array, saving the gc handles for later
				handleI = GCHandle.Alloc(Matrix.m_iarr, GCHandleType.Pinned);
				IntPtr ptrI = handleI.AddrOfPinnedObject();

				// return function result
				return ptrI.ToInt32();
			}
		}

		public void Unlock()
		{
			lock (this)
			{
				// Free throws if the handle was never allocated, so Unlock must follow a
				// successful Lock.
				handleR.Free();
			}
		}

		public void UnlockI()
		{
			lock (this)
			{
				handleI.Free();
			}
		}

		public bool IsString(uint row, uint col)
		{
			object o = Matrix.mcd_get_2((int)row, (int)col);
			return o is string;
		}

		public bool IsMatrix(uint row, uint col)
		{
			object o = Matrix.mcd_get_2((int)row, (int)col);
			return o is MatVal;
		}

		public bool IsObject(uint row, uint col)
		{
			object o = Matrix.mcd_get_2((int)row, (int)col);
			// Anything that is not a number, including strings and matrices, counts as an object.
			return !(o is NumVal);
		}

		// returns the string element at position row x col
		public string GetStringValue(uint row, uint col)
		{
			return (string)Matrix.mcd_get_2((int)row, (int)col);
		}

		// inserts a string element at position row x col
		public void SetStringValue(uint row, uint col, String str)
		{
			core = Matrix.mcd_set_2((int)row, (int)col, str);
		}

		// returns element at position row x col
		public IVSDataType GetElement(uint row, uint col)
		{
			object val = ((IMatrixValue)this).GetElement((int)row, (int)col);
			return VSValueFactory.Instance.AutomationToVSData(val) as IVSDataType;
		}

		// inserts element at position row x col
		public void SetElement(uint row, uint col, IVSDataType elem)
		{
			object val = VSValueFactory.Instance.VSDataToAutomation(elem);

			((IMatrixValue)this).SetElement((int)row, (int)col, val);
		}

		// creates a submatrix copy starting at position (srow, scol)
		public IVSDataType GetSubmatrix(UInt32 srow, UInt32 scol, VSDATABOUNDS bounds)
		{
			// The end bounds are exclusive: rows srow to srow+Rows-1.
			MatVal submatrix = Matrix.SubMatrix(srow, srow + (uint)bounds.Rows, scol, scol + (uint)bounds.Cols);

			// new dimensionality if necessary
			object val = VSValueFactory.Instance.EngineToAutomation(submatrix);

			// create scalar or matrix
			return VSValueFactory.Instance.AutomationToVSData(val) as IVSDataType;
		}

		// replaces a submatrix copy starting at (drow, dcol)
		public void SetSubmatrix(UInt32 drow, UInt32 dcol, IVSDataType mat)
		{
			MatVal submatrix;

			// convert input to a MatVal
			if (mat.Dimensions == 1)
			{
				submatrix = VSValueFactory.Instance.AutomationToEngine(mat) as MatVal;
			}
			else
			{
				object val = VSValueFactory.Instance.VSDataToAutomation(mat);
				submatrix = VSValueFactory.Instance.AutomationToEngine(val) as MatVal;
			}

			// clip submatrix
			if (submatrix.Rows > Rows - drow || submatrix.Cols > Cols - dcol)
				submatrix = submatrix.SubMatrix(0, (uint)Math.Min(submatrix.Rows, Rows - drow), 0, (uint)Math.Min(submatrix.Cols, Cols - dcol));

			// paste submatrix
			Matrix.setmatrix((int)drow, (int)dcol, submatrix);
		}

		// ------------------
		// --- IVSUnitData
		// ------------------

		public void SetUnitSystem(int unit_sys)
		{
			// Only the fixed SI system is supported; any other code is refused.
			if (unit_sys != (int)UnitSystemSI.Code)
				throw new InvalidOperationException("deprecated method");
		}

		public void GetUnitSystem(ref int unit_sys)
		{
			unit_sys = (int)UnitSystemSI.Code;
		}

		public void GetNumBaseUnits(ref int res)
		{
			res = UnitSystemSI.Rank;
		}

		public void SetUnitValue(int index, double val)
		{
			if ((index >= UnitSystemSI.Rank) || (index < 0))
				throw new ArgumentException();

			// Writing through Powers marks the value for type rebuilding in MplType.
			Powers[index] = val;
		}

		public void GetUnitValue(int index, ref double result)
		{
			if ((index >= UnitSystemSI.Rank) || (index < 0))
				throw new ArgumentException();

			result = Powers[index];
		}

		public void GetUnitName(int index, ref string result)
		{

			switch (index)
			{
				case 0:
					result = "Mass";
					break;
				case 1:
					result = "Length";
					break;
				case 2:
					result = "Time";
					break;
				case 3:
					result = "Current";
					break;
				case 4:
					result = "Temperature";
					break;
				case 5:
					result = "Luminosity";
					break;
				case 6:
					result = "Substance";
					break;
				default:
					throw new ArgumentException();
			}
		}

		public override bool IsDimensionless
		{
			get
			{
				if (powers == null)
					return base.IsDimensionless;

				foreach (double val in powers)
					if (val != 0)
						return false;

				return true;
			}
		}

		// ------------------
		// --- IVSPersistStream
		// ------------------

		public Guid Clsid
		{
			get
			{
				if (IsComplex)
					return new Guid("AFB0955E-17BF-4260-A9FE-B7130DB73E80");
				else
					return new Guid("A7597964-9052-4386-BCC7-CE9F7B14EECA");
			}
		}

		public int IsDirty
		{
			get
			{
				// IsDirty is -1 when immutable and 0 otherwise.
				return Matrix.Immutable ? -1 : 0;
			}
		}

		// record layout
		//     dword = 1
		//     dword = data_type;       // VT_DBL, VT_STR or VT_CPLX
		//     dword = 8;               // sizeof(double)
		//     dword = dimensions_num;  // 1-scalar & 2-matrix
		//     dword = 0
		//     dword = 0
		//     dword = cols - 1
		//     dword = rows - 1
		//     dword = elemnts_num      // number of elements to write
		//     double x elemnts_num     // strings and nested records follow NaN markers
		//
		// complex values append
		//     dword = 1
		//     dword = elemnts_num
		//     double x elemnts_num     // imaginary parts

		public void Load(IStream pStm)
		{
			Load(pStm, false);
		}

		public void Load(IStream pStm, bool old)
		{
			try
			{
				if (pStm == null) throw new ArgumentNullException();

				// obtain stream OR-interface to IStream
				BitStream stm = new BitStream(pStm);

				// VT_DBL method fields
				UInt32 field = stm.ReadUInt(); // always 1
				UInt32 type = stm.ReadUInt(); // data type
				UInt32 rowSize = stm.ReadUInt(); // always 8 bytes = sizeof(double) per row
				UInt32 rank = stm.ReadUInt(); // either 1 - for a VSCLR or 2! - for a VSArray
				UInt32 lbnds1 = stm.ReadUInt();
				UInt32 lbnds2 = stm.ReadUInt();
				// The stream stores highest indexes, so rows and cols are each one more than the
				// stored values.
				UInt32 rows = stm.ReadUInt() + 1;
				UInt32 cols = stm.ReadUInt() + 1;
				UInt32 count = stm.ReadUInt();

				// every element occupies at least one double in the stream
				long available = Available(pStm);
				// Rejects headers whose element count cannot fit in the remaining bytes, which
				// prevents oversized allocations.
				if ((ulong)rows * cols > (ulong)Math.Max(available, 0) / 8)
					throw BitStream.SerializeException;

				// init mathcad matrix v
				InitNew(cols, rows, type == 3);

				// read real port of MatVal
				for (int i = 0; i < rows; i++)
				{
					for (int j = 0; j < cols; j++)
					{
						double real = stm.ReadDouble();

						// check whether it is a marker or not
						if (MatVal.IsPtrNan(ref real))
						{
							// read string
							string str = stm.ReadString(old);
							if (str != null)
							{
								Matrix.SetAt(j, i, str);
							}
							else
							{
								// read subrecord
								IVSDataType val = new VSDataValue();
								((IPersistStream)val).Load(AddRef(pStm));
								SetElement(j, i, val);
							}
						}
						else
						{
							Matrix.SetAt(j, i, real);
						}
					}
				}

				// read imaginary port of MatVal
				if (IsComplex)
				{
					field = stm.ReadUInt(); // always 1
					count = stm.ReadUInt();

					for (int i = 0; i < rows; i++)
					{
						for (int j = 0; j < cols; j++)
						{
							double imag = stm.ReadDouble();
							Matrix.set_2i(j, i, imag);
						}
					}
				}
			}
			finally
			{
				// This method takes ownership of one stream reference and always releases it, even
				// on failure.
				Marshal.ReleaseComObject(pStm);
			}
		}

		// number of bytes between the current position and the end of the stream
		private static long Available(IStream stm)
		{
			System.Runtime.InteropServices.ComTypes.STATSTG stat;
			stm.Stat(out stat, 1);
			IntPtr pos = Marshal.AllocHGlobal(sizeof(long));
			try
			{
				stm.Seek(0, 1, pos);
				return stat.cbSize - Marshal.ReadInt64(pos);
			}
			finally
			{
				Marshal.FreeHGlobal(pos);
			}
		}

		// takes one more reference on the stream wrapper, for a callee that releases it
		private static IStream AddRef(IStream stm)
		{
			IntPtr unk = Marshal.GetIUnknownForObject(stm);
			try
			{
				return (IStream)Marshal.GetObjectForIUnknown(unk);
			}
			finally
			{
				Marshal.Release(unk);
			}
		}

		public void Save(IStream pStm, bool fClearDirty)
		{
			Save(pStm, fClearDirty, false);
		}

		public void Save(IStream pStm, bool fClearDirty, bool old)
		{
			try
			{
				if (pStm == null) throw new ArgumentNullException();

				// obtain stream OR-interface to IStream
				BitStream stm = new BitStream(pStm);

				// VT_DBL method fields
				stm.WriteUInt(1); // always 1
				// Must match the order Load reads; the dimensions are written as highest indexes
				// (count minus one).
				stm.WriteUInt((uint)DataType); // data type
				stm.WriteUInt(8); // always 8 bytes = sizeof(double) per row
				stm.WriteUInt(Dimensions); // either 1 or 2
				stm.WriteUInt(0);
				stm.WriteUInt(0);
				// Cols-1 is written where Load reads rows, and Save's i and j swap matches Load's
				// (j, i) addressing.
				stm.WriteUInt((uint)(Matrix.Cols - 1));
				stm.WriteUInt((uint)(Matrix.Rows - 1));
				stm.WriteUInt((uint)(Matrix.Rows * Matrix.Cols));

				// write real port of MatVal
				for (int j = 0; j < Matrix.Cols; j++)
				{
					for (int i = 0; i < Matrix.Rows; i++)
					{
						// take a raw look at data
						double real = Matrix.get_real(i, j);

						// The raw marker double is written first, so Load can detect it before
						// reading the string or record.
						stm.WriteDouble(real);

						// check whether it is a marker or not
						if (MatVal.IsPtrNan(ref real))
						{
							// check string (old or new style)
							object val = Matrix.GetAt(i, j);
							if (val is string)
							{
								// write string
								stm.WriteString((string)val, old);
							}
							else
							{
								// write subrecord marker
								stm.WriteSome(MatrixMarker);

								// write subrecord
								IVSDataType submatrix = GetElement((uint)i, (uint)j);
								((IPersistStream)submatrix).Save(AddRef(pStm), false);
							}
						}
					}
				}

				// write imaginary port of MatVal
				if (IsComplex)
				{
					stm.WriteUInt(1); // always 1
					stm.WriteUInt((uint)(Matrix.Rows*Matrix.Cols));
					for (int j = 0; j < Matrix.Cols; j++)
					{
						for (int i = 0; i < Matrix.Rows; i++)
						{
							double imag = Matrix.get_imag(i, j);
							stm.WriteDouble(imag);
						}
					}
				}
			}
			finally
			{
				Marshal.ReleaseComObject(pStm);
			}
		}

		public long MaxSize
		{
			get
			{
				// Base size: 9 header dwords + 2 complex dwords = 11*4 bytes, plus 8 bytes
				// per element, twice for complex values. For example, a real 2x3 gives 44+48 = 92.
				long MaximumSize = 11 * 4 + Matrix.Rows * Matrix.Cols * 8 * (IsComplex ? 2 : 1);
				if (Matrix.HasPtrs)
				{
					foreach (int ptr in Matrix.m_parr)
					{
						int i = Matrix.RowOf(ptr);
						int j = Matrix.ColOf(ptr);
						object val = Matrix.GetAt(i, j);
						if (val is string)
						{
							MaximumSize += ((string)val).Length * 2; //conservative estimate
						}
						else
						{
							MaximumSize += ((IPersistStream)GetElement((uint)i, (uint)j)).MaxSize + 7;
						}
						MaximumSize += 7; //extra is allowed ie terminating zeros
					}
				}
				return MaximumSize;
			}
		}
	}

	public class VSValueFactory : ValueFactory
	{
		public static VSValueFactory Instance
		{
			// Returns a new factory on every access, not a shared instance.
			get { return new VSValueFactory(); }
		}

		internal static VSDataValue AutomationToVSData(object obj, Lorrevex.UnitSystem unitSystem)
		{
			Value val = obj as Value;
			if (val == null)
				return null;

			MatVal matrix = val.Core as MatVal; // matrix
			if (matrix == null)
			{
				// scalar or string
				matrix = new MatVal(1, 1);
				// Non-matrix cores are wrapped as 1x1, so strings and scalars share the matrix
				// path.
				matrix.SetAt(0, 0, val.Core as object);
			}

			return new VSDataValue(matrix, val.MplType, unitSystem);
		}

		internal static object VSDataToAutomation(object val, Lorrevex.UnitSystem unitSystem)
		{
			VSDataValue vsdata = val as VSDataValue;
			if (vsdata == null)
				return null;

			// unit conversion method for excel, not for mathcad calls
			if (unitSystem != null)
				((DimensionedValue)vsdata).UnitSystem = unitSystem;

			// scalars are converted
			if (vsdata.IsScalar)
				return ((IMatrixValue)vsdata).GetElement(0, 0);

			return vsdata;
		}

		public override object AutomationToVSData(object obj)
		{
			return VSValueFactory.AutomationToVSData(obj, null);
		}

		public override object VSDataToAutomation(object val)
		{
			return VSValueFactory.VSDataToAutomation(val, null);
		}
	}
}
