/*
 * Defines a flat family of Tag subclasses, one class per tag, each of which hands a fixed integer
 * to the Tag base constructor and returns its own class name from ToString. The codes run without
 * gaps from 109 for T_CONJUGATE to 219 for T_READ_HSV_VALUE and rise by one per class in
 * declaration order, so the 111 classes each get a distinct code within this file. Every class
 * also exposes a public static singleton built by its own field initializer, so callers can share
 * one instance per tag instead of constructing new ones. No class holds instance state of its own,
 * and none refers to any other class here.
 */
using Mpl.Run; 

namespace DorroNia
{
    /// <summary>
    /// First class of the run: its base code 109 is the lowest in the file, and every later class
    /// gets 109 plus its zero-based position, so T_PLUS at position one gets 110.
    /// </summary>
    public class T_CONJUGATE : Tag
    {
        /// <summary>
        /// Built by a static field initializer, which the runtime runs for this type no later than
        /// the first read of the field; as with every singleton below, it comes from the ordinary
        /// public constructor.
        /// </summary>
        public static T_CONJUGATE singleton = new T_CONJUGATE();
        /// <summary>
        /// Passes the constant 109 to Tag, so every T_CONJUGATE, whether the shared singleton or
        /// one made with new, carries the same code, while two such objects are still distinct
        /// references.
        /// </summary>
        public T_CONJUGATE() : base(109) { }
        /// <summary>
        /// Returns a string literal rather than reading the type name at run time, so renaming the
        /// class leaves this text unchanged unless it is edited too; the same holds for every
        /// ToString in this file.
        /// </summary>
        public override string ToString() { return "T_CONJUGATE"; }
    }

    public class T_PLUS : Tag
    {
        /// <summary>
        /// Reading T_PLUS.singleton repeatedly returns the instance its initializer assigned,
        /// whereas new T_PLUS() returns a separate object that carries the same code, 110.
        /// </summary>
        public static T_PLUS singleton = new T_PLUS();
        /// <summary>
        /// Code 110 is 109 plus one; because the run is contiguous, inserting a class between two
        /// existing ones while keeping it so would shift every later code up by one.
        /// </summary>
        public T_PLUS() : base(110) { }
        public override string ToString() { return "T_PLUS"; }
    }

    public class T_MINUS : Tag
    {
        public static T_MINUS singleton = new T_MINUS();
        /// <summary>
        /// T_MINUS takes 111, the third code, and T_MULT, T_DIVIDE and T_POW continue one step at a
        /// time to 114.
        /// </summary>
        public T_MINUS() : base(111) { }
        public override string ToString() { return "T_MINUS"; }
    }

    public class T_MULT : Tag
    {
        public static T_MULT singleton = new T_MULT();
        public T_MULT() : base(112) { }
        public override string ToString() { return "T_MULT"; }
    }

    public class T_DIVIDE : Tag
    {
        public static T_DIVIDE singleton = new T_DIVIDE();
        public T_DIVIDE() : base(113) { }
        public override string ToString() { return "T_DIVIDE"; }
    }

    public class T_POW : Tag
    {
        public static T_POW singleton = new T_POW();
        public T_POW() : base(114) { }
        public override string ToString() { return "T_POW"; }
    }

    public class T_UMINUS : Tag
    {
        public static T_UMINUS singleton = new T_UMINUS();
        /// <summary>
        /// T_UMINUS takes 115 and T_SURD 116, the last two codes before the T_OP_ run begins.
        /// </summary>
        public T_UMINUS() : base(115) { }
        public override string ToString() { return "T_UMINUS"; }
    }

    public class T_SURD : Tag
    {
        public static T_SURD singleton = new T_SURD();
        public T_SURD() : base(116) { }
        public override string ToString() { return "T_SURD"; }
    }

    /// <summary>
    /// T_OP_ADD through T_OP_NEGATE take the six consecutive codes 117 to 122; T_OP_APPLY at 126
    /// and T_OP_FACTORIAL at 206 share the prefix but lie outside that run.
    /// </summary>
    public class T_OP_ADD : Tag
    {
        public static T_OP_ADD singleton = new T_OP_ADD();
        public T_OP_ADD() : base(117) { }
        public override string ToString() { return "T_OP_ADD"; }
    }

    public class T_OP_SUB : Tag
    {
        public static T_OP_SUB singleton = new T_OP_SUB();
        public T_OP_SUB() : base(118) { }
        public override string ToString() { return "T_OP_SUB"; }
    }

    public class T_OP_MULT : Tag
    {
        public static T_OP_MULT singleton = new T_OP_MULT();
        public T_OP_MULT() : base(119) { }
        public override string ToString() { return "T_OP_MULT"; }
    }

    public class T_OP_DIV : Tag
    {
        public static T_OP_DIV singleton = new T_OP_DIV();
        public T_OP_DIV() : base(120) { }
        public override string ToString() { return "T_OP_DIV"; }
    }

    public class T_OP_POWER : Tag
    {
        public static T_OP_POWER singleton = new T_OP_POWER();
        public T_OP_POWER() : base(121) { }
        public override string ToString() { return "T_OP_POWER"; }
    }

    public class T_OP_NEGATE : Tag
    {
        public static T_OP_NEGATE singleton = new T_OP_NEGATE();
        public T_OP_NEGATE() : base(122) { }
        public override string ToString() { return "T_OP_NEGATE"; }
    }

    /// <summary>
    /// T_SCALE, T_POLAR and T_PERCENT take 123 to 125, between T_OP_NEGATE at 122 and T_OP_APPLY at
    /// 126.
    /// </summary>
    public class T_SCALE : Tag
    {
        public static T_SCALE singleton = new T_SCALE();
        public T_SCALE() : base(123) { }
        public override string ToString() { return "T_SCALE"; }
    }

    public class T_POLAR : Tag
    {
        public static T_POLAR singleton = new T_POLAR();
        public T_POLAR() : base(124) { }
        public override string ToString() { return "T_POLAR"; }
    }

    public class T_PERCENT : Tag
    {
        public static T_PERCENT singleton = new T_PERCENT();
        public T_PERCENT() : base(125) { }
        public override string ToString() { return "T_PERCENT"; }
    }

    public class T_OP_APPLY : Tag
    {
        public static T_OP_APPLY singleton = new T_OP_APPLY();
        public T_OP_APPLY() : base(126) { }
        public override string ToString() { return "T_OP_APPLY"; }
    }

    public class T_CROSSPROD : Tag
    {
        /// <summary>
        /// T_CROSSPROD takes 127, the nineteenth class, as 109 + 18 = 127 confirms.
        /// </summary>
        public static T_CROSSPROD singleton = new T_CROSSPROD();
        public T_CROSSPROD() : base(127) { }
        public override string ToString() { return "T_CROSSPROD"; }
    }

    /// <summary>
    /// T_LT through T_NEQ take 128 to 133; T_LT is the twentieth class, so it gets 109 + 19 = 128,
    /// which confirms the one-per-class rule at this point.
    /// </summary>
    public class T_LT : Tag
    {
        public static T_LT singleton = new T_LT();
        public T_LT() : base(128) { }
        public override string ToString() { return "T_LT"; }
    }

    public class T_GT : Tag
    {
        public static T_GT singleton = new T_GT();
        public T_GT() : base(129) { }
        public override string ToString() { return "T_GT"; }
    }

    public class T_EQ : Tag
    {
        public static T_EQ singleton = new T_EQ();
        public T_EQ() : base(130) { }
        public override string ToString() { return "T_EQ"; }
    }

    public class T_LTEQ : Tag
    {
        public static T_LTEQ singleton = new T_LTEQ();
        public T_LTEQ() : base(131) { }
        public override string ToString() { return "T_LTEQ"; }
    }

    public class T_GTEQ : Tag
    {
        public static T_GTEQ singleton = new T_GTEQ();
        public T_GTEQ() : base(132) { }
        public override string ToString() { return "T_GTEQ"; }
    }

    public class T_NEQ : Tag
    {
        public static T_NEQ singleton = new T_NEQ();
        public T_NEQ() : base(133) { }
        public override string ToString() { return "T_NEQ"; }
    }

    /// <summary>
    /// The six T_MC_ classes, 134 to 139, repeat the suffix order of T_LT to T_NEQ, and each sits
    /// exactly six codes above the class with the same suffix, for example T_MC_EQ at 136 against
    /// T_EQ at 130.
    /// </summary>
    public class T_MC_LT : Tag
    {
        public static T_MC_LT singleton = new T_MC_LT();
        public T_MC_LT() : base(134) { }
        public override string ToString() { return "T_MC_LT"; }
    }

    public class T_MC_GT : Tag
    {
        public static T_MC_GT singleton = new T_MC_GT();
        public T_MC_GT() : base(135) { }
        public override string ToString() { return "T_MC_GT"; }
    }
    public class T_MC_EQ : Tag
    {
        public static T_MC_EQ singleton = new T_MC_EQ();
        public T_MC_EQ() : base(136) { }
        public override string ToString() { return "T_MC_EQ"; }
    }

    public class T_MC_LTEQ : Tag
    {
        public static T_MC_LTEQ singleton = new T_MC_LTEQ();
        public T_MC_LTEQ() : base(137) { }
        public override string ToString() { return "T_MC_LTEQ"; }
    }

    public class T_MC_GTEQ : Tag
    {
        public static T_MC_GTEQ singleton = new T_MC_GTEQ();
        public T_MC_GTEQ() : base(138) { }
        public override string ToString() { return "T_MC_GTEQ"; }
    }

    public class T_MC_NEQ : Tag
    {
        public static T_MC_NEQ singleton = new T_MC_NEQ();
        public T_MC_NEQ() : base(139) { }
        public override string ToString() { return "T_MC_NEQ"; }
    }

    /// <summary>
    /// T_AND, T_OR, T_XOR and T_NOT take the four codes 140 to 143, directly after T_MC_NEQ at 139.
    /// </summary>
    public class T_AND : Tag
    {
        public static T_AND singleton = new T_AND();
        public T_AND() : base(140) { }
        public override string ToString() { return "T_AND"; }
    }

    public class T_OR : Tag
    {
        public static T_OR singleton = new T_OR();
        public T_OR() : base(141) { }
        public override string ToString() { return "T_OR"; }
    }

    public class T_XOR : Tag
    {
        public static T_XOR singleton = new T_XOR();
        public T_XOR() : base(142) { }
        public override string ToString() { return "T_XOR"; }
    }

    public class T_NOT : Tag
    {
        public static T_NOT singleton = new T_NOT();
        public T_NOT() : base(143) { }
        public override string ToString() { return "T_NOT"; }
    }

    /// <summary>
    /// T_CONVOLVE at 144 and T_CONVOLVE_FN at 145 are adjacent, so the two classes differ by
    /// exactly one code.
    /// </summary>
    public class T_CONVOLVE : Tag
    {
        public static T_CONVOLVE singleton = new T_CONVOLVE();
        public T_CONVOLVE() : base(144) { }
        public override string ToString() { return "T_CONVOLVE"; }
    }

    public class T_CONVOLVE_FN : Tag
    {
        public static T_CONVOLVE_FN singleton = new T_CONVOLVE_FN();
        public T_CONVOLVE_FN() : base(145) { }
        public override string ToString() { return "T_CONVOLVE_FN"; }
    }

    /// <summary>
    /// T_IN_C, T_IN_Q, T_IN_R and T_IN_Z take 146 to 149, and the bare T_IN follows them at 150
    /// rather than leading the group.
    /// </summary>
    public class T_IN_C : Tag
    {
        public static T_IN_C singleton = new T_IN_C();
        public T_IN_C() : base(146) { }
        public override string ToString() { return "T_IN_C"; }
    }

    public class T_IN_Q : Tag
    {
        public static T_IN_Q singleton = new T_IN_Q();
        public T_IN_Q() : base(147) { }
        public override string ToString() { return "T_IN_Q"; }
    }

    public class T_IN_R : Tag
    {
        public static T_IN_R singleton = new T_IN_R();
        public T_IN_R() : base(148) { }
        public override string ToString() { return "T_IN_R"; }
    }

    public class T_IN_Z : Tag
    {
        public static T_IN_Z singleton = new T_IN_Z();
        public T_IN_Z() : base(149) { }
        public override string ToString() { return "T_IN_Z"; }
    }

    public class T_IN : Tag
    {
        public static T_IN singleton = new T_IN();
        public T_IN() : base(150) { }
        public override string ToString() { return "T_IN"; }
    }

    /// <summary>
    /// T_UNION, T_INTERSECT, T_SETMINUS and T_SUBSET continue from T_IN at 151 to 154, then
    /// T_INTERVAL takes 155.
    /// </summary>
    public class T_UNION : Tag
    {
        public static T_UNION singleton = new T_UNION();
        public T_UNION() : base(151) { }
        public override string ToString() { return "T_UNION"; }
    }

    public class T_INTERSECT : Tag
    {
        public static T_INTERSECT singleton = new T_INTERSECT();
        public T_INTERSECT() : base(152) { }
        public override string ToString() { return "T_INTERSECT"; }
    }

    public class T_SETMINUS : Tag
    {
        public static T_SETMINUS singleton = new T_SETMINUS();
        public T_SETMINUS() : base(153) { }
        public override string ToString() { return "T_SETMINUS"; }
    }

    public class T_SUBSET : Tag
    {
        public static T_SUBSET singleton = new T_SUBSET();
        public T_SUBSET() : base(154) { }
        public override string ToString() { return "T_SUBSET"; }
    }

    public class T_INTERVAL : Tag
    {
        public static T_INTERVAL singleton = new T_INTERVAL();
        public T_INTERVAL() : base(155) { }
        public override string ToString() { return "T_INTERVAL"; }
    }

    /// <summary>
    /// T_XIN at 156 closes the seven classes that opened with T_IN at 150, since 156 - 150 + 1 = 7.
    /// </summary>
    public class T_XIN : Tag
    {
        public static T_XIN singleton = new T_XIN();
        public T_XIN() : base(156) { }
        public override string ToString() { return "T_XIN"; }
    }

    /// <summary>
    /// T_TENSOR_EPSILON at 157 is a lone class between T_XIN and the double-underscore group.
    /// </summary>
    public class T_TENSOR_EPSILON : Tag
    {
        public static T_TENSOR_EPSILON singleton = new T_TENSOR_EPSILON();
        public T_TENSOR_EPSILON() : base(157) { }
        public override string ToString() { return "T_TENSOR_EPSILON"; }
    }

    /// <summary>
    /// The five double-underscore classes T__IN to T__SUBSET take 158 to 162, each exactly eight
    /// above the single-underscore class with the same suffix: 158 - 8 = 150 for T_IN, and 162 - 8
    /// = 154 for T_SUBSET.
    /// </summary>
    public class T__IN : Tag
    {
        public static T__IN singleton = new T__IN();
        public T__IN() : base(158) { }
        public override string ToString() { return "T__IN"; }
    }

    public class T__UNION : Tag
    {
        public static T__UNION singleton = new T__UNION();
        public T__UNION() : base(159) { }
        public override string ToString() { return "T__UNION"; }
    }

    public class T__INTERSECT : Tag
    {
        public static T__INTERSECT singleton = new T__INTERSECT();
        public T__INTERSECT() : base(160) { }
        public override string ToString() { return "T__INTERSECT"; }
    }

    public class T__SETMINUS : Tag
    {
        public static T__SETMINUS singleton = new T__SETMINUS();
        public T__SETMINUS() : base(161) { }
        public override string ToString() { return "T__SETMINUS"; }
    }

    public class T__SUBSET : Tag
    {
        public static T__SUBSET singleton = new T__SUBSET();
        public T__SUBSET() : base(162) { }
        public override string ToString() { return "T__SUBSET"; }
    }

    /// <summary>
    /// The four T_THE_ classes take 163 to 166 in the order INTEGERS, RATIONALS, REALS, COMPLEXES,
    /// so their codes follow that order.
    /// </summary>
    public class T_THE_INTEGERS : Tag
    {
        public static T_THE_INTEGERS singleton = new T_THE_INTEGERS();
        public T_THE_INTEGERS() : base(163) { }
        public override string ToString() { return "T_THE_INTEGERS"; }
    }

    public class T_THE_RATIONALS : Tag
    {
        public static T_THE_RATIONALS singleton = new T_THE_RATIONALS();
        public T_THE_RATIONALS() : base(164) { }
        public override string ToString() { return "T_THE_RATIONALS"; }
    }

    public class T_THE_REALS : Tag
    {
        public static T_THE_REALS singleton = new T_THE_REALS();
        public T_THE_REALS() : base(165) { }
        public override string ToString() { return "T_THE_REALS"; }
    }

    public class T_THE_COMPLEXES : Tag
    {
        public static T_THE_COMPLEXES singleton = new T_THE_COMPLEXES();
        public T_THE_COMPLEXES() : base(166) { }
        public override string ToString() { return "T_THE_COMPLEXES"; }
    }

    /// <summary>
    /// T_ROOT, T_ROOT_BRACKET, T_SQR, T_SQRT, T_NTHROOT and T_ROOTN fill 167 to 172, six codes in
    /// declaration order.
    /// </summary>
    public class T_ROOT : Tag
    {
        public static T_ROOT singleton = new T_ROOT();
        public T_ROOT() : base(167) { }
        public override string ToString() { return "T_ROOT"; }
    }

    public class T_ROOT_BRACKET : Tag
    {
        public static T_ROOT_BRACKET singleton = new T_ROOT_BRACKET();
        public T_ROOT_BRACKET() : base(168) { }
        public override string ToString() { return "T_ROOT_BRACKET"; }
    }

    public class T_SQR : Tag
    {
        public static T_SQR singleton = new T_SQR();
        public T_SQR() : base(169) { }
        public override string ToString() { return "T_SQR"; }
    }

    public class T_SQRT : Tag
    {
        public static T_SQRT singleton = new T_SQRT();
        public T_SQRT() : base(170) { }
        public override string ToString() { return "T_SQRT"; }
    }
    public class T_NTHROOT : Tag
    {
        public static T_NTHROOT singleton = new T_NTHROOT();
        public T_NTHROOT() : base(171) { }
        public override string ToString() { return "T_NTHROOT"; }
    }
    public class T_ROOTN : Tag
    {
        public static T_ROOTN singleton = new T_ROOTN();
        public T_ROOTN() : base(172) { }
        public override string ToString() { return "T_ROOTN"; }
    }
    /// <summary>
    /// T_D at 173 anchors the digit-suffixed classes: T_D1 to T_D5 get 173 plus their digit, so
    /// T_D3 is 173 + 3 = 176 and T_D5 is 178.
    /// </summary>
    public class T_D : Tag
    {
        public static T_D singleton = new T_D();
        public T_D() : base(173) { }
        public override string ToString() { return "T_D"; }
    }
    public class T_D1 : Tag
    {
        public static T_D1 singleton = new T_D1();
        public T_D1() : base(174) { }
        public override string ToString() { return "T_D1"; }
    }
    public class T_D2 : Tag
    {
        public static T_D2 singleton = new T_D2();
        public T_D2() : base(175) { }
        public override string ToString() { return "T_D2"; }
    }
    public class T_D3 : Tag
    {
        public static T_D3 singleton = new T_D3();
        public T_D3() : base(176) { }
        public override string ToString() { return "T_D3"; }
    }
    public class T_D4 : Tag
    {
        public static T_D4 singleton = new T_D4();
        public T_D4() : base(177) { }
        public override string ToString() { return "T_D4"; }
    }
    public class T_D5 : Tag
    {
        public static T_D5 singleton = new T_D5();
        public T_D5() : base(178) { }
        public override string ToString() { return "T_D5"; }
    }
    /// <summary>
    /// T_DN, T_XDN and T_XD take 179 to 181, directly after T_D5 at 178.
    /// </summary>
    public class T_DN : Tag
    {
        public static T_DN singleton = new T_DN();
        public T_DN() : base(179) { }
        public override string ToString() { return "T_DN"; }
    }
    public class T_XDN : Tag
    {
        public static T_XDN singleton = new T_XDN();
        public T_XDN() : base(180) { }
        public override string ToString() { return "T_XDN"; }
    }
    public class T_XD : Tag
    {
        public static T_XD singleton = new T_XD();
        public T_XD() : base(181) { }
        public override string ToString() { return "T_XD"; }
    }
    /// <summary>
    /// The limit-named group runs 182 to 185: T_LIMIT, then T_LIMITR, T_LIMITL and T_MuLIMIT, whose
    /// mixed-case name its ToString reproduces exactly.
    /// </summary>
    public class T_LIMIT : Tag
    {
        public static T_LIMIT singleton = new T_LIMIT();
        public T_LIMIT() : base(182) { }
        public override string ToString() { return "T_LIMIT"; }
    }
    public class T_LIMITR : Tag
    {
        public static T_LIMITR singleton = new T_LIMITR();
        public T_LIMITR() : base(183) { }
        public override string ToString() { return "T_LIMITR"; }
    }
    public class T_LIMITL : Tag
    {
        public static T_LIMITL singleton = new T_LIMITL();
        public T_LIMITL() : base(184) { }
        public override string ToString() { return "T_LIMITL"; }
    }
    public class T_MuLIMIT : Tag
    {
        public static T_MuLIMIT singleton = new T_MuLIMIT();
        public T_MuLIMIT() : base(185) { }
        public override string ToString() { return "T_MuLIMIT"; }
    }
    /// <summary>
    /// T_SUB1 and T_SUB2 take 186 and 187, so here too the code rises with the digit, 185 + 1 and
    /// 185 + 2.
    /// </summary>
    public class T_SUB1 : Tag
    {
        public static T_SUB1 singleton = new T_SUB1();
        public T_SUB1() : base(186) { }
        public override string ToString() { return "T_SUB1"; }
    }
    public class T_SUB2 : Tag
    {
        public static T_SUB2 singleton = new T_SUB2();
        public T_SUB2() : base(187) { }
        public override string ToString() { return "T_SUB2"; }
    }
    /// <summary>
    /// T_MATCOL at 188 comes one code before T_MATROW at 189.
    /// </summary>
    public class T_MATCOL : Tag
    {
        public static T_MATCOL singleton = new T_MATCOL();
        public T_MATCOL() : base(188) { }
        public override string ToString() { return "T_MATCOL"; }
    }
    public class T_MATROW : Tag
    {
        public static T_MATROW singleton = new T_MATROW();
        public T_MATROW() : base(189) { }
        public override string ToString() { return "T_MATROW"; }
    }
    /// <summary>
    /// T_TRUE, T_FALSE, T_UNKNOWN and T_UNDEFINED take 190 to 193; being separate classes, they can
    /// be told apart by a type test such as is T_TRUE without consulting any value.
    /// </summary>
    public class T_TRUE : Tag
    {
        public static T_TRUE singleton = new T_TRUE();
        public T_TRUE() : base(190) { }
        public override string ToString() { return "T_TRUE"; }
    }
    public class T_FALSE : Tag
    {
        public static T_FALSE singleton = new T_FALSE();
        public T_FALSE() : base(191) { }
        public override string ToString() { return "T_FALSE"; }
    }
    public class T_UNKNOWN : Tag
    {
        public static T_UNKNOWN singleton = new T_UNKNOWN();
        public T_UNKNOWN() : base(192) { }
        public override string ToString() { return "T_UNKNOWN"; }
    }
    public class T_UNDEFINED : Tag
    {
        public static T_UNDEFINED singleton = new T_UNDEFINED();
        public T_UNDEFINED() : base(193) { }
        public override string ToString() { return "T_UNDEFINED"; }
    }
    /// <summary>
    /// In each opening and closing pair the closer is one code above the opener: T_LPAREN 194 and
    /// T_RPAREN 195, T_LBRACKET 196 and T_RBRACKET 197, T_LBRACE 201 and T_RBRACE 202.
    /// </summary>
    public class T_LPAREN : Tag
    {
        public static T_LPAREN singleton = new T_LPAREN();
        public T_LPAREN() : base(194) { }
        public override string ToString() { return "T_LPAREN"; }
    }
    public class T_RPAREN : Tag
    {
        public static T_RPAREN singleton = new T_RPAREN();
        public T_RPAREN() : base(195) { }
        public override string ToString() { return "T_RPAREN"; }
    }
    public class T_LBRACKET : Tag
    {
        public static T_LBRACKET singleton = new T_LBRACKET();
        public T_LBRACKET() : base(196) { }
        public override string ToString() { return "T_LBRACKET"; }
    }
    public class T_RBRACKET : Tag
    {
        public static T_RBRACKET singleton = new T_RBRACKET();
        public T_RBRACKET() : base(197) { }
        public override string ToString() { return "T_RBRACKET"; }
    }
    /// <summary>
    /// T_SET, T_COMMA and T_SEMI take 198 to 200 and sit between the bracket pair and the brace
    /// pair, so the brace codes start at 201 rather than 198.
    /// </summary>
    public class T_SET : Tag
    {
        public static T_SET singleton = new T_SET();
        public T_SET() : base(198) { }
        public override string ToString() { return "T_SET"; }
    }
    public class T_COMMA : Tag
    {
        public static T_COMMA singleton = new T_COMMA();
        public T_COMMA() : base(199) { }
        public override string ToString() { return "T_COMMA"; }
    }
    public class T_SEMI : Tag
    {
        public static T_SEMI singleton = new T_SEMI();
        public T_SEMI() : base(200) { }
        public override string ToString() { return "T_SEMI"; }
    }
    public class T_LBRACE : Tag
    {
        public static T_LBRACE singleton = new T_LBRACE();
        public T_LBRACE() : base(201) { }
        public override string ToString() { return "T_LBRACE"; }
    }
    public class T_RBRACE : Tag
    {
        public static T_RBRACE singleton = new T_RBRACE();
        public T_RBRACE() : base(202) { }
        public override string ToString() { return "T_RBRACE"; }
    }
    /// <summary>
    /// T_EVAL_AT takes 203, directly after T_RBRACE at 202.
    /// </summary>
    public class T_EVAL_AT : Tag
    {
        public static T_EVAL_AT singleton = new T_EVAL_AT();
        public T_EVAL_AT() : base(203) { }
        public override string ToString() { return "T_EVAL_AT"; }
    }
    /// <summary>
    /// T_FACTORIAL, T_FACTORIAL2 and T_OP_FACTORIAL take 204 to 206, so this T_OP_ class is
    /// numbered far from the other T_OP_ codes at 117 to 122 and 126.
    /// </summary>
    public class T_FACTORIAL : Tag
    {
        public static T_FACTORIAL singleton = new T_FACTORIAL();
        public T_FACTORIAL() : base(204) { }
        public override string ToString() { return "T_FACTORIAL"; }
    }
    public class T_FACTORIAL2 : Tag
    {
        public static T_FACTORIAL2 singleton = new T_FACTORIAL2();
        public T_FACTORIAL2() : base(205) { }
        public override string ToString() { return "T_FACTORIAL2"; }
    }

    public class T_OP_FACTORIAL : Tag
    {
        public static T_OP_FACTORIAL singleton = new T_OP_FACTORIAL();
        public T_OP_FACTORIAL() : base(206) { }
        public override string ToString() { return "T_OP_FACTORIAL"; }
    }

    /// <summary>
    /// T_APPENDDATA at 207, T_APPENDPRN at 208 and T_GETWAVINFO at 209 come right before the
    /// T_READ_ group.
    /// </summary>
    public class T_APPENDDATA : Tag
    {
        public static T_APPENDDATA singleton = new T_APPENDDATA();
        public T_APPENDDATA() : base(207) { }
        public override string ToString() { return "T_APPENDDATA"; }
    }

    public class T_APPENDPRN : Tag
    {
        public static T_APPENDPRN singleton = new T_APPENDPRN();
        public T_APPENDPRN() : base(208) { }
        public override string ToString() { return "T_APPENDPRN"; }
    }

    public class T_GETWAVINFO : Tag
    {
        public static T_GETWAVINFO singleton = new T_GETWAVINFO();
        public T_GETWAVINFO() : base(209) { }
        public override string ToString() { return "T_GETWAVINFO"; }
    }

    /// <summary>
    /// The ten T_READ_ classes take 210 to 219; T_READ_HLS at 212 is followed by its three suffixed
    /// forms at 213 to 215, and T_READ_HSV at 216 by its three at 217 to 219.
    /// </summary>
    public class T_READ_BLUE : Tag
    {
        public static T_READ_BLUE singleton = new T_READ_BLUE();
        public T_READ_BLUE() : base(210) { }
        public override string ToString() { return "T_READ_BLUE"; }
    }

    public class T_READ_GREEN : Tag
    {
        public static T_READ_GREEN singleton = new T_READ_GREEN();
        public T_READ_GREEN() : base(211) { }
        public override string ToString() { return "T_READ_GREEN"; }
    }

    public class T_READ_HLS : Tag
    {
        public static T_READ_HLS singleton = new T_READ_HLS();
        public T_READ_HLS() : base(212) { }
        public override string ToString() { return "T_READ_HLS"; }
    }

    public class T_READ_HLS_HUE : Tag
    {
        public static T_READ_HLS_HUE singleton = new T_READ_HLS_HUE();
        public T_READ_HLS_HUE() : base(213) { }
        public override string ToString() { return "T_READ_HLS_HUE"; }
    }

    public class T_READ_HLS_LIGHT : Tag
    {
        public static T_READ_HLS_LIGHT singleton = new T_READ_HLS_LIGHT();
        public T_READ_HLS_LIGHT() : base(214) { }
        public override string ToString() { return "T_READ_HLS_LIGHT"; }
    }

    public class T_READ_HLS_SAT : Tag
    {
        public static T_READ_HLS_SAT singleton = new T_READ_HLS_SAT();
        public T_READ_HLS_SAT() : base(215) { }
        public override string ToString() { return "T_READ_HLS_SAT"; }
    }

    public class T_READ_HSV : Tag
    {
        public static T_READ_HSV singleton = new T_READ_HSV();
        public T_READ_HSV() : base(216) { }
        public override string ToString() { return "T_READ_HSV"; }
    }

    public class T_READ_HSV_HUE : Tag
    {
        public static T_READ_HSV_HUE singleton = new T_READ_HSV_HUE();
        public T_READ_HSV_HUE() : base(217) { }
        public override string ToString() { return "T_READ_HSV_HUE"; }
    }

    public class T_READ_HSV_SAT : Tag
    {
        public static T_READ_HSV_SAT singleton = new T_READ_HSV_SAT();
        public T_READ_HSV_SAT() : base(218) { }
        public override string ToString() { return "T_READ_HSV_SAT"; }
    }

    public class T_READ_HSV_VALUE : Tag
    {
        /// <summary>
        /// T_READ_HSV_VALUE holds the highest code, 219, so a class appended after it would take
        /// 220 to keep the run unbroken.
        /// </summary>
        public static T_READ_HSV_VALUE singleton = new T_READ_HSV_VALUE();
        public T_READ_HSV_VALUE() : base(219) { }
        public override string ToString() { return "T_READ_HSV_VALUE"; }
    }
}
