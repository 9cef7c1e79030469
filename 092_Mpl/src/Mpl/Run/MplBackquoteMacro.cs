/*
 * Expands backquote forms through one shared instance named by the MplMacro-qualified symbol
 * backquote. It hands each call to the foreign macro "MplMacro.backquote", which is loaded from
 * the environment of the first call and cached in a static field for every later call.
 */
namespace Mpl.Run
{
    // test macro for backquote / unquote
    public class MplBackquoteMacro : MplMacro
    {
        public static readonly Sym backquote;
        public static readonly MplBackquoteMacro singleton;
        private static MplMacro m_macro;
        static MplBackquoteMacro()
        {
            backquote = new Sym("backquote", "MplMacro");
            singleton = new MplBackquoteMacro();
        }

        private MplBackquoteMacro(): base(backquote) { }
            public override Sexpr ExpandCall(MplEnv e, Sexpr form)
        {
            if (m_macro == null) m_macro  = e.LoadForeignMacro("MplMacro.backquote");
            return m_macro.ExpandCall(e, form);
        }
    }
}
