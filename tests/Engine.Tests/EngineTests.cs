using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Engine.Command;
using Xunit;

namespace Engine.Tests
{
    // The engine as the console tools join it: a CommandKernel, whose document makes the engine
    // through the factory (MCFront12 loaded by name) and puts its import request first. The tools
    // are started at their entry points; their output is read from the console.
    public class EngineTests : IDisposable
    {
        readonly CommandKernel m_kernel = new CommandKernel();
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "EngineTests." + Guid.NewGuid().ToString("N"));

        public EngineTests()
        {
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            m_kernel.Unload();
            VirtualEditor.DefaultDisplayMode = DisplayModeName.SimplifiedXML; // ReformatCommand sets String
            Directory.Delete(m_dir, true);
        }

        static string Run(Func<object> main, out object result)
        {
            TextWriter old = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { result = main(); }
            finally { Console.SetOut(old); }
            return output.ToString();
        }

        static string RunTool(string assembly, params string[] args)
        {
            object ignored;
            MethodInfo main = Assembly.Load(assembly).EntryPoint;
            return Run(() => main.Invoke(null, new object[] { args }), out ignored);
        }

        string File(string name, string text)
        {
            string path = Path.Combine(m_dir, name);
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void McEngCmdBatchRequestsBuildAWorksheet()
        {
            string output = RunTool("McEngCmd", "-b", "-mce", "a:=3", "-mce", "a*4");

            Assert.DoesNotContain("Error", output);
            Assert.Contains("a*4" + Environment.NewLine + "<ml:real>12</ml:real>", output);
        }

        [Fact]
        public void UndefinedNameIsTheEnginesError()
        {
            string output = RunTool("McEngCmd", "-b", "-q", "-rle", "(op_add b (number 1))");

            Assert.StartsWith("Error: ", output);
            Assert.Contains("undefined_variable\tb", output);
        }

        // The symbolic syntax writes a call to a built-in function (op_apply mc_sin (number 1)).
        [Fact]
        public void SymbolicSyntaxFunctionCallEvaluates()
        {
            string output = RunTool("McEngCmd", "-b", "-q", "-mue", "sin(1)");

            Assert.Equal("<ml:real>0.8414709848078965</ml:real>", output.Trim());
        }

        // A worksheet name no region defines is undefined, though a module has a member of that
        // name of its own (the function table's x).
        [Fact]
        public void UndefinedNameIsNotAModulesOwnMember()
        {
            string output = RunTool("McEngCmd", "-b", "-q", "-mce", "x");

            Assert.StartsWith("Error: Hex.Error: undefined_variable\tx", output.Trim());
        }

        // A matrix as the equation editor writes it, its elements column by column: element
        // [0,1 of ((1 2) (3 4)) is 2.
        [Fact]
        public void MatrixLiteralAsTheEditorWritesItEvaluates()
        {
            string output = RunTool("McEngCmd", "-b", "-q",
                "-rle", "(define M (op_matrix 2 2 (list (number 1) (number 3) (number 2) (number 4))))",
                "-rle", "(op_elem_2 M (number 0) (number 1))");

            Assert.Equal(new[] { "<null/>", "<ml:real>2</ml:real>" },
                output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
        }

        // An operator the editor writes that the engine computes with a function of another name:
        // op_transpose is Efi.Matrix.transpose. ((1 2) (3 4)) transposed, column by column.
        [Fact]
        public void EditorOperatorEvaluatesThroughItsFunction()
        {
            string output = RunTool("McEngCmd", "-b", "-q",
                "-rle", "(op_transpose (op_matrix 2 2 (list (number 1) (number 3) (number 2) (number 4))))");

            Assert.Equal("<ml:matrix rows=\"2\" cols=\"2\"><ml:real>1</ml:real><ml:real>2</ml:real><ml:real>3</ml:real><ml:real>4</ml:real></ml:matrix>", output.Trim());
        }

        // An operator the editor writes over a bound variable: the body becomes a function of it
        // for EfiCalculus. The integral of x^2 from 0 to 1, as (op_integral a b E x).
        [Fact]
        public void EditorBindingOperatorEvaluatesItsBodyAsAFunction()
        {
            string output = RunTool("McEngCmd", "-b", "-q",
                "-rle", "(op_integral (number 0) (number 1) (op_power x (number 2)) x)");

            Assert.StartsWith("<ml:real>0.33333", output.Trim());
        }

        // Built-in functions of the function table as a worksheet calls them: a varargs reducer, a
        // file function (its hidden folder filled; the path is absolute), a string literal, a method
        // with the hidden ORIGIN, a name the table encodes (J0.sc: mc_J0_2E_sc), a negative literal
        // (-1+0i), format of the worksheet's values, and rnbinom counting failures as dnbinom does
        // (mean 3(1-0.5)/0.5 = 3).
        [Fact]
        public void BuiltInFunctionsTakeTheWorksheetsArgumentsAndHiddenValues()
        {
            string output = RunTool("McEngCmd", "-b", "-q", "-mce", "mean(matrix([[3],[5],[10]]))",
                "-mce", "READPRN(\"" + File("data.prn", "1 2\n3 4\n") + "\")", "-mce", "strlen(\"hello\")",
                "-mce", "csort(matrix([[3],[1]]),0)", "-rle", "(J0.sc (number 1))", "-mce", "arg(-1)",
                "-mce", "format(\"{0}\",3)", "-mce", "mean(rnbinom(4000,3,0.5))");

            string[] lines = output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[] { "<ml:real>6</ml:real>",
                "<ml:matrix rows=\"2\" cols=\"2\"><ml:real>1</ml:real><ml:real>3</ml:real><ml:real>2</ml:real><ml:real>4</ml:real></ml:matrix>",
                "<ml:real>5</ml:real>", "<ml:matrix rows=\"2\" cols=\"1\"><ml:real>1</ml:real><ml:real>3</ml:real></ml:matrix>",
                "<ml:real>0.76519768655796661</ml:real>", "<ml:real>3.1415926535897931</ml:real>", "<ml:str xml:space=\"preserve\">3</ml:str>" },
                new ArraySegment<string>(lines, 0, 7));
            Assert.Equal(3.0, double.Parse(lines[7].Replace("<ml:real>", "").Replace("</ml:real>", ""), System.Globalization.CultureInfo.InvariantCulture), 0);
        }

        // A scalar built-in applies element by element over a matrix (combin: 6, 10), one that takes
        // a matrix does not (rows); a table name with a plain _ (polyroots_1: x^2 - 1); medsmooth(vy, n)
        // keeps its ends; percentile interpolates at (n - 1)p (1, 2, 3, 4 at 0.4: 2.2).
        [Fact]
        public void BuiltInsVectorizeAndTakeTheTablesNames()
        {
            string output = RunTool("McEngCmd", "-b", "-q", "-mce", "combin(matrix([[4],[5]]),2)", "-mce", "rows(matrix([[4],[5]]))",
                "-mce", "polyroots_1(matrix([[-1],[0],[1]]))", "-mce", "medsmooth(matrix([[1],[5],[2],[8],[3]]),3)",
                "-mce", "percentile(matrix([[4],[1],[3],[2]]),0.4)");

            Assert.Equal(new[] { "<ml:matrix rows=\"2\" cols=\"1\"><ml:real>6</ml:real><ml:real>10</ml:real></ml:matrix>", "<ml:real>2</ml:real>",
                "<ml:matrix rows=\"2\" cols=\"1\"><ml:real>-1</ml:real><ml:real>1</ml:real></ml:matrix>",
                "<ml:matrix rows=\"5\" cols=\"1\"><ml:real>1</ml:real><ml:real>2</ml:real><ml:real>5</ml:real><ml:real>3</ml:real><ml:real>3</ml:real></ml:matrix>",
                "<ml:real>2.2</ml:real>" }, output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void McEngCmdLoopAnswersUntilQuit()
        {
            TextReader old = Console.In;
            Console.SetIn(new StringReader("(define x (number 6))\n(op_mult x (number 7))\nquit\n(number 1)\n"));
            try
            {
                string output = RunTool("McEngCmd", "-q");
                Assert.Equal(new[] { "<null/>", "<ml:real>42</ml:real>" },
                    output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
            }
            finally { Console.SetIn(old); }
        }

        // mcengtest: a script's assertions are counted, passing and failing; setvalue gives a
        // region a value that the regions using it recompute with.
        [Fact]
        public void McEngTestCountsAssertions()
        {
            CommandKernel.WriteOverview = false;
            string script = File("small.test",
                "mode display String\n" +
                "insert (define a (number 3))\n" +
                "insert (op_mult a (number 4))\n" +
                "wait all\n" +
                "assert value 1 = 12\n" +
                "go 0\n" +
                "setvalue (number 5)\n" +
                "wait all\n" +
                "assert value 1 = 21\n" +
                "frobnicate\n");
            object code;
            string output = Run(() => Engine.Test.ScriptDriver.Main(new[] { script }), out code);

            Assert.Contains("Expected = 21\n Actual =   20", output.Replace("\r", ""));
            Assert.Contains("Error: Unknown command: frobnicate", output);
            Assert.Contains("Assertions: 1 of 2 (50%) succeeded.", output);
        }

        // mcengtest: a disabled script is skipped (the default DisabledAction, Hurry); --hurry
        // skips an optional script once its status is declared, and the summary says so.
        [Fact]
        public void McEngTestSkipsDisabledAndHurriesOptionalScripts()
        {
            CommandKernel.WriteOverview = false;
            string disabled = File("disabled.test", "disable unless foo because it is broken\ninsert (number 1)\n");
            string optional = File("optional.test", "document status = prototype\ninsert (number 1)\n");
            object code;
            string output;
            try { output = Run(() => Engine.Test.ScriptDriver.Main(new[] { "--hurry", disabled, optional }), out code); }
            finally { CommandKernel.OptionalScriptAction = IgnorableActionName.Optional; }

            Assert.Contains("Skipping specially-disabled script because it is broken.", output);
            Assert.Contains("Skipping optional tests to save time.", output);
            Assert.Contains("Optional test scripts were hurried.", output);
        }

        [Fact]
        public void ReformatCommandPrintsAndEvaluatesTheWorksheet()
        {
            string sheet = File("small.xmcd",
                "<worksheet xmlns='http://schemas.selnozo.com/worksheet30' xmlns:ml='http://schemas.selnozo.com/math30'><regions>" +
                "<region><math><ml:define><ml:id>a</ml:id><ml:real>3</ml:real></ml:define></math></region>" +
                "<region><math><ml:eval><ml:apply><ml:mult/><ml:id>a</ml:id><ml:real>4</ml:real></ml:apply></ml:eval></math></region>" +
                "</regions></worksheet>");

            string script = RunTool("ReformatCommand", sheet);
            Assert.Equal("start\ninsert (define a (number 3))\ninsert (op_mult a (number 4))\n", script.Replace("\r", "").TrimEnd('\n') + "\n");

            string results = RunTool("ReformatCommand", "--eval", sheet);
            Assert.Equal(new[] { "{null}", "12" }, results.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void UnknownOptionsStopTheTools()
        {
            Assert.Contains("Unknown command line argument: --bogus", RunTool("McEngCmd", "--bogus", "-e", "(number 1)"));
            object code;
            string output = Run(() => Engine.Test.ScriptDriver.Main(new[] { "--bogus" }), out code);
            Assert.Contains("No tests performed.", output);
            Assert.Equal(1, code);
            Assert.Contains("Unknown argument: --bogus", RunTool("ReformatCommand", "--bogus"));
        }

        // Both tools read requests until their console input ends, without a quit.
        [Fact]
        public void ToolsStopAtTheEndOfTheirInput()
        {
            TextReader old = Console.In;
            try
            {
                Console.SetIn(new StringReader("(op_mult (number 6) (number 7))\n"));
                string output = RunTool("McEngCmd");
                Assert.Contains("<ml:real>42</ml:real>", output);
                Assert.DoesNotContain("!!!ERROR!!!", output);

                // mcengtest's interactive script (ScriptDriver would keep it queued for later runs).
                EndedInput input = new EndedInput();
                Console.SetIn(input);
                Type script = Type.GetType("Engine.Test.TestScript, mcengtest", true);
                object[] args = { null, m_kernel };
                object interactive = script.GetMethod("TryCreateInteractively").Invoke(null, args);
                object ignored;
                Run(() => script.GetMethod("Execute").Invoke(interactive, null), out ignored);
                Assert.Equal(1, input.Reads);
            }
            finally { Console.SetIn(old); }
        }

        class EndedInput : TextReader
        {
            public int Reads;
            public override string ReadLine()
            {
                if (++Reads > 100) throw new InvalidOperationException("read past the end of input");
                return null;
            }
        }

        // Add-before at the end of the document (the cursor after the last region) adds there.
        [Fact]
        public void AddBeforeAtTheEndAddsTheRequest()
        {
            m_kernel.Initialize();
            VirtualDocument doc = m_kernel.CurrentDocument;
            doc.StartRequest("(number 1)", InputModeName.RL, EditingModeName.Insert);
            doc.StartRequest("(number 2)", InputModeName.RL, EditingModeName.AddBefore);
            doc.StartRequest("(number 3)", InputModeName.RL, EditingModeName.AddBeforeAndSet, "(number 4)");
            Assert.Equal(3, doc.ActiveSize);
            Assert.Equal("2", m_kernel.ToDisplayString(doc.GetValue(1)["%result"], DisplayModeName.String));
            Assert.Equal("4", m_kernel.ToDisplayString(doc.GetValue(2)["%result"], DisplayModeName.String));
        }

        // The kernel's regions: a changed definition recomputes the regions that use it, and the
        // document waits for the new value.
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

        // A system variable set through the engine, as the worksheet and mcengtest's
        // init-for-worksheet send it: the index the editor writes, v[1, and a built-in function
        // that takes ORIGIN hidden, last(v), read ORIGIN and are computed again when it changes.
        [Fact]
        public void OriginSetThroughTheEngineMovesTheIndex()
        {
            m_kernel.Initialize();
            VirtualDocument doc = m_kernel.CurrentDocument;
            doc.StartRequest("(define (f i j) (op_add i (number 1)))", InputModeName.RL, EditingModeName.Insert);
            doc.StartRequest("(define v (matrix (number 3) (number 1) f))", InputModeName.RL, EditingModeName.Insert);
            doc.StartRequest("(op_elem_1 v (number 1))", InputModeName.RL, EditingModeName.Insert);
            doc.StartRequest("(last v)", InputModeName.RL, EditingModeName.Insert);
            Assert.Equal("2", m_kernel.ToDisplayString(doc.GetValue(2)["%result"], DisplayModeName.String));
            Assert.Equal("2", m_kernel.ToDisplayString(doc.GetValue(3)["%result"], DisplayModeName.String));

            doc.SetVariable("mc_ORIGIN", 1.0);
            try
            {
                Assert.Equal("1", m_kernel.ToDisplayString(doc.GetValue(2)["%result"], DisplayModeName.String));
                Assert.Equal("3", m_kernel.ToDisplayString(doc.GetValue(3)["%result"], DisplayModeName.String));
            }
            finally { doc.SetVariable("mc_ORIGIN", 0.0); }
        }

        // A solve block as the worksheet sends it (096's solver aggregate): the solver's region
        // holds (solveblock %@ (find x)), its child regions the guess value and the constraint as
        // fragments, which the front end puts in place of %@; EfiSolver solves x^2 = 4 from x = 1.
        [Fact]
        public void SolveBlockFindsTheUnknownFromItsGuessAndConstraint()
        {
            m_kernel.Initialize();
            VirtualDocument doc = m_kernel.CurrentDocument;
            doc.StartRequest("(eval (subscript (solveblock %@ (find x)) mc_ORIGIN))", InputModeName.RL, EditingModeName.Insert);
            doc.AddRequestChild(0, "(fragment (define x (number 1)))");
            doc.GoUp();
            doc.AddRequestChild(0, "(fragment (op_eq (op_power x (number 2)) (number 4)))");
            doc.GoUp();

            IDictionary d = doc.GetValue(0);
            Assert.False(d.Contains("%errors"));
            Assert.Equal(2.0, double.Parse(m_kernel.ToDisplayString(d["%result"], DisplayModeName.String), System.Globalization.CultureInfo.InvariantCulture), 6);
        }

        // Two kernels in one process, as a test beside a tool's own kernel: the second makes its
        // own first document instead of finding the first kernel's name taken.
        [Fact]
        public void SecondKernelMakesItsOwnFirstDocument()
        {
            CommandKernel other = new CommandKernel();
            try
            {
                m_kernel.Initialize();
                Assert.NotNull(other.CurrentDocument);
                Assert.NotSame(m_kernel.CurrentDocument, other.CurrentDocument);
            }
            finally { other.Unload(); }
        }

        // A log still open when the kernel is unloaded (mcengtest after a script that threw) is
        // finished and closed there, not left to the finalizer.
        [Fact]
        public void UnloadFinishesAnOpenLog()
        {
            string log = Path.Combine(m_dir, "script");
            m_kernel.LogFile = log;
            m_kernel.Unload();
            Assert.Null(m_kernel.LogFile);
            Assert.EndsWith("</html>", System.IO.File.ReadAllText(log + ".html").TrimEnd());
        }

        // depman's lookup cache: a name whose defining node gave it no value is found as nothing
        // on the second lookup too, not as that node's dictionary.
        [Fact]
        public void DepmanLookupOfAnUnsetNameIsNothingTheSecondTimeToo()
        {
            var seen = new ArrayList();
            var done = new System.Threading.ManualResetEvent(false);
            var dm = new depman.Depman(0);
            try
            {
                var scope = new DepScope();
                dm.AddNodeCallback((client, h, status) => { });
                int a = dm.AddAfterWithDef(0, scope, new DepAction(env => new System.Collections.Hashtable()), null, new[] { "x" }, 1, 1);
                dm.AddAfter(a, scope, new DepAction(env =>
                {
                    seen.Add(env.Lookup("x"));
                    seen.Add(env.Lookup("x"));
                    done.Set();
                    return new System.Collections.Hashtable();
                }), null, 1, 2);
                dm.StartWorkers(1);
                Assert.True(done.WaitOne(5000));
                Assert.Null(seen[0]);
                Assert.Null(seen[1]);
            }
            finally { dm.StopWorkers(); dm.Dispose(); }
        }

        class DepScope : depman.Scope
        {
            public override depman.Scope Parent { get { return null; } }
            public override int Id { get { return 1; } }
        }

        class DepAction : depman.Action
        {
            readonly Func<depman.Environment, object> m_run;
            public DepAction(Func<depman.Environment, object> run) { m_run = run; }
            public depman.ActionResult Invoke(depman.Environment env, object state) { return new depman.ActionResult(m_run(env), state); }
            public ICollection GetDefs() { return null; }
            public bool IsUndefine() { return false; }
            public bool IsChildOnly() { return false; }
            public void Dispose() { }
        }

        // The engine's task queue (Engine.Utilities): a task queued before the worker starts still
        // runs, and a task that throws does not end the worker.
        [Fact]
        public void QueueWorkerRunsEarlierTasksAndOutlivesAThrowingTask()
        {
            var queue = new EngQueue();
            var ran = new System.Threading.ManualResetEvent(false);
            queue.EnableThreading(true);
            queue.AddTask(new QueuedAction(() => ran.Set()));
            queue.StartWorker();
            try
            {
                Assert.True(ran.WaitOne(5000));
                ran.Reset();
                queue.AddTask(new QueuedAction(() => { throw new InvalidOperationException(); }));
                queue.AddTask(new QueuedAction(() => ran.Set()));
                Assert.True(ran.WaitOne(5000));
            }
            finally { queue.StopWorker(); }
        }

        class QueuedAction : utl_mgd.FunctionBase
        {
            readonly Action m_action;
            public QueuedAction(Action action) { m_action = action; }
            public override object Invoke(object[] args) { m_action(); return null; }
        }
    }
}
