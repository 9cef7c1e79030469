/*
 * Drives the Lisp interpreter as the front end uses it. Load writes the Lisp source to a temporary
 * file, loads it, enters the front12 package and registers the .NET Twice class under the name
 * twice. Each test then evaluates Lisp text or calls a Lisp function as a Function. Further tests
 * cover the error for too few arguments, the package after a failed load, a macro with no
 * arguments, a cyclic list in maptree_accum, and a file stream on a path that can't be deleted.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Engine;
using alnerex;
using utl_mgd;
using Xunit;

namespace Lisp.Tests
{
    // The front end's Lisp interpreter, driven the way MCFront12 drives it: load a Lisp file,
    // enter the front12 package, register .NET functions, look up a Lisp function by name and
    // call it as a Function.
    public class InterpreterTests
    {
        /// <summary>
        /// Doubles its single argument, which must be a boxed int. It serves both as the Lisp
        /// function twice and as the mapper given to maptree_accum.
        /// </summary>
        class Twice : FunctionBase
        {
            public override object Invoke(object[] args) { return 2 * (int)args[0]; }
        }

        static Interpreter Load(string lisp)
        {
            // A random file name keeps tests from sharing a file, and the finally block deletes
            // the file whether or not loading succeeds.
            string path = Path.Combine(Path.GetTempPath(), "lisp-tests-" + Path.GetRandomFileName() + ".lisp");
            File.WriteAllText(path, lisp);
            try
            {
                Interpreter i = Factory.NewInterpreter();
                i.load_file(path);
                i.eval("(in-package \"front12\")");
                // The loaded code refers to twice only inside a lambda body, so registering it
                // after the load works as long as the call comes later.
                i.add_function("front12", "twice", new Twice());
                return i;
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void LoadedLispFunctionComputesThroughRegisteredFunction()
        {
            Interpreter i = Load(
                "(in-package \"front12\")\n" +
                "; h and n are numbers; the result is (2 * h) - n, or h when n is nil\n" +
                "(setf iengine/add-after\n" +
                "  (lambda (h n) (if n (- (twice h) n) h)))\n");

            // The variable's value is the lambda, which comes back as a Function.
            Function f = i.eval("iengine/add-after") as Function;

            // (twice 7) is 14, and 14 minus 3 gives 11. With nil for n the lambda returns h
            // unchanged.
            Assert.Equal(11, f.Invoke2(7, 3));
            Assert.Equal(7, f.Invoke2(7, null));
        }

        [Fact]
        public void TooFewArgumentsRaisesCondition()
        {
            Interpreter i = Load("(setf front12.f (lambda (a b) a))\n");

            Condition c = Assert.Throws<Condition>(() => i.eval("(f 1)"));

            // The condition's first argument is tab-separated: the condition name, the expected
            // count 2 and the given count 1.
            Assert.Equal("too_few_arguments\t2\t1", c.args[0]);
        }

        [Fact]
        public void FailedLoadRestoresCallersPackage()
        {
            Interpreter i = Load("(setf front12.f (lambda (a) a))\n");
            string bad = Path.Combine(Path.GetTempPath(), "lisp-tests-" + Path.GetRandomFileName() + ".lisp");
            File.WriteAllText(bad, "(error \"stop\")\n");
            try
            {
                Assert.ThrowsAny<Exception>(() => i.load_file(bad));
            }
            finally
            {
                File.Delete(bad);
            }

            // f is still found without a package prefix after the failed load, so the package in
            // force before that load is back.
            Assert.Equal(7, i.eval("(f 7)"));
        }

        [Fact]
        public void MacroCalledWithoutArgumentsExpands()
        {
            // The macro body yields (quote 5), so (five) expands to that form and evaluates to 5.
            Interpreter i = Load("(in-package \"front12\")\n(defmacro five () (quote (quote 5)))\n");

            Assert.Equal(5, i.eval("(five)"));
        }

        [Fact]
        public void MaptreeAccumStopsAtCyclicTail()
        {
            PCons l = new PCons(1, new PCons(2, null));
            // Pointing the second cell back at the first makes the list endless.
            l.tl.tl = l;

            // Running on a task means an endless walk fails the five-second wait instead of
            // hanging. The expected result is the mapped 2 and 4, then the marker %circular where
            // the tail repeats.
            Task<PCons> t = Task.Run(() => StandardBuiltins.maptree_accum(new Twice(), l));

            Assert.True(t.Wait(TimeSpan.FromSeconds(5)));
            Assert.Equal(new object[] { 2, 4, "%circular" }, t.Result.ToArray());
        }

        [Fact]
        public void FileStreamOnPathThatCannotBeDeletedIsCreated()
        {
            // The folder part names a file, so no delete on this path or its numbered variants can succeed.
            string folder = Path.GetTempFileName();
            try
            {
                // Here too the constructor runs on a task, so it must finish within five seconds
                // rather than retry forever.
                Task<alnerex.FileStream> t = Task.Run(() => new alnerex.FileStream(Path.Combine(folder, "out.txt")));

                Assert.True(t.Wait(TimeSpan.FromSeconds(5)));
            }
            finally
            {
                File.Delete(folder);
            }
        }
    }
}
