/*
 * Records the UnsupportedComponent conversion annotation as soon as an instance is constructed,
 * and adds no members beyond its BaseRegion base.
 */
using System.Runtime.InteropServices;

namespace MCDXConverter7
{
 [GuidAttribute("AE00F50A-3DFA-4683-84F1-9E3655B42916"), ComVisible(false)]
 public class UnsupportedComponent : BaseRegion, IUnsupportedComponent
 {
  public UnsupportedComponent(string regionData) : base(regionData)
  {
   AnnotationsCollection.Add(Valbeza.PersistentDataObjects.MC14ConversionAnnotationType.UnsupportedComponent.ToString());
  }
 }
}
