/*
 * Writes a ConvertedDocument into a new package file. SavePackage builds the package in a
 * temporary file and adds, in order, core metadata, the worksheet body with its header and footer
 * parts, the metadata model, a copy of the old file, application properties, calculation and
 * presentation settings and result data. It then copies the temporary file over the target path.
 * Header and footer regions go into a single plain part, or into one container part holding
 * default and first-page regions when first-page regions exist. An exception inside the outer try
 * makes SavePackage return false rather than propagate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Serialization;
using Valbeza.Core.Serialization;
using Valbeza.IO;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Xml;
using MCDXSerializer;
using PackageSerializable = Valbeza.Controls.Serialization.PackageSerializable;

namespace Valbeza.Controls
{	
	public class EngineeringDocument
	{
		#region -- Fields --
      private IMetadataModel _metadataModel;
      /// <summary>
      /// ConvertedDocument is a struct, so this field holds a copy made in the constructor, but its
      /// lists are still the same list objects the caller holds.
      /// </summary>
      private ConvertedDocument _convertedDocument;

      /// <summary>
      /// Created with ?? on first access, so SavePackage serializes a fresh MetadataModel unless
      /// this instance already made one.
      /// </summary>
      private IMetadataModel MetadataModel
      {
         get { 
            return _metadataModel ?? (_metadataModel = new MetadataModel()); 
         }
      }

      /// <summary>
      /// Every part added by this class goes through this shared instance, read anew on each
      /// access.
      /// </summary>
      public IPackageOperationsProvider PackageOpsProvider
      {
         get
         {
            return PackageOperationsProvider.Instance;
         }
      }

      public EngineeringDocument( ConvertedDocument convertedDocument)
      {
         _convertedDocument = convertedDocument;
      }
      #endregion

      /// <summary>
      /// Returns true only when the package was written, closed and copied over newFileName,
      /// replacing an existing file. oldFileName is embedded in the package only if that file
      /// exists.
      /// </summary>
      public bool SavePackage( string newFileName, string oldFileName)
      {
         var res = false;
         try
         {
            // GetTempFileName creates an empty file and returns its path. The package is built
            // there, so newFileName is touched only after writing has finished.
            var tempPath = Path.GetTempFileName();
            // The using block disposes the package before the copy at the end, so the temporary
            // file on disk is complete when it is copied.
            using (var package = PackageOpsProvider.GetPackageForWrite(tempPath))
            {
               // Add core metadata
               var metadataPart = PackageOpsProvider.AddCoreMetadataPartToPackage(package);

               // Initialize the serialization helper
               var helper = new SerializationHelper();
               // The helper is initialized before any serializer uses it. The same helper is later
               // given to the application properties serializer.
               helper.InitializeForWrite(ProductInfo.Constants.ConverterProductName);

               // Serialize worksheet
               SerializeWorkshet(package, helper);

               // Serialize metadata
               using (var stream = metadataPart.GetStream(FileMode.Create))
               {
                  // Disposing the writer flushes and closes the metadata part stream while the
                  // package is still open.
                  using (var writer = new StreamWriter(stream))
                  {
                     new SpiritMetadataSerializer().Serialize(MetadataModel, writer);
                  }
               }
               //Serialize the old worksheet for non compatibility mode
               AddOriginalWorskheetInPackage(oldFileName, package);

               // Serialize application properties
               PackageSerializable.GetApplicationPropertiesSerializer(PackageOpsProvider, helper).Write(package);

               // Serialize calculation settings
               PackageSerializable.GetCalculationSettingsSerializable(PackageOpsProvider, _convertedDocument.CalculationSettings).Write(package);

               // Serialize presentation settings
               PackageSerializable.GetPresentationSettingsSerializable(PackageOpsProvider, _convertedDocument.PresentationSettings).Write(package);

               // Serialize results
               new ResultDataSerializer(PackageOpsProvider).Write(package, true);
            }
            // An IOException from the copy or the delete leaves res false. If the copy succeeds
            // but the delete throws, newFileName is already written, but the method still returns
            // false.
            try
            {
               File.Copy(tempPath, newFileName, true);
               File.Delete(tempPath);
               res = true;
            }
            catch (IOException)
            {
            }
         }
         catch (Exception)
         {
         }
         finally
         {
            // Runs on success and on failure, after ResultDataSerializer has written into the
            // package or after an earlier step threw.
            ResultDataSerializer.ClearResults();
         }
         return res;
      }


      /// <summary>
      /// The main part is always written, even with no regions, because serializeIfEmpty is true.
      /// Headers and footers follow, and each may add no part at all.
      /// </summary>
      private void SerializeWorkshet( Package package, SerializationHelper helper)
		{
         // Serialize main document region
         var addPart = new DelegateFunction0<PackagePart>(() => PackageOpsProvider.AddMainPartToPackage(package));
			//serialize worksheet
	      var regions = _convertedDocument.Regions.CollectAsList<IRegionType, IRegionType>(item => item);
			var regionCollectionSerializer = new worksheetRegionCollectionSerializer();
	      regionCollectionSerializer.RegionCollection.convertedfromSpecified = true;
	      // Under XmlSerializer's Specified pattern, convertedfrom is written only because
	      // convertedfromSpecified was set to true just above.
	      regionCollectionSerializer.RegionCollection.convertedfrom = applicationVersionType.Item13;
	      // Item1 marks a document with scriptable controls, otherwise Item0.
	      regionCollectionSerializer.RegionCollection.msgId = _convertedDocument.IsDocumentWithScriptableControls 
				? worksheetMessageIdType.Item1 : worksheetMessageIdType.Item0;
			SerializeWorksheetSection(addPart, regions, regionCollectionSerializer, helper, true);

			SerializeHeadersContainer(package, helper);

	      SerializeFootersContainer(package, helper);
		}

	   /// <summary>
	   /// Picks one of three outcomes. With no default and no first-page headers, nothing is
	   /// written. With default headers only, a plain header part is written. With first-page
	   /// headers, a container is written. For example, HeaderRegions null and two first-page
	   /// headers give a container with an empty default array and two first-page regions.
	   /// </summary>
	   private void SerializeHeadersContainer( Package package, ISerializationHelper helper)
	   {
			var defaultHeaders = _convertedDocument.HeaderRegions;
			var firstPageHeaders = _convertedDocument.FirstPageHeaderRegions;
			// Only a null check, so an empty default list still reaches the plain-part branch.
			// There SerializeWorksheetSection returns without adding a part.
			bool defaultHeadersAreNotEmpty = defaultHeaders != null ;
			bool firstPageHeadersAreNotEmpty = firstPageHeaders != null && firstPageHeaders.Count > 0;
			if (!defaultHeadersAreNotEmpty && !firstPageHeadersAreNotEmpty)
		   {
			   return;
			}

			// No first-page headers: the default headers go to a plain header part, skipped when
			// empty since serializeIfEmpty is false.
			if (!firstPageHeadersAreNotEmpty)
		   {

				var addPart = new DelegateFunction0<PackagePart>(() => PackageOpsProvider.AddHeaderPartToPackage(package));

				var regions = _convertedDocument.HeaderRegions.CollectAsList<IRegionType, IRegionType>(item => item);
				var regionCollectionSerializer = new headerRegionCollectionSerializer();
				regionCollectionSerializer.RegionCollection.convertedfromSpecified = true;
		      regionCollectionSerializer.RegionCollection.convertedfrom = applicationVersionType.Item13;
				SerializeWorksheetSection(addPart, regions, regionCollectionSerializer, helper, false);
			}
			else
			{
				// Both sections are always filled in this branch. A null or empty list becomes a
				// zero-length array, never null.
				var containerSerializer = new headersContainerRegionCollectionSerializer();
				// initialize container and its regions
				containerSerializer.ContainerWrapper.Container.header = new headerFooterRegions
				{
					convertedfromSpecified = true,
					convertedfrom = applicationVersionType.Item13,
					regions = defaultHeaders != null && defaultHeaders.Count > 0 ? defaultHeaders.ToArray() :  new headerFooterRegionType[0]
				};
				containerSerializer.ContainerWrapper.Container.firstPageHeader = new headerFooterRegions
				{
					convertedfromSpecified = true, 
					convertedfrom = applicationVersionType.Item13,
					regions = firstPageHeaders != null && firstPageHeaders.Count > 0 ? firstPageHeaders.ToArray() :  new headerFooterRegionType[0]
				};
				// initialize serialization strategy
				var strategy = new McdxConvertorSerializationStrategy.HeadersContainerSerializationStrategy(containerSerializer);			
				// Unlike the delegate path, the container part is added as soon as this branch
				// runs.
				var containerPart = PackageOpsProvider.AddHeadersContainerPartToPackage(package);

				new McdxSerializer(containerPart, strategy, helper, containerSerializer).Serialize(containerPart);
			}
		}

      /// <summary>
      /// Mirrors SerializeHeadersContainer using the footer lists, footer serializers and footer
      /// part methods.
      /// </summary>
      private void SerializeFootersContainer(Package package, ISerializationHelper helper)
      {
			var defaultFooters = _convertedDocument.FooterRegions;
			var firstPageFooters = _convertedDocument.FirstPageFooterRegions;
			// Null check only, as for headers: an empty default footer list leads to the
			// plain-part branch, which then writes nothing.
			bool defaultFootersAreNotEmpty = defaultFooters != null;
			bool firstPageFootersAreNotEmpty = firstPageFooters != null && firstPageFooters.Count > 0;
			if (!defaultFootersAreNotEmpty && !firstPageFootersAreNotEmpty)
			{
				return;
			}
		
		   if (!firstPageFootersAreNotEmpty)
		   {
			   var addPart = new DelegateFunction0<PackagePart>(() => PackageOpsProvider.AddFooterPartToPackage(package));

			   var regions = _convertedDocument.FooterRegions.CollectAsList<IRegionType, IRegionType>(item => item);
			   var regionCollectionSerializer = new footerRegionCollectionSerializer();
			   regionCollectionSerializer.RegionCollection.convertedfromSpecified = true;
		      regionCollectionSerializer.RegionCollection.convertedfrom = applicationVersionType.Item13;
			   SerializeWorksheetSection(addPart, regions, regionCollectionSerializer, helper, false);
		   }
		   else
		   {
			   var containerSerializer = new footersContainerRegionCollectionSerializer();
			   // initialize container and its regions
			   containerSerializer.ContainerWrapper.Container.footer = new headerFooterRegions
			   {
				   convertedfromSpecified = true,
				   convertedfrom = applicationVersionType.Item13,
				   regions = defaultFooters != null && defaultFooters.Count > 0 ? defaultFooters.ToArray() : new headerFooterRegionType[0]
				};
			   containerSerializer.ContainerWrapper.Container.firstPageFooter = new headerFooterRegions
			   {
				   convertedfromSpecified = true,
				   convertedfrom = applicationVersionType.Item13,
				   regions = firstPageFooters != null && firstPageFooters.Count > 0 ? firstPageFooters.ToArray() : new headerFooterRegionType[0]
			   };
			   // initialize serialization strategy
			   var strategy = new McdxConvertorSerializationStrategy.FootersContainerSerializationStrategy(containerSerializer);
			   var containerPart = PackageOpsProvider.AddFootersContainerPartToPackage(package);

			   new McdxSerializer(containerPart, strategy, helper, containerSerializer).Serialize(containerPart);
		   }
	   }

		/// <summary>
		/// Writes regions into one new part. It returns early without adding a part only when
		/// regions are null or empty and serializeIfEmpty is false. With serializeIfEmpty true, the
		/// part is added even for null regions, and the strategy receives them unchanged.
		/// </summary>
		private static void SerializeWorksheetSection( DelegateFunction0<PackagePart> addPart, IList<IRegionType> regions, IRegionCollectionSerializer regionCollectionSerializer, ISerializationHelper helper, bool serializeIfEmpty)
		{
			if ((regions == null || regions.Count == 0) && !serializeIfEmpty)
			{
				return; 
			}	

			// The part is created only after the empty check, so skipped headers and footers leave
			// no empty part in the package.
			var part = addPart();
			var strategy = new McdxConvertorSerializationStrategy(regions);
			new McdxSerializer(part, strategy, helper, regionCollectionSerializer).Serialize(part);
		}
      
      /// <summary>
      /// Stores the original file under /originalWorksheet/. For example, "My Sheet.xmcd" is
      /// escaped to "My%20Sheet.xmcd", giving the part /originalWorksheet/My%20Sheet.xmcd. A
      /// missing file adds nothing, and any exception is caught here, so SavePackage continues.
      /// </summary>
      private static void AddOriginalWorskheetInPackage(string originalFileName, Package package)
      {
         if (File.Exists(originalFileName))
         {
            try
            {
               var escapedFileName = Uri.EscapeDataString(Path.GetFileName(originalFileName));
               var partUri = new Uri("/originalWorksheet/" + escapedFileName, UriKind.Relative);
               partUri = PackUriHelper.CreatePartUri(partUri);
               // Package.CreatePart throws if the URI already exists, so an existing part with
               // this name is removed first.
               if (package.PartExists(partUri))
               {
                  package.DeletePart(partUri);
               }
               var newPackagePart = package.CreatePart(partUri, string.Empty);

               // The callback receives a temporary path from the helper. It deletes any file
               // already there, then copies the original to it, overwriting.
               SerializationHelperUtils.SaveToPartUsingTemporaryFile(tempOriginalFileNameCopy =>
               {
                  SerializationHelperUtils.TryDeleteTemporaryFile(tempOriginalFileNameCopy);
                  File.Copy(originalFileName, tempOriginalFileNameCopy, true);
               }, newPackagePart, originalFileName);
            }
            catch (Exception)
            {
            }
         }
      }
	}
}
