/*
 * Groups the label handles for the start and end of one region's try and catch parts and its
 * closing label, plus an entity handle named exceptionToken.
 */
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
  internal class TryCatchBlockInfo
  {
    public LabelHandle labelTryStart { get; set; }
    public LabelHandle labelTryEnd { get; set; }
    public LabelHandle labelCatchStart { get; set; }
    public LabelHandle labelCatchEnd { get; set; }
    public LabelHandle endExceptionBlockLabel { get; set; }
    public EntityHandle exceptionToken { get; set; }
  }
}
