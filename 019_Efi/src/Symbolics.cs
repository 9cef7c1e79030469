using System;
using Mpl.Run;
using Lorrevex;
using Microsoft.Win32;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Efi;

namespace Efi
{

public struct Symbolics {

public static string s_regkey_productname = @"HKEY_LOCAL_MACHINE\Software\Vallanex\MapleSim";


/// <summary>
/// Wraps expr as op_mult(expr, product of mc_ unit terms), divided by the magnitude when it is not
/// 1; dimensionless or polymorphic signatures return expr unchanged.
/// </summary>
public static string unitMonomial(string expr, string signature) {
    Lorrevex.Type.Product sig_prod = Lorrevex.Type.Parse(signature).GetDimensionTypeProduct();
    if (sig_prod != null && !sig_prod.IsDimensionless && !sig_prod.IsPolymorphic) {
      StringBuilder result = new StringBuilder();
      result.Append(String.Format("op_mult({0}, ", expr));
      Units units = RuntimeOptions.the_unit_system.Simplify(sig_prod);
      // Zero-exponent powers are dropped so they emit no mc_ term; the kept powers also define the
      // magnitude below.
      ArrayList powers = new ArrayList();
      {
        int power_index = 0;
        Units.Power[] all_powers = units.Powers;
        if ((0  <   all_powers.Length)) do 
          {
            if (all_powers[power_index].Exponent.Numerator != 0)
              powers.Add(all_powers[power_index]);
            power_index = (power_index + 1);
            all_powers = units.Powers;
          } while ((power_index  <   all_powers.Length));
      }
      Units.Power[] powers_a = new Units.Power[powers.Count];
      powers.CopyTo(powers_a);
      Units non_unit_powers = new Units(powers_a);
      // op_div must open here, before the unit terms, because the magnitude is appended as its
      // second argument after they close.
      if ((non_unit_powers.Magnitude != 1)) {
        result.Append("op_div(");
      }
      int numpowers = powers_a.Length;
      {
        int term_index = 0;
        if ((0  <   numpowers)) do 
          {
            Units.Power i_1 = powers_a[term_index];
            // Every term but the last opens an op_mult, giving a right-nested chain: three terms
            // give op_mult(a,op_mult(b,c)), then two closing brackets.
            if ((term_index  <  (numpowers - 1))) {
              result.Append("op_mult(");
            }
            int denominator = i_1.Exponent.Denominator;
            // A fractional exponent such as 1/2 is written as op_power(mc_X, op_div(1, 2)) so the
            // back end keeps it exact.
            if (denominator  !=  1) {
              result.Append(String.Format("op_power(mc_{0}, op_div({1}, {2}))", i_1.Base.Symbol, (i_1.Exponent.Numerator), denominator));
            }
            else {
              int numerator = i_1.Exponent.Numerator;
              if (numerator  !=  1) {
                result.Append(String.Format("op_power(mc_{0}, {1})", i_1.Base.Symbol, numerator));
              }
              else {
                result.Append(String.Format("mc_{0}", i_1.Base.Symbol));
              }
            }
            if ((term_index  <  (numpowers - 1))) {
              result.Append(",");
            }
            term_index = (term_index + 1);
          } while ((term_index  <   numpowers));
      }
      {
        int open_products = (numpowers - 1);
        if ((0  <  open_products)) {
          int remaining = open_products;
          do {
            result.Append(")");
            remaining = (remaining + -1);
          } while (remaining > 0);
        }
      }
      double mag = non_unit_powers.Magnitude;
      if ((mag != 1)) {
        result.Append(String.Format(System.Globalization.CultureInfo.InvariantCulture, ", {0})", mag));
      }
      result.Append(")");
      return result.ToString();
    }
    else { // not nice simple unit monomial: do nothing
      return expr;
    }
}

[ return:MarshalAs( UnmanagedType.U1)]
public static bool  is_number( string s)
{
  // True when s is made only of digits, '.', '+', '-' and 'e', so loose strings like "e" or "+-"
  // count as numbers; an empty string is also true.
  return (( s.Trim(string.Intern("0123456789.+-e").ToCharArray()).Length > 0)==false);
}

[ return:MarshalAs( UnmanagedType.U1)]
public static bool  to_bool( string s)
{
  // A numeric string is true only if it holds a nonzero digit, so "0.0" and "-0" are false;
  // non-numeric input raises an error.
  bool is_num=(( s.Trim(string.Intern("0123456789.+-e").ToCharArray()).Length > 0)==false);
  if(is_num)
    return(s.IndexOfAny(string.Intern("123456789").ToCharArray())<0?false:true);

  AppException.Raise("must be scalar",0xFFFFFFFF);
return false;
}

public static int using_labels_in_symbolics(int n)
{
  return (RuntimeOptions.labels_in_symbolics ? 1 : 0);
}

// Strings containing non-ASCII characters are converted to "hex_" followed by the hex of their UTF-8 bytes
public static string _mangle_hex( string s)
{ 
  byte[] buffer = System.Text.Encoding.UTF8.GetBytes(s);
  for (int i = 0; i < buffer.Length; ++i)
  {
    if (buffer[i] > 127)
    {
           return string.Concat("hex_", ManagedUtilities.HexConverter.ToHex(buffer));
    }
  }

  return s;
}

public static string _unmangle_hex( string s)
{ 
  // Inverse of _mangle_hex; an ASCII name that happens to begin with "hex_" is also decoded.
  if (s.StartsWith("hex_")) {
    return System.Text.Encoding.UTF8.GetString(ManagedUtilities.HexConverter.FromHex(s.Substring(4)));
  }
  return s;
}

// Remove "_unit_" if present at end of name. 
public static string translator_unmangle( string s) 
{ 
  if (s.EndsWith("_unit_"))
  {
    s = s.Substring(0,s.Length-6);
  }
  return s;
}

public static string _mupad_escape( string s)
{
  StringBuilder result = new StringBuilder();
  int i = 0;
  if ((0 < s.Length))
  {
    do
    {
      int c = s[i];
      // Backslash and double quote get a backslash so the result can sit inside a quoted string.
      if (c == '\\' || c == '\"')
        result.Append('\\');
      result.Append((char)c);
      i = (i + 1);
    } while ((i < s.Length));
  }
  return result.ToString();
}

// counts digits in string
public static int float_prec( string s)
{
  int precision = 0;
  {
    int index = 0;
    if ((0 < s.Length)) {
        do 
        {
          if (char.IsDigit(s, index))
            precision = (precision + 1);
          index = (index + 1);
        } while ((index < s.Length));
    }
  }
  return precision;
}

// used for Matrix Size checking.
// Makes sure that Matrix m is large enough to handle size r rows X c columns.
// If so, returns m unmodified.  Otherwise, a new matrix is created, the old
// one is copied into the new one, the rest of which is filled in with default
// values.
// NOTE: This will never shrink the result
public static MatVal _sym_ensure_size( MatVal m, int r, int c, object _default)
{
  int rows = 0;
  int cols = 0;
  
  rows = m.Rows;
  cols = m.Cols;

  if (r <= rows && c <= cols)
      return m;
    else
      return _sym_realloc(m,r,c,_default);
}

// used for Matrix Size checking.
// Always copies into a new matrix of at least r rows X c columns (the result is
// never smaller than m).  Cells beyond the old matrix are filled in with _default.
public static MatVal _sym_realloc( MatVal m, int r, int c, object _default)
{
  int rows = 0;
  int cols = 0;
  int row = 0;
  int col = 0;
  long row_long = 0;
  object temp = null;
  MatVal result = null;
  
  rows = m.Rows;
  cols = m.Cols;

  // Taking the maximum keeps every old cell even when r or c is smaller than m.
  r = Math.Max(r,rows);
  c = Math.Max(c,cols);

  result = new MatVal(r,c);

  row = 0;
  if ((0  <  r)) {
     long old_rows = rows;
    row_long = 0L;
    do 
    {
      col = 0;
      if ((0  <  c)) {
          do 
          {
            // Only cells inside both the old row and old column ranges are copied; all others get
            // _default.
            if ((row_long  <  old_rows) && (col  <   cols))
              temp = m.GetAt(row, col);
            else temp = _default;
            result.SetAt(row,col,temp);
            col = (col + 1);
          } while ((col  <  c));
      }
      row = (row + 1);
      row_long = (row_long + 1);
    } while ((row  <  r));
  }
  
  return result;
}

public static MatVal _sym_new_matrix(int r , int c) { // used from legacy_style_matrix
    return new MatVal(r, c);
}

public static object _dbg(object o) { // useful diagnostic function (during development / debugging)
    Console.WriteLine(o.ToString());
    return o;
}

// Reads a flag value under the product key; a missing value gives dflt.
public static int bool_from_registry(string name, int dflt)
{
  object value = Registry.GetValue(s_regkey_productname, name, null);
  if (value == null)
    return dflt;
  return Convert.ToInt32(value) != 0 ? 1 : 0;
}

public static bool GetMangleUnitsForMupad(int n)
{
  return RuntimeOptions.units_in_symbolics;
}

// The worksheet constants that the symbolic back ends know by name (pi, e, gamma, Catalan,
// infinity), given with or without the mc_ prefix and hex-mangled or not.
public static bool IsSymbolicConstant(string s)
{
  string name = _unmangle_hex(s);
  if (name.StartsWith("mc_"))
    name = name.Substring(3);
  return name == "\u03C0" || name == "e" || name == "\u03B3" || name == "Catalan" || name == "\u221E";
}

// The format (DorroNia's Axiom or MuPad) in which symbolic text is written and read back. The
// evaluator that WeldeMex builds sets it; set returns the format it sets, get ignores its argument.
static object s_symbolic_format;

public static object get_symbolic_format(object ignored)
{
  return s_symbolic_format;
}

public static object set_symbolic_format(object format)
{
  s_symbolic_format = format;
  return format;
}

// The text of a worksheet value in the symbolic syntax that the parser reads back: real numbers as
// they are, complex ones with the imaginary unit I, matrices as matrix([[row], ...]), strings quoted.
public static string to_symbolic_string(object value)
{
  NumVal num = value as NumVal;
  if (num != null) {
    string re = num.Data.rp.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
    if (num.Data.ip == 0)
      return re;
    string im = num.Data.ip.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
    return num.Data.rp == 0 ? String.Format("({0}*I)", im) : String.Format("({0}+({1})*I)", re, im);
  }
  MatVal m = value as MatVal;
  if (m != null) {
    StringBuilder result = new StringBuilder("matrix([");
    for (int row = 0; row < m.Rows; row++) {
      result.Append(row == 0 ? "[" : ",[");
      for (int col = 0; col < m.Cols; col++) {
        if (col > 0)
          result.Append(",");
        result.Append(to_symbolic_string(m.GetAt(row, col)));
      }
      result.Append("]");
    }
    return result.Append("])").ToString();
  }
  StrVal str = value as StrVal;
  if (str != null)
    value = str.m_string;
  if (value is string)
    return "\"" + _mupad_escape((string)value) + "\"";
  return value.ToString();
}

// Threads whose symbolic evaluation is to stop (depman's Aborter requests it before it aborts the
// thread): an evaluation asked for on such a thread raises instead of going to the engine.
static readonly HashSet<int> s_interrupt_requests = new HashSet<int>();

public static void RequestInterrupt(int threadId)
{
  lock (s_interrupt_requests) { s_interrupt_requests.Add(threadId); }
}

public static void UnRequestInterrupt(int threadId)
{
  lock (s_interrupt_requests) { s_interrupt_requests.Remove(threadId); }
}

static string symbolic_eval(string engine, string input)
{
  lock (s_interrupt_requests) {
    if (s_interrupt_requests.Contains(System.Threading.Thread.CurrentThread.ManagedThreadId))
      AppException.Raise("interrupted");
  }
  return SymbolicEngines.Kernel.Evaluate(engine, input);
}

// Evaluates symbolic text in the MuPAD or Axiom engine and returns the engine's output text.
public static string mc_mupad_eval(object input)
{
  return symbolic_eval("mupad", (string)input);
}

public static string mc_axiom_eval(object input)
{
  return symbolic_eval("axiom", (string)input);
}

}; //  Symbolics

} // ~namespace Efi
