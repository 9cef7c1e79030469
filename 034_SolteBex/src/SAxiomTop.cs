namespace SolteBex {
  using Mpl.Run;

/// <summary>
/// Tree node with tag number 17, holding the text of an Axiom result; the emitter parses it with
/// parseAxiomTop when the node is written.
/// </summary>
public class SAxiomTop: Tag
{
   public object Field1;
public SAxiomTop( System.Object @as): base (17) {
this.Field1 = @as;
}
  public override string ToString() {
    // Prints as "(SAxiomTop x)".
    return DynamicType.MplConcat3("(SAxiomTop ", Field1, ")");
  }
}
}
