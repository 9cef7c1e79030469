using System;
using Calculation.Tests;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls;
using Valbeza.EquationEditor.Tree.Transform;
using Xunit;

namespace Controls.Tests
{
    // A math region's math typed key by key (the equation control hands its keys and its
    // calculation to these), its RL given to the engine through the calculation controller, and
    // the result coming back.
    public class EquationEditingTests : IDisposable
    {
        readonly WorksheetContext _worksheet = new WorksheetContext();

        public EquationEditingTests()
        {
            new CalculationBinder().BindTo(_worksheet);
            _worksheet.FireStartEvaluating();
            _worksheet.FireSystemVariableUpdated("mc_ORIGIN", 0);
        }

        public void Dispose()
        {
            _worksheet.FireContextUnloaded();
        }

        static EquationEditModel Typed(string keys)
        {
            var model = new EquationEditModel();
            model.Keypress(keys);
            return model;
        }

        [Fact]
        public void TypedDefinitionAndEvaluationAreCalculated()
        {
            // The space scopes the exponent, so "+1" adds to it rather than to its power.
            var definition = new EquationCalculatable(Typed("f(x):x^2 +1"));
            var evaluation = new EquationCalculatable(Typed("f(3)="));
            Assert.Equal("(:= (f x) (+ (^ x 2) 1))", definition.Model.SExpression);

            _worksheet.Add(definition);
            _worksheet.Add(evaluation);
            definition.Commit();
            evaluation.Commit();
            _worksheet.FireWaitForCalculationIdle(60);

            Assert.Null(evaluation.Error);
            Assert.Equal(10.0, ((IRealResultNode)evaluation.Result).Value);
        }

        [Fact]
        public void OperatorKeysBindByPrecedenceAndStayInTheExponent()
        {
            Assert.Equal("(+ a (* b c))", Typed("a+b*c").SExpression);
            Assert.Equal("(+ (* a b) c)", Typed("a*b+c").SExpression);
            Assert.Equal("(^ x (+ 2 1))", Typed("x^2+1").SExpression);
            Assert.Equal("(* 2 (@PARENS (- a b)))", Typed("2*(a-b)").SExpression);
        }

        [Fact]
        public void IncompleteMathGivesTheEngineNothingAndBackspaceUndoesKeys()
        {
            var model = Typed("ab+");
            Assert.Equal(MathNodeToRlTransformer.NilRl, model.Rl);

            // At the placeholder the operator goes, then the name loses its last letter.
            Assert.True(model.Backspace());
            Assert.Equal("ab", model.SExpression);
            Assert.True(model.Backspace());
            Assert.Equal("a", model.SExpression);
            Assert.False(new EquationEditModel().Backspace());
        }
    }
}
