/*
 * Wraps a calculatable for use inside a solve block and sorts its Rl text into solver call,
 * definition, constraint or unknown, raising PropertyChanged whenever that class changes. The
 * class is worked out when the wrapper is built, when the wrapped object is replaced and on each
 * evaluation request. A request that changes the class is not passed on to the base handler.
 * Result and error members are passed through to the wrapped object when it implements the
 * matching interface. The aggregate subclass first folds its children's Rl strings into a single
 * Rl shaped like one item's, classifies that, and forwards the children's add, remove and move
 * events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.Wpf;

namespace Valbeza.Controls
{
	internal class SolveBlockCalculatable : CalculatableWrapper, ISolveBlockCalculatable
	{
		private SolveBlockEquationTypes _equationType;

		public SolveBlockCalculatable(ICalculatable wrappedCalculatable)
			: base(wrappedCalculatable)
		{
			// Calls the non-virtual simple version because the base constructor is still running.
			// The aggregate subclass then recomputes the class with its own rules in its own
			// constructor.
			UpdateEquationTypeOfSimpleCalculatable(wrappedCalculatable);
		}

		public override ICalculatable WrappedCalculatable
		{
			get { return base.WrappedCalculatable; }
			protected set
			{
				base.WrappedCalculatable = value;
				// Goes through the virtual update so the aggregate subclass classifies the new
				// object by its combined child Rl.
				UpdateEquationType(base.WrappedCalculatable);
			}
		}

		public SolveBlockEquationTypes EquationType
		{
			get { return _equationType; }
			protected set
			{
				if (_equationType == value)
					return;

				// The event args carry both the old and the new value, so they are built before
				// the field is overwritten. Setting an equal value raises nothing.
				var eventArgs = new PropertyChangedEventArgs<SolveBlockEquationTypes>("EquationType", _equationType, value);
				_equationType = value;
				FirePropertyChanged(eventArgs);
			}
		}

		protected void FirePropertyChanged(System.ComponentModel.PropertyChangedEventArgs eventArgs)
		{
			// The handler is copied to a local so it cannot turn null between the check and the
			// call if the last subscriber leaves.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, eventArgs);
			}
		}

		protected override void HandleRequestEvaluation(ICalculatable calc)
		{
			// UpdateEquationType returns true only when the class changed. The base handler
			// therefore runs only when the class stayed the same.
			if (!UpdateEquationType(WrappedCalculatable))
				base.HandleRequestEvaluation(calc);
		}

		protected virtual bool UpdateEquationType(ICalculatable calc)
		{
			return UpdateEquationTypeOfSimpleCalculatable(calc);
		}

		/// <summary>
		/// Returns whether EquationType changed. A null calc gives Unknown; otherwise the class
		/// comes from the wrapped object's own Rl string.
		/// </summary>
		protected bool UpdateEquationTypeOfSimpleCalculatable(ICalculatable calc)
		{
			var oldEquationType = EquationType;
			if (calc == null)
			{
				EquationType = SolveBlockEquationTypes.Unknown;
				return (EquationType != oldEquationType);
			}

			EquationType = GetEquationTypeOfRl(calc.Rl);
			return (EquationType != oldEquationType);
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public EngineResult EngineResult
		{
			get
			{
				// Result members pass through only when the wrapped object implements
				// ICalculatableResultOwner. Otherwise reads give the default result or false, and
				// writes and restores do nothing.
				var calcOwner = WrappedCalculatable as ICalculatableResultOwner;
				if (calcOwner == null)
				{
					return default(EngineResult);
				}
				return calcOwner.EngineResult;
			}
			set
			{
				var calcOwner = WrappedCalculatable as ICalculatableResultOwner;
				if (calcOwner != null)
					calcOwner.EngineResult = value;
			}
		}

		public bool InterceptAndUpdateResult
		{
			get
			{
				var calcOwner = WrappedCalculatable as ICalculatableResultOwner;
				if (calcOwner == null)
				{
					return false;
				}
				return calcOwner.InterceptAndUpdateResult;
			}
		}

		public bool UseICalculatableToRestoreResult
		{
			get
			{
				var calcOwner = WrappedCalculatable as ICalculatableResultOwner;
				if (calcOwner == null)
				{
					return false;
				}
				return calcOwner.UseICalculatableToRestoreResult;
			}
		}

		public void RestoreResult()
		{
			var calcOwner = WrappedCalculatable as ICalculatableResultOwner;
			if (calcOwner != null)
				calcOwner.RestoreResult();
		}

		public virtual bool ContainsError(EngineError error)
		{
			// An error belongs to this wrapper only when its source is this very instance, not the
			// wrapped object.
			return ReferenceEquals(error.ErrorSource, this);
		}

		public virtual void ShowError(EngineError error)
		{
			var calcOwner = WrappedCalculatable as ICalculationErrorOwner;
			if (calcOwner != null)
				calcOwner.ShowError(error);
		}

		public EngineError CurrentError
		{
			get
			{
				var calcOwner = WrappedCalculatable as ICalculationErrorOwner;
				// Gives null when the wrapped object does not implement ICalculationErrorOwner.
				return (calcOwner != null) ? calcOwner.CurrentError : null;
			}
		}

		/// <summary>
		/// Definition: the Rl starts with '(', optional spaces, then define or define-eval followed
		/// by ':' or whitespace. The following ':' or space means define-only-symbolic and
		/// define-symeval never match.
		/// </summary>
		private static Regex _definitionMatch = new Regex(@"^\(\s*(define|define-eval)[:\s]");
		/// <summary>
		/// Constraint: the Rl starts with op_lt, op_gt, op_eq, op_leq, op_geq or op_neq, or with a
		/// nested '(relation' form, followed by ':' or whitespace.
		/// </summary>
		private static Regex _constraintMatch = new Regex(@"^\(\s*(op_(lt|gt|eq|leq|geq|neq)|\(\s*relation)[:\s]");
		/// <summary>
		/// Solver: the Rl starts with an eval, define, define-eval, define-only-symbolic or
		/// define-symeval form, each with an optional ':0x' tag of eight hex digits. Somewhere
		/// after it comes an (op_apply mc_name{KEYWORD|VARIABLE} ...) call for one of the six
		/// listed solvers, with at least one argument. The open/close balancing groups let an
		/// argument be a whole nested parenthesised list.
		/// </summary>
		protected static Regex _solverMatch = new Regex(@"^(?<left_of_solver>\((?:(?:(?<operator>eval)(?::0x[0-9a-fA-F]{8})?)|(?:(?<operator>define(?:-eval)?)(?::0x[0-9a-fA-F]{8})?\s+(?<defined>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof-defined)))|(?:(?<operator>define-only-symbolic)(?::0x[0-9a-fA-F]{8})?)|(?:(?<operator>define-symeval)(?::0x[0-9a-fA-F]{8})?\s+(?<defined>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof-defined)))(?#after eval or definition)).*(?#endof_left_of_solver))(?:\(op_apply(?::0x[0-9a-fA-F]{8})?)\s+mc_(?<solver_name>[fF]ind|[mM]inerr|[mM]inimize|[mM]aximize|[oO]desolve|[pP]desolve)\{(?<solver_case>KEYWORD|VARIABLE)\}(?<solver_tag>(?::0x[0-9a-fA-F]{8})?(?#endof_solver_tag))(?:\s+(?<solver_arg>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof_solver_arg))(?#endof_arg_with_space))+\s*\)(?<right_of_solver>.*\))");
		/// <summary>
		/// Counts depth from the character after startParenPos and assumes that position holds '('.
		/// It returns the index where depth falls to zero, or -1 if the string ends first. For
		/// "(a(b))" from 0, depth is 2 at index 2, 1 at index 4 and 0 at index 5, so 5 is returned.
		/// </summary>
		public static int FindMatchingParenthesis(int startParenPos, string str)
		{
			var openCount = 1;
			for (var ii = startParenPos + 1; ii < str.Length; ii++)
			{
				if (str[ii] == ')')
				{
					openCount--;
				}
				else if (str[ii] == '(')
				{
					openCount++;
				}
				if (openCount == 0)
				{
					return ii;
				}
			}
			return -1;
		}
		/// <summary>
		/// The solver test must come first, because a solver Rl that begins with define also
		/// matches the definition pattern. A null or empty Rl is Unknown.
		/// </summary>
		public static SolveBlockEquationTypes GetEquationTypeOfRl(string rl)
		{
			if (string.IsNullOrEmpty(rl))
			{
				return SolveBlockEquationTypes.Unknown;
			}
			if (_solverMatch.IsMatch(rl))
			{
				return SolveBlockEquationTypes.Solver;
			}
			if (_definitionMatch.IsMatch(rl))
			{
				return SolveBlockEquationTypes.Definition;
			}
			if (_constraintMatch.IsMatch(rl))
			{
				return SolveBlockEquationTypes.Constraint;
			}
			return SolveBlockEquationTypes.Unknown;
		}
		/// <summary>
		/// An aggregate with children is classified by the single Rl composed from its child Rl
		/// list; if composing yields null, the result is Unknown. A non-aggregate or a childless
		/// aggregate is classified by its own Rl.
		/// </summary>
		public static SolveBlockEquationTypes GetEquationTypeOfCalc(ICalculatable calc)
		{
			if (calc == null)
			{
				return SolveBlockEquationTypes.Unknown;
			}
			var calcAgg = calc as ICalculatableAggregate;
			if (calcAgg != null && !calcAgg.CalculatableChildren.IsNullOrEmpty())
			{
				return GetEquationTypeOfRl(SolveBlockCalculatableAggregate.ComposeSolveblockChildRlFromEquationControl(calcAgg.GetAggregateRl()));
			}
			return GetEquationTypeOfRl(calc.Rl);
		}
	}

	internal class SolveBlockCalculatableAggregate : SolveBlockCalculatable, ICalculatableAggregate
	{
		/// <summary>
		/// The exact child count needed to fold a define followed by a define-only-symbolic into
		/// one define-symeval Rl.
		/// </summary>
		private const int DefineSymEvalAggregateCount = 3;
		/// <summary>
		/// The child positions, 1 and 2, searched for a define-only-symbolic entry. The first one
		/// also serves as the default out index.
		/// </summary>
		private static readonly int[] SymbolicEvalIndices = { 1, 2 };

		public SolveBlockCalculatableAggregate(ICalculatableAggregate wrappedCalculatableAggregate)
			: base(wrappedCalculatableAggregate)
		{
			// Replaces the class set by the base constructor, which looked only at the aggregate's
			// own Rl.
			UpdateEquationTypeOfAggregateCalculatable(wrappedCalculatableAggregate);
			HookupAggregateContainerEvents(wrappedCalculatableAggregate);
		}

		public ICalculatableAggregate WrappedCalculatableAggregate
		{
			get { return (ICalculatableAggregate)WrappedCalculatable; }
		}

		protected override bool UpdateEquationType(ICalculatable calc)
		{
			// calc must be an ICalculatableAggregate or null; any other type makes the cast throw
			// InvalidCastException.
			return UpdateEquationTypeOfAggregateCalculatable((ICalculatableAggregate)calc);
		}

		protected bool UpdateEquationTypeOfAggregateCalculatable(ICalculatableAggregate calc)
		{
			var oldEquationType = EquationType;
			EquationType = GetEquationTypeOfCalc(calc);
			return (EquationType != oldEquationType);
		}

		/// <summary>
		/// Returns null for a null or failed match. A defined value of the form "(%bindings a b)"
		/// yields "a b"; any other value, such as "x", is returned whole.
		/// </summary>
		internal static string GetDefinedVariable(Match topDefineMatch)
		{
			if (topDefineMatch?.Success != true)
			{
				return null;
			}
			var nameOrList = topDefineMatch.Groups["defined"]?.Value;
			if (nameOrList != null)
			{
				var bindingMatch = new Regex(@"\(%bindings (?<defined>.+)\)");
				var name = bindingMatch.Match(nameOrList).Groups["defined"]?.Value;
				if (name.IsNullOrEmpty())
				{
					name = topDefineMatch.Groups["defined"]?.Value;
				}
				return name;
			}
			return null;
		}

		private static string GetSymbolicEvalExpression(Match symbolicEvalMatch)
		{
			if (symbolicEvalMatch?.Success != true)
			{
				return null;
			}
			// A value wrapped as "(eval_range_loops y)" loses the prefix and its last character,
			// the closing parenthesis, which leaves " y" with its leading space.
			var expression = symbolicEvalMatch.Groups["expression"].Value;
			if (expression.StartsWith("(eval_range_loops"))
			{
				expression = expression.Substring("(eval_range_loops".Length);
				expression = expression.Remove(expression.Length - 1);
			}
			return expression;
		}

		/// <summary>
		/// With exactly three children, the first being a tagged define, the define's tag and
		/// variable are joined with the symbolic expression and keywords of the
		/// define-only-symbolic child. For example, ["(define:0x0000000A v e)",
		/// "(define-only-symbolic:0x0000000B r s k)", ...] gives "(define-symeval:0x0000000A v s
		/// k)", and e is dropped. Otherwise the define-only-symbolic child alone is rebuilt. Any
		/// missing part, including an absent tag, gives null, and a first branch that lacks a part
		/// returns null without trying the second.
		/// </summary>
		private static string ComposeRlForSymEval(IList<string> aggregateRl, int symbolicEvalIndex)
		{
			var defineOnlySymbolicsMatch = new Regex(@"\((?<operator>define-only-symbolic)(?<operatorTag>(?::0x[0-9a-fA-F]{8})?)\s+" +
					@"(?<resultId>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof-resultId))\s+" +
					@"(?<expression>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof-expression))\s*" +
					@"(?:\s(?<keywords>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof-keywords)))?\s*\)");
			var symbolicEvalMatch = defineOnlySymbolicsMatch.Match(aggregateRl[symbolicEvalIndex]);
			var defineAndAssignVarMatch =
				new Regex(@"\((?<operator>define)(?<operatorTag>(?::0x[0-9a-fA-F]{8})?)\s+" +
					@"(?<defined>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof-defined))\s+" +
					@"(?<expression>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof-expression))\s*\)");
			var defineAndEvalMatch = defineAndAssignVarMatch.Match(aggregateRl[0]);
			if (defineAndEvalMatch.Success && aggregateRl.Count == DefineSymEvalAggregateCount)
			{
				// symbolicEvalMatch is used without a success check here because the caller
				// already found a define-only-symbolic entry at this index.
				var variableId = GetDefinedVariable(defineAndEvalMatch);
				var symbolicEvalExpression = GetSymbolicEvalExpression(symbolicEvalMatch);
				var defineTag = defineAndEvalMatch.Groups["operatorTag"].Value;
				var symbolicEvalKeywords = symbolicEvalMatch.Groups["keywords"].Value;
				// Must have each argument for define-symeval solveblock.
				if (variableId.IsNotEmpty() && symbolicEvalExpression.IsNotEmpty() && defineTag.IsNotEmpty() && symbolicEvalKeywords.IsNotEmpty())
				{
					var symbolicEvalExpRl = new StringBuilder();
					symbolicEvalExpRl.Append('(').Append("define-symeval").Append(defineTag).Append(' ')
						.Append(variableId).Append(' ').Append(symbolicEvalExpression).Append(' ').Append(symbolicEvalKeywords).Append(')');
					return symbolicEvalExpRl.ToString();
				}
			}
			else if (symbolicEvalMatch.Success)
			{
				var expressionId = GetSymbolicEvalExpression(symbolicEvalMatch);
				var operatorTag = symbolicEvalMatch.Groups["operatorTag"].Value;
				var operatorName = symbolicEvalMatch.Groups["operator"].Value;
				var resultId = symbolicEvalMatch.Groups["resultId"].Value;
				var symbolicEvalKeywords = symbolicEvalMatch.Groups["keywords"].Value;
				// Must have each argument for symbolic-eval solveblock.
				if (operatorName.IsNotEmpty() && expressionId.IsNotEmpty() &&
					operatorTag.IsNotEmpty() && resultId.IsNotEmpty() && symbolicEvalKeywords.IsNotEmpty())
				{
					var symbolicEvalExpRl = new StringBuilder();
					symbolicEvalExpRl.Append('(').Append(operatorName).Append(operatorTag).Append(' ')
						.Append(resultId).Append(' ').Append(expressionId).Append(' ').Append(symbolicEvalKeywords).Append(')');
					return symbolicEvalExpRl.ToString();
				}
			}
			return null;
		}

		/// <summary>
		/// Expects the children in this order: a define or "nil"; a define whose expression becomes
		/// the main expression; a ui_scale define or "nil"; an eval; and a fifth eval when the
		/// first child is a define. ["nil", "(define a x)", "nil", "(eval:0x0000000C z)"] gives
		/// "(eval:0x0000000C x)". With a first child "(define:0x0000000A v w)" and five children,
		/// the result is "(define-eval:0x0000000A v x)". A ui_scale define appends its value as the
		/// last argument; any other shape gives null.
		/// </summary>
		private static string ComposeRlForEvalOrDefineEval(IList<string> aggregateRl)
		{
			var evalOnlyMatch =
				new Regex(@"\((?<operator>eval)(?<operatorTag>(?::0x[0-9a-fA-F]{8})?)\s+" +
						  @"(?<expression>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof-expression))\s*" +
						  @"(?:\s(?<scaleFactor>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof-scaleFactor)))?\s*\)");
			var defineVariableAndExpressionMatch =
				new Regex(@"\((?<operator>define)(?<operatorTag>(?::0x[0-9a-fA-F]{8})?)\s+" +
						  @"(?<defined>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof-defined))\s+" +
						  @"(?<expression>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof-expression))\s*\)");
			// Children 0 to 3 are read up front, so at least four are required; the caller passes
			// only lists of four or five.
			var defineAndEvalMatch = defineVariableAndExpressionMatch.Match(aggregateRl[0]);
			var uiScaleMatch = defineVariableAndExpressionMatch.Match(aggregateRl[1]);
			// extra element match
			var expressionMatch = defineVariableAndExpressionMatch.Match(aggregateRl[2]);
			var evalMatch = evalOnlyMatch.Match(aggregateRl[3]);
			// && binds tighter than ||, so child 0 or 2 may fail to match a define only when it is
			// exactly "nil", while children 1 and 3 must always match.
			if (!defineAndEvalMatch.Success && aggregateRl[0] != "nil" || !uiScaleMatch.Success ||
				!expressionMatch.Success && aggregateRl[2] != "nil" || !evalMatch.Success)
			{
				return null;
			}
			var equationRl = new StringBuilder();
			equationRl.Append('(');
			if (defineAndEvalMatch.Success)
			{
				if (aggregateRl.Count != 5 || !evalOnlyMatch.IsMatch(aggregateRl[4]))
				{
					return null;
				}
				var operatorTag = defineAndEvalMatch.Groups["operatorTag"].Value;
				var variableId = GetDefinedVariable(defineAndEvalMatch);
				equationRl.Append("define-eval").Append(operatorTag).Append(' ').Append(variableId);
			}
			else
			{
				if (aggregateRl.Count != 4)
				{
					return null;
				}
				var operatorTag = evalMatch.Groups["operatorTag"].Value;
				equationRl.Append("eval").Append(operatorTag);
			}
			var expressionId = uiScaleMatch.Groups["expression"].Value;
			equationRl.Append(' ').Append(expressionId);
			if (expressionMatch.Success)
			{
				var defined = expressionMatch.Groups["defined"].Value;
				var expression = expressionMatch.Groups["expression"].Value;
				if (defined != "ui_scale")
				{
					return null;
				}
				equationRl.Append(' ').Append(expression);
			}
			equationRl.Append(')');
			return equationRl.ToString();
		}

		/// <summary>
		/// Enumerable.Range(1, 2) yields indices 1 and 2, and the first of them that holds a
		/// define-only-symbolic form is returned through symbolicEvalIndex. A null list, or one too
		/// short to reach a match, returns false with the index left at 1.
		/// </summary>
		internal static bool IsRlForSymbolicEval(IList<string> aggregateRl, out int symbolicEvalIndex)
		{
			symbolicEvalIndex = SymbolicEvalIndices[0];
			if (aggregateRl == null)
			{
				return false;
			}
			var defineOnlySymbolicMatch = new Regex(@"\((?<operator>define-only-symbolic)(?<operatorTag>(?::0x[0-9a-fA-F]{8})?)\s+" +
					@"(?<resultId>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof-resultId))\s+" +
					@"(?<expression>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof-expression))\s*" +
					@"(?:\s(?<keywords>(?(\()(?:\((?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))(?#endof-keywords)))?\s*\)");
			foreach (var ii in Enumerable.Range(symbolicEvalIndex, SymbolicEvalIndices[1]))
			{
				if (ii >= aggregateRl.Count)
				{
					return false;
				}
				if (defineOnlySymbolicMatch.Match(aggregateRl[ii]).Success)
				{
					symbolicEvalIndex = ii;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Symbolic-eval lists are tried first, then lists of four or five children as eval forms.
		/// Any other list gives null, which then classifies as Unknown.
		/// </summary>
		internal static string ComposeSolveblockChildRlFromEquationControl(IList<string> aggregateRl)
		{
			int symbolicEvalIndex;
			if (IsRlForSymbolicEval(aggregateRl, out symbolicEvalIndex))
			{
				return ComposeRlForSymEval(aggregateRl, symbolicEvalIndex);
			}
			// All other rls are not solveblocks with multiple children, so conversion is unneeded.
			if (aggregateRl.Count == 4 || aggregateRl.Count == 5)
			{
				return ComposeRlForEvalOrDefineEval(aggregateRl);
			}
			return null;
		}

		private void HookupAggregateContainerEvents(ICalculatableAggregate aggregate)
		{
			aggregate.CalculatableAdded += HandleCalculatableAdded;
			aggregate.CalculatableRemoved += HandleCalculatableRemoved;
			aggregate.CalculatableMoved += HandleCalculatableMoved;
		}

		private void UnhookAggregateContainerEvents(ICalculatableAggregate aggregate)
		{
			aggregate.CalculatableAdded -= HandleCalculatableAdded;
			aggregate.CalculatableRemoved -= HandleCalculatableRemoved;
			aggregate.CalculatableMoved -= HandleCalculatableMoved;
		}

		public override void Dispose()
		{
			base.Dispose();
			UnhookAggregateContainerEvents(WrappedCalculatableAggregate);
		}

		/// <summary>
		/// Re-raises the event with this wrapper, not the wrapped aggregate, as the container
		/// argument. Removals and moves are forwarded unchanged.
		/// </summary>
		private void HandleCalculatableAdded(ICalculatableContainer container, ICalculatable newCalc)
		{
			if (CalculatableAdded != null)
				CalculatableAdded(this, newCalc);
		}

		private void HandleCalculatableRemoved(ICalculatable removedCalc)
		{
			if (CalculatableRemoved != null)
				CalculatableRemoved(removedCalc);
		}

		private void HandleCalculatableMoved(ICalculatable movedCalc)
		{
			if (CalculatableMoved != null)
				CalculatableMoved(movedCalc);
		}

		public event Action<ICalculatableContainer, ICalculatable> CalculatableAdded;
		public event Action<ICalculatable> CalculatableRemoved;
		public event Action<ICalculatable> CalculatableMoved;

		public IEnumerable<ICalculatable> CalculatableChildren
		{
			// Delegates to the wrapped aggregate on each read.
			get { return WrappedCalculatableAggregate.CalculatableChildren; }
		}
	}
}
