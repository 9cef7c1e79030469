/*
 * Wraps a Mathcad matrix value for COM callers as a VS data value, covering cell access, resizing,
 * pinning raw arrays, unit powers and stream persistence. Members work on the inherited Matrix and
 * core. InitNew, Bounds and SetStringValue replace core and Lock may, while SetSubmatrix writes
 * into Matrix. Load and Save share one column-major layout: nine header uints, one double per cell
 * with a string or nested-matrix payload after pointer cells, then the imaginary parts. Each
 * releases the stream it is handed, so nested elements get an extra reference first.
 */
using System;
using Lorrevex;
using VSINTERFACESLib;
using System.Runtime.InteropServices;
using System.Threading;
using Mathcad.Automation;
using System.Runtime.InteropServices.ComTypes;
using System.IO;

namespace Mathcad.Components
{
    public class VSDataValue : MatrixValue, IVSDataType, IVSUnitData, IPersistStream, IVSPersistStream
    {
        /// <summary>
        /// Written by Save before each nested matrix element's own serialized data.
        /// </summary>
        private static readonly byte[] MatrixMarker = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

        /// <summary>
        /// Pin handles for the real and imaginary arrays; an allocated handle marks that part as
        /// locked until Unlock or UnlockI frees it.
        /// </summary>
        GCHandle handleR;
        GCHandle handleI;

        /// <summary>
        /// The empty constructor lets Load build nested elements, and their Load then sets core
        /// through InitNew.
        /// </summary>
        public VSDataValue()
        {
        }

        /// <summary>
        /// Wraps an existing MatVal; Clone passes it a fresh copy.
        /// </summary>
        public VSDataValue(MatVal mat) : base(mat) { }

        #region Utility funcs.

        /// <summary>
        /// Turns the powers into integer coordinates through the unit system's ChangeBasis and
        /// replaces the dimension of core, which must be a DimVal or the cast throws.
        /// </summary>
        void SetPowers(double[] powers)
        {
            DimVal dv = (DimVal)core;
            int[] newpows = RuntimeOptions.the_unit_system.ChangeBasis(powers);
            Lorrevex.Type.Product newprod = RuntimeOptions.the_unit_system.GetDimensions(newpows);
            dv.m_dim = Dim.New(newprod);
        }

        double[] GetPowers()
        {
            // A null Dim counts as dimensionless: a zero vector of length Rank, so every power
            // reads as 0.
            int[] oldpows = Dim == null ? new int[RuntimeOptions.the_unit_system.Rank] : Dim.Coordinates;
            return RuntimeOptions.the_unit_system.ChangeBasis(oldpows);
        }

        private static long StreamLength(IStream pStm)
        {
            System.Runtime.InteropServices.ComTypes.STATSTG stat;
            // Flag 1 asks Stat to leave out the name, so only the size is fetched and no name
            // string has to be freed.
            pStm.Stat(out stat, 1); // STATFLAG_NONAME
            return stat.cbSize;
        }

        // takes one more reference on the stream wrapper, for a callee that releases it
        private static IStream AddRef(IStream pStm)
        {
            // GetIUnknownForObject adds a reference of its own; the Release in finally drops it
            // once the wrapper has been obtained.
            IntPtr unk = Marshal.GetIUnknownForObject(pStm);
            try
            {
                return (IStream)Marshal.GetObjectForIUnknown(unk);
            }
            finally
            {
                Marshal.Release(unk);
            }
        }

        #endregion

        public bool IsScalar
        {
            get
            {
                return Matrix.Rows == 1 && Matrix.Cols == 1;
            }
        }

        #region IVSDataType

        public void InitNew(uint rows, uint cols, bool bImag)
        {
            // Replaces core with a rows x cols matrix that has an imaginary part when bImag is
            // set; Load calls this after checking the header.
            core = new MatVal((int)rows, (int)cols, bImag);
        }

        public IVSDataType Clone()
        {
            // this method makes a copy of the matrix itself.
            MatVal mat = new MatVal(Matrix);
            return new VSDataValue(mat);
        }

        public VSDATATYPE DataType
        {
            get
            {
                // A string is reported only for a 1x1 value whose single cell holds a string;
                // complex is checked before the real default.
                if (IsScalar && IsString(0, 0)) return VSDATATYPE.VSDATATYPE_STRING;
                if (IsComplex) return VSDATATYPE.VSDATATYPE_COMPLEX;
                return VSDATATYPE.VSDATATYPE_REAL;
            }
        }

        public uint Dimensions
        {
            get
            {
                // Any matrix other than 1x1, a single row or column included, counts as
                // two-dimensional.
                return IsScalar ? 1u : 2;
            }
        }

        public VSDATABOUNDS Bounds
        {
            get
            {
                return new VSDATABOUNDS
                {
                    Rows = Matrix.Rows,
                    Cols = Matrix.Cols
                };
            }
            set
            {
                // A smaller row or column count crops to the overlap of the old and new sizes;
                // otherwise a larger size writes a zero at the new last cell, e.g. 2x2 to 3x4
                // writes (2,3), and the returned matrix becomes core.
                if (value.Rows < Rows || value.Cols < Cols)
                {
                    MatVal old = Matrix;
                    // For example, 4x4 to 2x3 keeps rows 0..1 and columns 0..2, and new MatVal
                    // gives core its own copy.
                    if (Rows > value.Rows || Cols > value.Cols)
                        old = old.SubMatrix(0, (uint)Math.Min(Rows, value.Rows), 
                            0, (uint)Math.Min(Cols, value.Cols));
                    core = new MatVal(old);
                }
                else if ((value.Rows > Rows || value.Cols > Cols))
                    core = Matrix.mcd_set_2(value.Rows - 1, value.Cols - 1, new NumVal(0));
            }
        }

        /// <summary>
        /// Pins the real array and returns its address as an int. A second Lock before Unlock, or
        /// an empty matrix, throws HRESULT.S_FALSE, and each successful Lock must be paired with
        /// Unlock or the array stays pinned.
        /// </summary>
        public int Lock(bool writeLock)
        {
            lock(this)
            {
                if (handleR.IsAllocated || Matrix.Rows == 0 || Matrix.Cols == 0)
                    throw HRESULT.S_FALSE;
                // An unpacked matrix, or a write lock on an immutable one, is first copied into a
                // new MatVal, so the caller gets this value's own array to work on.
                if (!Matrix.Packed || (writeLock && Matrix.Immutable))
                    core = new MatVal(Matrix);
                handleR = GCHandle.Alloc(Matrix.m_rarr, GCHandleType.Pinned);
                return handleR.AddrOfPinnedObject().ToInt32();
            }
        }

        public int LockI(bool writeLock)
        {
            lock(this)
            {
                // Only complex, non-empty matrices have an imaginary array to pin; an existing
                // imaginary lock also throws.
                if (handleI.IsAllocated || !IsComplex || Matrix.Rows == 0 || Matrix.Cols == 0)
                    throw HRESULT.S_FALSE;
                if (!Matrix.Packed || (writeLock && Matrix.Immutable))
                    core = new MatVal(Matrix);
                handleI = GCHandle.Alloc(Matrix.m_iarr, GCHandleType.Pinned);
                return handleI.AddrOfPinnedObject().ToInt32();
            }
        }

        public void Unlock()
        {
            lock(this)
            {
                // GCHandle.Free throws if the handle was never allocated, so Unlock is valid only
                // after a successful Lock.
                handleR.Free();
            }
        }

        public void UnlockI()
        {
            lock(this)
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
            // Any cell that is not a plain number, strings and nested matrices included, counts as
            // an object.
            return !(o is NumVal);
        }

        public string GetStringValue(uint row, uint col)
        {
            DimVal val = (DimVal)Matrix.mcd_get_2((int)row, (int)col);
            return val.IsString;
        }

        public void SetStringValue(uint row, uint col, string str)
        {
            // Stores the matrix returned by mcd_set_2 as core, the same pattern Bounds uses to
            // grow.
            core = Matrix.mcd_set_2((int)row, (int)col, new StrVal(str));
        }

        public IVSDataType GetElement(uint row, uint col)
        {
            // The element goes from its automation form to a VS data wrapper; a result that is not
            // an IVSDataType becomes null through the as cast.
            object obj = ((IMatrixValue)this).GetElement((int)row, (int)col);
            return VSValueFactory.Instance.AutomationToVSData(obj) as IVSDataType;
        }

        public void SetElement(uint row, uint col, IVSDataType elem)
        {
            object obj = VSValueFactory.Instance.VSDataToAutomation(elem);
            ((IMatrixValue)this).SetElement((int)row, (int)col, obj);
        }

        public IVSDataType GetSubmatrix(uint srow, uint scol, VSDATABOUNDS bounds)
        {
            // End indices are start plus bounds, so srow 1 with 2 rows asks SubMatrix for 1 to 3;
            // the block then goes from engine to automation to VS data.
            MatVal val = Matrix.SubMatrix(srow, srow + (uint)bounds.Rows, scol, scol + (uint)bounds.Cols);
            object obj = VSValueFactory.Instance.EngineToAutomation(val);
            return VSValueFactory.Instance.AutomationToVSData(obj) as IVSDataType;
        }

        public void SetSubmatrix(uint drow, uint dcol, IVSDataType mat)
        {
            object automationValue;
            MatVal arg;

            // A 1x1 argument (Dimensions 1) is converted straight to the engine, while larger ones
            // pass through the automation form first; either way arg is null if the result is not
            // a MatVal.
            if (mat.Dimensions == 1)
            {
                automationValue = VSValueFactory.Instance.AutomationToEngine(mat);
                arg = automationValue as MatVal;
            }
            else
            {
                object obj = VSValueFactory.Instance.VSDataToAutomation(mat);
                arg = VSValueFactory.Instance.AutomationToEngine(obj) as MatVal;
            }

            // Crops the block to what fits from (drow, dcol) to the bottom-right corner: a 4x4
            // block placed into a 5x5 matrix at row 3, column 0 becomes 2x4.
            if (arg.Rows > (Rows - drow) || arg.Cols > (Cols - dcol))
                arg = arg.SubMatrix(0, (uint)Math.Min(arg.Rows, Rows - drow), 0, (uint)Math.Min(arg.Cols, Cols - dcol));

            // setblock writes into the current Matrix instead of replacing core.
            Matrix.setblock((int)drow, (int)dcol, arg);
        }

        #endregion

        #region IVSUnitData

        /// <summary>
        /// Only unit system 4 is accepted and any other value throws; GetUnitSystem always reports
        /// 4.
        /// </summary>
        public void SetUnitSystem(int unit_sys) 
        {
            // Nuked. Use automation if you care about unit systems.
            if( unit_sys != 4 ) {
                throw new InvalidOperationException("deprecated method");
            }
        }

        public void GetUnitSystem(ref int unit_sys) 
        { 
            unit_sys = 4; 
        }

        public void GetNumBaseUnits(ref int res) 
        { 
            res = RuntimeOptions.the_unit_system.Rank; 
        }

        public void SetUnitValue(int index, double val)
        {
            if (index >= RuntimeOptions.the_unit_system.Rank || index < 0)
                throw new ArgumentException();
            // Reads all powers, changes one and writes them all back, so the other base dimensions
            // keep their values; valid indexes run from 0 to Rank-1.
            double[] pows = GetPowers();
            pows[index] = val;
            SetPowers(pows);
        }

        public void GetUnitValue(int index, ref double result)
        {
            if (index >= RuntimeOptions.the_unit_system.Rank || index < 0)
                throw new ArgumentException();
            double[] pwrs = GetPowers();
            result = pwrs[index];
        }

        public void GetUnitName(int index, ref string result)
        {
            // Names cover indexes 0 to 7 only, and any other index throws ArgumentException
            // whatever Rank is.
            switch (index)
            {
                case 0: result = "Mass"; break;
                case 1: result = "Length"; break;
                case 2: result = "Time"; break;
                case 3: result = "Current"; break;
                case 4: result = "Temperature"; break;
                case 5: result = "Luminosity"; break;
                case 6: result = "Substance"; break;
                case 7: result = "Money"; break;

                default: throw new ArgumentException();
            }
        }

        public virtual bool IsDimensionless
        {
            get
            {
                return Dim.Id_b(Dim);
            }
        }

        #endregion

#region IPersistStream

        public Guid Clsid
        {
            get
            {
                // Reports one of two class ids, depending on whether the value has an imaginary
                // part.
                return IsComplex ?
                    new Guid("6DB86EC5-0A1A-11E0-B0C0-11F8E2A8C36C") :
                    new Guid("6DA95394-0A1A-11E0-8D8A-11F8E2A8C36C");
            }
        }
        
        public int IsDirty
        {
            get
            {
                // Immutable matrices report -1 and others 0; through PreserveSig this int reaches
                // the caller unchanged.
                return Matrix.Immutable ? -1 : 0;
            }
        }

        public void Load(IStream pStm)
        {
            // Delegates with old set to false, which is then passed on to string reading.
            Load(pStm, false);
        }

        public void Load(IStream pStm, bool old)
        {
            try
            {
                if (pStm == null) throw new ArgumentNullException();

                BitStream stream = new BitStream(pStm);
                uint data_type, dims;

                // The header has nine uints in Save's order: version, data type, a field Save sets
                // to 8, dimensions, two zero fields, cols-1, rows-1 and the cell count. Data type,
                // cols and rows drive the rest of the load.
                uint version = stream.ReadUInt();
                data_type = stream.ReadUInt();
                stream.ReadUInt();
                dims = stream.ReadUInt();
                stream.ReadUInt(); // b0
                stream.ReadUInt(); // b1
                // Stored counts are one less than the size, so stored values 2 and 0 give a 1-row,
                // 3-column matrix.
                uint cols = stream.ReadUInt() + 1;
                uint rows = stream.ReadUInt() + 1;
                stream.ReadUInt();

                // every cell takes at least one 8-byte double in the stream
                if (rows > int.MaxValue || cols > int.MaxValue ||
                    (ulong)rows * cols > (ulong)Math.Max(0L, StreamLength(pStm)) / 8)
                    throw new InvalidDataException();

                // Only data type 3 creates an imaginary part. The check above rejects, for
                // example, 110 cells in an 800-byte stream, which can hold at most 100 doubles.
                InitNew(rows, cols, data_type == 3);
                // Cells are read column by column with rows varying fastest, the same order Save
                // writes them in.
                for (int j = 0; j < cols; j++)
                    for (int i = 0; i < rows; i++)
                    {
                        double real = stream.ReadDouble();
                        // A pointer NaN marks a non-numeric cell whose payload follows: a string
                        // when ReadString returns one, otherwise a nested value loaded from the
                        // current stream position.
                        if (MatVal.IsPtrNan(ref real))
                        {
                            string s = stream.ReadString(old);
                            if (s != null)
                                Matrix.set_ptrs_2(i, j, s);
                            else
                            {
                                // The nested Load releases its stream in finally, so it gets an
                                // extra reference through AddRef and this method's pStm stays
                                // usable.
                                IVSDataType val = new VSDataValue();
                                (val as IPersistStream).Load(AddRef(pStm));
                                SetElement(i, j, val);
                            }
                        }
                        else
                            Matrix.set_2(i, j, real);
                    }
                if (IsComplex)
                {
                    // Skips the two uints Save writes before the imaginary parts, which follow in
                    // the same column-major order.
                    stream.ReadUInt(); // b0
                    stream.ReadUInt(); // b1
                    for (int j = 0; j < cols; j++)
                        for (int i = 0; i < rows; i++)
                        {
                            double imag = stream.ReadDouble();
                            Matrix.set_2i(i, j, imag);
                        }
                }
            }
            finally
            {
                // Releases the caller's stream reference even when reading throws, so each call
                // consumes one reference.
                Marshal.ReleaseComObject(pStm);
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
                BitStream stream = new BitStream(pStm);
                // Writes the header in the order Load reads it; for a 2x3 matrix the size fields
                // are 2 (cols-1), 1 (rows-1) and 6 cells.
                stream.WriteUInt(1);
                stream.WriteUInt((uint)DataType);
                stream.WriteUInt(8);
                stream.WriteUInt(Dimensions);
                stream.WriteUInt(0);
                stream.WriteUInt(0);
                stream.WriteUInt((uint)Matrix.Cols - 1);
                stream.WriteUInt((uint)Matrix.Rows - 1);
                stream.WriteUInt((uint)(Matrix.Rows * Matrix.Cols));
                for (int j = 0; j < Matrix.Cols; j++)
                    for (int i = 0; i < Matrix.Rows; i++)
                    {
                        // The real double is always written first, so a pointer cell's NaN tells
                        // Load that a payload follows.
                        double dbl = Matrix.get_real(i, j);
                        stream.WriteDouble(dbl);
                        if (MatVal.IsPtrNan(ref dbl))
                        {
                            object e = Matrix.get_2_ptr(i, j);
                            if (e is string)
                                stream.WriteString((string)e, old);
                            else
                            {
                                // A nested matrix gets the marker, then its own full header and
                                // cells through a recursive Save on an extra stream reference.
                                stream.WriteSome(MatrixMarker);
                                IVSDataType elem = GetElement((uint)i, (uint)j);
                                (elem as IPersistStream).Save(AddRef(pStm), false);
                            }
                        }
                    }
                // Imaginary parts follow all the real cells, after a 1 and the cell count, which
                // Load skips.
                if (IsComplex)
                {
                    stream.WriteUInt(1);
                    stream.WriteUInt((uint)(Matrix.Rows * Matrix.Cols));
                    for (int j = 0; j < Matrix.Cols; j++)
                        for (int i = 0; i < Matrix.Rows; i++)
                            stream.WriteDouble(Matrix.get_imag(i, j));
                }
            }
            finally
            {
                // Save also releases the stream it is given, even when writing fails.
                Marshal.ReleaseComObject(pStm);
            }
        }

        /// <summary>
        /// Upper bound: 44 header bytes plus 8 per cell (16 when complex), then per pointer cell 7
        /// bytes plus two bytes per string character or the nested size plus 7.
        /// </summary>
        public long MaxSize
        {
            get
            {
                // Starts from the header plus fixed cell bytes: a real 2x2 gives 44+32=76 and a
                // complex 2x2 gives 44+64=108.
                long size = 44 + (long)Matrix.Rows * Matrix.Cols * 8 * (IsComplex ? 2 : 1);
                // Each pointer cell adds its payload plus 7. A 3-character string in that real 2x2
                // adds 6+7, giving 89, and a nested element adds its own MaxSize plus 14.
                if (Matrix.HasPtrs)
                    foreach (int index in Matrix.m_parr)
                    {
                        // Here j holds the row and i the column, and both get_2_ptr and GetElement
                        // take the row first.
                        int j = Matrix.RowOf(index),
                            i = Matrix.ColOf(index);
                        object elem = Matrix.get_2_ptr(j, i);
                        string str = elem as string;
                        if (str != null)
                            size += str.Length * 2;
                        else
                            size += (GetElement((uint)j, (uint)i) as IPersistStream).MaxSize + 7;
                        size += 7;
                    }
                return size;
            }
        }
#endregion

        #region IVSPersistStream

        /// <summary>
        /// Explicit implementation that forwards both get and set to the inherited IsComplex.
        /// </summary>
        bool IVSDataType.IsComplex
        {
            get { return base.IsComplex; }
            set { base.IsComplex = value; }
        }
        #endregion
    }
}
