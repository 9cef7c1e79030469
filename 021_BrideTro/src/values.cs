/*
 * Translates symbol names between an internal naming scheme and two target vocabularies, using
 * static pair tables that Update rebuilds and small helpers walk. The to_* methods search with
 * mlookup and the from_* methods with mlookup_inv, each through an ordered list of maps. The first
 * map that answers wins, and a name no map answers comes back unchanged. labeled_lookup adds a
 * label-driven path: depending on the VelriNix symbolics switches, it keeps a name with its
 * numeric labels, appends the "_0canonical" suffix to keyword names, or translates a variable
 * through the constant tables only. The static constructor must create the delegate fields before
 * it calls Update, because Update feeds them into to_axiom_labeled and to_mupad_labeled.
 */
namespace BrideTro {
	using System;
	using Mpl.Run;
	using VelriNix;
	using Hashtable;
	using MplPrelude;
	
	
	/// <summary>
	/// All state lives in static fields and there is no per-instance data. Update replaces every
	/// table by assigning a new object, so a reference taken to a map before an Update call keeps
	/// pointing at the previous table.
	/// </summary>
	public class values {
		
		/// <summary>
		/// Table used by from_mathcad (searched first there) and by to_mathcad_func. Update builds
		/// it from a null pair list.
		/// </summary>
		public static object mathcad_function_map;

		/// <summary>
		/// Table used by from_mathcad (searched after mathcad_function_map) and by to_mathcad. Like
		/// the function table, Update builds it from a null pair list.
		/// </summary>
		public static object mathcad_name_map;
		
		/// <summary>
		/// Two-argument function object over Hashtable mlookupInv. find_in_maps calls it as (map,
		/// name), and every from_* method searches with it. Only the static constructor assigns it;
		/// Update never does.
		/// </summary>
		public static object mlookup_inv_function;
		
		/// <summary>
		/// Two-argument function object over Hashtable mlookup, called as (map, name). The to_*
		/// methods and is_axiom_name search with it. Only the static constructor assigns it.
		/// </summary>
		public static object mlookup_function;
		
		/// <summary>
		/// Seven-pair table. axiom_maps puts it in both of its results, so every axiom lookup
		/// searches it, whatever constants_only is.
		/// </summary>
		public static object axiom_constant_map;

		/// <summary>
		/// Searched only when axiom_maps gets a null constants_only, and then ahead of
		/// axiom_constant_map.
		/// </summary>
		public static object axiom_function_map;

		/// <summary>
		/// Searched by every mupad lookup. mupad_maps returns it alone when constants_only is
		/// non-null, for example the VariableOnly.singleton that labeled_lookup passes.
		/// </summary>
		public static object mupad_constant_map;

		/// <summary>
		/// Searched only when mupad_maps gets a null constants_only, and then ahead of
		/// mupad_constant_map.
		/// </summary>
		public static object mupad_function_map;
		
		/// <summary>
		/// Interned from an empty label vector with True as the second argument. Update assigns it,
		/// and no method in this class reads it.
		/// </summary>
		public static object wild_labels;
		
		/// <summary>
		/// Length of the "_0canonical" suffix, which is 11. strip_canonicalization_suffix removes
		/// this many characters, so the value has to stay equal to the literal suffix it tests for
		/// and that canonicalize_name appends.
		/// </summary>
		public static int canonical_suffix_length;
		
		/// <summary>
		/// Interned label set built from SYSTEM, VARIABLE and KEYWORD. Every keyword_label_map
		/// entry uses it as its value, so Update must assign it before that map is built, since
		/// each pair array captures the field's value at that moment.
		/// </summary>
		public static object keyword_labels;
		
		/// <summary>
		/// Hash map keyed by keyword names. canonicalize_labels treats a hit here as "this name is
		/// a keyword" and then unifies the stored labels with the caller's labels.
		/// </summary>
		public static object keyword_label_map;
		
		/// <summary>
		/// Three-argument function object over labeled_lookup (translate, name, labels). Update
		/// hands it one argument at a time to build the two labeled fields.
		/// </summary>
		public static object labeled_lookup_function;
		
		/// <summary>
		/// Two-argument function object over to_axiom (constants_only, name). In labeled_lookup it
		/// becomes the translate callback for to_axiom_labeled.
		/// </summary>
		public static object to_axiom_function;
		
		/// <summary>
		/// Object returned by calling labeled_lookup_function with to_axiom_function as its single
		/// argument. Each Update call rebuilds it.
		/// </summary>
		public static object to_axiom_labeled;
		
		/// <summary>
		/// Two-argument function object over to_mupad (constants_only, name). It is the translate
		/// callback for to_mupad_labeled.
		/// </summary>
		public static object to_mupad_function;
		
		/// <summary>
		/// Object returned by calling labeled_lookup_function with to_mupad_function as its single
		/// argument. Each Update call rebuilds it.
		/// </summary>
		public static object to_mupad_labeled;
		
		/// <summary>
		/// The order here is required. The delegates are created first because the last two
		/// statements of Update cast and call labeled_lookup_function and pass to_axiom_function
		/// and to_mupad_function. If Update ran first, the cast would produce null and the Call_1
		/// call would throw NullReferenceException.
		/// </summary>
		static values() {
			// The integer given to DelegateFunction.make matches the wrapped method's parameter
			// count: 2 for both lookups and for to_axiom and to_mupad, 3 for labeled_lookup.
			values.mlookup_inv_function = DelegateFunction.make(new F<object, object, object>(Hashtable.values.mlookupInv), 2);
			values.mlookup_function = DelegateFunction.make(new F<object, object, object>(Hashtable.values.mlookup), 2);
			values.labeled_lookup_function = DelegateFunction.make(new F<object, object, object, object>(values.labeled_lookup), 3);
			values.to_axiom_function = DelegateFunction.make(new F<object, object, object>(values.to_axiom), 2);
			values.to_mupad_function = DelegateFunction.make(new F<object, object, object>(values.to_mupad), 2);
			// Update is the only place that fills the tables, so it runs here and every lookup
			// after class initialisation sees populated fields.
			Update();
		}
		
		/// <summary>
		/// Rebuilds every table field from the literals below, then the two labeled functions. It
		/// reads the delegate fields but never replaces them, so it can be called again after the
		/// constructor to reset all tables at once. The statement order inside matters twice:
		/// keyword_labels must be assigned before keyword_label_map, and the delegates must already
		/// exist for the final two assignments.
		/// </summary>
		public static void Update() {
			// A null argument is the empty Cons list in this code. If these maps yield no match,
			// from_mathcad, to_mathcad and to_mathcad_func return their input unchanged through
			// lookup_or_self.
			values.mathcad_function_map = Hashtable.values.make_many_to_one_map(null);
			// Built the same way as mathcad_function_map, from an empty (null) pair list.
			values.mathcad_name_map = Hashtable.values.make_many_to_one_map(null);
			// Each pair is a two-element object array. This short table is written as a Cons chain
			// ending in null, while the larger tables go through VecBuilder and AsList. Besides
			// hex-named keys, it pairs "mc_e" with "%e", "I" with "%i", "mc_Catalan" with
			// "CatalanConstant" and "RD_NINF" with "MinusInfinity".
			values.axiom_constant_map = Hashtable.values.make_many_to_one_map(
				new Cons(new object[] {
							"hex_6D635FCF80",
							"%pi"}, new Cons(new object[] {
								"mc_e",
								"%e"}, new Cons(new object[] {
									"I",
									"%i"}, new Cons(new object[] {
									"hex_6D635FCEB3",
									"EulerConstant"}, new Cons(new object[] {
										"mc_Catalan",
										"CatalanConstant"}, new Cons(new object[] {
											"hex_6D635FE2889E",
											"Infinity"}, new Cons(new object[] {
												"RD_NINF",
												"MinusInfinity"}, null))))))));
			// Many first elements appear with more than one partner: "mc_exp" with "mcad_exp" and
			// "exp", and "mc_Psi" with three partners. Some partners appear under two keys, such
			// as "mcad_J0_scaled" under "mc_J0_2E_sc" and a hex name. "op_abs" and "op_sqrt" are
			// paired with themselves as well as with "abs" and "sqrt", and "int" is paired with
			// "integral". Which partner a lookup returns for a repeated name is decided inside
			// make_many_to_one_map and the lookup functions, not here.
			values.axiom_function_map = Hashtable.values.make_many_to_one_map(
				VecBuilder.make(269).Push1(
					new object[] {
						"mc_exp",
						"mcad_exp"}).Push4(
					new object[] {
						"mc_exp",
						"exp"},
					new object[] {
						"mc_log",
						"mcad_log"},
					new object[] {
						"mc_ln0",
						"mcad_ln0"},
					new object[] {
						"mc_ln",
						"mcad_ln"}).Push4(
					new object[] {
						"mc_ln",
						"log"},
					new object[] {
						"mc_ln0",
						"mcad_ln0"},
					new object[] {
						"mc_sin",
						"mcad_sin"},
					new object[] {
						"mc_sin",
						"sin"}).Push4(
					new object[] {
						"mc_cos",
						"mcad_cos"},
					new object[] {
						"mc_cos",
						"cos"},
					new object[] {
						"mc_tan",
						"mcad_tan"},
					new object[] {
						"mc_tan",
						"tan"}).Push4(
					new object[] {
						"mc_sec",
						"mcad_sec"},
					new object[] {
						"mc_sec",
						"sec"},
					new object[] {
						"mc_csc",
						"mcad_csc"},
					new object[] {
						"mc_csc",
						"csc"}).Push4(
					new object[] {
						"mc_cot",
						"mcad_cot"},
					new object[] {
						"mc_cot",
						"cot"},
					new object[] {
						"mc_asin",
						"mcad_asin"},
					new object[] {
						"mc_asin",
						"asin"}).Push4(
					new object[] {
						"mc_acos",
						"mcad_acos"},
					new object[] {
						"mc_acos",
						"acos"},
					new object[] {
						"mc_atan",
						"mcad_atan"},
					new object[] {
						"mc_atan",
						"atan"}).Push4(
					new object[] {
						"mc_acsc",
						"mcad_acsc"},
					new object[] {
						"mc_acsc",
						"acsc"},
					new object[] {
						"mc_asec",
						"mcad_asec"},
					new object[] {
						"mc_asec",
						"asec"}).Push4(
					new object[] {
						"mc_acot",
						"mcad_acot"},
					new object[] {
						"mc_acot",
						"acot"},
					new object[] {
						"mc_sinh",
						"mcad_sinh"},
					new object[] {
						"mc_sinh",
						"sinh"}).Push4(
					new object[] {
						"mc_cosh",
						"mcad_cosh"},
					new object[] {
						"mc_cosh",
						"cosh"},
					new object[] {
						"mc_tanh",
						"mcad_tanh"},
					new object[] {
						"mc_tanh",
						"tanh"}).Push4(
					new object[] {
						"mc_sech",
						"mcad_sech"},
					new object[] {
						"mc_sech",
						"sech"},
					new object[] {
						"mc_csch",
						"mcad_csch"},
					new object[] {
						"mc_csch",
						"csch"}).Push4(
					new object[] {
						"mc_coth",
						"mcad_coth"},
					new object[] {
						"mc_coth",
						"coth"},
					new object[] {
						"mc_asinh",
						"mcad_asinh"},
					new object[] {
						"mc_asinh",
						"asinh"}).Push4(
					new object[] {
						"mc_acosh",
						"mcad_acosh"},
					new object[] {
						"mc_acosh",
						"acosh"},
					new object[] {
						"mc_atanh",
						"mcad_atanh"},
					new object[] {
						"mc_atanh",
						"atanh"}).Push4(
					new object[] {
						"mc_acsch",
						"mcad_acsch"},
					new object[] {
						"mc_acsch",
						"acsch"},
					new object[] {
						"mc_asech",
						"mcad_asech"},
					new object[] {
						"mc_asech",
						"asech"}).Push4(
					new object[] {
						"mc_acoth",
						"mcad_acoth"},
					new object[] {
						"mc_acoth",
						"acoth"},
					new object[] {
						"mc_atan2",
						"mcad_atan2"},
					new object[] {
						"mc_atan2",
						"atan2"}).Push4(
					new object[] {
						"mc_angle",
						"mcad_angle"},
					new object[] {
						"mc_angle",
						"angle"},
					new object[] {
						"mc_sinc",
						"mcad_sinc"},
					new object[] {
						"mc_J0",
						"mcad_J0"}).Push4(
					new object[] {
						"mc_J1",
						"mcad_J1"},
					new object[] {
						"mc_Jn",
						"mcad_Jn"},
					new object[] {
						"mc_Jn",
						"besselJ"},
					new object[] {
						"mc_J0_2E_sc",
						"mcad_J0_scaled"}).Push4(
					new object[] {
						"hex_6D635F4A30C286E2828A7363C287E2828A",
						"mcad_J0_scaled"},
					new object[] {
						"mc_J1_2E_sc",
						"mcad_J1_scaled"},
					new object[] {
						"hex_6D635F4A31C286E2828A7363C287E2828A",
						"mcad_J1_scaled"},
					new object[] {
						"mc_Jn_2E_sc",
						"mcad_Jn_scaled"}).Push4(
					new object[] {
						"hex_6D635F4A6EC286E2828A7363C287E2828A",
						"mcad_Jn_scaled"},
					new object[] {
						"mc_Y0",
						"mcad_Y0"},
					new object[] {
						"mc_Y1",
						"mcad_Y1"},
					new object[] {
						"mc_Yn",
						"mcad_Yn"}).Push4(
					new object[] {
						"mc_Yn",
						"besselY"},
					new object[] {
						"mc_Y0_2E_sc",
						"mcad_Y0_scaled"},
					new object[] {
						"hex_6D635F5930C286E2828A7363C287E2828A",
						"mcad_Y0_scaled"},
					new object[] {
						"mc_Y1_2E_sc",
						"mcad_Y1_scaled"}).Push4(
					new object[] {
						"hex_6D635F5931C286E2828A7363C287E2828A",
						"mcad_Y1_scaled"},
					new object[] {
						"mc_Yn_2E_sc",
						"mcad_Yn_scaled"},
					new object[] {
						"hex_6D635F596EC286E2828A7363C287E2828A",
						"mcad_Yn_scaled"},
					new object[] {
						"mc_I0",
						"mcad_I0"}).Push4(
					new object[] {
						"mc_I1",
						"mcad_I1"},
					new object[] {
						"mc_In",
						"mcad_In"},
					new object[] {
						"mc_In",
						"besselI"},
					new object[] {
						"mc_I0_2E_sc",
						"mcad_I0_scaled"}).Push4(
					new object[] {
						"hex_6D635F4930C286E2828A7363C287E2828A",
						"mcad_I0_scaled"},
					new object[] {
						"mc_I1_2E_sc",
						"mcad_I1_scaled"},
					new object[] {
						"hex_6D635F4931C286E2828A7363C287E2828A",
						"mcad_I1_scaled"},
					new object[] {
						"mc_In_2E_sc",
						"mcad_In_scaled"}).Push4(
					new object[] {
						"hex_6D635F496EC286E2828A7363C287E2828A",
						"mcad_In_scaled"},
					new object[] {
						"mc_K0",
						"mcad_K0"},
					new object[] {
						"mc_K1",
						"mcad_K1"},
					new object[] {
						"mc_Kn",
						"mcad_Kn"}).Push4(
					new object[] {
						"mc_Kn",
						"besselK"},
					new object[] {
						"mc_K0_2E_sc",
						"mcad_K0_scaled"},
					new object[] {
						"hex_6D635F4B30C286E2828A7363C287E2828A",
						"mcad_K0_scaled"},
					new object[] {
						"mc_K1_2E_sc",
						"mcad_K1_scaled"}).Push4(
					new object[] {
						"hex_6D635F4B31C286E2828A7363C287E2828A",
						"mcad_K1_scaled"},
					new object[] {
						"mc_Kn_2E_sc",
						"mcad_Kn_scaled"},
					new object[] {
						"hex_6D635F4B6EC286E2828A7363C287E2828A",
						"mcad_Kn_scaled"},
					new object[] {
						"mc_H1",
						"mcad_H1"}).Push4(
					new object[] {
						"mc_H2",
						"mcad_H2"},
					new object[] {
						"mc_H1",
						"hankelH1"},
					new object[] {
						"mc_H2",
						"hankelH2"},
					new object[] {
						"hex_6D635F4831C286E2828A7363C287E2828A",
						"mcad_H1_scaled"}).Push4(
					new object[] {
						"hex_6D635F4832C286E2828A7363C287E2828A",
						"mcad_H2_scaled"},
					new object[] {
						"mc_H1_2E_sc",
						"mcad_H1_scaled"},
					new object[] {
						"mc_H2_2E_sc",
						"mcad_H2_scaled"},
					new object[] {
						"mc_Ai",
						"mcad_airyAi"}).Push4(
					new object[] {
						"mc_Ai",
						"airyAi"},
					new object[] {
						"mc_Bi",
						"mcad_airyBi"},
					new object[] {
						"mc_Bi",
						"airyBi"},
					new object[] {
						"mc_DAi",
						"mcad_airyAiPrime"}).Push4(
					new object[] {
						"mc_DAi",
						"airyAiPrime"},
					new object[] {
						"mc_DBi",
						"mcad_airyBiPrime"},
					new object[] {
						"mc_DBi",
						"airyBiPrime"},
					new object[] {
						"mc_Ai_2E_sc",
						"mcad_Ai_scaled"}).Push4(
					new object[] {
						"mc_Bi_2E_sc",
						"mcad_Bi_scaled"},
					new object[] {
						"mc_DAi_2E_sc",
						"mcad_DAi_scaled"},
					new object[] {
						"mc_DBi_2E_sc",
						"mcad_DBi_scaled"},
					new object[] {
						"hex_6D635F4169C286E2828A7363C287E2828A",
						"mcad_Ai_scaled"}).Push4(
					new object[] {
						"hex_6D635F4269C286E2828A7363C287E2828A",
						"mcad_Bi_scaled"},
					new object[] {
						"hex_6D635F444169C286E2828A7363C287E2828A",
						"mcad_DAi_scaled"},
					new object[] {
						"hex_6D635F444269C286E2828A7363C287E2828A",
						"mcad_DBi_scaled"},
					new object[] {
						"mc_js",
						"mcad_js"}).Push4(
					new object[] {
						"mc_ys",
						"mcad_ys"},
					new object[] {
						"mc_ber",
						"mcad_ber"},
					new object[] {
						"mc_ber",
						"kelvinBer"},
					new object[] {
						"mc_bei",
						"mcad_bei"}).Push4(
					new object[] {
						"mc_bei",
						"kelvinBei"},
					new object[] {
						"op_abs",
						"op_abs"},
					new object[] {
						"op_abs",
						"abs"},
					new object[] {
						"mc_abs",
						"mcad_abs"}).Push4(
					new object[] {
						"mc_det",
						"mcad_det"},
					new object[] {
						"mc_norm",
						"mcad_norm"},
					new object[] {
						"mc_norm1",
						"mcad_norm1"},
					new object[] {
						"mc_norm2",
						"mcad_norm2"}).Push4(
					new object[] {
						"mc_normi",
						"mcad_normi"},
					new object[] {
						"mc_norme",
						"mcad_norme"},
					new object[] {
						"mc_cond1",
						"mcad_cond1"},
					new object[] {
						"mc_cond2",
						"mcad_cond2"}).Push4(
					new object[] {
						"mc_condi",
						"mcad_condi"},
					new object[] {
						"mc_conde",
						"mcad_conde"},
					new object[] {
						"mc_match",
						"mcad_match"},
					new object[] {
						"mc_lookup",
						"mcad_lookup"}).Push4(
					new object[] {
						"mc_hlookup",
						"mcad_hlookup"},
					new object[] {
						"mc_vlookup",
						"mcad_vlookup"},
					new object[] {
						"mc_vhlookup",
						"mcad_vhlookup"},
					new object[] {
						"mc_fact2",
						"mcad_fact2"}).Push4(
					new object[] {
						"mc_IsPrime",
						"mcad_IsPrime"},
					new object[] {
						"mc_numer",
						"mcad_numer"},
					new object[] {
						"mc_denom",
						"mcad_denom"},
					new object[] {
						"hex_6D635FCE93",
						"mcad_gamma"}).Push4(
					new object[] {
						"hex_6D635FCE93",
						"Gamma"},
					new object[] {
						"hex_6D635FCE94",
						"mcad_dirac"},
					new object[] {
						"hex_6D635FCE94",
						"mc_dirac"},
					new object[] {
						"mc_beta",
						"mcad_beta"}).Push4(
					new object[] {
						"mc_beta",
						"Beta"},
					new object[] {
						"mc_Psi",
						"mcad_Psi"},
					new object[] {
						"mc_Psi",
						"digamma"},
					new object[] {
						"mc_Psi",
						"polygamma"}).Push4(
					new object[] {
						"mc_Zeta",
						"mcad_Zeta"},
					new object[] {
						"mc_Zeta",
						"riemannZeta"},
					new object[] {
						"mc_dilog",
						"mcad_dilog"},
					new object[] {
						"mc_dilog",
						"dilog"}).Push4(
					new object[] {
						"mc_polylog",
						"mcad_polylog"},
					new object[] {
						"mc_polylog",
						"polylog"},
					new object[] {
						"mc_Ei",
						"mcad_Ei"},
					new object[] {
						"mc_Ei",
						"Ei"}).Push4(
					new object[] {
						"mc_Ci",
						"mcad_Ci"},
					new object[] {
						"mc_Ci",
						"Ci"},
					new object[] {
						"mc_Si",
						"mcad_Si"},
					new object[] {
						"mc_Si",
						"Si"}).Push4(
					new object[] {
						"mc_Chi",
						"mcad_Chi"},
					new object[] {
						"mc_Chi",
						"Chi"},
					new object[] {
						"mc_Shi",
						"mcad_Shi"},
					new object[] {
						"mc_Shi",
						"Shi"}).Push4(
					new object[] {
						"mc_LambertW",
						"mcad_LambertW"},
					new object[] {
						"mc_LambertW",
						"lambertW"},
					new object[] {
						"mc_FresnelC",
						"mcad_FresnelC"},
					new object[] {
						"mc_FresnelC",
						"fresnelC"}).Push4(
					new object[] {
						"mc_FresnelS",
						"mcad_FresnelS"},
					new object[] {
						"mc_FresnelS",
						"fresnelS"},
					new object[] {
						"mc_hypergeom",
						"mcad_hypergeom"},
					new object[] {
						"mc_hypergeom",
						"hypergeometricF"}).Push4(
					new object[] {
						"hex_6D635F6C6ECE93",
						"mcad_loggamma"},
					new object[] {
						"hex_6D635FCEB4",
						"mcad_kroneckerDelta"},
					new object[] {
						"hex_6D635FCEA6",
						"mcad_heaviside"},
					new object[] {
						"mc_erf",
						"mcad_erf"}).Push4(
					new object[] {
						"mc_erf",
						"erf"},
					new object[] {
						"mc_erfc",
						"mcad_erfc"},
					new object[] {
						"mc_Re",
						"mcad_Re"},
					new object[] {
						"mc_Re",
						"Re"}).Push4(
					new object[] {
						"mc_Im",
						"mcad_Im"},
					new object[] {
						"mc_Im",
						"Im"},
					new object[] {
						"mc_arg",
						"mcad_arg"},
					new object[] {
						"mc_sign",
						"mcad_sign"}).Push4(
					new object[] {
						"mc_csgn",
						"mcad_csgn"},
					new object[] {
						"mc_signum",
						"mcad_signum"},
					new object[] {
						"mc_mod",
						"mcad_mod"},
					new object[] {
						"mc_mod",
						"_mod"}).Push4(
					new object[] {
						"mc_gcd",
						"mcad_gcd"},
					new object[] {
						"mc_gcd",
						"gcd"},
					new object[] {
						"mc_lcm",
						"mcad_lcm"},
					new object[] {
						"mc_lcm",
						"lcm"}).Push4(
					new object[] {
						"mc_combin",
						"mcad_combin"},
					new object[] {
						"mc_combin",
						"binomial"},
					new object[] {
						"mc_identity",
						"mcad_identity"},
					new object[] {
						"mc_matrix",
						"mcad_matrix"}).Push4(
					new object[] {
						"mc_diag",
						"mcad_diag"},
					new object[] {
						"mc_cholesky",
						"mcad_cholesky"},
					new object[] {
						"mc_Cholesky",
						"mcad_Cholesky"},
					new object[] {
						"mc_qr",
						"mcad_qr"}).Push4(
					new object[] {
						"mc_QR",
						"mcad_QR"},
					new object[] {
						"mc_lu",
						"mcad_lu"},
					new object[] {
						"mc_LU",
						"mcad_LU"},
					new object[] {
						"mc_svd",
						"mcad_svd"}).Push4(
					new object[] {
						"mc_svd2",
						"mcad_svd2"},
					new object[] {
						"mc_svds",
						"mcad_svds"},
					new object[] {
						"mc_deconvolve",
						"mcad_deconvolve"},
					new object[] {
						"mc_dft",
						"mcad_dft"}).Push4(
					new object[] {
						"mc_idft",
						"mcad_idft"},
					new object[] {
						"mc_submatrix",
						"mcad_submatrix"},
					new object[] {
						"mc_rows",
						"mcad_rows"},
					new object[] {
						"mc_rows",
						"nrows"}).Push4(
					new object[] {
						"mc_cols",
						"mcad_cols"},
					new object[] {
						"mc_cols",
						"ncols"},
					new object[] {
						"mc_augment",
						"mcad_augment"},
					new object[] {
						"mc_augment",
						"concatMatrix"}).Push4(
					new object[] {
						"mc_stack",
						"mcad_stack"},
					new object[] {
						"mc_stack",
						"stackMatrix"},
					new object[] {
						"mc_last",
						"mcad_last"},
					new object[] {
						"mc_length",
						"mcad_length"}).Push4(
					new object[] {
						"mc_lsolve",
						"mcad_lsolve"},
					new object[] {
						"mc_geninv",
						"mcad_geninv"},
					new object[] {
						"mc_rank",
						"mcad_rank"},
					new object[] {
						"mc_rank",
						"rank"}).Push4(
					new object[] {
						"mc_rref",
						"mcad_rref"},
					new object[] {
						"mc_eigenvals",
						"mcad_eigenvals"},
					new object[] {
						"mc_eigenvec",
						"mcad_eigenvec"},
					new object[] {
						"mc_eigenvecs",
						"mcad_eigenvecs"}).Push4(
					new object[] {
						"mc_genvecs",
						"mcad_genvecs"},
					new object[] {
						"mc_genvals",
						"mcad_genvals"},
					new object[] {
						"mc_tr",
						"mcad_tr"},
					new object[] {
						"mc_sort",
						"mcad_sort"}).Push4(
					new object[] {
						"mc_reverse",
						"mcad_reverse"},
					new object[] {
						"mc_csort",
						"mcad_csort"},
					new object[] {
						"mc_rsort",
						"mcad_rsort"},
					new object[] {
						"mc_max",
						"mcad_max"}).Push4(
					new object[] {
						"mc_max",
						"max"},
					new object[] {
						"mc_min",
						"mcad_min"},
					new object[] {
						"mc_min",
						"min"},
					new object[] {
						"mc_ceil",
						"mcad_ceil"}).Push4(
					new object[] {
						"mc_ceil",
						"ceil"},
					new object[] {
						"mc_Ceil",
						"mcad_Ceil"},
					new object[] {
						"mc_floor",
						"mcad_floor"},
					new object[] {
						"mc_floor",
						"floor"}).Push4(
					new object[] {
						"mc_Floor",
						"mcad_Floor"},
					new object[] {
						"mc_round",
						"mcad_round"},
					new object[] {
						"mc_round",
						"round"},
					new object[] {
						"mc_Round",
						"mcad_Round"}).Push4(
					new object[] {
						"mc_trunc",
						"mcad_trunc"},
					new object[] {
						"mc_trunc",
						"trunc"},
					new object[] {
						"mc_Trunc",
						"mcad_Trunc"},
					new object[] {
						"mc_sleep",
						"mcad_sleep"}).Push4(
					new object[] {
						"int",
						"integral"},
					new object[] {
						"op_sqrt",
						"op_sqrt"},
					new object[] {
						"op_sqrt",
						"sqrt"},
					new object[] {
						"hex_6D635FCEB5",
						"mcad_tensor_epsilon"}).AsList());
			// Most keys are hex names paired with mcvar_ names. "hex_6D635FE2889E" is paired with
			// both "infinity" and "RD_INF", and "mc_undefined" with both "undefined" and "FAIL".
			// "hex_6D635FCF80" is paired with "PI" here but with "%pi" in axiom_constant_map, so
			// the same key translates differently for each target.
			values.mupad_constant_map = Hashtable.values.make_many_to_one_map(
				VecBuilder.make(61).Push1(
					new object[] {
						"hex_6D635FCEB1",
						"mcvar_alpha"}).Push4(
					new object[] {
						"hex_6D635FCEB2",
						"mcvar_beta"},
					new object[] {
						"hex_6D635FCF87",
						"mcvar_chi"},
					new object[] {
						"hex_6D635FCEB4",
						"mcvar_delta"},
					new object[] {
						"hex_6D635FCEB5",
						"mcvar_epsilon"}).Push4(
					new object[] {
						"hex_6D635FCF86",
						"mcvar_phi"},
					new object[] {
						"hex_6D635FCEB3",
						"EULER"},
					new object[] {
						"hex_6D635FCEB7",
						"mcvar_eta"},
					new object[] {
						"hex_6D635FCEB9",
						"mcvar_iota"}).Push4(
					new object[] {
						"hex_6D635FCF95",
						"mcvar_script_phi"},
					new object[] {
						"hex_6D635FCEBA",
						"mcvar_kappa"},
					new object[] {
						"hex_6D635FCEBB",
						"mcvar_lambda"},
					new object[] {
						"hex_6D635FCEBC",
						"mcvar_mu"}).Push4(
					new object[] {
						"hex_6D635FCEBF",
						"mcvar_omicron"},
					new object[] {
						"hex_6D635FCF80",
						"PI"},
					new object[] {
						"hex_6D635FCEB8",
						"mcvar_theta"},
					new object[] {
						"hex_6D635FCF81",
						"mcvar_rho"}).Push4(
					new object[] {
						"hex_6D635FCF83",
						"mcvar_sigma"},
					new object[] {
						"hex_6D635FCF84",
						"mcvar_tau"},
					new object[] {
						"hex_6D635FCF85",
						"mcvar_upsilon"},
					new object[] {
						"hex_6D635FCF96",
						"mcvar_omega_pi"}).Push4(
					new object[] {
						"hex_6D635FCF89",
						"mcvar_omega"},
					new object[] {
						"hex_6D635FCEBE",
						"mcvar_xi"},
					new object[] {
						"hex_6D635FCF88",
						"mcvar_psi"},
					new object[] {
						"hex_6D635FCEB6",
						"mcvar_zeta"}).Push4(
					new object[] {
						"hex_6D635FCE91",
						"mcvar_Alpha"},
					new object[] {
						"hex_6D635FCE92",
						"mcvar_Beta"},
					new object[] {
						"hex_6D635FCEA7",
						"mcvar_Chi"},
					new object[] {
						"hex_6D635FCE94",
						"mcvar_Delta"}).Push4(
					new object[] {
						"hex_6D635FCE93",
						"mcvar_Gamma"},
					new object[] {
						"hex_6D635FCE95",
						"mcvar_Epsilon"},
					new object[] {
						"hex_6D635FCEA6",
						"mcvar_Phi"},
					new object[] {
						"hex_6D635FCE97",
						"mcvar_Nu"}).Push4(
					new object[] {
						"hex_6D635FCE99",
						"mcvar_Iota"},
					new object[] {
						"hex_6D635FCF91",
						"mcvar_THETA"},
					new object[] {
						"hex_6D635FCE9A",
						"mcvar_Kappa"},
					new object[] {
						"hex_6D635FCE9B",
						"mcvar_Lambda"}).Push4(
					new object[] {
						"hex_6D635FCE9C",
						"mcvar_Mu"},
					new object[] {
						"hex_6D635FCE9D",
						"mcvar_Eta"},
					new object[] {
						"hex_6D635FCE9F",
						"mcvar_Omicron"},
					new object[] {
						"hex_6D635FCEA0",
						"mcvar_Pi"}).Push4(
					new object[] {
						"hex_6D635FCE98",
						"mcvar_Theta"},
					new object[] {
						"hex_6D635FCEA1",
						"mcvar_Rho"},
					new object[] {
						"hex_6D635FCEA3",
						"mcvar_Sigma"},
					new object[] {
						"hex_6D635FCEA4",
						"mcvar_Tau"}).Push4(
					new object[] {
						"hex_6D635FCEA5",
						"mcvar_Upsilon"},
					new object[] {
						"hex_6D635FCF82",
						"mcvar_V"},
					new object[] {
						"hex_6D635FCEA9",
						"mcvar_Omega"},
					new object[] {
						"hex_6D635FCE9E",
						"mcvar_Xi"}).Push4(
					new object[] {
						"hex_6D635FCEA8",
						"mcvar_Psi"},
					new object[] {
						"hex_6D635FCE96",
						"mcvar_Zeta"},
					new object[] {
						"hex_6D635FE28482",
						"C_"},
					new object[] {
						"hex_6D635FE2849A",
						"Q_"}).Push4(
					new object[] {
						"hex_6D635FE2849D",
						"R_"},
					new object[] {
						"hex_6D635FE284A4",
						"Z_"},
					new object[] {
						"hex_6D635FE2889E",
						"infinity"},
					new object[] {
						"hex_6D635FE2889E",
						"RD_INF"}).Push4(
					new object[] {
						"mc_e",
						"E"},
					new object[] {
						"mc_Catalan",
						"CATALAN"},
					new object[] {
						"mc_undefined",
						"undefined"},
					new object[] {
						"mc_undefined",
						"FAIL"}).AsList());
			// Besides function names, this table holds operator names such as "op_add" (paired
			// with itself and "add_i4"), "op_sub" (with "sub_i4") and "op_element_of" (with "in"),
			// plus many read and write names whose only partner is the mcad_ form. The keys
			// "hex_6D635FCEB4", "hex_6D635FCEA6" and "hex_6D635FCE93" also occur in
			// mupad_constant_map with mcvar_ partners. Because mupad_maps lists this table first,
			// a name it resolves here never reaches the constant table.
			values.mupad_function_map = Hashtable.values.make_many_to_one_map(
				VecBuilder.make(320).Push4(
					new object[] {
						"hex_6D635FCEB4",
						"mcad_kroneckerDelta"},
					new object[] {
						"hex_6D635FCEB4",
						"kroneckerDelta"},
					new object[] {
						"hex_6D635FCEA6",
						"mcad_heaviside"},
					new object[] {
						"hex_6D635FCEA6",
						"heaviside"}).Push4(
					new object[] {
						"hex_6D635FCE93",
						"mcad_gamma"},
					new object[] {
						"hex_6D635FCE93",
						"gamma"},
					new object[] {
						"hex_6D635FCE93",
						"igamma"},
					new object[] {
						"hex_6D635FCE94",
						"mcad_dirac"}).Push4(
					new object[] {
						"op_element_of",
						"op_element_of"},
					new object[] {
						"op_element_of",
						"in"},
					new object[] {
						"hex_6D635FCEB5",
						"mcad_tensor_epsilon"},
					new object[] {
						"hex_6D635FE28888",
						"xin"}).Push4(
					new object[] {
						"mc_sin",
						"mcad_sin"},
					new object[] {
						"mc_sin",
						"sin"},
					new object[] {
						"mc_cos",
						"mcad_cos"},
					new object[] {
						"mc_cos",
						"cos"}).Push4(
					new object[] {
						"mc_tan",
						"mcad_tan"},
					new object[] {
						"mc_tan",
						"tan"},
					new object[] {
						"mc_sec",
						"mcad_sec"},
					new object[] {
						"mc_sec",
						"sec"}).Push4(
					new object[] {
						"mc_csc",
						"mcad_csc"},
					new object[] {
						"mc_csc",
						"csc"},
					new object[] {
						"mc_cot",
						"mcad_cot"},
					new object[] {
						"mc_cot",
						"cot"}).Push4(
					new object[] {
						"mc_asin",
						"mcad_arcsin"},
					new object[] {
						"mc_asin",
						"arcsin"},
					new object[] {
						"mc_acos",
						"mcad_arccos"},
					new object[] {
						"mc_acos",
						"arccos"}).Push4(
					new object[] {
						"mc_atan",
						"mcad_arctan"},
					new object[] {
						"mc_atan",
						"arctan"},
					new object[] {
						"mc_acsc",
						"mcad_arccsc"},
					new object[] {
						"mc_acsc",
						"arccsc"}).Push4(
					new object[] {
						"mc_asec",
						"mcad_arcsec"},
					new object[] {
						"mc_asec",
						"arcsec"},
					new object[] {
						"mc_acot",
						"mcad_arccot"},
					new object[] {
						"mc_acot",
						"arccot"}).Push4(
					new object[] {
						"mc_sinh",
						"mcad_sinh"},
					new object[] {
						"mc_sinh",
						"sinh"},
					new object[] {
						"mc_cosh",
						"mcad_cosh"},
					new object[] {
						"mc_cosh",
						"cosh"}).Push4(
					new object[] {
						"mc_tanh",
						"mcad_tanh"},
					new object[] {
						"mc_tanh",
						"tanh"},
					new object[] {
						"mc_sech",
						"mcad_sech"},
					new object[] {
						"mc_sech",
						"sech"}).Push4(
					new object[] {
						"mc_csch",
						"mcad_csch"},
					new object[] {
						"mc_csch",
						"csch"},
					new object[] {
						"mc_coth",
						"mcad_coth"},
					new object[] {
						"mc_coth",
						"coth"}).Push4(
					new object[] {
						"mc_asinh",
						"mcad_arcsinh"},
					new object[] {
						"mc_asinh",
						"arcsinh"},
					new object[] {
						"mc_acosh",
						"mcad_arccosh"},
					new object[] {
						"mc_acosh",
						"arccosh"}).Push4(
					new object[] {
						"mc_atanh",
						"mcad_arctanh"},
					new object[] {
						"mc_atanh",
						"arctanh"},
					new object[] {
						"mc_acsch",
						"mcad_arccsch"},
					new object[] {
						"mc_acsch",
						"arccsch"}).Push4(
					new object[] {
						"mc_asech",
						"mcad_arcsech"},
					new object[] {
						"mc_asech",
						"arcsech"},
					new object[] {
						"mc_acoth",
						"mcad_arccoth"},
					new object[] {
						"mc_acoth",
						"arccoth"}).Push4(
					new object[] {
						"mc_atan2",
						"mcad_atan2"},
					new object[] {
						"mc_sinc",
						"mcad_sinc"},
					new object[] {
						"mc_fact2",
						"fact2"},
					new object[] {
						"mc_fact2",
						"mcad_fact2"}).Push4(
					new object[] {
						"mc_I0",
						"mcad_I0"},
					new object[] {
						"mc_J0",
						"mcad_J0"},
					new object[] {
						"mc_K0",
						"mcad_K0"},
					new object[] {
						"mc_Y0",
						"mcad_Y0"}).Push4(
					new object[] {
						"mc_I1",
						"mcad_I1"},
					new object[] {
						"mc_J1",
						"mcad_J1"},
					new object[] {
						"mc_K1",
						"mcad_K1"},
					new object[] {
						"mc_Y1",
						"mcad_Y1"}).Push4(
					new object[] {
						"mc_In",
						"mcad_In"},
					new object[] {
						"mc_In",
						"besselI"},
					new object[] {
						"mc_Jn",
						"mcad_Jn"},
					new object[] {
						"mc_Jn",
						"besselJ"}).Push4(
					new object[] {
						"mc_Kn",
						"mcad_Kn"},
					new object[] {
						"mc_Kn",
						"besselK"},
					new object[] {
						"mc_Yn",
						"mcad_Yn"},
					new object[] {
						"mc_Yn",
						"besselY"}).Push4(
					new object[] {
						"hex_6D635F4930C286E2828A7363C287E2828A",
						"mcad_I0_scaled"},
					new object[] {
						"hex_6D635F4A30C286E2828A7363C287E2828A",
						"mcad_J0_scaled"},
					new object[] {
						"hex_6D635F4B30C286E2828A7363C287E2828A",
						"mcad_K0_scaled"},
					new object[] {
						"hex_6D635F5930C286E2828A7363C287E2828A",
						"mcad_Y0_scaled"}).Push4(
					new object[] {
						"mc_I0_2E_sc",
						"mcad_I0_scaled"},
					new object[] {
						"mc_J0_2E_sc",
						"mcad_J0_scaled"},
					new object[] {
						"mc_K0_2E_sc",
						"mcad_K0_scaled"},
					new object[] {
						"mc_Y0_2E_sc",
						"mcad_Y0_scaled"}).Push4(
					new object[] {
						"hex_6D635F4931C286E2828A7363C287E2828A",
						"mcad_I1_scaled"},
					new object[] {
						"hex_6D635F4A31C286E2828A7363C287E2828A",
						"mcad_J1_scaled"},
					new object[] {
						"hex_6D635F4B31C286E2828A7363C287E2828A",
						"mcad_K1_scaled"},
					new object[] {
						"hex_6D635F5931C286E2828A7363C287E2828A",
						"mcad_Y1_scaled"}).Push4(
					new object[] {
						"mc_I1_2E_sc",
						"mcad_I1_scaled"},
					new object[] {
						"mc_J1_2E_sc",
						"mcad_J1_scaled"},
					new object[] {
						"mc_K1_2E_sc",
						"mcad_K1_scaled"},
					new object[] {
						"mc_Y1_2E_sc",
						"mcad_Y1_scaled"}).Push4(
					new object[] {
						"hex_6D635F496EC286E2828A7363C287E2828A",
						"mcad_In_scaled"},
					new object[] {
						"hex_6D635F4A6EC286E2828A7363C287E2828A",
						"mcad_Jn_scaled"},
					new object[] {
						"hex_6D635F4B6EC286E2828A7363C287E2828A",
						"mcad_Kn_scaled"},
					new object[] {
						"hex_6D635F596EC286E2828A7363C287E2828A",
						"mcad_Yn_scaled"}).Push4(
					new object[] {
						"mc_In_2E_sc",
						"mcad_In_scaled"},
					new object[] {
						"mc_Jn_2E_sc",
						"mcad_Jn_scaled"},
					new object[] {
						"mc_Kn_2E_sc",
						"mcad_Kn_scaled"},
					new object[] {
						"mc_Yn_2E_sc",
						"mcad_Yn_scaled"}).Push4(
					new object[] {
						"mc_H1",
						"mcad_H1"},
					new object[] {
						"mc_H2",
						"mcad_H2"},
					new object[] {
						"hex_6D635F4831C286E2828A7363C287E2828A",
						"mcad_H1_scaled"},
					new object[] {
						"hex_6D635F4832C286E2828A7363C287E2828A",
						"mcad_H2_scaled"}).Push4(
					new object[] {
						"mc_H1_2E_sc",
						"mcad_H1_scaled"},
					new object[] {
						"mc_H2_2E_sc",
						"mcad_H2_scaled"},
					new object[] {
						"mc_Ai",
						"mcad_Ai"},
					new object[] {
						"mc_Bi",
						"mcad_Bi"}).Push4(
					new object[] {
						"hex_6D635F4169C286E2828A7363C287E2828A",
						"mcad_Ai_scaled"},
					new object[] {
						"hex_6D635F4269C286E2828A7363C287E2828A",
						"mcad_Bi_scaled"},
					new object[] {
						"mc_Ai_2E_sc",
						"mcad_Ai_scaled"},
					new object[] {
						"mc_Bi_2E_sc",
						"mcad_Bi_scaled"}).Push4(
					new object[] {
						"mc_DAi",
						"mcad_DAi"},
					new object[] {
						"mc_DBi",
						"mcad_DBi"},
					new object[] {
						"hex_6D635F444169C286E2828A7363C287E2828A",
						"mcad_DAi_scaled"},
					new object[] {
						"hex_6D635F444269C286E2828A7363C287E2828A",
						"mcad_DBi_scaled"}).Push4(
					new object[] {
						"mc_DAi_2E_sc",
						"mcad_DAi_scaled"},
					new object[] {
						"mc_DBi_2E_sc",
						"mcad_DBi_scaled"},
					new object[] {
						"mc_js",
						"mcad_js"},
					new object[] {
						"mc_ys",
						"mcad_ys"}).Push4(
					new object[] {
						"mc_erf",
						"mcad_erf"},
					new object[] {
						"mc_erf",
						"erf"},
					new object[] {
						"mc_erfc",
						"mcad_erfc"},
					new object[] {
						"mc_erfc",
						"erfc"}).Push4(
					new object[] {
						"mc_bei",
						"mcad_bei"},
					new object[] {
						"mc_ber",
						"mcad_ber"},
					new object[] {
						"mc_beta",
						"mcad_beta"},
					new object[] {
						"mc_beta",
						"beta"}).Push4(
					new object[] {
						"mc_Psi",
						"mcad_Psi"},
					new object[] {
						"mc_Zeta",
						"mcad_Zeta"},
					new object[] {
						"mc_Zeta",
						"zeta"},
					new object[] {
						"mc_dilog",
						"mcad_dilog"}).Push4(
					new object[] {
						"mc_dilog",
						"dilog"},
					new object[] {
						"mc_polylog",
						"mcad_polylog"},
					new object[] {
						"mc_polylog",
						"polylog"},
					new object[] {
						"mc_EllipticK",
						"mcad_EllipticK"}).Push4(
					new object[] {
						"mc_EllipticK",
						"ellipticK"},
					new object[] {
						"mc_EllipticCK",
						"mcad_EllipticCK"},
					new object[] {
						"mc_EllipticCK",
						"ellipticCK"},
					new object[] {
						"mc_EllipticF",
						"mcad_EllipticF"}).Push4(
					new object[] {
						"mc_EllipticF",
						"ellipticF"},
					new object[] {
						"mc_EllipticE",
						"mcad_EllipticE"},
					new object[] {
						"mc_EllipticE",
						"ellipticE"},
					new object[] {
						"mc_EllipticCE",
						"mcad_EllipticCE"}).Push4(
					new object[] {
						"mc_EllipticCE",
						"ellipticCE"},
					new object[] {
						"mc_EllipticPi",
						"mcad_EllipticPi"},
					new object[] {
						"mc_EllipticPi",
						"ellipticPi"},
					new object[] {
						"mc_EllipticCPi",
						"mcad_EllipticCPi"}).Push4(
					new object[] {
						"mc_EllipticCPi",
						"ellipticCPi"},
					new object[] {
						"mc_FresnelC",
						"mcad_FresnelC"},
					new object[] {
						"mc_FresnelC",
						"fresnelC"},
					new object[] {
						"mc_FresnelS",
						"mcad_FresnelS"}).Push4(
					new object[] {
						"mc_FresnelS",
						"fresnelS"},
					new object[] {
						"mc_Ei",
						"mcad_Ei"},
					new object[] {
						"mc_LambertW",
						"mcad_LambertW"},
					new object[] {
						"mc_LambertW",
						"lambertW"}).Push4(
					new object[] {
						"mc_Ci",
						"mcad_Ci"},
					new object[] {
						"mc_Ci",
						"Ci"},
					new object[] {
						"mc_Si",
						"mcad_Si"},
					new object[] {
						"mc_Si",
						"Si"}).Push4(
					new object[] {
						"mc_Chi",
						"mcad_Chi"},
					new object[] {
						"mc_Chi",
						"Chi"},
					new object[] {
						"mc_Shi",
						"mcad_Shi"},
					new object[] {
						"mc_Shi",
						"Shi"}).Push4(
					new object[] {
						"mc_hypergeom",
						"mcad_hypergeom"},
					new object[] {
						"mc_IsInteger",
						"mcad_IsInteger"},
					new object[] {
						"mc_IsRational",
						"mcad_IsRational"},
					new object[] {
						"mc_IsReal",
						"mcad_IsReal"}).Push4(
					new object[] {
						"mc_IsComplex",
						"mcad_IsComplex"},
					new object[] {
						"mc_IsPrime",
						"mcad_IsPrime"},
					new object[] {
						"mc_Re",
						"mcad_Re"},
					new object[] {
						"mc_Re",
						"Re"}).Push4(
					new object[] {
						"mc_Im",
						"mcad_Im"},
					new object[] {
						"mc_Im",
						"Im"},
					new object[] {
						"mc_numer",
						"mcad_numer"},
					new object[] {
						"mc_numer",
						"numer"}).Push4(
					new object[] {
						"mc_denom",
						"mcad_denom"},
					new object[] {
						"mc_denom",
						"denom"},
					new object[] {
						"mc_arg",
						"mcad_arg"},
					new object[] {
						"mc_arg",
						"arg"}).Push4(
					new object[] {
						"mc_csgn",
						"mcad_csgn"},
					new object[] {
						"mc_sign",
						"mcad_sign"},
					new object[] {
						"mc_signum",
						"mcad_signum"},
					new object[] {
						"mc_mod",
						"mcad_mod"}).Push4(
					new object[] {
						"mc_mod",
						"_mod"},
					new object[] {
						"mc_gcd",
						"mcad_gcd"},
					new object[] {
						"mc_gcd",
						"gcd"},
					new object[] {
						"mc_lcm",
						"mcad_lcm"}).Push4(
					new object[] {
						"mc_lcm",
						"lcm"},
					new object[] {
						"mc_max",
						"mcad_max"},
					new object[] {
						"mc_max",
						"max"},
					new object[] {
						"mc_min",
						"mcad_min"}).Push4(
					new object[] {
						"mc_min",
						"min"},
					new object[] {
						"mc_combin",
						"mcad_combin"},
					new object[] {
						"mc_combin",
						"binomial"},
					new object[] {
						"mc_error",
						"mcad_error"}).Push4(
					new object[] {
						"mc_sleep",
						"mcad_sleep"},
					new object[] {
						"mc_log",
						"mcad_log"},
					new object[] {
						"mc_exp",
						"mcad_exp"},
					new object[] {
						"mc_exp",
						"exp"}).Push4(
					new object[] {
						"mc_ln",
						"mcad_ln"},
					new object[] {
						"mc_ln",
						"ln"},
					new object[] {
						"mc_ln0",
						"mcad_ln0"},
					new object[] {
						"mc_eigenvals",
						"mcad_eigenvals"}).Push4(
					new object[] {
						"mc_eigenvec",
						"mcad_eigenvec"},
					new object[] {
						"mc_eigenvecs",
						"mcad_eigenvecs"},
					new object[] {
						"mc_tr",
						"mcad_tr"},
					new object[] {
						"mc_svd",
						"mcad_svd"}).Push4(
					new object[] {
						"mc_svd2",
						"mcad_svd2"},
					new object[] {
						"mc_svds",
						"mcad_svds"},
					new object[] {
						"mc_lsolve",
						"mcad_lsolve"},
					new object[] {
						"mc_geninv",
						"mcad_geninv"}).Push4(
					new object[] {
						"mc_rank",
						"mcad_rank"},
					new object[] {
						"mc_rank",
						"rank"},
					new object[] {
						"mc_rref",
						"mcad_rref"},
					new object[] {
						"mc_ceil",
						"mcad_ceil"}).Push4(
					new object[] {
						"mc_ceil",
						"ceil"},
					new object[] {
						"mc_Ceil",
						"mcad_Ceil"},
					new object[] {
						"mc_floor",
						"mcad_floor"},
					new object[] {
						"mc_floor",
						"floor"}).Push4(
					new object[] {
						"mc_Floor",
						"mcad_Floor"},
					new object[] {
						"mc_round",
						"mcad_round"},
					new object[] {
						"mc_round",
						"round"},
					new object[] {
						"mc_Round",
						"mcad_Round"}).Push4(
					new object[] {
						"mc_trunc",
						"mcad_trunc"},
					new object[] {
						"mc_trunc",
						"trunc"},
					new object[] {
						"mc_Trunc",
						"mcad_Trunc"},
					new object[] {
						"mc_last",
						"mcad_last"}).Push4(
					new object[] {
						"mc_length",
						"mcad_length"},
					new object[] {
						"mc_length",
						"vecdim"},
					new object[] {
						"mc_sort",
						"mcad_sort"},
					new object[] {
						"mc_reverse",
						"mcad_reverse"}).Push4(
					new object[] {
						"mc_csort",
						"mcad_csort"},
					new object[] {
						"mc_rsort",
						"mcad_rsort"},
					new object[] {
						"mc_matrix",
						"mcad_matrix"},
					new object[] {
						"mc_identity",
						"mcad_identity"}).Push4(
					new object[] {
						"mc_identity",
						"identity"},
					new object[] {
						"mc_diag",
						"mcad_diag"},
					new object[] {
						"mc_cholesky",
						"mcad_cholesky"},
					new object[] {
						"mc_submatrix",
						"mcad_submatrix"}).Push4(
					new object[] {
						"mc_rows",
						"mcad_rows"},
					new object[] {
						"mc_rows",
						"nrows"},
					new object[] {
						"mc_cols",
						"mcad_cols"},
					new object[] {
						"mc_cols",
						"ncols"}).Push4(
					new object[] {
						"mc_augment",
						"mcad_augment"},
					new object[] {
						"mc_augment",
						"concatMatrix"},
					new object[] {
						"mc_stack",
						"mcad_stack"},
					new object[] {
						"mc_stack",
						"stackMatrix"}).Push4(
					new object[] {
						"mc_convolve",
						"mcad_convolve"},
					new object[] {
						"op_convolve",
						"op_convolve"},
					new object[] {
						"mc_APPENDDATA",
						"mcad_APPENDDATA"},
					new object[] {
						"mc_APPENDPRN",
						"mcad_APPENDPRN"}).Push4(
					new object[] {
						"mc_GETWAVINFO",
						"mcad_GETWAVINFO"},
					new object[] {
						"mc_READ_BLUE",
						"mcad_READ_BLUE"},
					new object[] {
						"mc_READ_GREEN",
						"mcad_READ_GREEN"},
					new object[] {
						"mc_READ_HLS",
						"mcad_READ_HLS"}).Push4(
					new object[] {
						"mc_READ_HLS_HUE",
						"mcad_READ_HLS_HUE"},
					new object[] {
						"mc_READ_HLS_LIGHT",
						"mcad_READ_HLS_LIGHT"},
					new object[] {
						"mc_READ_HLS_SAT",
						"mcad_READ_HLS_SAT"},
					new object[] {
						"mc_READ_HSV",
						"mcad_READ_HSV"}).Push4(
					new object[] {
						"mc_READ_HSV_HUE",
						"mcad_READ_HSV_HUE"},
					new object[] {
						"mc_READ_HSV_SAT",
						"mcad_READ_HSV_SAT"},
					new object[] {
						"mc_READ_HSV_VALUE",
						"mcad_READ_HSV_VALUE"},
					new object[] {
						"mc_READ_HUE",
						"mcad_READ_HUE"}).Push4(
					new object[] {
						"mc_READ_IMAGE",
						"mcad_READ_IMAGE"},
					new object[] {
						"mc_READ_LIGHT",
						"mcad_READ_LIGHT"},
					new object[] {
						"mc_READ_RED",
						"mcad_READ_RED"},
					new object[] {
						"mc_READ_VALUE",
						"mcad_READ_VALUE"}).Push4(
					new object[] {
						"mc_READBIN",
						"mcad_READBIN"},
					new object[] {
						"mc_READBMP",
						"mcad_READBMP"},
					new object[] {
						"mc_READCSV",
						"mcad_READCSV"},
					new object[] {
						"mc_READDATA",
						"mcad_READDATA"}).Push4(
					new object[] {
						"mc_READEXCEL",
						"mcad_READEXCEL"},
					new object[] {
						"mc_READFILE",
						"mcad_READFILE"},
					new object[] {
						"mc_READPRN",
						"mcad_READPRN"},
					new object[] {
						"mc_READRAW",
						"mcad_READRAW"}).Push4(
					new object[] {
						"mc_READRGB",
						"mcad_READRGB"},
					new object[] {
						"mc_READTEXT",
						"mcad_READTEXT"},
					new object[] {
						"mc_READWAV",
						"mcad_READWAV"},
					new object[] {
						"mc_WRITE_HLS",
						"mcad_WRITE_HLS"}).Push4(
					new object[] {
						"mc_WRITE_HSV",
						"mcad_WRITE_HSV"},
					new object[] {
						"mc_WRITEBIN",
						"mcad_WRITEBIN"},
					new object[] {
						"mc_WRITEBMP",
						"mcad_WRITEBMP"},
					new object[] {
						"mc_WRITECSV",
						"mcad_WRITECSV"}).Push4(
					new object[] {
						"mc_WRITEDATA",
						"mcad_WRITEDATA"},
					new object[] {
						"mc_WRITEEXCEL",
						"mcad_WRITEEXCEL"},
					new object[] {
						"mc_WRITEFILE",
						"mcad_WRITEFILE"},
					new object[] {
						"mc_WRITEPRN",
						"mcad_WRITEPRN"}).Push4(
					new object[] {
						"mc_WRITERAW",
						"mcad_WRITERAW"},
					new object[] {
						"mc_WRITERGB",
						"mcad_WRITERGB"},
					new object[] {
						"mc_WRITETEXT",
						"mcad_WRITETEXT"},
					new object[] {
						"mc_WRITEWAV",
						"mcad_WRITEWAV"}).Push4(
					new object[] {
						"mc_match",
						"mcad_match"},
					new object[] {
						"mc_lookup",
						"mcad_lookup"},
					new object[] {
						"mc_hlookup",
						"mcad_hlookup"},
					new object[] {
						"mc_vlookup",
						"mcad_vlookup"}).Push4(
					new object[] {
						"mc_vhlookup",
						"mcad_vhlookup"},
					new object[] {
						"op_conjugate",
						"conjugate"},
					new object[] {
						"op_add",
						"op_add"},
					new object[] {
						"op_add",
						"add_i4"}).Push4(
					new object[] {
						"op_sub",
						"op_sub"},
					new object[] {
						"op_sub",
						"sub_i4"},
					new object[] {
						"mc_abs",
						"mcad_abs"},
					new object[] {
						"mc_det",
						"mcad_det"}).Push4(
					new object[] {
						"mc_norm",
						"mcad_norm"},
					new object[] {
						"op_abs",
						"op_abs"},
					new object[] {
						"op_abs",
						"abs"},
					new object[] {
						"op_vbar",
						"op_vbar"}).Push4(
					new object[] {
						"op_det",
						"op_det"},
					new object[] {
						"op_det",
						"det"},
					new object[] {
						"op_vbar2",
						"op_vbar2"},
					new object[] {
						"op_norm",
						"op_norm"}).Push4(
					new object[] {
						"mu_norm",
						"norm"},
					new object[] {
						"mu_Frobenius",
						"Frobenius"},
					new object[] {
						"op_sqrt",
						"op_sqrt"},
					new object[] {
						"op_sqrt",
						"sqrt"}).AsList());
			// The first argument is a vector built from a null (empty) list. The second is True,
			// where keyword_labels below passes null.
			values.wild_labels = VelriNix.values.intern_labels(MplPrelude.values.vector(null), Mpl.Run.True.singleton);
			// Derived from the literal rather than written as 11, so it follows the suffix text if
			// that literal changes.
			values.canonical_suffix_length = "_0canonical".Length;
			// The three label names become one interned label set, with null as the second
			// argument of intern_labels.
			values.keyword_labels = VelriNix.values.intern_labels(
				MplPrelude.values.vector(
					new Cons("SYSTEM", new Cons("VARIABLE", new Cons("KEYWORD", null)))), 
				null);
			// All 47 entries map to the same keyword_labels object, so a hit only says that the
			// name is a keyword. The label set checked by unification is identical for every
			// keyword.
			values.keyword_label_map = Hashtable.values.make_hash_map(
				VecBuilder.make(47).Push1(
					new object[] {
						"mc_ALL",
						keyword_labels}).Push1(
					new object[] {
						"mc_CURRENT",
						keyword_labels}).Push1(
					new object[] {
						"mc_Float250",
						keyword_labels}).Push4(
					new object[] {
						"mc_acos",
						keyword_labels},
					new object[] {
						"mc_acot",
						keyword_labels},
					new object[] {
						"mc_andor",
						keyword_labels},
					new object[] {
						"mc_asin",
						keyword_labels}).Push4(
					new object[] {
						"mc_atan",
						keyword_labels},
					new object[] {
						"mc_complex",
						keyword_labels},
					new object[] {
						"mc_cos",
						keyword_labels},
					new object[] {
						"mc_cosh",
						keyword_labels}).Push4(
					new object[] {
						"mc_cot",
						keyword_labels},
					new object[] {
						"mc_coth",
						keyword_labels},
					new object[] {
						"mc_degree",
						keyword_labels},
					new object[] {
						"mc_domain",
						keyword_labels}).Push4(
					new object[] {
						"mc_e",
						keyword_labels},
					new object[] {
						"mc_even",
						keyword_labels},
					new object[] {
						"mc_exp",
						keyword_labels},
					new object[] {
						"mc_fact",
						keyword_labels}).Push4(
					new object[] {
						"mc_fraction",
						keyword_labels},
					new object[] {
						"mc_gamma",
						keyword_labels},
					new object[] {
						"mc_heaviside",
						keyword_labels},
					new object[] {
						"mc_integer",
						keyword_labels}).Push4(
					new object[] {
						"mc_ln",
						keyword_labels},
					new object[] {
						"mc_log",
						keyword_labels},
					new object[] {
						"mc_matrix",
						keyword_labels},
					new object[] {
						"mc_max",
						keyword_labels}).Push4(
					new object[] {
						"mc_maxdegree",
						keyword_labels},
					new object[] {
						"mc_MCFLOAT",
						keyword_labels},
					new object[] {
						"mc_min",
						keyword_labels},
					new object[] {
						"mc_MUPAD",
						keyword_labels}).Push4(
					new object[] {
						"mc_none",
						keyword_labels},
					new object[] {
						"mc_odd",
						keyword_labels},
					new object[] {
						"mc_real",
						keyword_labels},
					new object[] {
						"mc_RealRange",
						keyword_labels}).Push4(
					new object[] {
						"mc_RULES",
						keyword_labels},
					new object[] {
						"mc_signum",
						keyword_labels},
					new object[] {
						"mc_sin",
						keyword_labels},
					new object[] {
						"mc_sincos",
						keyword_labels}).Push4(
					new object[] {
						"mc_sinhcosh",
						keyword_labels},
					new object[] {
						"mc_sinh",
						keyword_labels},
					new object[] {
						"mc_SUBS",
						keyword_labels},
					new object[] {
						"mc_tan",
						keyword_labels}).Push4(
					new object[] {
						"mc_tanh",
						keyword_labels},
					new object[] {
						"mc_trig",
						keyword_labels},
					new object[] {
						"mc_UNKNOWN",
						keyword_labels},
					new object[] {
						"mc_vector",
						keyword_labels}).AsList());
			// Call_1 passes only the first of labeled_lookup's three parameters, translate, and
			// the stored value is whatever Call_1 returns for it. labeled_lookup uses translate
			// only in its VARIABLE branch, where it calls it as (VariableOnly.singleton, name).
			values.to_axiom_labeled = ((Function)(values.labeled_lookup_function)).Call_1<object, object>(values.to_axiom_function);
			// Same construction as to_axiom_labeled, with to_mupad_function as the translate
			// argument.
			values.to_mupad_labeled = ((Function)(values.labeled_lookup_function)).Call_1<object, object>(values.to_mupad_function);
		}
		
		/// <summary>
		/// Walks the Cons list maps by recursion, calling lookup(map, name) on each head in turn,
		/// and returns the first non-null result. It returns null once the list is exhausted, so
		/// list order sets priority. For example, with maps (A, B) and a name only B knows, A
		/// yields null, the call recurses on (B), and B's result is returned. Every caller in this
		/// class passes at most two maps, so the recursion stays shallow.
		/// </summary>
		public static object find_in_maps(object name, object lookup, object maps) {
			object remaining = maps;
			// A null maps is the empty list and ends the search. Anything else must be a Cons, or
			// the cast below throws InvalidCastException.
			if ((maps != null)) {
				Cons cell = ((Cons)(remaining));
				object lookupFunction = lookup;
				// The argument order is map first, then name, matching the two-parameter mlookup
				// and mlookupInv delegates stored in the lookup fields.
				object found = ((Function)(lookupFunction)).Call_2<object, object, object>(cell.Field1, name);
				// Null means this map has no answer, so the search moves on to the tail in Field2.
				if ((found == null)) {
					return values.find_in_maps(name, lookup, cell.Field2);
				}
				// A non-null result is returned unchanged, still wrapped, and lookup_or_self does
				// the unwrapping.
				return found;
			}
			// This line is reached at the end of the list, including when the caller passes null
			// from the start.
			return null;
		}
		
		/// <summary>
		/// Translates name, or returns it as is when no map matches. Callers therefore cannot tell
		/// a miss from a name whose partner is itself, such as "op_abs", which the tables pair with
		/// "op_abs".
		/// </summary>
		public static object lookup_or_self(object name, object lookup, object maps) {
			object found = values.find_in_maps(name, lookup, maps);
			if ((found == null)) {
				return name;
			}
			// A hit must be a Just, or this cast throws InvalidCastException. Its Field1 holds the
			// translated name.
			Just match = ((Just)(found));
			return match.Field1;
		}
		
		/// <summary>
		/// Inverse lookup through mathcad_function_map first, then mathcad_name_map. The
		/// two-element map list is allocated anew on each call.
		/// </summary>
		public static object from_mathcad(object name) {
			object key = name;
			// Uses mlookup_inv_function, unlike the two to_mathcad methods, which use
			// mlookup_function.
			return values.lookup_or_self(key, values.mlookup_inv_function, new Cons(values.mathcad_function_map, new Cons(values.mathcad_name_map, null)));
		}
		
		/// <summary>
		/// Forward lookup in mathcad_function_map alone. A miss returns the name unchanged.
		/// </summary>
		public static object to_mathcad_func(object name) {
			object key = name;
			return values.lookup_or_self(key, values.mlookup_function, new Cons(values.mathcad_function_map, null));
		}
		
		/// <summary>
		/// Forward lookup in mathcad_name_map alone. A miss returns the name unchanged.
		/// </summary>
		public static object to_mathcad(object name) {
			object key = name;
			return values.lookup_or_self(key, values.mlookup_function, new Cons(values.mathcad_name_map, null));
		}
		
		/// <summary>
		/// constants_only acts only as a null/non-null flag. Null gives (function map, constant
		/// map), so functions take priority; any non-null value, such as True.singleton or
		/// VariableOnly.singleton, gives the constant map alone.
		/// </summary>
		public static object axiom_maps(object constants_only) {
			if ((constants_only == null)) {
				// The function table comes first here, so a name both tables answer resolves from
				// axiom_function_map.
				return new Cons(values.axiom_function_map, new Cons(values.axiom_constant_map, null));
			}
			return new Cons(values.axiom_constant_map, null);
		}
		
		/// <summary>
		/// Yields True.singleton when a forward lookup finds name in the maps that constants_only
		/// selects, and null otherwise. The translation found is discarded. For example,
		/// is_axiom_name(True.singleton, x) checks axiom_constant_map only.
		/// </summary>
		public static object is_axiom_name(object constants_only, object name) {
			object key = name;
			// Compares the raw find_in_maps result with null, so no Just unwrapping is needed.
			if ((values.find_in_maps(key, values.mlookup_function, values.axiom_maps(constants_only)) == null)) {
				return null;
			}
			return Mpl.Run.True.singleton;
		}
		
		/// <summary>
		/// Always passes null to axiom_maps, so an inverse lookup searches both axiom tables, the
		/// function table first.
		/// </summary>
		public static object from_axiom(object name) {
			object key = name;
			return values.lookup_or_self(key, values.mlookup_inv_function, values.axiom_maps(null));
		}
		
		/// <summary>
		/// Same null/non-null rule as axiom_maps. Null gives (mupad_function_map,
		/// mupad_constant_map), and any other value gives mupad_constant_map alone.
		/// </summary>
		public static object mupad_maps(object constants_only) {
			if ((constants_only == null)) {
				// Listing the function table first means hex keys present in both mupad tables
				// resolve through their function-table pairing.
				return new Cons(values.mupad_function_map, new Cons(values.mupad_constant_map, null));
			}
			return new Cons(values.mupad_constant_map, null);
		}
		
		/// <summary>
		/// Always passes null to mupad_maps, so an inverse lookup searches both mupad tables, the
		/// function table first.
		/// </summary>
		public static object from_mupad(object name) {
			object key = name;
			return values.lookup_or_self(key, values.mlookup_inv_function, values.mupad_maps(null));
		}
		
		/// <summary>
		/// Undoes canonicalize_name's suffix. It returns Just(name without "_0canonical") or null
		/// when the suffix is absent. For example, "mc_sin_0canonical" has 17 characters, and
		/// Substring(0, 17 - 11) gives Just("mc_sin"). name must be a string: another type throws
		/// InvalidCastException, and null throws NullReferenceException at EndsWith.
		/// </summary>
		public static object strip_canonicalization_suffix(object name) {
			object text = name;
			Mpl.Run.True hasSuffix;
			// Follows the class's truth convention, where True.singleton means yes and null means
			// no.
			if ((!((string)(text)).EndsWith("_0canonical"))) {
				hasSuffix = null;
			}
			else {
				hasSuffix = Mpl.Run.True.singleton;
			}
			if ((hasSuffix != null)) {
				// Cutting canonical_suffix_length characters removes exactly the suffix. A name
				// that is just "_0canonical" yields Just("").
				return new Just(((string)(text)).Substring(0, (((string)(text)).Length - values.canonical_suffix_length)));
			}
			// Null tells the caller the name was not canonicalized, which is distinct from a Just
			// holding an empty string.
			return null;
		}
		
		/// <summary>
		/// Forward lookup whose tables depend on constants_only, as set by axiom_maps. A miss
		/// returns name unchanged. to_axiom_function wraps this method, and labeled_lookup calls it
		/// with VariableOnly.singleton, which limits the search to axiom_constant_map.
		/// </summary>
		public static object to_axiom(object constants_only, object name) {
			object key = name;
			return values.lookup_or_self(key, values.mlookup_function, values.axiom_maps(constants_only));
		}
		
		/// <summary>
		/// Returns Just(keyword_labels) only when name is a key of keyword_label_map and
		/// unify_labels accepts the stored set against labels. It returns null for a non-keyword or
		/// when the labels do not unify.
		/// </summary>
		public static object canonicalize_labels(object name, object labels) {
			object key = name;
			// hlookup answers null on a miss and a Just on a hit, and that Just holds the
			// keyword_labels object stored for the key.
			object found = Hashtable.values.hlookup(values.keyword_label_map, key);
			if ((found == null)) {
				return null;
			}
			Just entry = ((Just)(found));
			// Unification, not equality, decides the match. The method passes the stored set first
			// and the caller's labels second.
			if ((VelriNix.values.unify_labels(entry.Field1, labels) != null)) {
				return new Just(entry.Field1);
			}
			return null;
		}
		
		/// <summary>
		/// pair is a two-element array [name, labels]. The method always returns a Just. When the
		/// name is a keyword whose labels unify, the result is [name + "_0canonical", null],
		/// dropping the labels; otherwise it is [name, Just(labels)]. For example, "mc_sin" with
		/// matching labels becomes "mc_sin_0canonical", which strip_canonicalization_suffix turns
		/// back into "mc_sin".
		/// </summary>
		public static object canonicalize_name(object pair) {
			object[] parts = ((object[])(pair));
			object name = parts[0];
			// parts[0] and name hold the same object, so either could be passed to
			// canonicalize_labels.
			object canonical = values.canonicalize_labels(parts[0], parts[1]);
			if ((canonical != null)) {
				// string.Concat(object, object) accepts name typed as object. The null second slot
				// marks that no labels travel with the renamed name.
				return new Just(new object[] {
						string.Concat(name, "_0canonical"),
						null});
			}
			// The caller's labels are wrapped in a Just so that the second slot is non-null
			// whenever labels are kept.
			return new Just(new object[] {
						parts[0],
						new Just(parts[1])});
		}
		
		/// <summary>
		/// Returns True.singleton when text begins with prefix, and null otherwise. Both arguments
		/// must be strings, because both casts are unchecked.
		/// </summary>
		public static object starts_with(object text, object prefix) {
			if ((!((string)(text)).StartsWith(((string)(prefix))))) {
				return null;
			}
			return Mpl.Run.True.singleton;
		}
		
		/// <summary>
		/// Returns Just(numeric labels) for name, or null. It returns a Just only when symbolics
		/// labelling is on, name does not start with "op_", LabelUtils finds labels, and neither
		/// the CONSTANT filter nor the UNIT filter below rejects them.
		/// </summary>
		public static object numeric_labels(object name) {
			// not() turns starts_with's True/null into the opposite, so names beginning with "op_"
			// never receive numeric labels.
			if ((VelriNix.values.labels_in_symbolics(null) != null)
						&& (MplPrelude.values.not(values.starts_with(name, "op_")) != null))
			{
				// name is cast to string here, so a non-string throws InvalidCastException.
				object labels = Efi.LabelUtils.GetNumericLabels((string)name);
				Mpl.Run.True missing;
				// A null from GetNumericLabels means the name has no numeric labels, and the
				// method returns null at once.
				if ((labels == null)) {
					missing = Mpl.Run.True.singleton;
				}
				else {
					missing = null;
				}
				if ((missing != null)) {
					return null;
				}
				// rejectConstant is non-null only when constants_in_symbolics is off and
				// IsSymbolicConstant reports false. So with constants off, a CONSTANT-labelled
				// name is dropped unless it is a symbolic constant, and with constants on this
				// filter never drops anything.
				object rejectConstant;
				if ((MplPrelude.values.not(VelriNix.values.constants_in_symbolics(null)) != null)) {
					Mpl.Run.True isConstant;
					if ((!Efi.Symbolics.IsSymbolicConstant((string)name))) {
						isConstant = null;
					}
					else {
						isConstant = Mpl.Run.True.singleton;
					}
					object constantFlag = isConstant;
					// The constant flag is negated so that a symbolic constant (True) turns into
					// null and escapes the rejection test below.
					rejectConstant = MplPrelude.values.not(constantFlag);
				}
				else {
					rejectConstant = null;
				}
				// Both conditions must hold: the constant filter is active for this name, and its
				// labels include CONSTANT.
				if (((rejectConstant != null) 
							&& (VelriNix.values.has_label("CONSTANT", labels) != null))) {
					return null;
				}
				// While units_in_symbolics is off, any label set containing UNIT is rejected,
				// whatever the constant setting is.
				if (((MplPrelude.values.not(VelriNix.values.units_in_symbolics(null)) != null) 
							&& (VelriNix.values.has_label("UNIT", labels) != null))) {
					return null;
				}
				// Labels that passed every filter are wrapped in a Just for labeled_lookup, which
				// tests for null and then unwraps Field1.
				return new Just(labels);
			}
			return null;
		}
		
		/// <summary>
		/// Passes name to Efi.Symbolics._unmangle_hex. name must be a string, or the cast throws
		/// InvalidCastException.
		/// </summary>
		public static object unmangle_hex(object name) {
			object text = name;
			return Efi.Symbolics._unmangle_hex((string)text);
		}
		
		/// <summary>
		/// Returns null or Just([name, labels-or-null]). With labelling on, a name whose numeric
		/// labels unify with labels is kept only if they include UNIT. Any other name goes through
		/// canonicalize_name. With labelling off, only VARIABLE-labelled names are translated, and
		/// translate receives VariableOnly.singleton. translate is to_axiom_function or
		/// to_mupad_function, supplied through the labeled fields built in Update.
		/// </summary>
		public static object labeled_lookup(object translate, object name, object labels) {
			// Read on every call, so the branch follows the current setting rather than the one in
			// force when Update built the labeled fields.
			if ((VelriNix.values.labels_in_symbolics(null) != null)) {
				// Numeric labels come from the unmangled name, but every result below carries name
				// in its original mangled form.
				object numeric = values.numeric_labels(values.unmangle_hex(name));
				if ((numeric != null)) {
					Just numericLabels = ((Just)(numeric));
					// Both the numeric labels and the requested labels have to unify before the
					// name can be kept with its numeric labels.
					if ((VelriNix.values.unify_labels(numericLabels.Field1, labels) != null)) {
						// A UNIT among the unified numeric labels keeps the name untranslated,
						// paired with those labels rather than the caller's.
						if ((VelriNix.values.has_label("UNIT", numericLabels.Field1) != null)) {
							return new Just(new object[] {
										name,
										new Just(numericLabels.Field1)});
						}
						// Unified labels without UNIT yield null. No canonical or variable
						// translation is attempted for such a name.
						return null;
					}
					// Numeric labels that do not unify with the requested ones are treated like a
					// name with no numeric labels at all.
					return values.canonicalize_name(new object[] {
								name,
								labels});
				}
				// With no numeric labels, either because numeric_labels filtered them out or
				// because none exist, the keyword canonicalization path decides the result.
				return values.canonicalize_name(new object[] {
							name,
							labels});
			}
			// With labelling off, only names labelled VARIABLE are translated, and any other name
			// yields null. VariableOnly.singleton is non-null, so to_axiom and to_mupad search
			// only their constant table. For example, for "mc_e" the search covers
			// mupad_constant_map alone, where "mc_e" is paired with "E".
			if ((VelriNix.values.has_label("VARIABLE", labels) != null)) {
				object[] result = new object[2];
				// translate returns the input name itself when no constant matches, so the result
				// slot always holds a name.
				result[0] = ((Function)(translate)).Call_2<object, object, object>(VariableOnly.singleton, name);
				// The second slot stays null, meaning no labels accompany the translated variable.
				result[1] = null;
				return new Just(result);
			}
			return null;
		}
		
		/// <summary>
		/// Forward lookup through the mupad tables that constants_only selects. A miss returns name
		/// unchanged. to_mupad_function wraps this method, and that wrapper is the translate
		/// callback of to_mupad_labeled.
		/// </summary>
		public static object to_mupad(object constants_only, object name) {
			object key = name;
			return values.lookup_or_self(key, values.mlookup_function, values.mupad_maps(constants_only));
		}
		
		/// <summary>
		/// Returns its argument as the same object, with no conversion or mangling.
		/// </summary>
		public static object hxraw(object name) {
			object result = name;
			return result;
		}
		
		/// <summary>
		/// Counterpart of unmangle_hex. It casts name to string and hands it to
		/// Efi.Symbolics._mangle_hex, so a non-string throws InvalidCastException.
		/// </summary>
		public static object mangle_hex(object name) {
			return Efi.Symbolics._mangle_hex((string)name);
		}
	}
}
