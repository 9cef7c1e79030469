/*
 * Runs the engine's translators from typed text to printed output. Each show function takes an
 * expression string and returns the RL or the math markup as a string. The markup is compared
 * after carriage returns are stripped, so the expected text holds on any line ending. Every
 * failure surfaces as an AppException, and its message is asserted exactly.
 */
using System;
using Xunit;

namespace EngineCommand.Tests
{
    // The show options of McEngCmd: an expression is lexed (079), parsed (034) and printed (072).
    public class TranslationTests
    {
        public TranslationTests()
        {
            // xUnit makes a new instance for each test, so every test starts with fresh runtime
            // options synced to its thread before any translator runs.
            new Lorrevex.RuntimeOptions().SyncToThread();
        }

        [Fact]
        public void McRLPrintsTheDefinition()
        {
            Assert.Equal("(define (f x) (op_add (op_power x (number 2)) (number 1)))",
                (string)SelveBex.values.mcshowRL("f(x):=x^2+1"));
        }

        [Fact]
        public void McRLPrintsAMatrixColumnByColumn()
        {
            // The matrix is typed row by row, [1,2] then [3,4]. The RL lists the row and column
            // counts, then the elements column by column: 1 3 2 4.
            Assert.Equal("(op_matrix (unboxed (number 2)) (unboxed (number 2)) (list (number 1) (number 3) (number 2) (number 4)))",
                (string)SelveBex.values.mcshowRL("matrix([[1,2],[3,4]])"));
        }

        [Fact]
        public void McXMLPrintsTheOperatorsAsMarkup()
        {
            string xml = (string)SelveBex.values.mcshowXML("(a+b)*c");
            Assert.Equal("<ml:apply>\n <ml:mult/>\n <ml:parens>\n  <ml:apply>\n   <ml:plus/>\n   <ml:id>a</ml:id>\n"
                + "   <ml:id>b</ml:id>\n  </ml:apply>\n </ml:parens>\n <ml:id>c</ml:id>\n</ml:apply>", xml.Replace("\r", ""));
        }

        [Fact]
        public void MuRLPrintsTheDerivativeOfTheMuPadExpression()
        {
            Assert.Equal("(op_deriv_n (lambda (x)(op_apply mc_sin x)) (number 1) x)",
                (string)SelveBex.values.showRL("diff(sin(x),x)"));
        }

        [Fact]
        public void MuXMLPrintsTheMuPadExpression()
        {
            string xml = (string)SelveBex.values.showXML("a+b*c");
            Assert.Equal("<ml:apply>\n <ml:plus/>\n <ml:id>a</ml:id>\n <ml:apply>\n  <ml:mult/>\n  <ml:id>b</ml:id>\n"
                + "  <ml:id>c</ml:id>\n </ml:apply>\n</ml:apply>", xml.Replace("\r", ""));
        }

        [Fact]
        public void MalformedExpressionRaisesTheShowError()
        {
            // A trailing operator leaves the expression incomplete. The show function reports this
            // with the input text appended to its message.
            var e = Assert.Throws<Mpl.Run.AppException>(() => SelveBex.values.mcshowRL("x^2+"));
            Assert.Equal("error trying to show x^2+", e.Message);
        }

        [Fact]
        public void LexerRaisesBadSyntaxForUnconsumedInputAndPassesItsSelfTest()
        {
            // lexInt builds the lexer for the given syntax. lexAllFromString must read the whole
            // string, and the test name ties bad_syntax to input it leaves unread, such as "12a".
            var lexInt = DorroNia.values.lexInt(DorroNia.MuPad.singleton);
            var e = Assert.Throws<Mpl.Run.AppException>(() => DorroNia.values.lexAllFromString(lexInt, "12a"));
            Assert.Equal("bad_syntax", e.Message);
            // Cases 22 and 23 expect the float lexer to fail; run_tests raises on any unexpected result.
            Assert.NotNull(DorroNia.values.run_tests(1, 26));
        }

        [Theory]
        [InlineData("a)", "bad_syntax")]
        [InlineData("(a", "no handler")]
        public void ParserRaisesOnIncompleteInput(string text, string message)
        {
            // Unbalanced parentheses fail differently depending on direction: a stray closing one
            // raises bad_syntax, and an unclosed opening one raises no handler.
            var e = Assert.Throws<Mpl.Run.AppException>(() => SolteBex.values.parseString(DorroNia.MuPad.singleton, text));
            Assert.Equal(message, e.Message);
        }
    }
}
