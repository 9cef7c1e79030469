using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace Spirit.MruFiles;

/// <summary>
/// Converter to get the access key based on a MruFileItem.  The access key can be
/// used for alt + 1, for example, to open the first item in the list.
/// </summary>
public class MruAccessKeyConverter : IMultiValueConverter
{
  /// <summary>
  /// Only the first nine items get a numbered prefix, and the leading underscore makes the digit
  /// the access key. For example, index 0 becomes "_1. name" and index 9 gets no prefix.
  /// </summary>
  public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
  {
    var filename = (string)values[0];
    var index = (int)values[1];
    var displayedName = GetDisplayedName(filename);
    return index + 1 <= 9
      ? $"_{index + 1}. {displayedName}"
      : displayedName;
  }

  public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
  {
    throw new NotSupportedException();
  }

  private string GetDisplayedName(string fullPathAndFileName)
  {
    var fileName = Path.GetFileName(fullPathAndFileName);
    var name = fileName;
    // Names longer than 27 characters keep only their last 27 characters after an ellipsis, so the
    // extension stays visible.
    if (fileName.Length > 27)
      name = $"...{fileName[^27..]}";

    return name;
  }
}
