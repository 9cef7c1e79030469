// Stand-in for IronRuby's language context (see Ruby.cs): it cannot run Ruby. Each source
// unit compiles to code that raises NotSupportedException when it is run.
using System;
using System.Collections.Generic;
using Microsoft.Scripting;
using Microsoft.Scripting.Runtime;

namespace IronRuby.Runtime
{
    public sealed class RubyContext : LanguageContext
    {
        public RubyContext(ScriptDomainManager manager, IDictionary<string, object> options)
            : base(manager)
        {
        }

        public override ScriptCode CompileSourceCode(SourceUnit sourceUnit, CompilerOptions options, ErrorSink errorSink)
        {
            return new RefusedCode(sourceUnit);
        }

        private sealed class RefusedCode : ScriptCode
        {
            public RefusedCode(SourceUnit sourceUnit) : base(sourceUnit)
            {
            }

            public override object Run(Scope scope)
            {
                throw new NotSupportedException(
                    "IronRuby is not available here (stand-in engine): the Ruby code was not run.");
            }
        }
    }
}
