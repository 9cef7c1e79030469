/*
 * Proxies a string value whose core is either an engine StrVal or a .NET string. String turns
 * either form into text with ToString.
 */
using System;
using Mcd = Lorrevex;

namespace Mathcad.Automation
{
    public class StringValueProxy : ValueProxy, IStringValueProxy
    {
        /// <summary>
        /// Typed as Object so that both constructors can store their argument unchanged.
        /// </summary>
        protected Object m_value;

        public StringValueProxy(Mcd.StrVal v, bool bSimplify, Mcd.RuntimeOptions o) : base(bSimplify, o)
        {
            m_value = v;
        }

        public StringValueProxy(string v, bool bSimplify, Mcd.RuntimeOptions o) : base(bSimplify, o)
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

        public override IStringValueProxy AsString
        {
            get
            {
                return this;
            }
        }
        
        public string String
        {
            get
            {
                return m_value.ToString();
            }
        }
    }
    
}
