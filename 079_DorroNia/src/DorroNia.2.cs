/*
 * Defines a long run of Tag subclasses, from T_READ_HUE up to T_HIDDEN, plus Op, and two plain
 * holder classes, LexState and LexResult. Each tag class passes a fixed integer to the Tag
 * constructor, and the numbers rise by one per class from 220 to 299. Every parameterless tag
 * class keeps one shared instance in a static singleton field, which its static constructor fills
 * on first use. Op carries one value and has no singleton. LexState and LexResult derive from
 * nothing and only hold untyped Object fields, which they print in a parenthesized form built with
 * DynamicType.MplConcat3.
 */
using System;
using Mpl.Run;

namespace DorroNia {
/// <summary>
/// T_READ_HUE is the pattern that every parameterless tag class in this file repeats. Each has a
/// public static singleton, a constructor that hands its own number to Tag, a ToString that returns
/// the class name, and a static constructor that builds the singleton.
/// </summary>
public class T_READ_HUE : Tag {
    /// <summary>
    /// The field is public and not readonly, so an assignment anywhere replaces the shared instance
    /// for every later reader.
    /// </summary>
    public static T_READ_HUE singleton;
    /// <summary>
    /// The number 220 is what this class passes to Tag. The numbers in this file go up by one per
    /// class in declaration order with no repeats. A new class placed between two existing ones
    /// therefore has no free number between its neighbours.
    /// </summary>
    public T_READ_HUE() : base(220) { }
    /// <summary>
    /// Returns the exact class name. Tags whose names differ only by an underscore, such as T_ZHULL
    /// and T_Z_HULL, still print differently.
    /// </summary>
    public override String ToString() {return "T_READ_HUE"; }
    /// <summary>
    /// C# runs this once, before the first access to singleton or the first new T_READ_HUE().
    /// Reading T_READ_HUE.singleton first runs this constructor, which calls the public constructor
    /// and so base(220). Because that constructor is public, singleton is the shared instance but
    /// not the only one code can create.
    /// </summary>
    static T_READ_HUE() {singleton = new T_READ_HUE();}
}
public class T_READ_IMAGE : Tag {
    public static T_READ_IMAGE singleton;
    public T_READ_IMAGE() : base(221) { }
    public override String ToString() {return "T_READ_IMAGE"; }
    static T_READ_IMAGE() {singleton = new T_READ_IMAGE();}
}
public class T_READ_LIGHT : Tag {
    public static T_READ_LIGHT singleton;
    public T_READ_LIGHT() : base(222) { }
    public override String ToString() {return "T_READ_LIGHT"; }
    static T_READ_LIGHT() {singleton = new T_READ_LIGHT();}
}
public class T_READ_RED : Tag {
    public static T_READ_RED singleton;
    public T_READ_RED() : base(223) { }
    public override String ToString() {return "T_READ_RED"; }
    static T_READ_RED() {singleton = new T_READ_RED();}
}
public class T_READ_VALUE : Tag {
    public static T_READ_VALUE singleton;
    public T_READ_VALUE() : base(224) { }
    public override String ToString() {return "T_READ_VALUE"; }
    static T_READ_VALUE() {singleton = new T_READ_VALUE();}
}
/// <summary>
/// T_READBIN starts a second READ block at 225, with names in alphabetical order through T_READWAV
/// at 235. The numbers follow position in the file, not anything in the name.
/// </summary>
public class T_READBIN : Tag {
    public static T_READBIN singleton;
    public T_READBIN() : base(225) { }
    public override String ToString() {return "T_READBIN"; }
    static T_READBIN() {singleton = new T_READBIN();}
}
public class T_READBMP : Tag {
    public static T_READBMP singleton;
    public T_READBMP() : base(226) { }
    public override String ToString() {return "T_READBMP"; }
    static T_READBMP() {singleton = new T_READBMP();}
}
public class T_READCSV : Tag {
    public static T_READCSV singleton;
    public T_READCSV() : base(227) { }
    public override String ToString() {return "T_READCSV"; }
    static T_READCSV() {singleton = new T_READCSV();}
}
public class T_READDATA : Tag {
    public static T_READDATA singleton;
    public T_READDATA() : base(228) { }
    public override String ToString() {return "T_READDATA"; }
    static T_READDATA() {singleton = new T_READDATA();}
}
public class T_READEXCEL : Tag {
    public static T_READEXCEL singleton;
    public T_READEXCEL() : base(229) { }
    public override String ToString() {return "T_READEXCEL"; }
    static T_READEXCEL() {singleton = new T_READEXCEL();}
}
public class T_READFILE : Tag {
    public static T_READFILE singleton;
    public T_READFILE() : base(230) { }
    public override String ToString() {return "T_READFILE"; }
    static T_READFILE() {singleton = new T_READFILE();}
}
public class T_READPRN : Tag {
    public static T_READPRN singleton;
    public T_READPRN() : base(231) { }
    public override String ToString() {return "T_READPRN"; }
    static T_READPRN() {singleton = new T_READPRN();}
}
public class T_READRAW : Tag {
    public static T_READRAW singleton;
    public T_READRAW() : base(232) { }
    public override String ToString() {return "T_READRAW"; }
    static T_READRAW() {singleton = new T_READRAW();}
}
public class T_READRGB : Tag {
    public static T_READRGB singleton;
    public T_READRGB() : base(233) { }
    public override String ToString() {return "T_READRGB"; }
    static T_READRGB() {singleton = new T_READRGB();}
}
public class T_READTEXT : Tag {
    public static T_READTEXT singleton;
    public T_READTEXT() : base(234) { }
    public override String ToString() {return "T_READTEXT"; }
    static T_READTEXT() {singleton = new T_READTEXT();}
}
public class T_READWAV : Tag {
    public static T_READWAV singleton;
    public T_READWAV() : base(235) { }
    public override String ToString() {return "T_READWAV"; }
    static T_READWAV() {singleton = new T_READWAV();}
}
/// <summary>
/// Some WRITE names match READ names, such as BIN, BMP and CSV, but each class has its own number.
/// For example, T_READCSV is 227 and T_WRITECSV is 240, so matching by number never pairs them.
/// </summary>
public class T_WRITE_HLS : Tag {
    public static T_WRITE_HLS singleton;
    public T_WRITE_HLS() : base(236) { }
    public override String ToString() {return "T_WRITE_HLS"; }
    static T_WRITE_HLS() {singleton = new T_WRITE_HLS();}
}
public class T_WRITE_HSV : Tag {
    public static T_WRITE_HSV singleton;
    public T_WRITE_HSV() : base(237) { }
    public override String ToString() {return "T_WRITE_HSV"; }
    static T_WRITE_HSV() {singleton = new T_WRITE_HSV();}
}
public class T_WRITEBIN : Tag {
    public static T_WRITEBIN singleton;
    public T_WRITEBIN() : base(238) { }
    public override String ToString() {return "T_WRITEBIN"; }
    static T_WRITEBIN() {singleton = new T_WRITEBIN();}
}
public class T_WRITEBMP : Tag {
    public static T_WRITEBMP singleton;
    public T_WRITEBMP() : base(239) { }
    public override String ToString() {return "T_WRITEBMP"; }
    static T_WRITEBMP() {singleton = new T_WRITEBMP();}
}
public class T_WRITECSV : Tag {
    public static T_WRITECSV singleton;
    public T_WRITECSV() : base(240) { }
    public override String ToString() {return "T_WRITECSV"; }
    static T_WRITECSV() {singleton = new T_WRITECSV();}
}
public class T_WRITEDATA : Tag {
    public static T_WRITEDATA singleton;
    public T_WRITEDATA() : base(241) { }
    public override String ToString() {return "T_WRITEDATA"; }
    static T_WRITEDATA() {singleton = new T_WRITEDATA();}
}
public class T_WRITEEXCEL : Tag {
    public static T_WRITEEXCEL singleton;
    public T_WRITEEXCEL() : base(242) { }
    public override String ToString() {return "T_WRITEEXCEL"; }
    static T_WRITEEXCEL() {singleton = new T_WRITEEXCEL();}
}
public class T_WRITEFILE : Tag {
    public static T_WRITEFILE singleton;
    public T_WRITEFILE() : base(243) { }
    public override String ToString() {return "T_WRITEFILE"; }
    static T_WRITEFILE() {singleton = new T_WRITEFILE();}
}
public class T_WRITEPRN : Tag {
    public static T_WRITEPRN singleton;
    public T_WRITEPRN() : base(244) { }
    public override String ToString() {return "T_WRITEPRN"; }
    static T_WRITEPRN() {singleton = new T_WRITEPRN();}
}
public class T_WRITERAW : Tag {
    public static T_WRITERAW singleton;
    public T_WRITERAW() : base(245) { }
    public override String ToString() {return "T_WRITERAW"; }
    static T_WRITERAW() {singleton = new T_WRITERAW();}
}
public class T_WRITERGB : Tag {
    public static T_WRITERGB singleton;
    public T_WRITERGB() : base(246) { }
    public override String ToString() {return "T_WRITERGB"; }
    static T_WRITERGB() {singleton = new T_WRITERGB();}
}
public class T_WRITETEXT : Tag {
    public static T_WRITETEXT singleton;
    public T_WRITETEXT() : base(247) { }
    public override String ToString() {return "T_WRITETEXT"; }
    static T_WRITETEXT() {singleton = new T_WRITETEXT();}
}
public class T_WRITEWAV : Tag {
    public static T_WRITEWAV singleton;
    public T_WRITEWAV() : base(248) { }
    public override String ToString() {return "T_WRITEWAV"; }
    static T_WRITEWAV() {singleton = new T_WRITEWAV();}
}
/// <summary>
/// T_AS_I4 through T_AS_BOOL take 249 to 252, the next numbers after T_WRITEWAV at 248.
/// </summary>
public class T_AS_I4 : Tag {
    public static T_AS_I4 singleton;
    public T_AS_I4() : base(249) { }
    public override String ToString() {return "T_AS_I4"; }
    static T_AS_I4() {singleton = new T_AS_I4();}
}
public class T_AS_F8 : Tag {
    public static T_AS_F8 singleton;
    public T_AS_F8() : base(250) { }
    public override String ToString() {return "T_AS_F8"; }
    static T_AS_F8() {singleton = new T_AS_F8();}
}
public class T_AS_STRING : Tag {
    public static T_AS_STRING singleton;
    public T_AS_STRING() : base(251) { }
    public override String ToString() {return "T_AS_STRING"; }
    static T_AS_STRING() {singleton = new T_AS_STRING();}
}
public class T_AS_BOOL : Tag {
    public static T_AS_BOOL singleton;
    public T_AS_BOOL() : base(252) { }
    public override String ToString() {return "T_AS_BOOL"; }
    static T_AS_BOOL() {singleton = new T_AS_BOOL();}
}
public class T_CLR_VEC : Tag {
    public static T_CLR_VEC singleton;
    public T_CLR_VEC() : base(253) { }
    public override String ToString() {return "T_CLR_VEC"; }
    static T_CLR_VEC() {singleton = new T_CLR_VEC();}
}
public class T_BV : Tag {
    public static T_BV singleton;
    public T_BV() : base(254) { }
    public override String ToString() {return "T_BV"; }
    static T_BV() {singleton = new T_BV();}
}
/// <summary>
/// T_AND_, T_OR_ and T_XOR_ (255 to 257) are classes distinct from T_OP_AND, T_OP_OR and T_OP_XOR
/// (258, 259, 261). Their names differ only in the prefix and the trailing underscore, and ToString
/// keeps those differences exactly.
/// </summary>
public class T_AND_ : Tag {
    public static T_AND_ singleton;
    public T_AND_() : base(255) { }
    public override String ToString() {return "T_AND_"; }
    static T_AND_() {singleton = new T_AND_();}
}
public class T_OR_ : Tag {
    public static T_OR_ singleton;
    public T_OR_() : base(256) { }
    public override String ToString() {return "T_OR_"; }
    static T_OR_() {singleton = new T_OR_();}
}
public class T_XOR_ : Tag {
    public static T_XOR_ singleton;
    public T_XOR_() : base(257) { }
    public override String ToString() {return "T_XOR_"; }
    static T_XOR_() {singleton = new T_XOR_();}
}
public class T_OP_AND : Tag {
    public static T_OP_AND singleton;
    public T_OP_AND() : base(258) { }
    public override String ToString() {return "T_OP_AND"; }
    static T_OP_AND() {singleton = new T_OP_AND();}
}
public class T_OP_OR : Tag {
    public static T_OP_OR singleton;
    public T_OP_OR() : base(259) { }
    public override String ToString() {return "T_OP_OR"; }
    static T_OP_OR() {singleton = new T_OP_OR();}
}
/// <summary>
/// T_OP_NOT takes 260, between T_OP_OR and T_OP_XOR, and no class here has the name T_NOT_.
/// </summary>
public class T_OP_NOT : Tag {
    public static T_OP_NOT singleton;
    public T_OP_NOT() : base(260) { }
    public override String ToString() {return "T_OP_NOT"; }
    static T_OP_NOT() {singleton = new T_OP_NOT();}
}
public class T_OP_XOR : Tag {
    public static T_OP_XOR singleton;
    public T_OP_XOR() : base(261) { }
    public override String ToString() {return "T_OP_XOR"; }
    static T_OP_XOR() {singleton = new T_OP_XOR();}
}
public class T_SIGNUM0 : Tag {
    public static T_SIGNUM0 singleton;
    public T_SIGNUM0() : base(262) { }
    public override String ToString() {return "T_SIGNUM0"; }
    static T_SIGNUM0() {singleton = new T_SIGNUM0();}
}
public class T_SIGN_IM : Tag {
    public static T_SIGN_IM singleton;
    public T_SIGN_IM() : base(263) { }
    public override String ToString() {return "T_SIGN_IM"; }
    static T_SIGN_IM() {singleton = new T_SIGN_IM();}
}
public class T_DIRAC : Tag {
    public static T_DIRAC singleton;
    public T_DIRAC() : base(264) { }
    public override String ToString() {return "T_DIRAC"; }
    static T_DIRAC() {singleton = new T_DIRAC();}
}
/// <summary>
/// T_XDIRAC (265) and T_XLOG (269) sit directly after T_DIRAC and T_LOG. T_XPSI (271) has no plain
/// T_PSI beside it; each of these is a separate class with its own number.
/// </summary>
public class T_XDIRAC : Tag {
    public static T_XDIRAC singleton;
    public T_XDIRAC() : base(265) { }
    public override String ToString() {return "T_XDIRAC"; }
    static T_XDIRAC() {singleton = new T_XDIRAC();}
}
public class T_RE : Tag {
    public static T_RE singleton;
    public T_RE() : base(266) { }
    public override String ToString() {return "T_RE"; }
    static T_RE() {singleton = new T_RE();}
}
public class T_IM : Tag {
    public static T_IM singleton;
    public T_IM() : base(267) { }
    public override String ToString() {return "T_IM"; }
    static T_IM() {singleton = new T_IM();}
}
public class T_LOG : Tag {
    public static T_LOG singleton;
    public T_LOG() : base(268) { }
    public override String ToString() {return "T_LOG"; }
    static T_LOG() {singleton = new T_LOG();}
}
public class T_XLOG : Tag {
    public static T_XLOG singleton;
    public T_XLOG() : base(269) { }
    public override String ToString() {return "T_XLOG"; }
    static T_XLOG() {singleton = new T_XLOG();}
}
public class T_LN : Tag {
    public static T_LN singleton;
    public T_LN() : base(270) { }
    public override String ToString() {return "T_LN"; }
    static T_LN() {singleton = new T_LN();}
}
public class T_XPSI : Tag {
    public static T_XPSI singleton;
    public T_XPSI() : base(271) { }
    public override String ToString() {return "T_XPSI"; }
    static T_XPSI() {singleton = new T_XPSI();}
}
public class T_MOD_DIV : Tag {
    public static T_MOD_DIV singleton;
    public T_MOD_DIV() : base(272) { }
    public override String ToString() {return "T_MOD_DIV"; }
    static T_MOD_DIV() {singleton = new T_MOD_DIV();}
}
public class T_MOD_REM : Tag {
    public static T_MOD_REM singleton;
    public T_MOD_REM() : base(273) { }
    public override String ToString() {return "T_MOD_REM"; }
    static T_MOD_REM() {singleton = new T_MOD_REM();}
}
public class T_ZSEQ : Tag {
    public static T_ZSEQ singleton;
    public T_ZSEQ() : base(274) { }
    public override String ToString() {return "T_ZSEQ"; }
    static T_ZSEQ() {singleton = new T_ZSEQ();}
}
public class T_Z_SEQIN : Tag {
    public static T_Z_SEQIN singleton;
    public T_Z_SEQIN() : base(275) { }
    public override String ToString() {return "T_Z_SEQIN"; }
    static T_Z_SEQIN() {singleton = new T_Z_SEQIN();}
}
public class T_Z_SEQGEN : Tag {
    public static T_Z_SEQGEN singleton;
    public T_Z_SEQGEN() : base(276) { }
    public override String ToString() {return "T_Z_SEQGEN"; }
    static T_Z_SEQGEN() {singleton = new T_Z_SEQGEN();}
}
/// <summary>
/// T_ZHULL (277) and T_Z_HULL (278) are two unrelated Tag classes whose numbers differ by one.
/// T_ZASSUMING, T_ZIMPLIES and T_ZEQUIV follow the same pattern, so code choosing between a pair
/// must name the exact class.
/// </summary>
public class T_ZHULL : Tag {
    public static T_ZHULL singleton;
    public T_ZHULL() : base(277) { }
    public override String ToString() {return "T_ZHULL"; }
    static T_ZHULL() {singleton = new T_ZHULL();}
}
public class T_Z_HULL : Tag {
    public static T_Z_HULL singleton;
    public T_Z_HULL() : base(278) { }
    public override String ToString() {return "T_Z_HULL"; }
    static T_Z_HULL() {singleton = new T_Z_HULL();}
}
public class T_ZASSUMING : Tag {
    public static T_ZASSUMING singleton;
    public T_ZASSUMING() : base(279) { }
    public override String ToString() {return "T_ZASSUMING"; }
    static T_ZASSUMING() {singleton = new T_ZASSUMING();}
}
public class T_Z_ASSUMING : Tag {
    public static T_Z_ASSUMING singleton;
    public T_Z_ASSUMING() : base(280) { }
    public override String ToString() {return "T_Z_ASSUMING"; }
    static T_Z_ASSUMING() {singleton = new T_Z_ASSUMING();}
}
public class T_ZIMPLIES : Tag {
    public static T_ZIMPLIES singleton;
    public T_ZIMPLIES() : base(281) { }
    public override String ToString() {return "T_ZIMPLIES"; }
    static T_ZIMPLIES() {singleton = new T_ZIMPLIES();}
}
public class T_Z_IMPLIES : Tag {
    public static T_Z_IMPLIES singleton;
    public T_Z_IMPLIES() : base(282) { }
    public override String ToString() {return "T_Z_IMPLIES"; }
    static T_Z_IMPLIES() {singleton = new T_Z_IMPLIES();}
}
public class T_ZEQUIV : Tag {
    public static T_ZEQUIV singleton;
    public T_ZEQUIV() : base(283) { }
    public override String ToString() {return "T_ZEQUIV"; }
    static T_ZEQUIV() {singleton = new T_ZEQUIV();}
}
public class T_Z_EQUIV : Tag {
    public static T_Z_EQUIV singleton;
    public T_Z_EQUIV() : base(284) { }
    public override String ToString() {return "T_Z_EQUIV"; }
    static T_Z_EQUIV() {singleton = new T_Z_EQUIV();}
}
/// <summary>
/// T_FNEST and T_FCONCAT pair the same way with T_Z_FNEST and T_Z_FCONCAT, with the form lacking Z_
/// one number lower: 285 and 286, then 287 and 288.
/// </summary>
public class T_FNEST : Tag {
    public static T_FNEST singleton;
    public T_FNEST() : base(285) { }
    public override String ToString() {return "T_FNEST"; }
    static T_FNEST() {singleton = new T_FNEST();}
}
public class T_Z_FNEST : Tag {
    public static T_Z_FNEST singleton;
    public T_Z_FNEST() : base(286) { }
    public override String ToString() {return "T_Z_FNEST"; }
    static T_Z_FNEST() {singleton = new T_Z_FNEST();}
}
public class T_FCONCAT : Tag {
    public static T_FCONCAT singleton;
    public T_FCONCAT() : base(287) { }
    public override String ToString() {return "T_FCONCAT"; }
    static T_FCONCAT() {singleton = new T_FCONCAT();}
}
public class T_Z_FCONCAT : Tag {
    public static T_Z_FCONCAT singleton;
    public T_Z_FCONCAT() : base(288) { }
    public override String ToString() {return "T_Z_FCONCAT"; }
    static T_Z_FCONCAT() {singleton = new T_Z_FCONCAT();}
}
public class T_HOLD : Tag {
    public static T_HOLD singleton;
    public T_HOLD() : base(289) { }
    public override String ToString() {return "T_HOLD"; }
    static T_HOLD() {singleton = new T_HOLD();}
}
/// <summary>
/// T_NULL (290) is an ordinary Tag class with a non-null singleton. It has nothing to do with the
/// C# null reference, so a null check will not match it.
/// </summary>
public class T_NULL : Tag {
    public static T_NULL singleton;
    public T_NULL() : base(290) { }
    public override String ToString() {return "T_NULL"; }
    static T_NULL() {singleton = new T_NULL();}
}
public class T_REALLY : Tag {
    public static T_REALLY singleton;
    public T_REALLY() : base(291) { }
    public override String ToString() {return "T_REALLY"; }
    static T_REALLY() {singleton = new T_REALLY();}
}
/// <summary>
/// T_ERROR (292) is likewise only a tag instance; nothing in this class throws or reports anything.
/// </summary>
public class T_ERROR : Tag {
    public static T_ERROR singleton;
    public T_ERROR() : base(292) { }
    public override String ToString() {return "T_ERROR"; }
    static T_ERROR() {singleton = new T_ERROR();}
}
/// <summary>
/// The five T_MC_ classes take the block 293 to 297, from T_MC_DISP_NUM to T_MC_GLOBAL.
/// </summary>
public class T_MC_DISP_NUM : Tag {
    public static T_MC_DISP_NUM singleton;
    public T_MC_DISP_NUM() : base(293) { }
    public override String ToString() {return "T_MC_DISP_NUM"; }
    static T_MC_DISP_NUM() {singleton = new T_MC_DISP_NUM();}
}
public class T_MC_DISP_SYM : Tag {
    public static T_MC_DISP_SYM singleton;
    public T_MC_DISP_SYM() : base(294) { }
    public override String ToString() {return "T_MC_DISP_SYM"; }
    static T_MC_DISP_SYM() {singleton = new T_MC_DISP_SYM();}
}
public class T_MC_ASSIGN : Tag {
    public static T_MC_ASSIGN singleton;
    public T_MC_ASSIGN() : base(295) { }
    public override String ToString() {return "T_MC_ASSIGN"; }
    static T_MC_ASSIGN() {singleton = new T_MC_ASSIGN();}
}
public class T_MC_DEFINE : Tag {
    public static T_MC_DEFINE singleton;
    public T_MC_DEFINE() : base(296) { }
    public override String ToString() {return "T_MC_DEFINE"; }
    static T_MC_DEFINE() {singleton = new T_MC_DEFINE();}
}
public class T_MC_GLOBAL : Tag {
    public static T_MC_GLOBAL singleton;
    public T_MC_GLOBAL() : base(297) { }
    public override String ToString() {return "T_MC_GLOBAL"; }
    static T_MC_GLOBAL() {singleton = new T_MC_GLOBAL();}
}
/// <summary>
/// T_HIDDEN at 298 is the last singleton tag here; the next number, 299, goes to Op.
/// </summary>
public class T_HIDDEN : Tag {
    public static T_HIDDEN singleton;
    public T_HIDDEN() : base(298) { }
    public override String ToString() {return "T_HIDDEN"; }
    static T_HIDDEN() {singleton = new T_HIDDEN();}
}
/// <summary>
/// Op is the one Tag subclass here that holds data, so each use needs its own instance rather than
/// a shared singleton. Every Op passes the same number, 299, to Tag, so that number alone does not
/// tell two Op values apart.
/// </summary>
public class Op : Tag {
    /// <summary>
    /// This untyped payload is set by the constructor but stays public and writable afterwards.
    /// Nothing here checks it, so null is accepted.
    /// </summary>
    public Object Field1;
    public Op(Object @as) : base(299) {Field1 = @as;}
    /// <summary>
    /// Passes the literal "(Op ", then Field1, then ")" to DynamicType.MplConcat3 in that order.
    /// How Field1 becomes text is left to that method.
    /// </summary>
    public override String ToString() {return DynamicType.MplConcat3("(Op ", Field1, ")"); }
}
/// <summary>
/// LexState holds three untyped values with no checks. They are set in the constructor and printed
/// in field order.
/// </summary>
public class LexState {
    public Object Field1;
    public Object Field2;
    public Object Field3;
    /// <summary>
    /// by is an ordinary identifier, while as and do are keywords and need the @ prefix. The three
    /// arguments land in Field1, Field2 and Field3 in parameter order, so swapping arguments at a
    /// call site silently swaps the fields.
    /// </summary>
    public LexState(Object @as, Object by, Object @do) {
        Field1 = @as; Field2 = by; Field3 = @do;
    }
    /// <summary>
    /// The nested MplConcat3 calls build the text from the inside out. The innermost takes
    /// "(LexState ", Field1 and a space, the next adds Field2 and a space, and the outermost adds
    /// Field3 and ")". The fields therefore appear in order, each followed by a separator.
    /// </summary>
    public override String ToString() {return DynamicType.MplConcat3(DynamicType.MplConcat3(DynamicType.MplConcat3("(LexState ", Field1, " "), Field2, " "), Field3, ")"); }
}
/// <summary>
/// LexResult holds two untyped values in constructor order and has the same shape as LexState
/// without the third field.
/// </summary>
public class LexResult {
    public Object Field1;
    public Object Field2;
    public LexResult(Object @as, Object by) {
        Field1 = @as; Field2 = by;
    }
    /// <summary>
    /// The inner MplConcat3 call takes "(LexResult ", Field1 and a space, and the outer call adds
    /// Field2 and the closing ")".
    /// </summary>
    public override String ToString() {return DynamicType.MplConcat3(DynamicType.MplConcat3("(LexResult ", Field1, " "), Field2, ")"); }
}
}
