/*
 * Each test builds Moq doubles of a namespace's real application and worksheet interfaces, wraps
 * the application double in that namespace's client Application, then drives the client while the
 * doubles' setups answer. The setups share a dictionary: SetRealValue writes into it and
 * OutputGetRealValue reads it, so a value must be set before the output is asked for. Assertions
 * check returned values and proxy types, and use Verify for calls that must or must not reach the
 * doubles.
 */
using System;
using System.Collections.Generic;
using Moq;
using Xunit;
using Main = Valbeza.MathcadPrime.Automation;
using Plus = Valbeza.MathcadPrime.EngNotebookPlus.Automation;
using Note = Valbeza.MathcadPrime.EngNotebook.Automation;

namespace Automation.Tests
{
    // The application objects a client gets in the three automation modes (-e, -p, -n), each over a
    // test double of the running desktop application, its real subject.
    public class AutomationProxyTests
    {
        [Fact]
        public void EmbeddingClientOpensWorksheetSetsInputAndReadsOutput()
        {
            // The worksheet the real application opens: y = 2 x.
            var x = new Dictionary<string, double>();
            var sheet = new Mock<Main.IMathcadPrimeWorksheet3>();
            // Stores the value under its name and returns 0, which the test asserts as the
            // client's return code.
            sheet.Setup(s => s.SetRealValue("x", It.IsAny<double>(), "m")).Returns((string a, double v, string u) => { x[a] = v; return 0; });
            // The lambda builds the result at call time from the stored value: setting x to 3
            // gives RealResult 6. Asked before any SetRealValue, x["x"] throws
            // KeyNotFoundException.
            sheet.Setup(s => s.OutputGetRealValue("y")).Returns(() => Mock.Of<Main.IMathcadPrimeOutputResult>(r => r.RealResult == 2 * x["x"] && r.Units == "m"));
            var real = new Mock<Main.IMathcadPrimeApplication3>();
            real.Setup(a => a.Open("beam.mcdx")).Returns(sheet.Object);

            // Only Open("beam.mcdx") is set up on the double, so every other call gets Moq's
            // default.
            Main.IMathcadPrimeApplication client = new Main.Application(real.Object);
            var worksheet = client.Open("beam.mcdx");

            Assert.Equal(0, worksheet.SetRealValue("x", 3, "m"));
            var y = worksheet.OutputGetRealValue("y");
            Assert.Equal(6, y.RealResult);
            Assert.Equal("m", y.Units);
        }

        [Fact]
        public void EngNotebookPlusClientWorksThroughProxiesOfTheRealObjects()
        {
            var x = new Dictionary<string, double>();
            var sheet = new Mock<Plus.IMathcadPrimeWorksheet3>();
            sheet.Setup(s => s.SetRealValue("x", It.IsAny<double>(), "m")).Returns((string a, double v, string u) => { x[a] = v; return 0; });
            sheet.Setup(s => s.OutputGetRealValue("y")).Returns(() => Mock.Of<Plus.IMathcadPrimeOutputResult>(r => r.RealResult == 2 * x["x"]));
            var real = new Mock<Plus.IMathcadPrimeApplication3>();
            real.Setup(a => a.Open("beam.mcdx")).Returns(sheet.Object);

            Plus.IMathcadPrimeApplication client = new Plus.Application(real.Object);
            var worksheet = client.Open("beam.mcdx");
            worksheet.SetRealValue("x", 3, "m");
            var y = worksheet.OutputGetRealValue("y");

            // The client hands back its own wrapper types, not the double's objects, yet the value
            // still comes through them.
            Assert.IsType<Plus.Worksheet>(worksheet);
            Assert.IsType<Plus.OutputResult>(y);
            Assert.Equal(6, y.RealResult);
        }

        [Fact]
        public void EngNotebookPlusFailuresReachTheClientAsNullOrAsTheRefusedArgument()
        {
            var sheet = new Mock<Plus.IMathcadPrimeWorksheet3>();
            var real = new Mock<Plus.IMathcadPrimeApplication3>();
            real.Setup(a => a.Open("beam.mcdx")).Returns(sheet.Object);
            var client = new Plus.Application(real.Object);

            // The real application could not open the file: no proxy, no exception.
            Assert.Null(client.Open("missing.mcdx"));

            // Only a matrix made by CreateMatrix can be unwrapped and set.
            var foreignMatrix = new Mock<Plus.IMathcadPrimeMatrix>().Object;
            var worksheet = (Plus.IMathcadPrimeWorksheet3)client.Open("beam.mcdx");
            Assert.Throws<InvalidCastException>(() => worksheet.SetMatrixValue("M", foreignMatrix, "m"));
            // The cast fails before anything is forwarded, so the real worksheet must record no
            // SetMatrixValue call at all.
            sheet.Verify(s => s.SetMatrixValue(It.IsAny<string>(), It.IsAny<Plus.IMathcadPrimeMatrix>(), It.IsAny<string>()), Times.Never());
        }

        [Fact]
        public void EngNotebookApplicationNoClientHoldsReleasesItsEventSinksWhenTheNextConnects()
        {
            var first = new Mock<Note.IMathcadPrimeApplication3>();
            // As<> adds the interface to the same mock object, so both interfaces are verified on
            // one subject.
            var firstSinks = first.As<Note.IReleasableRealSubject>();
            var second = new Mock<Note.IMathcadPrimeApplication3>();
            var secondSinks = second.As<Note.IReleasableRealSubject>();

            var firstClient = new Note.Application(first.Object);
            var secondClient = new Note.Application(second.Object);

            // Constructing the second client releases the first subject's event sinks exactly once
            // and leaves the second's untouched.
            firstSinks.Verify(r => r.ReleaseComEvents(), Times.Once());
            secondSinks.Verify(r => r.ReleaseComEvents(), Times.Never());
            // Keeps both clients reachable until after the verifications.
            GC.KeepAlive(firstClient);
            GC.KeepAlive(secondClient);
        }
    }
}
