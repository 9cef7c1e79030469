/*
 * Macro bound to a symbol that holds an environment, a source handle and a lambda; both its call
 * and reference expansions go to CanNotExpand with the use site's handle and return null only if
 * that call returns.
 */
namespace Mpl.Run {
  // Quickie class to implement local function keyword.

  public class MplLocalFunctionMacro : MplMacro
  {
    private MplEnv m_env;
    private uint m_handle;
    private Sexpr m_lambda;

    public MplLocalFunctionMacro(MplEnv env, Sym s, uint handle, Sexpr lambda) :
      base(s)
    {
      m_env = env;
      m_handle = handle;
      m_lambda = lambda;
    }

    public override
    Sexpr ExpandCall(MplEnv e, Sexpr form)
    {
      CanNotExpand(form.handle);
      return null;
    }

    public override
    Sexpr ExpandRef(MplEnv e, Tok s)
    {
      CanNotExpand(s.handle);
      return null;
    }
  }
}
