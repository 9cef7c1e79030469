using System.Runtime.InteropServices;

namespace Engine
{
	public partial class UnmanagedMemoryStream
	{
		/// <summary>
		/// Copies count bytes from the stream memory at srcOffset into dst at dstOffset.
		/// </summary>
		private static unsafe void memcpy(byte* src, int srcOffset, byte[] dst, int dstOffset, int count)
		{
			Marshal.Copy((System.IntPtr)(src + srcOffset), dst, dstOffset, count);
		}

		/// <summary>
		/// Copies count bytes from src at srcOffset into the stream memory at dstOffset.
		/// </summary>
		private static unsafe void memcpy(byte[] src, int srcOffset, byte* dst, int dstOffset, int count)
		{
			Marshal.Copy(src, srcOffset, (System.IntPtr)(dst + dstOffset), count);
		}
	}
}
