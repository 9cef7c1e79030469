/*
 * Creates and reads the parts of a worksheet package through System.IO.Packaging. Writing starts
 * from GetPackageForWrite; each Add…Part call then goes through AddPartToPackage, which clears any
 * part at that fixed name before creating it, so adding the same kind twice leaves one part.
 * Reading finds parts by content type rather than by name, through GetSinglePartByContentType.
 * GetSourceStream follows a relationship of one part to the content of another. The class holds no
 * state, so the shared Instance can serve every caller.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;

namespace Valbeza.IO
{
    /// <summary>
    /// Reading and writing the parts of a worksheet package (an Open Packaging Conventions file).
    /// Each part kind has a fixed name and content type; parts are looked up by content type.
    /// </summary>
    public interface IPackageOperationsProvider
    {
        Package GetPackageForWrite(string path);

        PackagePart AddCoreMetadataPartToPackage(Package package);
        PackagePart GetCoreMetadataPartFromPackage(Package package);

        PackagePart AddMainPartToPackage(Package package);
        PackagePart GetMainPartFromPackage(Package package);

        PackagePart AddHeaderPartToPackage(Package package);
        PackagePart AddFooterPartToPackage(Package package);
        PackagePart AddHeadersContainerPartToPackage(Package package);
        PackagePart AddFootersContainerPartToPackage(Package package);

        /// <summary>
        /// Creates the part, replacing a part of the same name.
        /// </summary>
        PackagePart AddPartToPackage(Package package, string partUri, string contentType);

        /// <summary>
        /// The one part of that content type, or null when there is none.
        /// </summary>
        PackagePart GetSinglePartByContentType(Package package, string contentType);

        void DeletePartFromPackage(Package package, string partUri);
    }

    public class PackageOperationsProvider : IPackageOperationsProvider
    {
        /// <summary>
        /// Each worksheet part type below is this prefix plus its kind, such as "worksheet+xml" for
        /// MainType; only the core metadata type is built without it.
        /// </summary>
        private const string ContentTypePrefix = "application/vnd.openxmlformats-officedocument.mathprocessingml.mathcad.";

        public const string CoreMetadataUri = "/docProps/core.xml";
        public const string CoreMetadataType = "application/vnd.openxmlformats-package.core-properties+xml";
        public const string MainUri = "/mathcad/worksheet.xml";
        public const string MainType = ContentTypePrefix + "worksheet+xml";
        public const string HeaderUri = "/mathcad/header.xml";
        public const string HeaderType = ContentTypePrefix + "header+xml";
        public const string FooterUri = "/mathcad/footer.xml";
        public const string FooterType = ContentTypePrefix + "footer+xml";
        public const string HeadersContainerUri = "/mathcad/headers.xml";
        public const string HeadersContainerType = ContentTypePrefix + "headers+xml";
        public const string FootersContainerUri = "/mathcad/footers.xml";
        public const string FootersContainerType = ContentTypePrefix + "footers+xml";

        /// <summary>
        /// The provider keeps no fields, so one shared instance is enough.
        /// </summary>
        public static readonly PackageOperationsProvider Instance = new PackageOperationsProvider();

        /// <summary>
        /// Opens the file for reading while other programs may still read, write or delete it.
        /// </summary>
        public static FileStream OpenFileStreamForReadWithFullShare(string path)
        {
            // FileShare.Delete lets another program rename or delete the file while this stream
            // stays open; the call still fails when the file is missing, since the mode is Open.
            return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        }

        /// <summary>
        /// The content of the part that the relationship <paramref name="itemIdRef"/> of
        /// <paramref name="part"/> points to; null when there is no such relationship or part.
        /// </summary>
        public static Stream GetSourceStream(PackagePart part, string itemIdRef)
        {
            if (part == null || string.IsNullOrEmpty(itemIdRef) || !part.RelationshipExists(itemIdRef))
            {
                return null;
            }
            var relationship = part.GetRelationship(itemIdRef);
            // The target is resolved against the source part's address: a target "header.xml" on
            // the part "/mathcad/worksheet.xml" gives "/mathcad/header.xml".
            var targetUri = PackUriHelper.ResolvePartUri(part.Uri, relationship.TargetUri);
            // A relationship can name a part that is not in the package, so existence is checked
            // before opening; the stream is read-only and the caller must dispose it.
            return part.Package.PartExists(targetUri) ? part.Package.GetPart(targetUri).GetStream(FileMode.Open, FileAccess.Read) : null;
        }

        public Package GetPackageForWrite(string path)
        {
            // FileMode.Create truncates an existing file, so whatever was at the path is lost as
            // soon as the package opens.
            return Package.Open(path, FileMode.Create, FileAccess.ReadWrite);
        }

        public PackagePart AddCoreMetadataPartToPackage(Package package) => AddPartToPackage(package, CoreMetadataUri, CoreMetadataType);

        public PackagePart GetCoreMetadataPartFromPackage(Package package) => GetSinglePartByContentType(package, CoreMetadataType);

        public PackagePart AddMainPartToPackage(Package package) => AddPartToPackage(package, MainUri, MainType);

        public PackagePart GetMainPartFromPackage(Package package) => GetSinglePartByContentType(package, MainType);

        public PackagePart AddHeaderPartToPackage(Package package) => AddPartToPackage(package, HeaderUri, HeaderType);

        public PackagePart AddFooterPartToPackage(Package package) => AddPartToPackage(package, FooterUri, FooterType);

        public PackagePart AddHeadersContainerPartToPackage(Package package) => AddPartToPackage(package, HeadersContainerUri, HeadersContainerType);

        public PackagePart AddFootersContainerPartToPackage(Package package) => AddPartToPackage(package, FootersContainerUri, FootersContainerType);

        public PackagePart AddPartToPackage(Package package, string partUri, string contentType)
        {
            // Deleting first matters because CreatePart throws when a part of that name already
            // exists.
            DeletePartFromPackage(package, partUri);
            return package.CreatePart(ToPartUri(partUri), contentType, CompressionOption.Normal);
        }

        public PackagePart GetSinglePartByContentType(Package package, string contentType)
        {
            // SingleOrDefault gives null when no part matches but throws when two or more parts
            // share the content type.
            return package.GetParts().SingleOrDefault(part => part.ContentType == contentType);
        }

        public void DeletePartFromPackage(Package package, string partUri)
        {
            var uri = ToPartUri(partUri);
            // An absent name is skipped rather than deleted, so AddPartToPackage can call this on
            // a fresh package.
            if (package.PartExists(uri))
            {
                package.DeletePart(uri);
            }
        }

        private static Uri ToPartUri(string partUri)
        {
            // The names used here are relative paths starting with "/", which the Uri constructor
            // accepts as relative and CreatePartUri turns into a part URI.
            return PackUriHelper.CreatePartUri(new Uri(partUri, UriKind.Relative));
        }
    }
}
