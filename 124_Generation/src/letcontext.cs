/*
 * Binds one variable. BegCtxt allocates a local and stores the value on top of the stack into it.
 * lookup matches that variable by pointer identity and forwards every other key to the parent.
 */
using cli = System.Reflection;

namespace Generation {
  class LetContext : Ctxt {
    private unsafe void *m_var;
    private MetaObj m_MetaObj;

    public unsafe LetContext (Ctxt parent, void* v) : base(parent) {
      m_var = v;
      m_MetaObj = null;
    }

    public override unsafe MetaObj lookup(void *key) {
       // Before BegCtxt runs, this variable resolves to null.
       return ((m_var == key) ? m_MetaObj : Parent().lookup(key));
    }


    public override unsafe void BegCtxt(IlAsm bcasm) {
      // Introduce the variable
      //
      MetaObj meta = DefineLetVar(m_var);
      m_MetaObj = meta;
      meta.StVal(bcasm.Emitter());
   }

   public override void EndCtxt(IlAsm bcasm) {
    }
  }

}
