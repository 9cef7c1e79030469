/*
 * Pairs a list of property names with the object that owns them; it counts as valid only when both
 * are non-null, and subclasses can replace either through protected setters.
 */
namespace Valbeza.Controls.Core
{
  internal class PropertiesChangeInfo<TSource> where TSource : class
  {
    public PropertiesChangeInfo(string[] propertyNames, TSource propertySource)
    {
      PropertyNames = propertyNames;
      PropertiesSource = propertySource;
    }
    public virtual bool IsValid()
    {
      return (PropertyNames != null && PropertiesSource != null);
    }

    public string[] PropertyNames
    {
      get; protected set;
    }
    public TSource PropertiesSource
    {
      get; protected set;
    }
  } // end of class PropertiesChangeInfo
}
