using Valbeza.Controls;
using Xunit;

// Mono has crashed when two test classes loaded the WPF-facing assemblies at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Controls.Tests
{
    // A solve block's regions (096) are sorted by their RL into guess values (definitions),
    // constraints and the solver; the solver aggregate then builds the block's solveblock form
    // (UpdateSolverRL reads the wrapped equation as an EquationControl, a WPF type, so that part
    // is followed in the code only).
    public class SolveBlockTests
    {
        [Fact]
        public void RegionsAreSortedIntoSolverDefinitionAndConstraint()
        {
            // The solver test comes first: a definition by a solver call is the solver.
            Assert.Equal(SolveBlockEquationTypes.Solver,
                SolveBlockCalculatable.GetEquationTypeOfRl("(define mc_z{VARIABLE} (op_apply mc_minerr{KEYWORD} mc_x{VARIABLE}))"));
            Assert.Equal(SolveBlockEquationTypes.Definition,
                SolveBlockCalculatable.GetEquationTypeOfRl("(define mc_x{VARIABLE} (number 1))"));
            Assert.Equal(SolveBlockEquationTypes.Constraint,
                SolveBlockCalculatable.GetEquationTypeOfRl("(op_eq (op_power mc_x{VARIABLE} (number 2)) (number 4))"));
            Assert.Equal(SolveBlockEquationTypes.Unknown, SolveBlockCalculatable.GetEquationTypeOfRl(""));
        }
    }
}
