/*
 * Decides structural equality of two LINQ to XML elements. Null equals only null. Attributes are
 * compared after sorting by name, using the attribute comparer. Child elements are compared the
 * same way after sorting, recursing with this comparer, so nested trees are checked at every
 * level.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Valbeza.TestFramework
{
  internal class XElementEqualityComparer : EqualityComparer<XElement>
  {
    public override bool Equals(XElement? left, XElement? right)
    {
      if (ReferenceEquals(left, null))
      {
        return ReferenceEquals(right, null);
      }

      if (ReferenceEquals(right, null))
      {
        return false;
      }

      // Sorting by name makes order irrelevant: <a x='1' y='2'/> equals <a y='2' x='1'/>.
      // SequenceEqual also requires both sides to have the same number of attributes and children.
      if (left.Attributes().OrderBy(attr => attr.Name.ToString()).SequenceEqual(right.Attributes().OrderBy(attr => attr.Name.ToString()),
                                                                       new XAttributeEqualityComparer())
          &&
          left.Elements().OrderBy(elem => elem.Name.ToString())
              .SequenceEqual(right.Elements().OrderBy(elem => elem.Name.ToString()), this))
      {
        return true;
      }
      return false;
    }

    // If Equals() returns true for a pair of objects,
    // then GetHashCode() must return the same value for these objects.
    public override int GetHashCode(XElement? obj)
    {
      if (ReferenceEquals(obj, null))
      {
        return base.GetHashCode();
      }

      return obj.GetHashCode();
    }
  }
}
