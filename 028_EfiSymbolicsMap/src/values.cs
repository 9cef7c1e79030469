/*
 * Translates symbol names between the program's mc_-style names and the names used on the axiom
 * and mupad sides, and attaches label information to names on the way. The static constructor
 * wraps the map lookups, convertLabeled, to_axiom and to_mupad as runtime Function objects, then
 * calls Update, which builds every map and finally binds labeledConverter to the two converters.
 * Name lookups pass a Cons list of maps to firstLookup, which tries them in order; lookupOrSame
 * unwraps a hit or hands the name back unchanged. convertLabeled decides per name, from VelriNix
 * flags and Efi label queries, whether to keep it with its numeric labels, mark it with a
 * _0canonical suffix, convert it as a variable, or drop it. Throughout, null means false or "not
 * found", True.singleton means true, and Just wraps a found value.
 */
using System;
using Mpl.Run;
using Function = Mpl.Run.Function;
using static MplPrelude.values;
using True = Mpl.Run.True;
using MplPrelude;
namespace EfiSymbolicsMap {
    using VelriNix; // Depends on VelriNix
    
/// <summary>
/// Every member is static and is filled by the static constructor, so the first use of any static
/// member builds all the maps before that member is read.
/// </summary>
public class values
{
/// <summary>
/// Map searched first by from_mathcad and alone by to_mathcad_func; Update builds it from an empty
/// (null) pair list.
/// </summary>
public static object mathcadFunctionMap;
/// <summary>
/// Map searched second by from_mathcad and alone by to_mathcad; Update also builds it from an empty
/// pair list.
/// </summary>
public static object mathcadMap;
/// <summary>
/// Function of two arguments (map, name) wrapping Hashtable.values.mlookupInv; it maps a right-hand
/// name of a pair back to its left-hand name, and every from_ method uses it.
/// </summary>
public static object inverseLookupFunction;
/// <summary>
/// Function of two arguments (map, name) wrapping Hashtable.values.mlookup; it maps a left-hand
/// name to the right-hand side, and is_axiom_name and every to_ method use it.
/// </summary>
public static object lookupFunction;
/// <summary>
/// Axiom constants, searched in both modes of axiomMaps and therefore the only map searched when
/// the constants-only flag is set.
/// </summary>
public static object axiomConstantMap;
/// <summary>
/// Axiom operators and functions, searched before axiomConstantMap, and only when axiomMaps gets a
/// null flag.
/// </summary>
public static object axiomOperatorMap;
/// <summary>
/// Mupad values; it is the only map searched when mupadMaps gets a non-null flag.
/// </summary>
public static object mupadValueMap;
/// <summary>
/// Mupad functions and operators, searched before mupadValueMap when mupadMaps gets a null flag.
/// </summary>
public static object mupadFunctionMap;
/// <summary>
/// Interned empty label set built with a True flag; no code in this class reads it.
/// </summary>
public static object wild_labels;
/// <summary>
/// Length of "_0canonical", which is 11; strip_canonicalization_suffix cuts this many characters.
/// </summary>
public static int canonicalSuffixLength;
/// <summary>
/// Interned label set made of SYSTEM, VARIABLE and KEYWORD, shared as the value of every
/// axiomLabels entry.
/// </summary>
public static object keywordLabels;
/// <summary>
/// Hash map from the names treated as keywords to keywordLabels, queried by canonicalize_labels.
/// </summary>
public static object axiomLabels;
/// <summary>
/// Three-argument Function wrapping convertLabeled; its first argument is the converter used for
/// variables.
/// </summary>
public static object labeledConverter;
/// <summary>
/// Two-argument Function wrapping to_axiom, so it takes (flag, name).
/// </summary>
public static object toAxiomFunction;
/// <summary>
/// labeledConverter bound to toAxiomFunction, set at the end of Update.
/// </summary>
public static object to_axiom_labeled;
/// <summary>
/// Two-argument Function wrapping to_mupad, so it takes (flag, name).
/// </summary>
public static object toMupadFunction;
/// <summary>
/// labeledConverter bound to toMupadFunction, set at the end of Update.
/// </summary>
public static object to_mupad_labeled;
/// <summary>
/// Replaces every map field with a newly built one, so code that kept an earlier map keeps the old
/// contents. Its last two steps cast labeledConverter to Function and call it with toAxiomFunction
/// and toMupadFunction. Those fields must already be assigned, or the call on a null Function
/// fails, which is why the static constructor sets them before calling Update.
/// </summary>
public static void Update() {
// Built from no pairs, so from_mathcad, to_mathcad_func and to_mathcad find nothing here, and
// lookupOrSame returns their input as it is.
mathcadFunctionMap = (Hashtable.values.make_many_to_one_map(null));
mathcadMap = (Hashtable.values.make_many_to_one_map(null));
// Each pair is {left name, axiom name}, chained as Cons cells that end in null, seven in all. A
// forward lookup of a left name yields the axiom name, and an inverse lookup goes back; for
// example from_axiom of "%e" yields "mc_e".
axiomConstantMap = (Hashtable.values.make_many_to_one_map(new Cons(new object[]{"hex_6D635FCF80", "%pi"}, new Cons(new object[]{"mc_e", "%e"}, new Cons(new object[]{"I", "%i"}, new Cons(new object[]{"hex_6D635FCEB3", "EulerConstant"}, new Cons(new object[]{"mc_Catalan", "CatalanConstant"}, new Cons(new object[]{"hex_6D635FE2889E", "Infinity"}, new Cons(new object[]{"RD_NINF", "MinusInfinity"}, null)))))))));
// Many-to-one map of {left name, axiom name} pairs; 78 groups of four give the 312 passed to
// VecBuilder.make. Several right names share one left name, such as "mcad_sin" and "sin" both
// under "mc_sin", so the inverse lookup used by from_axiom turns either one into "mc_sin". Because
// axiomMaps puts this map first, a name listed both here and in axiomConstantMap resolves through
// this map.
axiomOperatorMap = (Hashtable.values.make_many_to_one_map(VecBuilder.make(312)
    .Push4(new object[]{"mc_exp", "mcad_exp"}, new object[]{"mc_exp", "exp"}, new object[]{"mc_log", "mcad_log"}, new object[]{"mc_ln0", "mcad_ln0"})
    .Push4(new object[]{"mc_ln", "mcad_ln"}, new object[]{"mc_ln", "log"}, new object[]{"mc_ln0", "mcad_ln0"}, new object[]{"mc_sin", "mcad_sin"})
    .Push4(new object[]{"mc_sin", "sin"}, new object[]{"mc_cos", "mcad_cos"}, new object[]{"mc_cos", "cos"}, new object[]{"mc_tan", "mcad_tan"})
    .Push4(new object[]{"mc_tan", "tan"}, new object[]{"mc_sec", "mcad_sec"}, new object[]{"mc_sec", "sec"}, new object[]{"mc_csc", "mcad_csc"})
    .Push4(new object[]{"mc_csc", "csc"}, new object[]{"mc_cot", "mcad_cot"}, new object[]{"mc_cot", "cot"}, new object[]{"mc_asin", "mcad_asin"})
    .Push4(new object[]{"mc_asin", "asin"}, new object[]{"mc_acos", "mcad_acos"}, new object[]{"mc_acos", "acos"}, new object[]{"mc_atan", "mcad_atan"})
    .Push4(new object[]{"mc_atan", "atan"}, new object[]{"mc_acsc", "mcad_acsc"}, new object[]{"mc_acsc", "acsc"}, new object[]{"mc_asec", "mcad_asec"})
    .Push4(new object[]{"mc_asec", "asec"}, new object[]{"mc_acot", "mcad_acot"}, new object[]{"mc_acot", "acot"}, new object[]{"mc_sinh", "mcad_sinh"})
    .Push4(new object[]{"mc_sinh", "sinh"}, new object[]{"mc_cosh", "mcad_cosh"}, new object[]{"mc_cosh", "cosh"}, new object[]{"mc_tanh", "mcad_tanh"})
    .Push4(new object[]{"mc_tanh", "tanh"}, new object[]{"mc_sech", "mcad_sech"}, new object[]{"mc_sech", "sech"}, new object[]{"mc_csch", "mcad_csch"})
    .Push4(new object[]{"mc_csch", "csch"}, new object[]{"mc_coth", "mcad_coth"}, new object[]{"mc_coth", "coth"}, new object[]{"mc_asinh", "mcad_asinh"})
    .Push4(new object[]{"mc_asinh", "asinh"}, new object[]{"mc_acosh", "mcad_acosh"}, new object[]{"mc_acosh", "acosh"}, new object[]{"mc_atanh", "mcad_atanh"})
    .Push4(new object[]{"mc_atanh", "atanh"}, new object[]{"mc_acsch", "mcad_acsch"}, new object[]{"mc_acsch", "acsch"}, new object[]{"mc_asech", "mcad_asech"})
    .Push4(new object[]{"mc_asech", "asech"}, new object[]{"mc_acoth", "mcad_acoth"}, new object[]{"mc_acoth", "acoth"}, new object[]{"mc_atan2", "mcad_atan2"})
    .Push4(new object[]{"mc_atan2", "atan2"}, new object[]{"mc_angle", "mcad_angle"}, new object[]{"mc_angle", "angle"}, new object[]{"mc_sinc", "mcad_sinc"})
    .Push4(new object[]{"mc_J0", "mcad_J0"}, new object[]{"mc_J1", "mcad_J1"}, new object[]{"mc_Jn", "mcad_Jn"}, new object[]{"mc_Jn", "besselJ"})
    .Push4(new object[]{"mc_J0_2E_sc", "mcad_J0_scaled"}, new object[]{"hex_6D635F4A30C286E2828A7363C287E2828A", "mcad_J0_scaled"}, new object[]{"mc_J1_2E_sc", "mcad_J1_scaled"}, new object[]{"hex_6D635F4A31C286E2828A7363C287E2828A", "mcad_J1_scaled"})
    .Push4(new object[]{"mc_Jn_2E_sc", "mcad_Jn_scaled"}, new object[]{"hex_6D635F4A6EC286E2828A7363C287E2828A", "mcad_Jn_scaled"}, new object[]{"mc_Y0", "mcad_Y0"}, new object[]{"mc_Y1", "mcad_Y1"})
    .Push4(new object[]{"mc_Yn", "mcad_Yn"}, new object[]{"mc_Yn", "besselY"}, new object[]{"mc_Y0_2E_sc", "mcad_Y0_scaled"}, new object[]{"hex_6D635F5930C286E2828A7363C287E2828A", "mcad_Y0_scaled"})
    .Push4(new object[]{"mc_Y1_2E_sc", "mcad_Y1_scaled"}, new object[]{"hex_6D635F5931C286E2828A7363C287E2828A", "mcad_Y1_scaled"}, new object[]{"mc_Yn_2E_sc", "mcad_Yn_scaled"}, new object[]{"hex_6D635F596EC286E2828A7363C287E2828A", "mcad_Yn_scaled"})
    .Push4(new object[]{"mc_I0", "mcad_I0"}, new object[]{"mc_I1", "mcad_I1"}, new object[]{"mc_In", "mcad_In"}, new object[]{"mc_In", "besselI"})
    .Push4(new object[]{"mc_I0_2E_sc", "mcad_I0_scaled"}, new object[]{"hex_6D635F4930C286E2828A7363C287E2828A", "mcad_I0_scaled"}, new object[]{"mc_I1_2E_sc", "mcad_I1_scaled"}, new object[]{"hex_6D635F4931C286E2828A7363C287E2828A", "mcad_I1_scaled"})
    .Push4(new object[]{"mc_In_2E_sc", "mcad_In_scaled"}, new object[]{"hex_6D635F496EC286E2828A7363C287E2828A", "mcad_In_scaled"}, new object[]{"mc_K0", "mcad_K0"}, new object[]{"mc_K1", "mcad_K1"})
    .Push4(new object[]{"mc_Kn", "mcad_Kn"}, new object[]{"mc_Kn", "besselK"}, new object[]{"mc_K0_2E_sc", "mcad_K0_scaled"}, new object[]{"hex_6D635F4B30C286E2828A7363C287E2828A", "mcad_K0_scaled"})
    .Push4(new object[]{"mc_K1_2E_sc", "mcad_K1_scaled"}, new object[]{"hex_6D635F4B31C286E2828A7363C287E2828A", "mcad_K1_scaled"}, new object[]{"mc_Kn_2E_sc", "mcad_Kn_scaled"}, new object[]{"hex_6D635F4B6EC286E2828A7363C287E2828A", "mcad_Kn_scaled"})
    .Push4(new object[]{"mc_H1", "mcad_H1"}, new object[]{"mc_H2", "mcad_H2"}, new object[]{"mc_H1", "hankelH1"}, new object[]{"mc_H2", "hankelH2"})
    .Push4(new object[]{"hex_6D635F4831C286E2828A7363C287E2828A", "mcad_H1_scaled"}, new object[]{"hex_6D635F4832C286E2828A7363C287E2828A", "mcad_H2_scaled"}, new object[]{"mc_H1_2E_sc", "mcad_H1_scaled"}, new object[]{"mc_H2_2E_sc", "mcad_H2_scaled"})
    .Push4(new object[]{"mc_Ai", "mcad_airyAi"}, new object[]{"mc_Ai", "airyAi"}, new object[]{"mc_Bi", "mcad_airyBi"}, new object[]{"mc_Bi", "airyBi"})
    .Push4(new object[]{"mc_DAi", "mcad_airyAiPrime"}, new object[]{"mc_DAi", "airyAiPrime"}, new object[]{"mc_DBi", "mcad_airyBiPrime"}, new object[]{"mc_DBi", "airyBiPrime"})
    .Push4(new object[]{"mc_Ai_2E_sc", "mcad_Ai_scaled"}, new object[]{"mc_Bi_2E_sc", "mcad_Bi_scaled"}, new object[]{"mc_DAi_2E_sc", "mcad_DAi_scaled"}, new object[]{"mc_DBi_2E_sc", "mcad_DBi_scaled"})
    .Push4(new object[]{"hex_6D635F4169C286E2828A7363C287E2828A", "mcad_Ai_scaled"}, new object[]{"hex_6D635F4269C286E2828A7363C287E2828A", "mcad_Bi_scaled"}, new object[]{"hex_6D635F444169C286E2828A7363C287E2828A", "mcad_DAi_scaled"}, new object[]{"hex_6D635F444269C286E2828A7363C287E2828A", "mcad_DBi_scaled"})
    .Push4(new object[]{"mc_js", "mcad_js"}, new object[]{"mc_ys", "mcad_ys"}, new object[]{"mc_ber", "mcad_ber"}, new object[]{"mc_ber", "kelvinBer"})
    .Push4(new object[]{"mc_bei", "mcad_bei"}, new object[]{"mc_bei", "kelvinBei"}, new object[]{"op_abs", "op_abs"}, new object[]{"op_abs", "abs"})
    .Push4(new object[]{"mc_abs", "mcad_abs"}, new object[]{"mc_det", "mcad_det"}, new object[]{"mc_norm", "mcad_norm"}, new object[]{"mc_norm1", "mcad_norm1"})
    .Push4(new object[]{"mc_norm2", "mcad_norm2"}, new object[]{"mc_normi", "mcad_normi"}, new object[]{"mc_norme", "mcad_norme"}, new object[]{"mc_cond1", "mcad_cond1"})
    .Push4(new object[]{"mc_cond2", "mcad_cond2"}, new object[]{"mc_condi", "mcad_condi"}, new object[]{"mc_conde", "mcad_conde"}, new object[]{"mc_match", "mcad_match"})
    .Push4(new object[]{"mc_lookup", "mcad_lookup"}, new object[]{"mc_hlookup", "mcad_hlookup"}, new object[]{"mc_vlookup", "mcad_vlookup"}, new object[]{"mc_vhlookup", "mcad_vhlookup"})
    .Push4(new object[]{"mc_fact2", "mcad_fact2"}, new object[]{"mc_IsPrime", "mcad_IsPrime"}, new object[]{"mc_numer", "mcad_numer"}, new object[]{"mc_denom", "mcad_denom"})
    .Push4(new object[]{"hex_6D635FCE93", "mcad_gamma"}, new object[]{"hex_6D635FCE93", "Gamma"}, new object[]{"hex_6D635FCE94", "mcad_dirac"}, new object[]{"hex_6D635FCE94", "mc_dirac"})
    .Push4(new object[]{"mc_beta", "mcad_beta"}, new object[]{"mc_beta", "Beta"}, new object[]{"mc_Psi", "mcad_Psi"}, new object[]{"mc_Psi", "digamma"})
    .Push4(new object[]{"mc_Psi", "polygamma"}, new object[]{"mc_Zeta", "mcad_Zeta"}, new object[]{"mc_Zeta", "riemannZeta"}, new object[]{"mc_dilog", "mcad_dilog"})
    .Push4(new object[]{"mc_dilog", "dilog"}, new object[]{"mc_polylog", "mcad_polylog"}, new object[]{"mc_polylog", "polylog"}, new object[]{"mc_Ei", "mcad_Ei"})
    .Push4(new object[]{"mc_Ei", "Ei"}, new object[]{"mc_Ci", "mcad_Ci"}, new object[]{"mc_Ci", "Ci"}, new object[]{"mc_Si", "mcad_Si"})
    .Push4(new object[]{"mc_Si", "Si"}, new object[]{"mc_Li", "mcad_Li"}, new object[]{"mc_Li", "Li"}, new object[]{"mc_li", "mcad_li"})
    .Push4(new object[]{"mc_li", "li"}, new object[]{"mc_Chi", "mcad_Chi"}, new object[]{"mc_Chi", "Chi"}, new object[]{"mc_Shi", "mcad_Shi"})
    .Push4(new object[]{"mc_Shi", "Shi"}, new object[]{"mc_LambertW", "mcad_LambertW"}, new object[]{"mc_LambertW", "lambertW"}, new object[]{"mc_FresnelC", "mcad_FresnelC"})
    .Push4(new object[]{"mc_FresnelC", "fresnelC"}, new object[]{"mc_FresnelS", "mcad_FresnelS"}, new object[]{"mc_FresnelS", "fresnelS"}, new object[]{"mc_hypergeom", "mcad_hypergeom"})
    .Push4(new object[]{"mc_hypergeom", "hypergeometricF"}, new object[]{"mc_ellipticF", "mcad_ellipticF"}, new object[]{"mc_ellipticF", "ellipticF"}, new object[]{"mc_ellipticK", "mcad_ellipticK"})
    .Push4(new object[]{"mc_ellipticK", "ellipticK"}, new object[]{"mc_ellipticE", "mcad_ellipticE"}, new object[]{"mc_ellipticE", "ellipticE"}, new object[]{"mc_ellipticPi", "mcad_ellipticPi"})
    .Push4(new object[]{"mc_ellipticPi", "ellipticPi"}, new object[]{"mc_getVariables", "mcad_variables"}, new object[]{"mc_getVariables", "getVariables"}, new object[]{"mc_hasVariables", "mcad_hasVariables"})
    .Push4(new object[]{"mc_hasVariables", "hasVariables"}, new object[]{"mc_discontPoints", "mcad_discontPoints"}, new object[]{"mc_discontPoints", "discontPoints"}, new object[]{"mc_localExtrema", "mcad_locExtremum"})
    .Push4(new object[]{"mc_localExtrema", "localExtrema"}, new object[]{"mc_localMinima", "mcad_locMinimum"}, new object[]{"mc_localMinima", "localMinima"}, new object[]{"mc_localMaxima", "mcad_locMaximum"})
    .Push4(new object[]{"mc_localMaxima", "localMaxima"}, new object[]{"mc_globalExtrema", "mcad_globExtremum"}, new object[]{"mc_globalExtrema", "globalExtrema"}, new object[]{"mc_globalMinima", "mcad_globMinimum"})
    .Push4(new object[]{"mc_globalMinima", "globalMinima"}, new object[]{"mc_globalMaxima", "mcad_globMaximum"}, new object[]{"mc_globalMaxima", "globalMaxima"}, new object[]{"mc_isContinuous", "mcad_isContinuous"})
    .Push4(new object[]{"mc_isContinuous", "isContinuous"}, new object[]{"hex_6D635F6C6ECE93", "mcad_loggamma"}, new object[]{"hex_6D635FCEB4", "mcad_kroneckerDelta"}, new object[]{"hex_6D635FCEA6", "mcad_heaviside"})
    .Push4(new object[]{"mc_erf", "mcad_erf"}, new object[]{"mc_erf", "erf"}, new object[]{"mc_erfc", "mcad_erfc"}, new object[]{"mc_Re", "mcad_Re"})
    .Push4(new object[]{"mc_Re", "Re"}, new object[]{"mc_Im", "mcad_Im"}, new object[]{"mc_Im", "Im"}, new object[]{"mc_arg", "mcad_arg"})
    .Push4(new object[]{"mc_sign", "mcad_sign"}, new object[]{"mc_csgn", "mcad_csgn"}, new object[]{"mc_signum", "mcad_signum"}, new object[]{"mc_signum", "signum"})
    .Push4(new object[]{"mc_mod", "mcad_mod"}, new object[]{"mc_mod", "_mod"}, new object[]{"mc_gcd", "mcad_gcd"}, new object[]{"mc_gcd", "gcd"})
    .Push4(new object[]{"mc_lcm", "mcad_lcm"}, new object[]{"mc_lcm", "lcm"}, new object[]{"mc_combin", "mcad_combin"}, new object[]{"mc_combin", "binomial"})
    .Push4(new object[]{"mc_identity", "mcad_identity"}, new object[]{"mc_matrix", "mcad_matrix"}, new object[]{"mc_diag", "mcad_diag"}, new object[]{"mc_kronecker", "mcad_kronecker"})
    .Push4(new object[]{"mc_cholesky", "mcad_cholesky"}, new object[]{"mc_Cholesky", "mcad_Cholesky"}, new object[]{"mc_qr", "mcad_qr"}, new object[]{"mc_QR", "mcad_QR"})
    .Push4(new object[]{"mc_lu", "mcad_lu"}, new object[]{"mc_LU", "mcad_LU"}, new object[]{"mc_svd", "mcad_svd"}, new object[]{"mc_svd2", "mcad_svd2"})
    .Push4(new object[]{"mc_svds", "mcad_svds"}, new object[]{"mc_deconvolve", "mcad_deconvolve"}, new object[]{"mc_dft", "mcad_dft"}, new object[]{"mc_idft", "mcad_idft"})
    .Push4(new object[]{"mc_submatrix", "mcad_submatrix"}, new object[]{"mc_rows", "mcad_rows"}, new object[]{"mc_rows", "nrows"}, new object[]{"mc_cols", "mcad_cols"})
    .Push4(new object[]{"mc_cols", "ncols"}, new object[]{"mc_augment", "mcad_augment"}, new object[]{"mc_augment", "concatMatrix"}, new object[]{"mc_stack", "mcad_stack"})
    .Push4(new object[]{"mc_stack", "stackMatrix"}, new object[]{"mc_last", "mcad_last"}, new object[]{"mc_length", "mcad_length"}, new object[]{"mc_lsolve", "mcad_lsolve"})
    .Push4(new object[]{"mc_vec", "mcad_vec"}, new object[]{"mc_geninv", "mcad_geninv"}, new object[]{"mc_rank", "mcad_rank"}, new object[]{"mc_rank", "rank"})
    .Push4(new object[]{"mc_rref", "mcad_rref"}, new object[]{"mc_eigenvals", "mcad_eigenvals"}, new object[]{"mc_eigenvec", "mcad_eigenvec"}, new object[]{"mc_eigenvecs", "mcad_eigenvecs"})
    .Push4(new object[]{"mc_genvecs", "mcad_genvecs"}, new object[]{"mc_genvals", "mcad_genvals"}, new object[]{"mc_tr", "mcad_tr"}, new object[]{"mc_sort", "mcad_sort"})
    .Push4(new object[]{"mc_reverse", "mcad_reverse"}, new object[]{"mc_csort", "mcad_csort"}, new object[]{"mc_rsort", "mcad_rsort"}, new object[]{"mc_max", "mcad_max"})
    .Push4(new object[]{"mc_max", "max"}, new object[]{"mc_min", "mcad_min"}, new object[]{"mc_min", "min"}, new object[]{"mc_ceil", "mcad_ceil"})
    .Push4(new object[]{"mc_ceil", "ceil"}, new object[]{"mc_Ceil", "mcad_Ceil"}, new object[]{"mc_floor", "mcad_floor"}, new object[]{"mc_floor", "floor"})
    .Push4(new object[]{"mc_Floor", "mcad_Floor"}, new object[]{"mc_round", "mcad_round"}, new object[]{"mc_round", "round"}, new object[]{"mc_Round", "mcad_Round"})
    .Push4(new object[]{"mc_trunc", "mcad_trunc"}, new object[]{"mc_trunc", "trunc"}, new object[]{"mc_Trunc", "mcad_Trunc"}, new object[]{"mc_sleep", "mcad_sleep"})
    .Push4(new object[]{"int", "integral"}, new object[]{"op_sqrt", "op_sqrt"}, new object[]{"op_sqrt", "sqrt"}, new object[]{"mc_poles", "mcad_poles"})
    .Push4(new object[]{"hex_6D635FCEB5", "mcad_tensor_epsilon"}, new object[]{"op_factorial", "op_factorial"}, new object[]{"op_factorial", "factorial"}, new object[]{"undefine", "mcad_undefine"})
    .Push4(new object[]{"mc_IsNaN", "mcad_IsNaN"}, new object[]{"mc_filterNaN", "mcad_filterNaN"}, new object[]{"mc_matchNaN", "mcad_matchNaN"}, new object[]{"mc_markNaN", "mcad_markNaN"})
    .AsList())); // the operator map
// Pairs of {left name, mupad value name}: one Push1 and fifteen groups of four give the 61 passed
// to VecBuilder.make. Some left names have more than one right name, so from_mupad of "undefined"
// or of "FAIL" both yield "mc_undefined", and "infinity" and "RD_INF" share one key.
mupadValueMap = (Hashtable.values.make_many_to_one_map(VecBuilder.make(61)
    .Push1(new object[]{"hex_6D635FCEB1", "mcvar_alpha"})
    .Push4(new object[]{"hex_6D635FCEB2", "mcvar_beta"}, new object[]{"hex_6D635FCF87", "mcvar_chi"}, new object[]{"hex_6D635FCEB4", "mcvar_delta"}, new object[]{"hex_6D635FCEB5", "mcvar_epsilon"})
    .Push4(new object[]{"hex_6D635FCF86", "mcvar_phi"}, new object[]{"hex_6D635FCEB3", "EULER"}, new object[]{"hex_6D635FCEB7", "mcvar_eta"}, new object[]{"hex_6D635FCEB9", "mcvar_iota"})
    .Push4(new object[]{"hex_6D635FCF95", "mcvar_script_phi"}, new object[]{"hex_6D635FCEBA", "mcvar_kappa"}, new object[]{"hex_6D635FCEBB", "mcvar_lambda"}, new object[]{"hex_6D635FCEBC", "mcvar_mu"})
    .Push4(new object[]{"hex_6D635FCEBF", "mcvar_omicron"}, new object[]{"hex_6D635FCF80", "PI"}, new object[]{"hex_6D635FCEB8", "mcvar_theta"}, new object[]{"hex_6D635FCF81", "mcvar_rho"})
    .Push4(new object[]{"hex_6D635FCF83", "mcvar_sigma"}, new object[]{"hex_6D635FCF84", "mcvar_tau"}, new object[]{"hex_6D635FCF85", "mcvar_upsilon"}, new object[]{"hex_6D635FCF96", "mcvar_omega_pi"})
    .Push4(new object[]{"hex_6D635FCF89", "mcvar_omega"}, new object[]{"hex_6D635FCEBE", "mcvar_xi"}, new object[]{"hex_6D635FCF88", "mcvar_psi"}, new object[]{"hex_6D635FCEB6", "mcvar_zeta"})
    .Push4(new object[]{"hex_6D635FCE91", "mcvar_Alpha"}, new object[]{"hex_6D635FCE92", "mcvar_Beta"}, new object[]{"hex_6D635FCEA7", "mcvar_Chi"}, new object[]{"hex_6D635FCE94", "mcvar_Delta"})
    .Push4(new object[]{"hex_6D635FCE93", "mcvar_Gamma"}, new object[]{"hex_6D635FCE95", "mcvar_Epsilon"}, new object[]{"hex_6D635FCEA6", "mcvar_Phi"}, new object[]{"hex_6D635FCE97", "mcvar_Nu"})
    .Push4(new object[]{"hex_6D635FCE99", "mcvar_Iota"}, new object[]{"hex_6D635FCF91", "mcvar_THETA"}, new object[]{"hex_6D635FCE9A", "mcvar_Kappa"}, new object[]{"hex_6D635FCE9B", "mcvar_Lambda"})
    .Push4(new object[]{"hex_6D635FCE9C", "mcvar_Mu"}, new object[]{"hex_6D635FCE9D", "mcvar_Eta"}, new object[]{"hex_6D635FCE9F", "mcvar_Omicron"}, new object[]{"hex_6D635FCEA0", "mcvar_Pi"})
    .Push4(new object[]{"hex_6D635FCE98", "mcvar_Theta"}, new object[]{"hex_6D635FCEA1", "mcvar_Rho"}, new object[]{"hex_6D635FCEA3", "mcvar_Sigma"}, new object[]{"hex_6D635FCEA4", "mcvar_Tau"})
    .Push4(new object[]{"hex_6D635FCEA5", "mcvar_Upsilon"}, new object[]{"hex_6D635FCF82", "mcvar_V"}, new object[]{"hex_6D635FCEA9", "mcvar_Omega"}, new object[]{"hex_6D635FCE9E", "mcvar_Xi"})
    .Push4(new object[]{"hex_6D635FCEA8", "mcvar_Psi"}, new object[]{"hex_6D635FCE96", "mcvar_Zeta"}, new object[]{"hex_6D635FE28482", "C_"}, new object[]{"hex_6D635FE2849A", "Q_"})
    .Push4(new object[]{"hex_6D635FE2849D", "R_"}, new object[]{"hex_6D635FE284A4", "Z_"}, new object[]{"hex_6D635FE2889E", "infinity"}, new object[]{"hex_6D635FE2889E", "RD_INF"})
    .Push4(new object[]{"mc_e", "E"}, new object[]{"mc_Catalan", "CATALAN"}, new object[]{"mc_undefined", "undefined"}, new object[]{"mc_undefined", "FAIL"})
    .AsList())); // the value map
// Pairs of {left name, mupad function name}: 80 groups of four give 320 pairs. Entries such as
// "mc_asin" with "mcad_arcsin" and "arcsin" differ from the axiom map's "asin", so the same left
// name converts differently per side. This map is searched before mupadValueMap, so on a name
// found in both, this map wins.
mupadFunctionMap = (Hashtable.values.make_many_to_one_map(VecBuilder.make(320)
    .Push4(new object[]{"hex_6D635FCEB4", "mcad_kroneckerDelta"}, new object[]{"hex_6D635FCEB4", "kroneckerDelta"}, new object[]{"hex_6D635FCEA6", "mcad_heaviside"}, new object[]{"hex_6D635FCEA6", "heaviside"})
    .Push4(new object[]{"hex_6D635FCE93", "mcad_gamma"}, new object[]{"hex_6D635FCE93", "gamma"}, new object[]{"hex_6D635FCE93", "igamma"}, new object[]{"hex_6D635FCE94", "mcad_dirac"})
    .Push4(new object[]{"op_element_of", "op_element_of"}, new object[]{"op_element_of", "in"}, new object[]{"hex_6D635FCEB5", "mcad_tensor_epsilon"}, new object[]{"hex_6D635FE28888", "xin"})
    .Push4(new object[]{"mc_sin", "mcad_sin"}, new object[]{"mc_sin", "sin"}, new object[]{"mc_cos", "mcad_cos"}, new object[]{"mc_cos", "cos"})
    .Push4(new object[]{"mc_tan", "mcad_tan"}, new object[]{"mc_tan", "tan"}, new object[]{"mc_sec", "mcad_sec"}, new object[]{"mc_sec", "sec"})
    .Push4(new object[]{"mc_csc", "mcad_csc"}, new object[]{"mc_csc", "csc"}, new object[]{"mc_cot", "mcad_cot"}, new object[]{"mc_cot", "cot"})
    .Push4(new object[]{"mc_asin", "mcad_arcsin"}, new object[]{"mc_asin", "arcsin"}, new object[]{"mc_acos", "mcad_arccos"}, new object[]{"mc_acos", "arccos"})
    .Push4(new object[]{"mc_atan", "mcad_arctan"}, new object[]{"mc_atan", "arctan"}, new object[]{"mc_acsc", "mcad_arccsc"}, new object[]{"mc_acsc", "arccsc"})
    .Push4(new object[]{"mc_asec", "mcad_arcsec"}, new object[]{"mc_asec", "arcsec"}, new object[]{"mc_acot", "mcad_arccot"}, new object[]{"mc_acot", "arccot"})
    .Push4(new object[]{"mc_sinh", "mcad_sinh"}, new object[]{"mc_sinh", "sinh"}, new object[]{"mc_cosh", "mcad_cosh"}, new object[]{"mc_cosh", "cosh"})
    .Push4(new object[]{"mc_tanh", "mcad_tanh"}, new object[]{"mc_tanh", "tanh"}, new object[]{"mc_sech", "mcad_sech"}, new object[]{"mc_sech", "sech"})
    .Push4(new object[]{"mc_csch", "mcad_csch"}, new object[]{"mc_csch", "csch"}, new object[]{"mc_coth", "mcad_coth"}, new object[]{"mc_coth", "coth"})
    .Push4(new object[]{"mc_asinh", "mcad_arcsinh"}, new object[]{"mc_asinh", "arcsinh"}, new object[]{"mc_acosh", "mcad_arccosh"}, new object[]{"mc_acosh", "arccosh"})
    .Push4(new object[]{"mc_atanh", "mcad_arctanh"}, new object[]{"mc_atanh", "arctanh"}, new object[]{"mc_acsch", "mcad_arccsch"}, new object[]{"mc_acsch", "arccsch"})
    .Push4(new object[]{"mc_asech", "mcad_arcsech"}, new object[]{"mc_asech", "arcsech"}, new object[]{"mc_acoth", "mcad_arccoth"}, new object[]{"mc_acoth", "arccoth"})
    .Push4(new object[]{"mc_atan2", "mcad_atan2"}, new object[]{"mc_sinc", "mcad_sinc"}, new object[]{"mc_fact2", "fact2"}, new object[]{"mc_fact2", "mcad_fact2"})
    .Push4(new object[]{"mc_I0", "mcad_I0"}, new object[]{"mc_J0", "mcad_J0"}, new object[]{"mc_K0", "mcad_K0"}, new object[]{"mc_Y0", "mcad_Y0"})
    .Push4(new object[]{"mc_I1", "mcad_I1"}, new object[]{"mc_J1", "mcad_J1"}, new object[]{"mc_K1", "mcad_K1"}, new object[]{"mc_Y1", "mcad_Y1"})
    .Push4(new object[]{"mc_In", "mcad_In"}, new object[]{"mc_In", "besselI"}, new object[]{"mc_Jn", "mcad_Jn"}, new object[]{"mc_Jn", "besselJ"})
    .Push4(new object[]{"mc_Kn", "mcad_Kn"}, new object[]{"mc_Kn", "besselK"}, new object[]{"mc_Yn", "mcad_Yn"}, new object[]{"mc_Yn", "besselY"})
    .Push4(new object[]{"hex_6D635F4930C286E2828A7363C287E2828A", "mcad_I0_scaled"}, new object[]{"hex_6D635F4A30C286E2828A7363C287E2828A", "mcad_J0_scaled"}, new object[]{"hex_6D635F4B30C286E2828A7363C287E2828A", "mcad_K0_scaled"}, new object[]{"hex_6D635F5930C286E2828A7363C287E2828A", "mcad_Y0_scaled"})
    .Push4(new object[]{"mc_I0_2E_sc", "mcad_I0_scaled"}, new object[]{"mc_J0_2E_sc", "mcad_J0_scaled"}, new object[]{"mc_K0_2E_sc", "mcad_K0_scaled"}, new object[]{"mc_Y0_2E_sc", "mcad_Y0_scaled"})
    .Push4(new object[]{"hex_6D635F4931C286E2828A7363C287E2828A", "mcad_I1_scaled"}, new object[]{"hex_6D635F4A31C286E2828A7363C287E2828A", "mcad_J1_scaled"}, new object[]{"hex_6D635F4B31C286E2828A7363C287E2828A", "mcad_K1_scaled"}, new object[]{"hex_6D635F5931C286E2828A7363C287E2828A", "mcad_Y1_scaled"})
    .Push4(new object[]{"mc_I1_2E_sc", "mcad_I1_scaled"}, new object[]{"mc_J1_2E_sc", "mcad_J1_scaled"}, new object[]{"mc_K1_2E_sc", "mcad_K1_scaled"}, new object[]{"mc_Y1_2E_sc", "mcad_Y1_scaled"})
    .Push4(new object[]{"hex_6D635F496EC286E2828A7363C287E2828A", "mcad_In_scaled"}, new object[]{"hex_6D635F4A6EC286E2828A7363C287E2828A", "mcad_Jn_scaled"}, new object[]{"hex_6D635F4B6EC286E2828A7363C287E2828A", "mcad_Kn_scaled"}, new object[]{"hex_6D635F596EC286E2828A7363C287E2828A", "mcad_Yn_scaled"})
    .Push4(new object[]{"mc_In_2E_sc", "mcad_In_scaled"}, new object[]{"mc_Jn_2E_sc", "mcad_Jn_scaled"}, new object[]{"mc_Kn_2E_sc", "mcad_Kn_scaled"}, new object[]{"mc_Yn_2E_sc", "mcad_Yn_scaled"})
    .Push4(new object[]{"mc_H1", "mcad_H1"}, new object[]{"mc_H2", "mcad_H2"}, new object[]{"hex_6D635F4831C286E2828A7363C287E2828A", "mcad_H1_scaled"}, new object[]{"hex_6D635F4832C286E2828A7363C287E2828A", "mcad_H2_scaled"})
    .Push4(new object[]{"mc_H1_2E_sc", "mcad_H1_scaled"}, new object[]{"mc_H2_2E_sc", "mcad_H2_scaled"}, new object[]{"mc_Ai", "mcad_Ai"}, new object[]{"mc_Bi", "mcad_Bi"})
    .Push4(new object[]{"hex_6D635F4169C286E2828A7363C287E2828A", "mcad_Ai_scaled"}, new object[]{"hex_6D635F4269C286E2828A7363C287E2828A", "mcad_Bi_scaled"}, new object[]{"mc_Ai_2E_sc", "mcad_Ai_scaled"}, new object[]{"mc_Bi_2E_sc", "mcad_Bi_scaled"})
    .Push4(new object[]{"mc_DAi", "mcad_DAi"}, new object[]{"mc_DBi", "mcad_DBi"}, new object[]{"hex_6D635F444169C286E2828A7363C287E2828A", "mcad_DAi_scaled"}, new object[]{"hex_6D635F444269C286E2828A7363C287E2828A", "mcad_DBi_scaled"})
    .Push4(new object[]{"mc_DAi_2E_sc", "mcad_DAi_scaled"}, new object[]{"mc_DBi_2E_sc", "mcad_DBi_scaled"}, new object[]{"mc_js", "mcad_js"}, new object[]{"mc_ys", "mcad_ys"})
    .Push4(new object[]{"mc_erf", "mcad_erf"}, new object[]{"mc_erf", "erf"}, new object[]{"mc_erfc", "mcad_erfc"}, new object[]{"mc_erfc", "erfc"})
    .Push4(new object[]{"mc_bei", "mcad_bei"}, new object[]{"mc_ber", "mcad_ber"}, new object[]{"mc_beta", "mcad_beta"}, new object[]{"mc_beta", "beta"})
    .Push4(new object[]{"mc_Psi", "mcad_Psi"}, new object[]{"mc_Zeta", "mcad_Zeta"}, new object[]{"mc_Zeta", "zeta"}, new object[]{"mc_dilog", "mcad_dilog"})
    .Push4(new object[]{"mc_dilog", "dilog"}, new object[]{"mc_polylog", "mcad_polylog"}, new object[]{"mc_polylog", "polylog"}, new object[]{"mc_EllipticK", "mcad_EllipticK"})
    .Push4(new object[]{"mc_EllipticK", "ellipticK"}, new object[]{"mc_EllipticCK", "mcad_EllipticCK"}, new object[]{"mc_EllipticCK", "ellipticCK"}, new object[]{"mc_EllipticF", "mcad_EllipticF"})
    .Push4(new object[]{"mc_EllipticF", "ellipticF"}, new object[]{"mc_EllipticE", "mcad_EllipticE"}, new object[]{"mc_EllipticE", "ellipticE"}, new object[]{"mc_EllipticCE", "mcad_EllipticCE"})
    .Push4(new object[]{"mc_EllipticCE", "ellipticCE"}, new object[]{"mc_EllipticPi", "mcad_EllipticPi"}, new object[]{"mc_EllipticPi", "ellipticPi"}, new object[]{"mc_EllipticCPi", "mcad_EllipticCPi"})
    .Push4(new object[]{"mc_EllipticCPi", "ellipticCPi"}, new object[]{"mc_FresnelC", "mcad_FresnelC"}, new object[]{"mc_FresnelC", "fresnelC"}, new object[]{"mc_FresnelS", "mcad_FresnelS"})
    .Push4(new object[]{"mc_FresnelS", "fresnelS"}, new object[]{"mc_Ei", "mcad_Ei"}, new object[]{"mc_LambertW", "mcad_LambertW"}, new object[]{"mc_LambertW", "lambertW"})
    .Push4(new object[]{"mc_Ci", "mcad_Ci"}, new object[]{"mc_Ci", "Ci"}, new object[]{"mc_Si", "mcad_Si"}, new object[]{"mc_Si", "Si"})
    .Push4(new object[]{"mc_Chi", "mcad_Chi"}, new object[]{"mc_Chi", "Chi"}, new object[]{"mc_Shi", "mcad_Shi"}, new object[]{"mc_Shi", "Shi"})
    .Push4(new object[]{"mc_hypergeom", "mcad_hypergeom"}, new object[]{"mc_IsInteger", "mcad_IsInteger"}, new object[]{"mc_IsRational", "mcad_IsRational"}, new object[]{"mc_IsReal", "mcad_IsReal"})
    .Push4(new object[]{"mc_IsComplex", "mcad_IsComplex"}, new object[]{"mc_IsPrime", "mcad_IsPrime"}, new object[]{"mc_Re", "mcad_Re"}, new object[]{"mc_Re", "Re"})
    .Push4(new object[]{"mc_Im", "mcad_Im"}, new object[]{"mc_Im", "Im"}, new object[]{"mc_numer", "mcad_numer"}, new object[]{"mc_numer", "numer"})
    .Push4(new object[]{"mc_denom", "mcad_denom"}, new object[]{"mc_denom", "denom"}, new object[]{"mc_arg", "mcad_arg"}, new object[]{"mc_arg", "arg"})
    .Push4(new object[]{"mc_csgn", "mcad_csgn"}, new object[]{"mc_sign", "mcad_sign"}, new object[]{"mc_signum", "mcad_signum"}, new object[]{"mc_mod", "mcad_mod"})
    .Push4(new object[]{"mc_mod", "_mod"}, new object[]{"mc_gcd", "mcad_gcd"}, new object[]{"mc_gcd", "gcd"}, new object[]{"mc_lcm", "mcad_lcm"})
    .Push4(new object[]{"mc_lcm", "lcm"}, new object[]{"mc_max", "mcad_max"}, new object[]{"mc_max", "max"}, new object[]{"mc_min", "mcad_min"})
    .Push4(new object[]{"mc_min", "min"}, new object[]{"mc_combin", "mcad_combin"}, new object[]{"mc_combin", "binomial"}, new object[]{"mc_error", "mcad_error"})
    .Push4(new object[]{"mc_sleep", "mcad_sleep"}, new object[]{"mc_log", "mcad_log"}, new object[]{"mc_exp", "mcad_exp"}, new object[]{"mc_exp", "exp"})
    .Push4(new object[]{"mc_ln", "mcad_ln"}, new object[]{"mc_ln", "ln"}, new object[]{"mc_ln0", "mcad_ln0"}, new object[]{"mc_eigenvals", "mcad_eigenvals"})
    .Push4(new object[]{"mc_eigenvec", "mcad_eigenvec"}, new object[]{"mc_eigenvecs", "mcad_eigenvecs"}, new object[]{"mc_tr", "mcad_tr"}, new object[]{"mc_svd", "mcad_svd"})
    .Push4(new object[]{"mc_svd2", "mcad_svd2"}, new object[]{"mc_svds", "mcad_svds"}, new object[]{"mc_lsolve", "mcad_lsolve"}, new object[]{"mc_geninv", "mcad_geninv"})
    .Push4(new object[]{"mc_rank", "mcad_rank"}, new object[]{"mc_rank", "rank"}, new object[]{"mc_rref", "mcad_rref"}, new object[]{"mc_ceil", "mcad_ceil"})
    .Push4(new object[]{"mc_ceil", "ceil"}, new object[]{"mc_Ceil", "mcad_Ceil"}, new object[]{"mc_floor", "mcad_floor"}, new object[]{"mc_floor", "floor"})
    .Push4(new object[]{"mc_Floor", "mcad_Floor"}, new object[]{"mc_round", "mcad_round"}, new object[]{"mc_round", "round"}, new object[]{"mc_Round", "mcad_Round"})
    .Push4(new object[]{"mc_trunc", "mcad_trunc"}, new object[]{"mc_trunc", "trunc"}, new object[]{"mc_Trunc", "mcad_Trunc"}, new object[]{"mc_last", "mcad_last"})
    .Push4(new object[]{"mc_length", "mcad_length"}, new object[]{"mc_length", "vecdim"}, new object[]{"mc_sort", "mcad_sort"}, new object[]{"mc_reverse", "mcad_reverse"})
    .Push4(new object[]{"mc_csort", "mcad_csort"}, new object[]{"mc_rsort", "mcad_rsort"}, new object[]{"mc_matrix", "mcad_matrix"}, new object[]{"mc_identity", "mcad_identity"})
    .Push4(new object[]{"mc_identity", "identity"}, new object[]{"mc_diag", "mcad_diag"}, new object[]{"mc_cholesky", "mcad_cholesky"}, new object[]{"mc_submatrix", "mcad_submatrix"})
    .Push4(new object[]{"mc_rows", "mcad_rows"}, new object[]{"mc_rows", "nrows"}, new object[]{"mc_cols", "mcad_cols"}, new object[]{"mc_cols", "ncols"})
    .Push4(new object[]{"mc_augment", "mcad_augment"}, new object[]{"mc_augment", "concatMatrix"}, new object[]{"mc_stack", "mcad_stack"}, new object[]{"mc_stack", "stackMatrix"})
    .Push4(new object[]{"mc_convolve", "mcad_convolve"}, new object[]{"op_convolve", "op_convolve"}, new object[]{"mc_APPENDDATA", "mcad_APPENDDATA"}, new object[]{"mc_APPENDPRN", "mcad_APPENDPRN"})
    .Push4(new object[]{"mc_GETWAVINFO", "mcad_GETWAVINFO"}, new object[]{"mc_READ_BLUE", "mcad_READ_BLUE"}, new object[]{"mc_READ_GREEN", "mcad_READ_GREEN"}, new object[]{"mc_READ_HLS", "mcad_READ_HLS"})
    .Push4(new object[]{"mc_READ_HLS_HUE", "mcad_READ_HLS_HUE"}, new object[]{"mc_READ_HLS_LIGHT", "mcad_READ_HLS_LIGHT"}, new object[]{"mc_READ_HLS_SAT", "mcad_READ_HLS_SAT"}, new object[]{"mc_READ_HSV", "mcad_READ_HSV"})
    .Push4(new object[]{"mc_READ_HSV_HUE", "mcad_READ_HSV_HUE"}, new object[]{"mc_READ_HSV_SAT", "mcad_READ_HSV_SAT"}, new object[]{"mc_READ_HSV_VALUE", "mcad_READ_HSV_VALUE"}, new object[]{"mc_READ_HUE", "mcad_READ_HUE"})
    .Push4(new object[]{"mc_READ_IMAGE", "mcad_READ_IMAGE"}, new object[]{"mc_READ_LIGHT", "mcad_READ_LIGHT"}, new object[]{"mc_READ_RED", "mcad_READ_RED"}, new object[]{"mc_READ_VALUE", "mcad_READ_VALUE"})
    .Push4(new object[]{"mc_READBIN", "mcad_READBIN"}, new object[]{"mc_READBMP", "mcad_READBMP"}, new object[]{"mc_READCSV", "mcad_READCSV"}, new object[]{"mc_READDATA", "mcad_READDATA"})
    .Push4(new object[]{"mc_READEXCEL", "mcad_READEXCEL"}, new object[]{"mc_READFILE", "mcad_READFILE"}, new object[]{"mc_READPRN", "mcad_READPRN"}, new object[]{"mc_READRAW", "mcad_READRAW"})
    .Push4(new object[]{"mc_READRGB", "mcad_READRGB"}, new object[]{"mc_READTEXT", "mcad_READTEXT"}, new object[]{"mc_READWAV", "mcad_READWAV"}, new object[]{"mc_WRITE_HLS", "mcad_WRITE_HLS"})
    .Push4(new object[]{"mc_WRITE_HSV", "mcad_WRITE_HSV"}, new object[]{"mc_WRITEBIN", "mcad_WRITEBIN"}, new object[]{"mc_WRITEBMP", "mcad_WRITEBMP"}, new object[]{"mc_WRITECSV", "mcad_WRITECSV"})
    .Push4(new object[]{"mc_WRITEDATA", "mcad_WRITEDATA"}, new object[]{"mc_WRITEEXCEL", "mcad_WRITEEXCEL"}, new object[]{"mc_WRITEFILE", "mcad_WRITEFILE"}, new object[]{"mc_WRITEPRN", "mcad_WRITEPRN"})
    .Push4(new object[]{"mc_WRITERAW", "mcad_WRITERAW"}, new object[]{"mc_WRITERGB", "mcad_WRITERGB"}, new object[]{"mc_WRITETEXT", "mcad_WRITETEXT"}, new object[]{"mc_WRITEWAV", "mcad_WRITEWAV"})
    .Push4(new object[]{"mc_match", "mcad_match"}, new object[]{"mc_lookup", "mcad_lookup"}, new object[]{"mc_hlookup", "mcad_hlookup"}, new object[]{"mc_vlookup", "mcad_vlookup"})
    .Push4(new object[]{"mc_vhlookup", "mcad_vhlookup"}, new object[]{"op_conjugate", "conjugate"}, new object[]{"op_add", "op_add"}, new object[]{"op_add", "add_i4"})
    .Push4(new object[]{"op_sub", "op_sub"}, new object[]{"op_sub", "sub_i4"}, new object[]{"mc_abs", "mcad_abs"}, new object[]{"mc_det", "mcad_det"})
    .Push4(new object[]{"mc_norm", "mcad_norm"}, new object[]{"op_abs", "op_abs"}, new object[]{"op_abs", "abs"}, new object[]{"op_vbar", "op_vbar"})
    .Push4(new object[]{"op_det", "op_det"}, new object[]{"op_det", "det"}, new object[]{"op_vbar2", "op_vbar2"}, new object[]{"op_norm", "op_norm"})
    .Push4(new object[]{"mu_norm", "norm"}, new object[]{"mu_Frobenius", "Frobenius"}, new object[]{"op_sqrt", "op_sqrt"}, new object[]{"op_sqrt", "sqrt"})
    .AsList())); // the function map
// Interns an empty label vector with the True flag, unlike keywordLabels below, which is interned
// with a null flag.
wild_labels = (VelriNix.values.intern_labels(MplPrelude.values.vector(null), True.singleton));
// Computed from the same literal that canonicalizeName appends and strip_canonicalization_suffix
// tests, so all three stay consistent only while that literal is spelled the same in each place.
canonicalSuffixLength = ("_0canonical".Length);
// A three-element Cons list turned into a vector and interned with a null flag;
// canonicalize_labels tries to unify a caller's labels with this set.
keywordLabels = (VelriNix.values.intern_labels(MplPrelude.values.vector(new Cons("SYSTEM", new Cons("VARIABLE", new Cons("KEYWORD", null)))), null));
// A plain hash map, not many-to-one: 14 groups of four give the 56 entries, each mapping a left
// name to the same keywordLabels object.
axiomLabels = (Hashtable.values.make_hash_map(VecBuilder.make(56)
    .Push4(new object[]{"mc_ALL", keywordLabels}, new object[]{"mc_CURRENT", keywordLabels}, new object[]{"mc_Float250", keywordLabels}, new object[]{"mc_acos", keywordLabels})
    .Push4(new object[]{"mc_acot", keywordLabels}, new object[]{"mc_andor", keywordLabels}, new object[]{"mc_asin", keywordLabels}, new object[]{"mc_atan", keywordLabels})
    .Push4(new object[]{"mc_complex", keywordLabels}, new object[]{"mc_cos", keywordLabels}, new object[]{"mc_cosh", keywordLabels}, new object[]{"mc_cot", keywordLabels})
    .Push4(new object[]{"mc_coth", keywordLabels}, new object[]{"mc_degree", keywordLabels}, new object[]{"mc_domain", keywordLabels}, new object[]{"mc_e", keywordLabels})
    .Push4(new object[]{"mc_even", keywordLabels}, new object[]{"mc_exp", keywordLabels}, new object[]{"mc_fact", keywordLabels}, new object[]{"mc_fraction", keywordLabels})
    .Push4(new object[]{"mc_gamma", keywordLabels}, new object[]{"mc_generated", keywordLabels}, new object[]{"mc_coeff", keywordLabels}, new object[]{"mc_power", keywordLabels})
    .Push4(new object[]{"mc_func", keywordLabels}, new object[]{"mc_expr", keywordLabels}, new object[]{"mc_parts", keywordLabels}, new object[]{"mc_heaviside", keywordLabels})
    .Push4(new object[]{"mc_integer", keywordLabels}, new object[]{"mc_ln", keywordLabels}, new object[]{"mc_log", keywordLabels}, new object[]{"mc_matrix", keywordLabels})
    .Push4(new object[]{"mc_max", keywordLabels}, new object[]{"mc_maxdegree", keywordLabels}, new object[]{"mc_MCFLOAT", keywordLabels}, new object[]{"mc_min", keywordLabels})
    .Push4(new object[]{"mc_MUPAD", keywordLabels}, new object[]{"mc_nfact", keywordLabels}, new object[]{"mc_none", keywordLabels}, new object[]{"mc_odd", keywordLabels})
    .Push4(new object[]{"mc_ofact", keywordLabels}, new object[]{"mc_real", keywordLabels}, new object[]{"mc_RealRange", keywordLabels}, new object[]{"mc_eval", keywordLabels})
    .Push4(new object[]{"mc_RULES", keywordLabels}, new object[]{"mc_signum", keywordLabels}, new object[]{"mc_sin", keywordLabels}, new object[]{"mc_sincos", keywordLabels})
    .Push4(new object[]{"mc_sinhcosh", keywordLabels}, new object[]{"mc_sinh", keywordLabels}, new object[]{"mc_SUBS", keywordLabels}, new object[]{"mc_tan", keywordLabels})
    .Push4(new object[]{"mc_tanh", keywordLabels}, new object[]{"mc_trig", keywordLabels}, new object[]{"mc_UNKNOWN", keywordLabels}, new object[]{"mc_vector", keywordLabels})
    .AsList()));
// Calls labeledConverter with only its first (converter) argument; the result is kept so that name
// and labels can be supplied later. This works only because the static constructor has set
// labeledConverter and toAxiomFunction before Update runs.
to_axiom_labeled = (((Function)values.labeledConverter).Call_1<object, object>(toAxiomFunction));
// Same binding as the line above, with toMupadFunction as the converter.
to_mupad_labeled = (((Function)values.labeledConverter).Call_1<object, object>(toMupadFunction));
}
/// <summary>
/// Walks a Cons list of maps and calls lookup(map, name) on each. The first non-null result is
/// returned as it is, and null comes back once the list ends. The recursion depth equals the list
/// length, which is one or two for the lists built in this class. For example, to_axiom with a null
/// flag and "mc_e" tries axiomOperatorMap first, then axiomConstantMap.
/// </summary>
public static object firstLookup(object name, object lookup, object maps) {
var rest = maps;
// A null list is the end of the Cons chain, and also the case of an empty map list.
if (maps != null) {
    var cell = (Cons)rest;
    var found = ((Function)lookup).Call_2<object, object, object>(cell.Field1, name);
    // A null result means "not in this map", so the search moves to the next cell; any non-null
    // result, whatever it wraps, ends the search.
    if (found == null) {
        return firstLookup(name, lookup, cell.Field2);
    }
    return found;
}
else {
    return null;
}
}
/// <summary>
/// Gives the mapped name when any map matches, and the input name itself otherwise, so converting
/// an unknown name is the identity. For example, from_mupad("arcsin") gives "mc_asin", while
/// from_mupad("foo") gives "foo".
/// </summary>
public static object lookupOrSame(object name, object lookup, object maps) {
var found = firstLookup(name,lookup,maps);
if (found != null) {
    // The cast to Just means the lookup functions must return Just for a hit; any other non-null
    // type would throw InvalidCastException here.
    var just = (Just)found;
    return just.Field1;
}
else {
    return name;
}
}
/// <summary>
/// Inverse lookup, so q is a right-hand name; mathcadFunctionMap is tried before mathcadMap.
/// </summary>
public static object from_mathcad(object q) {
var name = q;
return lookupOrSame(name,values.inverseLookupFunction,new Cons(mathcadFunctionMap,new Cons(mathcadMap,null)));
}
/// <summary>
/// Forward lookup in the function map only.
/// </summary>
public static object to_mathcad_func(object q) {
var name = q;
return lookupOrSame(name,values.lookupFunction,new Cons(mathcadFunctionMap,null));
}
/// <summary>
/// Forward lookup in mathcadMap only, unlike from_mathcad, which searches both maps.
/// </summary>
public static object to_mathcad(object q) {
var name = q;
return lookupOrSame(name,values.lookupFunction,new Cons(mathcadMap,null));
}
/// <summary>
/// Any non-null flag, not only True.singleton, restricts the search to constants. A null flag gives
/// the operator map and then the constant map, and that order decides which map wins on a name
/// found in both.
/// </summary>
public static object axiomMaps(object constantsOnly) {
if (constantsOnly == null) {
    return new Cons(values.axiomOperatorMap,new Cons(values.axiomConstantMap,null));
}
else {
    return new Cons(values.axiomConstantMap,null);
}
}
/// <summary>
/// q is the constants-only flag passed to axiomMaps and r is the name. The test uses forward
/// lookup, so it asks whether a left name has an axiom counterpart, not whether r is itself an
/// axiom-side name. It returns True.singleton or null.
/// </summary>
public static object is_axiom_name(object q, object r) {
var name = r;
var found = values.firstLookup(name,values.lookupFunction,values.axiomMaps(q));
if (found != null) {
    return True.singleton;
}
else {
    return null;
}
}
/// <summary>
/// Always searches both axiom maps, operators first, with no flag to narrow the search.
/// </summary>
public static object from_axiom(object q) {
var name = q;
return values.lookupOrSame(name,values.inverseLookupFunction,values.axiomMaps(null));
}
/// <summary>
/// Same pattern as axiomMaps: a null flag gives the function map then the value map, and any
/// non-null flag gives the value map alone.
/// </summary>
public static object mupadMaps(object valuesOnly) {
if (valuesOnly == null) {
    return new Cons(values.mupadFunctionMap,new Cons(values.mupadValueMap,null));
}
else {
    return new Cons(values.mupadValueMap,null);
}
}
/// <summary>
/// Inverse lookup over both mupad maps, functions first; an unmatched name comes back unchanged.
/// </summary>
public static object from_mupad(object q) {
var name = q;
return values.lookupOrSame(name,values.inverseLookupFunction,values.mupadMaps(null));
}
/// <summary>
/// Returns Just of the name without its trailing "_0canonical", or null when the suffix is absent.
/// For example, "mc_sin_0canonical" has 17 characters, so Substring(0, 17 - 11) gives "mc_sin".
/// This undoes the suffix added by canonicalizeName. A non-string q throws InvalidCastException,
/// and a null q throws when EndsWith is called on it.
/// </summary>
public static object strip_canonicalization_suffix(object q) {
var name = q;
True hasSuffix;
if (!((string)name).EndsWith("_0canonical")) {
    hasSuffix = null;
}
else {
    hasSuffix = True.singleton;
}
if (hasSuffix != null) {
    return new Just(((string)name).Substring(0,((string)name).Length - values.canonicalSuffixLength));
}
else {
    return null;
}
}
/// <summary>
/// q is the flag passed to axiomMaps and r is the name; a non-null q limits conversion to
/// constants, and a name without a match comes back unchanged.
/// </summary>
public static object to_axiom(object q, object r) {
var name = r;
return values.lookupOrSame(name,values.lookupFunction,values.axiomMaps(q));
}
/// <summary>
/// Succeeds only for the names in axiomLabels and only when their keywordLabels unify with the
/// caller's labels r. On success it returns Just of the stored keywordLabels, not the unification
/// result; names outside the map, or labels that do not unify, give null.
/// </summary>
public static object canonicalize_labels(object q, object r) {
var name = q;
var found = Hashtable.values.hlookup(values.axiomLabels,name);
if (found != null) {
    var just = (Just)found;
    var unified = VelriNix.values.unify_labels(just.Field1,r);
    if (unified != null) {
        return new Just(just.Field1);
    }
    else {
        return null;
    }
}
else {
    return null;
}
}
/// <summary>
/// entry is an object[] of {name, labels}, and the result is always a Just of a new two-element
/// array. A name that canonicalize_labels accepts gets "_0canonical" appended and a null label
/// slot. Any other name keeps its text, with its labels wrapped in Just, so the second slot is
/// non-null exactly when labels are carried. For example, {"mc_sin", labels that unify with
/// SYSTEM/VARIABLE/KEYWORD} becomes {"mc_sin_0canonical", null}.
/// </summary>
public static object canonicalizeName(object entry) {
var pair = (object[])entry;
var name = pair[0];
var canonical = EfiSymbolicsMap.values.canonicalize_labels(pair[0],pair[1]);
if (canonical != null) {
    // string.Concat takes name as an object here, so it is joined through its string form.
    return new Just(new object[]{string.Concat(name,"_0canonical"), null});
}
else {
    return new Just(new object[]{pair[0], new Just(pair[1])});
}
}
/// <summary>
/// Returns True.singleton when q begins with r and null otherwise; both arguments are cast to
/// string, so any other type throws.
/// </summary>
public static object starts_with(object q, object r) {
if (!((string)q).StartsWith((string)r)) {
    return null;
}
else {
    return True.singleton;
}
}
/// <summary>
/// Returns Just of the Efi numeric labels for name q, or null when the name is to be treated
/// without them. It returns null when labels are off in symbolics, when q starts with "op_", or
/// when Efi has no labels for q. It also returns null for a CONSTANT label when constants are off
/// and q is not a symbolic constant, and for a UNIT label when units are off.
/// </summary>
public static object numeric_labels(object q) {
// The "first == null ? null : second" form acts as a short-circuit "and" on null/True values: the
// prefix test runs only when labels_in_symbolics is non-null, and @not turns a prefix match into
// null.
if ((VelriNix.values.labels_in_symbolics(null) == null ? null : MplPrelude.values.@not(EfiSymbolicsMap.values.starts_with(q,"op_"))) != null) {
    object labels = Efi.LabelUtils.GetNumericLabels((string)q);
    True missing;
    if (labels == null) {
        missing = True.singleton;
    }
    else {
        missing = null;
    }
    // With no numeric labels there is nothing to return, so the remaining checks are skipped.
    if (missing != null) {
        return null;
    }
    object notSymbolicConstant;
    // notSymbolicConstant becomes non-null only when constants are not allowed in symbolics and
    // Efi does not count q as a symbolic constant; when constants are allowed it stays null and
    // CONSTANT labels pass.
    if (MplPrelude.values.@not(VelriNix.values.constants_in_symbolics(null)) != null) {
        True isSymbolicConstant;
        if (!Efi.Symbolics.IsSymbolicConstant((string)q)) {
            isSymbolicConstant = null;
        }
        else {
            isSymbolicConstant = True.singleton;
        }
        object symbolic = isSymbolicConstant;
        notSymbolicConstant = MplPrelude.values.@not(symbolic);
    }
    else {
        notSymbolicConstant = null;
    }
    // Example: with constants off, a name labelled CONSTANT that IsSymbolicConstant rejects
    // returns null here, while one that IsSymbolicConstant accepts falls through to the unit
    // check.
    if ((notSymbolicConstant == null ? null : VelriNix.values.has_label("CONSTANT",labels)) != null) {
        return null;
    }
    // Checked after the constant test: when units are off in symbolics, any UNIT label drops the
    // name, whatever its other labels.
    if ((MplPrelude.values.@not(VelriNix.values.units_in_symbolics(null)) == null ? null : VelriNix.values.has_label("UNIT",labels)) != null) {
        return null;
    }
    // Reached only when every enabled check has passed; the labels come back as Efi gave them.
    return new Just(labels);
}
else {
    return null;
}
}
/// <summary>
/// Delegates to Efi.Symbolics; convertLabeled applies it to a name only to query labels, and keeps
/// the mangled name in what it returns.
/// </summary>
public static object unmangle_hex(object q) {
var name = q;
return Efi.Symbolics._unmangle_hex((string)name);
}
/// <summary>
/// Decides how a name with labels is passed on. With labels on in symbolics, the unmangled name is
/// checked for numeric labels. If they unify with labels and include UNIT, the result is Just
/// {name, Just(numeric labels)}; if they unify without UNIT, the result is null. If there are no
/// numeric labels, or they do not unify, canonicalizeName decides. With labels off, only
/// VARIABLE-labelled names survive and are converted. For example, a name whose numeric labels
/// unify and carry UNIT keeps its mangled text and those labels.
/// </summary>
public static object convertLabeled(object converter, object name, object labels) {
if (VelriNix.values.labels_in_symbolics(null) != null) {
    var numeric = EfiSymbolicsMap.values.numeric_labels(EfiSymbolicsMap.values.unmangle_hex(name));
    if (numeric != null) {
        var just = (Just)numeric;
        var unified = VelriNix.values.unify_labels(just.Field1,labels);
        if (unified != null) {
            // Only unit-labelled names survive this branch; a name whose numeric labels unify but
            // lack UNIT gives null rather than reaching canonicalizeName.
            var isUnit = VelriNix.values.has_label("UNIT",just.Field1);
            if (isUnit != null) {
                return new Just(new object[]{name, new Just(just.Field1)});
            }
            else {
                return null;
            }
        }
        else {
            // The numeric labels exist but clash with the caller's labels, so the name is handled
            // like one with no numeric labels.
            return EfiSymbolicsMap.values.canonicalizeName(new object[]{name, labels});
        }
    }
    else {
        return EfiSymbolicsMap.values.canonicalizeName(new object[]{name, labels});
    }
}
else {
    // converter is used only in this branch. It gets VariableOnly.singleton as its flag, so when
    // that value is non-null, to_axiom and to_mupad search only the constant or value map.
    if (VelriNix.values.has_label("VARIABLE",labels) != null) {
        return new Just(new object[]{((Function)converter).Call_2<object, object, object>(VariableOnly.singleton,name), null});
    }
    else {
        return null;
    }
}
}
/// <summary>
/// q is the flag passed to mupadMaps and r is the name; a non-null q limits the search to
/// mupadValueMap, and a name without a match comes back unchanged.
/// </summary>
public static object to_mupad(object q, object r) {
var name = r;
return values.lookupOrSame(name,values.lookupFunction,values.mupadMaps(q));
}
/// <summary>
/// Returns its argument unchanged.
/// </summary>
public static object hxraw(object q) {
var name = q;
return name;
}
/// <summary>
/// Inverse of unmangle_hex, delegated to Efi.Symbolics; q must be a string.
/// </summary>
public static object mangle_hex(object q) {
return Efi.Symbolics._mangle_hex((string)q);
}
/// <summary>
/// Runs once, before any static member of the class is first used. It assigns the five Function
/// fields first, because Update ends by calling labeledConverter with toAxiomFunction and
/// toMupadFunction. Each DelegateFunction.make is given the arity of its delegate: 2 for the
/// lookups and converters, 3 for convertLabeled.
/// </summary>
static values() {
var inverseLookup = new F<object,object,object>(Hashtable.values.mlookupInv);
values.inverseLookupFunction = DelegateFunction.make(inverseLookup,2);
var lookup = new F<object,object,object>(Hashtable.values.mlookup);
values.lookupFunction = DelegateFunction.make(lookup,2);
var converter = new F<object,object,object,object>(values.convertLabeled);
values.labeledConverter = DelegateFunction.make(converter,3);
var toAxiom = new F<object,object,object>(values.to_axiom);
values.toAxiomFunction = DelegateFunction.make(toAxiom,2);
var toMupad = new F<object,object,object>(values.to_mupad);
values.toMupadFunction = DelegateFunction.make(toMupad,2);
// Kept last so that every map and bound converter is built only after the Function fields it
// relies on exist.
values.Update();
}
/// <summary>
/// Creating an instance adds no state; all data and behaviour are static.
/// </summary>
public values() { }
}
}
