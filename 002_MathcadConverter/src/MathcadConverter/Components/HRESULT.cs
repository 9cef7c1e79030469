/*
 * Holds a shared COMException whose HRESULT is 1, S_FALSE, for ready checks.
 */
using System.Runtime.InteropServices;

namespace MathcadConverter.Components
{
	static class HRESULT
	{
		public static readonly COMException S_FALSE = new COMException("", (int)1);
	}
}
