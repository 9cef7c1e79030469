/*
 * Supplies the region lists that McdxSerializer writes, as ISerializationStrategy implementations.
 * The outer class hands back the list it was constructed with. The two nested classes read default
 * and first-page regions out of a header or footer container serializer when asked, and join them
 * into one list. None of them writes anything in the regions epilog.
 */
using System.Collections.Generic;
using System.Xml;
using Valbeza.Controls.Core.Serialization;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls
{
   /// <summary>
   /// Used by SerializeWorksheetSection for the main worksheet part and for plain header and footer
   /// parts.
   /// </summary>
   internal class McdxConvertorSerializationStrategy : ISerializationStrategy
   {
      private readonly IList<IRegionType> _regions; 

      public McdxConvertorSerializationStrategy(IList<IRegionType> regions)
      {
         _regions = regions;
      }
      

      public void SerializeRegionsEpilog(XmlDocument xmlDocument)
      {
      }

      /// <summary>
      /// Returns the stored list instance itself, which may be null, and ignores the provider.
      /// </summary>
      public IList<IRegionType> GetRegions(IS11NProvider s11NProvider)
      {
         return _regions;
      }

      /// <summary>
      /// Holds the container serializer rather than a copy of its regions, so GetRegions sees
      /// whatever the container holds when it is called.
      /// </summary>
      internal class HeadersContainerSerializationStrategy : ISerializationStrategy
      {  
         private readonly headersContainerRegionCollectionSerializer _containerSerializer;

         public HeadersContainerSerializationStrategy(headersContainerRegionCollectionSerializer containerSerializer)
         {
            _containerSerializer = containerSerializer;
         }

         public void SerializeRegionsEpilog(XmlDocument xmlDocument)
         {
         }

         public IList<IRegionType> GetRegions(IS11NProvider s11NProvider)
         {
            // Default headers come first, then first-page headers. For example, two default and
            // one first-page region give three entries in that order. Any missing wrapper,
            // container or section is skipped, so the result is at worst an empty list, never
            // null.
            var result = new List<IRegionType>();
            // combine all collected regions into single list
            if (_containerSerializer.ContainerWrapper?.Container?.header?.regions != null)
            {
               result.AddRange(_containerSerializer.ContainerWrapper.Container.header.regions);
            }
            if (_containerSerializer.ContainerWrapper?.Container?.firstPageHeader?.regions != null)
            {
               result.AddRange(_containerSerializer.ContainerWrapper.Container.firstPageHeader.regions);
            }
            return result;
         }
      }

      internal class FootersContainerSerializationStrategy : ISerializationStrategy
      {
         private readonly footersContainerRegionCollectionSerializer _containerSerializer;

         public FootersContainerSerializationStrategy(footersContainerRegionCollectionSerializer containerSerializer)
         {
            _containerSerializer = containerSerializer;
         }

         public void SerializeRegionsEpilog(XmlDocument xmlDocument)
         {
         }

         public IList<IRegionType> GetRegions(IS11NProvider s11NProvider)
         {
            // Same joining as for headers: default footers first, then first-page footers, with
            // missing sections skipped and an empty list as the least result.
            var result = new List<IRegionType>();
            // combine all collected regions into single list
            if (_containerSerializer.ContainerWrapper?.Container?.footer?.regions != null)
            {
               result.AddRange(_containerSerializer.ContainerWrapper.Container.footer.regions);
            }
            if (_containerSerializer.ContainerWrapper?.Container?.firstPageFooter?.regions != null)
            {
               result.AddRange(_containerSerializer.ContainerWrapper.Container.firstPageFooter.regions);
            }
            return result;
         }
      }
   }
}
