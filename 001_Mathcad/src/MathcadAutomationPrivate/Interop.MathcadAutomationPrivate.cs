/*
 * Declares private COM interfaces for automation values. IValuePrivate gives size, XML text and
 * stream save and load, and IFunctionValue gives arity. Both derive from IUnknown rather than
 * IDispatch. IValueFactory converts values between automation, engine, wrapper and VSData forms,
 * all typed as object.
 */
namespace MathcadAutomationPrivate
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, Guid("7BEEE415-0A1A-11E0-AD06-11F8E2A8C36C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFunctionValue
    {
        int Arity { get; }
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("7BEEBD05-0A1A-11E0-B6F6-11F8E2A8C36C")]
    public interface IValuePrivate
    {
        int Size { get; }
        /// <summary>
        /// When bSimplify is omitted it defaults to true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        string XML([In] bool bSimplify = true);
        /// <summary>
        /// The stream crosses as a COM interface pointer, and Load reads it back through the same
        /// interface type.
        /// </summary>
        void Save([In, MarshalAs(UnmanagedType.Interface)] IStream pstm);
        void Load([In, MarshalAs(UnmanagedType.Interface)] IStream pstm);
    }

    // The private automation interfaces below were not in the sources; they carry the members their
    // implementers in Mathcad.Automation declare.
    public interface IStream : System.Runtime.InteropServices.ComTypes.IStream
    {
    }

    public interface INumericValuePrivate
    {
    }

    public interface IMatrixValuePrivate
    {
    }

    public interface ISymbolicValue
    {
    }

    public interface IValueFactory
    {
        object EngineToAutomation(object eng);
        /// <summary>
        /// Builds an automation value from separate real and imaginary parts; the other methods
        /// form to-automation and back conversion pairs.
        /// </summary>
        object VariantToAutomation(object real, object imag);
        object WrapperToAutomation(object wrap);
        object VSDataToAutomation(object vs);
        object AutomationToEngine(object auto);
        object AutomationToWrapper(object auto);
        object AutomationToVSData(object auto);
    }
}
