/*
 * Writes Boolean values as lowercase "true" or "false", the XML boolean literals, instead of the
 * base converter's capitalized text; all other conversions go to BooleanConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Valbeza.Controls.Core
{
  public class XmlBooleanConverter : BooleanConverter
  {
    public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
    {
      Object returnValue;

      if ((destinationType == typeof(String)) && (value != null) && (value is Boolean))
      {
        returnValue = (Boolean)value ? "true" : "false";
      }
      else
      {
        returnValue = base.ConvertTo(context, culture, value, destinationType);
      }
      return returnValue;
    }
  } // end of class XmlBooleanConverter
}
