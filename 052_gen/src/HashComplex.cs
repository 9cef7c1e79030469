/*
 * A pair of doubles whose hash is the XOR of both parts' hashes.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct HashComplex
{
	public double m_Re;

	public double m_Im;

	public override int GetHashCode()
	{
		return m_Im.GetHashCode() ^ m_Re.GetHashCode();
	}
}
