/// <summary>
/// Bundles the five values nper, pmt, pv, fv and ptype, which the constructor stores in public
/// fields that any holder can read or overwrite.
/// </summary>
internal class rate_closure
{
    public double m_nper;

    public double m_pmt;

    public double m_pv;

    public double m_fv;

    public uint m_ptype;

    public rate_closure(double nper, double pmt, double pv, double fv, uint ptype)
    {
        this.m_nper = nper;
        this.m_pmt = pmt;
        this.m_pv = pv;
        this.m_fv = fv;
        this.m_ptype = ptype;
    }
}
