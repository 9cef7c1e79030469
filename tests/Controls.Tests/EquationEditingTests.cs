using System;
using System.Collections.Generic;
using Calculation.Tests;
using Valbeza;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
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

        EquationCalculatable Calculated(string keys) => Calculated(Typed(keys));

        EquationCalculatable Calculated(EquationEditModel model)
        {
            var evaluation = new EquationCalculatable(model);
            _worksheet.Add(evaluation);
            evaluation.Commit();
            _worksheet.FireWaitForCalculationIdle(60);
            return evaluation;
        }

        [Fact]
        public void ComplexAndMatrixResultsReachTheRegionWhole()
        {
            // The nodes the equation control writes after its "=" (in its number and matrix
            // formats, whose WPF commands Mono cannot load).
            var complex = Calculated("2i-1/3=");
            var matrix = Calculated("identity(2)=");

            var number = Assert.IsAssignableFrom<IComplexResultNode>(complex.Result);
            Assert.Equal(-1.0 / 3, number.RValue, 12);
            Assert.Equal(2.0, number.IValue);
            var cells = Assert.IsAssignableFrom<IMatrixResultNode>(matrix.Result);
            Assert.Equal(new TableSize(2, 2), cells.Size);
            Assert.Equal(0.0, ((IRealResultNode)cells[1, 0]).Value);
            Assert.Equal(1.0, ((IRealResultNode)cells[1, 1]).Value);
        }

        [Fact]
        public void InputControlTakesTheNewRegionsPlaceholder()
        {
            // As the equation control inserts the kind the input control bar names.
            var type = InputControlTypes.ButtonScriptableControl;
            var control = InputControlNodeCreator.Create(type, InputControlDataCreator.Create(InputControlDataCreator.ScriptableControl, type), null);
            var model = new EquationEditModel();

            Assert.True(model.InsertInputControl(control));
            Assert.Same(control, model.Root);
            Assert.Same(control, model.Current);
            Assert.False(model.InsertInputControl(control));
        }

        [Fact]
        public void UnitBesideAVariableOfItsName()
        {
            // The worksheet sends its unit system (SI); m labelled a unit beside the variable m.
            _worksheet.FireUnitSystemUpdated(UnitSystems.SI);
            Calculated("m:5");
            var unit = Typed("m");
            unit.SetIdLabel(IdLabels.Unit);
            unit.Keypress("/cm=");

            Assert.Equal(100.0, ((IRealResultNode)Calculated(unit).Result).Value);
            Assert.Equal(10.0, ((IRealResultNode)Calculated("m*2=").Result).Value);
        }

        [Fact]
        public void FunctionResultNamesTheFunction()
        {
            Calculated("q(t):t^3 -2");
            var function = Assert.IsAssignableFrom<IFunctionResultNode>(Calculated("q=").Result);
            Assert.Equal("mc_q{VARIABLE}", function.Description);
            // EquationCalculatable.ResultMath shows it as the name q (its number format holds WPF
            // commands: followed in the code).
        }

        // "name:" and a control holding the value its script computed, as its model keeps it (the
        // default scripts are resources the build does not hold).
        static EquationEditModel ControlDefinition(string name, InputControlTypes type, object value)
        {
            var data = (IInputControlDataCalculatedValue)InputControlDataCreator.Create(InputControlDataCreator.ScriptableControl, type);
            data.SelectedCalculatedValue = new List<object> { value };
            var definition = Typed(name + ":");
            definition.InsertInputControl(InputControlNodeCreator.Create(type, data, null));
            return definition;
        }

        // As the worksheet saves the region and reads it back.
        static EquationEditModel Reopened(EquationEditModel model) =>
            new EquationEditModel(XmlNodeToMathNodeTransform.Default.Transform(MathNodeToXmlTransform.Default.Transform(model.Root), null));

        [Fact]
        public void InputControlsValueReachesTheEngine()
        {
            Calculated(Reopened(ControlDefinition("v", InputControlTypes.ButtonScriptableControl, 4.0)));

            Assert.Equal(8.0, ((IRealResultNode)Calculated("v*2=").Result).Value);
        }

        [Fact]
        public void InputControlsArrayReachesTheEngineAsAMatrix()
        {
            // A VBScript output's column and a JScript array, as their engines give them (the table saved and reopened).
            Calculated(ControlDefinition("c", InputControlTypes.ButtonScriptableControl, new object[] { 1.0, 2, 3 }));
            Calculated(Reopened(ControlDefinition("t", InputControlTypes.ButtonScriptableControl, new object[,] { { 1.0, 2 }, { 3, 4 } })));

            var column = Assert.IsAssignableFrom<IMatrixResultNode>(Calculated("c=").Result);
            var table = Assert.IsAssignableFrom<IMatrixResultNode>(Calculated("t=").Result);
            Assert.Equal(new TableSize(3, 1), column.Size);
            Assert.Equal(3.0, ((IRealResultNode)column[2, 0]).Value);
            Assert.Equal(2.0, ((IRealResultNode)table[0, 1]).Value);
            Assert.Equal(3.0, ((IRealResultNode)table[1, 0]).Value);
        }

        [Fact]
        public void ReopenedInputControlsNumbersStayNumbers()
        {
            // A check box's true, which sends 1 (held by a button here: a check box's data holds WPF types).
            Calculated(Reopened(ControlDefinition("b", InputControlTypes.ButtonScriptableControl, true)));
            Calculated(Reopened(ControlDefinition("s", InputControlTypes.ButtonScriptableControl, (short)4)));

            Assert.Equal(1.0, ((IRealResultNode)Calculated("b=").Result).Value);
            Assert.Equal(4.0, ((IRealResultNode)Calculated("s=").Result).Value);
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
