namespace Valbeza.Calculation.Core.Support
{
	/// <summary>
	/// In github, PrimeMarks call Regexp c++. This struct class contain common string expression for regex expression
	/// </summary>
	public struct RegexForRL
	{
		/// <summary>
		/// To match NodeTag
		/// Example:
		/// 0x00000003
		/// </summary>
		public const string NodeTag = "?::0x[0-9a-fA-F]{8}";

		/// <summary>
		/// To match the optimal NodeTag
		/// Example:
		/// {0x00000003}
		/// </summary>
		public const string OptNodeTag = "(" + NodeTag + ")?";

		/// <summary>
		/// To match an Argument
		/// Example:
		/// First
		/// [1,3]
		/// (sqrt(3))
		/// </summary>
		public const string Arg = @"(?(\()"
					+ @"(?:\("                                          // open paren
					+ @"(?:(?:[^()]*(?<open>\())+(?:[^()]*(?<close-open>\)))+)*"
					+ @"[^()]*\)(?(open)(?!)))|[^\s()]+(?#endof-argmatch))"; // close paren
		/// <summary>
		/// To match an Argument that Define command assigned
		/// Example:
		/// First
		/// [1,3]
		/// (sqrt(3))
		/// </summary>
		public const string DefinedArg = "(?<defined>" + Arg + @"(?#endof-defined))";

		/// <summary>
		/// To match an Argument that Expresion command assigned
		/// Example:
		/// First
		/// [1,3]
		/// (sqrt(3))
		/// </summary>
		public const string ExpressionArg = @"(?<expression>" + Arg + @"(?#endof-expression))";

		/// <summary>
		/// To match an Argument that ScaleFactor command assigned
		/// Example:
		/// First
		/// [1,3]
		/// (sqrt(3))
		/// </summary>
		public const string ScaleFactorArg = @"(?<scaleFactor>" + Arg + @"(?#endof-scaleFactor))";

		/// <summary>
		/// To match an Argument that Keywords command assigned
		/// Example:
		/// First
		/// [1,3]
		/// (sqrt(3))
		/// </summary>
		public const string KeywordsArg = @"(?<keywords>" + Arg + @"(?#endof-keywords))";

		/// <summary>
		/// To match an Argument that ResultId command assigned
		/// Example:
		/// First
		/// [1,3]
		/// (sqrt(3))
		/// </summary>
		public const string ResultIdArg = @"(?<resultId>" + Arg + @"(?#endof-resultId))";

		/// <summary>
		/// To match Eval operator
		/// Example:
		/// eval
		/// </summary>
		public const string EvalOperator = "(?<operator>eval)"
								 + "(?<operatorTag>" + OptNodeTag + ")";

		/// <summary>
		/// To match Definition operator
		/// Example:
		/// define
		/// </summary>
		public const string DefineOperator = "(?<operator>define)"
								 + "(?<operatorTag>" + OptNodeTag + ")";

		/// <summary>
		/// To match Definition operator
		/// Example:
		/// define-eval
		/// </summary>
		public const string DefEvalOperator = "(?<operator>define-eval)"
								 + "(?<operatorTag>" + OptNodeTag + ")";

		/// <summary>
		/// To match Definition Symbolic/real operator
		/// Example:
		/// define-symeval
		/// </summary>
		public const string DefSymEvalOperator = "(?<operator>define-symeval)"
								 + "(?<operatorTag>" + OptNodeTag + ")";

		/// <summary>
		/// To match symbolic operator
		/// Example:
		/// define-only-symbolic
		/// </summary>
		public const string SymEvalOperator = "(?<operator>define-only-symbolic)"
								 + "(?<operatorTag>" + OptNodeTag + ")";

		/// <summary>
		/// The equation with an eval operator.
		/// <code>
		/// (
		/// 	eval:0x00000001
		/// 	Expression
		/// 	[ScaleFactor = 1]
		/// )
		/// </code>
		/// </summary>
		public const string EvalMatch = @"\(" + EvalOperator
						+ @"\s+" + ExpressionArg
						+ @"\s*(?:\s" + ScaleFactorArg + @")?"
						+ @"\s*\)";

		/// <summary>
		/// The equation with a define operator.
		/// <code>
		/// (
		/// 	define:0x00000001
		/// 	DefinedName
		/// 	Expression
		/// 	[ScaleFactor = 1]
		/// )
		/// </code>
		/// </summary>
		/// <remarks>
		/// Not multipline = no result, since C* does not produce result node.
		/// </remarks>
		public const string DefineMatch = @"\(" + DefineOperator
						  + @"\s+" + DefinedArg
						  + @"\s+" + ExpressionArg
						  + @"\s*\)";

		/// <summary>
		/// Same shape as EvalMatch, but with the defined name before the expression. This is the
		/// form that also returns a result.
		/// </summary>
		public const string DefEvalMatch = @"\(" + DefEvalOperator
						  + @"\s+" + DefinedArg
						  + @"\s+" + ExpressionArg
						  + @"\s*(?:\s" + ScaleFactorArg + @")?"
						  + @"\s*\)";

		/// <summary>
		/// This match is to support symbolic solver in evaluation scripting
		/// The purpose to provide select result node id and the result node will be place to below of solver
		/// </summary>
		public const string SymbolicEvalMatch = @"\(" + SymEvalOperator
						+ @"\s+" + ResultIdArg
						+ @"\s+" + ExpressionArg
						+ @"\s*(?:\s" + KeywordsArg + @")?"                // keywords is c++ std::wstring "\"keyword\"", if whitespace then it is empty strings
						+ @"\s*\)";

		/// <summary>
		/// Same shape as SymbolicEvalMatch, but with define-symeval as the operator.
		/// </summary>
		public const string DefineSymbolicEvalMatch = @"\(" + DefSymEvalOperator
						 + @"\s+" + ResultIdArg
						 + @"\s+" + ExpressionArg
						 + @"\s*(?:\s" + KeywordsArg + @")?"                // keywords is c++ std::wstring "\"keyword\"", if whitespace then it is empty strings
						 + @"\s*\)";

		/// <summary>
		/// To match the Set of Definitions eval, define, define-eval and define-symeval
		/// The definition and defined = <see cref="DefinitionAndDefined"/>
		/// </summary>
		public const string EvalOrDefinition = @"(?:" + Eval + @")" +
																					 "|(?:" + DefinitionAndDefined + @")"
																					 + "|(?:" + SymbolicEval + @")"
																					 + "|(?:" + DefineSymEval + @")" +
																					 @"(?#after eval or definition)";

		/// <summary>
		/// To match the Set of Definitions define, define-symeval and define-eval
		/// </summary>
		public const string DefinitionAndDefined = "(?<operator>define(?:-eval)?)"
																 + OptNodeTag
																 + @"\s+" + DefinedArg;

		/// <summary>
		/// To match the Set of Definition define-symeval
		/// </summary>
		public const string DefineSymEval = "(?<operator>define-symeval)" + OptNodeTag
																 + @"\s+" + DefinedArg;

		/// <summary>
		/// To match the Set of Definition eval
		/// </summary>
		public const string Eval = "(?<operator>eval)" + OptNodeTag;

		/// <summary>
		/// To match the Set of Definition symbolic
		/// </summary>
		public const string SymbolicEval = "(?<operator>define-only-symbolic)" + OptNodeTag;

		/// <summary>
		/// To match Solver Name
		/// Example:
		/// find
		/// minerr
		/// minimize
		/// maximize
		/// odesolve
		/// pdesolve
		/// </summary>
		public const string SolverName = "(?<solver_name>[fF]ind|[mM]inerr|[mM]inimize|[mM]aximize|[oO]desolve|[pP]desolve)";

		/// <summary>
		/// To match Solver's case
		/// Example:
		/// KEYWORD
		/// VARIABLE
		/// </summary>
		public const string SolverCase = "(?<solver_case>KEYWORD|VARIABLE)";

		/// <summary>
		/// To match single Solver
		/// Example:
		/// op_apply:0x00000003  mc_find{KEYWORD}:0x1E3B40  (exponential_solver:0x1E3B43  xn:0x1EB680)
		///  [mc_find-y0{VARIABLE}:0x1EB33D   yn]
		///  [mc_find-x0{VARIABLE}:0x1EB31B   xn]
		///  [mc_find-2{VARIABLE}:0x1EB30B    3]
		///  [mc_find-1{VARIABLE}:0x1EB2E9    2]
		///  [mc_find-0e{VARIABLE}:0x1EB0E9   0.001]
		///  [variable-xn{VARIABLE}:0x1E9C79  variable-xn:0x1EAB39]
		///  [variable-yn{VARIABLE}:0x1E9C8C  variable-yn:0x1EAA48]
		/// </summary>
		public const string ApplyOfSolver = @"(?:\(op_apply" + OptNodeTag + ")"
					+ @"\s+mc_" + SolverName
					+ @"\{" + SolverCase + @"\}"
					+ "(?<solver_tag>" + OptNodeTag + "(?#endof_solver_tag))"
						+ @"(?:\s+" + "(?<solver_arg>" + Arg + "(?#endof_solver_arg))" + "(?#endof_arg_with_space))+"
					+ @"\s*\)";                                         // close paren

		/// <summary>
		/// Complete matching of whole definition with inner solvers
		/// Example:
		/// </summary>
		public const string SolverExpression = "^(?<left_of_solver>" + @"\((?:" + EvalOrDefinition + ").*(?#endof_left_of_solver))"
										 + @ApplyOfSolver
										 + @"(?<right_of_solver>.*\))";
	}
} // namespace
