/*
 * Declares an IUnknown-based COM interface, fixed by its GUID, through which a host initializes a
 * component with its executive, flags errors and evaluates inputs to outputs.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace MathcadConverter.Components
{
	/// <summary>
	/// Defines custom interface for Excel/VB Interop 
	/// </summary>

	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("123E5607-E7B6-4720-B3CB-7D9BA46FF11D")]
	public interface IMcxComponent
	{
		void Initialize([MarshalAs(UnmanagedType.IUnknown)] object executive);

		void McError(bool bSet);

		object[] Eval(object[] inputs, [MarshalAs(UnmanagedType.IUnknown)] object unitSystem);
	}
}
