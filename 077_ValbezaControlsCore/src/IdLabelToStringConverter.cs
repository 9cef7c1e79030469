using System;
using System.Globalization;
using System.Windows.Data;
namespace Valbeza.Controls.Core{/// <summary>
/// Converts between an IdLabels enum and its respective string 
/// </summary>
public class IdLabelToStringConverter:IValueConverter{/// <summary>
/// Converts an IdLabels enum to a string readable in XAML
/// </summary>
/// <param name="value">Value.</param>
/// <param name="noneNotNull">True if the NONE option is not null</param>
public static string Convert(object value,bool?noneNotNull)
{
// A null value gives null rather than a string.
if(value==null){return null;}
// None becomes null unless noneNotNull is true. A null flag counts as false.
if(value.Equals(IdLabels.None))
{if(!noneNotNull.GetValueOrDefault()){return null;}
//Even if noneNotNull is true, the string for "None" in EE is "*"
return "*";}
//return the value as string exactly as it is except all upper case
return value.ToString().ToUpperInvariant();}
/// <summary>
/// Converts an IdLabels enum to a string readable in XAML
/// Implementation of IValueConverter.Convert
/// </summary>
/// <param name="value">Value.</param>
/// <param name="targetType">Target type.</param>
/// <param name="noneNotNull">True if the NONE option is not null</param>
/// <param name="culture">Culture.</param>
public object Convert(object value,Type targetType,object noneNotNull,CultureInfo culture)
{return Convert(value,(bool?)noneNotNull);}
/// <summary>
/// Converts an string to an IdLabels enum
/// </summary>
/// <param name="value">Value.</param>
/// <param name="noneNotNull">True if the NONE option is not null</param>
public static IdLabels?ConvertBack(string value,bool?noneNotNull=true)
{if(value==null)
{
// A converter whose ConvertBack method can't
// convert the value returns null rather
// than an arbitrary value.
return null;}
// Matching ignores case, so "Unit" and "UNIT" both give IdLabels.Unit. Output of Convert
// round-trips: Variable becomes "VARIABLE", which becomes Variable again.
switch(value.ToUpperInvariant())
{case"VARIABLE":
return IdLabels.Variable;
case"CONSTANT":
return IdLabels.Constant;
case"FUNCTION":
return IdLabels.Function;
case"UNIT":
return IdLabels.Unit;
case"SYSTEM":
return IdLabels.System;
case"KEYWORD":
return IdLabels.Keyword;
case"CHART":
return IdLabels.Chart;
case"NONE":
case"*":
if(noneNotNull.GetValueOrDefault())
{return IdLabels.None;}
// "NONE" or "*" without noneNotNull set falls through to null, just like unrecognised text.
break;}
return null;}
/// <summary>
/// Converts a string to an IdLabels enum
/// Implementation of IValueConverter.ConvertBack
/// </summary>
/// <param name="value">Value.</param>
/// <param name="targetType">Target type.</param>
/// <param name="noneNotNull">True if the NONE option is not null</param>
/// <param name="culture">Culture.</param>
public object ConvertBack(object value,Type targetType,object noneNotNull,CultureInfo culture)
{return ConvertBack((string)value,(bool?)noneNotNull);}}}
