/*
 * Proxies a runtime function: it stores the function as its core, answers AsFunction with itself,
 * and exposes the function's text as FunctionInfo.
 */
using Mcd = Lorrevex;

namespace Mathcad.Automation
{
    public class FunctionValueProxy : ValueProxy, IFunctionValueProxy
    {
        protected Mpl.Run.Function m_value;

        public FunctionValueProxy(Mpl.Run.Function v, bool bSimplify, Mcd.RuntimeOptions o) : base(bSimplify, o)
        {
            m_value = v;
        }

        public override object Core
        {
            get
            {
                return m_value;
            }
        }

        /// <summary>
        /// Overrides the base accessor so that function members are reachable from a ValueProxy
        /// reference.
        /// </summary>
        public override IFunctionValueProxy AsFunction
        {
            get
            {
                return this;
            }
        }

        public string FunctionInfo
        {
            get
            {
                return Core.ToString();
            }
        }
    }
}
