/*
 * Declares the dispatch interface through which a worksheet reports Changed, Recalculated and
 * Dirtied, plus a parameterless handler delegate for each event. These are the events that
 * ComSourceInterfaces names on the worksheet and worksheets wrappers.
 */
namespace MathcadConverter
{
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
	[System.Runtime.InteropServices.Guid("11576620-EA9A-45F8-8FA2-8E690BCECF1A")]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	public interface _IWorksheetEvents
	{
		#region MethodsAndProperties
        /// <summary>
        /// None of the three events carries arguments, so a handler that needs the worksheet's
        /// state must hold its own reference to the worksheet and query it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(1)]
		void Changed();
		
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(2)]
		void Recalculated();
		
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(3)]
		void Dirtied();
		#endregion
		
	}
	
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void _IWorksheetEvents_ChangedEventHandler();
	
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void _IWorksheetEvents_RecalculatedEventHandler();
	
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void _IWorksheetEvents_DirtiedEventHandler();
}
