/// <summary>
/// Complex-number key whose hash XORs the hash codes of both parts.
/// </summary>
internal struct HashComplex {
	public double m_Re;
	public double m_Im;

	public override int GetHashCode() {
		return m_Re.GetHashCode() ^ m_Im.GetHashCode();
	}
}
