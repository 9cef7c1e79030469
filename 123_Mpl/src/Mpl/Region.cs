/*
 * Defines a region contract with import and export symbol tables and an evaluate step. Region
 * returns its stored arrays and hands evaluation to m_ldr.
 */
namespace Mpl
{

public abstract class IRegion
{
	public struct Symbol
	{
		public string name;
		public string type;
		public ulong ordinal;
	}

	public IRegion()
	{
	}

	public abstract Symbol[] GetImports();
	public abstract Symbol[] GetExports();
	public abstract void Evaluate(object[] parms, object[] rv);
}

internal class Region : IRegion
{
	private Mpl.Run.FV<object[], object[]> m_ldr;
	private IRegion.Symbol[] m_imp;
	private IRegion.Symbol[] m_exp;

	public override IRegion.Symbol[] GetImports()
	{
		// The stored array itself is returned, so callers share it with this region.
		return m_imp;
	}

	public override IRegion.Symbol[] GetExports()
	{
		return m_exp;
	}

	public override void Evaluate(object[] parms, object[] rv)
	{
		// Both arrays are passed to m_ldr.Invoke unchanged.
		m_ldr.Invoke(parms, rv);
	}
}

}
