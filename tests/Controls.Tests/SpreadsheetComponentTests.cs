using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Calculation.Tests;
using Mathcad;
using Mathcad.Automation;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.Controls;
using Valbeza.Controls.ExcelComponent.Model;
using Valbeza.EquationEditor.Tree.Transform;
using Xunit;

namespace Controls.Tests
{
    // The equations of a spreadsheet or chart region (048), as their controls insert them and the
    // user fills them in, sorted by their RL. The spreadsheet's model and the equations' wrappers
    // hold WPF types (resources, routed events), so the engine is given the RL they write: the
    // equations as fragments, the component as ExcelComponentModel.Rl writes it, with cells that
    // keep what they are given.
    public class SpreadsheetComponentTests : IDisposable
    {
        readonly WorksheetContext _worksheet = new WorksheetContext();

        public SpreadsheetComponentTests()
        {
            new CalculationBinder().BindTo(_worksheet);
            _worksheet.FireStartEvaluating();
            _worksheet.FireSystemVariableUpdated("mc_ORIGIN", 0);
        }

        public void Dispose()
        {
            _worksheet.FireContextUnloaded();
        }

        // The RL of an equation as the equation control gives it.
        static string Rl(string sExpression) => SExpressionToRlTransform.Default.Transform(sExpression);

        [Fact]
        public void InputsAndOutputAreConnectedAndComputed()
        {
            // As ExcelComponentControl inserts them, filled in: two inputs and an output.
            var rls = new[]
            {
                Rl("(:= (@INDEX (@LABEL VARIABLE excel) \"A1\") (* 2 5))"),
                Rl("(:= (@INDEX (@LABEL VARIABLE excel) \"B2\") (- 1 4))"),
                Rl("(:= y (@INDEX excel \"B2\"))")
            };
            var inputs = rls.Select(rl => ExcelComponentRlParser.ParseExcelComponentEquationRl(rl, out bool isInput, out _, out _) ? isInput : (bool?)null);
            Assert.Equal(new bool?[] { true, true, false }, inputs);
            ExcelComponentRlParser.ParseExcelComponentEquationRl(rls[2], out _, out string output, out _);

            // Each as its wrapper gives it to the engine (ExcelComponentCalculatableWrapper.Rl).
            var children = rls.Select(rl => new SimpleCalculatable { Rl = "(fragment " + rl + ")" }).ToArray();
            var sheet = new Sheet(children);
            var y = new SimpleCalculatable { Rl = Rl("(= y)") };
            _worksheet.Add(sheet);
            _worksheet.Add(y);
            // The controller gives the engine each child as nil first: nothing to compute, so no
            // error (an error's message is WPF resources: it would leave the child waiting).
            _worksheet.FireWaitForCalculationIdle(60);
            Assert.All(children, child => Assert.Equal(SynchronizationStatus.Synchronized, child.SynchronizationStatus));

            Array.ForEach(children, child => child.Commit());
            sheet.Rl = string.Format("(define (op_matrix 1 1 (list {0})) (named-component:0x00000001 {1} {2} %@ (op_matrix 1 1 (list {0}))))",
                output, ExcelComponentRlParser.ExcelVariableWithLabel, sheet.ComponentHandle);
            sheet.Commit();
            y.Commit();
            _worksheet.FireWaitForCalculationIdle(60);

            Assert.Equal(new Dictionary<string, double> { { "A1", 10 }, { "B2", -3 } }, sheet.Received);
            Assert.Equal(-3.0, ((IRealResultNode)y.Result).Value);
            // The equations, computed with the spreadsheet, show as computed.
            Assert.All(children, child => Assert.Equal(SynchronizationStatus.Synchronized, child.SynchronizationStatus));
        }

        [Fact]
        public void ChartTraceIsAccepted()
        {
            // The left side of a trace's Y expression as ChartComponentControl inserts it (the
            // parser then relabels it with IdLabelToStringConverter, a WPF converter: followed in
            // the code).
            Assert.Null(ChartComponentRlParser.SeparateIdentifierVsIndex(Rl("(@INDEX (@LABEL VARIABLE Y) 1)"),
                out _, out string identifier, out uint? index));
            Assert.Equal("Y", identifier);
            Assert.Equal(1u, index);
        }

        // The spreadsheet as the engine sees it: its equations as children, and the component its
        // control registers (cells that keep the values set).
        class Sheet : SimpleCalculatable, ICalculatableAggregate, ICalculatableWithDataExchange, IDataExchangeIValueModel
        {
            readonly Dictionary<string, IValue> _cells = new Dictionary<string, IValue>();
            public readonly Dictionary<string, double> Received = new Dictionary<string, double>();
            public Sheet(IEnumerable<ICalculatable> children) { CalculatableChildren = children; Rl = "nil"; }
            public event Action<ICalculatableContainer, ICalculatable> CalculatableAdded;
            public event Action<ICalculatable> CalculatableRemoved;
            public event Action<ICalculatable> CalculatableMoved;
            public IEnumerable<ICalculatable> CalculatableChildren { get; }
            public bool ContainsSymbolicEvaluation => false;
            public IDataExchangeModel DataExchangeModel => this;
            public int? ComponentHandle { get; set; }
            public int ComponentCookieMultiThreaded => 0;
            public int IncrementComponentCookieMultiThreaded(bool isAutoCalc = false) => 0;
            public bool Lock(bool wait) => true;
            public void Unlock() { }
            public bool ShouldSkipUnchangedValueMultiThreaded(string id) => false;
            void IDataExchangeModel.Commit() { }
            public bool ShouldCommitAtLeastOnce => false;
            public bool ShouldCommitIfDirty => false;
            public Dispatcher Dispatcher => null;
            public IValue GetValue(string place) => _cells[place];
            public void SetValue(string place, IValue value, IValueToIResultNodeTransform transform)
            {
                _cells[place] = value;
                Received[place] = ((IRealResultNode)transform.Transform((IAutomationValue)value)).Value;
            }
        }
    }
}
