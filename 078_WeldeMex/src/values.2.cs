/*
 * Builds, evaluates and converts symbolic expression trees (Literal, App, SMat, SRaw, SNPair, NLam
 * and the vector forms) into numbers, booleans, ranges, matrices and solver or assume argument
 * lists. symeval is the main evaluation path. It wraps its work in eval_with, which walks the
 * tree. eval_substituted first runs pse to compute subscripts, sizes and vectorised operations.
 * seval_with_digits then picks the environment, and seval emits text for an external evaluator and
 * reads the reply back. Throughout, null stands for false or "no result", and MplPrelude.Just
 * wraps a present result. The static constructor must create the function-object fields before
 * Update derives the default evaluators from them.
 */
using Efi;
using Lorrevex;
using ElvenoLexer = DorroNia;
using ElvenoParser = SolteBex;
using ElvenoMap = EfiSymbolicsMap;
using ElvenoEmitter = SelveBex;
using ElvenoLabels = VelriNix;
using ElvenoHash = Hashtable;

using Mpl.Run;

namespace WeldeMex
{
    /// <summary>
    /// Every member is static. Fields ending in _fn hold function objects built with
    /// DelegateFunction.make and an arity. Fields ending in _delegate hold raw delegates that are
    /// later paired with an object[] environment through Function.closure, and that array becomes
    /// the target method's first parameter.
    /// </summary>
    public class values
    {
        /// <summary>
        /// Called with Call_1 so that only the evaluator is supplied, then mapped over argument
        /// lists and matrix cells so that each piece goes back through eval_with.
        /// </summary>
        public static object eval_with_fn;
        public static object with_lambda_env_fn;
        public static System.Delegate vec_element_delegate;
        public static object make_app_fn;
        public static System.Delegate compose_delegate;
        public static object emit_expression_fn;
        public static object make_sraw_fn;
        public static System.Delegate mupad_eval_delegate;
        public static System.Delegate axiom_eval_delegate;
        /// <summary>
        /// An App with head Id "symbolic_env" and a null argument list. It is the environment that
        /// symeval, the numeric fallback and symbolic_to_bool pass along.
        /// </summary>
        public static object default_symbolic_environment;
        public static object max_float_prec_fn;
        public static object symeval_fn;
        public static System.Delegate seval_with_digits_delegate;
        public static System.Delegate eval_substituted_delegate;
        public static object pse_fn;
        public static System.Delegate apply_unary_delegate;
        public static System.Delegate apply_binary_delegate;
        /// <summary>
        /// Like the other symeval_* fields, this is symeval_fn given only its leading arguments, so
        /// it is a function still waiting for the expression.
        /// </summary>
        public static object symeval_mupad_default;
        public static object symeval_axiom;
        public static object symeval_mupad;
        public static object svectorize_fn;
        public static object assume_arg_fn;
        public static object mask_entry_fn;
        /// <summary>
        /// Stands in for the target of sym_realloc and sym_upd_* when that target is neither an
        /// SMat nor an SRaw.
        /// </summary>
        public static object default_matrix;
        /// <summary>
        /// A literal integer 0 token, used as the fill value whenever a matrix or a row/column is
        /// grown.
        /// </summary>
        public static object sym_zero_;
        public static object to_symbolic_fn;
        public static object sym;
        public static object default_symbolic_evaluator;
        /// <summary>
        /// make_sym_range runs every range bound through this evaluator, which uses the
        /// Axiom.singleton format and the default environment.
        /// </summary>
        public static object symeval_axiom_default;
        public static object sym_op_range2_fn;
        public static object sym_op_range2_i;
        public static object make_imag_number_fn;
        public static object make_sym_imag;
        public static object make_sym_real;
        /// <summary>
        /// Holds the result of parsing the text "0.01" with make_sym_real. It can only be computed
        /// after make_sym_real has been assigned two lines earlier.
        /// </summary>
        public static object sym_mc__25_;
        /// <summary>
        /// A literal that wraps the T_UNDEFINED token.
        /// </summary>
        public static object sym_no_value_;
        public static object solve_eqn_fn;
        public static object sym_keyword_fully;

        /// <summary>
        /// Order matters here: default_symbolic_environment is assigned before the evaluators that
        /// capture it, and make_sym_real before the parse that uses it. Every ((Function)x) cast
        /// needs the static constructor to have filled x first, or the Call throws
        /// NullReferenceException. Calling Update again rebuilds every derived value.
        /// </summary>
        public static void Update()
        {
            default_symbolic_environment = new ElvenoParser.App(new ElvenoParser.Literal(new ElvenoLexer.Id("symbolic_env")), null);
            symeval_mupad_default = ((Function)symeval_fn).Call_2<object, object, object>(ElvenoLexer.MuPad.singleton, default_symbolic_environment);
            symeval_axiom = ((Function)symeval_fn).Call_1<object, object>(ElvenoLexer.Axiom.singleton);
            symeval_mupad = ((Function)symeval_fn).Call_1<object, object>(ElvenoLexer.MuPad.singleton);
            default_matrix = McdRun.values.empty_matrix;
            sym_zero_ = new ElvenoParser.Literal(new ElvenoLexer.ITok(0));
            sym = to_symbolic_fn;
            // Stores whatever Symbolics.set_symbolic_format returns for the Axiom.singleton
            // format.
            default_symbolic_evaluator = Symbolics.set_symbolic_format(ElvenoLexer.Axiom.singleton);
            symeval_axiom_default = ((Function)symeval_fn).Call_2<object, object, object>(ElvenoLexer.Axiom.singleton, default_symbolic_environment);
            sym_op_range2_i = sym_op_range2_fn;
            make_sym_imag = make_imag_number_fn;
            make_sym_real = ElvenoParser.values.parseMathcadNumber;
            sym_mc__25_ = ((Function)make_sym_real).Call_1<object, object>("0.01");
            sym_no_value_ = new ElvenoParser.Literal(ElvenoLexer.T_UNDEFINED.singleton);
            sym_keyword_fully = make_sym("keyword_fully");
        }

        /// <summary>
        /// Reads the numeric kind of a payload-free token or node. Any value that is not a Tag
        /// throws InvalidCastException, so callers only use it after the typed checks have failed
        /// or on head literals.
        /// </summary>
        private static int tag_of(object value)
        {
            return ((Tag)value).m_tag;
        }

        /// <summary>
        /// Converts a Cons list to an array only when it has exactly count items, and returns null
        /// otherwise. Example: for (a b c) with count 2, the loop stops with rest still holding
        /// (c), so the result is null. A null list with count 0 gives an empty array.
        /// </summary>
        private static object[] list_of_length(object list, int count)
        {
            object[] items = new object[count];
            object rest = list;
            for (int index = 0; index < count; index++)
            {
                if (rest == null)
                {
                    return null;
                }
                Cons cell = (Cons)rest;
                items[index] = cell.Field1;
                rest = cell.Field2;
            }
            // A non-null rest means the list is longer than count, which is treated the same as
            // being too short.
            return rest == null ? items : null;
        }

        /// <summary>
        /// eval_with uses this to decide when an App should keep its head and evaluate only its
        /// arguments. Only tags 27, 28 and 29 qualify.
        /// </summary>
        public static object maps1(object token)
        {
            switch (tag_of(token))
            {
                case 27:
                case 28:
                case 29:
                    return True.singleton;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Walks the expression and decides which parts go to evaluator. Literals holding STok, Id,
        /// ITok or BigITok come back unchanged, as do bare NLam nodes. A lambda head is applied to
        /// the raw argument list without the evaluator. Heads accepted by maps1 are kept while each
        /// argument is evaluated recursively. SMat cells are handled one by one. An SNPair has only
        /// its first part evaluated. Everything else, including Float literals, is handed to
        /// evaluator whole.
        /// </summary>
        public static object eval_with(object evaluator, object expr)
        {
            if (expr is ElvenoParser.Literal literal)
            {
                object token = literal.Field1;
                if (token is ElvenoLexer.STok || token is ElvenoLexer.Id || token is ElvenoLexer.ITok || token is ElvenoLexer.BigITok)
                {
                    return expr;
                }
                return ((Function)evaluator).Call_1<object, object>(expr);
            }
            if (expr is ElvenoParser.App app)
            {
                if (app.Field1 is ElvenoParser.NLam lam)
                {
                    return ((Function)lam.Field1).Call_1<object, object>(app.Field2);
                }
                if (app.Field1 is ElvenoParser.Literal head && maps1(head.Field1) != null)
                {
                    // The head token is rewrapped in a new Literal node, and each argument is
                    // recursively run through eval_with with the same evaluator.
                    return new ElvenoParser.App(new ElvenoParser.Literal(head.Field1), MplPrelude.values.map(((Function)eval_with_fn).Call_1<object, object>(evaluator), app.Field2));
                }
                return ((Function)evaluator).Call_1<object, object>(expr);
            }
            if (expr is ElvenoParser.SMat matrix)
            {
                return new ElvenoParser.SMat(ElvenoParser.values.smap_1(((Function)eval_with_fn).Call_1<object, object>(evaluator), matrix.Field1));
            }
            if (expr is ElvenoParser.NLam)
            {
                return expr;
            }
            if (expr is ElvenoParser.SNPair pair)
            {
                // The second field is kept as it is, so the numeric half of the pair is not
                // recomputed.
                return new ElvenoParser.SNPair(eval_with(evaluator, pair.Field1), pair.Field2);
            }
            return ((Function)evaluator).Call_1<object, object>(expr);
        }

        /// <summary>
        /// Uses with_lambda_env as the evaluator. Every sub-expression that eval_with would send
        /// for evaluation is therefore wrapped rather than evaluated, while atoms and lambdas are
        /// left alone.
        /// </summary>
        public static object default_symbolic_envlambda(object expr)
        {
            return eval_with(with_lambda_env_fn, expr);
        }

        /// <summary>
        /// Produces with_env(use_lambda(1), expr) as an App tree with a two-item argument list.
        /// </summary>
        public static object with_lambda_env(object expr)
        {
            return new ElvenoParser.App(new ElvenoParser.Literal(new ElvenoLexer.Id("with_env")), new Cons(new ElvenoParser.App(new ElvenoParser.Literal(new ElvenoLexer.Id("use_lambda")), new Cons(new ElvenoParser.Literal(new ElvenoLexer.ITok(1)), null)), new Cons(expr, null)));
        }

        /// <summary>
        /// rows and cols must be boxed ints, because the unboxing casts throw otherwise. The env
        /// array layout is fixed by fillmat_cells: 0 = matrix, 1 = column count, 2 = row count, 3 =
        /// cell function. The matrix is filled in place and then returned.
        /// </summary>
        public static object fillmat(object rows, object cols, object fn)
        {
            int rowCount = (int)rows;
            int colCount = (int)cols;
            object matrix = Symbolics._sym_new_matrix(rowCount, colCount);
            object[] env = new object[] { matrix, colCount, rowCount, fn };
            fillmat_cells(env, 0, 0);
            return matrix;
        }

        /// <summary>
        /// Fills cells in row-major order, one recursive call per cell plus one per row end.
        /// Example for 2×2: (0,0), (0,1), (0,2) moves to (1,0), then (1,1), (1,2) moves to (2,0),
        /// which stops. A row count of 0 stops immediately, leaving the new matrix untouched.
        /// </summary>
        public static object fillmat_cells(object[] env, int row, int col)
        {
            if (row == (int)env[2])
            {
                return null;
            }
            if (col == (int)env[1])
            {
                return fillmat_cells(env, row + 1, 0);
            }
            object fn = env[3];
            ((MatVal)env[0]).UpdateMatrixElement(row, col, ((Function)fn).Call_2<object, int, int>(row, col));
            return fillmat_cells(env, row, col + 1);
        }

        /// <summary>
        /// Builds a new list of the same length in which every SMat item is replaced by its element
        /// at (row, col) and every other item is kept. Scalars are thereby repeated across all
        /// cells. A null list gives null.
        /// </summary>
        public static object velem(object list, int row, int col)
        {
            if (list == null)
            {
                return null;
            }
            Cons cell = (Cons)list;
            if (cell.Field1 is ElvenoParser.SMat matrix)
            {
                return new Cons(((MatVal)McdRun.values.as_matrix(matrix.Field1)).mcd_get_2((uint)row, (uint)col), velem(cell.Field2, row, col));
            }
            return new Cons(cell.Field1, velem(cell.Field2, row, col));
        }

        /// <summary>
        /// Returns a two-item array of rows and cols for an SMat, and [0, 0] for any other value.
        /// [0, 0] is the marker for "scalar".
        /// </summary>
        public static object vsize1(object expr)
        {
            if (expr is ElvenoParser.SMat matrix)
            {
                return new object[] { McdRun.values.rows(McdRun.values.as_matrix(matrix.Field1)), McdRun.values.cols(McdRun.values.as_matrix(matrix.Field1)) };
            }
            return new object[] { 0, 0 };
        }

        /// <summary>
        /// Folds over the list to find the one common matrix size. While size is still [0, 0], the
        /// next item's size is taken. Scalar items are skipped. Later matrices must match exactly
        /// or an error is raised. Example: (s, 2×3 M, 2×3 N) gives [0,0], then [0,0] after s, then
        /// [2,3] after M, and N matches, so the result is [2,3]. A 0×0 matrix is treated like a
        /// scalar.
        /// </summary>
        public static object vsize(object list, object size)
        {
            object[] current = (object[])size;
            if (list == null)
            {
                // A fresh array is returned so that callers never share the accumulator.
                return new object[] { current[0], current[1] };
            }
            Cons cell = (Cons)list;
            if ((int)current[0] == 0 && (int)current[1] == 0)
            {
                return vsize(cell.Field2, vsize1(cell.Field1));
            }
            object[] elementSize = (object[])vsize1(cell.Field1);
            if ((int)elementSize[0] == 0 && (int)elementSize[1] == 0)
            {
                return vsize(cell.Field2, new object[] { current[0], current[1] });
            }
            if (MplPrelude.values.IsEqual(current[0], elementSize[0]) != null
                && MplPrelude.values.IsEqual(current[1], elementSize[1]) != null)
            {
                return vsize(cell.Field2, new object[] { current[0], current[1] });
            }
            return AppException.Raise("unequal matrix dimensions");
        }

        /// <summary>
        /// When no operand is a matrix, fn is called once on the operand list (velem at (0,0)
        /// leaves scalars unchanged). Otherwise a symbolic matrix of the common size is built, and
        /// each cell applies fn to the operands picked at that cell. Example: (2×2 M, s) gives cell
        /// (1,0) as fn((M[1,0], s)).
        /// </summary>
        public static object sym_vec(object fn, object list)
        {
            object[] size = (object[])vsize(list, new object[] { 0, 0 });
            if ((int)size[0] == 0 && (int)size[1] == 0)
            {
                return ((Function)fn).Call_1<object, object>(velem(list, 0, 0));
            }
            object[] env = new object[] { fn, list };
            return new ElvenoParser.SMat(fillmat(size[0], size[1], Function.closure<object[]>(vec_element_delegate, env, 3)));
        }

        /// <summary>
        /// Used as the cell function for sym_vec's fillmat. env[0] is the element function and
        /// env[1] is the operand list.
        /// </summary>
        public static object vec_element(object[] env, int row, int col)
        {
            object fn = env[0];
            return ((Function)fn).Call_1<object, object>(velem(env[1], row, col));
        }

        /// <summary>
        /// Returns the function that is applied to each cell's operand list. A lambda head's own
        /// function is returned directly, and fn is ignored in that case. For any other head, the
        /// result is the composition that first builds App(head, operands) through make_app_fn and
        /// then applies fn to that App.
        /// </summary>
        public static object vfn(object fn, object head)
        {
            if (head is ElvenoParser.NLam lam)
            {
                return lam.Field1;
            }
            object applyHead = ((Function)make_app_fn).Call_1<object, object>(head);
            object[] env = new object[] { applyHead, fn };
            // compose_apply calls env[0] first and env[1] on its result, so the App is built
            // before fn sees it.
            return Function.closure<object[]>(compose_delegate, env, 2);
        }

        public static object make_app(object head, object args)
        {
            return new ElvenoParser.App(head, args);
        }

        public static object compose_apply(object[] env, object arg)
        {
            object outer = env[1];
            object inner = env[0];
            return ((Function)outer).Call_1<object, object>(((Function)inner).Call_1<object, object>(arg));
        }

        /// <summary>
        /// Builds both possible evaluators up front, then chooses one by the format's tag. Tag 0
        /// selects axiom_eval. Tags 2, 3 and 4 raise an error. Any other tag selects mupad_eval.
        /// Only the axiom environment array carries the environment argument and the output1d
        /// literal; the mupad array holds only its emitter and reader.
        /// </summary>
        public static object seval(object format, object environment, object expr)
        {
            object output = new ElvenoParser.Literal(new ElvenoLexer.Id("output1d"));
            object axiomEmitter = ((Function)emit_expression_fn).Call_1<object, object>(ElvenoLexer.Axiom.singleton);
            object[] axiomEnv = new object[] { output, environment, axiomEmitter };
            object mupadEmitter = ((Function)emit_expression_fn).Call_1<object, object>(ElvenoLexer.MuPad.singleton);
            object mupadReader = ((Function)make_sraw_fn).Call_1<object, object>(ElvenoLexer.MuPad.singleton);
            object[] mupadEnv = new object[] { mupadEmitter, mupadReader };
            object evaluator;
            switch (tag_of(format))
            {
                case 0:
                    evaluator = Function.closure<object[]>(axiom_eval_delegate, axiomEnv, 2);
                    break;
                case 2:
                case 3:
                case 4:
                    evaluator = AppException.Raise("no symbolic evaluator for format");
                    break;
                default:
                    evaluator = Function.closure<object[]>(mupad_eval_delegate, mupadEnv, 2);
                    break;
            }
            return ((Function)evaluator).Call_1<object, object>(expr);
        }

        /// <summary>
        /// When labels_in_symbolics reports them on, the expression is first wrapped as
        /// with_env(use_labels(1), expr). The call App(output1d, [environment, body]) is then
        /// emitted in Axiom.singleton format, turned into a string, sent to
        /// Symbolics.mc_axiom_eval, and the returned text is parsed straight back into a tree.
        /// </summary>
        public static object axiom_eval(object[] env, object expr)
        {
            object body = ElvenoLabels.values.labels_in_symbolics(null) == null ? expr : new ElvenoParser.App(new ElvenoParser.Literal(new ElvenoLexer.Id("with_env")), new Cons(new ElvenoParser.App(new ElvenoParser.Literal(new ElvenoLexer.Id("use_labels")), new Cons(new ElvenoParser.Literal(new ElvenoLexer.ITok(1)), null)), new Cons(expr, null)));
            object emitter = env[2];
            return ElvenoParser.values.parseAxiomTop(Symbolics.mc_axiom_eval(ElvenoEmitter.values.emitToString(((Function)emitter).Call_1<object, object>(new ElvenoParser.App(env[0], new Cons(env[1], new Cons(body, null)))))));
        }

        public static object make_sraw(object format, object text)
        {
            return new ElvenoParser.SRaw(format, text);
        }

        /// <summary>
        /// Emits the expression as text in MuPad.singleton format and evaluates it with
        /// Symbolics.mc_mupad_eval. The reader, make_sraw given only the format, wraps the reply as
        /// an SRaw, so the result stays unparsed until some caller runs parseString on it.
        /// </summary>
        public static object mupad_eval(object[] env, object expr)
        {
            object reader = env[1];
            object emitter = env[0];
            return ((Function)reader).Call_1<object, object>(Symbolics.mc_mupad_eval(ElvenoEmitter.values.emitToString(((Function)emitter).Call_1<object, object>(expr))));
        }

        public static object set_default_symbolic_format(object format)
        {
            return Symbolics.set_symbolic_format(format);
        }

        /// <summary>
        /// May run a full symbolic evaluation before giving up with "must be scalar". to_numeric is
        /// the variant that never evaluates.
        /// </summary>
        public static object to_numeric_e(object expr)
        {
            return to_numeric_e_or_error(expr, "must be scalar");
        }

        /// <summary>
        /// Returns Just(number) for forms that can be read directly, and null otherwise. SRaw is
        /// parsed first. SNPair yields its stored second field. ITok, BigITok and Float tokens are
        /// converted. Tags 10, 201 and 202 give the fixed values below. Apps with head tags 28, 29
        /// and 120 become ranges or a negation, but only with exactly 2, 3 or 1 arguments. Any
        /// other arity, or an App whose head is not a Literal, gives null.
        /// </summary>
        public static object maybe_to_numeric(object expr)
        {
            if (expr is ElvenoParser.SRaw raw)
            {
                return maybe_to_numeric(ElvenoParser.values.parseString(raw.Field1, raw.Field2));
            }
            if (expr is ElvenoParser.SNPair pair)
            {
                return new MplPrelude.Just(pair.Field2);
            }
            if (expr is ElvenoParser.Literal literal)
            {
                object token = literal.Field1;
                if (token is ElvenoLexer.ITok itok)
                {
                    return new MplPrelude.Just(McdRun.values.iv(itok.Field1));
                }
                if (token is ElvenoLexer.BigITok bigItok)
                {
                    // BigITok and Float both carry text that is parsed into a real value. Casting
                    // Field1 to string fails on any other payload.
                    return new MplPrelude.Just(NumVal.RealDv(Core.parse_number((string)bigItok.Field1)));
                }
                if (token is ElvenoLexer.Float floatTok)
                {
                    return new MplPrelude.Just(NumVal.RealDv(Core.parse_number((string)floatTok.Field1)));
                }
                switch (tag_of(token))
                {
                    case 10:
                        // Tag 10 yields the complex value with real part 0 and imaginary part 1.
                        return new MplPrelude.Just(new NumVal(0d, 1d));
                    case 201:
                        return new MplPrelude.Just(NumVal.One);
                    case 202:
                        return new MplPrelude.Just(NumVal.Zero);
                    default:
                        return null;
                }
            }
            if (expr is ElvenoParser.App app && app.Field1 is ElvenoParser.Literal head)
            {
                object[] args;
                switch (tag_of(head.Field1))
                {
                    case 28:
                        args = list_of_length(app.Field2, 2);
                        if (args != null)
                        {
                            // Range bounds use to_numeric_e, so they may trigger symbolic
                            // evaluation and can raise "must be scalar" instead of returning null.
                            // Each bound must also be a DimVal or the cast throws.
                            return new MplPrelude.Just(RngVal.mkRange2((DimVal)to_numeric_e(args[0]), (DimVal)to_numeric_e(args[1])));
                        }
                        break;
                    case 29:
                        args = list_of_length(app.Field2, 3);
                        if (args != null)
                        {
                            return new MplPrelude.Just(RngVal.mkRange3((DimVal)to_numeric_e(args[0]), (DimVal)to_numeric_e(args[1]), (DimVal)to_numeric_e(args[2])));
                        }
                        break;
                    case 120:
                        args = list_of_length(app.Field2, 1);
                        if (args != null)
                        {
                            // A single argument that cannot be made numeric throws "pattern match
                            // exception" rather than returning null as the other cases do.
                            object operand = maybe_to_numeric(args[0]);
                            if (operand == null)
                            {
                                throw new AppException("pattern match exception");
                            }
                            return new MplPrelude.Just(Core.neg(((MplPrelude.Just)operand).Field1));
                        }
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// The inner evaluator is symeval_fn given the format returned by set_symbolic_format and
        /// the environment, so nested evaluation goes through symeval again with the same settings.
        /// eval_with walks the tree and hands each piece to eval_substituted. eval_substituted runs
        /// pse with that inner evaluator and then sends the result on through seval_with_digits. A
        /// final SRaw result is parsed in its own format.
        /// </summary>
        public static object symeval(object format, object environment, object expr)
        {
            // The T_DIGITS literal is passed along as env[0] for seval_with_digits, which uses it
            // as the head of the replacement environment when the expression holds high-precision
            // floats.
            object digits = new ElvenoParser.Literal(ElvenoLexer.T_DIGITS.singleton);
            object[] sevalEnv = new object[] { digits, format, environment };
            object evaluator = ((Function)symeval_fn).Call_2<object, object, object>(Symbolics.set_symbolic_format(format), environment);
            object[] substEnv = new object[] { evaluator, Function.closure<object[]>(seval_with_digits_delegate, sevalEnv, 2) };
            object result = eval_with(Function.closure<object[]>(eval_substituted_delegate, substEnv, 2), expr);
            if (result is ElvenoParser.SRaw raw)
            {
                return ElvenoParser.values.parseString(raw.Field1, raw.Field2);
            }
            return result;
        }

        /// <summary>
        /// Tries a direct conversion first. Only when that fails is the expression evaluated with
        /// the current format and the default environment, and the result converted again. Null
        /// means both attempts failed.
        /// </summary>
        public static object maybe_to_numeric_with_eval(object expr)
        {
            object numeric = maybe_to_numeric(expr);
            if (numeric == null)
            {
                object evaluated = maybe_to_numeric(symeval(Symbolics.get_symbolic_format(null), default_symbolic_environment, expr));
                if (evaluated == null)
                {
                    return null;
                }
                return new MplPrelude.Just(((MplPrelude.Just)evaluated).Field1);
            }
            return new MplPrelude.Just(((MplPrelude.Just)numeric).Field1);
        }

        /// <summary>
        /// message is cast to string, so it must be a string. On success, the unwrapped numeric
        /// value is returned.
        /// </summary>
        public static object to_numeric_e_or_error(object expr, object message)
        {
            object numeric = maybe_to_numeric_with_eval(expr);
            if (numeric == null)
            {
                return AppException.Raise((string)message);
            }
            return ((MplPrelude.Just)numeric).Field1;
        }

        /// <summary>
        /// If ElvenoParser.values.maps reports that the node has mappable children, pse runs over
        /// each of them with the same fn. Otherwise the node comes back unchanged.
        /// </summary>
        private static object pse_default(object fn, object expr)
        {
            if (ElvenoParser.values.maps(expr) != null)
            {
                return ElvenoParser.values.mapExpr(((Function)pse_fn).Call_1<object, object>(fn), expr);
            }
            return expr;
        }

        /// <summary>
        /// Keeps the head and processes each argument with pse. This is used when a subscript
        /// cannot be resolved to numbers, so the subscript stays symbolic.
        /// </summary>
        private static object pse_args(object fn, ElvenoParser.App app)
        {
            return new ElvenoParser.App(app.Field1, MplPrelude.values.map(((Function)pse_fn).Call_1<object, object>(fn), app.Field2));
        }

        /// <summary>
        /// Applies fn to every index expression and requires exactly count results. Any other count
        /// throws "pattern match exception".
        /// </summary>
        private static object[] map_indices(object fn, object indices, int count)
        {
            object[] mapped = list_of_length(MplPrelude.values.map(fn, indices), count);
            if (mapped == null)
            {
                throw new AppException("pattern match exception");
            }
            return mapped;
        }

        /// <summary>
        /// Resolves numeric subscripts relative to origin as an array of exactly count items. It
        /// returns null when the origin or any index is not numeric.
        /// </summary>
        private static object[] subscripts(object origin, object indices, int count)
        {
            object subs = get_subs(origin, indices);
            return subs == null ? null : list_of_length(((MplPrelude.Just)subs).Field1, count);
        }

        /// <summary>
        /// Rewrites the parts of an expression that can be decided now, using fn (the inner
        /// evaluator from symeval) on sub-expressions. It parses SRaw, drops an SNPair's numeric
        /// half, expands vector forms cell by cell, resolves subscripts, rows, cols and column/row
        /// extraction on literal matrices, and applies lambda heads. Everything else goes through
        /// pse_default.
        /// </summary>
        public static object pse(object fn, object expr)
        {
            if (expr is ElvenoParser.SRaw raw)
            {
                return pse(fn, ElvenoParser.values.parseString(raw.Field1, raw.Field2));
            }
            if (expr is ElvenoParser.SNPair pair)
            {
                return pse(fn, pair.Field1);
            }
            if (expr is ElvenoParser.SVec vec)
            {
                // fn is applied to each operand before sym_vec spreads the head over matrix cells.
                // For example, a head over (2×1 M, s) becomes a 2×1 SMat of head-applications,
                // with s repeated in each cell.
                return sym_vec(vfn(fn, vec.Field1), MplPrelude.values.map(fn, vec.Field2));
            }
            if (expr is ElvenoParser.SVec1 vec1)
            {
                // SVec1 and SVec2 carry a plain function in Field1. It is closed into apply_unary
                // or apply_binary so that it receives each cell's operand list and checks it has
                // one or two items.
                return sym_vec(Function.closure<object>(apply_unary_delegate, vec1.Field1, 2), MplPrelude.values.map(fn, vec1.Field2));
            }
            if (expr is ElvenoParser.SVec2 vec2)
            {
                return sym_vec(Function.closure<object>(apply_binary_delegate, vec2.Field1, 2), MplPrelude.values.map(fn, vec2.Field2));
            }
            if (expr is ElvenoParser.App app)
            {
                if (app.Field1 is ElvenoParser.NLam lam)
                {
                    return ((Function)lam.Field1).Call_1<object, object>(app.Field2);
                }
                if (app.Field1 is ElvenoParser.Literal head)
                {
                    object[] args;
                    object[] subs;
                    switch (tag_of(head.Field1))
                    {
                        // Expects exactly (matrix, index, origin) with a literal SMat as the first
                        // item. The last item is the origin and is subtracted from the index.
                        // Example: index 3 with origin 1 reads element 2. The element read is
                        // processed again by pse. Non-numeric indices leave a symbolic subscript
                        // with processed arguments.
                        case 197:
                            args = list_of_length(app.Field2, 3);
                            if (args != null && args[0] is ElvenoParser.SMat elementMatrix)
                            {
                                object[] mapped = map_indices(fn, new Cons(args[1], new Cons(args[2], null)), 2);
                                subs = subscripts(mapped[1], new Cons(mapped[0], null), 1);
                                if (subs != null)
                                {
                                    return pse(fn, McdRun.values.sym_get_1(elementMatrix.Field1, subs[0]));
                                }
                                return pse_args(fn, app);
                            }
                            break;
                        case 198:
                            // Expects (matrix, row, col, origin). The origin is subtracted from
                            // both row and col before the two-index read.
                            args = list_of_length(app.Field2, 4);
                            if (args != null && args[0] is ElvenoParser.SMat element2Matrix)
                            {
                                object[] mapped = map_indices(fn, new Cons(args[1], new Cons(args[2], new Cons(args[3], null))), 3);
                                subs = subscripts(mapped[2], new Cons(mapped[0], new Cons(mapped[1], null)), 2);
                                if (subs != null)
                                {
                                    return pse(fn, McdRun.values.sym_get_2(element2Matrix.Field1, subs[0], subs[1]));
                                }
                                return pse_args(fn, app);
                            }
                            break;
                        // Same layout as the one-index subscript. The resolved index selects a
                        // whole column, and the column is wrapped back into an SMat. The subscript
                        // must be a DimVal for asDimlessInt, or the cast throws.
                        case 199:
                            args = list_of_length(app.Field2, 3);
                            if (args != null && args[0] is ElvenoParser.SMat columnMatrix)
                            {
                                object[] mapped = map_indices(fn, new Cons(args[1], new Cons(args[2], null)), 2);
                                subs = subscripts(mapped[1], new Cons(mapped[0], null), 1);
                                if (subs != null)
                                {
                                    return pse(fn, new ElvenoParser.SMat(MatVal.mcd_column(columnMatrix.Field1, ((DimVal)subs[0]).asDimlessInt())));
                                }
                                return pse_args(fn, app);
                            }
                            break;
                        // Same as the column case, but it selects a row.
                        case 200:
                            args = list_of_length(app.Field2, 3);
                            if (args != null && args[0] is ElvenoParser.SMat rowMatrix)
                            {
                                object[] mapped = map_indices(fn, new Cons(args[1], new Cons(args[2], null)), 2);
                                subs = subscripts(mapped[1], new Cons(mapped[0], null), 1);
                                if (subs != null)
                                {
                                    return pse(fn, new ElvenoParser.SMat(MatVal.mcd_row(rowMatrix.Field1, ((DimVal)subs[0]).asDimlessInt())));
                                }
                                return pse_args(fn, app);
                            }
                            break;
                        // Tags 85 and 86 with a single literal SMat return its row count or column
                        // count as an integer literal. Without a literal matrix they fall through
                        // unchanged.
                        case 85:
                            args = list_of_length(app.Field2, 1);
                            if (args != null && args[0] is ElvenoParser.SMat rowsMatrix)
                            {
                                return new ElvenoParser.Literal(new ElvenoLexer.ITok(McdRun.values.rows(McdRun.values.as_matrix(rowsMatrix.Field1))));
                            }
                            break;
                        case 86:
                            args = list_of_length(app.Field2, 1);
                            if (args != null && args[0] is ElvenoParser.SMat colsMatrix)
                            {
                                return new ElvenoParser.Literal(new ElvenoLexer.ITok(McdRun.values.cols(McdRun.values.as_matrix(colsMatrix.Field1))));
                            }
                            break;
                        // The first argument becomes the new head and the remaining arguments its
                        // argument list. The result is processed again. An empty argument list
                        // falls through to pse_default.
                        case 131:
                            if (app.Field2 != null)
                            {
                                Cons cell = (Cons)app.Field2;
                                return pse(fn, new ElvenoParser.App(cell.Field1, cell.Field2));
                            }
                            break;
                    }
                }
            }
            // Every shape not matched above ends here, including Apps with an unexpected argument
            // count or a non-matrix first argument.
            return pse_default(fn, expr);
        }

        /// <summary>
        /// Returns null when origin is not numeric. Otherwise it returns the result of get_subs1.
        /// </summary>
        public static object get_subs(object origin, object indices)
        {
            object numeric = maybe_to_numeric(origin);
            if (numeric != null)
            {
                return get_subs1(((MplPrelude.Just)numeric).Field1, indices);
            }
            return null;
        }

        /// <summary>
        /// Converts every index to a number minus origin. It recurses on the tail first, and any
        /// non-numeric index makes the whole result null. An empty list gives Just(null), the empty
        /// list. Example: indices (3, 2) with origin 1 give Just((2, 1)).
        /// </summary>
        public static object get_subs1(object origin, object indices)
        {
            if (indices == null)
            {
                return new MplPrelude.Just(null);
            }
            Cons cell = (Cons)indices;
            object rest = get_subs1(origin, cell.Field2);
            object numeric = maybe_to_numeric(cell.Field1);
            if (numeric != null && rest != null)
            {
                return new MplPrelude.Just(new Cons(Core.sub(((MplPrelude.Just)numeric).Field1, origin), ((MplPrelude.Just)rest).Field1));
            }
            return null;
        }

        /// <summary>
        /// env holds the T_DIGITS literal, the format and the environment. The highest float
        /// precision in expr decides the environment. Up to 20 keeps the given one. Above 20, an
        /// App environment with exactly one argument a is rebuilt as head(max(precision, a), a).
        /// Any other environment is replaced by digits(precision). Example: a float reported at
        /// precision 30 with the default environment, whose argument list is null, gives
        /// T_DIGITS(30).
        /// </summary>
        public static object seval_with_digits(object[] env, object expr)
        {
            object precision = ElvenoParser.values.foldTokens(max_float_prec_fn, 0, expr);
            object digits = env[0];
            object environment;
            if (MplPrelude.values.IsGreater(precision, 20) == null)
            {
                environment = env[2];
            }
            else
            {
                // list_of_length returns null for zero or for several arguments, so those
                // environments take the digits(precision) branch and are not merged.
                object[] envArgs = env[2] is ElvenoParser.App envApp ? list_of_length(envApp.Field2, 1) : null;
                if (envArgs != null)
                {
                    ElvenoParser.App current = (ElvenoParser.App)env[2];
                    environment = new ElvenoParser.App(current.Field1, new Cons(new ElvenoParser.App(new ElvenoParser.Literal(ElvenoLexer.T_MAX.singleton), new Cons(new ElvenoParser.Literal(new ElvenoLexer.ITok(precision)), new Cons(envArgs[0], null))), new Cons(envArgs[0], null)));
                }
                else
                {
                    environment = apply_int(digits, precision);
                }
            }
            return seval(env[1], environment, expr);
        }

        /// <summary>
        /// Fold step for foldTokens. Non-Float tokens count as precision 0, so an expression
        /// without floats yields 0 and keeps its environment.
        /// </summary>
        public static object max_float_prec(object token, object current)
        {
            object precision = token is ElvenoLexer.Float floatTok ? Symbolics.float_prec((string)floatTok.Field1) : 0;
            return MplPrelude.values.max(precision, current);
        }

        public static object apply_int(object head, object value)
        {
            return new ElvenoParser.App(head, new Cons(new ElvenoParser.Literal(new ElvenoLexer.ITok(value)), null));
        }

        /// <summary>
        /// env[0] is the inner evaluator and env[1] is the seval_with_digits closure. A vector
        /// whose head is a lambda is finished by pse alone. Every other expression is substituted
        /// by pse and then sent through eval_with for external evaluation.
        /// </summary>
        public static object eval_substituted(object[] env, object expr)
        {
            if (expr is ElvenoParser.SVec vec && vec.Field1 is ElvenoParser.NLam)
            {
                return pse(env[0], expr);
            }
            return eval_with(env[1], pse(env[0], expr));
        }

        /// <summary>
        /// The argument list must hold exactly one item, otherwise "bad_application" is raised.
        /// apply_binary below needs exactly two.
        /// </summary>
        public static object apply_unary(object fn, object args)
        {
            object[] items = list_of_length(args, 1);
            if (items != null)
            {
                return ((Function)fn).Call_1<object, object>(items[0]);
            }
            return AppException.Raise("bad_application");
        }

        public static object apply_binary(object fn, object args)
        {
            object[] items = list_of_length(args, 2);
            if (items != null)
            {
                return ((Function)fn).Call_2<object, object, object>(items[0], items[1]);
            }
            return AppException.Raise("bad_application");
        }

        /// <summary>
        /// Wraps every sub-expression that would be evaluated in the use_lambda environment. The
        /// result is then evaluated in Axiom.singleton format with the default environment.
        /// </summary>
        public static object symeval_axiom_lambda(object expr)
        {
            return symeval(ElvenoLexer.Axiom.singleton, default_symbolic_environment, default_symbolic_envlambda(expr));
        }

        /// <summary>
        /// The value is rendered as symbolic text, combined with the unit string by
        /// Symbolics.unitMonomial, and parsed in the current format. unit must be a string or the
        /// cast throws.
        /// </summary>
        public static object make_sym_cast(object expr, object unit)
        {
            return ElvenoParser.values.parseString(Symbolics.get_symbolic_format(null), Symbolics.unitMonomial(Symbolics.to_symbolic_string(expr), (string)unit));
        }

        /// <summary>
        /// SMat contents go through MatVal.FixForExport and an SRaw is parsed and retried. Any
        /// other value is returned as it is.
        /// </summary>
        public static object sym_export(object expr)
        {
            if (expr is ElvenoParser.SMat matrix)
            {
                return new ElvenoParser.SMat(MatVal.FixForExport(matrix.Field1));
            }
            if (expr is ElvenoParser.SRaw raw)
            {
                return sym_export(ElvenoParser.values.parseString(raw.Field1, raw.Field2));
            }
            return expr;
        }

        /// <summary>
        /// Returns the numeric value itself, not a boolean. It differs from to_numeric_e only in
        /// the error text.
        /// </summary>
        public static object to_numeric_bool(object expr)
        {
            return to_numeric_e_or_error(expr, "unable to evaluate conditional");
        }

        /// <summary>
        /// The function is applied to non-matrix values directly and to each cell of a matrix.
        /// Because the cell function is svectorize again, matrices nested inside cells are also
        /// handled cell by cell.
        /// </summary>
        public static object svectorize(object fn, object expr)
        {
            if (expr is ElvenoParser.SMat matrix)
            {
                return new ElvenoParser.SMat(ElvenoParser.values.smap_1(((Function)svectorize_fn).Call_1<object, object>(fn), matrix.Field1));
            }
            return ((Function)fn).Call_1<object, object>(expr);
        }

        /// <summary>
        /// True only for the eight tags listed. Together with is_rel_op, it decides which assume
        /// arguments are split into head and operands.
        /// </summary>
        public static object is_logical_op(object token)
        {
            switch (tag_of(token))
            {
                case 145:
                case 146:
                case 147:
                case 148:
                case 269:
                case 270:
                case 271:
                case 272:
                    return True.singleton;
                default:
                    return null;
            }
        }

        /// <summary>
        /// True only for the twelve tags listed. collect_solve_eqn keeps Apps with these heads as
        /// equations and rewrites other expressions as "expr = 0".
        /// </summary>
        public static object is_rel_op(object token)
        {
            switch (tag_of(token))
            {
                case 133:
                case 134:
                case 135:
                case 136:
                case 137:
                case 138:
                case 139:
                case 140:
                case 141:
                case 142:
                case 143:
                case 144:
                    return True.singleton;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The argument must be an SList, and anything else throws "pattern match exception". Each
        /// item is mapped through process_assume_arg.
        /// </summary>
        public static object process_assume_args(object args)
        {
            if (args is ElvenoParser.SList list)
            {
                return new ElvenoParser.SList(MplPrelude.values.map(assume_arg_fn, list.Field1));
            }
            throw new AppException("pattern match exception");
        }

        /// <summary>
        /// An App whose literal head is a relational or logical operator is split into SList(head,
        /// operands...). Every other argument becomes a one-item SList.
        /// </summary>
        public static object process_assume_arg(object arg)
        {
            if (arg is ElvenoParser.App app && app.Field1 is ElvenoParser.Literal head
                && (is_rel_op(head.Field1) != null || is_logical_op(head.Field1) != null))
            {
                return new ElvenoParser.SList(new Cons(app.Field1, app.Field2));
            }
            return new ElvenoParser.SList(new Cons(arg, null));
        }

        public static object is_masked(object mask, object name)
        {
            if (mask_lookup(mask, "mc_ALL") != null)
            {
                return MplPrelude.values.@not(mask_lookup(mask, name));
            }
            return mask_lookup(mask, name);
        }

        /// <summary>
        /// mask is null (no mask) or Just(hash map). A null mask and an absent name both yield
        /// null, and a found entry yields its stored value.
        /// </summary>
        public static object mask_lookup(object mask, object name)
        {
            if (mask == null)
            {
                return null;
            }
            object found = ElvenoHash.values.hlookup(((MplPrelude.Just)mask).Field1, name);
            if (found == null)
            {
                return null;
            }
            return ((MplPrelude.Just)found).Field1;
        }

        /// <summary>
        /// A null name list gives a null mask rather than an empty map. Otherwise every name maps
        /// to True.singleton through mask_entry.
        /// </summary>
        public static object make_mask(object names)
        {
            if (names == null)
            {
                return null;
            }
            return new MplPrelude.Just(ElvenoHash.values.make_hash_map(MplPrelude.values.map(mask_entry_fn, names)));
        }

        public static object mask_entry(object name)
        {
            return new object[] { name, True.singleton };
        }

        public static object sym_as_bool(object expr)
        {
            return new ElvenoParser.App(new ElvenoParser.Literal(new ElvenoLexer.Id("as_bool")), new Cons(expr, null));
        }

        /// <summary>
        /// The first argument is ignored and the second is returned unchanged.
        /// </summary>
        public static object sym_unify(object first, object second)
        {
            return second;
        }

        public static object sym_as_matrix_value(object expr)
        {
            return expr;
        }

        /// <summary>
        /// rows and cols are treated as highest indices, so the new size is one larger in each
        /// direction, and new cells are padded with sym_zero_. Example: rows 2, cols 0 gives a 3×1
        /// request. A target that is neither SMat nor SRaw is replaced by default_matrix, and its
        /// value is not carried over.
        /// </summary>
        public static object sym_realloc(object expr, int rows, int cols)
        {
            if (expr is ElvenoParser.SMat matrix)
            {
                return new ElvenoParser.SMat(Symbolics._sym_realloc((MatVal)matrix.Field1, rows + 1, cols + 1, sym_zero_));
            }
            if (expr is ElvenoParser.SRaw raw)
            {
                return sym_realloc(ElvenoParser.values.parseString(raw.Field1, raw.Field2), rows, cols);
            }
            return sym_realloc(new ElvenoParser.SMat(default_matrix), rows, cols);
        }

        /// <summary>
        /// Returns an integer literal 1 or 0 rather than a C# bool, so the answer stays a symbolic
        /// value.
        /// </summary>
        public static object sym_is_matrix(object expr)
        {
            if (expr is ElvenoParser.SMat)
            {
                return new ElvenoParser.Literal(new ElvenoLexer.ITok(1));
            }
            if (expr is ElvenoParser.SRaw raw)
            {
                return sym_is_matrix(ElvenoParser.values.parseString(raw.Field1, raw.Field2));
            }
            return new ElvenoParser.Literal(new ElvenoLexer.ITok(0));
        }

        /// <summary>
        /// Reports 1 only for an SMat with exactly one column. Any non-matrix value gives 0.
        /// </summary>
        public static object sym_is_vector(object expr)
        {
            if (expr is ElvenoParser.SMat matrix)
            {
                object flag = MplPrelude.values.IsEqual(McdRun.values.cols(McdRun.values.as_matrix(matrix.Field1)), 1) == null ? 0 : 1;
                return new ElvenoParser.Literal(new ElvenoLexer.ITok(flag));
            }
            if (expr is ElvenoParser.SRaw raw)
            {
                return sym_is_vector(ElvenoParser.values.parseString(raw.Field1, raw.Field2));
            }
            return new ElvenoParser.Literal(new ElvenoLexer.ITok(0));
        }

        /// <summary>
        /// Replaces one row, growing the matrix if needed. The index passes through to_numeric_e,
        /// which may evaluate symbolically or raise "must be scalar". The new value becomes a row
        /// matrix. Both the target and the row are resized to a shared width with sym_zero_
        /// padding, and the target is asked for at least index+1 rows.
        /// </summary>
        public static object sym_upd_matrow(object expr, object index, object row)
        {
            if (expr is ElvenoParser.SMat matrix)
            {
                object rowMatrix = as_row_matrix(row);
                int cols = ((MatVal)matrix.Field1).Cols;
                int rowCols = ((MatVal)rowMatrix).Cols;
                // Computes the larger of the two widths without a conditional expression. Example:
                // cols 4, rowCols 2 gives 2 + 1·2 = 4. cols 1, rowCols 3 gives 3 + 0 = 3.
                int width = rowCols + (cols > rowCols ? 1 : 0) * (cols - rowCols);
                int rowIndex = ((DimVal)to_numeric_e(index)).asDimlessInt();
                return new ElvenoParser.SMat(MatVal.mcd_setrow(Symbolics._sym_ensure_size((MatVal)matrix.Field1, rowIndex + 1, width, sym_zero_), rowIndex, Symbolics._sym_ensure_size((MatVal)rowMatrix, 1, width, sym_zero_)));
            }
            if (expr is ElvenoParser.SRaw raw)
            {
                return sym_upd_matrow(ElvenoParser.values.parseString(raw.Field1, raw.Field2), index, row);
            }
            return sym_upd_matrow(new ElvenoParser.SMat(default_matrix), index, row);
        }

        /// <summary>
        /// A scalar becomes a 1×1 matrix holding it, and an SRaw is parsed first. sym_upd_matrow
        /// can then resize the result to a full row.
        /// </summary>
        public static object as_row_matrix(object expr)
        {
            if (expr is ElvenoParser.SMat matrix)
            {
                return matrix.Field1;
            }
            if (expr is ElvenoParser.SRaw raw)
            {
                return as_row_matrix(ElvenoParser.values.parseString(raw.Field1, raw.Field2));
            }
            return McdRun.values.init_array(1, 1, new Cons(expr, null));
        }

        /// <summary>
        /// Converts a plain value to symbolic text in the current format and parses that text back
        /// into a tree.
        /// </summary>
        public static object to_symbolic(object value)
        {
            return ElvenoParser.values.parseString(Symbolics.get_symbolic_format(null), Symbolics.to_symbolic_string(value));
        }

        /// <summary>
        /// Builds a T_MATROW application. Only the value is converted with to_symbolic, while
        /// matrix and index are kept as given.
        /// </summary>
        public static object symgetm_row(object matrix, object index, object value)
        {
            return new ElvenoParser.App(new ElvenoParser.Literal(ElvenoLexer.T_MATROW.singleton), new Cons(matrix, new Cons(index, new Cons(to_symbolic(value), null))));
        }

        /// <summary>
        /// Mirrors sym_upd_matrow for columns. The height is the larger of the two row counts, and
        /// the target is asked for at least index+1 columns before the column is set.
        /// </summary>
        public static object sym_upd_matcol(object expr, object index, object column)
        {
            if (expr is ElvenoParser.SMat matrix)
            {
                object columnMatrix = as_column_matrix(column);
                int rows = ((MatVal)matrix.Field1).Rows;
                int columnRows = ((MatVal)columnMatrix).Rows;
                // Example: rows 2, columnRows 5 gives 5 + 0 = 5. rows 6, columnRows 5 gives 5 +
                // 1·1 = 6.
                int height = columnRows + (rows > columnRows ? 1 : 0) * (rows - columnRows);
                int columnIndex = ((DimVal)to_numeric_e(index)).asDimlessInt();
                return new ElvenoParser.SMat(MatVal.mcd_setcolumn(Symbolics._sym_ensure_size((MatVal)matrix.Field1, height, columnIndex + 1, sym_zero_), columnIndex, Symbolics._sym_ensure_size((MatVal)columnMatrix, height, 1, sym_zero_)));
            }
            if (expr is ElvenoParser.SRaw raw)
            {
                return sym_upd_matcol(ElvenoParser.values.parseString(raw.Field1, raw.Field2), index, column);
            }
            return sym_upd_matcol(new ElvenoParser.SMat(default_matrix), index, column);
        }

        public static object as_column_matrix(object expr)
        {
            if (expr is ElvenoParser.SMat matrix)
            {
                return matrix.Field1;
            }
            if (expr is ElvenoParser.SRaw raw)
            {
                return as_column_matrix(ElvenoParser.values.parseString(raw.Field1, raw.Field2));
            }
            return McdRun.values.init_array(1, 1, new Cons(expr, null));
        }

        public static object symgetm_col(object matrix, object index, object value)
        {
            return new ElvenoParser.App(new ElvenoParser.Literal(ElvenoLexer.T_MATCOL.singleton), new Cons(matrix, new Cons(index, new Cons(to_symbolic(value), null))));
        }

        /// <summary>
        /// Both indices go through to_numeric_e, column before row, and must yield DimVal. The
        /// matrix is asked for at least (row+1)×(col+1), padded with sym_zero_. Example: row 2, col
        /// 0 requests 3×1. The value is stored without conversion.
        /// </summary>
        public static object sym_upd_elem2(object expr, object row, object col, object value)
        {
            if (expr is ElvenoParser.SMat matrix)
            {
                int colIndex = ((DimVal)to_numeric_e(col)).asDimlessInt();
                int rowIndex = ((DimVal)to_numeric_e(row)).asDimlessInt();
                return new ElvenoParser.SMat(MatVal.mcd_setm_2(Symbolics._sym_ensure_size((MatVal)matrix.Field1, rowIndex + 1, colIndex + 1, sym_zero_), rowIndex, colIndex, value));
            }
            if (expr is ElvenoParser.SRaw raw)
            {
                return sym_upd_elem2(ElvenoParser.values.parseString(raw.Field1, raw.Field2), row, col, value);
            }
            return sym_upd_elem2(new ElvenoParser.SMat(default_matrix), row, col, value);
        }

        /// <summary>
        /// Treats the target as a column vector and asks for at least (position+1)×1 before setting
        /// the element.
        /// </summary>
        public static object sym_upd_elem1(object expr, object index, object value)
        {
            if (expr is ElvenoParser.SMat matrix)
            {
                int position = ((DimVal)to_numeric_e(index)).asDimlessInt();
                return new ElvenoParser.SMat(MatVal.mcd_setm_1(Symbolics._sym_ensure_size((MatVal)matrix.Field1, position + 1, 1, sym_zero_), position, value));
            }
            if (expr is ElvenoParser.SRaw raw)
            {
                return sym_upd_elem1(ElvenoParser.values.parseString(raw.Field1, raw.Field2), index, value);
            }
            return sym_upd_elem1(new ElvenoParser.SMat(default_matrix), index, value);
        }

        /// <summary>
        /// Builds a T_SUB2 application with matrix, row and column kept as given and only the value
        /// converted with to_symbolic. symsubscript1 below does the same with T_SUB1 and one index.
        /// </summary>
        public static object symsubscript2(object matrix, object row, object col, object value)
        {
            return new ElvenoParser.App(new ElvenoParser.Literal(ElvenoLexer.T_SUB2.singleton), new Cons(matrix, new Cons(row, new Cons(col, new Cons(to_symbolic(value), null)))));
        }

        public static object symsubscript1(object matrix, object index, object value)
        {
            return new ElvenoParser.App(new ElvenoParser.Literal(ElvenoLexer.T_SUB1.singleton), new Cons(matrix, new Cons(index, new Cons(to_symbolic(value), null))));
        }

        /// <summary>
        /// elements must be an SList, and anything else throws "pattern match exception". The
        /// dimensions are forced numeric and must be DimVal.
        /// </summary>
        public static object make_sym_matrix(object rows, object cols, object elements)
        {
            if (elements is ElvenoParser.SList list)
            {
                return new ElvenoParser.SMat(McdRun.values.init_array(((DimVal)to_numeric_e(rows)).asDimlessInt(), ((DimVal)to_numeric_e(cols)).asDimlessInt(), list.Field1));
            }
            throw new AppException("pattern match exception");
        }

        public static object i4_to_symbolic(int value)
        {
            return new ElvenoParser.Literal(new ElvenoLexer.ITok(value));
        }

        /// <summary>
        /// Unlike to_numeric_e, this never falls back to symbolic evaluation. Anything not directly
        /// readable raises "must be scalar".
        /// </summary>
        public static object to_numeric(object expr)
        {
            object numeric = maybe_to_numeric(expr);
            if (numeric == null)
            {
                return AppException.Raise("must be scalar");
            }
            return ((MplPrelude.Just)numeric).Field1;
        }

        /// <summary>
        /// All three bounds are forced numeric, so each one may run symbolic evaluation or raise,
        /// and each must be a DimVal.
        /// </summary>
        public static object sym_forRange3(object start, object next, object end)
        {
            return Iterator.forRange((DimVal)to_numeric_e(start), (DimVal)to_numeric_e(next), (DimVal)to_numeric_e(end));
        }

        public static object sym_forRange2(object start, object end)
        {
            return McdRun.values.forRange2(to_numeric_e(start), to_numeric_e(end));
        }

        /// <summary>
        /// Accepts exactly two or three bounds and evaluates each one with symeval_axiom_default,
        /// in list order, before building a T_RANGE2 or T_RANGE3 application. Any other count
        /// raises "illegal range". A three-item list first fails the two-item check and then
        /// matches the second.
        /// </summary>
        public static object make_sym_range(object bounds)
        {
            object[] items = list_of_length(bounds, 2);
            if (items != null)
            {
                ElvenoParser.Literal range2 = new ElvenoParser.Literal(ElvenoLexer.T_RANGE2.singleton);
                object start = ((Function)symeval_axiom_default).Call_1<object, object>(items[0]);
                return new ElvenoParser.App(range2, new Cons(start, new Cons(((Function)symeval_axiom_default).Call_1<object, object>(items[1]), null)));
            }
            items = list_of_length(bounds, 3);
            if (items != null)
            {
                ElvenoParser.Literal range3 = new ElvenoParser.Literal(ElvenoLexer.T_RANGE3.singleton);
                object start = ((Function)symeval_axiom_default).Call_1<object, object>(items[0]);
                object next = ((Function)symeval_axiom_default).Call_1<object, object>(items[1]);
                return new ElvenoParser.App(range3, new Cons(start, new Cons(next, new Cons(((Function)symeval_axiom_default).Call_1<object, object>(items[2]), null))));
            }
            return AppException.Raise("illegal range");
        }

        public static object sym_op_range3(object start, object next, object end)
        {
            return make_sym_range(new Cons(start, new Cons(next, new Cons(end, null))));
        }

        public static object sym_op_range2(object start, object end)
        {
            return make_sym_range(new Cons(start, new Cons(end, null)));
        }

        /// <summary>
        /// Represents an imaginary value as the product of expr and the imaginary-unit token.
        /// </summary>
        public static object make_imag(object expr)
        {
            return new ElvenoParser.App(new ElvenoParser.Literal(ElvenoLexer.T_MULT.singleton), new Cons(expr, new Cons(new ElvenoParser.Literal(ElvenoLexer.TImagUnit.singleton), null)));
        }

        /// <summary>
        /// The text is parsed as a number first and then multiplied by the unit, so "2" becomes 2 ·
        /// TImagUnit.
        /// </summary>
        public static object make_imag_number(object text)
        {
            object parser = ElvenoParser.values.parseMathcadNumber;
            return make_imag(((Function)parser).Call_1<object, object>(text));
        }

        /// <summary>
        /// The text must be a string. Symbolics.to_bool's answer is mapped to True.singleton or
        /// null.
        /// </summary>
        public static object to_bool(object text)
        {
            if (!Symbolics.to_bool((string)text))
            {
                return null;
            }
            return True.singleton;
        }

        /// <summary>
        /// Decides literals directly. An ITok is true when it is non-zero, and BigITok and Float
        /// text goes through to_bool. Tag 201 is true, 202 is false and 203 raises "must be
        /// scalar". Any other form, including literals with other tags, is wrapped as toBool(expr),
        /// evaluated symbolically, and the result is tested again by recursion.
        /// </summary>
        public static object symbolic_to_bool(object expr)
        {
            if (expr is ElvenoParser.SRaw raw)
            {
                return symbolic_to_bool(ElvenoParser.values.parseString(raw.Field1, raw.Field2));
            }
            if (expr is ElvenoParser.Literal literal)
            {
                object token = literal.Field1;
                if (token is ElvenoLexer.ITok itok)
                {
                    return MplPrelude.values.@not(MplPrelude.values.IsEqual(itok.Field1, 0));
                }
                if (token is ElvenoLexer.BigITok bigItok)
                {
                    return to_bool(bigItok.Field1);
                }
                if (token is ElvenoLexer.Float floatTok)
                {
                    return to_bool(floatTok.Field1);
                }
                switch (tag_of(token))
                {
                    case 201:
                        return True.singleton;
                    case 202:
                        return null;
                    case 203:
                        return AppException.Raise("must be scalar");
                }
            }
            return symbolic_to_bool(symeval(Symbolics.get_symbolic_format(null), default_symbolic_environment, new ElvenoParser.App(new ElvenoParser.Literal(new ElvenoLexer.Id("toBool")), new Cons(expr, null))));
        }

        public static object symbolic_as_bool(object expr)
        {
            return symbolic_to_bool(expr);
        }

        /// <summary>
        /// The text passes through Symbolics._mupad_escape before it is stored as a string token.
        /// </summary>
        public static object make_sym_string(object text)
        {
            return new ElvenoParser.Literal(new ElvenoLexer.STok(Symbolics._mupad_escape((string)text)));
        }

        /// <summary>
        /// The text is stored unparsed with the current format, so later callers parse it when
        /// needed.
        /// </summary>
        public static object make_raw(object text)
        {
            return new ElvenoParser.SRaw(Symbolics.get_symbolic_format(null), text);
        }

        /// <summary>
        /// The name is hex-mangled, converted with the VariableOnly mode, passed through hxraw, and
        /// then kept as raw text in the current format.
        /// </summary>
        public static object make_sym_var(object name)
        {
            return make_raw(ElvenoMap.values.hxraw(ElvenoMap.values.to_mupad(ElvenoMap.VariableOnly.singleton, ElvenoMap.values.mangle_hex(name))));
        }

        public static object make_sym(object name)
        {
            return new ElvenoParser.Literal(ElvenoLexer.values.to_token(name));
        }

        public static object make_sym_labeled_sol(object name, object labels, object context)
        {
            object useVariable;
            if (ElvenoLabels.values.labels_in_symbolics(null) != null
                && MplPrelude.values.@null(MplPrelude.values.VectorFromList(labels)) != null
                && MplPrelude.values.@not(ElvenoMap.values.is_axiom_name(null, ElvenoMap.values.mangle_hex(name))) != null)
            {
                object isUnit = ElvenoLabels.values.units_in_symbolics(null) == null ? null : ElvenoLabels.values.is_unit_symbol(name);
                useVariable = MplPrelude.values.@not(isUnit);
            }
            else
            {
                useVariable = null;
            }
            // useVariable stays null unless all three conditions above held and the name was not a
            // unit symbol. A null value keeps the caller's labels.
            object interned = useVariable == null ? ElvenoLabels.values.intern_labels(labels, context) : ElvenoLabels.values.intern_labels(MplPrelude.values.vector(new Cons("VARIABLE", null)), context);
            if (ElvenoLabels.values.labels_in_symbolics(null) != null)
            {
                return new ElvenoParser.Literal(new ElvenoLexer.LabeledId(name, interned));
            }
            if (ElvenoLabels.values.has_label("VARIABLE", interned) != null)
            {
                return make_sym_var(name);
            }
            return make_sym(name);
        }

        /// <summary>
        /// With labels in symbolics the name keeps its interned labels as a LabeledId. Otherwise a
        /// "VARIABLE" label selects the raw variable form, and anything else becomes a plain token.
        /// </summary>
        public static object make_sym_labeled(object name, object labels, object context)
        {
            object interned = ElvenoLabels.values.intern_labels(labels, context);
            if (ElvenoLabels.values.labels_in_symbolics(null) != null)
            {
                return new ElvenoParser.Literal(new ElvenoLexer.LabeledId(name, interned));
            }
            if (ElvenoLabels.values.has_label("VARIABLE", interned) != null)
            {
                return make_sym_var(name);
            }
            return make_sym(name);
        }

        /// <summary>
        /// Starts the collection with a null tail, so the result is an SList of equation SLists in
        /// input order.
        /// </summary>
        public static object process_solve_eqns(object eqns)
        {
            return new ElvenoParser.SList(collect_solve_eqn(eqns, null));
        }

        /// <summary>
        /// Produces the argument list (T_MC_EQ, expr, 0), which represents the equation "expr = 0".
        /// </summary>
        public static object eq_zero_args(object expr)
        {
            return new Cons(new ElvenoParser.Literal(ElvenoLexer.T_MC_EQ.singleton), new Cons(expr, new Cons(new ElvenoParser.Literal(new ElvenoLexer.ITok(0)), null)));
        }

        /// <summary>
        /// Prepends the equations found in eqn onto rest. An App with a relational literal head
        /// keeps its head and operands. Any other expression becomes "expr = 0". Example: x + y
        /// gives SList(T_MC_EQ, x + y, 0). A matrix contributes one equation per element through
        /// foldr, and an SRaw is parsed first.
        /// </summary>
        public static object collect_solve_eqn(object eqn, object rest)
        {
            if (eqn is ElvenoParser.App app && app.Field1 is ElvenoParser.Literal head)
            {
                object args = is_rel_op(head.Field1) == null ? eq_zero_args(eqn) : new Cons(new ElvenoParser.Literal(head.Field1), app.Field2);
                return new Cons(new ElvenoParser.SList(args), rest);
            }
            if (eqn is ElvenoParser.SMat matrix)
            {
                // foldr with this same method as the step keeps the matrix elements in their
                // packed order ahead of rest.
                return MplPrelude.values.foldr(solve_eqn_fn, rest, MplPrelude.values.VectorFromList(((MatVal)matrix.Field1).PackObjects()));
            }
            if (eqn is ElvenoParser.SRaw raw)
            {
                return collect_solve_eqn(ElvenoParser.values.parseString(raw.Field1, raw.Field2), rest);
            }
            return new Cons(new ElvenoParser.SList(eq_zero_args(eqn)), rest);
        }

        /// <summary>
        /// Each function object is created with the arity its caller relies on for partial
        /// application, for example 3 for symeval and 2 for pse. The _delegate fields stay raw
        /// because Function.closure adds their environment later.
        /// </summary>
        static values()
        {
            eval_with_fn = DelegateFunction.make(new F<object, object, object>(eval_with), 2);
            with_lambda_env_fn = DelegateFunction.make(new F<object, object>(with_lambda_env), 1);
            vec_element_delegate = new F<object, object[], int, int>(vec_element);
            make_app_fn = DelegateFunction.make(new F<object, object, object>(make_app), 2);
            compose_delegate = new F<object, object[], object>(compose_apply);
            emit_expression_fn = DelegateFunction.make(new F<object, object, object>(ElvenoEmitter.values.emitExpression), 2);
            make_sraw_fn = DelegateFunction.make(new F<object, object, object>(make_sraw), 2);
            mupad_eval_delegate = new F<object, object[], object>(mupad_eval);
            axiom_eval_delegate = new F<object, object[], object>(axiom_eval);
            max_float_prec_fn = DelegateFunction.make(new F<object, object, object>(max_float_prec), 2);
            symeval_fn = DelegateFunction.make(new F<object, object, object, object>(symeval), 3);
            seval_with_digits_delegate = new F<object, object[], object>(seval_with_digits);
            eval_substituted_delegate = new F<object, object[], object>(eval_substituted);
            pse_fn = DelegateFunction.make(new F<object, object, object>(pse), 2);
            apply_unary_delegate = new F<object, object, object>(apply_unary);
            apply_binary_delegate = new F<object, object, object>(apply_binary);
            svectorize_fn = DelegateFunction.make(new F<object, object, object>(svectorize), 2);
            assume_arg_fn = DelegateFunction.make(new F<object, object>(process_assume_arg), 1);
            mask_entry_fn = DelegateFunction.make(new F<object, object>(mask_entry), 1);
            to_symbolic_fn = DelegateFunction.make(new F<object, object>(to_symbolic), 1);
            sym_op_range2_fn = DelegateFunction.make(new F<object, object, object>(sym_op_range2), 2);
            make_imag_number_fn = DelegateFunction.make(new F<object, object>(make_imag_number), 1);
            solve_eqn_fn = DelegateFunction.make(new F<object, object, object>(collect_solve_eqn), 2);
            // Must stay last. Update calls through symeval_fn, to_symbolic_fn, sym_op_range2_fn
            // and make_imag_number_fn, which would still be null if it ran earlier.
            Update();
        }
    }
}
