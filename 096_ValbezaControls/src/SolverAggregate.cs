/*
 * Rebuilds a solver call found in a wrapped calculatable's text into a solve-block expression and
 * exposes the result as Rl. ParseWrappedRl splits the wrapped text into named pieces: the text
 * around the call, solver name, tag, arguments and any defined parameters. UpdateSolverRL
 * reassembles those pieces, adding algorithm keywords taken from the equation's S-expression.
 * HandleRequestEvaluation runs the parse and rebuild in that order before firing evaluation. The
 * class also keeps an ordered list of wrapped children, raises added, moved and removed events for
 * it, and routes status, results and errors either to the wrapped aggregate's children or to its
 * own wrappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using System.Text;

namespace Valbeza.Controls;

internal class SolverAggregate : SolveBlockCalculatable, ISolverAggregate
{
    /// <summary>
    /// Maps a pdesolve algorithm name to the code appended to the call; the empty key holds the
    /// default "0". Lookups index the map directly, so the key must be present.
    /// </summary>
    private static Dictionary<string, string> PdeAlgoToRL = new Dictionary<string, string>
    {
        {"", "0"}, //the default
        {"polynomial", "1"},
        {"centralDifferences", "2"},
        {"5PointDifferences", "3"},
    };

    /// <summary>
    /// Maps the engine part of a find/minerr algorithm name to its keyword. The empty key supplies
    /// "smart", which is used when no name is given or the engine is unknown.
    /// </summary>
    private static Dictionary<string, string> SolvingAlgoToRL = new Dictionary<string, string>
    {
        {"", "smart"}, //the default
        {"linear" , "linear"},
        {"nonlinearLevenbergMarquardt", "levmar"},
        {"nonlinearConjugateGradient", "conjgrad"},
        {"nonlinearSQP", "sqp"},
        {"nonlinearInteriorPoint", "interpoint"},
        {"nonlinearActiveSet", "activeset"}
    };

    /// <summary>
    /// Option suffixes that may follow the engine name after hyphens. Any suffix not listed here is
    /// dropped from the output.
    /// </summary>
    private static Dictionary<string, string> SolvingAlgoOptionsToRL = new()
    {
        {"multiStart", "mstart"},
        {"optimize", "optim"},
    };
    /// <summary>
    /// Text built by UpdateSolverRL and returned by Rl. It stays null until the first rebuild.
    /// </summary>
    private string _rl;
    private const string OdeDefaultAlgorithmString = "adams";
    private const string PdeDefaultAlgorithmString = "0";
    private const string SolverFind = "find";
    private const string Minerr = "minerr";
    private const string Pdesolve = "pdesolve";
    private const string Odesolve = "odesolve";
    private const string PrognExp = "(progn:0x0000ffff ,%!)";
    private const string LambdaExp = "lambda";
    public const string RL_NIL = "nil";
    private readonly List<ICalculatable> _calculatableChildren;
    /// <summary>
    /// Child index that receives the result when no child holds a define-only-symbolic expression.
    /// </summary>
    private const int DefaultEvalIndex = 2;
    private const string UndefineSubscripts = "undefine-subscripts";
    /// <summary>
    /// Matches an optional ":0x" tag followed by exactly eight hex digits. The named group is empty
    /// when no tag is present.
    /// </summary>
    private const string OperatorTagPattern = @"(?<operatorTag>(?::0x[0-9a-fA-F]{8})?)";
    /// <summary>
    /// Matches one argument: either a whole parenthesised group, whose nested parentheses are kept
    /// balanced by the open/close balancing groups, or a single run of characters that are neither
    /// whitespace nor parentheses.
    /// </summary>
    private const string ArgPattern = @"(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))";
    public SolverAggregate(ICalculatable calculatable)
        : base(calculatable)
    {
        _calculatableChildren = new List<ICalculatable>();
        EquationType = SolveBlockEquationTypes.Solver;
    }

    public override string Rl => _rl;

    /// <summary>
    /// Example with an empty tag, arguments x and y, no algorithm, no defined params and empty
    /// surrounding text: name "Find" yields "(subscript (solveblock %@ (find x y)) mc_ORIGIN)". For
    /// odesolve and pdesolve the subscript wrapper and mc_ORIGIN are left out.
    /// </summary>
    public void UpdateSolverRL()
    {
        // A null name means no parse has happened yet. After a parse, the name is at least an
        // empty string, because Group.Value never returns null.
        if (SolverName == null)
        {
            if (WrappedCalculatable?.Rl != null)
            {
                ParseWrappedRl();
            }
        }
        // A missing or empty solver name sets Rl to RL_NIL and skips building altogether.
        if (DebugTools.AssertNotNull(SolverName).Failed || SolverName.Length == 0)
        {
            _rl = RL_NIL;
            return;
        }

        // Only the first character is lowered, so "Odesolve" becomes "odesolve". The comparisons
        // below are case-sensitive against these lowercase constants.
        string solverName = char.ToLowerInvariant(SolverName[0]) + SolverName.Substring(1);
        bool isOde = solverName == Odesolve;
        bool isPde = solverName == Pdesolve;
        var solverRlBuilder = new StringBuilder();
        solverRlBuilder.Append(LeftOfSolverApply);
        if (DefinedParams.IsNotEmpty())
        {
            // Cuts PrognExp.Length + 1 characters off the end of DefinedParams. The one ")"
            // appended further down, which is added only when DefinedParams is non-empty, closes
            // whatever text this leaves open.
            if (DefinedParams.Contains(PrognExp) && DefinedParams.Length > PrognExp.Length)
            {
                DefinedParams = DefinedParams.Substring(0, DefinedParams.Length - PrognExp.Length - 1);
            }
            solverRlBuilder.Append(DefinedParams);
        }
        // Calls other than odesolve and pdesolve are wrapped in a subscript form, which is closed
        // with " mc_ORIGIN)" below.
        if (!isOde && !isPde)
        {
            solverRlBuilder.Append("(subscript ");
        }
        solverRlBuilder.Append("(solveblock")
                       .Append(SolverTag)
                       .Append(" %@ (")
                       .Append(solverName)
                       .Append(SolverTag);
        // Receives the unlowered name; AddAlgorithmIfRequired lowercases it itself before choosing
        // a case.
        AddAlgorithmIfRequired(solverRlBuilder, WrappedCalculatable, SolverName);
        SolverArgs.Each(arg => solverRlBuilder.Append(" ").Append(arg));
        solverRlBuilder.Append("))");
        if (!isOde && !isPde)
        {
            solverRlBuilder.Append(" mc_ORIGIN)");
        }
        if (DefinedParams.IsNotEmpty())
        {
            solverRlBuilder.Append(")");
        }
        solverRlBuilder.Append(RightOfSolverApply);
        _rl = solverRlBuilder.ToString();
    }
    
    /// <summary>
    /// Splits on '-'. The first part selects the engine and the rest are known options. For
    /// example, "nonlinearSQP-multiStart-optimize" gives "sqp mstart optim", "foo-multiStart" gives
    /// "smart mstart", and null or "" gives "smart".
    /// </summary>
    private static string GetSolvingAlgorithmRl(string algorithmString)
    {
        if (string.IsNullOrEmpty(algorithmString))
        {
            return SolvingAlgoToRL[string.Empty];
        }
        string[] parts = algorithmString.Split('-');
        // An unrecognised engine name falls back to the default keyword instead of throwing.
        string engineRl = SolvingAlgoToRL.TryGetValue(parts[0], out var foundEngineRl) ? foundEngineRl : SolvingAlgoToRL[string.Empty];
        string optionsRl = string.Join(" ",
            parts.Skip(1)
                 .Where(p => SolvingAlgoOptionsToRL.ContainsKey(p))
                 .Select(p => SolvingAlgoOptionsToRL[p]));
        if (!string.IsNullOrEmpty(optionsRl))
        {
            return engineRl + " " + optionsRl;
        }
        else
        {
            return engineRl;
        }
    }

    /// <summary>
    /// Appends nothing for find or minerr unless an algorithm is found. odesolve appends the found
    /// name verbatim or "adams". pdesolve appends the name mapped through PdeAlgoToRL, or "0". Any
    /// other solver name gets nothing.
    /// </summary>
    private void AddAlgorithmIfRequired(StringBuilder solverRlBuilder, ICalculatable wrappedCalculatable, string solverName)
    {
        // The pattern looks for the solver name, escaped so it is matched literally and
        // case-sensitively, followed by "(@ALGO name)". For example, "Find (@ALGO
        // nonlinearSQP-multiStart)" captures "nonlinearSQP-multiStart".
        string algorithmString = Regex.Escape(solverName) + @"\s+\(@ALGO\s+([\w-]+)\)";
        string wrappedCalculatableAlgorithm = string.Empty;
        // Only an EquationControl supplies an S-expression to search; otherwise the algorithm
        // stays empty and the defaults below apply.
        if (WrappedCalculatable is EquationControl equationControl)
        {
            Match algorithmStringMatch = Regex.Match(equationControl.EquationSExpression, algorithmString);
            if (algorithmStringMatch.Success && algorithmStringMatch != null)
            {
                wrappedCalculatableAlgorithm = algorithmStringMatch.Groups[1].Value;
            }
        }
        // The whole name is lowercased here, so "FIND" and "find" land on the same case.
        switch (solverName.ToLower())
        {
            case SolverFind:
            case Minerr:
            {
                if (wrappedCalculatableAlgorithm != string.Empty)
                {
                    solverRlBuilder.Append(" ").Append(GetSolvingAlgorithmRl(wrappedCalculatableAlgorithm));
                }
                break;
            }
            case Odesolve:
            {
                if (wrappedCalculatableAlgorithm != null && wrappedCalculatableAlgorithm != string.Empty)
                {
                    solverRlBuilder.Append(" ").Append(wrappedCalculatableAlgorithm);
                    break;
                }

                solverRlBuilder.Append(" ").Append(OdeDefaultAlgorithmString);
                break;
            }
            case Pdesolve:
            {
                if (wrappedCalculatableAlgorithm != null && wrappedCalculatableAlgorithm != string.Empty)
                {
                    solverRlBuilder.Append(" ").Append(PdeAlgoToRL[wrappedCalculatableAlgorithm]);
                    break;
                }


                solverRlBuilder.Append(" ").Append(PdeDefaultAlgorithmString);
                break;
            }
        }
    }
    
    /// <summary>
    /// Every entry in the list is a SolverAggregateChildWrapper or a subclass of it, so the cast
    /// holds; each one is projected back to the calculatable it wraps.
    /// </summary>
    public IEnumerable<ICalculatable> Children => CalculatableChildren.Cast<SolverAggregateChildWrapper>()
                                                                       .Collect(calc => calc.WrappedCalculatable);
    public ICalculatable LastChild
    {
        get
        {
            int count = _calculatableChildren.Count;
            // Returns the wrapped calculatable rather than the wrapper itself, or null when the
            // list is empty.
            return (count == 0) ? null : ((SolverAggregateChildWrapper)_calculatableChildren[count - 1]).WrappedCalculatable;
        }
    }
    
    public string DefinedRl { get; private set; }
    public string DefinedParams { get; private set; }
    private string SolverName { get; set; }
    private string SolverTag { get; set; }
    private string[] SolverArgs { get; set; }
    private string LeftOfSolverApply { get; set; }
    private string RightOfSolverApply { get; set; }

    /// <summary>
    /// Tries the define-only-symbolic form first and falls back to define-symeval. For example,
    /// "(define-symeval x (find a b))" gives the expression "(find a b)", which returns true.
    /// </summary>
    public bool IsSolverOfSymbolicContainsFind(string rl)
    {
        const string findDefOnlyExp = @"\((?<operator>define-only-symbolic)" + OperatorTagPattern + @"\s+" +
                                      @"(?<resultId>" + ArgPattern + @"(?#endof-resultId))\s+" +
                                      @"(?<expression>" + ArgPattern + @"(?#endof-expression))\s*" +
                                      @"(?:\s(?<keywords>" + ArgPattern + @"(?#endof-keywords)))?" + @"\s*\)";
        var defOnlyRegex = new Regex(findDefOnlyExp);
        Match defOnlyMatch = defOnlyRegex.Match(rl);
        if (!defOnlyMatch.Success)
        {
            const string findDefSymevalExp = @"\((?<operator>define-symeval)" + OperatorTagPattern + @"\s+" +
                                             @"(?<resultId>" + ArgPattern + @"(?#endof-resultId))\s+" +
                                             @"(?<expression>" + ArgPattern + @"(?#endof-expression))\s*" +
                                             @"(?:\s(?<keywords>" + ArgPattern + @"(?#endof-keywords)))?" + @"\s*\)";
            defOnlyRegex = new Regex(findDefSymevalExp);
            defOnlyMatch = defOnlyRegex.Match(rl);
        }

        // The test is a case-insensitive substring search, so "find" anywhere in the expression
        // counts, including inside a longer word.
        if (defOnlyMatch.Success && defOnlyMatch.Groups["expression"].Value.IndexOf(SolverFind, StringComparison.OrdinalIgnoreCase) >= 0)
        {
            return true;
        }

        return false;
    }

    public bool IsSolverOfSymbolicContainsUndefineSubscripts(string rl)
    {
        return rl.Contains(UndefineSubscripts);
    }

    /// <summary>
    /// Expects at least one child whose Rl passes the find test. First throws if there is none, and
    /// the cast gives null when that child is not an aggregate wrapper.
    /// </summary>
    private SolverAggregateChildWrapperAggregate GetSolverWrappedAggregate()
    {
            return CalculatableChildren.First(child => IsSolverOfSymbolicContainsFind(child.Rl)) as SolverAggregateChildWrapperAggregate;
    }

    /// <summary>
    /// Work is done only when the equation type did not change. The parse and rebuild must come
    /// before FireRequestEvaluation so that listeners read the new Rl.
    /// </summary>
    protected override void HandleRequestEvaluation(ICalculatable calc)
    {
        if (!UpdateEquationType(WrappedCalculatable))
        {
            ParseWrappedRl();
            UpdateSolverRL();
            FireRequestEvaluation(this);
            if (IsSolverOfSymbolicContainsFind(Rl) && WrappedCalculatable is EquationControl { ContainsSymbolicEvaluation: true } controlCalc && controlCalc.CalculatableChildren.Count() > 1)
            {
                var firstWrappedCalculatableAggregate = GetSolverWrappedAggregate();
                if (firstWrappedCalculatableAggregate != null)
                {
                    foreach (var childCalc in firstWrappedCalculatableAggregate.CalculatableChildren)
                    {
                        // Children holding undefine-subscripts or a find expression are left
                        // uncommitted; all the others in the find aggregate are committed.
                        if (!IsSolverOfSymbolicContainsUndefineSubscripts(childCalc.Rl) && !IsSolverOfSymbolicContainsFind(childCalc.Rl))
                        {
                            childCalc.Commit();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the equation type changed. Wrapped aggregates that have children derive
    /// the type from those children; everything else uses the base rule.
    /// </summary>
    protected override bool UpdateEquationType(ICalculatable calc)
    {
        if (WrappedCalculatable is not ICalculatableAggregate aggregate ||
            aggregate.CalculatableChildren.IsNullOrEmpty())
        {
            return base.UpdateEquationType(calc);
        }

        return UpdateEquationTypeOfAggregateCalculatable(aggregate);
    }

    protected bool UpdateEquationTypeOfAggregateCalculatable(ICalculatableAggregate calc)
    {
        var oldEquationType = EquationType;
        EquationType = GetEquationTypeOfCalc(calc);
        return EquationType != oldEquationType;
    }

    public bool IsChild(ICalculatable calculatable)
    {
        return CalculatableChildren.Cast<SolverAggregateChildWrapper>()
                                   .Any(wrapper => wrapper.WrappedCalculatable == calculatable);
    }

    public int GetIndexOfChild(ICalculatable child)
    {
        if (child == null)
        {
            return -1;
        }

        // FirstOrDefault gives null for an unknown child, and IndexOf(null) is -1 because the list
        // holds only newly created wrappers.
        return _calculatableChildren.IndexOf(_calculatableChildren.Cast<SolverAggregateChildWrapper>()
                                                                  .FirstOrDefault(calc => calc.WrappedCalculatable == child));
    }

    public void CommitAllChildren()
    {
        Children.Each(child => child.Commit());
    }

    public void AddChild(ICalculatable calculatable)
    {
        var wrapper = new SolverAggregateChildWrapper(calculatable);
        _calculatableChildren.Add(wrapper);
        FireCalculatableAdded(wrapper, null);
    }

    public void AddChildAggregate(ICalculatable calculatable, ICalculatableContainer container)
    {
        var wrapper = new SolverAggregateChildWrapperAggregate(calculatable);
        _calculatableChildren.Add(wrapper);
        FireCalculatableAdded(wrapper, container);
    }

    public void InsertChildBefore(ICalculatable insertBefore, ICalculatable calcToInsert)
    {
        // A null target appends the child, and it is then reported with this aggregate as its
        // container.
        if (insertBefore == null)
        {
            AddChild(calcToInsert);
        }
        else
        {
            var index = GetIndexOfChild(insertBefore);
            if (index == -1)
            {
                throw new InvalidOperationException("logic error: The calculatable that should follow the child to be inserted is not currently a child of the solver");
            }

            var wrapper = new SolverAggregateChildWrapper(calcToInsert);
            _calculatableChildren.Insert(index, wrapper);
            FireCalculatableAdded(wrapper, this);
        }
    }

    /// <summary>
    /// An unknown child is ignored. Listeners are told about the removal before the wrapper is
    /// disposed.
    /// </summary>
    public void RemoveChild(ICalculatable calcToRemove)
    {
        var index = GetIndexOfChild(calcToRemove);
        if (index == -1)
        {
            return;
        }

        var wrapper = (SolverAggregateChildWrapper)_calculatableChildren[index];
        _calculatableChildren.Remove(wrapper);
        FireCalculatableRemoved(wrapper);
        wrapper.Dispose();
    }

    public void MoveChildBefore(ICalculatable moveBefore, ICalculatable calcToMove)
    {
        var index = GetIndexOfChild(calcToMove);
        if (index == -1)
        {
            throw new InvalidOperationException("logic error: The calculatable to be moved is not currently a child of the solver");
        }

        var wrapper = (SolverAggregateChildWrapper)_calculatableChildren[index];
        // The child is removed before its target is looked up, so the insert index is correct in
        // the shortened list. Asking to move a child before itself therefore throws, because it is
        // no longer found.
        _calculatableChildren.RemoveAt(index);
        if (moveBefore == null)
        {
            _calculatableChildren.Add(wrapper);
        }
        else
        {
            var indexAfter = GetIndexOfChild(moveBefore);
            if (indexAfter == -1)
            {
                throw new InvalidOperationException("logic error: The calculatable that should follow the moved child is not currently a child of the solver");
            }

            _calculatableChildren.Insert(indexAfter, wrapper);
        }

        FireCalculatableMoved(wrapper);
    }

    /// <summary>
    /// When the wrapped object is an aggregate with children, the status goes to each child first
    /// and then to the aggregate.
    /// </summary>
    public override void SetSynchronizationStatus(SynchronizationStatus syncStatus)
    {
        if (WrappedCalculatable is not ICalculatableAggregate aggregate || aggregate.CalculatableChildren.IsNullOrEmpty())
        {
            base.SetSynchronizationStatus(syncStatus);
            return;
        }
        aggregate.CalculatableChildren.Each(child => child.SetSynchronizationStatus(syncStatus));
        aggregate.SetSynchronizationStatus(syncStatus);
    }

    /// <summary>
    /// Uses the same fan-out and fallback as SetSynchronizationStatus.
    /// </summary>
    public override void SetCalculatingStatus(CalculatingStatus computingStatus)
    {
        if (WrappedCalculatable is not ICalculatableAggregate aggregate || aggregate.CalculatableChildren.IsNullOrEmpty())
        {
            base.SetCalculatingStatus(computingStatus);
            return;
        }
        aggregate.CalculatableChildren.Each(child => child.SetCalculatingStatus(computingStatus));
        aggregate.SetCalculatingStatus(computingStatus);
    }

    /// <summary>
    /// Returns the index of the first child whose Rl holds a define-only-symbolic form, otherwise
    /// DefaultEvalIndex. For example, a match at child 0 gives 0, and no match among three children
    /// gives 2.
    /// </summary>
    private static int GetChildIndexForResult(ICalculatableContainer aggregate)
    {
        //the default child for result is the evaluation
        const int defaultIndex = DefaultEvalIndex;

        //use the index of the first child that is a define-only-symbolic expression, if any
        int childCount = aggregate.CalculatableChildren.Count();
        for (int i = 0; i < childCount; ++i)
        {
            const string findDefOnlyExp = @"\((?<operator>define-only-symbolic)" + OperatorTagPattern + @"\s+" +
                                          @"(?<resultId>" + ArgPattern + @"(?#endof-resultId))\s+" +
                                          @"(?<expression>" + ArgPattern + @"(?#endof-expression))\s*" +
                                          @"(?:\s(?<keywords>" + ArgPattern + @"(?#endof-keywords)))?" + @"\s*\)";
            var symbolicRegex = new Regex(findDefOnlyExp);
            if (symbolicRegex.Match(aggregate.CalculatableChildren.ElementAt(i).Rl).Success)
            {
                return i;
            }
        }

        return defaultIndex;
    }

    public override void SetResult(IResultNode result)
    {
        if (WrappedCalculatable is not ICalculatableAggregate aggregate || aggregate.CalculatableChildren.IsNullOrEmpty())
        {
            base.SetResult(result);
            return;
        }
        var index = GetChildIndexForResult(aggregate);
        // The index is range-checked before use. With two children and no symbolic match, index 2
        // fails the check and no child receives the result.
        if (DebugTools.DevAssert(index >= 0 && index < aggregate.CalculatableChildren.Count()).Passed)
        {
            aggregate.CalculatableChildren.ElementAt(index).SetResult(result);
        }
    }

    /// <summary>
    /// A null error clears this object and every wrapper. Errors from this object, or with no
    /// source, go to the base; errors whose source is one of the wrappers go to that wrapper. Any
    /// other source is ignored and leaves existing errors in place.
    /// </summary>
    public override void SetError(EngineError error)
    {
        if (error == null)
        {
            ClearError();
            return;
        }

        ICalculatable errorCalculatable = error.ErrorSource;

        // Clearing first makes the new error the only one shown.
        if (errorCalculatable == this || errorCalculatable == null)
        {
            ClearError();
            base.SetError(error);
        }
        else if (_calculatableChildren.Contains(errorCalculatable))
        {
            ClearError();
            errorCalculatable.SetError(error);
        }
    }

    private void ClearError()
    {
        base.SetError(null);
        _calculatableChildren.Each(child => child.SetError(null));
    }

    /// <summary>
    /// Fills DefinedRl, DefinedParams and the solver pieces that UpdateSolverRL reassembles. Each
    /// call resets DefinedParams, so values from an earlier parse do not carry over.
    /// </summary>
    private void ParseWrappedRl()
    {
        string rl;
        IList<string> parts = null;
        bool containsSymbolicEvaluation = WrappedCalculatable is ICalculatableAggregate containsSymbolicCalc && containsSymbolicCalc.ContainsSymbolicEvaluation;
        // A plain calculatable, or an aggregate with no children, is parsed from its own Rl.
        // Otherwise the text is composed from the aggregate's parts.
        if (WrappedCalculatable is not ICalculatableAggregate aggregate || aggregate.CalculatableChildren.IsNullOrEmpty())
        {
            rl = WrappedCalculatable.Rl;
        }
        else
        {
            parts = aggregate.GetAggregateRl();
            rl = SolveBlockCalculatableAggregate.ComposeSolveblockChildRlFromEquationControl(parts);
        }

        Match solverMatch = _solverMatch.Match(rl);

        DefinedParams = string.Empty;
        DefinedRl = solverMatch.Groups["defined"].Value;
        // Symbolic aggregates take DefinedRl from a "(define name expr)" form in the first part.
        // If that part does not match, the value from the solver match is kept.
        if (parts != null && containsSymbolicEvaluation)
        {
            //try to get the part of the solveblock that should contain the defined lambda expression
            const string equationMatchExp = @"\((?<operator>define)" + OperatorTagPattern + @"\s+" +
                                            @"(?<defined>" + ArgPattern + @"(?#endof-defined))\s+" +
                                            @"(?<expression>" + ArgPattern + @"(?#endof-expression))\s*\)";
            Match equationMatch = new Regex(equationMatchExp).Match(parts[0]);
            if (equationMatch.Success)
            {
                DefinedRl = SolveBlockCalculatableAggregate.GetDefinedVariable(equationMatch);
            }

            var expr = equationMatch.Groups["expression"].Value;
            // An unmatched define gives an empty expression, which skips this branch. The lambda
            // expression becomes DefinedParams only when the composed text also contains a
            // define-symeval form.
            if (expr.Contains(LambdaExp))
            {
                const string findDefOnlyExp = @"\((?<operator>define-symeval)" + OperatorTagPattern + @"\s+" +
                                              @"(?<resultId>" + ArgPattern + @"(?#endof-resultId))\s+" +
                                              @"(?<expression>" + ArgPattern + @"(?#endof-expression))\s*" +
                                              @"(?:\s(?<keywords>" + ArgPattern + @"(?#endof-keywords)))?" + @"\s*\)";
                var regex = new Regex(findDefOnlyExp);
                Match match = regex.Match(rl);
                if (match.Success)
                {
                    DefinedParams = expr;
                }
            }
        }

        SolverName = solverMatch.Groups["solver_name"].Value;
        SolverTag = solverMatch.Groups["solver_tag"].Value;
        // Each repetition of the solver_arg group is kept in order, giving one array slot per
        // captured argument.
        SolverArgs = new string[solverMatch.Groups["solver_arg"].Captures.Count];
        int i = 0;
        foreach (Capture capture in solverMatch.Groups["solver_arg"].Captures)
        {
            SolverArgs[i++] = capture.Value;
        }

        LeftOfSolverApply = solverMatch.Groups["left_of_solver"].Value;
        RightOfSolverApply = solverMatch.Groups["right_of_solver"].Value;
    }

    /// <summary>
    /// An error belongs here when this object is its source, or when any child that owns errors
    /// reports that it contains it.
    /// </summary>
    public override bool ContainsError(EngineError error)
    {
        if (error.ErrorSource == this)
        {
            return true;
        }

        return CalculatableChildren
            .OfType<ICalculationErrorOwner>()
            .Any(owner => owner.ContainsError(error));
    }

    public override void ShowError(EngineError error)
    {
        // Errors sourced here are shown by the wrapped calculatable. Others are shown by the first
        // child that contains them; if no owner is found, nothing is shown.
        var owner = error.ErrorSource == this
            ? WrappedCalculatable as ICalculationErrorOwner
            : CalculatableChildren
                .OfType<ICalculationErrorOwner>()
                .FirstOrDefault(owner => owner.ContainsError(error));
        
        owner?.ShowError(error);
    }
    public event Action<ICalculatableContainer, ICalculatable> CalculatableAdded;
    public event Action<ICalculatable> CalculatableRemoved;
    public event Action<ICalculatable> CalculatableMoved;
    public IEnumerable<ICalculatable> CalculatableChildren => _calculatableChildren;

    /// <summary>
    /// The container defaults to this aggregate. Listeners are notified before the wrapper is
    /// committed, and wrappers with symbolic evaluation are not committed here.
    /// </summary>
    private void FireCalculatableAdded(SolverAggregateChildWrapper wrapper, ICalculatableContainer container)
    {
        CalculatableAdded?.Invoke(container ?? this, wrapper);
        if (!wrapper.ContainsSymbolicEvaluation)
        {
            wrapper.Commit();
        }
    }

    private void FireCalculatableRemoved(SolverAggregateChildWrapper wrapper)
    {
        CalculatableRemoved?.Invoke(wrapper);
    }

    private void FireCalculatableMoved(SolverAggregateChildWrapper wrapper)
    {
        CalculatableMoved?.Invoke(wrapper);
    }
}
