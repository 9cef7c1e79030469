/*
 * Declares token and tag values as small classes that all derive from Tag, and each passes a fixed
 * integer to the Tag constructor. The integers form two runs. MuPad, XML, RL and Mathcad take 0 to
 * 3. STok through T_E count up by one from 0 to 108. Six classes, STok, Id, LabeledId, ITok,
 * BigITok and Float, carry object payloads and print them in parenthesised form. Every other class
 * has no data. Each of those keeps one shared instance in a static singleton field, built by its
 * static constructor, and prints its own class name.
 */
using Mpl.Run;

namespace DorroNia {
/// <summary>
/// First member of the four-member run that uses 0 to 3. Those same integers are reused by STok,
/// Id, LabeledId and ITok in the second run, so the number alone cannot tell the two runs apart;
/// code comparing tags must also know which run it holds.
/// </summary>
public class MuPad : Tag {
   /// <summary>
   /// Shared instance assigned once by the static constructor below. The field is public and not
   /// readonly, and the instance constructor is public too, so a newly built MuPad is a different
   /// object from this one and compares unequal by reference.
   /// </summary>
   public static MuPad singleton;
   /// <summary>
   /// Passes 0 to the Tag base constructor; that number is the only state a MuPad has.
   /// </summary>
   public MuPad() : base(0) { }
   /// <summary>
   /// Returns the class name with no brackets, unlike the payload classes further down, which wrap
   /// their data in parentheses.
   /// </summary>
   public override string ToString() { return "MuPad"; }
   /// <summary>
   /// The runtime runs a static constructor once, before the first access to a static member or the
   /// first instance creation. Reading MuPad.singleton therefore always sees the instance created
   /// here. Every payload-free class in this file repeats this pattern.
   /// </summary>
   static MuPad() { singleton = new MuPad(); }
}
/// <summary>
/// Second member of the first run, with value 1. It follows the same pattern as MuPad: a public
/// constructor, a shared singleton and a ToString that returns the bare name.
/// </summary>
public class XML : Tag {
   public static XML singleton;
   public XML() : base(1) { }
   public override string ToString() { return "XML"; }
   static XML() { singleton = new XML(); }
}
/// <summary>
/// Third member of the first run, with value 2.
/// </summary>
public class RL : Tag {
   public static RL singleton;
   public RL() : base(2) { }
   public override string ToString() { return "RL"; }
   static RL() { singleton = new RL(); }
}
/// <summary>
/// Last member of the first run, with value 3. The integers restart at 0 with STok, so 0 to 3 occur
/// twice in this file.
/// </summary>
public class Mathcad : Tag {
   public static Mathcad singleton;
   public Mathcad() : base(3) { }
   public override string ToString() { return "Mathcad"; }
   static Mathcad() { singleton = new Mathcad(); }
}
/// <summary>
/// Starts the second run at 0 and is the first of its six classes that hold data. None of the
/// payload classes has a singleton, because every instance carries its own value.
/// </summary>
public class STok : Tag {
   /// <summary>
   /// Payload typed as object, so any value or null can be stored. Its text form comes from
   /// DynamicType.MplConcat3 in ToString rather than from a typed call.
   /// </summary>
   public object Field1;
   /// <summary>
   /// The @ prefix lets the C# keyword as serve as a parameter name. The argument is stored as it
   /// is, with no check and no conversion.
   /// </summary>
   public STok(object @as) : base(0) { Field1 = @as;
   }
   /// <summary>
   /// Calls DynamicType.MplConcat3 with three parts in order: the opening text with the class name,
   /// the payload, and a closing parenthesis. The bare-name output of the singleton classes is
   /// therefore easy to tell from these bracketed forms.
   /// </summary>
   public override string ToString() { return DynamicType.MplConcat3("(STok ", Field1, ")"); }
}
/// <summary>
/// Value 1 in the second run. Apart from its number and label, its layout is identical to STok.
/// </summary>
public class Id : Tag {
   public object Field1;
   public Id(object @as) : base(1) { Field1 = @as;
   }
   public override string ToString() { return DynamicType.MplConcat3("(Id ", Field1, ")"); }
}
/// <summary>
/// Value 2 and the only class here with two payloads. Field1 comes from the first constructor
/// argument and Field2 from the second.
/// </summary>
public class LabeledId : Tag {
   public object Field1;
   public object Field2;
   /// <summary>
   /// Stores the arguments in parameter order: as goes to Field1 and by goes to Field2. Swapping
   /// the arguments at a call site swaps the printed order as well.
   /// </summary>
   public LabeledId(object @as, object by) : base(2) { Field1 = @as;
                                                      Field2 = by;
   }
   /// <summary>
   /// Builds the text with two nested MplConcat3 calls. The inner call takes the opening label,
   /// Field1 and a single space. The outer call takes that result, Field2 and the closing
   /// parenthesis. The space between the two fields comes from the inner call's third argument.
   /// </summary>
   public override string ToString() { return DynamicType.MplConcat3(DynamicType.MplConcat3("(LabeledId ", Field1, " "), Field2, ")"); }
}
/// <summary>
/// Value 3. Same single-payload shape as STok and Id.
/// </summary>
public class ITok : Tag {
   public object Field1;
   public ITok(object @as) : base(3) { Field1 = @as;
   }
   public override string ToString() { return DynamicType.MplConcat3("(ITok ", Field1, ")"); }
}
/// <summary>
/// Value 4. It is a separate class from ITok with its own number, so the two are told apart by type
/// or number, not by what the payload holds.
/// </summary>
public class BigITok : Tag {
   public object Field1;
   public BigITok(object @as) : base(4) { Field1 = @as;
   }
   public override string ToString() { return DynamicType.MplConcat3("(BigITok ", Field1, ")"); }
}
/// <summary>
/// Value 5, the last of the six payload classes. Every class after this one has no data and a
/// singleton.
/// </summary>
public class Float : Tag {
   public object Field1;
   public Float(object @as) : base(5) { Field1 = @as;
   }
   public override string ToString() { return DynamicType.MplConcat3("(Float ", Field1, ")"); }
}
/// <summary>
/// Value 6. The numbering continues from Float without restarting, so payload classes and
/// payload-free classes share one sequence from 0 to 108.
/// </summary>
public class TProc : Tag {
   public static TProc singleton;
   public TProc() : base(6) { }
   public override string ToString() { return "TProc"; }
   static TProc() { singleton = new TProc(); }
}
/// <summary>
/// Value 7, one past TProc. The digit in the name plays no part in the number.
/// </summary>
public class TXProc1 : Tag {
   public static TXProc1 singleton;
   public TXProc1() : base(7) { }
   public override string ToString() { return "TXProc1"; }
   static TXProc1() { singleton = new TXProc1(); }
}
/// <summary>
/// Value 8.
/// </summary>
public class TMatrix : Tag {
   public static TMatrix singleton;
   public TMatrix() : base(8) { }
   public override string ToString() { return "TMatrix"; }
   static TMatrix() { singleton = new TMatrix(); }
}
/// <summary>
/// Value 9.
/// </summary>
public class TImagUnit : Tag {
   public static TImagUnit singleton;
   public TImagUnit() : base(9) { }
   public override string ToString() { return "TImagUnit"; }
   static TImagUnit() { singleton = new TImagUnit(); }
}
/// <summary>
/// Value 10. From here the classes follow a uniform pattern: each one takes the previous class's
/// number plus one.
/// </summary>
public class T_INFINITY : Tag {
   public static T_INFINITY singleton;
   public T_INFINITY() : base(10) { }
   public override string ToString() { return "T_INFINITY"; }
   static T_INFINITY() { singleton = new T_INFINITY(); }
}
/// <summary>
/// Value 11, right after T_INFINITY.
/// </summary>
public class T_RD_NINF : Tag {
   public static T_RD_NINF singleton;
   public T_RD_NINF() : base(11) { }
   public override string ToString() { return "T_RD_NINF"; }
   static T_RD_NINF() { singleton = new T_RD_NINF(); }
}
public class TPiecewise : Tag {
   public static TPiecewise singleton;
   public TPiecewise() : base(12) { }
   public override string ToString() { return "TPiecewise"; }
   static TPiecewise() { singleton = new TPiecewise(); }
}
public class T_OTHERWISE : Tag {
   public static T_OTHERWISE singleton;
   public T_OTHERWISE() : base(13) { }
   public override string ToString() { return "T_OTHERWISE"; }
   static T_OTHERWISE() { singleton = new T_OTHERWISE(); }
}
public class TMcFloat : Tag {
   public static TMcFloat singleton;
   public TMcFloat() : base(14) { }
   public override string ToString() { return "TMcFloat"; }
   static TMcFloat() { singleton = new TMcFloat(); }
}
/// <summary>
/// Value 15. The paired T_OP_ and T_MC_ classes that follow take adjacent numbers: T_OP_ABS 15 and
/// T_MC_ABS 16, T_OP_NORM 17 and T_MC_NORM 18, T_OP_DET 19 and T_MC_DET 20.
/// </summary>
public class T_OP_ABS : Tag {
   public static T_OP_ABS singleton;
   public T_OP_ABS() : base(15) { }
   public override string ToString() { return "T_OP_ABS"; }
   static T_OP_ABS() { singleton = new T_OP_ABS(); }
}
public class T_MC_ABS : Tag {
   public static T_MC_ABS singleton;
   public T_MC_ABS() : base(16) { }
   public override string ToString() { return "T_MC_ABS"; }
   static T_MC_ABS() { singleton = new T_MC_ABS(); }
}
public class T_OP_NORM : Tag {
   public static T_OP_NORM singleton;
   public T_OP_NORM() : base(17) { }
   public override string ToString() { return "T_OP_NORM"; }
   static T_OP_NORM() { singleton = new T_OP_NORM(); }
}
public class T_MC_NORM : Tag {
   public static T_MC_NORM singleton;
   public T_MC_NORM() : base(18) { }
   public override string ToString() { return "T_MC_NORM"; }
   static T_MC_NORM() { singleton = new T_MC_NORM(); }
}
public class T_OP_DET : Tag {
   public static T_OP_DET singleton;
   public T_OP_DET() : base(19) { }
   public override string ToString() { return "T_OP_DET"; }
   static T_OP_DET() { singleton = new T_OP_DET(); }
}
public class T_MC_DET : Tag {
   public static T_MC_DET singleton;
   public T_MC_DET() : base(20) { }
   public override string ToString() { return "T_MC_DET"; }
   static T_MC_DET() { singleton = new T_MC_DET(); }
}
/// <summary>
/// Value 21. T_VBAR2 follows at 22.
/// </summary>
public class T_VBAR : Tag {
   public static T_VBAR singleton;
   public T_VBAR() : base(21) { }
   public override string ToString() { return "T_VBAR"; }
   static T_VBAR() { singleton = new T_VBAR(); }
}
public class T_VBAR2 : Tag {
   public static T_VBAR2 singleton;
   public T_VBAR2() : base(22) { }
   public override string ToString() { return "T_VBAR2"; }
   static T_VBAR2() { singleton = new T_VBAR2(); }
}
/// <summary>
/// Value 23, followed by T_MU_FROBENIUS at 24.
/// </summary>
public class T_MU_NORM : Tag {
   public static T_MU_NORM singleton;
   public T_MU_NORM() : base(23) { }
   public override string ToString() { return "T_MU_NORM"; }
   static T_MU_NORM() { singleton = new T_MU_NORM(); }
}
public class T_MU_FROBENIUS : Tag {
   public static T_MU_FROBENIUS singleton;
   public T_MU_FROBENIUS() : base(24) { }
   public override string ToString() { return "T_MU_FROBENIUS"; }
   static T_MU_FROBENIUS() { singleton = new T_MU_FROBENIUS(); }
}
public class T_EVAL : Tag {
   public static T_EVAL singleton;
   public T_EVAL() : base(25) { }
   public override string ToString() { return "T_EVAL"; }
   static T_EVAL() { singleton = new T_EVAL(); }
}
/// <summary>
/// Value 26. T_RANGE, T_RANGE2 and T_RANGE3 hold 26, 27 and 28 in order, and the digit suffix does
/// not match the numeric offset.
/// </summary>
public class T_RANGE : Tag {
   public static T_RANGE singleton;
   public T_RANGE() : base(26) { }
   public override string ToString() { return "T_RANGE"; }
   static T_RANGE() { singleton = new T_RANGE(); }
}
public class T_RANGE2 : Tag {
   public static T_RANGE2 singleton;
   public T_RANGE2() : base(27) { }
   public override string ToString() { return "T_RANGE2"; }
   static T_RANGE2() { singleton = new T_RANGE2(); }
}
public class T_RANGE3 : Tag {
   public static T_RANGE3 singleton;
   public T_RANGE3() : base(28) { }
   public override string ToString() { return "T_RANGE3"; }
   static T_RANGE3() { singleton = new T_RANGE3(); }
}
/// <summary>
/// Value 29. The integral group that follows runs from T_INTEGRAL at 29 to T_INTEGRAL_CB at 33,
/// five consecutive numbers.
/// </summary>
public class T_INTEGRAL : Tag {
   public static T_INTEGRAL singleton;
   public T_INTEGRAL() : base(29) { }
   public override string ToString() { return "T_INTEGRAL"; }
   static T_INTEGRAL() { singleton = new T_INTEGRAL(); }
}
public class T_MC_INTEGRAL : Tag {
   public static T_MC_INTEGRAL singleton;
   public T_MC_INTEGRAL() : base(30) { }
   public override string ToString() { return "T_MC_INTEGRAL"; }
   static T_MC_INTEGRAL() { singleton = new T_MC_INTEGRAL(); }
}
public class T_MC_INDEF_INTEGRAL : Tag {
   public static T_MC_INDEF_INTEGRAL singleton;
   public T_MC_INDEF_INTEGRAL() : base(31) { }
   public override string ToString() { return "T_MC_INDEF_INTEGRAL"; }
   static T_MC_INDEF_INTEGRAL() { singleton = new T_MC_INDEF_INTEGRAL(); }
}
public class T_OP_INTEGRAL : Tag {
   public static T_OP_INTEGRAL singleton;
   public T_OP_INTEGRAL() : base(32) { }
   public override string ToString() { return "T_OP_INTEGRAL"; }
   static T_OP_INTEGRAL() { singleton = new T_OP_INTEGRAL(); }
}
public class T_INTEGRAL_CB : Tag {
   public static T_INTEGRAL_CB singleton;
   public T_INTEGRAL_CB() : base(33) { }
   public override string ToString() { return "T_INTEGRAL_CB"; }
   static T_INTEGRAL_CB() { singleton = new T_INTEGRAL_CB(); }
}
public class T_MIXEDNUM : Tag {
   public static T_MIXEDNUM singleton;
   public T_MIXEDNUM() : base(34) { }
   public override string ToString() { return "T_MIXEDNUM"; }
   static T_MIXEDNUM() { singleton = new T_MIXEDNUM(); }
}
/// <summary>
/// Value 35. T_SUM, T_RANGESUM, T_SIGMASUM, T_PRODUCT and T_RANGEPRODUCT take 35 to 39.
/// </summary>
public class T_SUM : Tag {
   public static T_SUM singleton;
   public T_SUM() : base(35) { }
   public override string ToString() { return "T_SUM"; }
   static T_SUM() { singleton = new T_SUM(); }
}
public class T_RANGESUM : Tag {
   public static T_RANGESUM singleton;
   public T_RANGESUM() : base(36) { }
   public override string ToString() { return "T_RANGESUM"; }
   static T_RANGESUM() { singleton = new T_RANGESUM(); }
}
public class T_SIGMASUM : Tag {
   public static T_SIGMASUM singleton;
   public T_SIGMASUM() : base(37) { }
   public override string ToString() { return "T_SIGMASUM"; }
   static T_SIGMASUM() { singleton = new T_SIGMASUM(); }
}
public class T_PRODUCT : Tag {
   public static T_PRODUCT singleton;
   public T_PRODUCT() : base(38) { }
   public override string ToString() { return "T_PRODUCT"; }
   static T_PRODUCT() { singleton = new T_PRODUCT(); }
}
public class T_RANGEPRODUCT : Tag {
   public static T_RANGEPRODUCT singleton;
   public T_RANGEPRODUCT() : base(39) { }
   public override string ToString() { return "T_RANGEPRODUCT"; }
   static T_RANGEPRODUCT() { singleton = new T_RANGEPRODUCT(); }
}
/// <summary>
/// Value 40. It starts a block of 24 consecutive classes that ends with T_ACOTH at 63.
/// </summary>
public class T_SIN : Tag {
   public static T_SIN singleton;
   public T_SIN() : base(40) { }
   public override string ToString() { return "T_SIN"; }
   static T_SIN() { singleton = new T_SIN(); }
}
public class T_COS : Tag {
   public static T_COS singleton;
   public T_COS() : base(41) { }
   public override string ToString() { return "T_COS"; }
   static T_COS() { singleton = new T_COS(); }
}
public class T_TAN : Tag {
   public static T_TAN singleton;
   public T_TAN() : base(42) { }
   public override string ToString() { return "T_TAN"; }
   static T_TAN() { singleton = new T_TAN(); }
}
public class T_SEC : Tag {
   public static T_SEC singleton;
   public T_SEC() : base(43) { }
   public override string ToString() { return "T_SEC"; }
   static T_SEC() { singleton = new T_SEC(); }
}
public class T_CSC : Tag {
   public static T_CSC singleton;
   public T_CSC() : base(44) { }
   public override string ToString() { return "T_CSC"; }
   static T_CSC() { singleton = new T_CSC(); }
}
public class T_COT : Tag {
   public static T_COT singleton;
   public T_COT() : base(45) { }
   public override string ToString() { return "T_COT"; }
   static T_COT() { singleton = new T_COT(); }
}
public class T_ASIN : Tag {
   public static T_ASIN singleton;
   public T_ASIN() : base(46) { }
   public override string ToString() { return "T_ASIN"; }
   static T_ASIN() { singleton = new T_ASIN(); }
}
public class T_ACOS : Tag {
   public static T_ACOS singleton;
   public T_ACOS() : base(47) { }
   public override string ToString() { return "T_ACOS"; }
   static T_ACOS() { singleton = new T_ACOS(); }
}
public class T_ATAN : Tag {
   public static T_ATAN singleton;
   public T_ATAN() : base(48) { }
   public override string ToString() { return "T_ATAN"; }
   static T_ATAN() { singleton = new T_ATAN(); }
}
public class T_ASEC : Tag {
   public static T_ASEC singleton;
   public T_ASEC() : base(49) { }
   public override string ToString() { return "T_ASEC"; }
   static T_ASEC() { singleton = new T_ASEC(); }
}
public class T_ACSC : Tag {
   public static T_ACSC singleton;
   public T_ACSC() : base(50) { }
   public override string ToString() { return "T_ACSC"; }
   static T_ACSC() { singleton = new T_ACSC(); }
}
public class T_ACOT : Tag {
   public static T_ACOT singleton;
   public T_ACOT() : base(51) { }
   public override string ToString() { return "T_ACOT"; }
   static T_ACOT() { singleton = new T_ACOT(); }
}
/// <summary>
/// Value 52, the midpoint of that 24-class block. It is twelve above T_SIN at 40, and the twelve
/// classes from here to T_ACOTH repeat the earlier pattern with an H added to each name.
/// </summary>
public class T_SINH : Tag {
   public static T_SINH singleton;
   public T_SINH() : base(52) { }
   public override string ToString() { return "T_SINH"; }
   static T_SINH() { singleton = new T_SINH(); }
}
public class T_COSH : Tag {
   public static T_COSH singleton;
   public T_COSH() : base(53) { }
   public override string ToString() { return "T_COSH"; }
   static T_COSH() { singleton = new T_COSH(); }
}
public class T_TANH : Tag {
   public static T_TANH singleton;
   public T_TANH() : base(54) { }
   public override string ToString() { return "T_TANH"; }
   static T_TANH() { singleton = new T_TANH(); }
}
public class T_SECH : Tag {
   public static T_SECH singleton;
   public T_SECH() : base(55) { }
   public override string ToString() { return "T_SECH"; }
   static T_SECH() { singleton = new T_SECH(); }
}
public class T_CSCH : Tag {
   public static T_CSCH singleton;
   public T_CSCH() : base(56) { }
   public override string ToString() { return "T_CSCH"; }
   static T_CSCH() { singleton = new T_CSCH(); }
}
public class T_COTH : Tag {
   public static T_COTH singleton;
   public T_COTH() : base(57) { }
   public override string ToString() { return "T_COTH"; }
   static T_COTH() { singleton = new T_COTH(); }
}
public class T_ASINH : Tag {
   public static T_ASINH singleton;
   public T_ASINH() : base(58) { }
   public override string ToString() { return "T_ASINH"; }
   static T_ASINH() { singleton = new T_ASINH(); }
}
public class T_ACOSH : Tag {
   public static T_ACOSH singleton;
   public T_ACOSH() : base(59) { }
   public override string ToString() { return "T_ACOSH"; }
   static T_ACOSH() { singleton = new T_ACOSH(); }
}
public class T_ATANH : Tag {
   public static T_ATANH singleton;
   public T_ATANH() : base(60) { }
   public override string ToString() { return "T_ATANH"; }
   static T_ATANH() { singleton = new T_ATANH(); }
}
public class T_ASECH : Tag {
   public static T_ASECH singleton;
   public T_ASECH() : base(61) { }
   public override string ToString() { return "T_ASECH"; }
   static T_ASECH() { singleton = new T_ASECH(); }
}
public class T_ACSCH : Tag {
   public static T_ACSCH singleton;
   public T_ACSCH() : base(62) { }
   public override string ToString() { return "T_ACSCH"; }
   static T_ACSCH() { singleton = new T_ACSCH(); }
}
/// <summary>
/// Value 63, the last of the 24-class block that began with T_SIN.
/// </summary>
public class T_ACOTH : Tag {
   public static T_ACOTH singleton;
   public T_ACOTH() : base(63) { }
   public override string ToString() { return "T_ACOTH"; }
   static T_ACOTH() { singleton = new T_ACOTH(); }
}
/// <summary>
/// Value 64. T_ERF and T_ERFC hold 64 and 65.
/// </summary>
public class T_ERF : Tag {
   public static T_ERF singleton;
   public T_ERF() : base(64) { }
   public override string ToString() { return "T_ERF"; }
   static T_ERF() { singleton = new T_ERF(); }
}
public class T_ERFC : Tag {
   public static T_ERFC singleton;
   public T_ERFC() : base(65) { }
   public override string ToString() { return "T_ERFC"; }
   static T_ERFC() { singleton = new T_ERFC(); }
}
public class T_PSI : Tag {
   public static T_PSI singleton;
   public T_PSI() : base(66) { }
   public override string ToString() { return "T_PSI"; }
   static T_PSI() { singleton = new T_PSI(); }
}
public class T_ZETA : Tag {
   public static T_ZETA singleton;
   public T_ZETA() : base(67) { }
   public override string ToString() { return "T_ZETA"; }
   static T_ZETA() { singleton = new T_ZETA(); }
}
public class T_DILOG : Tag {
   public static T_DILOG singleton;
   public T_DILOG() : base(68) { }
   public override string ToString() { return "T_DILOG"; }
   static T_DILOG() { singleton = new T_DILOG(); }
}
public class T_ARG : Tag {
   public static T_ARG singleton;
   public T_ARG() : base(69) { }
   public override string ToString() { return "T_ARG"; }
   static T_ARG() { singleton = new T_ARG(); }
}
/// <summary>
/// Value 70. The classes from T_MOD through T_TRUNC take 70 to 78.
/// </summary>
public class T_MOD : Tag {
   public static T_MOD singleton;
   public T_MOD() : base(70) { }
   public override string ToString() { return "T_MOD"; }
   static T_MOD() { singleton = new T_MOD(); }
}
public class T_GCD : Tag {
   public static T_GCD singleton;
   public T_GCD() : base(71) { }
   public override string ToString() { return "T_GCD"; }
   static T_GCD() { singleton = new T_GCD(); }
}
public class T_LCM : Tag {
   public static T_LCM singleton;
   public T_LCM() : base(72) { }
   public override string ToString() { return "T_LCM"; }
   static T_LCM() { singleton = new T_LCM(); }
}
public class T_MIN : Tag {
   public static T_MIN singleton;
   public T_MIN() : base(73) { }
   public override string ToString() { return "T_MIN"; }
   static T_MIN() { singleton = new T_MIN(); }
}
public class T_MAX : Tag {
   public static T_MAX singleton;
   public T_MAX() : base(74) { }
   public override string ToString() { return "T_MAX"; }
   static T_MAX() { singleton = new T_MAX(); }
}
public class T_CEIL : Tag {
   public static T_CEIL singleton;
   public T_CEIL() : base(75) { }
   public override string ToString() { return "T_CEIL"; }
   static T_CEIL() { singleton = new T_CEIL(); }
}
public class T_FLOOR : Tag {
   public static T_FLOOR singleton;
   public T_FLOOR() : base(76) { }
   public override string ToString() { return "T_FLOOR"; }
   static T_FLOOR() { singleton = new T_FLOOR(); }
}
public class T_ROUND : Tag {
   public static T_ROUND singleton;
   public T_ROUND() : base(77) { }
   public override string ToString() { return "T_ROUND"; }
   static T_ROUND() { singleton = new T_ROUND(); }
}
public class T_TRUNC : Tag {
   public static T_TRUNC singleton;
   public T_TRUNC() : base(78) { }
   public override string ToString() { return "T_TRUNC"; }
   static T_TRUNC() { singleton = new T_TRUNC(); }
}
/// <summary>
/// Value 79. T_RANK, T_ROWS, T_COLS and T_LENGTH take 79 to 82.
/// </summary>
public class T_RANK : Tag {
   public static T_RANK singleton;
   public T_RANK() : base(79) { }
   public override string ToString() { return "T_RANK"; }
   static T_RANK() { singleton = new T_RANK(); }
}
public class T_ROWS : Tag {
   public static T_ROWS singleton;
   public T_ROWS() : base(80) { }
   public override string ToString() { return "T_ROWS"; }
   static T_ROWS() { singleton = new T_ROWS(); }
}
public class T_COLS : Tag {
   public static T_COLS singleton;
   public T_COLS() : base(81) { }
   public override string ToString() { return "T_COLS"; }
   static T_COLS() { singleton = new T_COLS(); }
}
public class T_LENGTH : Tag {
   public static T_LENGTH singleton;
   public T_LENGTH() : base(82) { }
   public override string ToString() { return "T_LENGTH"; }
   static T_LENGTH() { singleton = new T_LENGTH(); }
}
public class T_IDENTITY : Tag {
   public static T_IDENTITY singleton;
   public T_IDENTITY() : base(83) { }
   public override string ToString() { return "T_IDENTITY"; }
   static T_IDENTITY() { singleton = new T_IDENTITY(); }
}
public class T_SUBMATRIX : Tag {
   public static T_SUBMATRIX singleton;
   public T_SUBMATRIX() : base(84) { }
   public override string ToString() { return "T_SUBMATRIX"; }
   static T_SUBMATRIX() { singleton = new T_SUBMATRIX(); }
}
public class T_STACK : Tag {
   public static T_STACK singleton;
   public T_STACK() : base(85) { }
   public override string ToString() { return "T_STACK"; }
   static T_STACK() { singleton = new T_STACK(); }
}
public class T_AUGMENT : Tag {
   public static T_AUGMENT singleton;
   public T_AUGMENT() : base(86) { }
   public override string ToString() { return "T_AUGMENT"; }
   static T_AUGMENT() { singleton = new T_AUGMENT(); }
}
/// <summary>
/// Value 87. It sits between T_AUGMENT at 86 and T_TRANSPOSE at 88, with a number separate from
/// T_SUBMATRIX at 84.
/// </summary>
public class T_MUSUBMATRIX : Tag {
   public static T_MUSUBMATRIX singleton;
   public T_MUSUBMATRIX() : base(87) { }
   public override string ToString() { return "T_MUSUBMATRIX"; }
   static T_MUSUBMATRIX() { singleton = new T_MUSUBMATRIX(); }
}
public class T_TRANSPOSE : Tag {
   public static T_TRANSPOSE singleton;
   public T_TRANSPOSE() : base(88) { }
   public override string ToString() { return "T_TRANSPOSE"; }
   static T_TRANSPOSE() { singleton = new T_TRANSPOSE(); }
}
public class T_MATCH : Tag {
   public static T_MATCH singleton;
   public T_MATCH() : base(89) { }
   public override string ToString() { return "T_MATCH"; }
   static T_MATCH() { singleton = new T_MATCH(); }
}
/// <summary>
/// Value 90. T_LOOKUP, T_VLOOKUP, T_HLOOKUP and T_VHLOOKUP take 90 to 93.
/// </summary>
public class T_LOOKUP : Tag {
   public static T_LOOKUP singleton;
   public T_LOOKUP() : base(90) { }
   public override string ToString() { return "T_LOOKUP"; }
   static T_LOOKUP() { singleton = new T_LOOKUP(); }
}
public class T_VLOOKUP : Tag {
   public static T_VLOOKUP singleton;
   public T_VLOOKUP() : base(91) { }
   public override string ToString() { return "T_VLOOKUP"; }
   static T_VLOOKUP() { singleton = new T_VLOOKUP(); }
}
public class T_HLOOKUP : Tag {
   public static T_HLOOKUP singleton;
   public T_HLOOKUP() : base(92) { }
   public override string ToString() { return "T_HLOOKUP"; }
   static T_HLOOKUP() { singleton = new T_HLOOKUP(); }
}
public class T_VHLOOKUP : Tag {
   public static T_VHLOOKUP singleton;
   public T_VHLOOKUP() : base(93) { }
   public override string ToString() { return "T_VHLOOKUP"; }
   static T_VHLOOKUP() { singleton = new T_VHLOOKUP(); }
}
/// <summary>
/// Value 94, followed by T_RSORT at 95.
/// </summary>
public class T_CSORT : Tag {
   public static T_CSORT singleton;
   public T_CSORT() : base(94) { }
   public override string ToString() { return "T_CSORT"; }
   static T_CSORT() { singleton = new T_CSORT(); }
}
public class T_RSORT : Tag {
   public static T_RSORT singleton;
   public T_RSORT() : base(95) { }
   public override string ToString() { return "T_RSORT"; }
   static T_RSORT() { singleton = new T_RSORT(); }
}
/// <summary>
/// Value 96. The four T_BESSEL_ classes take 96 to 99 in order I, J, K, Y.
/// </summary>
public class T_BESSEL_I : Tag {
   public static T_BESSEL_I singleton;
   public T_BESSEL_I() : base(96) { }
   public override string ToString() { return "T_BESSEL_I"; }
   static T_BESSEL_I() { singleton = new T_BESSEL_I(); }
}
public class T_BESSEL_J : Tag {
   public static T_BESSEL_J singleton;
   public T_BESSEL_J() : base(97) { }
   public override string ToString() { return "T_BESSEL_J"; }
   static T_BESSEL_J() { singleton = new T_BESSEL_J(); }
}
public class T_BESSEL_K : Tag {
   public static T_BESSEL_K singleton;
   public T_BESSEL_K() : base(98) { }
   public override string ToString() { return "T_BESSEL_K"; }
   static T_BESSEL_K() { singleton = new T_BESSEL_K(); }
}
public class T_BESSEL_Y : Tag {
   public static T_BESSEL_Y singleton;
   public T_BESSEL_Y() : base(99) { }
   public override string ToString() { return "T_BESSEL_Y"; }
   static T_BESSEL_Y() { singleton = new T_BESSEL_Y(); }
}
/// <summary>
/// Value 100. The names with one and two underscores alternate: T_AIRY_AI 100, T__AIRY_AI 101,
/// T_AIRY_BI 102, T__AIRY_BI 103. The extra underscore is the only thing that separates the class
/// names.
/// </summary>
public class T_AIRY_AI : Tag {
   public static T_AIRY_AI singleton;
   public T_AIRY_AI() : base(100) { }
   public override string ToString() { return "T_AIRY_AI"; }
   static T_AIRY_AI() { singleton = new T_AIRY_AI(); }
}
/// <summary>
/// Value 101. A distinct class and singleton from T_AIRY_AI, so the two never compare equal by
/// reference or by number.
/// </summary>
public class T__AIRY_AI : Tag {
   public static T__AIRY_AI singleton;
   public T__AIRY_AI() : base(101) { }
   public override string ToString() { return "T__AIRY_AI"; }
   static T__AIRY_AI() { singleton = new T__AIRY_AI(); }
}
public class T_AIRY_BI : Tag {
   public static T_AIRY_BI singleton;
   public T_AIRY_BI() : base(102) { }
   public override string ToString() { return "T_AIRY_BI"; }
   static T_AIRY_BI() { singleton = new T_AIRY_BI(); }
}
public class T__AIRY_BI : Tag {
   public static T__AIRY_BI singleton;
   public T__AIRY_BI() : base(103) { }
   public override string ToString() { return "T__AIRY_BI"; }
   static T__AIRY_BI() { singleton = new T__AIRY_BI(); }
}
/// <summary>
/// Value 104.
/// </summary>
public class T_LAMBERTW : Tag {
   public static T_LAMBERTW singleton;
   public T_LAMBERTW() : base(104) { }
   public override string ToString() { return "T_LAMBERTW"; }
   static T_LAMBERTW() { singleton = new T_LAMBERTW(); }
}
/// <summary>
/// Value 105. T_EXP, T_EI and T_XEI take 105 to 107.
/// </summary>
public class T_EXP : Tag {
   public static T_EXP singleton;
   public T_EXP() : base(105) { }
   public override string ToString() { return "T_EXP"; }
   static T_EXP() { singleton = new T_EXP(); }
}
public class T_EI : Tag {
   public static T_EI singleton;
   public T_EI() : base(106) { }
   public override string ToString() { return "T_EI"; }
   static T_EI() { singleton = new T_EI(); }
}
public class T_XEI : Tag {
   public static T_XEI singleton;
   public T_XEI() : base(107) { }
   public override string ToString() { return "T_XEI"; }
   static T_XEI() { singleton = new T_XEI(); }
}
/// <summary>
/// Value 108, the highest number in the file. The second run therefore has 109 classes, from STok
/// at 0 to this one. A new class added after it would take 109 to keep the sequence unbroken.
/// </summary>
public class T_E : Tag {
   public static T_E singleton;
   public T_E() : base(108) { }
   public override string ToString() { return "T_E"; }
   static T_E() { singleton = new T_E(); }
}
}
