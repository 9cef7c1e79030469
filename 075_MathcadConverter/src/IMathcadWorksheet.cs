/*
 * Declares a COM dual interface to one worksheet, so calls bind either through its vtable or
 * through IDispatch by the DispId on each member. A caller reads and writes named values with
 * GetValue and SetValue, may Recalculate, and then Save, SaveAs or Close the worksheet. Members
 * must stay in this order, because the runtime lays out a ComImport interface's vtable in
 * declaration order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MathcadConverter
{
    /// <summary>
    /// This interface represents a mathcad worksheet, which is a document in mathcad.
    /// </summary>
    [Guid("0D36C201-3802-4E1D-8457-B62534DD6C2F")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IMathcadWorksheet
    {
        /// <summary>
        /// Close defaults to mcPromptToSaveChanges (1); pass mcSaveChanges (0) or mcDiscardChanges
        /// (2) to pick another MCSaveOption value.
        /// </summary>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Close([In][ComAliasName("MathcadConverter.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);

        /// <summary>
        /// The option comes back as a VARIANT marshaled to object, so the caller must cast it;
        /// SetOption takes the same kind of value back.
        /// </summary>
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetOption([In][ComAliasName("MathcadConverter.MCWorksheetOption")] MCWorksheetOption option);

        /// <summary>
        /// The value is returned as an IDispatch pointer wrapped in an object, so the caller has to
        /// cast it to the value interface it expects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(11)]
        object GetValue([MarshalAs(UnmanagedType.BStr), In] string bstrName);

        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PrintAll();

        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Recalculate();

        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save();

        /// <summary>
        /// SaveAs defaults to mcMcadCurrentVersion (9); the MCFileFormat value picks the format
        /// written to filespec.
        /// </summary>
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SaveAs([MarshalAs(UnmanagedType.BStr), In] string filespec, [In][ComAliasName("MathcadConverter.MCFileFormat")] MCFileFormat Format = MCFileFormat.mcMcadCurrentVersion);

        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOption([In][ComAliasName("MathcadConverter.MCWorksheetOption")] MCWorksheetOption option, [MarshalAs(UnmanagedType.Struct), In] object vValue);

        /// <summary>
        /// vValue is marshaled as a VARIANT, so any value the COM side accepts can be passed as
        /// object.
        /// </summary>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([MarshalAs(UnmanagedType.BStr), In] string bstrName, [MarshalAs(UnmanagedType.Struct), In] object vValue);
    }
}
