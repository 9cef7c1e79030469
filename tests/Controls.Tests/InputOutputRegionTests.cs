/*
 * Runs an input/output manager over math regions whose calculations the engine computes. Each
 * region is built from keypresses, added to the worksheet, handed to the manager and committed.
 * The tests tag regions as inputs or outputs, then set values or read aliases through the manager.
 * A value set on an input reaches the region's model, and the worksheet recomputes the dependent
 * outputs. The manager waits on the worksheet's calculation becoming idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Calculation.Tests;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.IO;
using Valbeza.EquationEditor.Tree.Transform;
using Valbeza.Undo;
using Xunit;

namespace Controls.Tests
{
    // The worksheet's input/output region manager (068) as the engineering document makes it (waiting
    // on the worksheet's calculation), over math regions whose calculations the engine computes.
    public class InputOutputRegionTests : IDisposable
    {
        readonly WorksheetContext _worksheet = new WorksheetContext();
        readonly IOManager _manager;

        public InputOutputRegionTests()
        {
            // The engine is bound to the worksheet before evaluation starts, and ORIGIN is set to
            // 0 as a system variable.
            new CalculationBinder().BindTo(_worksheet);
            _worksheet.FireStartEvaluating();
            _worksheet.FireSystemVariableUpdated("mc_ORIGIN", 0);
            // The wait delegate ignores the priority and hands the seconds to the worksheet's idle
            // wait.
            _manager = new IOManager(null, (seconds, priority) => _worksheet.FireWaitForCalculationIdle(seconds));
        }

        public void Dispose()
        {
            // The manager is disposed while the worksheet is still loaded; the context is unloaded
            // last.
            _manager.Dispose();
            _worksheet.FireContextUnloaded();
        }

        Region Add(string keys)
        {
            // The worksheet gets the calculation first, then the manager gets the region, and the
            // commit comes last so the engine computes it.
            var region = new Region(keys);
            _worksheet.Add(region.Calculation);
            _manager.HandleElementAddedToParentContainer(region);
            region.Calculation.Commit();
            return region;
        }

        /// <summary>
        /// These are the aliases in the manager's input order.
        /// </summary>
        IEnumerable<string> InputAliases => _manager.Inputs.Select(item => item.Alias);

        [Fact]
        public void TaggedRegionsGiveInputsAndOutputsWhoseValuesAreSet()
        {
            var a = Add("a:3");
            var b = Add("b:5");
            var product = Add("a*b=");
            _manager.ToggleInputRegions(new IIORegion[] { a, b });
            _manager.ToggleOutputRegions(new IIORegion[] { product });
            Assert.Equal(new[] { "a", "b" }, InputAliases);
            Assert.Equal(IOItemsAliasManager.EvaluationDefaultAlias, _manager.Outputs.Single().Alias);

            // With b set to 7, a*b becomes 3*7 = 21. The region's model then reads (:= b 7),
            // because its right side was substituted.
            Assert.Equal(IOManagerErrorCode.NoError, _manager.SetValue("b", 7, null));
            Assert.Equal("(:= b 7)", b.Calculation.Model.SExpression);
            Assert.Equal(21.0, ((IRealResultNode)product.Calculation.Result).Value);
            // An unbalanced S-expression is refused and b keeps its value.
            Assert.Equal(IOManagerErrorCode.InputInvalid, _manager.SetSExprValue("b", "(+ 1"));
            // An alias no item has is reported as not found, and reading it gives null.
            Assert.Equal(IOManagerErrorCode.AliasNotFound, _manager.SetValue("c", 1, null));
            Assert.Null(_manager.InputOutputGetRealValue("c", true));
            // Reading a value evaluates a ScaledEvaluation beside the region, whose unit table
            // (DefaultUnitDescriptorTable) is WPF resources: followed in the code only.
        }

        [Fact]
        public void AnEmptyMatrixValueIsRefused()
        {
            // Only b is tagged, so the empty matrix is checked against a real input.
            _manager.ToggleInputRegions(new IIORegion[] { Add("b:5") });
            // A matrix of one row and no columns.
            Assert.Equal(IOManagerErrorCode.InputInvalid, _manager.SetValue("b", new[] { new double[0] }, null));
        }

        [Fact]
        public void AliasesOfOneNameAreMadeUnique()
        {
            _manager.ToggleInputRegions(new IIORegion[] { Add("a:3"), Add("a:4") });
            // The second region of the same name gets the suffix _0. A taken alias is not valid,
            // and the next free suffix is.
            Assert.Equal(new[] { "a", "a_0" }, InputAliases);
            Assert.False(_manager.IsValidAlias("a_0", true));
            Assert.True(_manager.IsValidAlias("a_1", true));
            // Mono's WindowsBase neither compares DependencyObjects (Equals) nor raises property
            // changed callbacks: removing or untagging a region and following a rename are
            // followed in the code.
        }

        [Fact]
        public void AliasesReadBackWithTheWorksheetNameItsItems()
        {
            // As the worksheet's integration part is read (IntegrationElementsSerializer, WPF): each
            // tagged region gets its saved aliases, then the regions are tagged in one batch.
            var a = Add("a:3");
            var product = Add("a*2=");
            // The aliases are set on the regions before tagging, and the manager takes them
            // instead of the defined name.
            IOItemsAliasManager.SetInputAliases(a, new List<string> { "length" });
            IOItemsAliasManager.SetOutputAliases(product, new List<string> { "twice" });
            _manager.ToggleInputRegions(new IIORegion[] { a });
            _manager.ToggleOutputRegions(new IIORegion[] { product });

            Assert.Equal(new[] { "length" }, InputAliases);
            Assert.Equal("twice", _manager.Outputs.Single().Alias);
            // Setting length to 5 gives a*2 = 10.
            Assert.Equal(IOManagerErrorCode.NoError, _manager.SetValue("length", 5, null));
            Assert.Equal(10.0, ((IRealResultNode)product.Calculation.Result).Value);
        }

        // A math region as the equation control (a WPF control) presents itself to the manager.
        class Region : DependencyObject, IInputRegion, IOutputRegion
        {
            public Region(string keys)
            {
                var model = new EquationEditModel();
                model.Keypress(keys);
                Calculation = new EquationCalculatable(model);
            }

            public EquationCalculatable Calculation { get; }

            /// <summary>
            /// Child 0 of the root: for "a:3" it is the defined name a. It serves as both the
            /// identifier and the evaluated expression.
            /// </summary>
            string Lhs => Calculation.Model.Root.Children[0].SExpression;

            public event Action<DependencyObject, IORegionChangeType> IORegionChanged;
            public event Action<IResultNode> ResultChanged;

            public IList<string> GetDefinedIdentifierSExpressions() => new List<string> { Lhs };

            public bool SubstituteAndCommitInputValue(string sExpr, string valueSExpr, string scalingSExpr)
            {
                // The value replaces child 1, the definition's right side, and the commit makes
                // the engine recompute dependents.
                Calculation.Model.Root.Children[1] = SExpressionToMathNodeTransform.Default.Transform(valueSExpr);
                Calculation.Commit();
                return true;
            }

            /// <summary>
            /// Do applies the tag as asked and reports success, and undo applies the opposite.
            /// </summary>
            public UndoableCommand CreateToggleInputCommand(Action<IInputRegion, bool> toggleInputTag, bool setTag) =>
                new UndoableCommand("ToggleInput", () => { toggleInputTag(this, setTag); return true; }, () => toggleInputTag(this, !setTag));

            public bool IsSuitableForInputTaggingPrivate() => true;
            public void ActivateAndScopeIdentifierPrivate(string idSExpr) { }
            public string GetDefinitionSExpression(string idSExpr) => Calculation.Model.SExpression;
            /// <summary>
            /// Both real results are NaN, so the tests read results from Calculation.Result.
            /// </summary>
            public double GetRealResult() => double.NaN;
            public double GetRealUnitedResult(string unitsOfResult) => double.NaN;
            public void ActivateAndScopeResultPrivate() { }
            public string GetEvaluationSExp(bool getDefineForDefineEval) => Lhs;
            public bool IsSuitableForOutputTaggingPrivate() => true;
        }
    }
}
