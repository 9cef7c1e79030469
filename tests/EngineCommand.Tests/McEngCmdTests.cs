using System;
using System.IO;
using System.Reflection;
using Xunit;

// The McEngCmd test reads the console, which other tests here write to.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EngineCommand.Tests
{
    // McEngCmd from its entry: a show option prints at once; the first unknown argument ends the
    // parse with its message, and the queued work (the engine's read-eval-print loop) never starts.
    public class McEngCmdTests
    {
        [Fact]
        public void ShowOptionPrintsThenUnknownArgumentStopsBeforeTheEngine()
        {
            MethodInfo main = Assembly.Load("McEngCmd").GetType("Engine.Command.McEngCmd")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                main.Invoke(null, new object[] { new[] { "--mcRL", "f(x):=x^2+1", "--bogus", "--batch" } });
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal("(define (f x) (op_add (op_power x (number 2)) (number 1)))\n"
                + "Engine: Unknown command line argument: --bogus\n", output.ToString().Replace("\r", ""));
        }
    }
}
