/*
 * Tokenizes expression text in three formats, marked by the Axiom, MuPad and Mathcad types, using
 * lexers built from small combinators. A lexer is a Function that takes a LexState (position,
 * length, text) and returns null on failure, or a LexResult pairing the next state with a value.
 * Sequencing (lBind), ordered choice with backtracking (lAlt), repetition and span capture build
 * every token lexer. lexTok and standardLexer combine them into a whole-input tokenizer reached
 * through lexAnyString. Truth values follow the same convention: True.singleton is true and null
 * is false. All lexers and helper Functions live in static fields that the static constructor
 * fills before calling Update, which derives further lexers, builds the name-to-token map and runs
 * the built-in tests, so the order of assignment matters.
 */
namespace DorroNia
{
    using Hashtable;
    using Mpl.Run;
    using MplPrelude;
    using static Mpl.Run.AppException;
    using static ObriDex.values;


    public class values
    {
        /// <summary>
        /// Object fields named with an Fn or _fn ending hold Function values made by
        /// DelegateFunction.make with a fixed arity. The System.Delegate fields hold raw delegates
        /// whose first parameter is a captured value; they are later wrapped with Function.closure.
        /// The static constructor assigns the delegate-backed fields and Update assigns the derived
        /// ones, such as lexChar, getPos and tok_id_map. None of these may be read before the
        /// static constructor finishes.
        /// </summary>
        public static object test_expecting_fn;
        public static object testFailure;
        public static object testSuccess;
        public static object nextCharFn;
        public static object lexAnyChar;
        public static System.Delegate runOnStateDelegate;
        public static object getPos;
        public static object statePosFn;
        public static object lFail;
        public static object alwaysFailFn;
        public static System.Delegate bindDelegate;
        public static System.Delegate ifDelegate;
        public static System.Delegate zeroOrMoreLoopDelegate;
        public static System.Delegate zeroOrMoreDelegate;
        public static System.Delegate ignoreFirstDelegate;
        public static object is_white_fn;
        public static System.Delegate emptyDelegate;
        public static object lempty_fn;
        public static object lexmonad_return;
        public static System.Delegate keepFirstDelegate;
        public static System.Delegate ignoreSecondDelegate;
        public static object is_char_fn;
        public static object lexCharFn;
        public static object lexChar;
        public static System.Delegate lexCharsRestDelegate;
        public static System.Delegate altDelegate;
        public static object opNeqFn;
        public static object opDispSymFn;
        public static object opRangeFn;
        public static object opDefineFn;
        public static object opAssignFn;
        public static object opLtEqFn;
        public static object opGlobalFn;
        public static object opEqFn;
        public static object opGtEqFn;
        public static System.Delegate opLookupMathcadDelegate;
        public static object opEquivFn;
        public static object opImpliesFn;
        public static object opLtEqMuPadFn;
        public static object opGtEqMuPadFn;
        public static object opNeqMuPadFn;
        public static object opFnestFn;
        public static object opHullFn;
        public static object opRangeMuPadFn;
        public static object opFactorial2Fn;
        public static System.Delegate opLookupMuPadDelegate;
        public static object opConvertFn;
        public static System.Delegate oneOrMoreRestDelegate;
        public static System.Delegate buildDelegate;
        public static object makeJustFn;
        public static object is_digit_fn;
        public static System.Delegate exponentDigitsDelegate;
        public static object is_sign_fn;
        public static System.Delegate afterSignDelegate;
        public static System.Delegate exponentSignDelegate;
        public static object is_float_marker_fn;
        public static System.Delegate afterMarkerDelegate;
        public static System.Delegate floatMarkerDelegate;
        public static object returnLexedFn;
        public static System.Delegate optionalExponentDelegate;
        public static object is_dot_fn;
        public static System.Delegate afterDotNoDigitsDelegate;
        public static object mathcadFractionFn;
        public static System.Delegate fractionDigitsDelegate;
        public static System.Delegate matchPairDelegate;
        public static System.Delegate matchEndDelegate;
        public static System.Delegate matchStartDelegate;
        public static object oneOrMoreWhileFn;
        public static object lexOneOrMoreWhile;
        public static System.Delegate eFloatAfterDigitsDelegate;
        public static object getPosAfterFn;
        public static System.Delegate afterDotEFloatDelegate;
        public static System.Delegate tailAfterDigitsDelegate;
        public static System.Delegate pairToStringDelegate;
        public static object makeFloatFn;
        public static object floatMatchFn;
        public static object lexPairToString_fn;
        public static object makeBigIntFn;
        public static object ascii_zero;
        public static object negative_one;
        public static System.Delegate charAtOffsetDelegate;
        public static object previousCharFn;
        public static object digitValueFn;
        public static System.Delegate accumulateDigitDelegate;
        public static object fromMaybeFn;
        public static System.Delegate smallIntStartDelegate;
        public static System.Delegate charListRestDelegate;
        public static object matchStringFn;
        public static object lexMatchString;
        public static object presentFn;
        public static System.Delegate keepWildDelegate;
        public static object afterWildFn;
        public static object bang;
        public static object lexBang;
        public static object underscore;
        public static object lexUnderscore;
        public static object underscoreAfterBangFn;
        public static object lex_bang_underscore;
        public static object secondUnderscoreFn;
        public static object lex_two_underscores;
        public static System.Delegate andNotDelegate;
        public static object is_id_char_fn;
        public static object is_id_start_fn;
        public static object muPadIdRestFn;
        public static object muPadUnmangleFn;
        public static object axiomIdRestFn;
        public static object axiomUnmangleFn;
        public static object lexLabelDelimiter;
        public static System.Delegate listLoopDelegate;
        public static System.Delegate listStepDelegate;
        public static System.Delegate internLabelsDelegate;
        public static System.Delegate labelIdDelegate;
        public static System.Delegate labelsWildDelegate;
        public static System.Delegate makeLabeledIdDelegate;
        public static System.Delegate labelsAfterSeparatorDelegate;
        public static System.Delegate afterMangledIdDelegate;
        /// <summary>
        /// Maps identifier names to token singletons and is searched in both directions: to_tok
        /// uses blookup from name to token, and from_token uses blookupInv from token to name. It
        /// is filled in Update and must be set before any lexer that reaches make_token runs,
        /// including the built-in tests.
        /// </summary>
        public static object tok_id_map;
        public static System.Delegate idRangeDelegate;
        public static System.Delegate idRestDelegate;
        public static object qualifiedMuPadTokenFn;
        public static object qualifiedStringFn;
        public static object afterColonsFn;
        public static object muPadTokenFn;
        public static object muPadIdTailFn;
        public static object axiomTokenFn;
        public static object axiomIdTailFn;
        public static object mathcadTokenFn;
        public static object mathcadIdTailFn;
        public static System.Delegate negateDelegate;
        public static object zeroOrMoreWhileFn;
        public static object lexZeroOrMoreWhile;
        public static object makeStringFn;
        public static System.Delegate quotedToStringDelegate;
        public static System.Delegate closingQuoteDelegate;
        public static System.Delegate quotedContentDelegate;
        public static object _squote;
        public static object _quote;
        public static object testall;
        public static System.Delegate lexAllDelegate;
        /// <summary>
        /// The lexers in this file match the same texts through string literals ("!!", "_1",
        /// "_0wild", "_0labeled", "bad_syntax"), so assigning these fields after run_tests does not
        /// change the tests.
        /// </summary>
        public static object lexer_labels_separator;
        public static object lexer_label_delimiter;
        public static object lexer_wild_suffix;
        public static object lexer_labeled_id_suffix;
        public static object posAfterOneFn;
        public static object errmsgLexError;

        /// <summary>
        /// Derives the remaining lexers and constants from the Functions that the static
        /// constructor created, then runs the tests. The order is required: lexChar comes before
        /// lexBang and lexUnderscore, those come before the two-character lexers built from them,
        /// and lexMatchString comes before lexLabelDelimiter. tok_id_map, lexZeroOrMoreWhile and
        /// the quote codes must all be set before run_tests, whose cases lex identifiers and
        /// strings.
        /// </summary>
        public static void Update()
        {
            // test_expecting takes three arguments. Supplying only the expected flag gives a
            // two-argument Function, which test later calls with a lexer and an input text. null
            // means failure is expected; True.singleton means success is expected.
            testFailure = ((Function)test_expecting_fn).Call_1<object, object>(null);
            testSuccess = ((Function)test_expecting_fn).Call_1<object, object>(True.singleton);
            lexAnyChar = nextCharFn;
            // getPos consumes nothing and yields the current position. lexIf, getMatch and
            // lexCharList rely on it to report where a match ended.
            getPos = lDoState(statePosFn);
            lFail = alwaysFailFn;
            // lempty is the unit lexer: it succeeds without consuming and returns its argument, so
            // it also serves as the monadic return.
            lexmonad_return = lempty_fn;
            lexChar = lexCharFn;
            lexOneOrMoreWhile = oneOrMoreWhileFn;
            // Characters are compared as int codes. digitValue subtracts this value, so '7' (55)
            // gives 7.
            ascii_zero = (int)'0';
            // Offset for getChar. After lexIf has consumed a digit, the position is one past that
            // digit, so offset -1 reads it back.
            negative_one = -1;
            lexMatchString = matchStringFn;
            bang = (int)'!';
            // lexChar applied to a code gives a lexer for that one character. lexBang and
            // lexUnderscore are reused by the mangled-identifier lexers.
            lexBang = ((Function)lexChar).Call_1<object, object>(bang);
            underscore = (int)'_';
            lexUnderscore = ((Function)lexChar).Call_1<object, object>(underscore);
            // Sequence lexers for the two-character pairs that count as an underscore inside
            // mangled names: "!_" for Axiom and "__" for MuPad. Their value is the position after
            // the second character.
            lex_bang_underscore = lBind(lexBang, underscoreAfterBangFn);
            lex_two_underscores = lBind(lexUnderscore, secondUnderscoreFn);
            // Matches the text "_1" that starts each label after a labeled identifier; lexLabels
            // repeats it.
            lexLabelDelimiter = ((Function)lexMatchString).Call_1<object, object>("_1");
            // Each Cons element is a {name, token} pair, and the list ends in null. to_tok checks
            // the lowercase words "true" and "false" itself before it consults this map.
            tok_id_map = Hashtable.values.make_bijective_map(
                new Cons(new object[] { "proc", TProc.singleton },
                new Cons(new object[] { "anonymousFunction", TProcAxiom.singleton },
                new Cons(new object[] { "matrix", TMatrix.singleton },
                new Cons(new object[] { "I", TImagUnit.singleton },
                new Cons(new object[] { "piecewise", TPiecewise.singleton },
                new Cons(new object[] { "Otherwise", T_OTHERWISE.singleton },
                new Cons(new object[] { "mcfloat", TMcFloat.singleton },
                new Cons(new object[] { "hold", T_HOLD.singleton },
                new Cons(new object[] { "surd", T_SURD.singleton },
                new Cons(new object[] { "int", T_INTEGRAL.singleton },
                new Cons(new object[] { "mc_integral_", T_MC_INTEGRAL.singleton },
                new Cons(new object[] { "op_indef_integral", T_MC_INDEF_INTEGRAL.singleton },
                new Cons(new object[] { "op_integral", T_OP_INTEGRAL.singleton },
                new Cons(new object[] { "op_integralTagged", T_OP_INTEGRAL_TAG.singleton },
                new Cons(new object[] { "integralcb", T_INTEGRAL_CB.singleton },
                new Cons(new object[] { "integrate", T_INTEGRATE.singleton },
                new Cons(new object[] { "op_apply", T_OP_APPLY.singleton },
                new Cons(new object[] { "op_cross", T_CROSSPROD.singleton },
                new Cons(new object[] { "hex_6D635FE2889E", T_INFINITY.singleton },
                new Cons(new object[] { "RD_NINF", T_RD_NINF.singleton },
                new Cons(new object[] { "op_range2_i", T_RANGE.singleton },
                new Cons(new object[] { "op_range2", T_RANGE2.singleton },
                new Cons(new object[] { "op_range3", T_RANGE3.singleton },
                new Cons(new object[] { "eval", T_EVAL.singleton },
                new Cons(new object[] { "op_sqr", T_SQR.singleton },
                new Cons(new object[] { "op_nthroot", T_NTHROOT.singleton },
                new Cons(new object[] { "op_rootn", T_ROOTN.singleton },
                new Cons(new object[] { "sum", T_SUM.singleton },
                new Cons(new object[] { "op_rangesum", T_RANGESUM.singleton },
                new Cons(new object[] { "op_rangesumTagged", T_RANGESUM_TAG.singleton },
                new Cons(new object[] { "op_sigmasum", T_SIGMASUM.singleton },
                new Cons(new object[] { "mc_In", T_BESSEL_I.singleton },
                new Cons(new object[] { "mc_Jn", T_BESSEL_J.singleton },
                new Cons(new object[] { "mc_Kn", T_BESSEL_K.singleton },
                new Cons(new object[] { "mc_Yn", T_BESSEL_Y.singleton },
                new Cons(new object[] { "mc_Ai", T_AIRY_AI.singleton },
                new Cons(new object[] { "airyAi", T__AIRY_AI.singleton },
                new Cons(new object[] { "mc_Bi", T_AIRY_BI.singleton },
                new Cons(new object[] { "airyBi", T__AIRY_BI.singleton },
                new Cons(new object[] { "mc_LambertW", T_LAMBERTW.singleton },
                new Cons(new object[] { "mc_sin", T_SIN.singleton },
                new Cons(new object[] { "mc_cos", T_COS.singleton },
                new Cons(new object[] { "mc_tan", T_TAN.singleton },
                new Cons(new object[] { "mc_sec", T_SEC.singleton },
                new Cons(new object[] { "mc_csc", T_CSC.singleton },
                new Cons(new object[] { "mc_cot", T_COT.singleton },
                new Cons(new object[] { "mc_asin", T_ASIN.singleton },
                new Cons(new object[] { "mc_acos", T_ACOS.singleton },
                new Cons(new object[] { "mc_atan", T_ATAN.singleton },
                new Cons(new object[] { "mc_asec", T_ASEC.singleton },
                new Cons(new object[] { "mc_acsc", T_ACSC.singleton },
                new Cons(new object[] { "mc_acot", T_ACOT.singleton },
                new Cons(new object[] { "mc_sinh", T_SINH.singleton },
                new Cons(new object[] { "mc_cosh", T_COSH.singleton },
                new Cons(new object[] { "mc_tanh", T_TANH.singleton },
                new Cons(new object[] { "mc_sech", T_SECH.singleton },
                new Cons(new object[] { "mc_csch", T_CSCH.singleton },
                new Cons(new object[] { "mc_coth", T_COTH.singleton },
                new Cons(new object[] { "mc_asinh", T_ASINH.singleton },
                new Cons(new object[] { "mc_acosh", T_ACOSH.singleton },
                new Cons(new object[] { "mc_atanh", T_ATANH.singleton },
                new Cons(new object[] { "mc_asech", T_ASECH.singleton },
                new Cons(new object[] { "mc_acsch", T_ACSCH.singleton },
                new Cons(new object[] { "mc_acoth", T_ACOTH.singleton },
                new Cons(new object[] { "mc_erf", T_ERF.singleton },
                new Cons(new object[] { "mc_erfc", T_ERFC.singleton },
                new Cons(new object[] { "mc_Psi", T_PSI.singleton },
                new Cons(new object[] { "psi", T_XPSI.singleton },
                new Cons(new object[] { "mc_Zeta", T_ZETA.singleton },
                new Cons(new object[] { "mc_dilog", T_DILOG.singleton },
                new Cons(new object[] { "mc_arg", T_ARG.singleton },
                new Cons(new object[] { "mc_Re", T_RE.singleton },
                new Cons(new object[] { "mc_Im", T_IM.singleton },
                new Cons(new object[] { "mc_ln", T_LN.singleton },
                new Cons(new object[] { "mc_mod", T_MOD.singleton },
                new Cons(new object[] { "evalAt", T_EVAL_AT.singleton },
                new Cons(new object[] { "mod", T_MOD_REM.singleton },
                new Cons(new object[] { "div", T_MOD_DIV.singleton },
                new Cons(new object[] { "hull", T_Z_HULL.singleton },
                new Cons(new object[] { "assuming", T_ZASSUMING.singleton },
                new Cons(new object[] { "_assuming", T_Z_ASSUMING.singleton },
                new Cons(new object[] { "_implies", T_Z_IMPLIES.singleton },
                new Cons(new object[] { "_equiv", T_Z_EQUIV.singleton },
                new Cons(new object[] { "_seqin", T_Z_SEQIN.singleton },
                new Cons(new object[] { "_seqgen", T_Z_SEQGEN.singleton },
                new Cons(new object[] { "_fnest", T_Z_FNEST.singleton },
                new Cons(new object[] { "mc_gcd", T_GCD.singleton },
                new Cons(new object[] { "mc_lcm", T_LCM.singleton },
                new Cons(new object[] { "op_sub", T_OP_SUB.singleton },
                new Cons(new object[] { "op_add", T_OP_ADD.singleton },
                new Cons(new object[] { "op_mult", T_OP_MULT.singleton },
                new Cons(new object[] { "op_div", T_OP_DIV.singleton },
                new Cons(new object[] { "op_power", T_OP_POWER.singleton },
                new Cons(new object[] { "op_negate", T_OP_NEGATE.singleton },
                new Cons(new object[] { "op_scale", T_SCALE.singleton },
                new Cons(new object[] { "op_polar", T_POLAR.singleton },
                new Cons(new object[] { "op_percent", T_PERCENT.singleton },
                new Cons(new object[] { "mc_min", T_MIN.singleton },
                new Cons(new object[] { "mc_max", T_MAX.singleton },
                new Cons(new object[] { "mc_ceil", T_CEIL.singleton },
                new Cons(new object[] { "mc_floor", T_FLOOR.singleton },
                new Cons(new object[] { "mc_round", T_ROUND.singleton },
                new Cons(new object[] { "mc_trunc", T_TRUNC.singleton },
                new Cons(new object[] { "mc_match", T_MATCH.singleton },
                new Cons(new object[] { "mc_lookup", T_LOOKUP.singleton },
                new Cons(new object[] { "mc_hlookup", T_HLOOKUP.singleton },
                new Cons(new object[] { "mc_vlookup", T_VLOOKUP.singleton },
                new Cons(new object[] { "mc_vhlookup", T_VHLOOKUP.singleton },
                new Cons(new object[] { "mc_csort", T_CSORT.singleton },
                new Cons(new object[] { "mc_rsort", T_RSORT.singleton },
                new Cons(new object[] { "mc_rank", T_RANK.singleton },
                new Cons(new object[] { "mc_rows", T_ROWS.singleton },
                new Cons(new object[] { "mc_cols", T_COLS.singleton },
                new Cons(new object[] { "mc_length", T_LENGTH.singleton },
                new Cons(new object[] { "mc_identity", T_IDENTITY.singleton },
                new Cons(new object[] { "mc_submatrix", T_SUBMATRIX.singleton },
                new Cons(new object[] { "mc_stack", T_STACK.singleton },
                new Cons(new object[] { "mc_augment", T_AUGMENT.singleton },
                new Cons(new object[] { "product", T_PRODUCT.singleton },
                new Cons(new object[] { "op_rangeproduct", T_RANGEPRODUCT.singleton },
                new Cons(new object[] { "op_sigmaproduct", T_SIGMAPRODUCT.singleton },
                new Cons(new object[] { "D", T_D.singleton },
                new Cons(new object[] { "op_deriv_1", T_D1.singleton },
                new Cons(new object[] { "op_deriv_2", T_D2.singleton },
                new Cons(new object[] { "op_deriv_3", T_D3.singleton },
                new Cons(new object[] { "op_deriv_4", T_D4.singleton },
                new Cons(new object[] { "op_deriv_5", T_D5.singleton },
                new Cons(new object[] { "op_deriv_n", T_DN.singleton },
                new Cons(new object[] { "op_pderiv_1", T_PD1.singleton },
                new Cons(new object[] { "op_pderiv_2", T_PD2.singleton },
                new Cons(new object[] { "op_pderiv_3", T_PD3.singleton },
                new Cons(new object[] { "op_pderiv_4", T_PD4.singleton },
                new Cons(new object[] { "op_pderiv_5", T_PD5.singleton },
                new Cons(new object[] { "op_pderiv_n", T_PDN.singleton },
                new Cons(new object[] { "mc_exp", T_EXP.singleton },
                new Cons(new object[] { "mc_e", T_E.singleton },
                new Cons(new object[] { "op_limit", T_LIMIT.singleton },
                new Cons(new object[] { "op_limitright", T_LIMITR.singleton },
                new Cons(new object[] { "op_limitleft", T_LIMITL.singleton },
                new Cons(new object[] { "limit", T_MuLIMIT.singleton },
                new Cons(new object[] { "TRUE", T_TRUE.singleton },
                new Cons(new object[] { "FALSE", T_FALSE.singleton },
                new Cons(new object[] { "UNKNOWN", T_UNKNOWN.singleton },
                new Cons(new object[] { "op_element_of", T_IN.singleton },
                new Cons(new object[] { "op_element_of_C", T_IN_C.singleton },
                new Cons(new object[] { "op_element_of_Q", T_IN_Q.singleton },
                new Cons(new object[] { "op_element_of_R", T_IN_R.singleton },
                new Cons(new object[] { "op_element_of_Z", T_IN_Z.singleton },
                new Cons(new object[] { "hex_6D635FE28888", T_XIN.singleton },
                new Cons(new object[] { "hex_6D635FCEB5", T_TENSOR_EPSILON.singleton },
                new Cons(new object[] { "intersect", T_INTERSECT.singleton },
                new Cons(new object[] { "union", T_UNION.singleton },
                new Cons(new object[] { "minus", T_SETMINUS.singleton },
                new Cons(new object[] { "subset", T_SUBSET.singleton },
                new Cons(new object[] { "DOM_SET", T_SET.singleton },
                new Cons(new object[] { "Interval", T_INTERVAL.singleton },
                new Cons(new object[] { "_in", T__IN.singleton },
                new Cons(new object[] { "_intersect", T__INTERSECT.singleton },
                new Cons(new object[] { "_union", T__UNION.singleton },
                new Cons(new object[] { "_minus", T__SETMINUS.singleton },
                new Cons(new object[] { "_subset", T__SUBSET.singleton },
                new Cons(new object[] { "hex_6D635FE284A4", T_THE_INTEGERS.singleton },
                new Cons(new object[] { "hex_6D635FE2849A", T_THE_RATIONALS.singleton },
                new Cons(new object[] { "hex_6D635FE2849D", T_THE_REALS.singleton },
                new Cons(new object[] { "hex_6D635FE28482", T_THE_COMPLEXES.singleton },
                new Cons(new object[] { "Error", T_ERROR.singleton },
                new Cons(new object[] { "submatrix", T_MUSUBMATRIX.singleton },
                new Cons(new object[] { "symsubscript1", T_SUB1.singleton },
                new Cons(new object[] { "symsubscript2", T_SUB2.singleton },
                new Cons(new object[] { "op_matcol", T_MATCOL.singleton },
                new Cons(new object[] { "op_matrow", T_MATROW.singleton },
                new Cons(new object[] { "mc_APPENDDATA", T_APPENDDATA.singleton },
                new Cons(new object[] { "mc_APPENDPRN", T_APPENDPRN.singleton },
                new Cons(new object[] { "mc_GETWAVINFO", T_GETWAVINFO.singleton },
                new Cons(new object[] { "mc_READ_BLUE", T_READ_BLUE.singleton },
                new Cons(new object[] { "mc_READ_GREEN", T_READ_GREEN.singleton },
                new Cons(new object[] { "mc_READ_HLS", T_READ_HLS.singleton },
                new Cons(new object[] { "mc_READ_HLS_HUE", T_READ_HLS_HUE.singleton },
                new Cons(new object[] { "mc_READ_HLS_LIGHT", T_READ_HLS_LIGHT.singleton },
                new Cons(new object[] { "mc_READ_HLS_SAT", T_READ_HLS_SAT.singleton },
                new Cons(new object[] { "mc_READ_HSV", T_READ_HSV.singleton },
                new Cons(new object[] { "mc_READ_HSV_HUE", T_READ_HSV_HUE.singleton },
                new Cons(new object[] { "mc_READ_HSV_SAT", T_READ_HSV_SAT.singleton },
                new Cons(new object[] { "mc_READ_HSV_VALUE", T_READ_HSV_VALUE.singleton },
                new Cons(new object[] { "mc_READ_HUE", T_READ_HUE.singleton },
                new Cons(new object[] { "mc_READ_IMAGE", T_READ_IMAGE.singleton },
                new Cons(new object[] { "mc_READ_LIGHT", T_READ_LIGHT.singleton },
                new Cons(new object[] { "mc_READ_RED", T_READ_RED.singleton },
                new Cons(new object[] { "mc_READ_VALUE", T_READ_VALUE.singleton },
                new Cons(new object[] { "mc_READBIN", T_READBIN.singleton },
                new Cons(new object[] { "mc_READBMP", T_READBMP.singleton },
                new Cons(new object[] { "mc_READCSV", T_READCSV.singleton },
                new Cons(new object[] { "mc_READDATA", T_READDATA.singleton },
                new Cons(new object[] { "mc_READEXCEL", T_READEXCEL.singleton },
                new Cons(new object[] { "mc_READFILE", T_READFILE.singleton },
                new Cons(new object[] { "mc_READPRN", T_READPRN.singleton },
                new Cons(new object[] { "mc_READRAW", T_READRAW.singleton },
                new Cons(new object[] { "mc_READRGB", T_READRGB.singleton },
                new Cons(new object[] { "mc_READTEXT", T_READTEXT.singleton },
                new Cons(new object[] { "mc_READWAV", T_READWAV.singleton },
                new Cons(new object[] { "mc_WRITE_HLS", T_WRITE_HLS.singleton },
                new Cons(new object[] { "mc_WRITE_HSV", T_WRITE_HSV.singleton },
                new Cons(new object[] { "mc_WRITEBIN", T_WRITEBIN.singleton },
                new Cons(new object[] { "mc_WRITEBMP", T_WRITEBMP.singleton },
                new Cons(new object[] { "mc_WRITECSV", T_WRITECSV.singleton },
                new Cons(new object[] { "mc_WRITEDATA", T_WRITEDATA.singleton },
                new Cons(new object[] { "mc_WRITEEXCEL", T_WRITEEXCEL.singleton },
                new Cons(new object[] { "mc_WRITEFILE", T_WRITEFILE.singleton },
                new Cons(new object[] { "mc_WRITEPRN", T_WRITEPRN.singleton },
                new Cons(new object[] { "mc_WRITERAW", T_WRITERAW.singleton },
                new Cons(new object[] { "mc_WRITERGB", T_WRITERGB.singleton },
                new Cons(new object[] { "mc_WRITETEXT", T_WRITETEXT.singleton },
                new Cons(new object[] { "mc_WRITEWAV", T_WRITEWAV.singleton },
                new Cons(new object[] { "op_eq", T_MC_EQ.singleton },
                new Cons(new object[] { "op_neq", T_MC_NEQ.singleton },
                new Cons(new object[] { "op_lt", T_MC_LT.singleton },
                new Cons(new object[] { "op_gt", T_MC_GT.singleton },
                new Cons(new object[] { "op_leq", T_MC_LTEQ.singleton },
                new Cons(new object[] { "op_geq", T_MC_GTEQ.singleton },
                new Cons(new object[] { "op_factorial", T_OP_FACTORIAL.singleton },
                new Cons(new object[] { "as_i4", T_AS_I4.singleton },
                new Cons(new object[] { "as_f8", T_AS_F8.singleton },
                new Cons(new object[] { "as_string", T_AS_STRING.singleton },
                new Cons(new object[] { "as_bool", T_AS_BOOL.singleton },
                new Cons(new object[] { "clr_vec", T_CLR_VEC.singleton },
                new Cons(new object[] { "bv", T_BV.singleton },
                new Cons(new object[] { "and_", T_AND_.singleton },
                new Cons(new object[] { "or_", T_OR_.singleton },
                new Cons(new object[] { "xor_", T_XOR_.singleton },
                new Cons(new object[] { "op_and", T_OP_AND.singleton },
                new Cons(new object[] { "op_or", T_OP_OR.singleton },
                new Cons(new object[] { "op_not", T_OP_NOT.singleton },
                new Cons(new object[] { "op_xor", T_OP_XOR.singleton },
                new Cons(new object[] { "mc_convolve", T_CONVOLVE_FN.singleton },
                new Cons(new object[] { "op_convolve", T_CONVOLVE.singleton },
                new Cons(new object[] { "op_mixednum", T_MIXEDNUM.singleton },
                new Cons(new object[] { "mc_root", T_ROOT.singleton },
                new Cons(new object[] { "mc_root_bracket_", T_ROOT_BRACKET.singleton },
                new Cons(new object[] { "sign", T_SIGNUM0.singleton },
                new Cons(new object[] { "signIm", T_SIGN_IM.singleton },
                new Cons(new object[] { "mc_log", T_LOG.singleton },
                new Cons(new object[] { "log", T_XLOG.singleton },
                new Cons(new object[] { "diff", T_XDN.singleton },
                new Cons(new object[] { "mc_Ei", T_EI.singleton },
                new Cons(new object[] { "Ei", T_XEI.singleton },
                new Cons(new object[] { "hex_6D635FCE94", T_DIRAC.singleton },
                new Cons(new object[] { "dirac", T_XDIRAC.singleton },
                new Cons(new object[] { "op_abs", T_OP_ABS.singleton },
                new Cons(new object[] { "op_norm", T_OP_NORM.singleton },
                new Cons(new object[] { "op_det", T_OP_DET.singleton },
                new Cons(new object[] { "op_vbar", T_VBAR.singleton },
                new Cons(new object[] { "op_vbar2", T_VBAR2.singleton },
                new Cons(new object[] { "mc_abs", T_MC_ABS.singleton },
                new Cons(new object[] { "mc_norm", T_MC_NORM.singleton },
                new Cons(new object[] { "mc_det", T_MC_DET.singleton },
                new Cons(new object[] { "mu_norm", T_MU_NORM.singleton },
                new Cons(new object[] { "mu_Frobenius", T_MU_FROBENIUS.singleton },
                new Cons(new object[] { "op_conjugate", T_CONJUGATE.singleton },
                new Cons(new object[] { "op_transpose", T_TRANSPOSE.singleton },
                new Cons(new object[] { "op_sqrt", T_SQRT.singleton },
                new Cons(new object[] { "and", T_AND.singleton },
                new Cons(new object[] { "or", T_OR.singleton },
                new Cons(new object[] { "not", T_NOT.singleton },
                new Cons(new object[] { "xor", T_XOR.singleton },
                new Cons(new object[] { "Really", T_REALLY.singleton },
                new Cons(new object[] { "Null", T_NULL.singleton },
                new Cons(new object[] { "xproc1", TXProc1.singleton },
                new Cons(new object[] { "define", T_MC_DEFINE.singleton },
                new Cons(new object[] { "setf", T_MC_ASSIGN.singleton },
                new Cons(new object[] { "global", T_MC_GLOBAL.singleton },
                new Cons(new object[] { "mc_undefined", T_UNDEFINED.singleton },
                new Cons(new object[] { "op_hidden", T_HIDDEN.singleton },
                new Cons(new object[] { "primeFactor", T_PRIME_FACTOR.singleton },
                new Cons(new object[] { "squareMatrix", T_SQUARE_MATRIX.singleton },
                new Cons(new object[] { "rectangularMatrix", T_RECTANGULAR_MATRIX.singleton },
                new Cons(new object[] { "digits", T_DIGITS.singleton },
                null)))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))))))) )))))));

            // Same Function as zeroOrMoreWhileFn. quotedContent uses it to capture the span
            // between the quotes.
            lexZeroOrMoreWhile = zeroOrMoreWhileFn;
            // Quote codes for lexString, which tries double quotes before single quotes.
            _squote = (int)'\'';
            _quote = (int)'\"';

            // Runs tests 1 to 25 during static initialization. A test whose outcome flag is null
            // makes run_tests call Raise with the test number and message. When every test passes,
            // testall holds the 25 result strings in order.
            testall = run_tests(1, 26);
            lexer_labels_separator = "!!";
            lexer_label_delimiter = "_1";
            lexer_wild_suffix = "_0wild";
            lexer_labeled_id_suffix = "_0labeled";
            errmsgLexError = "bad_syntax";
        }

        /// <summary>
        /// Runs a lexer on a state. Every lexer here returns null on failure, or a LexResult whose
        /// Field1 is the next state and whose Field2 is the value. On failure the caller still
        /// holds the old state, and this is what lets lAlt and lexList backtrack.
        /// </summary>
        public static object lexWith(object lexer, object state)
        {
            return ((Function)lexer).Call_1<object, object>(state);
        }

        /// <summary>
        /// Starts at position 0 with the end set to the string length, so lexing can reach every
        /// character. It does not require the whole string to be consumed; lexAll adds that check.
        /// </summary>
        public static object lexFromString(object lexer, object text)
        {
            return lexWith(lexer, new LexState(0, ((string)text).Length, text));
        }

        /// <summary>
        /// Turns a lex outcome into a {message, flag} pair that run_tests reads. With no result,
        /// the flag is null when success was expected and True when failure was expected. With a
        /// result, the message is the value's text, with a prefix showing whether success was
        /// expected, and the flag is True in both cases.
        /// </summary>
        public static object lexres_to_str_expecting(object expected, object result)
        {
            if (result == null)
            {
                if (expected != null)
                {
                    return new object[] { "LexError", null };
                }
                return new object[] { "LexError (expected)", True.singleton };
            }
            LexResult lexed = (LexResult)result;
            object prefix = expected == null ? "(unexpected) SUCCESS: " : "SUCCESS: ";
            return new object[] { string.Concat(prefix, lexed.Field2.ToString()), True.singleton };
        }

        public static object test_expecting(object expected, object lexer, object text)
        {
            return lexres_to_str_expecting(expected, lexFromString(lexer, text));
        }

        /// <summary>
        /// fmt is not consulted, so whitespace is tab, newline, carriage return and space in every
        /// format. It is partially applied to fmt to give a one-argument predicate for lexIf.
        /// </summary>
        public static object is_white(object fmt, object ch)
        {
            int c = (int)ch;
            if (c == '\t' || c == '\n' || c == '\r' || c == ' ')
            {
                return True.singleton;
            }
            return null;
        }

        /// <summary>
        /// Reads the character at the current position, advances by one and returns the character's
        /// code as an int. It returns null once the position has reached the length. This is where
        /// end of input is detected, so lexIf, lexOp and every lexer built on them fail at the end
        /// through this method.
        /// </summary>
        public static object nextChar(object state)
        {
            LexState lexState = (LexState)state;
            if (MplPrelude.values.GreaterOrEqualInts(lexState.Field1, lexState.Field2) != null)
            {
                return null;
            }
            int pos = (int)lexState.Field1;
            return new LexResult(new LexState(pos + 1, lexState.Field2, lexState.Field3), (int)((string)lexState.Field3)[pos]);
        }

        /// <summary>
        /// Wraps a three-argument function of (position, length, text) as a lexer that consumes
        /// nothing. The closure arity 2 counts the captured fn and the state.
        /// </summary>
        public static object lDoState(object fn)
        {
            return Function.closure<object>(runOnStateDelegate, fn, 2);
        }

        /// <summary>
        /// The given state object is returned as the next state, so this lexer reports a value
        /// without moving.
        /// </summary>
        public static object runOnState(object fn, object state)
        {
            LexState lexState = (LexState)state;
            return new LexResult(state, ((Function)fn).Call_3<object, object, object, object>(lexState.Field1, lexState.Field2, lexState.Field3));
        }

        public static object statePos(object pos, object length, object text)
        {
            return pos;
        }

        /// <summary>
        /// Fails on any state. lFail names this lexer and is used wherever a branch must reject, as
        /// in ifStep and fromMaybe.
        /// </summary>
        public static object alwaysFail(object state)
        {
            return null;
        }

        /// <summary>
        /// Sequencing: runs lexer, then passes its value to next, which chooses the lexer that runs
        /// on the remaining input. The captured array holds next at index 0 and lexer at index 1,
        /// the order bindStep reads them in.
        /// </summary>
        public static object lBind(object lexer, object next)
        {
            object[] captured = new object[] { next, lexer };
            return Function.closure<object[]>(bindDelegate, captured, 2);
        }

        /// <summary>
        /// If the first lexer fails, the whole sequence fails with null. The following lexer is
        /// built from the value only after the first succeeds, so next can inspect that value. The
        /// following lexer then runs on the state the first lexer left.
        /// </summary>
        public static object bindStep(object[] captured, object state)
        {
            object result = ((Function)captured[1]).Call_1<object, object>(state);
            if (result != null)
            {
                LexResult lexed = (LexResult)result;
                object following = ((Function)captured[0]).Call_1<object, object>(lexed.Field2);
                return ((Function)following).Call_1<object, object>(lexed.Field1);
            }
            return null;
        }

        /// <summary>
        /// Consumes one character and succeeds only if predicate accepts its code. The value is the
        /// position after the character, not the character itself. lexDigit reads the character
        /// back with getChar(-1), and lexSimpleId subtracts 1 from the value to get the start.
        /// </summary>
        public static object lexIf(object predicate)
        {
            return lBind(lexAnyChar, Function.closure<object>(ifDelegate, predicate, 2));
        }

        /// <summary>
        /// Returns a lexer rather than a result: getPos succeeds at the state after the character,
        /// and lFail rejects. bindStep then runs whichever lexer was chosen.
        /// </summary>
        public static object ifStep(object predicate, object ch)
        {
            if (((Function)predicate).Call_1<object, object>(ch) != null)
            {
                return getPos;
            }
            return lFail;
        }

        /// <summary>
        /// Builds the looping lexer once per call. loop holds the repeated lexer, and the outer
        /// closure turns the final state into a LexResult.
        /// </summary>
        public static object lexZeroOrMore(object lexer)
        {
            object loop = Function.closure<object>(zeroOrMoreLoopDelegate, lexer, 2);
            return Function.closure<object>(zeroOrMoreDelegate, loop, 2);
        }

        /// <summary>
        /// Applies the lexer repeatedly, recursing once per match, and returns the state after the
        /// last success. It ends only when the lexer fails, so the repeated lexer must consume
        /// input whenever it succeeds; every repeated lexer in this file does.
        /// </summary>
        public static object zeroOrMoreLoop(object lexer, object state)
        {
            object result = ((Function)lexer).Call_1<object, object>(state);
            if (result != null)
            {
                LexResult lexed = (LexResult)result;
                return zeroOrMoreLoop(lexer, lexed.Field1);
            }
            return state;
        }

        /// <summary>
        /// Never fails: with zero matches, the end state is the start state. The value is the end
        /// position, which lexOneOrMore and lexEFloat pass on.
        /// </summary>
        public static object zeroOrMoreStep(object loop, object state)
        {
            object end = ((Function)loop).Call_1<object, object>(state);
            LexState endState = (LexState)end;
            return new LexResult(end, endState.Field1);
        }

        /// <summary>
        /// Skips any run of whitespace, including an empty one, and yields the position after it.
        /// </summary>
        public static object gobble_whitespace(object fmt)
        {
            return lexZeroOrMore(lexIf(((Function)is_white_fn).Call_1<object, object>(fmt)));
        }

        /// <summary>
        /// Runs first, discards its value, then runs second; the value is the one second returns.
        /// </summary>
        public static object lIgnoreFirst(object first, object second)
        {
            return lBind(first, Function.closure<object>(ignoreFirstDelegate, second, 2));
        }

        public static object ignoreFirstStep(object second, object ignored)
        {
            return second;
        }

        public static object skipWhite(object fmt, object lexer)
        {
            return lIgnoreFirst(gobble_whitespace(fmt), lexer);
        }

        public static object lempty(object value)
        {
            return Function.closure<object>(emptyDelegate, value, 2);
        }

        public static object emptyStep(object value, object state)
        {
            return new LexResult(state, value);
        }

        /// <summary>
        /// Runs first, then second, and keeps first's value. ignoreSecondStep captures that value,
        /// and keepFirstStep returns it through lempty once second succeeds. The whole lexer fails
        /// if either part fails.
        /// </summary>
        public static object lIgnoreSecond(object first, object second)
        {
            return lBind(first, Function.closure<object>(ignoreSecondDelegate, second, 2));
        }

        public static object ignoreSecondStep(object second, object value)
        {
            return lBind(second, Function.closure<object>(keepFirstDelegate, value, 2));
        }

        public static object keepFirstStep(object value, object ignored)
        {
            return lempty(value);
        }

        /// <summary>
        /// Skips whitespace, runs the lexer, then skips whitespace again; the value is the lexer's.
        /// Trailing whitespace is consumed too, so in standardLexer each token also takes the gap
        /// after it, and the next token starts at text that is not whitespace.
        /// </summary>
        public static object skipWhiteAround(object fmt, object lexer)
        {
            return lIgnoreSecond(skipWhite(fmt, lexer), gobble_whitespace(fmt));
        }

        /// <summary>
        /// Maps a single character code to an operator token. A code missing from the map still
        /// succeeds and gives an Op holding the raw code, so the single-character fallback in lexOp
        /// never rejects a character.
        /// </summary>
        public static object lookup_op(object map, object ch)
        {
            object found = Hashtable.values.blookup(map, ch);
            if (found == null)
            {
                return new Op(ch);
            }
            return ((Just)found).Field1;
        }

        public static object is_char(object expected, object ch)
        {
            return MplPrelude.values.IsEqual(ch, expected);
        }

        public static object lexCharImpl(object ch)
        {
            return lexIf(((Function)is_char_fn).Call_1<object, object>(ch));
        }

        /// <summary>
        /// Matches the codes in a Cons list in order and yields null. It is used for fixed operator
        /// texts; lexCharList does the same but yields the end position.
        /// </summary>
        public static object lexChars(object chars)
        {
            if (chars == null)
            {
                return lempty(null);
            }
            Cons list = (Cons)chars;
            return lBind(((Function)lexChar).Call_1<object, object>(list.Field1), Function.closure<object>(lexCharsRestDelegate, list.Field2, 2));
        }

        public static object lexCharsRest(object rest, object ignored)
        {
            return lexChars(rest);
        }

        /// <summary>
        /// Ordered choice with backtracking. The array stores second at index 0 and first at index
        /// 1.
        /// </summary>
        public static object lAlt(object first, object second)
        {
            object[] captured = new object[] { second, first };
            return Function.closure<object[]>(altDelegate, captured, 2);
        }

        /// <summary>
        /// Tries first on the state. Only if it returns null is second tried, on the same starting
        /// state, so any input the failed first branch consumed is given back. A success of first
        /// is final, even if second would have matched more input.
        /// </summary>
        public static object altStep(object[] captured, object state)
        {
            object result = ((Function)captured[1]).Call_1<object, object>(state);
            if (result == null)
            {
                return ((Function)captured[0]).Call_1<object, object>(state);
            }
            return result;
        }

        /// <summary>
        /// Builds the operator lexer for a format. Multi-character operators are tried before the
        /// single-character fallback, and a longer text is tried before any shorter one with the
        /// same start, because lAlt keeps the first success. If "&lt;=" were tried first,
        /// "&lt;=&gt;" would lex as "&lt;=" followed by "&gt;".
        /// </summary>
        public static object lexOp(object fmt)
        {
            if (fmt is Axiom)
            {
                // Axiom adds "::" as T_CONVERT and otherwise uses the MuPad operators.
                return lAlt(lBind(lexChars(new Cons((int)':', new Cons((int)':', null))), opConvertFn), lexOp(MuPad.singleton));
            }
            if (fmt is MuPad)
            {
                // The maps are rebuilt every time lexOp is called, that is, whenever lexTok builds
                // a new lexer. Characters not listed, such as ':', become Op tokens through
                // lookup_op.
                object muPadOps = Hashtable.values.make_bijective_map(
                    new Cons(new object[] { (int)'$', T_ZSEQ.singleton },
                    new Cons(new object[] { (int)'\'', T_XD.singleton },
                    new Cons(new object[] { (int)'+', T_PLUS.singleton },
                    new Cons(new object[] { (int)'-', T_MINUS.singleton },
                    new Cons(new object[] { (int)'*', T_MULT.singleton },
                    new Cons(new object[] { (int)'/', T_DIVIDE.singleton },
                    new Cons(new object[] { (int)'^', T_POW.singleton },
                    new Cons(new object[] { (int)'<', T_LT.singleton },
                    new Cons(new object[] { (int)'>', T_GT.singleton },
                    new Cons(new object[] { (int)'=', T_EQ.singleton },
                    new Cons(new object[] { (int)',', T_COMMA.singleton },
                    new Cons(new object[] { (int)';', T_SEMI.singleton },
                    new Cons(new object[] { (int)'(', T_LPAREN.singleton },
                    new Cons(new object[] { (int)')', T_RPAREN.singleton },
                    new Cons(new object[] { (int)'[', T_LBRACKET.singleton },
                    new Cons(new object[] { (int)']', T_RBRACKET.singleton },
                    new Cons(new object[] { (int)'!', T_FACTORIAL.singleton },
                    new Cons(new object[] { (int)'{', T_LBRACE.singleton },
                    new Cons(new object[] { (int)'}', T_RBRACE.singleton },
                    new Cons(new object[] { (int)'|', T_EVAL_AT.singleton },
                    null)))))))))) )))))))))) );
                // Order within the chain: "<=>" and "==>" come before "<=", "..." comes before
                // "..", and every pair comes before the fallback, which takes one character of any
                // kind. Example: on "<=x", "<=>" matches two characters and then fails on 'x', so
                // the lexer backtracks and later matches "<=" as T_LTEQ.
                return lAlt(lBind(lexChars(new Cons((int)'<', new Cons((int)'=', new Cons((int)'>', null)))), opEquivFn),
                    lAlt(lBind(lexChars(new Cons((int)'=', new Cons((int)'=', new Cons((int)'>', null)))), opImpliesFn),
                    lAlt(lBind(lexChars(new Cons((int)'<', new Cons((int)'=', null))), opLtEqMuPadFn),
                    lAlt(lBind(lexChars(new Cons((int)'>', new Cons((int)'=', null))), opGtEqMuPadFn),
                    lAlt(lBind(lexChars(new Cons((int)'<', new Cons((int)'>', null))), opNeqMuPadFn),
                    lAlt(lBind(lexChars(new Cons((int)'@', new Cons((int)'@', null))), opFnestFn),
                    lAlt(lBind(lexChars(new Cons((int)'.', new Cons((int)'.', new Cons((int)'.', null)))), opHullFn),
                    lAlt(lBind(lexChars(new Cons((int)'.', new Cons((int)'.', null))), opRangeMuPadFn),
                    lAlt(lBind(lexChars(new Cons((int)'!', new Cons((int)'!', null))), opFactorial2Fn),
                    lBind(lexAnyChar, Function.closure<object>(opLookupMuPadDelegate, muPadOps, 2)))))))))));
            }
            if (fmt is Mathcad)
            {
                object mathcadOps = Hashtable.values.make_bijective_map(
                    new Cons(new object[] { (int)'\'', T_XD.singleton },
                    new Cons(new object[] { (int)'+', T_PLUS.singleton },
                    new Cons(new object[] { (int)'-', T_MINUS.singleton },
                    new Cons(new object[] { (int)'*', T_MULT.singleton },
                    new Cons(new object[] { (int)'/', T_DIVIDE.singleton },
                    new Cons(new object[] { (int)'^', T_POW.singleton },
                    new Cons(new object[] { (int)'<', T_LT.singleton },
                    new Cons(new object[] { (int)'>', T_GT.singleton },
                    new Cons(new object[] { (int)'=', T_MC_DISP_NUM.singleton },
                    new Cons(new object[] { (int)',', T_COMMA.singleton },
                    new Cons(new object[] { (int)';', T_SEMI.singleton },
                    new Cons(new object[] { (int)'(', T_LPAREN.singleton },
                    new Cons(new object[] { (int)')', T_RPAREN.singleton },
                    new Cons(new object[] { (int)'[', T_LBRACKET.singleton },
                    new Cons(new object[] { (int)']', T_RBRACKET.singleton },
                    new Cons(new object[] { (int)'!', T_FACTORIAL.singleton },
                    null)))))))))) )))))));
                // The Mathcad operators differ: ")=" gives T_NEQ, ":=" gives define, "<-" gives
                // assign and "->" gives T_MC_DISP_SYM. A lone '=' maps to T_MC_DISP_NUM, while
                // "==" is T_EQ. "===" must come before "==", so that a global definition is not
                // read as "==" followed by "=".
                return lAlt(lBind(lexChars(new Cons((int)')', new Cons((int)'=', null))), opNeqFn),
                    lAlt(lBind(lexChars(new Cons((int)'-', new Cons((int)'>', null))), opDispSymFn),
                    lAlt(lBind(lexChars(new Cons((int)'.', new Cons((int)'.', null))), opRangeFn),
                    lAlt(lBind(lexChars(new Cons((int)':', new Cons((int)'=', null))), opDefineFn),
                    lAlt(lBind(lexChars(new Cons((int)'<', new Cons((int)'-', null))), opAssignFn),
                    lAlt(lBind(lexChars(new Cons((int)'<', new Cons((int)'=', null))), opLtEqFn),
                    lAlt(lBind(lexChars(new Cons((int)'=', new Cons((int)'=', new Cons((int)'=', null)))), opGlobalFn),
                    lAlt(lBind(lexChars(new Cons((int)'=', new Cons((int)'=', null))), opEqFn),
                    lAlt(lBind(lexChars(new Cons((int)'>', new Cons((int)'=', null))), opGtEqFn),
                    lBind(lexAnyChar, Function.closure<object>(opLookupMathcadDelegate, mathcadOps, 2)))))))))));
            }
            // Any format other than Axiom, MuPad or Mathcad throws while the lexer is being built.
            throw new AppException("pattern match exception");
        }

        /// <summary>
        /// Each handler of this kind ignores the null value from lexChars and returns a lexer that
        /// yields one fixed token. The Fn fields wrap these handlers so that lexOp can pass them to
        /// lBind.
        /// </summary>
        public static object opNeq(object ignored)
        {
            return lempty(T_NEQ.singleton);
        }

        public static object opDispSym(object ignored)
        {
            return lempty(T_MC_DISP_SYM.singleton);
        }

        public static object opRange(object ignored)
        {
            return lempty(T_RANGE.singleton);
        }

        public static object opDefine(object ignored)
        {
            return lempty(T_MC_DEFINE.singleton);
        }

        public static object opAssign(object ignored)
        {
            return lempty(T_MC_ASSIGN.singleton);
        }

        public static object opLtEq(object ignored)
        {
            return lempty(T_LTEQ.singleton);
        }

        public static object opGlobal(object ignored)
        {
            return lempty(T_MC_GLOBAL.singleton);
        }

        public static object opEq(object ignored)
        {
            return lempty(T_EQ.singleton);
        }

        public static object opGtEq(object ignored)
        {
            return lempty(T_GTEQ.singleton);
        }

        public static object opLookupMathcad(object map, object ch)
        {
            return lempty(lookup_op(map, ch));
        }

        public static object opEquiv(object ignored)
        {
            return lempty(T_ZEQUIV.singleton);
        }

        public static object opImplies(object ignored)
        {
            return lempty(T_ZIMPLIES.singleton);
        }

        public static object opLtEqMuPad(object ignored)
        {
            return lempty(T_LTEQ.singleton);
        }

        public static object opGtEqMuPad(object ignored)
        {
            return lempty(T_GTEQ.singleton);
        }

        public static object opNeqMuPad(object ignored)
        {
            return lempty(T_NEQ.singleton);
        }

        public static object opFnest(object ignored)
        {
            return lempty(T_FNEST.singleton);
        }

        public static object opHull(object ignored)
        {
            return lempty(T_ZHULL.singleton);
        }

        public static object opRangeMuPad(object ignored)
        {
            return lempty(T_RANGE.singleton);
        }

        public static object opFactorial2(object ignored)
        {
            return lempty(T_FACTORIAL2.singleton);
        }

        public static object opLookupMuPad(object map, object ch)
        {
            return lempty(lookup_op(map, ch));
        }

        public static object opConvert(object ignored)
        {
            return lempty(T_CONVERT.singleton);
        }

        public static object is_digit(object fmt, object ch)
        {
            int c = (int)ch;
            if (c >= '0' && c <= '9')
            {
                return True.singleton;
            }
            return null;
        }

        public static object is_float_marker(object fmt, object ch)
        {
            int c = (int)ch;
            if (c == 'E' || c == 'e')
            {
                return True.singleton;
            }
            return null;
        }

        public static object is_sign(object fmt, object ch)
        {
            int c = (int)ch;
            if (c == '+' || c == '-')
            {
                return True.singleton;
            }
            return null;
        }

        /// <summary>
        /// Matches lexer once, then any number of further times. The value is the end position from
        /// lexZeroOrMore, not the first match's value. It fails only if the first match fails.
        /// </summary>
        public static object lexOneOrMore(object lexer)
        {
            return lBind(lexer, Function.closure<object>(oneOrMoreRestDelegate, lexer, 2));
        }

        public static object oneOrMoreRest(object lexer, object ignored)
        {
            return lexZeroOrMore(lexer);
        }

        /// <summary>
        /// Runs lexer and applies fn to its value without consuming more input; fn is a Function of
        /// one argument.
        /// </summary>
        public static object lbuild(object lexer, object fn)
        {
            return lBind(lexer, Function.closure<object>(buildDelegate, fn, 2));
        }

        public static object buildStep(object fn, object value)
        {
            return lempty(((Function)fn).Call_1<object, object>(value));
        }

        /// <summary>
        /// Never fails: a match gives Just(value), and no match gives a successful null with the
        /// state unchanged.
        /// </summary>
        public static object lMaybe(object lexer)
        {
            return lAlt(lbuild(lexer, makeJustFn), lempty(null));
        }

        public static object makeJust(object value)
        {
            return new Just(value);
        }

        /// <summary>
        /// Exponent part: optional whitespace, 'e' or 'E', optional whitespace, an optional '+' or
        /// '-', optional whitespace, then at least one digit. The value is the position after the
        /// digits. Because whitespace is allowed at each gap, "1 e + 3" is matched as one float,
        /// and makeFloat passes that text through RemoveWhite.
        /// </summary>
        public static object lexEFloat(object fmt)
        {
            return lBind(gobble_whitespace(fmt), Function.closure<object>(floatMarkerDelegate, fmt, 2));
        }

        public static object floatMarker(object fmt, object ignored)
        {
            return lBind(lexIf(((Function)is_float_marker_fn).Call_1<object, object>(fmt)), Function.closure<object>(afterMarkerDelegate, fmt, 2));
        }

        public static object afterMarker(object fmt, object ignored)
        {
            return lBind(gobble_whitespace(fmt), Function.closure<object>(exponentSignDelegate, fmt, 2));
        }

        /// <summary>
        /// lMaybe makes the sign optional; afterSign ignores its value, whether Just or null.
        /// </summary>
        public static object exponentSign(object fmt, object ignored)
        {
            return lBind(lMaybe(lexIf(((Function)is_sign_fn).Call_1<object, object>(fmt))), Function.closure<object>(afterSignDelegate, fmt, 2));
        }

        public static object afterSign(object fmt, object ignored)
        {
            return lBind(gobble_whitespace(fmt), Function.closure<object>(exponentDigitsDelegate, fmt, 2));
        }

        public static object exponentDigits(object fmt, object ignored)
        {
            return lexOneOrMore(lexIf(((Function)is_digit_fn).Call_1<object, object>(fmt)));
        }

        public static object is_dot(object fmt, object ch)
        {
            if ((int)ch == '.')
            {
                return True.singleton;
            }
            return null;
        }

        /// <summary>
        /// Float that starts with a dot: '.', at least one digit, then an optional exponent. So
        /// ".2" and ".2e3" match, while ".e3" fails because no digit follows the dot.
        /// </summary>
        public static object lexFloatTailAfterNoDigits(object fmt)
        {
            return lBind(lexIf(((Function)is_dot_fn).Call_1<object, object>(fmt)), Function.closure<object>(afterDotNoDigitsDelegate, fmt, 2));
        }

        public static object afterDotNoDigits(object fmt, object ignored)
        {
            return lBind(lexOneOrMore(lexIf(((Function)is_digit_fn).Call_1<object, object>(fmt))), Function.closure<object>(optionalExponentDelegate, fmt, 2));
        }

        /// <summary>
        /// pos is the position after the fraction digits. If no exponent follows, lempty(pos)
        /// succeeds without consuming, so the fraction alone is accepted.
        /// </summary>
        public static object optionalExponent(object fmt, object pos)
        {
            return lBind(lAlt(lexEFloat(fmt), lempty(pos)), returnLexedFn);
        }

        public static object returnLexed(object value)
        {
            return lempty(value);
        }

        /// <summary>
        /// Mathcad accepts a dot with zero digits after it, so "2." is a float there. Other formats
        /// need at least one digit after the dot, so for MuPad "2." is not a float (test 23), and
        /// in lexTok the integer lexers then match "2".
        /// </summary>
        public static object lexDotDigits(object fmt)
        {
            if (fmt is Mathcad)
            {
                return lBind(lexIf(((Function)is_dot_fn).Call_1<object, object>(Mathcad.singleton)), mathcadFractionFn);
            }
            return lBind(lexIf(((Function)is_dot_fn).Call_1<object, object>(fmt)), Function.closure<object>(fractionDigitsDelegate, fmt, 2));
        }

        public static object mathcadFraction(object ignored)
        {
            return lexZeroOrMore(lexIf(((Function)is_digit_fn).Call_1<object, object>(Mathcad.singleton)));
        }

        public static object fractionDigits(object fmt, object ignored)
        {
            return lexOneOrMore(lexIf(((Function)is_digit_fn).Call_1<object, object>(fmt)));
        }

        /// <summary>
        /// Captures the span of input a lexer consumes: it records the position, runs the lexer,
        /// records the position again and yields {start, end}. The inner lexer's own value is
        /// dropped. Example: on "123x", with lexOneOrMore of digits, the pair is {0, 3}.
        /// </summary>
        public static object getMatch(object lexer)
        {
            return lBind(getPos, Function.closure<object>(matchStartDelegate, lexer, 2));
        }

        public static object matchStart(object lexer, object start)
        {
            return lBind(lexer, Function.closure<object>(matchEndDelegate, start, 2));
        }

        public static object matchEnd(object start, object ignored)
        {
            return lBind(getPos, Function.closure<object>(matchPairDelegate, start, 2));
        }

        public static object matchPair(object start, object end)
        {
            return lempty(new object[] { start, end });
        }

        /// <summary>
        /// Yields the {start, end} span of one or more characters that predicate accepts; fails if
        /// the first character is rejected.
        /// </summary>
        public static object oneOrMoreWhile(object predicate)
        {
            return getMatch(lexOneOrMore(lexIf(predicate)));
        }

        /// <summary>
        /// A dot followed by an exponent, with or without fraction digits between them, which
        /// covers "1.2e3" and "1.e3". It fails when no exponent follows, as on "1.2".
        /// </summary>
        public static object lexDotEFloat(object fmt)
        {
            return lBind(lexIf(((Function)is_dot_fn).Call_1<object, object>(fmt)), Function.closure<object>(afterDotEFloatDelegate, fmt, 2));
        }

        /// <summary>
        /// The first branch needs digits and then an exponent. If it fails, the second branch
        /// retries from just after the dot with an exponent only. Either way the value is the final
        /// position, obtained through getPosAfter.
        /// </summary>
        public static object afterDotEFloat(object fmt, object ignored)
        {
            object digits = ((Function)lexOneOrMoreWhile).Call_1<object, object>(((Function)is_digit_fn).Call_1<object, object>(fmt));
            return lBind(lAlt(lBind(digits, Function.closure<object>(eFloatAfterDigitsDelegate, fmt, 2)), lexEFloat(fmt)), getPosAfterFn);
        }

        public static object eFloatAfterDigits(object fmt, object ignored)
        {
            return lexEFloat(fmt);
        }

        public static object getPosAfter(object ignored)
        {
            return getPos;
        }

        /// <summary>
        /// Tried after the integer digits. The dot-plus-exponent form comes first because lAlt
        /// keeps the first success: if lexDotDigits came first, "1.2e3" would stop after "1.2" and
        /// leave "e3". A run of digits with no dot and no exponent fails here, so "12" is not a
        /// float and is left to the integer lexers.
        /// </summary>
        public static object lexFloatTailAfterDigits(object fmt)
        {
            return lAlt(lexDotEFloat(fmt), lAlt(lexDotDigits(fmt), lexEFloat(fmt)));
        }

        /// <summary>
        /// Either digits followed by a required tail, or a float that starts with a dot. Trace for
        /// "1.2": the digits give {0, 1}, then lexDotEFloat reads ".2", finds no exponent and
        /// fails; lexDotDigits then matches ".2", ending at 3.
        /// </summary>
        public static object lexFloatAlternatives(object fmt)
        {
            object digits = ((Function)lexOneOrMoreWhile).Call_1<object, object>(((Function)is_digit_fn).Call_1<object, object>(fmt));
            return lAlt(lBind(digits, Function.closure<object>(tailAfterDigitsDelegate, fmt, 2)), lexFloatTailAfterNoDigits(fmt));
        }

        public static object tailAfterDigits(object fmt, object ignored)
        {
            return lexFloatTailAfterDigits(fmt);
        }

        /// <summary>
        /// Substring from start up to, but not including, end; end - start is its length. So {0, 3}
        /// on "1.2e3" gives "1.2".
        /// </summary>
        public static object substr(object text, object start, object end)
        {
            int from = (int)start;
            int length = (int)MplPrelude.values.SubtractInts(end, start);
            return ((string)text).Substring(from, length);
        }

        /// <summary>
        /// Turns a {start, end} pair into a lexer that consumes nothing and yields that slice of
        /// the input text. The pair must refer to the text of the state the lexer later runs on.
        /// That holds here, because the lexer is used right after getMatch or idRange on the same
        /// input.
        /// </summary>
        public static object lexPairToString(object pair)
        {
            object[] range = (object[])pair;
            object[] captured = new object[] { range[0], range[1] };
            return Function.closure<object[]>(pairToStringDelegate, captured, 2);
        }

        /// <summary>
        /// The next state is a fresh LexState with the same position, length and text, so the
        /// position does not move.
        /// </summary>
        public static object pairToStringStep(object[] captured, object state)
        {
            LexState lexState = (LexState)state;
            return new LexResult(new LexState(lexState.Field1, lexState.Field2, lexState.Field3), substr(lexState.Field3, captured[0], captured[1]));
        }

        /// <summary>
        /// Captures the text of a float match and converts it. Trace for "1.2e3":
        /// lexFloatAlternatives consumes all five characters, getMatch yields {0, 5}, and
        /// floatMatch builds a Float from "1.2e3".
        /// </summary>
        public static object lexFloat(object fmt)
        {
            return lBind(getMatch(lexFloatAlternatives(fmt)), floatMatchFn);
        }

        public static object floatMatch(object pair)
        {
            return lBind(lexPairToString(pair), makeFloatFn);
        }

        /// <summary>
        /// The matched text may contain whitespace that lexEFloat accepted, as in "1 e3". It passes
        /// through RemoveWhite before the Float is built.
        /// </summary>
        public static object makeFloat(object text)
        {
            return lempty(new Float(utl_mgd.Str.RemoveWhite((string)text)));
        }

        /// <summary>
        /// Matches one or more characters that predicate accepts and returns them as text.
        /// </summary>
        public static object lexWhileToString(object predicate)
        {
            return lBind(((Function)lexOneOrMoreWhile).Call_1<object, object>(predicate), lexPairToString_fn);
        }

        /// <summary>
        /// Integer of any length: the digit text is kept as a string inside BigITok, so any number
        /// of digits is accepted. In lexTok and lexNumTok this lexer comes after lexSmallInt, so it
        /// is reached when lexSmallInt fails, as it does for values beyond the int range.
        /// </summary>
        public static object lexInt(object fmt)
        {
            return lBind(lexWhileToString(((Function)is_digit_fn).Call_1<object, object>(fmt)), makeBigIntFn);
        }

        public static object makeBigInt(object text)
        {
            return lempty(new BigITok(text));
        }

        /// <summary>
        /// Lexer that consumes nothing and yields the character code at the current position plus
        /// offset. The closure arity 4 counts the captured offset and the position, length and text
        /// that runOnState passes.
        /// </summary>
        public static object getChar(object offset)
        {
            int delta = (int)offset;
            return lDoState(Function.closure<int>(charAtOffsetDelegate, delta, 4));
        }

        /// <summary>
        /// Indexes the text directly, so pos + offset must lie inside it. lexDigit uses offset -1
        /// only after a character has been consumed, so the index is at least 0.
        /// </summary>
        public static object charAtOffset(int offset, object pos, object length, object text)
        {
            return (int)((string)text)[(int)pos + offset];
        }

        /// <summary>
        /// Lexes one digit as its numeric value. lexIf consumes the digit and yields the next
        /// position, previousChar reads the digit at position - 1, and digitValue subtracts '0'.
        /// Example: "5" gives 53 - 48 = 5.
        /// </summary>
        public static object lexDigit(object fmt)
        {
            return lbuild(lBind(lexIf(((Function)is_digit_fn).Call_1<object, object>(fmt)), previousCharFn), digitValueFn);
        }

        public static object previousChar(object ignored)
        {
            return getChar(negative_one);
        }

        public static object digitValue(object ch)
        {
            return MplPrelude.values.SubtractInts(ch, ascii_zero);
        }

        /// <summary>
        /// Lexes a run of digits into an ITok as long as the value fits in an int, and fails
        /// otherwise so that lexInt can take the number. Trace for "123": the first digit gives 1,
        /// then 12, then 123. At the end of the digits, lempty yields Just(ITok(123)), and
        /// fromMaybe unwraps it.
        /// </summary>
        public static object lexSmallInt(object fmt)
        {
            return lBind(lexDigit(fmt), Function.closure<object>(smallIntStartDelegate, fmt, 2));
        }

        /// <summary>
        /// Tries another digit. If there is none, it succeeds with Just(ITok(value)) at the current
        /// position. The captured array holds fmt at index 0 and the running value at index 1.
        /// </summary>
        public static object smallIntAccumulate(object fmt, int value)
        {
            object[] captured = new object[] { fmt, value };
            return lAlt(lBind(lexDigit(fmt), Function.closure<object[]>(accumulateDigitDelegate, captured, 2)), lempty(new Just(new ITok(value))));
        }

        public static object accumulateDigit(object[] captured, object digit)
        {
            int d = (int)digit;
            int value = (int)captured[1];
            // Guards against int overflow before computing 10 * value + d. Any value below
            // 214748364 can take any digit, and 214748364 itself can take only 0 to 7, giving at
            // most 2147483647. Example: "2147483648" reaches 214748364 with d = 8, so the guard
            // fails.
            if (value < 214748364 || (value == 214748364 && d < 8))
            {
                return smallIntAccumulate(captured[0], 10 * value + d);
            }
            // This is a successful lexer with a null value, so the enclosing lAlt does not try its
            // second branch. fromMaybe then turns the null into lFail, so the whole small-int
            // lexer fails and lexInt handles the number.
            return lempty(null);
        }

        public static object smallIntStart(object fmt, object digit)
        {
            int first = (int)digit;
            return lBind(smallIntAccumulate(fmt, first), fromMaybeFn);
        }

        /// <summary>
        /// null means the number overflowed; a Just holds the ITok built at the end of the digits.
        /// </summary>
        public static object fromMaybe(object maybe)
        {
            if (maybe == null)
            {
                return lFail;
            }
            return lempty(((Just)maybe).Field1);
        }

        /// <summary>
        /// Converts a string into a Cons list of character codes; an empty string gives null.
        /// charListFrom recurses once per character.
        /// </summary>
        public static object stringToCharList(object text)
        {
            int length = ((string)text).Length;
            object[] captured = new object[] { length, text };
            return charListFrom(captured, 0);
        }

        public static object charListFrom(object[] captured, int index)
        {
            if (index == (int)captured[0])
            {
                return null;
            }
            return new Cons((int)((string)captured[1])[index], charListFrom(captured, index + 1));
        }

        /// <summary>
        /// Matches the codes one after another and yields the position after the last. An empty
        /// list matches nothing and succeeds with the current position.
        /// </summary>
        public static object lexCharList(object chars)
        {
            if (chars == null)
            {
                return getPos;
            }
            Cons list = (Cons)chars;
            return lBind(((Function)lexChar).Call_1<object, object>(list.Field1), Function.closure<object>(charListRestDelegate, list.Field2, 2));
        }

        public static object charListRest(object rest, object ignored)
        {
            return lexCharList(rest);
        }

        /// <summary>
        /// Lexer for an exact literal. It fails, giving back all input, if any character differs or
        /// the input ends early.
        /// </summary>
        public static object matchString(object text)
        {
            return lexCharList(stringToCharList(text));
        }

        /// <summary>
        /// Never fails: the value is True if lexer matched, or null with nothing consumed.
        /// </summary>
        public static object lexMaybe(object lexer)
        {
            return lAlt(lBind(lexer, presentFn), lempty(null));
        }

        public static object present(object ignored)
        {
            return lempty(True.singleton);
        }

        /// <summary>
        /// Suffix of a labeled identifier: an optional "_0wild" followed by a required "_0labeled".
        /// The value is True when "_0wild" was present and null otherwise; fmt is not used.
        /// </summary>
        public static object lexWild(object fmt)
        {
            return lBind(lexMaybe(((Function)lexMatchString).Call_1<object, object>("_0wild")), afterWildFn);
        }

        public static object afterWild(object wild)
        {
            return lBind(((Function)lexMatchString).Call_1<object, object>("_0labeled"), Function.closure<object>(keepWildDelegate, wild, 2));
        }

        public static object keepWild(object wild, object ignored)
        {
            return lempty(wild);
        }

        public static object underscoreAfterBang(object ignored)
        {
            return lexUnderscore;
        }

        public static object secondUnderscore(object ignored)
        {
            return lexUnderscore;
        }

        /// <summary>
        /// Builds a predicate that accepts a code when predicate accepts it and the code differs
        /// from excluded. The mangled-identifier lexers use it with '_', so that a single
        /// underscore is not taken as a name character.
        /// </summary>
        public static object and_not(object excluded, object predicate)
        {
            object[] captured = new object[] { excluded, predicate };
            return Function.closure<object[]>(andNotDelegate, captured, 2);
        }

        public static object andNotStep(object[] captured, object ch)
        {
            if (((Function)captured[1]).Call_1<object, object>(ch) != null)
            {
                return MplPrelude.values.@not(MplPrelude.values.IsEqual(ch, captured[0]));
            }
            return null;
        }

        /// <summary>
        /// Identifier start shared by every format: ASCII letters, '_', and any code above 127.
        /// </summary>
        public static object common_id_start(int ch)
        {
            if (ch >= 'A' && ch <= 'Z')
            {
                return True.singleton;
            }
            if (ch >= 'a' && ch <= 'z')
            {
                return True.singleton;
            }
            if (ch == '_')
            {
                return True.singleton;
            }
            if (ch > 127)
            {
                return True.singleton;
            }
            return null;
        }

        /// <summary>
        /// Axiom also allows '%' at the start. is_id_char adds the digits 0 to 9 to this set.
        /// </summary>
        public static object is_id_start(object fmt, object ch)
        {
            int c = (int)ch;
            if (fmt is Axiom && c == '%')
            {
                return True.singleton;
            }
            return common_id_start(c);
        }

        public static object is_id_char(object fmt, object ch)
        {
            if (is_id_start(fmt, ch) != null)
            {
                return True.singleton;
            }
            return is_digit(fmt, ch);
        }

        public static object getMatchedString(object lexer)
        {
            return lBind(getMatch(lexer), lexPairToString_fn);
        }

        /// <summary>
        /// The one-character path excludes a single '_', so underscores appear only in pairs: "__"
        /// for MuPad and "!_" for Axiom. A lone '_' therefore ends the identifier, which is where
        /// the "_1" label delimiter and the "_0" suffixes are found. The matched text is then
        /// unmangled. Mathcad names are not mangled, so for Mathcad this lexer always fails. Other
        /// formats throw.
        /// </summary>
        public static object lexMangledId(object fmt)
        {
            // Trace for Axiom "a!_b_1c": 'a' starts the name, "!_" is taken as a pair, 'b'
            // follows, and the lone '_' before '1' stops the match. "a!_b" then goes to
            // axiomUnmangle.
            if (fmt is Axiom)
            {
                return lbuild(getMatchedString(lBind(lAlt(lex_bang_underscore, lexIf(and_not(underscore, ((Function)is_id_start_fn).Call_1<object, object>(Axiom.singleton)))), axiomIdRestFn)), axiomUnmangleFn);
            }
            if (fmt is MuPad)
            {
                // Trace for MuPad "x__y_1a": "x__y" is matched and passed to muPadUnmangle, and
                // lexing stops at "_1".
                return lbuild(getMatchedString(lBind(lAlt(lex_two_underscores, lexIf(and_not(underscore, ((Function)is_id_start_fn).Call_1<object, object>(MuPad.singleton)))), muPadIdRestFn)), muPadUnmangleFn);
            }
            if (fmt is Mathcad)
            {
                return lFail;
            }
            throw new AppException("pattern match exception");
        }

        /// <summary>
        /// Each step tries the "__" pair first, then a single name character other than '_'.
        /// </summary>
        public static object muPadIdRest(object ignored)
        {
            return lexZeroOrMore(lAlt(lex_two_underscores, lexIf(and_not(underscore, ((Function)is_id_char_fn).Call_1<object, object>(MuPad.singleton)))));
        }

        public static object muPadUnmangle(object text)
        {
            return EfiSymbolicsMap.values.unmangle_hex(Efi.LabelUtils.UnmangleLabeledFromMupad((string)text));
        }

        public static object axiomIdRest(object ignored)
        {
            return lexZeroOrMore(lAlt(lex_bang_underscore, lexIf(and_not(underscore, ((Function)is_id_char_fn).Call_1<object, object>(Axiom.singleton)))));
        }

        public static object axiomUnmangle(object text)
        {
            return EfiSymbolicsMap.values.unmangle_hex(Efi.LabelUtils.UnmangleLabeledFromAxiom((string)text));
        }

        /// <summary>
        /// Repetition that collects values: runs lexer until it fails and yields the values as a
        /// Cons list in input order. It never fails; with no match, the list is null and the state
        /// is unchanged. The loop closure has arity 3: the captured lexer, the list so far and the
        /// state.
        /// </summary>
        public static object lexList(object lexer)
        {
            object loop = Function.closure<object>(listLoopDelegate, lexer, 3);
            return Function.closure<object>(listStepDelegate, loop, 2);
        }

        /// <summary>
        /// Prepends each value and recurses on the new state, so the list is built in reverse. When
        /// the lexer fails, it returns {collected, state}, where state is the one before the failed
        /// attempt.
        /// </summary>
        public static object listLoop(object lexer, object collected, object state)
        {
            object result = ((Function)lexer).Call_1<object, object>(state);
            if (result != null)
            {
                LexResult lexed = (LexResult)result;
                return listLoop(lexer, new Cons(lexed.Field2, collected), lexed.Field1);
            }
            return new object[] { collected, state };
        }

        public static object listStep(object loop, object state)
        {
            // Starts the loop with an empty list (null), then reverses the result to restore input
            // order.
            object[] collected = (object[])((Function)loop).Call_2<object, object, object>(null, state);
            return new LexResult(collected[1], ((Function)MplPrelude.values.reverse).Call_1<object, object>(collected[0]));
        }

        /// <summary>
        /// Matches zero or more labels, each being "_1" followed by a mangled identifier, then the
        /// wild suffix. The label names and the wild flag go to intern_labels, whose result becomes
        /// the value.
        /// </summary>
        public static object lexLabels(object fmt)
        {
            return lBind(lexList(lBind(lexLabelDelimiter, Function.closure<object>(labelIdDelegate, fmt, 2))), Function.closure<object>(labelsWildDelegate, fmt, 2));
        }

        public static object labelId(object fmt, object ignored)
        {
            return lexMangledId(fmt);
        }

        public static object labelsWild(object fmt, object labels)
        {
            return lBind(lexWild(fmt), Function.closure<object>(internLabelsDelegate, labels, 2));
        }

        public static object internLabels(object labels, object wild)
        {
            return lempty(VelriNix.values.intern_labels(MplPrelude.values.vector(labels), wild));
        }

        /// <summary>
        /// Axiom writes "!!" between the identifier and its labels. MuPad has no separator, so
        /// lempty(0) succeeds there without consuming. Mathcad never reaches this method, because
        /// lexMangledId fails for Mathcad first.
        /// </summary>
        public static object lexLabelsSeparator(object fmt)
        {
            if (fmt is Axiom)
            {
                return ((Function)lexMatchString).Call_1<object, object>("!!");
            }
            if (fmt is MuPad)
            {
                return lempty(0);
            }
            throw new AppException("pattern match exception");
        }

        /// <summary>
        /// Full labeled identifier: the mangled name, the format's separator, the labels and the
        /// "_0labeled" suffix, giving a LabeledId. Trace for MuPad "x_1a_0labeled": the name is
        /// "x", there is no separator, there is one label "a", and "_0wild" is absent. If any part
        /// is missing the whole lexer fails, and lAlt in lexTok retries the same input from its
        /// start.
        /// </summary>
        public static object lexLabeledId(object fmt)
        {
            return lBind(lexMangledId(fmt), Function.closure<object>(afterMangledIdDelegate, fmt, 2));
        }

        public static object afterMangledId(object fmt, object id)
        {
            // The array holds the id at index 0 and fmt at index 1, the order labelsAfterSeparator
            // reads them in.
            object[] captured = new object[] { id, fmt };
            return lBind(lexLabelsSeparator(fmt), Function.closure<object[]>(labelsAfterSeparatorDelegate, captured, 2));
        }

        public static object labelsAfterSeparator(object[] captured, object ignored)
        {
            return lBind(lexLabels(captured[1]), Function.closure<object>(makeLabeledIdDelegate, captured[0], 2));
        }

        public static object makeLabeledId(object id, object labels)
        {
            return lempty(new LabeledId(id, labels));
        }

        /// <summary>
        /// Axiom and MuPad names go through their EfiSymbolicsMap conversions; any other format
        /// returns the name as it is.
        /// </summary>
        public static object from_fmt(object fmt, object name)
        {
            if (fmt is Axiom)
            {
                return EfiSymbolicsMap.values.from_axiom(name);
            }
            if (fmt is MuPad)
            {
                return EfiSymbolicsMap.values.from_mupad(name);
            }
            return name;
        }

        /// <summary>
        /// Compares with Equals and returns True.singleton or null; left must not be null.
        /// </summary>
        public static object stringEqual(object left, object right)
        {
            if (!left.Equals(right))
            {
                return null;
            }
            return True.singleton;
        }

        /// <summary>
        /// The lowercase words "true" and "false" are checked before the map. Other names are
        /// looked up with blookup on tok_id_map, so the result is Just(token) or null.
        /// </summary>
        public static object to_tok(object name)
        {
            if (stringEqual(name, "true") != null)
            {
                return new Just(T_TRUE.singleton);
            }
            if (stringEqual(name, "false") != null)
            {
                return new Just(T_FALSE.singleton);
            }
            return Hashtable.values.blookup(tok_id_map, name);
        }

        /// <summary>
        /// Turns an identifier's text into a token, trying three paths in order. A name that
        /// strip_canonicalization_suffix accepts gives an Id, or a LabeledId when
        /// labels_in_symbolics allows labels. Otherwise, a name found in the keyword map gives its
        /// token. Otherwise, the hex-unmangled name gives a LabeledId when numeric_labels finds
        /// labels, or else a plain Id.
        /// </summary>
        public static object make_token(object fmt, object name)
        {
            object converted = from_fmt(fmt, name);
            // The suffix test uses the raw name, not the format-converted one.
            object stripped = EfiSymbolicsMap.values.strip_canonicalization_suffix(name);
            if (stripped != null)
            {
                Just strippedName = (Just)stripped;
                if (VelriNix.values.labels_in_symbolics(null) != null)
                {
                    object labels = EfiSymbolicsMap.values.canonicalize_labels(strippedName.Field1, EfiSymbolicsMap.values.wild_labels);
                    if (labels != null)
                    {
                        return new LabeledId(EfiSymbolicsMap.values.unmangle_hex(strippedName.Field1), ((Just)labels).Field1);
                    }
                    // If canonicalize_labels rejects the labels in the stripped name, the result
                    // is Raise with the "bad_syntax" message.
                    return Raise("bad_syntax");
                }
                return new Id(EfiSymbolicsMap.values.unmangle_hex(strippedName.Field1));
            }
            // The keyword lookup uses the converted name, before hex unmangling.
            object token = to_tok(converted);
            if (token != null)
            {
                return ((Just)token).Field1;
            }
            object unmangled = EfiSymbolicsMap.values.unmangle_hex(converted);
            object numeric = EfiSymbolicsMap.values.numeric_labels(unmangled);
            if (numeric != null)
            {
                return new LabeledId(unmangled, ((Just)numeric).Field1);
            }
            return new Id(unmangled);
        }

        /// <summary>
        /// Plain identifier: one start character, then any number of identifier characters. The
        /// value is a {start, end} pair ready for lexPairToString.
        /// </summary>
        public static object lexSimpleId(object fmt)
        {
            return lBind(lexIf(((Function)is_id_start_fn).Call_1<object, object>(fmt)), Function.closure<object>(idRestDelegate, fmt, 2));
        }

        public static object idRest(object fmt, object start)
        {
            return lBind(lexZeroOrMore(lexIf(((Function)is_id_char_fn).Call_1<object, object>(fmt))), Function.closure<object>(idRangeDelegate, start, 2));
        }

        /// <summary>
        /// start is the position after the first character, as lexIf yields it, so start - 1 is
        /// that character's index. Example: "adf_d" lexed from 0 gives start 1 and end 5, and the
        /// pair {0, 5} covers the whole name.
        /// </summary>
        public static object idRange(object start, object end)
        {
            return lempty(new object[] { MplPrelude.values.SubtractInts(start, 1), end });
        }

        /// <summary>
        /// Axiom, MuPad and Mathcad are accepted; any other format throws when the lexer is built.
        /// </summary>
        public static object lexId(object fmt)
        {
            if (fmt is Axiom)
            {
                return lBind(lexSimpleId(Axiom.singleton), axiomIdTailFn);
            }
            if (fmt is MuPad)
            {
                return lBind(lexSimpleId(MuPad.singleton), muPadIdTailFn);
            }
            if (fmt is Mathcad)
            {
                return lBind(lexSimpleId(Mathcad.singleton), mathcadIdTailFn);
            }
            throw new AppException("pattern match exception");
        }

        /// <summary>
        /// MuPad may qualify a name with "::". If "::" and a second identifier follow, the token is
        /// made from the second name only. Otherwise the alternative backs up to the end of the
        /// first name and tokenizes that name alone. Example: "a::b" yields the token for "b".
        /// </summary>
        public static object muPadIdTail(object range)
        {
            return lAlt(lBind(((Function)lexMatchString).Call_1<object, object>("::"), afterColonsFn), lBind(lexPairToString(range), muPadTokenFn));
        }

        public static object afterColons(object ignored)
        {
            return lBind(lexSimpleId(MuPad.singleton), qualifiedStringFn);
        }

        public static object qualifiedString(object range)
        {
            return lBind(lexPairToString(range), qualifiedMuPadTokenFn);
        }

        public static object qualifiedMuPadToken(object name)
        {
            return lempty(make_token(MuPad.singleton, name));
        }

        public static object muPadToken(object name)
        {
            return lempty(make_token(MuPad.singleton, name));
        }

        public static object axiomIdTail(object range)
        {
            return lBind(lexPairToString(range), axiomTokenFn);
        }

        public static object axiomToken(object name)
        {
            return lempty(make_token(Axiom.singleton, name));
        }

        /// <summary>
        /// Mathcad names, like Axiom names, go straight to make_token, which keeps them unchanged.
        /// </summary>
        public static object mathcadIdTail(object range)
        {
            return lBind(lexPairToString(range), mathcadTokenFn);
        }

        public static object mathcadToken(object name)
        {
            return lempty(make_token(Mathcad.singleton, name));
        }

        public static object negate(object predicate)
        {
            return Function.closure<object>(negateDelegate, predicate, 2);
        }

        public static object negateStep(object predicate, object ch)
        {
            return MplPrelude.values.@not(((Function)predicate).Call_1<object, object>(ch));
        }

        public static object zeroOrMoreWhile(object predicate)
        {
            return getMatch(lexZeroOrMore(lexIf(predicate)));
        }

        /// <summary>
        /// Quoted string: the opening quote, any run of characters other than that quote, then the
        /// closing quote. There are no escapes, so the content cannot contain the quote character.
        /// The STok holds the text between the quotes; for "dskjflksdA" in double quotes, the span
        /// is {1, 11}. A missing closing quote fails the whole lexer.
        /// </summary>
        public static object lexStringQuoted(object fmt, object quote)
        {
            return lBind(((Function)lexChar).Call_1<object, object>(quote), Function.closure<object>(quotedContentDelegate, quote, 2));
        }

        public static object quotedContent(object quote, object ignored)
        {
            // zeroOrMoreWhile yields the {start, end} span of the content, which may be empty, and
            // closingQuote carries that span past the closing quote.
            object content = ((Function)lexZeroOrMoreWhile).Call_1<object, object>(negate(((Function)is_char_fn).Call_1<object, object>(quote)));
            return lBind(content, Function.closure<object>(closingQuoteDelegate, quote, 2));
        }

        public static object closingQuote(object quote, object range)
        {
            return lBind(((Function)lexChar).Call_1<object, object>(quote), Function.closure<object>(quotedToStringDelegate, range, 2));
        }

        public static object quotedToString(object range, object ignored)
        {
            return lBind(lexPairToString(range), makeStringFn);
        }

        public static object makeString(object text)
        {
            return lempty(new STok(text));
        }

        /// <summary>
        /// Double quotes are tried first, then single quotes; in either case the STok text excludes
        /// the quotes.
        /// </summary>
        public static object lexString(object fmt)
        {
            return lAlt(lexStringQuoted(fmt, _quote), lexStringQuoted(fmt, _squote));
        }

        /// <summary>
        /// Folds a list of lexers into nested lAlt calls, so they are tried in list order; an empty
        /// list gives lFail.
        /// </summary>
        public static object lexFirst(object lexers)
        {
            if (lexers != null)
            {
                Cons list = (Cons)lexers;
                return lAlt(list.Field1, lexFirst(list.Field2));
            }
            return lFail;
        }

        /// <summary>
        /// Ordered choice: the first lexer that succeeds wins, and there is no longest-match rule.
        /// The labeled form must come before lexId, because '_' and digits are identifier
        /// characters and lexId alone would take "x_1a_0labeled" as one name. Strings come before
        /// lexOp, so a matched pair of quotes becomes an STok, while an unmatched MuPad single
        /// quote still falls through to the T_XD operator. Float must come before both integer
        /// lexers, which would otherwise stop at the dot or the exponent. All seven lexers are
        /// built eagerly, so only Axiom, MuPad and Mathcad are accepted. For any other format,
        /// lexLabeledId and lexId throw "pattern match exception" here, when the lexer is built
        /// rather than when it runs.
        /// </summary>
        public static object lexTok(object fmt)
        {
            return lexFirst(new Cons(lexLabeledId(fmt), new Cons(lexId(fmt), new Cons(lexString(fmt), new Cons(lexFloat(fmt), new Cons(lexSmallInt(fmt), new Cons(lexInt(fmt), new Cons(lexOp(fmt), null))))))));
        }

        /// <summary>
        /// Tokenizes a sequence: each element skips whitespace, lexes one token and skips the
        /// whitespace after it, and lexList collects the tokens. Because lexOp takes any remaining
        /// character, an element fails only when nothing but whitespace is left, unless an earlier
        /// alternative raises. lexList never fails, so callers that need the whole input consumed
        /// use lexAll.
        /// </summary>
        public static object standardLexer(object fmt)
        {
            return lexList(skipWhiteAround(fmt, lexTok(fmt)));
        }

        /// <summary>
        /// Built-in checks: cases 1 to 21, 24 and 25 expect success, and cases 22 and 23 expect
        /// failure. Only lexFromString is used, so a success means some prefix of the text was
        /// lexed, not necessarily the whole text.
        /// </summary>
        public static object test(int number)
        {
            switch (number)
            {
                case 1:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexString(MuPad.singleton), "\"dskjflksdA\"");
                case 2:
                    return ((Function)testSuccess).Call_2<object, object, object>(((Function)lexChar).Call_1<object, object>((int)'A'), "A");
                case 3:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexZeroOrMore(((Function)lexChar).Call_1<object, object>((int)'A')), "AAAA");
                case 4:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexWhileToString(negate(((Function)is_char_fn).Call_1<object, object>(_quote))), "dksdA");
                case 5:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexId(MuPad.singleton), "adf_d");
                case 6:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexTok(MuPad.singleton), "a");
                case 7:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexTok(MuPad.singleton), "+");
                case 8:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexList(lexAnyChar), "+++-+");
                case 9:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexInt(MuPad.singleton), "1234");
                case 10:
                    return ((Function)testSuccess).Call_2<object, object, object>(standardLexer(MuPad.singleton), "+++-+");
                case 11:
                    return ((Function)testSuccess).Call_2<object, object, object>(standardLexer(MuPad.singleton), "(a+c)-c");
                case 12:
                    return ((Function)testSuccess).Call_2<object, object, object>(standardLexer(MuPad.singleton), "(a +c) - c");
                case 13:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexFloat(MuPad.singleton), "1.2");
                case 14:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexFloat(MuPad.singleton), "1.2e3");
                case 15:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexFloat(MuPad.singleton), "1e3");
                case 16:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexFloat(MuPad.singleton), "1e+3");
                case 17:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexFloat(MuPad.singleton), "1.e3");
                case 18:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexFloat(MuPad.singleton), "1.e+3");
                case 19:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexFloat(MuPad.singleton), "1e-3");
                case 20:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexFloat(MuPad.singleton), ".2");
                case 21:
                    return ((Function)testSuccess).Call_2<object, object, object>(lexFloat(MuPad.singleton), ".2e3");
                case 22:
                    // ".e3" fails because lexFloatTailAfterNoDigits needs a digit after the dot.
                    // "2." fails because MuPad needs a digit after the dot, and lexFloat needs a
                    // dot or an exponent after the first digits.
                    return ((Function)testFailure).Call_2<object, object, object>(lexFloat(MuPad.singleton), ".e3");
                case 23:
                    return ((Function)testFailure).Call_2<object, object, object>(lexFloat(MuPad.singleton), "2.");
                case 24:
                    return ((Function)testSuccess).Call_2<object, object, object>(standardLexer(MuPad.singleton), "proc(mc_x, mc_y) begin                                             eval(op_add(mc_x, mc_y))                                           end_proc");
                case 25:
                    return ((Function)testSuccess).Call_2<object, object, object>(standardLexer(Axiom.singleton), "Compiling function op_add with type (PositiveInteger,PositiveInteger                         ) -> PositiveInteger                          Compiling function keyword_axiomTagged with type (NonNegativeInteger                         ,PositiveInteger) -> PositiveInteger                          (3)  2013     Type: PositiveInteger");
                default:
                    throw new AppException("pattern match exception");
            }
        }

        /// <summary>
        /// Runs the tests numbered from through to - 1 and builds a list of their result messages
        /// in order. A null flag calls Raise with a message holding the test number and the outcome
        /// text, and the tests after it are not run.
        /// </summary>
        public static object run_tests(int from, int to)
        {
            if (from < to)
            {
                object[] outcome = (object[])test(from);
                if (outcome[1] != null)
                {
                    return new Cons(outcome[0], run_tests(from + 1, to));
                }
                return Raise((string)strcat_l(new Cons("lexer failed integrity check! ", new Cons("test ", new Cons(from.ToString(), new Cons(" gave unexpected result: ", new Cons(outcome[0], null)))))));
            }
            return null;
        }

        /// <summary>
        /// Characters left to read: length minus position, which is 0 when the whole text has been
        /// consumed.
        /// </summary>
        public static object lex_chars_remaining(object state)
        {
            LexState lexState = (LexState)state;
            return MplPrelude.values.SubtractInts(lexState.Field2, lexState.Field1);
        }

        /// <summary>
        /// Wraps a lexer so that it succeeds only when it ends exactly at the end of the input. A
        /// success that leaves characters unread gives null.
        /// </summary>
        public static object lexAll(object lexer)
        {
            return Function.closure<object>(lexAllDelegate, lexer, 2);
        }

        public static object lexAllStep(object lexer, object state)
        {
            object result = ((Function)lexer).Call_1<object, object>(state);
            if (result != null)
            {
                LexResult lexed = (LexResult)result;
                if (MplPrelude.values.IsEqual(lex_chars_remaining(lexed.Field1), 0) != null)
                {
                    return new LexResult(lexed.Field1, lexed.Field2);
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Returns only the value; input that is not fully consumed goes to Raise("bad_syntax").
        /// Examples with standardLexer for MuPad: "" gives an empty token list, and "a +1" gives
        /// three tokens. Whitespace-only text leaves its characters unread and ends in Raise.
        /// </summary>
        public static object lexAllFromString(object lexer, object text)
        {
            object result = lexFromString(lexAll(lexer), text);
            if (result != null)
            {
                return ((LexResult)result).Field2;
            }
            return Raise("bad_syntax");
        }

        /// <summary>
        /// Tokenizes an entire string in the given format and returns the token list.
        /// </summary>
        public static object lexAnyString(object fmt, object text)
        {
            return lexAllFromString(standardLexer(fmt), text);
        }

        /// <summary>
        /// Number lexer on its own, in the same order as lexTok: floats first, then integers in the
        /// int range, then integers of any length.
        /// </summary>
        public static object lexNumTok(object fmt)
        {
            return lexFirst(new Cons(lexFloat(fmt), new Cons(lexSmallInt(fmt), new Cons(lexInt(fmt), null))));
        }

        /// <summary>
        /// Inverse of the map lookup in to_tok: finds the name that tok_id_map pairs with token. A
        /// token not in the map ends in Raise("emission failure"). Lowercase "true" is not in the
        /// map, so T_TRUE gives back "TRUE".
        /// </summary>
        public static object from_token(object token)
        {
            object found = Hashtable.values.blookupInv(tok_id_map, token);
            if (found == null)
            {
                return Raise("emission failure");
            }
            return ((Just)found).Field1;
        }

        /// <summary>
        /// Looks up the hex-mangled form of name. If no token is mapped to it, the result is an Id
        /// holding the name exactly as given.
        /// </summary>
        public static object to_token(object name)
        {
            object found = to_tok(EfiSymbolicsMap.values.mangle_hex(name));
            if (found == null)
            {
                return new Id(name);
            }
            return ((Just)found).Field1;
        }

        /// <summary>
        /// Runs lexer and yields the position after it, discarding the lexer's value.
        /// </summary>
        public static object lexOne(object lexer)
        {
            return lBind(lexer, posAfterOneFn);
        }

        public static object posAfterOne(object ignored)
        {
            return getPos;
        }

        /// <summary>
        /// Creates every delegate and Function wrapper first, because Update and the tests it runs
        /// call through these fields. The arity passed to DelegateFunction.make matches each
        /// method's parameter count.
        /// </summary>
        static values()
        {
            test_expecting_fn = DelegateFunction.make(new F<object, object, object, object>(test_expecting), 3);
            nextCharFn = DelegateFunction.make(new F<object, object>(nextChar), 1);
            runOnStateDelegate = new F<object, object, object>(runOnState);
            statePosFn = DelegateFunction.make(new F<object, object, object, object>(statePos), 3);
            alwaysFailFn = DelegateFunction.make(new F<object, object>(alwaysFail), 1);
            bindDelegate = new F<object, object[], object>(bindStep);
            ifDelegate = new F<object, object, object>(ifStep);
            zeroOrMoreLoopDelegate = new F<object, object, object>(zeroOrMoreLoop);
            zeroOrMoreDelegate = new F<object, object, object>(zeroOrMoreStep);
            is_white_fn = DelegateFunction.make(new F<object, object, object>(is_white), 2);
            ignoreFirstDelegate = new F<object, object, object>(ignoreFirstStep);
            emptyDelegate = new F<object, object, object>(emptyStep);
            lempty_fn = DelegateFunction.make(new F<object, object>(lempty), 1);
            keepFirstDelegate = new F<object, object, object>(keepFirstStep);
            ignoreSecondDelegate = new F<object, object, object>(ignoreSecondStep);
            is_char_fn = DelegateFunction.make(new F<object, object, object>(is_char), 2);
            lexCharFn = DelegateFunction.make(new F<object, object>(lexCharImpl), 1);
            lexCharsRestDelegate = new F<object, object, object>(lexCharsRest);
            altDelegate = new F<object, object[], object>(altStep);
            opNeqFn = DelegateFunction.make(new F<object, object>(opNeq), 1);
            opDispSymFn = DelegateFunction.make(new F<object, object>(opDispSym), 1);
            opRangeFn = DelegateFunction.make(new F<object, object>(opRange), 1);
            opDefineFn = DelegateFunction.make(new F<object, object>(opDefine), 1);
            opAssignFn = DelegateFunction.make(new F<object, object>(opAssign), 1);
            opLtEqFn = DelegateFunction.make(new F<object, object>(opLtEq), 1);
            opGlobalFn = DelegateFunction.make(new F<object, object>(opGlobal), 1);
            opEqFn = DelegateFunction.make(new F<object, object>(opEq), 1);
            opGtEqFn = DelegateFunction.make(new F<object, object>(opGtEq), 1);
            opLookupMathcadDelegate = new F<object, object, object>(opLookupMathcad);
            opEquivFn = DelegateFunction.make(new F<object, object>(opEquiv), 1);
            opImpliesFn = DelegateFunction.make(new F<object, object>(opImplies), 1);
            opLtEqMuPadFn = DelegateFunction.make(new F<object, object>(opLtEqMuPad), 1);
            opGtEqMuPadFn = DelegateFunction.make(new F<object, object>(opGtEqMuPad), 1);
            opNeqMuPadFn = DelegateFunction.make(new F<object, object>(opNeqMuPad), 1);
            opFnestFn = DelegateFunction.make(new F<object, object>(opFnest), 1);
            opHullFn = DelegateFunction.make(new F<object, object>(opHull), 1);
            opRangeMuPadFn = DelegateFunction.make(new F<object, object>(opRangeMuPad), 1);
            opFactorial2Fn = DelegateFunction.make(new F<object, object>(opFactorial2), 1);
            opLookupMuPadDelegate = new F<object, object, object>(opLookupMuPad);
            opConvertFn = DelegateFunction.make(new F<object, object>(opConvert), 1);
            oneOrMoreRestDelegate = new F<object, object, object>(oneOrMoreRest);
            buildDelegate = new F<object, object, object>(buildStep);
            makeJustFn = DelegateFunction.make(new F<object, object>(makeJust), 1);
            is_digit_fn = DelegateFunction.make(new F<object, object, object>(is_digit), 2);
            exponentDigitsDelegate = new F<object, object, object>(exponentDigits);
            is_sign_fn = DelegateFunction.make(new F<object, object, object>(is_sign), 2);
            afterSignDelegate = new F<object, object, object>(afterSign);
            exponentSignDelegate = new F<object, object, object>(exponentSign);
            is_float_marker_fn = DelegateFunction.make(new F<object, object, object>(is_float_marker), 2);
            afterMarkerDelegate = new F<object, object, object>(afterMarker);
            floatMarkerDelegate = new F<object, object, object>(floatMarker);
            returnLexedFn = DelegateFunction.make(new F<object, object>(returnLexed), 1);
            optionalExponentDelegate = new F<object, object, object>(optionalExponent);
            is_dot_fn = DelegateFunction.make(new F<object, object, object>(is_dot), 2);
            afterDotNoDigitsDelegate = new F<object, object, object>(afterDotNoDigits);
            mathcadFractionFn = DelegateFunction.make(new F<object, object>(mathcadFraction), 1);
            fractionDigitsDelegate = new F<object, object, object>(fractionDigits);
            matchPairDelegate = new F<object, object, object>(matchPair);
            matchEndDelegate = new F<object, object, object>(matchEnd);
            matchStartDelegate = new F<object, object, object>(matchStart);
            oneOrMoreWhileFn = DelegateFunction.make(new F<object, object>(oneOrMoreWhile), 1);
            eFloatAfterDigitsDelegate = new F<object, object, object>(eFloatAfterDigits);
            getPosAfterFn = DelegateFunction.make(new F<object, object>(getPosAfter), 1);
            afterDotEFloatDelegate = new F<object, object, object>(afterDotEFloat);
            tailAfterDigitsDelegate = new F<object, object, object>(tailAfterDigits);
            pairToStringDelegate = new F<object, object[], object>(pairToStringStep);
            makeFloatFn = DelegateFunction.make(new F<object, object>(makeFloat), 1);
            floatMatchFn = DelegateFunction.make(new F<object, object>(floatMatch), 1);
            lexPairToString_fn = DelegateFunction.make(new F<object, object>(lexPairToString), 1);
            makeBigIntFn = DelegateFunction.make(new F<object, object>(makeBigInt), 1);
            charAtOffsetDelegate = new F<object, int, object, object, object>(charAtOffset);
            previousCharFn = DelegateFunction.make(new F<object, object>(previousChar), 1);
            digitValueFn = DelegateFunction.make(new F<object, object>(digitValue), 1);
            accumulateDigitDelegate = new F<object, object[], object>(accumulateDigit);
            fromMaybeFn = DelegateFunction.make(new F<object, object>(fromMaybe), 1);
            smallIntStartDelegate = new F<object, object, object>(smallIntStart);
            charListRestDelegate = new F<object, object, object>(charListRest);
            matchStringFn = DelegateFunction.make(new F<object, object>(matchString), 1);
            presentFn = DelegateFunction.make(new F<object, object>(present), 1);
            keepWildDelegate = new F<object, object, object>(keepWild);
            afterWildFn = DelegateFunction.make(new F<object, object>(afterWild), 1);
            underscoreAfterBangFn = DelegateFunction.make(new F<object, object>(underscoreAfterBang), 1);
            secondUnderscoreFn = DelegateFunction.make(new F<object, object>(secondUnderscore), 1);
            andNotDelegate = new F<object, object[], object>(andNotStep);
            is_id_char_fn = DelegateFunction.make(new F<object, object, object>(is_id_char), 2);
            is_id_start_fn = DelegateFunction.make(new F<object, object, object>(is_id_start), 2);
            muPadIdRestFn = DelegateFunction.make(new F<object, object>(muPadIdRest), 1);
            muPadUnmangleFn = DelegateFunction.make(new F<object, object>(muPadUnmangle), 1);
            axiomIdRestFn = DelegateFunction.make(new F<object, object>(axiomIdRest), 1);
            axiomUnmangleFn = DelegateFunction.make(new F<object, object>(axiomUnmangle), 1);
            listLoopDelegate = new F<object, object, object, object>(listLoop);
            listStepDelegate = new F<object, object, object>(listStep);
            internLabelsDelegate = new F<object, object, object>(internLabels);
            labelIdDelegate = new F<object, object, object>(labelId);
            labelsWildDelegate = new F<object, object, object>(labelsWild);
            makeLabeledIdDelegate = new F<object, object, object>(makeLabeledId);
            labelsAfterSeparatorDelegate = new F<object, object[], object>(labelsAfterSeparator);
            afterMangledIdDelegate = new F<object, object, object>(afterMangledId);
            idRangeDelegate = new F<object, object, object>(idRange);
            idRestDelegate = new F<object, object, object>(idRest);
            qualifiedMuPadTokenFn = DelegateFunction.make(new F<object, object>(qualifiedMuPadToken), 1);
            qualifiedStringFn = DelegateFunction.make(new F<object, object>(qualifiedString), 1);
            afterColonsFn = DelegateFunction.make(new F<object, object>(afterColons), 1);
            muPadTokenFn = DelegateFunction.make(new F<object, object>(muPadToken), 1);
            muPadIdTailFn = DelegateFunction.make(new F<object, object>(muPadIdTail), 1);
            axiomTokenFn = DelegateFunction.make(new F<object, object>(axiomToken), 1);
            axiomIdTailFn = DelegateFunction.make(new F<object, object>(axiomIdTail), 1);
            mathcadTokenFn = DelegateFunction.make(new F<object, object>(mathcadToken), 1);
            mathcadIdTailFn = DelegateFunction.make(new F<object, object>(mathcadIdTail), 1);
            negateDelegate = new F<object, object, object>(negateStep);
            zeroOrMoreWhileFn = DelegateFunction.make(new F<object, object>(zeroOrMoreWhile), 1);
            makeStringFn = DelegateFunction.make(new F<object, object>(makeString), 1);
            quotedToStringDelegate = new F<object, object, object>(quotedToString);
            closingQuoteDelegate = new F<object, object, object>(closingQuote);
            quotedContentDelegate = new F<object, object, object>(quotedContent);
            lexAllDelegate = new F<object, object, object>(lexAllStep);
            posAfterOneFn = DelegateFunction.make(new F<object, object>(posAfterOne), 1);
            // Must stay last, because Update reads fields assigned above, such as
            // test_expecting_fn, nextCharFn and statePosFn.
            Update();
        }
    }
}
