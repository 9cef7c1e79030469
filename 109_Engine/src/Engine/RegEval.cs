/*
 * Bundles a region with its import and export arrays so that a parameterless Eval call passes both
 * to the region's Evaluate.
 */
namespace Engine
{
  class RegEval
  {
    public Mpl.IRegion reg;
    public object[] imports;
    public object[] exports;

    public RegEval(Mpl.IRegion r, object[] _imports, object[] _exports)
    {
      reg = r;
      imports = _imports;
      exports = _exports;
    }

    public void Eval()
    {
      reg.Evaluate(imports, exports);
    }
  }
}
