/*
 * Defines a consecutive run of marker classes derived from Tag. Each one passes a fixed integer to
 * the Tag base constructor, from 220 for T_GETWAVINFO up to 315 for T_DIGITS, and exposes one
 * shared instance through a static singleton field that its static constructor fills. Each
 * marker's ToString returns its own class name as literal text. Op continues the numbering with
 * 316 and carries one untyped payload. LexState and LexResult are not Tags; they hold three and
 * two untyped values and print them through nested DynamicType.MplConcat3 calls.
 */
using System.Collections;
using System.Numerics;
using Mpl.Run;

namespace DorroNia
{
	/// <summary>
	/// T_GETWAVINFO passes 220, the lowest number in this run. Each following Tag subclass passes
	/// the previous number plus one, so inserting a class in the middle and keeping the sequence
	/// gap-free means renumbering every class after it.
	/// </summary>
	public class T_GETWAVINFO:Tag
	{
		/// <summary>
		/// This is a public static field that is not readonly, so any code can replace it, and
		/// readers see whatever was assigned last. Its only assignment here is in the static
		/// constructor below.
		/// </summary>
		public static T_GETWAVINFO singleton;


		/// <summary>
		/// The constructor is public and has an empty body. Its only effect is passing 220 to Tag,
		/// since the class declares no instance fields. Code that calls new gets a separate object
		/// from singleton.
		/// </summary>
		public T_GETWAVINFO():base(220)
		{

		}

		public override string ToString()
		{
			// string.Format with only a format string and no arguments returns that string
			// unchanged, because it contains no braces. If a name with '{' or '}' were ever put
			// here, the call would throw FormatException instead.
			return string.Format("T_GETWAVINFO");
		}

		/// <summary>
		/// The runtime runs a static constructor once, before the first access to singleton or the
		/// first new T_GETWAVINFO(), even when threads race. So a first call to new builds
		/// singleton before the caller's own instance, and two objects then exist.
		/// </summary>
		static T_GETWAVINFO()
		{
			singleton = new T_GETWAVINFO();
		}

	}

	/// <summary>
	/// Number 221 opens the T_READ_ names, with an underscore after READ. They run through
	/// T_READ_VALUE at 235 and are numbered in alphabetical order of their names.
	/// </summary>
	public class T_READ_BLUE:Tag
	{
		public static T_READ_BLUE singleton;


		public T_READ_BLUE():base(221)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READ_BLUE");
		}

		static T_READ_BLUE()
		{
			singleton = new T_READ_BLUE();
		}

	}

	/// <summary>
	/// T_READ_GREEN takes 222, directly after T_READ_BLUE, because GREEN is next alphabetically.
	/// </summary>
	public class T_READ_GREEN:Tag
	{
		public static T_READ_GREEN singleton;


		public T_READ_GREEN():base(222)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READ_GREEN");
		}

		static T_READ_GREEN()
		{
			singleton = new T_READ_GREEN();
		}

	}

	/// <summary>
	/// T_READ_HLS takes 223. Its three variants T_READ_HLS_HUE, T_READ_HLS_LIGHT and T_READ_HLS_SAT
	/// follow at 224 to 226. They are separate classes with their own numbers, so a test for
	/// T_READ_HLS does not match them.
	/// </summary>
	public class T_READ_HLS:Tag
	{
		public static T_READ_HLS singleton;


		public T_READ_HLS():base(223)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READ_HLS");
		}

		static T_READ_HLS()
		{
			singleton = new T_READ_HLS();
		}

	}

	/// <summary>
	/// T_READ_HLS_HUE is 224, one above T_READ_HLS at 223.
	/// </summary>
	public class T_READ_HLS_HUE:Tag
	{
		public static T_READ_HLS_HUE singleton;


		public T_READ_HLS_HUE():base(224)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READ_HLS_HUE");
		}

		static T_READ_HLS_HUE()
		{
			singleton = new T_READ_HLS_HUE();
		}

	}

	public class T_READ_HLS_LIGHT:Tag
	{
		public static T_READ_HLS_LIGHT singleton;


		public T_READ_HLS_LIGHT():base(225)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READ_HLS_LIGHT");
		}

		static T_READ_HLS_LIGHT()
		{
			singleton = new T_READ_HLS_LIGHT();
		}

	}

	public class T_READ_HLS_SAT:Tag
	{
		public static T_READ_HLS_SAT singleton;


		public T_READ_HLS_SAT():base(226)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READ_HLS_SAT");
		}

		static T_READ_HLS_SAT()
		{
			singleton = new T_READ_HLS_SAT();
		}

	}

	/// <summary>
	/// T_READ_HSV takes 227 and its variants take 228 to 230, in the same shape as the HLS block at
	/// 223 to 226.
	/// </summary>
	public class T_READ_HSV:Tag
	{
		public static T_READ_HSV singleton;


		public T_READ_HSV():base(227)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READ_HSV");
		}

		static T_READ_HSV()
		{
			singleton = new T_READ_HSV();
		}

	}

	public class T_READ_HSV_HUE:Tag
	{
		public static T_READ_HSV_HUE singleton;


		public T_READ_HSV_HUE():base(228)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READ_HSV_HUE");
		}

		static T_READ_HSV_HUE()
		{
			singleton = new T_READ_HSV_HUE();
		}

	}

	/// <summary>
	/// T_READ_HSV_SAT is 229. T_READ_HLS_SAT is a different class at 226.
	/// </summary>
	public class T_READ_HSV_SAT:Tag
	{
		public static T_READ_HSV_SAT singleton;


		public T_READ_HSV_SAT():base(229)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READ_HSV_SAT");
		}

		static T_READ_HSV_SAT()
		{
			singleton = new T_READ_HSV_SAT();
		}

	}

	public class T_READ_HSV_VALUE:Tag
	{
		public static T_READ_HSV_VALUE singleton;


		public T_READ_HSV_VALUE():base(230)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READ_HSV_VALUE");
		}

		static T_READ_HSV_VALUE()
		{
			singleton = new T_READ_HSV_VALUE();
		}

	}

	/// <summary>
	/// T_READ_HUE at 231 is distinct from T_READ_HLS_HUE at 224 and from T_READ_HSV_HUE at 228. All
	/// three exist side by side with different numbers.
	/// </summary>
	public class T_READ_HUE:Tag
	{
		public static T_READ_HUE singleton;


		public T_READ_HUE():base(231)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READ_HUE");
		}

		static T_READ_HUE()
		{
			singleton = new T_READ_HUE();
		}

	}

	/// <summary>
	/// T_READ_IMAGE takes 232, following T_READ_HUE alphabetically.
	/// </summary>
	public class T_READ_IMAGE:Tag
	{
		public static T_READ_IMAGE singleton;


		public T_READ_IMAGE():base(232)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READ_IMAGE");
		}

		static T_READ_IMAGE()
		{
			singleton = new T_READ_IMAGE();
		}

	}

	/// <summary>
	/// T_READ_LIGHT is 233, separate from T_READ_HLS_LIGHT at 225.
	/// </summary>
	public class T_READ_LIGHT:Tag
	{
		public static T_READ_LIGHT singleton;


		public T_READ_LIGHT():base(233)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READ_LIGHT");
		}

		static T_READ_LIGHT()
		{
			singleton = new T_READ_LIGHT();
		}

	}

	/// <summary>
	/// Because the numbering follows alphabetical order, T_READ_RED lands at 234, far from
	/// T_READ_BLUE at 221 and T_READ_GREEN at 222.
	/// </summary>
	public class T_READ_RED:Tag
	{
		public static T_READ_RED singleton;


		public T_READ_RED():base(234)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READ_RED");
		}

		static T_READ_RED()
		{
			singleton = new T_READ_RED();
		}

	}

	/// <summary>
	/// T_READ_VALUE at 235 closes the underscore group. T_READ_HSV_VALUE is another class at 230.
	/// </summary>
	public class T_READ_VALUE:Tag
	{
		public static T_READ_VALUE singleton;


		public T_READ_VALUE():base(235)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READ_VALUE");
		}

		static T_READ_VALUE()
		{
			singleton = new T_READ_VALUE();
		}

	}

	/// <summary>
	/// T_READBIN at 236 opens eleven T_READ-plus-format names without an underscore: BIN, BMP, CSV,
	/// DATA, EXCEL, FILE, PRN, RAW, RGB, TEXT and WAV. They run alphabetically through 246.
	/// </summary>
	public class T_READBIN:Tag
	{
		public static T_READBIN singleton;


		public T_READBIN():base(236)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READBIN");
		}

		static T_READBIN()
		{
			singleton = new T_READBIN();
		}

	}

	public class T_READBMP:Tag
	{
		public static T_READBMP singleton;


		public T_READBMP():base(237)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READBMP");
		}

		static T_READBMP()
		{
			singleton = new T_READBMP();
		}

	}

	/// <summary>
	/// T_READCSV is 238, the third of the eleven format readers.
	/// </summary>
	public class T_READCSV:Tag
	{
		public static T_READCSV singleton;


		public T_READCSV():base(238)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READCSV");
		}

		static T_READCSV()
		{
			singleton = new T_READCSV();
		}

	}

	public class T_READDATA:Tag
	{
		public static T_READDATA singleton;


		public T_READDATA():base(239)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READDATA");
		}

		static T_READDATA()
		{
			singleton = new T_READDATA();
		}

	}

	public class T_READEXCEL:Tag
	{
		public static T_READEXCEL singleton;


		public T_READEXCEL():base(240)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READEXCEL");
		}

		static T_READEXCEL()
		{
			singleton = new T_READEXCEL();
		}

	}

	/// <summary>
	/// T_READFILE takes 241, the midpoint of the 236 to 246 block.
	/// </summary>
	public class T_READFILE:Tag
	{
		public static T_READFILE singleton;


		public T_READFILE():base(241)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READFILE");
		}

		static T_READFILE()
		{
			singleton = new T_READFILE();
		}

	}

	public class T_READPRN:Tag
	{
		public static T_READPRN singleton;


		public T_READPRN():base(242)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READPRN");
		}

		static T_READPRN()
		{
			singleton = new T_READPRN();
		}

	}

	public class T_READRAW:Tag
	{
		public static T_READRAW singleton;


		public T_READRAW():base(243)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READRAW");
		}

		static T_READRAW()
		{
			singleton = new T_READRAW();
		}

	}

	/// <summary>
	/// T_READRGB at 244 is its own class. It is unrelated by number to the single-colour
	/// T_READ_BLUE, T_READ_GREEN and T_READ_RED at 221, 222 and 234.
	/// </summary>
	public class T_READRGB:Tag
	{
		public static T_READRGB singleton;


		public T_READRGB():base(244)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READRGB");
		}

		static T_READRGB()
		{
			singleton = new T_READRGB();
		}

	}

	public class T_READTEXT:Tag
	{
		public static T_READTEXT singleton;


		public T_READTEXT():base(245)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READTEXT");
		}

		static T_READTEXT()
		{
			singleton = new T_READTEXT();
		}

	}

	/// <summary>
	/// T_READWAV at 246 ends the reader block. T_GETWAVINFO, the other WAV name, is 220 at the very
	/// start.
	/// </summary>
	public class T_READWAV:Tag
	{
		public static T_READWAV singleton;


		public T_READWAV():base(246)
		{

		}

		public override string ToString()
		{
			return string.Format("T_READWAV");
		}

		static T_READWAV()
		{
			singleton = new T_READWAV();
		}

	}

	/// <summary>
	/// From the underscore group, only HLS and HSV get a write counterpart: T_WRITE_HLS is 247 and
	/// T_WRITE_HSV is 248. The matching readers are 223 and 227.
	/// </summary>
	public class T_WRITE_HLS:Tag
	{
		public static T_WRITE_HLS singleton;


		public T_WRITE_HLS():base(247)
		{

		}

		public override string ToString()
		{
			return string.Format("T_WRITE_HLS");
		}

		static T_WRITE_HLS()
		{
			singleton = new T_WRITE_HLS();
		}

	}

	public class T_WRITE_HSV:Tag
	{
		public static T_WRITE_HSV singleton;


		public T_WRITE_HSV():base(248)
		{

		}

		public override string ToString()
		{
			return string.Format("T_WRITE_HSV");
		}

		static T_WRITE_HSV()
		{
			singleton = new T_WRITE_HSV();
		}

	}

	/// <summary>
	/// T_WRITEBIN at 249 opens the same eleven format names as the readers, in the same order. Each
	/// writer's number is its reader's number plus 13, for example T_READBIN 236 gives 249.
	/// </summary>
	public class T_WRITEBIN:Tag
	{
		public static T_WRITEBIN singleton;


		public T_WRITEBIN():base(249)
		{

		}

		public override string ToString()
		{
			return string.Format("T_WRITEBIN");
		}

		static T_WRITEBIN()
		{
			singleton = new T_WRITEBIN();
		}

	}

	public class T_WRITEBMP:Tag
	{
		public static T_WRITEBMP singleton;


		public T_WRITEBMP():base(250)
		{

		}

		public override string ToString()
		{
			return string.Format("T_WRITEBMP");
		}

		static T_WRITEBMP()
		{
			singleton = new T_WRITEBMP();
		}

	}

	/// <summary>
	/// T_WRITECSV is 251, which is T_READCSV 238 plus 13.
	/// </summary>
	public class T_WRITECSV:Tag
	{
		public static T_WRITECSV singleton;


		public T_WRITECSV():base(251)
		{

		}

		public override string ToString()
		{
			return string.Format("T_WRITECSV");
		}

		static T_WRITECSV()
		{
			singleton = new T_WRITECSV();
		}

	}

	public class T_WRITEDATA:Tag
	{
		public static T_WRITEDATA singleton;


		public T_WRITEDATA():base(252)
		{

		}

		public override string ToString()
		{
			return string.Format("T_WRITEDATA");
		}

		static T_WRITEDATA()
		{
			singleton = new T_WRITEDATA();
		}

	}

	public class T_WRITEEXCEL:Tag
	{
		public static T_WRITEEXCEL singleton;


		public T_WRITEEXCEL():base(253)
		{

		}

		public override string ToString()
		{
			return string.Format("T_WRITEEXCEL");
		}

		static T_WRITEEXCEL()
		{
			singleton = new T_WRITEEXCEL();
		}

	}

	/// <summary>
	/// T_WRITEFILE is 254, which is T_READFILE 241 plus 13.
	/// </summary>
	public class T_WRITEFILE:Tag
	{
		public static T_WRITEFILE singleton;


		public T_WRITEFILE():base(254)
		{

		}

		public override string ToString()
		{
			return string.Format("T_WRITEFILE");
		}

		static T_WRITEFILE()
		{
			singleton = new T_WRITEFILE();
		}

	}

	public class T_WRITEPRN:Tag
	{
		public static T_WRITEPRN singleton;


		public T_WRITEPRN():base(255)
		{

		}

		public override string ToString()
		{
			return string.Format("T_WRITEPRN");
		}

		static T_WRITEPRN()
		{
			singleton = new T_WRITEPRN();
		}

	}

	public class T_WRITERAW:Tag
	{
		public static T_WRITERAW singleton;


		public T_WRITERAW():base(256)
		{

		}

		public override string ToString()
		{
			return string.Format("T_WRITERAW");
		}

		static T_WRITERAW()
		{
			singleton = new T_WRITERAW();
		}

	}

	/// <summary>
	/// T_WRITERGB is 257, which is T_READRGB 244 plus 13.
	/// </summary>
	public class T_WRITERGB:Tag
	{
		public static T_WRITERGB singleton;


		public T_WRITERGB():base(257)
		{

		}

		public override string ToString()
		{
			return string.Format("T_WRITERGB");
		}

		static T_WRITERGB()
		{
			singleton = new T_WRITERGB();
		}

	}

	public class T_WRITETEXT:Tag
	{
		public static T_WRITETEXT singleton;


		public T_WRITETEXT():base(258)
		{

		}

		public override string ToString()
		{
			return string.Format("T_WRITETEXT");
		}

		static T_WRITETEXT()
		{
			singleton = new T_WRITETEXT();
		}

	}

	/// <summary>
	/// T_WRITEWAV at 259 closes the writer block; T_READWAV 246 plus 13 gives 259.
	/// </summary>
	public class T_WRITEWAV:Tag
	{
		public static T_WRITEWAV singleton;


		public T_WRITEWAV():base(259)
		{

		}

		public override string ToString()
		{
			return string.Format("T_WRITEWAV");
		}

		static T_WRITEWAV()
		{
			singleton = new T_WRITEWAV();
		}

	}

	/// <summary>
	/// T_AS_I4 at 260 starts four T_AS_ markers in this order: I4, F8, STRING, BOOL, ending at 263.
	/// Unlike the earlier blocks, this order is not alphabetical.
	/// </summary>
	public class T_AS_I4:Tag
	{
		public static T_AS_I4 singleton;


		public T_AS_I4():base(260)
		{

		}

		public override string ToString()
		{
			return string.Format("T_AS_I4");
		}

		static T_AS_I4()
		{
			singleton = new T_AS_I4();
		}

	}

	public class T_AS_F8:Tag
	{
		public static T_AS_F8 singleton;


		public T_AS_F8():base(261)
		{

		}

		public override string ToString()
		{
			return string.Format("T_AS_F8");
		}

		static T_AS_F8()
		{
			singleton = new T_AS_F8();
		}

	}

	public class T_AS_STRING:Tag
	{
		public static T_AS_STRING singleton;


		public T_AS_STRING():base(262)
		{

		}

		public override string ToString()
		{
			return string.Format("T_AS_STRING");
		}

		static T_AS_STRING()
		{
			singleton = new T_AS_STRING();
		}

	}

	public class T_AS_BOOL:Tag
	{
		public static T_AS_BOOL singleton;


		public T_AS_BOOL():base(263)
		{

		}

		public override string ToString()
		{
			return string.Format("T_AS_BOOL");
		}

		static T_AS_BOOL()
		{
			singleton = new T_AS_BOOL();
		}

	}

	/// <summary>
	/// T_CLR_VEC is 264 and T_BV is 265. Neither belongs to a named group.
	/// </summary>
	public class T_CLR_VEC:Tag
	{
		public static T_CLR_VEC singleton;


		public T_CLR_VEC():base(264)
		{

		}

		public override string ToString()
		{
			return string.Format("T_CLR_VEC");
		}

		static T_CLR_VEC()
		{
			singleton = new T_CLR_VEC();
		}

	}

	public class T_BV:Tag
	{
		public static T_BV singleton;


		public T_BV():base(265)
		{

		}

		public override string ToString()
		{
			return string.Format("T_BV");
		}

		static T_BV()
		{
			singleton = new T_BV();
		}

	}

	/// <summary>
	/// The trailing underscore is part of the name. T_AND_ at 266, T_OR_ at 267 and T_XOR_ at 268
	/// are different classes from T_OP_AND, T_OP_OR and T_OP_XOR.
	/// </summary>
	public class T_AND_:Tag
	{
		public static T_AND_ singleton;


		public T_AND_():base(266)
		{

		}

		public override string ToString()
		{
			return string.Format("T_AND_");
		}

		static T_AND_()
		{
			singleton = new T_AND_();
		}

	}

	public class T_OR_:Tag
	{
		public static T_OR_ singleton;


		public T_OR_():base(267)
		{

		}

		public override string ToString()
		{
			return string.Format("T_OR_");
		}

		static T_OR_()
		{
			singleton = new T_OR_();
		}

	}

	public class T_XOR_:Tag
	{
		public static T_XOR_ singleton;


		public T_XOR_():base(268)
		{

		}

		public override string ToString()
		{
			return string.Format("T_XOR_");
		}

		static T_XOR_()
		{
			singleton = new T_XOR_();
		}

	}

	/// <summary>
	/// T_OP_AND is 269. The T_OP_ block holds four names, AND, OR, NOT and XOR, up to 272, while
	/// the underscore-suffixed block above has no NOT.
	/// </summary>
	public class T_OP_AND:Tag
	{
		public static T_OP_AND singleton;


		public T_OP_AND():base(269)
		{

		}

		public override string ToString()
		{
			return string.Format("T_OP_AND");
		}

		static T_OP_AND()
		{
			singleton = new T_OP_AND();
		}

	}

	public class T_OP_OR:Tag
	{
		public static T_OP_OR singleton;


		public T_OP_OR():base(270)
		{

		}

		public override string ToString()
		{
			return string.Format("T_OP_OR");
		}

		static T_OP_OR()
		{
			singleton = new T_OP_OR();
		}

	}

	public class T_OP_NOT:Tag
	{
		public static T_OP_NOT singleton;


		public T_OP_NOT():base(271)
		{

		}

		public override string ToString()
		{
			return string.Format("T_OP_NOT");
		}

		static T_OP_NOT()
		{
			singleton = new T_OP_NOT();
		}

	}

	public class T_OP_XOR:Tag
	{
		public static T_OP_XOR singleton;


		public T_OP_XOR():base(272)
		{

		}

		public override string ToString()
		{
			return string.Format("T_OP_XOR");
		}

		static T_OP_XOR()
		{
			singleton = new T_OP_XOR();
		}

	}

	/// <summary>
	/// T_SIGNUM0 at 273 begins a run of single markers through T_MOD_REM at 284. Each is matched
	/// only by its own number or class.
	/// </summary>
	public class T_SIGNUM0:Tag
	{
		public static T_SIGNUM0 singleton;


		public T_SIGNUM0():base(273)
		{

		}

		public override string ToString()
		{
			return string.Format("T_SIGNUM0");
		}

		static T_SIGNUM0()
		{
			singleton = new T_SIGNUM0();
		}

	}

	public class T_SIGN_IM:Tag
	{
		public static T_SIGN_IM singleton;


		public T_SIGN_IM():base(274)
		{

		}

		public override string ToString()
		{
			return string.Format("T_SIGN_IM");
		}

		static T_SIGN_IM()
		{
			singleton = new T_SIGN_IM();
		}

	}

	/// <summary>
	/// T_DIRAC is 275 and T_XDIRAC is 276. The X prefix gives a separate class with its own number.
	/// </summary>
	public class T_DIRAC:Tag
	{
		public static T_DIRAC singleton;


		public T_DIRAC():base(275)
		{

		}

		public override string ToString()
		{
			return string.Format("T_DIRAC");
		}

		static T_DIRAC()
		{
			singleton = new T_DIRAC();
		}

	}

	public class T_XDIRAC:Tag
	{
		public static T_XDIRAC singleton;


		public T_XDIRAC():base(276)
		{

		}

		public override string ToString()
		{
			return string.Format("T_XDIRAC");
		}

		static T_XDIRAC()
		{
			singleton = new T_XDIRAC();
		}

	}

	/// <summary>
	/// T_RE and T_IM take 277 and 278.
	/// </summary>
	public class T_RE:Tag
	{
		public static T_RE singleton;


		public T_RE():base(277)
		{

		}

		public override string ToString()
		{
			return string.Format("T_RE");
		}

		static T_RE()
		{
			singleton = new T_RE();
		}

	}

	public class T_IM:Tag
	{
		public static T_IM singleton;


		public T_IM():base(278)
		{

		}

		public override string ToString()
		{
			return string.Format("T_IM");
		}

		static T_IM()
		{
			singleton = new T_IM();
		}

	}

	/// <summary>
	/// T_LOG, T_XLOG and T_LN are three distinct markers at 279, 280 and 281.
	/// </summary>
	public class T_LOG:Tag
	{
		public static T_LOG singleton;


		public T_LOG():base(279)
		{

		}

		public override string ToString()
		{
			return string.Format("T_LOG");
		}

		static T_LOG()
		{
			singleton = new T_LOG();
		}

	}

	public class T_XLOG:Tag
	{
		public static T_XLOG singleton;


		public T_XLOG():base(280)
		{

		}

		public override string ToString()
		{
			return string.Format("T_XLOG");
		}

		static T_XLOG()
		{
			singleton = new T_XLOG();
		}

	}

	public class T_LN:Tag
	{
		public static T_LN singleton;


		public T_LN():base(281)
		{

		}

		public override string ToString()
		{
			return string.Format("T_LN");
		}

		static T_LN()
		{
			singleton = new T_LN();
		}

	}

	public class T_XPSI:Tag
	{
		public static T_XPSI singleton;


		public T_XPSI():base(282)
		{

		}

		public override string ToString()
		{
			return string.Format("T_XPSI");
		}

		static T_XPSI()
		{
			singleton = new T_XPSI();
		}

	}

	/// <summary>
	/// T_MOD_DIV at 283 and T_MOD_REM at 284 are separate markers.
	/// </summary>
	public class T_MOD_DIV:Tag
	{
		public static T_MOD_DIV singleton;


		public T_MOD_DIV():base(283)
		{

		}

		public override string ToString()
		{
			return string.Format("T_MOD_DIV");
		}

		static T_MOD_DIV()
		{
			singleton = new T_MOD_DIV();
		}

	}

	public class T_MOD_REM:Tag
	{
		public static T_MOD_REM singleton;


		public T_MOD_REM():base(284)
		{

		}

		public override string ToString()
		{
			return string.Format("T_MOD_REM");
		}

		static T_MOD_REM()
		{
			singleton = new T_MOD_REM();
		}

	}

	/// <summary>
	/// T_ZSEQ at 285 is followed by T_Z_SEQIN at 286 and T_Z_SEQGEN at 287, which use the Z_
	/// spelling.
	/// </summary>
	public class T_ZSEQ:Tag
	{
		public static T_ZSEQ singleton;


		public T_ZSEQ():base(285)
		{

		}

		public override string ToString()
		{
			return string.Format("T_ZSEQ");
		}

		static T_ZSEQ()
		{
			singleton = new T_ZSEQ();
		}

	}

	public class T_Z_SEQIN:Tag
	{
		public static T_Z_SEQIN singleton;


		public T_Z_SEQIN():base(286)
		{

		}

		public override string ToString()
		{
			return string.Format("T_Z_SEQIN");
		}

		static T_Z_SEQIN()
		{
			singleton = new T_Z_SEQIN();
		}

	}

	public class T_Z_SEQGEN:Tag
	{
		public static T_Z_SEQGEN singleton;


		public T_Z_SEQGEN():base(287)
		{

		}

		public override string ToString()
		{
			return string.Format("T_Z_SEQGEN");
		}

		static T_Z_SEQGEN()
		{
			singleton = new T_Z_SEQGEN();
		}

	}

	/// <summary>
	/// T_ZHULL at 288 and T_Z_HULL at 289 differ only by an underscore yet are two types with
	/// different numbers. The same pairing repeats for ASSUMING at 290/291, IMPLIES at 292/293 and
	/// EQUIV at 294/295.
	/// </summary>
	public class T_ZHULL:Tag
	{
		public static T_ZHULL singleton;


		public T_ZHULL():base(288)
		{

		}

		public override string ToString()
		{
			return string.Format("T_ZHULL");
		}

		static T_ZHULL()
		{
			singleton = new T_ZHULL();
		}

	}

	public class T_Z_HULL:Tag
	{
		public static T_Z_HULL singleton;


		public T_Z_HULL():base(289)
		{

		}

		public override string ToString()
		{
			return string.Format("T_Z_HULL");
		}

		static T_Z_HULL()
		{
			singleton = new T_Z_HULL();
		}

	}

	public class T_ZASSUMING:Tag
	{
		public static T_ZASSUMING singleton;


		public T_ZASSUMING():base(290)
		{

		}

		public override string ToString()
		{
			return string.Format("T_ZASSUMING");
		}

		static T_ZASSUMING()
		{
			singleton = new T_ZASSUMING();
		}

	}

	public class T_Z_ASSUMING:Tag
	{
		public static T_Z_ASSUMING singleton;


		public T_Z_ASSUMING():base(291)
		{

		}

		public override string ToString()
		{
			return string.Format("T_Z_ASSUMING");
		}

		static T_Z_ASSUMING()
		{
			singleton = new T_Z_ASSUMING();
		}

	}

	public class T_ZIMPLIES:Tag
	{
		public static T_ZIMPLIES singleton;


		public T_ZIMPLIES():base(292)
		{

		}

		public override string ToString()
		{
			return string.Format("T_ZIMPLIES");
		}

		static T_ZIMPLIES()
		{
			singleton = new T_ZIMPLIES();
		}

	}

	public class T_Z_IMPLIES:Tag
	{
		public static T_Z_IMPLIES singleton;


		public T_Z_IMPLIES():base(293)
		{

		}

		public override string ToString()
		{
			return string.Format("T_Z_IMPLIES");
		}

		static T_Z_IMPLIES()
		{
			singleton = new T_Z_IMPLIES();
		}

	}

	public class T_ZEQUIV:Tag
	{
		public static T_ZEQUIV singleton;


		public T_ZEQUIV():base(294)
		{

		}

		public override string ToString()
		{
			return string.Format("T_ZEQUIV");
		}

		static T_ZEQUIV()
		{
			singleton = new T_ZEQUIV();
		}

	}

	public class T_Z_EQUIV:Tag
	{
		public static T_Z_EQUIV singleton;


		public T_Z_EQUIV():base(295)
		{

		}

		public override string ToString()
		{
			return string.Format("T_Z_EQUIV");
		}

		static T_Z_EQUIV()
		{
			singleton = new T_Z_EQUIV();
		}

	}

	/// <summary>
	/// In the FNEST pair at 296/297 and the FCONCAT pair at 298/299, the name without Z comes first
	/// and the Z_ name takes the next number.
	/// </summary>
	public class T_FNEST:Tag
	{
		public static T_FNEST singleton;


		public T_FNEST():base(296)
		{

		}

		public override string ToString()
		{
			return string.Format("T_FNEST");
		}

		static T_FNEST()
		{
			singleton = new T_FNEST();
		}

	}

	public class T_Z_FNEST:Tag
	{
		public static T_Z_FNEST singleton;


		public T_Z_FNEST():base(297)
		{

		}

		public override string ToString()
		{
			return string.Format("T_Z_FNEST");
		}

		static T_Z_FNEST()
		{
			singleton = new T_Z_FNEST();
		}

	}

	public class T_FCONCAT:Tag
	{
		public static T_FCONCAT singleton;


		public T_FCONCAT():base(298)
		{

		}

		public override string ToString()
		{
			return string.Format("T_FCONCAT");
		}

		static T_FCONCAT()
		{
			singleton = new T_FCONCAT();
		}

	}

	public class T_Z_FCONCAT:Tag
	{
		public static T_Z_FCONCAT singleton;


		public T_Z_FCONCAT():base(299)
		{

		}

		public override string ToString()
		{
			return string.Format("T_Z_FCONCAT");
		}

		static T_Z_FCONCAT()
		{
			singleton = new T_Z_FCONCAT();
		}

	}

	/// <summary>
	/// T_HOLD is 300, the first of four standalone markers up to T_ERROR at 303.
	/// </summary>
	public class T_HOLD:Tag
	{
		public static T_HOLD singleton;


		public T_HOLD():base(300)
		{

		}

		public override string ToString()
		{
			return string.Format("T_HOLD");
		}

		static T_HOLD()
		{
			singleton = new T_HOLD();
		}

	}

	/// <summary>
	/// T_NULL.singleton is an ordinary object reference, not C# null. A null check on a value
	/// holding it is false, so it has to be detected by its type or its number, 301.
	/// </summary>
	public class T_NULL:Tag
	{
		public static T_NULL singleton;


		public T_NULL():base(301)
		{

		}

		public override string ToString()
		{
			return string.Format("T_NULL");
		}

		static T_NULL()
		{
			singleton = new T_NULL();
		}

	}

	public class T_REALLY:Tag
	{
		public static T_REALLY singleton;


		public T_REALLY():base(302)
		{

		}

		public override string ToString()
		{
			return string.Format("T_REALLY");
		}

		static T_REALLY()
		{
			singleton = new T_REALLY();
		}

	}

	/// <summary>
	/// T_ERROR at 303 is a plain marker like the rest. Constructing it or reading its singleton
	/// raises no exception.
	/// </summary>
	public class T_ERROR:Tag
	{
		public static T_ERROR singleton;


		public T_ERROR():base(303)
		{

		}

		public override string ToString()
		{
			return string.Format("T_ERROR");
		}

		static T_ERROR()
		{
			singleton = new T_ERROR();
		}

	}

	/// <summary>
	/// T_MC_DISP_NUM at 304 opens five T_MC_ markers: DISP_NUM, DISP_SYM, ASSIGN, DEFINE and
	/// GLOBAL, ending at 308.
	/// </summary>
	public class T_MC_DISP_NUM:Tag
	{
		public static T_MC_DISP_NUM singleton;


		public T_MC_DISP_NUM():base(304)
		{

		}

		public override string ToString()
		{
			return string.Format("T_MC_DISP_NUM");
		}

		static T_MC_DISP_NUM()
		{
			singleton = new T_MC_DISP_NUM();
		}

	}

	public class T_MC_DISP_SYM:Tag
	{
		public static T_MC_DISP_SYM singleton;


		public T_MC_DISP_SYM():base(305)
		{

		}

		public override string ToString()
		{
			return string.Format("T_MC_DISP_SYM");
		}

		static T_MC_DISP_SYM()
		{
			singleton = new T_MC_DISP_SYM();
		}

	}

	public class T_MC_ASSIGN:Tag
	{
		public static T_MC_ASSIGN singleton;


		public T_MC_ASSIGN():base(306)
		{

		}

		public override string ToString()
		{
			return string.Format("T_MC_ASSIGN");
		}

		static T_MC_ASSIGN()
		{
			singleton = new T_MC_ASSIGN();
		}

	}

	public class T_MC_DEFINE:Tag
	{
		public static T_MC_DEFINE singleton;


		public T_MC_DEFINE():base(307)
		{

		}

		public override string ToString()
		{
			return string.Format("T_MC_DEFINE");
		}

		static T_MC_DEFINE()
		{
			singleton = new T_MC_DEFINE();
		}

	}

	public class T_MC_GLOBAL:Tag
	{
		public static T_MC_GLOBAL singleton;


		public T_MC_GLOBAL():base(308)
		{

		}

		public override string ToString()
		{
			return string.Format("T_MC_GLOBAL");
		}

		static T_MC_GLOBAL()
		{
			singleton = new T_MC_GLOBAL();
		}

	}

	/// <summary>
	/// T_HIDDEN at 309 begins the last standalone markers, which run to T_DIGITS at 315.
	/// </summary>
	public class T_HIDDEN:Tag
	{
		public static T_HIDDEN singleton;


		public T_HIDDEN():base(309)
		{

		}

		public override string ToString()
		{
			return string.Format("T_HIDDEN");
		}

		static T_HIDDEN()
		{
			singleton = new T_HIDDEN();
		}

	}

	public class T_AXIOM_RESULT:Tag
	{
		public static T_AXIOM_RESULT singleton;


		public T_AXIOM_RESULT():base(310)
		{

		}

		public override string ToString()
		{
			return string.Format("T_AXIOM_RESULT");
		}

		static T_AXIOM_RESULT()
		{
			singleton = new T_AXIOM_RESULT();
		}

	}

	public class T_CONVERT:Tag
	{
		public static T_CONVERT singleton;


		public T_CONVERT():base(311)
		{

		}

		public override string ToString()
		{
			return string.Format("T_CONVERT");
		}

		static T_CONVERT()
		{
			singleton = new T_CONVERT();
		}

	}

	public class T_PRIME_FACTOR:Tag
	{
		public static T_PRIME_FACTOR singleton;


		public T_PRIME_FACTOR():base(312)
		{

		}

		public override string ToString()
		{
			return string.Format("T_PRIME_FACTOR");
		}

		static T_PRIME_FACTOR()
		{
			singleton = new T_PRIME_FACTOR();
		}

	}

	/// <summary>
	/// T_SQUARE_MATRIX at 313 and T_RECTANGULAR_MATRIX at 314 are separate markers with adjacent
	/// numbers.
	/// </summary>
	public class T_SQUARE_MATRIX:Tag
	{
		public static T_SQUARE_MATRIX singleton;


		public T_SQUARE_MATRIX():base(313)
		{

		}

		public override string ToString()
		{
			return string.Format("T_SQUARE_MATRIX");
		}

		static T_SQUARE_MATRIX()
		{
			singleton = new T_SQUARE_MATRIX();
		}

	}

	public class T_RECTANGULAR_MATRIX:Tag
	{
		public static T_RECTANGULAR_MATRIX singleton;


		public T_RECTANGULAR_MATRIX():base(314)
		{

		}

		public override string ToString()
		{
			return string.Format("T_RECTANGULAR_MATRIX");
		}

		static T_RECTANGULAR_MATRIX()
		{
			singleton = new T_RECTANGULAR_MATRIX();
		}

	}

	/// <summary>
	/// T_DIGITS at 315 is the last class here with a singleton and a static constructor. Op takes
	/// the next number, 316.
	/// </summary>
	public class T_DIGITS:Tag
	{
		public static T_DIGITS singleton;


		public T_DIGITS():base(315)
		{

		}

		public override string ToString()
		{
			return string.Format("T_DIGITS");
		}

		static T_DIGITS()
		{
			singleton = new T_DIGITS();
		}

	}

	/// <summary>
	/// Op passes 316 to Tag. Unlike the markers it has no singleton or static constructor, because
	/// each instance carries its own payload, so two Op objects with equal payloads are still
	/// separate objects.
	/// </summary>
	public class Op:Tag
	{
		/// <summary>
		/// Field1 is a public, writable object field. It accepts any value, including null or a
		/// boxed value type, and can be changed after construction.
		/// </summary>
		public object Field1;

		public Op(object @as):base(316)
		{
			this.Field1=@as;
		}

		public override string ToString()
		{
			// The prefix "(Op ", Field1 and ")" are passed to DynamicType.MplConcat3 in that
			// order. Field1 goes in as the raw object, so any turning of it into text is left to
			// that call.
			return DynamicType.MplConcat3("(Op ",this.Field1,")");
		}

	}

	/// <summary>
	/// LexState does not derive from Tag and takes no number. It only holds three public, untyped,
	/// writable fields set once by the constructor.
	/// </summary>
	public class LexState
	{
		public object Field1;
		public object Field2;
		public object Field3;

		/// <summary>
		/// as and do are reserved keywords, so they need the @ escape. by is only a contextual
		/// keyword inside query expressions, so it is written plainly. The values go to Field1,
		/// Field2 and Field3 in parameter order.
		/// </summary>
		public LexState(object @as,object by,object @do)
		{
			this.Field1=@as;
			this.Field2=by;
			this.Field3=@do;
		}

		public override string ToString()
		{
			// Three MplConcat3 calls are nested. The innermost takes "(LexState ", Field1 and a
			// space. Its result is the first argument of the middle call with Field2 and a space,
			// and the outer call adds Field3 and ")". Reordering the calls changes the order of
			// the fields in the output.
			return DynamicType.MplConcat3(DynamicType.MplConcat3(DynamicType.MplConcat3("(LexState ",this.Field1," "),this.Field2," "),this.Field3,")");
		}

	}

	/// <summary>
	/// LexResult is a second plain holder, not a Tag, with two public untyped fields.
	/// </summary>
	public class LexResult
	{
		public object Field1;
		public object Field2;

		public LexResult(object @as,object by)
		{
			this.Field1=@as;
			this.Field2=by;
		}

		public override string ToString()
		{
			// Two nested MplConcat3 calls: the inner one joins "(LexResult ", Field1 and a space,
			// and the outer one adds Field2 and ")". This is the same layering as LexState with
			// one level fewer.
			return DynamicType.MplConcat3(DynamicType.MplConcat3("(LexResult ",this.Field1," "),this.Field2,")");
		}

	}

}
