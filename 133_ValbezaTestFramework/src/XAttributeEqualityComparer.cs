using System.Collections.Generic;
using System.Xml.Linq;
using Valbeza.Wpf;

namespace Valbeza.TestFramework
{
  internal class XAttributeEqualityComparer : EqualityComparer<XAttribute>
  {
    public override bool Equals(XAttribute? left, XAttribute? right)
    {
      if (ReferenceEquals(left, null))
      {
        return ReferenceEquals(right, null);
      }

      if (ReferenceEquals(right, null))
      {
        return false;
      }

      var converter = StringToDoubleCollectionConverter.Instance;

      return left.Name == right.Name &&
             (left.Value == right.Value || PointExtension.Epsilon.Compare(converter.Convert(left.Value), converter.Convert(right.Value)) == 0);
    }

    // If Equals() returns true for a pair of objects,
    // then GetHashCode() must return the same value for these objects.
    public override int GetHashCode(XAttribute? obj)
    {
      if (ReferenceEquals(obj, null))
      {
        return base.GetHashCode();
      }

      return obj.GetHashCode();
    }
  }
}
