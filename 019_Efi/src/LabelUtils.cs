/*
 * Converts label names to and from two escaped text forms and exposes label and symbolic settings.
 * The Mupad pair doubles each underscore and later collapses the pair. The Axiom pair puts "!"
 * before each underscore and later drops the "!". The remaining members format a LabelSet with a
 * chosen separator, or read flags from RuntimeOptions and a settable delegate.
 */
using System;
using Mpl.Run;
using Lorrevex;
using System.Runtime.InteropServices;
using System.Text;
using Efi;
using utl_mgd;

namespace Efi
{
public struct LabelUtils
{
/// <summary>
/// GetNumericLabels returns null until this delegate is assigned.
/// </summary>
public static labels_delegate s_engine_labels_delegate;


// Convert strings to be safe for translating to Mupad
public static string MangleLabeledForMupad( string s)
{
  StringBuilder result = new StringBuilder();
  int length;
  length = s.Length;
  {
    int index = 0;
    if ((0  <  length)) do 
      {
        char i = s[index];
        if (i != '_')
          result.Append(i);
        else result.Append("__");
        index = (index + 1);
      } while ((index  <  length));
  }
    return(result.ToString());
}

public static string UnmangleLabeledFromMupad( string mangled)
{
  StringBuilder result = new StringBuilder();
  int length;
  length = mangled.Length;
  {
    int index = 0;
    if ((0 < length)) { 
      do 
      {
        result.Append(mangled[index]);
        // Each underscore is kept once and the character after it is skipped, turning "a__b" back
        // into "a_b".
        if ((mangled[index] == '_'))
	{
          // skip the duplicated underscore; the counter
          // may sometimes go over the total length
	  index = (index + 1);
	}
        index = (index + 1);
      } while ((index < length));
    }
  }
  return(result.ToString());
}

public static string MangleLabeledForAxiom( string s)
{
  StringBuilder result = new StringBuilder();
  int length;
  length = s.Length;
  {
    int index = 0;
    if ((0  <  length)) do 
      {
        char i = s[index];
        if (i != '_')
          result.Append(i);
        else result.Append("!_");
        index = (index + 1);
      } while ((index  <  length));
  }
    return(result.ToString());
}

public static string UnmangleLabeledFromAxiom( string mangled)
{
  StringBuilder result = new StringBuilder();
  int length;
  length = mangled.Length;
  {
    int index = 0;
    if ((0  <  length)) do 
      {
        // A "!" is dropped and the character after it is copied as is, turning "a!_b" back into
        // "a_b".
        if ((mangled[index] == '!'))
          index = (index + 1);
        result.Append(mangled[index]);
        index = (index + 1);
      } while ((index  <  length));
  }
    return(result.ToString());
}

public static string XmlLabelsAttributeValue( LabelSet labels)
{
  StringBuilder sb = new StringBuilder();
  labels.EmitLabels(sb,' ');
  return(sb.ToString());
}

public static string RLLabelsValue( LabelSet labels)
{
  StringBuilder sb = new StringBuilder();
  labels.EmitLabels(sb,',');
  return(sb.ToString());
}
 
 [return:MarshalAs( UnmanagedType.U1)]
public static bool  IsUnitSymbol( string s)
{
  // A leading "mc_" is removed before the unit system is asked.
  return(RuntimeOptions.the_unit_system.IsUnitSymbol(s.StartsWith("mc_")? s.Substring(3):s));
}

// used a lot of places via scalarize/unscalarize
[return:MarshalAs( UnmanagedType.U1)]
public static bool  HasLabel(string label, LabelSet labels)
{
return(labels.Labels().Contains(label));
}

public static  LabelSet GetNumericLabels( string name)
{
  return s_engine_labels_delegate == null ? null : s_engine_labels_delegate(name);
}

public static int GetLabelsInSymbolics(int c)
{
int result;

 // The argument c is not read; the flag is returned as 1 or 0, as in the two getters below.
 result =  RuntimeOptions.labels_in_symbolics? 1:0;
return(result);
}

public static int GetUnitsInSymbolics(int c)
{
int result;

 result =  RuntimeOptions.units_in_symbolics ? 1:0;
return(result);
}

public static int GetConstantsInSymbolics(int c) 
{
int result;

  result =  RuntimeOptions.constants_in_symbolics ? 1:0;
return(result);
}
} // end class


} // ~namespace Efi
