/*
 * Passes an input table an expression plus two arrays typed as object. These marshal as VARIANTs
 * whose element types this contract leaves open.
 */
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B4C8504D-9962-4D57-89CB-62B8FC1A1F99")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IInputTable
    {
        void SetData([MarshalAs(UnmanagedType.BStr)] string expression, object rsArray, object iArray);
    }
}
