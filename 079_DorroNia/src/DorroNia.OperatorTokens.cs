/*
 * Declares 113 tag types, each a subclass of Mpl.Run.Tag that passes a fixed integer to its base
 * constructor and exposes one shared instance through a public static singleton field. The
 * integers run from 107 to 219 in declaration order and rise by exactly one per class, so no two
 * types here share a number. Each type's ToString returns a literal equal to its own class name,
 * giving readable text wherever a tag is printed. None of the types declares instance state of its
 * own. No call order is required, because each singleton is built by its type's static initializer
 * on first use.
 */
namespace DorroNia {

  /// <summary>
  /// Opens the sequence at 107, the lowest number in this block. Every number here is a literal, so
  /// a type inserted anywhere but the end needs either a hand renumbering of each later type or a
  /// value outside 107 to 219; otherwise two tags would share one number.
  /// </summary>
  public class T_AIRY_BI : Mpl.Run.Tag {
    /// <summary>
    /// Built by the static field initializer, so the instance exists no later than the first read
    /// of this field. The field is public and not readonly, so an assignment anywhere replaces the
    /// object that every later reader of singleton receives.
    /// </summary>
    public static T_AIRY_BI singleton = new T_AIRY_BI();
    /// <summary>
    /// Hands 107 to the Tag base constructor. Because this constructor is public, new T_AIRY_BI()
    /// makes a further object, distinct from singleton, that carries the same 107.
    /// </summary>
    public T_AIRY_BI() : base(107) {}
    /// <summary>
    /// Returns a fixed literal instead of reading the type's name, so renaming the class leaves
    /// this text unchanged unless the string is edited too.
    /// </summary>
    public override string ToString() { return "T_AIRY_BI"; }
  }
  /// <summary>
  /// A separate type from T_AIRY_BI whose name differs only by the doubled underscore. It takes
  /// 108, one above 107, and its ToString text differs by that same underscore, so the two print
  /// differently.
  /// </summary>
  public class T__AIRY_BI : Mpl.Run.Tag {
    public static T__AIRY_BI singleton = new T__AIRY_BI();
    public T__AIRY_BI() : base(108) {}
    public override string ToString() { return "T__AIRY_BI"; }
  }
  public class T_LAMBERTW : Mpl.Run.Tag {
    public static T_LAMBERTW singleton = new T_LAMBERTW();
    public T_LAMBERTW() : base(109) {}
    public override string ToString() { return "T_LAMBERTW"; }
  }
  public class T_EXP : Mpl.Run.Tag {
    public static T_EXP singleton = new T_EXP();
    public T_EXP() : base(110) {}
    public override string ToString() { return "T_EXP"; }
  }
  /// <summary>
  /// Takes 111, and T_XEI below takes 112. The names differ only by the X after the prefix, yet the
  /// two types share no base beyond Tag.
  /// </summary>
  public class T_EI : Mpl.Run.Tag {
    public static T_EI singleton = new T_EI();
    public T_EI() : base(111) {}
    public override string ToString() { return "T_EI"; }
  }
  public class T_XEI : Mpl.Run.Tag {
    public static T_XEI singleton = new T_XEI();
    public T_XEI() : base(112) {}
    public override string ToString() { return "T_XEI"; }
  }
  /// <summary>
  /// Takes 113. The number of any type here equals 107 plus its zero-based place in declaration
  /// order; T_E is seventh, so 107 + 6 = 113.
  /// </summary>
  public class T_E : Mpl.Run.Tag {
    public static T_E singleton = new T_E();
    public T_E() : base(113) {}
    public override string ToString() { return "T_E"; }
  }
  public class T_CONJUGATE : Mpl.Run.Tag {
    public static T_CONJUGATE singleton = new T_CONJUGATE();
    public T_CONJUGATE() : base(114) {}
    public override string ToString() { return "T_CONJUGATE"; }
  }
  /// <summary>
  /// Takes 115. T_OP_ADD further down is a separate type with 122, so neither can stand in for the
  /// other where a particular tag type is expected.
  /// </summary>
  public class T_PLUS : Mpl.Run.Tag {
    public static T_PLUS singleton = new T_PLUS();
    public T_PLUS() : base(115) {}
    public override string ToString() { return "T_PLUS"; }
  }
  public class T_MINUS : Mpl.Run.Tag {
    public static T_MINUS singleton = new T_MINUS();
    public T_MINUS() : base(116) {}
    public override string ToString() { return "T_MINUS"; }
  }
  public class T_MULT : Mpl.Run.Tag {
    public static T_MULT singleton = new T_MULT();
    public T_MULT() : base(117) {}
    public override string ToString() { return "T_MULT"; }
  }
  public class T_DIVIDE : Mpl.Run.Tag {
    public static T_DIVIDE singleton = new T_DIVIDE();
    public T_DIVIDE() : base(118) {}
    public override string ToString() { return "T_DIVIDE"; }
  }
  public class T_POW : Mpl.Run.Tag {
    public static T_POW singleton = new T_POW();
    public T_POW() : base(119) {}
    public override string ToString() { return "T_POW"; }
  }
  public class T_UMINUS : Mpl.Run.Tag {
    public static T_UMINUS singleton = new T_UMINUS();
    public T_UMINUS() : base(120) {}
    public override string ToString() { return "T_UMINUS"; }
  }
  public class T_SURD : Mpl.Run.Tag {
    public static T_SURD singleton = new T_SURD();
    public T_SURD() : base(121) {}
    public override string ToString() { return "T_SURD"; }
  }
  /// <summary>
  /// Starts a run of six T_OP_ types, 122 through 127, ending with T_OP_NEGATE at 127. T_OP_APPLY
  /// and T_OP_FACTORIAL share the prefix but sit apart at 131 and 217.
  /// </summary>
  public class T_OP_ADD : Mpl.Run.Tag {
    public static T_OP_ADD singleton = new T_OP_ADD();
    public T_OP_ADD() : base(122) {}
    public override string ToString() { return "T_OP_ADD"; }
  }
  public class T_OP_SUB : Mpl.Run.Tag {
    public static T_OP_SUB singleton = new T_OP_SUB();
    public T_OP_SUB() : base(123) {}
    public override string ToString() { return "T_OP_SUB"; }
  }
  public class T_OP_MULT : Mpl.Run.Tag {
    public static T_OP_MULT singleton = new T_OP_MULT();
    public T_OP_MULT() : base(124) {}
    public override string ToString() { return "T_OP_MULT"; }
  }
  public class T_OP_DIV : Mpl.Run.Tag {
    public static T_OP_DIV singleton = new T_OP_DIV();
    public T_OP_DIV() : base(125) {}
    public override string ToString() { return "T_OP_DIV"; }
  }
  public class T_OP_POWER : Mpl.Run.Tag {
    public static T_OP_POWER singleton = new T_OP_POWER();
    public T_OP_POWER() : base(126) {}
    public override string ToString() { return "T_OP_POWER"; }
  }
  public class T_OP_NEGATE : Mpl.Run.Tag {
    public static T_OP_NEGATE singleton = new T_OP_NEGATE();
    public T_OP_NEGATE() : base(127) {}
    public override string ToString() { return "T_OP_NEGATE"; }
  }
  public class T_SCALE : Mpl.Run.Tag {
    public static T_SCALE singleton = new T_SCALE();
    public T_SCALE() : base(128) {}
    public override string ToString() { return "T_SCALE"; }
  }
  public class T_POLAR : Mpl.Run.Tag {
    public static T_POLAR singleton = new T_POLAR();
    public T_POLAR() : base(129) {}
    public override string ToString() { return "T_POLAR"; }
  }
  public class T_PERCENT : Mpl.Run.Tag {
    public static T_PERCENT singleton = new T_PERCENT();
    public T_PERCENT() : base(130) {}
    public override string ToString() { return "T_PERCENT"; }
  }
  public class T_OP_APPLY : Mpl.Run.Tag {
    public static T_OP_APPLY singleton = new T_OP_APPLY();
    public T_OP_APPLY() : base(131) {}
    public override string ToString() { return "T_OP_APPLY"; }
  }
  public class T_CROSSPROD : Mpl.Run.Tag {
    public static T_CROSSPROD singleton = new T_CROSSPROD();
    public T_CROSSPROD() : base(132) {}
    public override string ToString() { return "T_CROSSPROD"; }
  }
  /// <summary>
  /// Starts a run of six tags, 133 through 138. The T_MC_ types right after repeat these names in
  /// the same order at 139 through 144, so each T_MC_ number is its counterpart's plus six; for
  /// example, T_EQ at 135 pairs with T_MC_EQ at 141.
  /// </summary>
  public class T_LT : Mpl.Run.Tag {
    public static T_LT singleton = new T_LT();
    public T_LT() : base(133) {}
    public override string ToString() { return "T_LT"; }
  }
  public class T_GT : Mpl.Run.Tag {
    public static T_GT singleton = new T_GT();
    public T_GT() : base(134) {}
    public override string ToString() { return "T_GT"; }
  }
  public class T_EQ : Mpl.Run.Tag {
    public static T_EQ singleton = new T_EQ();
    public T_EQ() : base(135) {}
    public override string ToString() { return "T_EQ"; }
  }
  public class T_LTEQ : Mpl.Run.Tag {
    public static T_LTEQ singleton = new T_LTEQ();
    public T_LTEQ() : base(136) {}
    public override string ToString() { return "T_LTEQ"; }
  }
  public class T_GTEQ : Mpl.Run.Tag {
    public static T_GTEQ singleton = new T_GTEQ();
    public T_GTEQ() : base(137) {}
    public override string ToString() { return "T_GTEQ"; }
  }
  public class T_NEQ : Mpl.Run.Tag {
    public static T_NEQ singleton = new T_NEQ();
    public T_NEQ() : base(138) {}
    public override string ToString() { return "T_NEQ"; }
  }
  /// <summary>
  /// Keeps the plus-six spacing from T_LT (133 + 6 = 139). Inserting a type between the two runs
  /// would break that spacing unless both runs were renumbered.
  /// </summary>
  public class T_MC_LT : Mpl.Run.Tag {
    public static T_MC_LT singleton = new T_MC_LT();
    public T_MC_LT() : base(139) {}
    public override string ToString() { return "T_MC_LT"; }
  }
  public class T_MC_GT : Mpl.Run.Tag {
    public static T_MC_GT singleton = new T_MC_GT();
    public T_MC_GT() : base(140) {}
    public override string ToString() { return "T_MC_GT"; }
  }
  public class T_MC_EQ : Mpl.Run.Tag {
    public static T_MC_EQ singleton = new T_MC_EQ();
    public T_MC_EQ() : base(141) {}
    public override string ToString() { return "T_MC_EQ"; }
  }
  public class T_MC_LTEQ : Mpl.Run.Tag {
    public static T_MC_LTEQ singleton = new T_MC_LTEQ();
    public T_MC_LTEQ() : base(142) {}
    public override string ToString() { return "T_MC_LTEQ"; }
  }
  public class T_MC_GTEQ : Mpl.Run.Tag {
    public static T_MC_GTEQ singleton = new T_MC_GTEQ();
    public T_MC_GTEQ() : base(143) {}
    public override string ToString() { return "T_MC_GTEQ"; }
  }
  public class T_MC_NEQ : Mpl.Run.Tag {
    public static T_MC_NEQ singleton = new T_MC_NEQ();
    public T_MC_NEQ() : base(144) {}
    public override string ToString() { return "T_MC_NEQ"; }
  }
  /// <summary>
  /// T_AND through T_NOT take 145 to 148, straight after the T_MC_ run ends at 144.
  /// </summary>
  public class T_AND : Mpl.Run.Tag {
    public static T_AND singleton = new T_AND();
    public T_AND() : base(145) {}
    public override string ToString() { return "T_AND"; }
  }
  public class T_OR : Mpl.Run.Tag {
    public static T_OR singleton = new T_OR();
    public T_OR() : base(146) {}
    public override string ToString() { return "T_OR"; }
  }
  public class T_XOR : Mpl.Run.Tag {
    public static T_XOR singleton = new T_XOR();
    public T_XOR() : base(147) {}
    public override string ToString() { return "T_XOR"; }
  }
  public class T_NOT : Mpl.Run.Tag {
    public static T_NOT singleton = new T_NOT();
    public T_NOT() : base(148) {}
    public override string ToString() { return "T_NOT"; }
  }
  public class T_CONVOLVE : Mpl.Run.Tag {
    public static T_CONVOLVE singleton = new T_CONVOLVE();
    public T_CONVOLVE() : base(149) {}
    public override string ToString() { return "T_CONVOLVE"; }
  }
  public class T_CONVOLVE_FN : Mpl.Run.Tag {
    public static T_CONVOLVE_FN singleton = new T_CONVOLVE_FN();
    public T_CONVOLVE_FN() : base(150) {}
    public override string ToString() { return "T_CONVOLVE_FN"; }
  }
  /// <summary>
  /// The four T_IN_ types take 151 to 154. They are types distinct from T_IN at 155, which follows
  /// them directly.
  /// </summary>
  public class T_IN_C : Mpl.Run.Tag {
    public static T_IN_C singleton = new T_IN_C();
    public T_IN_C() : base(151) {}
    public override string ToString() { return "T_IN_C"; }
  }
  public class T_IN_Q : Mpl.Run.Tag {
    public static T_IN_Q singleton = new T_IN_Q();
    public T_IN_Q() : base(152) {}
    public override string ToString() { return "T_IN_Q"; }
  }
  public class T_IN_R : Mpl.Run.Tag {
    public static T_IN_R singleton = new T_IN_R();
    public T_IN_R() : base(153) {}
    public override string ToString() { return "T_IN_R"; }
  }
  public class T_IN_Z : Mpl.Run.Tag {
    public static T_IN_Z singleton = new T_IN_Z();
    public T_IN_Z() : base(154) {}
    public override string ToString() { return "T_IN_Z"; }
  }
  /// <summary>
  /// T_IN through T_SUBSET take 155 to 159. The double-underscore types T__IN through T__SUBSET
  /// repeat these five names in the same order at 163 to 167, so each double-underscore number is
  /// its single-underscore counterpart's plus eight; for example, T_UNION at 156 matches T__UNION
  /// at 164.
  /// </summary>
  public class T_IN : Mpl.Run.Tag {
    public static T_IN singleton = new T_IN();
    public T_IN() : base(155) {}
    public override string ToString() { return "T_IN"; }
  }
  public class T_UNION : Mpl.Run.Tag {
    public static T_UNION singleton = new T_UNION();
    public T_UNION() : base(156) {}
    public override string ToString() { return "T_UNION"; }
  }
  public class T_INTERSECT : Mpl.Run.Tag {
    public static T_INTERSECT singleton = new T_INTERSECT();
    public T_INTERSECT() : base(157) {}
    public override string ToString() { return "T_INTERSECT"; }
  }
  public class T_SETMINUS : Mpl.Run.Tag {
    public static T_SETMINUS singleton = new T_SETMINUS();
    public T_SETMINUS() : base(158) {}
    public override string ToString() { return "T_SETMINUS"; }
  }
  public class T_SUBSET : Mpl.Run.Tag {
    public static T_SUBSET singleton = new T_SUBSET();
    public T_SUBSET() : base(159) {}
    public override string ToString() { return "T_SUBSET"; }
  }
  /// <summary>
  /// T_INTERVAL, T_XIN and T_TENSOR_EPSILON take 160 to 162 and sit between the two five-type runs.
  /// They account for the spacing of eight: five in the first run plus these three.
  /// </summary>
  public class T_INTERVAL : Mpl.Run.Tag {
    public static T_INTERVAL singleton = new T_INTERVAL();
    public T_INTERVAL() : base(160) {}
    public override string ToString() { return "T_INTERVAL"; }
  }
  public class T_XIN : Mpl.Run.Tag {
    public static T_XIN singleton = new T_XIN();
    public T_XIN() : base(161) {}
    public override string ToString() { return "T_XIN"; }
  }
  public class T_TENSOR_EPSILON : Mpl.Run.Tag {
    public static T_TENSOR_EPSILON singleton = new T_TENSOR_EPSILON();
    public T_TENSOR_EPSILON() : base(162) {}
    public override string ToString() { return "T_TENSOR_EPSILON"; }
  }
  /// <summary>
  /// Follows the same ToString pattern as T_IN except for the doubled underscore. String comparison
  /// is exact, so "T__IN" and "T_IN" never compare equal as text.
  /// </summary>
  public class T__IN : Mpl.Run.Tag {
    public static T__IN singleton = new T__IN();
    public T__IN() : base(163) {}
    public override string ToString() { return "T__IN"; }
  }
  public class T__UNION : Mpl.Run.Tag {
    public static T__UNION singleton = new T__UNION();
    public T__UNION() : base(164) {}
    public override string ToString() { return "T__UNION"; }
  }
  public class T__INTERSECT : Mpl.Run.Tag {
    public static T__INTERSECT singleton = new T__INTERSECT();
    public T__INTERSECT() : base(165) {}
    public override string ToString() { return "T__INTERSECT"; }
  }
  public class T__SETMINUS : Mpl.Run.Tag {
    public static T__SETMINUS singleton = new T__SETMINUS();
    public T__SETMINUS() : base(166) {}
    public override string ToString() { return "T__SETMINUS"; }
  }
  public class T__SUBSET : Mpl.Run.Tag {
    public static T__SUBSET singleton = new T__SUBSET();
    public T__SUBSET() : base(167) {}
    public override string ToString() { return "T__SUBSET"; }
  }
  /// <summary>
  /// T_THE_INTEGERS through T_THE_COMPLEXES take 168 to 171, directly after T__SUBSET at 167.
  /// </summary>
  public class T_THE_INTEGERS : Mpl.Run.Tag {
    public static T_THE_INTEGERS singleton = new T_THE_INTEGERS();
    public T_THE_INTEGERS() : base(168) {}
    public override string ToString() { return "T_THE_INTEGERS"; }
  }
  public class T_THE_RATIONALS : Mpl.Run.Tag {
    public static T_THE_RATIONALS singleton = new T_THE_RATIONALS();
    public T_THE_RATIONALS() : base(169) {}
    public override string ToString() { return "T_THE_RATIONALS"; }
  }
  public class T_THE_REALS : Mpl.Run.Tag {
    public static T_THE_REALS singleton = new T_THE_REALS();
    public T_THE_REALS() : base(170) {}
    public override string ToString() { return "T_THE_REALS"; }
  }
  public class T_THE_COMPLEXES : Mpl.Run.Tag {
    public static T_THE_COMPLEXES singleton = new T_THE_COMPLEXES();
    public T_THE_COMPLEXES() : base(171) {}
    public override string ToString() { return "T_THE_COMPLEXES"; }
  }
  /// <summary>
  /// T_ROOT and T_ROOT_BRACKET take 172 and 173. T_ROOTN at 177 is a separate type even though its
  /// name starts the same way.
  /// </summary>
  public class T_ROOT : Mpl.Run.Tag {
    public static T_ROOT singleton = new T_ROOT();
    public T_ROOT() : base(172) {}
    public override string ToString() { return "T_ROOT"; }
  }
  public class T_ROOT_BRACKET : Mpl.Run.Tag {
    public static T_ROOT_BRACKET singleton = new T_ROOT_BRACKET();
    public T_ROOT_BRACKET() : base(173) {}
    public override string ToString() { return "T_ROOT_BRACKET"; }
  }
  public class T_SQR : Mpl.Run.Tag {
    public static T_SQR singleton = new T_SQR();
    public T_SQR() : base(174) {}
    public override string ToString() { return "T_SQR"; }
  }
  public class T_SQRT : Mpl.Run.Tag {
    public static T_SQRT singleton = new T_SQRT();
    public T_SQRT() : base(175) {}
    public override string ToString() { return "T_SQRT"; }
  }
  public class T_NTHROOT : Mpl.Run.Tag {
    public static T_NTHROOT singleton = new T_NTHROOT();
    public T_NTHROOT() : base(176) {}
    public override string ToString() { return "T_NTHROOT"; }
  }
  public class T_ROOTN : Mpl.Run.Tag {
    public static T_ROOTN singleton = new T_ROOTN();
    public T_ROOTN() : base(177) {}
    public override string ToString() { return "T_ROOTN"; }
  }
  /// <summary>
  /// T_D takes 178, and the digit-suffixed T_D1 through T_D5 follow at 179 to 183. For these five
  /// the number is 178 plus the digit; for example, T_D4 gives 178 + 4 = 182.
  /// </summary>
  public class T_D : Mpl.Run.Tag {
    public static T_D singleton = new T_D();
    public T_D() : base(178) {}
    public override string ToString() { return "T_D"; }
  }
  public class T_D1 : Mpl.Run.Tag {
    public static T_D1 singleton = new T_D1();
    public T_D1() : base(179) {}
    public override string ToString() { return "T_D1"; }
  }
  public class T_D2 : Mpl.Run.Tag {
    public static T_D2 singleton = new T_D2();
    public T_D2() : base(180) {}
    public override string ToString() { return "T_D2"; }
  }
  public class T_D3 : Mpl.Run.Tag {
    public static T_D3 singleton = new T_D3();
    public T_D3() : base(181) {}
    public override string ToString() { return "T_D3"; }
  }
  public class T_D4 : Mpl.Run.Tag {
    public static T_D4 singleton = new T_D4();
    public T_D4() : base(182) {}
    public override string ToString() { return "T_D4"; }
  }
  public class T_D5 : Mpl.Run.Tag {
    public static T_D5 singleton = new T_D5();
    public T_D5() : base(183) {}
    public override string ToString() { return "T_D5"; }
  }
  /// <summary>
  /// T_DN at 184 follows T_D5 directly. T_XDN and T_XD come next at 185 and 186, so the X-prefixed
  /// pair appears in the reverse order of T_D and T_DN.
  /// </summary>
  public class T_DN : Mpl.Run.Tag {
    public static T_DN singleton = new T_DN();
    public T_DN() : base(184) {}
    public override string ToString() { return "T_DN"; }
  }
  public class T_XDN : Mpl.Run.Tag {
    public static T_XDN singleton = new T_XDN();
    public T_XDN() : base(185) {}
    public override string ToString() { return "T_XDN"; }
  }
  public class T_XD : Mpl.Run.Tag {
    public static T_XD singleton = new T_XD();
    public T_XD() : base(186) {}
    public override string ToString() { return "T_XD"; }
  }
  /// <summary>
  /// T_PD1 through T_PDN take 187 to 192 and mirror T_D1 through T_DN eight numbers higher. For
  /// example, T_PD3 is 181 + 8 = 189 and T_PDN is 184 + 8 = 192.
  /// </summary>
  public class T_PD1 : Mpl.Run.Tag {
    public static T_PD1 singleton = new T_PD1();
    public T_PD1() : base(187) {}
    public override string ToString() { return "T_PD1"; }
  }
  public class T_PD2 : Mpl.Run.Tag {
    public static T_PD2 singleton = new T_PD2();
    public T_PD2() : base(188) {}
    public override string ToString() { return "T_PD2"; }
  }
  public class T_PD3 : Mpl.Run.Tag {
    public static T_PD3 singleton = new T_PD3();
    public T_PD3() : base(189) {}
    public override string ToString() { return "T_PD3"; }
  }
  public class T_PD4 : Mpl.Run.Tag {
    public static T_PD4 singleton = new T_PD4();
    public T_PD4() : base(190) {}
    public override string ToString() { return "T_PD4"; }
  }
  public class T_PD5 : Mpl.Run.Tag {
    public static T_PD5 singleton = new T_PD5();
    public T_PD5() : base(191) {}
    public override string ToString() { return "T_PD5"; }
  }
  public class T_PDN : Mpl.Run.Tag {
    public static T_PDN singleton = new T_PDN();
    public T_PDN() : base(192) {}
    public override string ToString() { return "T_PDN"; }
  }
  public class T_LIMIT : Mpl.Run.Tag {
    public static T_LIMIT singleton = new T_LIMIT();
    public T_LIMIT() : base(193) {}
    public override string ToString() { return "T_LIMIT"; }
  }
  public class T_LIMITR : Mpl.Run.Tag {
    public static T_LIMITR singleton = new T_LIMITR();
    public T_LIMITR() : base(194) {}
    public override string ToString() { return "T_LIMITR"; }
  }
  public class T_LIMITL : Mpl.Run.Tag {
    public static T_LIMITL singleton = new T_LIMITL();
    public T_LIMITL() : base(195) {}
    public override string ToString() { return "T_LIMITL"; }
  }
  public class T_MuLIMIT : Mpl.Run.Tag {
    public static T_MuLIMIT singleton = new T_MuLIMIT();
    public T_MuLIMIT() : base(196) {}
    /// <summary>
    /// The name keeps a lowercase u, and this literal returns exactly that casing, so a
    /// case-sensitive match against an all-uppercase spelling would not find it.
    /// </summary>
    public override string ToString() { return "T_MuLIMIT"; }
  }
  /// <summary>
  /// T_SUB1 and T_SUB2 take 197 and 198. Their digits appear only in the names and the ToString
  /// text, not in the numbers passed to Tag.
  /// </summary>
  public class T_SUB1 : Mpl.Run.Tag {
    public static T_SUB1 singleton = new T_SUB1();
    public T_SUB1() : base(197) {}
    public override string ToString() { return "T_SUB1"; }
  }
  public class T_SUB2 : Mpl.Run.Tag {
    public static T_SUB2 singleton = new T_SUB2();
    public T_SUB2() : base(198) {}
    public override string ToString() { return "T_SUB2"; }
  }
  public class T_MATCOL : Mpl.Run.Tag {
    public static T_MATCOL singleton = new T_MATCOL();
    public T_MATCOL() : base(199) {}
    public override string ToString() { return "T_MATCOL"; }
  }
  public class T_MATROW : Mpl.Run.Tag {
    public static T_MATROW singleton = new T_MATROW();
    public T_MATROW() : base(200) {}
    public override string ToString() { return "T_MATROW"; }
  }
  /// <summary>
  /// T_TRUE, T_FALSE, T_UNKNOWN and T_UNDEFINED take 201 to 204. Each is its own type, so there are
  /// four separate singletons rather than one type holding a value.
  /// </summary>
  public class T_TRUE : Mpl.Run.Tag {
    public static T_TRUE singleton = new T_TRUE();
    public T_TRUE() : base(201) {}
    public override string ToString() { return "T_TRUE"; }
  }
  public class T_FALSE : Mpl.Run.Tag {
    public static T_FALSE singleton = new T_FALSE();
    public T_FALSE() : base(202) {}
    public override string ToString() { return "T_FALSE"; }
  }
  public class T_UNKNOWN : Mpl.Run.Tag {
    public static T_UNKNOWN singleton = new T_UNKNOWN();
    public T_UNKNOWN() : base(203) {}
    public override string ToString() { return "T_UNKNOWN"; }
  }
  public class T_UNDEFINED : Mpl.Run.Tag {
    public static T_UNDEFINED singleton = new T_UNDEFINED();
    public T_UNDEFINED() : base(204) {}
    public override string ToString() { return "T_UNDEFINED"; }
  }
  /// <summary>
  /// The left and right names pair up at adjacent numbers, with the right one higher by one:
  /// T_LPAREN 205 and T_RPAREN 206, T_LBRACKET 207 and T_RBRACKET 208, T_LBRACE 212 and T_RBRACE
  /// 213. T_SET, T_COMMA and T_SEMI sit between the last two pairs at 209 to 211.
  /// </summary>
  public class T_LPAREN : Mpl.Run.Tag {
    public static T_LPAREN singleton = new T_LPAREN();
    public T_LPAREN() : base(205) {}
    public override string ToString() { return "T_LPAREN"; }
  }
  public class T_RPAREN : Mpl.Run.Tag {
    public static T_RPAREN singleton = new T_RPAREN();
    public T_RPAREN() : base(206) {}
    public override string ToString() { return "T_RPAREN"; }
  }
  public class T_LBRACKET : Mpl.Run.Tag {
    public static T_LBRACKET singleton = new T_LBRACKET();
    public T_LBRACKET() : base(207) {}
    public override string ToString() { return "T_LBRACKET"; }
  }
  public class T_RBRACKET : Mpl.Run.Tag {
    public static T_RBRACKET singleton = new T_RBRACKET();
    public T_RBRACKET() : base(208) {}
    public override string ToString() { return "T_RBRACKET"; }
  }
  public class T_SET : Mpl.Run.Tag {
    public static T_SET singleton = new T_SET();
    public T_SET() : base(209) {}
    public override string ToString() { return "T_SET"; }
  }
  public class T_COMMA : Mpl.Run.Tag {
    public static T_COMMA singleton = new T_COMMA();
    public T_COMMA() : base(210) {}
    public override string ToString() { return "T_COMMA"; }
  }
  public class T_SEMI : Mpl.Run.Tag {
    public static T_SEMI singleton = new T_SEMI();
    public T_SEMI() : base(211) {}
    public override string ToString() { return "T_SEMI"; }
  }
  public class T_LBRACE : Mpl.Run.Tag {
    public static T_LBRACE singleton = new T_LBRACE();
    public T_LBRACE() : base(212) {}
    public override string ToString() { return "T_LBRACE"; }
  }
  public class T_RBRACE : Mpl.Run.Tag {
    public static T_RBRACE singleton = new T_RBRACE();
    public T_RBRACE() : base(213) {}
    public override string ToString() { return "T_RBRACE"; }
  }
  public class T_EVAL_AT : Mpl.Run.Tag {
    public static T_EVAL_AT singleton = new T_EVAL_AT();
    public T_EVAL_AT() : base(214) {}
    public override string ToString() { return "T_EVAL_AT"; }
  }
  /// <summary>
  /// T_FACTORIAL, T_FACTORIAL2 and T_OP_FACTORIAL take 215 to 217. As with T_SUB2, the trailing 2
  /// lives only in the name and the ToString text.
  /// </summary>
  public class T_FACTORIAL : Mpl.Run.Tag {
    public static T_FACTORIAL singleton = new T_FACTORIAL();
    public T_FACTORIAL() : base(215) {}
    public override string ToString() { return "T_FACTORIAL"; }
  }
  public class T_FACTORIAL2 : Mpl.Run.Tag {
    public static T_FACTORIAL2 singleton = new T_FACTORIAL2();
    public T_FACTORIAL2() : base(216) {}
    public override string ToString() { return "T_FACTORIAL2"; }
  }
  public class T_OP_FACTORIAL : Mpl.Run.Tag {
    public static T_OP_FACTORIAL singleton = new T_OP_FACTORIAL();
    public T_OP_FACTORIAL() : base(217) {}
    public override string ToString() { return "T_OP_FACTORIAL"; }
  }
  public class T_APPENDDATA : Mpl.Run.Tag {
    public static T_APPENDDATA singleton = new T_APPENDDATA();
    public T_APPENDDATA() : base(218) {}
    public override string ToString() { return "T_APPENDDATA"; }
  }
  /// <summary>
  /// The last and highest number, 219. A tag added after it keeps the one-step sequence by taking
  /// 220. The type count here equals 219 - 107 + 1 = 113 only while no number is skipped.
  /// </summary>
  public class T_APPENDPRN : Mpl.Run.Tag {
    public static T_APPENDPRN singleton = new T_APPENDPRN();
    public T_APPENDPRN() : base(219) {}
    public override string ToString() { return "T_APPENDPRN"; }
  }
}
