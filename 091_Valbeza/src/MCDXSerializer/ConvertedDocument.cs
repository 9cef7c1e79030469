/*
 * Carries a converted worksheet to EngineeringDocument for writing: a flag for scriptable
 * controls, calculation and presentation settings, the main region list, and the default and
 * first-page header and footer region lists.
 */
using System.Collections.Generic;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace MCDXSerializer
{
   public struct ConvertedDocument
   {
      public bool IsDocumentWithScriptableControls { get; set; }
      public calculation CalculationSettings { get; set; }
      public presentation PresentationSettings { get; set; }

      public List<worksheetRegionType> Regions { get; set; }
      public List<headerFooterRegionType> HeaderRegions { get; set; }
      public List<headerFooterRegionType> FooterRegions { get; set; }
      public List<headerFooterRegionType> FirstPageHeaderRegions { get; set; }
      public List<headerFooterRegionType> FirstPageFooterRegions { get; set; }
   }
}
