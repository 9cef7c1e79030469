/*
 * Gives a method shape, a return type plus ordered parameter types, value equality and a matching
 * hash, so two separately built signatures with the same types act as one key in hash-based
 * collections.
 */
using System;

namespace Mpl {
 
  public class MplSignature : Object {
    private Type return_type;
    private Type [] parameter_types;
    public Type RetType { get {return return_type; } }
    public Type [] ArgTypes { get {return parameter_types; } }

    public override int GetHashCode() {
      int g = return_type.GetHashCode();
      for(int i=0; i<parameter_types.Length; i++) {
        Type T = parameter_types[i];
        g = g + T.GetHashCode();
      }
      // Summing ignores order, so (int, string) and (string, int) share a hash code; Equals still
      // tells them apart by position.
      g = (g<<6) + parameter_types.Length;
      return g;
    }
    public MplSignature(Type r, Type [] p) {
      return_type = r;
      parameter_types = p;
    }
    public override bool Equals(object obj) {
      if (obj == null || this.GetType() != obj.GetType())
        return false;
      MplSignature p = (MplSignature)obj;
      if (parameter_types.Length != p.parameter_types.Length)
        return false;
      for(int i = 0; i < parameter_types.Length; i++) {
        if (!(parameter_types[i].Equals(p.parameter_types[i])))
          return false;
      }
      return return_type.Equals(p.return_type);
    }
  }
}
