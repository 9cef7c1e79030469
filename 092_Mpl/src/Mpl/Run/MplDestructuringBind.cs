/*
 * Macro destructuring_bind: a call with a pattern, an initializer and a body expands into a
 * locally form. That form holds one definition binding the converted pattern to the initializer,
 * and then the body. The shared instance is created in the static constructor after its symbol.
 */
namespace Mpl.Run {
  public class MplDestructuringBind : MplMacro
  {
    public static readonly Sym sym_destructuring;
    public static readonly MplDestructuringBind singleton;

    static MplDestructuringBind()
    {
      sym_destructuring = new Sym("destructuring_bind", "MplMacro");
      singleton = new MplDestructuringBind();
    }

    MplDestructuringBind() : base(sym_destructuring) {}

  /// <summary>
  /// Walks the pattern by tag: list cells are rebuilt from the converted head and tail unless the
  /// head has tag 6, tag 0 values are quoted, tag 5 values yield their Field1, and others pass
  /// through unchanged.
  /// </summary>
  public static Sexpr as_pattern(Sexpr s) {
    switch(s.m_tag) {
      case 1:
        SCons scons = (SCons)s;
        Sexpr head = scons.Field1;
        switch(head.m_tag) {
        case 6:
          return ((Ca)head).Field1;
        default:
          Sexpr newHead = as_pattern(scons.Field1);
          Sexpr newTail = as_pattern(scons.Field2);
          return SCons.list3(SCons.token, newHead, newTail);
        }

      case 0:
        return s.quote;
      case 5:
        return ((Cm)s).Field1;
      default:
        return s;
    }
  }

    public override
    Sexpr ExpandCall(MplEnv e, Sexpr form)
    {
      SCons scons = form.scons;
      // Needs exactly four elements: the macro name, pattern, initializer and body.
      if(scons.Length != 4) {
	    throw new AppException("illegal macro call", form.handle);
      }
      Sexpr rator = scons.first;
      Sexpr pattern = as_pattern(scons.second);
      Sexpr init = scons.third;
      Sexpr body = scons.fourth;

      // Produce output!
      Sexpr def = define_keyword.MakeDefine(form.handle, pattern, init);
      return locally_keyword.MakeLocally(form.handle, SCons.list1(def), body);
    }

  }
}
