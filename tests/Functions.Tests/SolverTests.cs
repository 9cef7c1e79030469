/*
 * Runs Find, Minimize, Maximize and Minerr through EfiSolver.values as generated code does, with
 * guesses, TOL and CTOL, constraint functions and one sense letter per constraint. Each constraint
 * is a DelegateFunction that hands lhs and rhs to EfiSolver.values.constraint, so the solver gets
 * both sides of the equation. Tests cover a two-equation system, a loose TOL, an inequality, an
 * unconstrained maximum paired with its value, an inconsistent system where Minerr succeeds but
 * Find fails, a complex root, and the messages for bad senses, guesses and constraint results.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Functions.Tests
{
    // Solve blocks as the generated code runs them: EfiSolver's operators (015) with guesses,
    // constraint functions built from EfiSolver.values.constraint, and senses, handed to
    // Efi.Solver.Solve.
    public class SolverTests
    {
        public SolverTests() { new RuntimeOptions().SyncToThread(); }

        /// <summary>
        /// Tol bounds the step size and CTol how far a constraint may miss, as the loose-TOL test
        /// shows.
        /// </summary>
        const double Tol = 1e-9, CTol = 1e-7;

        static NumVal N(double v) { return new NumVal(v); }
        static double R(object v) { return ((NumVal)v).Real; }
        static double At(object m, int i) { return R(((MatVal)m).GetLinear(i)); }
        /// <summary>
        /// One StrVal per constraint, in the same order: "E" for an equation, "L" for lhs &lt;=
        /// rhs.
        /// </summary>
        static object[] Senses(params string[] s) { return Array.ConvertAll(s, x => (object)new StrVal(x)); }
        static string Raised(Action action) { return AppException.asAppException(Record.Exception(action)).Message; }

        // lhs = rhs over two unknowns, as the compiler writes a constraint: constraint(lhs, rhs).
        static Function Constraint2(Func<double, double, double> lhs, double rhs)
        {
            // x and y arrive as NumVal; lhs is computed on their Real parts and both sides go to
            // constraint, not their difference.
            return DelegateFunction.make(new F<object, object, object>((x, y) => EfiSolver.values.constraint(N(lhs(R(x), R(y))), N(rhs))), 2);
        }

        static Function Constraint1(Func<double, double> lhs, double rhs)
        {
            return DelegateFunction.make(new F<object, object>(x => EfiSolver.values.constraint(N(lhs(R(x))), N(rhs))), 1);
        }

        [Fact]
        public void FindSolvesASystemOfTwoEquations()
        {
            // x^2 + y^2 = 4, x - y = 0 from the guess (1, 2).
            var cons = new object[] { Constraint2((x, y) => x * x + y * y, 4), Constraint2((x, y) => x - y, 0) };
            // From (1, 2) the search reaches the positive root: x = y and 2x^2 = 4 give x = y =
            // sqrt 2.
            var r = EfiSolver.values.op_find(null, N(Tol), N(CTol), 0, new object[] { N(1), N(2) }, cons, Senses("E", "E"), 0, 0);
            Assert.Equal(Math.Sqrt(2), At(r, 0), 6);
            Assert.Equal(Math.Sqrt(2), At(r, 1), 6);
        }

        [Fact]
        public void ALooseTolStillIteratesUntilTheConstraintMeetsCtol()
        {
            // x^2 = 4 from 1 with TOL 0.1: a step below TOL leaves an error of 0.0024 > CTOL.
            var r = EfiSolver.values.op_find(null, N(0.1), N(1e-3), 0, N(1), new object[] { Constraint1(x => x * x, 4) }, Senses("E"), 0, 0);
            // Only 3 places are checked, since the answer need only bring x^2 within CTOL 1e-3 of
            // 4.
            Assert.Equal(2.0, R(r), 3);
        }

        [Fact]
        public void MinimizeKeepsToAnInequality()
        {
            // (x - 3)^2 + (y + 1)^2 with x + y <= 1: the nearest point of the line, (2.5, -1.5).
            var f = DelegateFunction.make(new F<object, object, object>((x, y) => N(Math.Pow(R(x) - 3, 2) + Math.Pow(R(y) + 1, 2))), 2);
            var cons = new object[] { Constraint2((x, y) => x + y, 1) };
            // The unconstrained minimum (3, -1) has x + y = 2 > 1, so the optimum is its
            // projection onto x + y = 1: (3, -1) - (0.5, 0.5) = (2.5, -1.5).
            var r = EfiSolver.values.op_minimize(null, N(Tol), N(CTol), 0, new object[] { N(0), N(0) }, cons, Senses("L"), 0, 0, f);
            Assert.Equal(2.5, At(r, 0), 4);
            Assert.Equal(-1.5, At(r, 1), 4);
        }

        [Fact]
        public void MaximizeWithoutConstraintsPairsTheValueWithTheOptimum()
        {
            var f = DelegateFunction.make(new F<object, object>(x => N(5 - Math.Pow(R(x) - 1, 2))), 1);
            // With True.singleton first the result is a column: the optimum x = 1, then the value
            // 5 - 0 = 5; no_constraints and no_sense give an empty block.
            var r = (MatVal)EfiSolver.values.op_maximize(True.singleton, N(Tol), N(CTol), 0, N(4), EfiSolver.values.no_constraints, EfiSolver.values.no_sense, 0, 0, f);
            Assert.Equal(1.0, R(r.GetLinear(0)), 4);
            Assert.Equal(5.0, R(r.GetLinear(1)), 6);
        }

        [Fact]
        public void MinerrReturnsTheClosestPointWhereFindFails()
        {
            // x = 1 and x = 2 cannot both hold.
            var cons = new object[] { Constraint1(x => x, 1), Constraint1(x => x, 2) };
            // Minerr settles on 1.5, where both constraints miss by 0.5, while Find on the same
            // inputs raises slvNoSoln.
            Assert.Equal(1.5, R(EfiSolver.values.op_minerr(null, N(Tol), N(CTol), 0, N(0), cons, Senses("E", "E"), 0, 0)), 6);
            Assert.Equal("slvNoSoln", Raised(() => EfiSolver.values.op_find(null, N(Tol), N(CTol), 0, N(0), cons, Senses("E", "E"), 0, 0)));
        }

        [Fact]
        public void AComplexGuessFindsAComplexRoot()
        {
            // x^2 = -1 from 0.5 + 0.5i: real and imaginary parts are solved for together.
            var c = DelegateFunction.make(new F<object, object>(x => EfiSolver.values.constraint(Efi.Core.mult(x, x), N(-1))), 1);
            // x^2 = -1 has no real root, so only the complex guess lets the search reach i.
            var r = (NumVal)EfiSolver.values.op_find(null, N(Tol), N(CTol), 0, new NumVal(0.5, 0.5), new object[] { c }, Senses("E"), 0, 0);
            Assert.Equal(0.0, r.Real, 6);
            Assert.Equal(1.0, r.Imag, 6);
        }

        [Fact]
        public void BadInputsRaise()
        {
            var cons = new object[] { Constraint2((x, y) => x + y, 1) };
            // Q is not a sense letter.
            Assert.Equal("slvIllegalConstraint", Raised(() => EfiSolver.values.op_find(null, N(Tol), N(CTol), 0, new object[] { N(0), N(0) }, cons, Senses("Q"), 0, 0)));
            Assert.Equal("slvBadIguess", Raised(() => EfiSolver.values.op_find(null, N(Tol), N(CTol), 0, new object[] { N(0), new StrVal("a") }, cons, Senses("E"), 0, 0)));
            var text = DelegateFunction.make(new F<object, object, object>((x, y) => new StrVal("a")), 2);
            // A constraint function that returns text instead of the result of constraint raises
            // this message.
            Assert.Equal("illegal constraint result", Raised(() => EfiSolver.values.op_find(null, N(Tol), N(CTol), 0, new object[] { N(0), N(0) }, new object[] { text }, Senses("E"), 0, 0)));
        }
    }
}
