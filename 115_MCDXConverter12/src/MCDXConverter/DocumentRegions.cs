/*
 * Collects converted worksheet regions and writes a conversion log for them. AddRegion asks each
 * source region for its adapted form and appends it to AdaptedRegions, or lets an AreaRegion
 * insert its own adapted regions, and it records conversion failures as annotations on the source
 * region instead of throwing. AddRegionAsImage appends an image-based replacement instead.
 * PreSerializationProcessRegions is meant to run after all regions are added, and LogAnnotations
 * reports on the same list.
 */
namespace MCDXConverter
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.Xml;
  using Valbeza;
  using Valbeza.Controls.Core.Serialization;
  using Valbeza.Controls.RegionPersistentData;
  using Valbeza.PersistentDataObjects;

  internal partial class DocumentRegions
  {
    private readonly List<worksheetRegionType> _adaptedRegions;
    private readonly DataObjectHelper _dataObjectHelper;

    public DocumentRegions(DataObjectHelper dataObjectHelper)
    {
      _adaptedRegions = new List<worksheetRegionType>();
      _dataObjectHelper = dataObjectHelper;
    }

    public List<worksheetRegionType> AdaptedRegions
    {
      get { return _adaptedRegions; }
    }

    public void PreSerializationProcessRegions()
    {
      AdaptedRegions.TrimExcess();
      ConverterUtils.PreSerializationProcessRegions(AdaptedRegions, _dataObjectHelper, McdxConverterHelper.TemporaryFileCollector.RegionsImages);
      // This runs after the shared pre-serialization step, so graphical region ids are cleared
      // only once that step has finished with the list.
      ResetRegionsMc14RegionIds(AdaptedRegions.Cast<IRegionType>().ToList());
    }

    public void LogAnnotations(string destinationFileName, string sourcelFileName)
    {
      LogAnnotations(destinationFileName, sourcelFileName, AdaptedRegions.Cast<IRegionType>().ToList());
    }

    /// <summary>
    /// The log goes to McdxConverterHelper.TempLogFile; the two file names are only recorded as
    /// attributes. Any exception while writing is swallowed, so logging can never stop a
    /// conversion.
    /// </summary>
    public void LogAnnotations(string destinationFileName, string sourcelFileName, IList<IRegionType> adaptedRegions)
    {
      try
      {
        using (XmlTextWriter xmlWriter = new XmlTextWriter(McdxConverterHelper.TempLogFile, null))
        {
          xmlWriter.Formatting = Formatting.Indented;
          xmlWriter.WriteStartDocument();
          xmlWriter.WriteStartElement("ConversionLog");
          xmlWriter.WriteStartAttribute("Date");
          xmlWriter.WriteString(string.Format(CultureInfo.CurrentCulture, "{0}", DateTime.Now));
          xmlWriter.WriteEndAttribute();
          xmlWriter.WriteStartElement("WorksheetData");
          xmlWriter.WriteStartAttribute("SourceVersion");
          xmlWriter.WriteString(string.Format(CultureInfo.CurrentCulture, "{0}", string.Empty));
          xmlWriter.WriteEndAttribute();
          xmlWriter.WriteStartAttribute("Source");
          xmlWriter.WriteString(string.Format(CultureInfo.CurrentCulture, "{0}", sourcelFileName));
          xmlWriter.WriteEndAttribute();
          xmlWriter.WriteStartAttribute("Destination");
          xmlWriter.WriteString(string.Format(CultureInfo.CurrentCulture, "{0}", destinationFileName));
          xmlWriter.WriteEndAttribute();
          xmlWriter.WriteEndElement();
          xmlWriter.WriteStartElement("Worksheet");
          xmlWriter.WriteStartAttribute("SourceRegionCount");
          // The count comes from AdaptedRegionsCounter, and RegionIssues is filled by
          // LogRegionsAnnotations, both declared elsewhere in this partial class.
          xmlWriter.WriteString(string.Format(CultureInfo.CurrentCulture, "{0}", AdaptedRegionsCounter(adaptedRegions)));
          xmlWriter.WriteEndAttribute();
          xmlWriter.WriteStartElement("RegionIssues");
          LogRegionsAnnotations(xmlWriter, adaptedRegions);
          // These three calls close RegionIssues, Worksheet and ConversionLog, in that order.
          xmlWriter.WriteEndElement();
          xmlWriter.WriteEndElement();
          xmlWriter.WriteEndElement();
          xmlWriter.WriteEndDocument();
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Returns true only when something was appended or inserted. A non-area region whose adapted
    /// region is null gets false and no annotation. Both catch blocks cast the region to
    /// BaseRegion.
    /// </summary>
    public bool AddRegion(IRegion region)
    {
      bool regionAdded = false;
      try
      {
        var adaptedRegion = region.GetAdaptedRegion(_dataObjectHelper);
        if (adaptedRegion != null)
        {
          // If the adapted object is not a worksheetRegionType, the cast throws and the generic
          // catch adds UnknownError.
          AdaptedRegions.Add((worksheetRegionType)adaptedRegion);
          regionAdded = true;
        }
        else if (region is AreaRegion)
        {
          ((AreaRegion)region).InsertAdaptedAreaRegion(AdaptedRegions, _dataObjectHelper);
          regionAdded = true;
        }
      }
      catch (MC14ConversionLossException ex)
      {
        ((BaseRegion)region).AnnotationsCollection.AddRange(ex.Messages);
      }
      catch (Exception)
      {
        ((BaseRegion)region).AnnotationsCollection.Add(MC14ConversionAnnotationType.UnknownError.ToString());
      }

      return regionAdded;
    }

    /// <summary>
    /// Unlike AddRegion, this catches nothing, so exceptions reach the caller; it returns false
    /// only when the image adapter returns null.
    /// </summary>
    public bool AddRegionAsImage(IRegion region, string imagePath)
    {
      bool regionAdded = false;
      var adaptedRegion = region.GetAdaptedRegionAsImage(imagePath);
      if (adaptedRegion != null)
      {
        AdaptedRegions.Add((worksheetRegionType)adaptedRegion);
        regionAdded = true;
      }

      return regionAdded;
    }

    private static void ResetRegionsMc14RegionIds(IEnumerable<IRegionType> regions)
    {
      regions.Each(
        r =>
        {
          // Regions that do not implement IMathcad14GraphicalRegionType keep their ids unchanged.
          if (r is IMathcad14GraphicalRegionType)
          {
            ((IMathcad14GraphicalRegionType)r).Mc14RegionID = 0;
          }
        });
    }
  }
}
