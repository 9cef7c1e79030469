// Stand-in for IronRuby (the Ruby language for the Dynamic Language Runtime), which no package
// registry serves. The DLR itself is the real package (DynamicLanguageRuntime); this assembly
// only registers a language named "IronRuby" with it. It cannot run Ruby: every script it is
// asked to execute raises NotSupportedException saying so. Snippets "compile" to that refusing
// code, so a caller asking whether a snippet is complete gets "complete" for every snippet.
// RequireFile checks that the file is there without running it.
using System.IO;
using IronRuby.Runtime;
using Microsoft.Scripting.Hosting;

namespace IronRuby
{
    public static class Ruby
    {
        /// <summary>
        /// A new runtime with the Ruby language set up, and its Ruby engine.
        /// </summary>
        public static ScriptEngine CreateEngine()
        {
            var setup = new ScriptRuntimeSetup();
            setup.LanguageSetups.Add(new LanguageSetup(typeof(RubyContext).AssemblyQualifiedName, "IronRuby",
                new[] { "IronRuby", "Ruby", "rb" }, new[] { ".rb" }));
            return new ScriptRuntime(setup).GetEngine("IronRuby");
        }

        /// <summary>
        /// Ruby's require: the file must exist; its code is not run (see the note at the top of
        /// this file).
        /// </summary>
        public static void RequireFile(this ScriptEngine engine, string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("cannot load such file -- " + path, path);
            }
        }
    }
}
