/*
 * Declares typed views over an automation value. IValueProxy is the common base: its As*
 * properties narrow it to a scalar, string, matrix, function or symbolic view, and it also exposes
 * units, the simplify setting and XML output. The matrix view adds element and submatrix access,
 * shape tests, and a plain-data accessor that reports the kind of data in each row or column
 * before values are fetched by index range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using System.IO;
using Mathcad;
using MathcadAutomationPrivate;

namespace Mathcad.Automation
{
    public interface IValueProxy
    {
        #region Public Properties
        IScalarValueProxy AsScalar { get; }
        IStringValueProxy AsString { get; }
        IMatrixValueProxy AsMatrix { get; }
        IFunctionValueProxy AsFunction { get; }
        ISymbolicValueProxy AsSymbolic { get; }
        UnitPower[] Units { get;  }
        bool Simplify { get; }
        object Core { get; }
        string Xml { get; }
        #endregion

        #region Public Methods
        /// <summary>
        /// The TextWriter and XmlWriter overloads come in threes, each shorter one leaving off the
        /// trailing scaleFactor and then simplify arguments.
        /// </summary>
        void WriteXml(TextWriter writer, bool simplify, double scaleFactor);
        void WriteXml(TextWriter writer, bool simplify);
        void WriteXml(TextWriter writer);

        void WriteXml(System.Xml.XmlWriter xml, bool simplify, double scaleFactor);
        void WriteXml(System.Xml.XmlWriter xml, bool simplify);
        void WriteXml(System.Xml.XmlWriter xml);
        void WriteUnitsXml(System.Xml.XmlWriter xml);
        #endregion
    }

    public interface IScalarValueProxy : IValueProxy
    {
        double RealPart { get; }
        double ImagPart { get; }
    }

    /// <summary>
    /// Each kind is a separate bit, so kinds can be OR-ed together, e.g. Double | String gives
    /// 0x24; Uninitialized is zero, the empty set.
    /// </summary>
    [Flags]
    public enum PlainDataTypes : uint
    {
        Uninitialized = 0x0,
        NonPlainType = 0x1,
        NaN = 0x2,
        Double = 0x4,
        UniformlyUnitedDouble = 0x8,
        NonUniformlyUnitedDouble = 0x10,
        String = 0x20,
    }

    public enum UnitAction
    {
        None = 0,
        Simplify = 1,
        Normalize = 2,
    }

    /// <summary>
    /// The same three queries are given once for rows and once for columns: the kinds per line, the
    /// first line holding non-plain data, and the values over an index range.
    /// </summary>
    public interface IMatrixValueDataAccessor
    {
        List<PlainDataTypes> GetRowsPlainDataTypes();
        int GetFirstNonPlainDataRowIndex();
        List<IList> GetRowsPlainDataValues(int startIndex, int endIndex);

        List<PlainDataTypes> GetColumnsPlainDataTypes();
        int GetFirstNonPlainDataColumnIndex();
        List<IList> GetColumnsPlainDataValues(int startIndex, int endIndex);
    }

    public interface IMatrixValueProxy : IValueProxy
    {
        uint Rows { get; }
        uint Cols { get; }
        /// <summary>
        /// The uint indices rule out negative positions at the type level.
        /// </summary>
        IValueProxy Get(uint row, uint col);
        IMatrixValueProxy SubMatrix(uint r1, uint r2, uint c1, uint c2);
        bool IsDimless { get; }
        bool IsRange { get; }
        bool IsRealMatrix { get; }
        bool IsRealMatrixMixed { get; }
        bool IsScalarMatrix { get; }
        bool IsUniform { get; }
        bool IsUniformScalar { get; }
        bool IsVector { get; }

        IMatrixValueDataAccessor GetPlainData(PlainDataConversionOptions options);
    }

    public interface IStringValueProxy : IValueProxy
    {
        string String { get; }
    }

    public interface ISymbolicValueProxy : IValueProxy
    {
        object Symbolic { get; }
    }

    public interface IFunctionValueProxy : IValueProxy
    {
        string FunctionInfo { get; }
    }
}
