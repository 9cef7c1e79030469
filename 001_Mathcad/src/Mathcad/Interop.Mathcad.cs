/*
 * Declares COM interop views of the Mathcad value objects. IValue carries Type and AsString, and
 * the numeric, string and matrix interfaces extend it. ComImport interfaces do not pick up base
 * members' slots, so each derived interface repeats Type and AsString with the same DispIds 1 and
 * 2 before its own members.
 */
namespace Mathcad
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    [ComImport, Guid("7BDE9063-0A1A-11E0-BA2A-11F8E2A8C36C")]
    public interface IMatrixValue : IValue
    {
        string Type
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        string AsString
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        int Rows
        {
            [DispId(3)]
            get;
        }
        int Cols
        {
            [DispId(4)]
            get;
        }
        /// <summary>
        /// UnmanagedType.Struct marshals the element as a VARIANT, so a caller receives a boxed
        /// object and must test its runtime type.
        /// </summary>
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetElement([In] int row, [In] int col);
        /// <summary>
        /// The new element also crosses as a VARIANT, with the same int row and column indices that
        /// GetElement uses.
        /// </summary>
        [DispId(6)]
        void SetElement([In] int row, [In] int col, [In, MarshalAs(UnmanagedType.Struct)] object val);
    }

    [ComImport, Guid("7BDE6956-0A1A-11E0-8F53-11F8E2A8C36C"), DefaultMember("Real")]
    public interface INumericValue : IValue
    {
        string Type
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        string AsString
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        /// <summary>
        /// DispId 0 makes Real the default dispatch member, matching DefaultMember("Real"), so a
        /// late-bound read with no member name yields the real part.
        /// </summary>
        double Real
        {
            [DispId(0)]
            get;
            [DispId(0)]
            [param: In]
            set;
        }
        double Imag
        {
            [DispId(3)]
            get;
            [DispId(3)]
            [param: In]
            set;
        }
        int Integer
        {
            [DispId(4)]
            get;
            [DispId(4)]
            [param: In]
            set;
        }
    }

    [ComImport, Guid("7BDE6957-0A1A-11E0-9F09-11F8E2A8C36C"), DefaultMember("Value")]
    public interface IStringValue : IValue
    {
        string Type
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        string AsString
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        /// <summary>
        /// DispId 0 with DefaultMember("Value") makes the string itself the default member, passed
        /// as a BSTR in both directions.
        /// </summary>
        string Value
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(0)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }

    [ComImport, Guid("7BDE6955-0A1A-11E0-91D4-11F8E2A8C36C")]
    public interface IValue
    {
        string Type
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        string AsString
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
