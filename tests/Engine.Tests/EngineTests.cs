using System;
using System.Collections;
using System.IO;
using Engine.Command;
using Xunit;

namespace Engine.Tests
{
    // The engine as the console tools join it: a CommandKernel, whose document makes the engine
    // through the factory (MCFront12 loaded by name) and puts its import request first.
    public class EngineTests : IDisposable
    {
        readonly CommandKernel m_kernel = new CommandKernel();

        public void Dispose()
        {
            m_kernel.Unload();
        }

        // McEngCmd: requests queued on the command line, answered on the console.
        string RunBatch(params CommandPair[] requests)
        {
            m_kernel.BatchMode = true;
            m_kernel.Verbose = false;
            m_kernel.AutoAdvanceAtEnd = false;
            foreach (CommandPair p in requests)
                m_kernel.EnqueueRequest(p);
            TextWriter old = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { m_kernel.ProcessRequests(); }
            finally { Console.SetOut(old); }
            return output.ToString();
        }

        [Fact]
        public void McEngCmdPrintsWhatTheEngineComputes()
        {
            string output = RunBatch(new CommandPair("3*4", InputModeName.Mathcad));

            Assert.DoesNotContain("Error", output);
            Assert.Contains("12", output);
        }

        [Fact]
        public void UndefinedNameIsTheEnginesError()
        {
            string output = RunBatch(new CommandPair("(op_add b (number 1))", InputModeName.RL));

            Assert.StartsWith("Error: ", output);
            Assert.Contains("undefined_variable\tb", output);
        }

        // mcengtest: regions inserted one after another; a changed definition recomputes the
        // regions that use it, and the document waits for the new value.
        [Fact]
        public void ChangedDefinitionRecomputesItsUsers()
        {
            m_kernel.Initialize();
            VirtualDocument doc = m_kernel.CurrentDocument;
            doc.StartRequest("(define a (number 3))", InputModeName.RL, EditingModeName.Insert);
            doc.StartRequest("(op_add a (number 1))", InputModeName.RL, EditingModeName.Insert);
            Assert.Contains("4", m_kernel.ToDisplayString(doc.GetValue(1)["%result"], DisplayModeName.String));

            doc.GoTo(0);
            doc.StartRequest("(define a (number 5))", InputModeName.RL, EditingModeName.Replace);

            IDictionary d = doc.GetValue(1);
            Assert.False(d.Contains("%errors"));
            Assert.Contains("6", m_kernel.ToDisplayString(d["%result"], DisplayModeName.String));
        }
    }
}
