/*
 * Turns one fixed page of an XPS package into an XDocument that can be compared with another. The
 * page XML is loaded, the page's images are optionally saved to an artifacts directory, and
 * XpsTransformer first strips unstable data and then reduces the tree. When saving is enabled, a
 * snapshot is written after each of those two stages. Per-document state (file name, artifacts
 * directory, current document number, URI-to-path maps) lives in the XpsDocHelper, which every
 * processor built from it shares, so image numbering and de-duplication carry across pages.
 * Instances come only from Create.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Xps.Packaging;
using System.Xml.Linq;
using Valbeza.IO;

namespace Valbeza.TestFramework
{
	/// <summary>
	///     Responsible for extracting the contents of a <see cref="IXpsFixedPageReader" />.
	///     Provides
	///     <list type="bullet">
	///         <item>fonts</item>
	///         <item>images</item>
	///     </list>
	///     This extraction is necessary to remove unstable aspects of the XPS contents,
	///     such as untracked persistent resource names and various optional elements
	/// </summary>
	public class XpsPageProcessor
	{
		private readonly IXpsFixedPageReader _xpsFixedPageReader;
		private readonly string _documentDir;
		private readonly string _artifactsFileCoreName;
		private readonly bool _canSaveFiles;
		private readonly XpsDocHelper _docHelper;

		private XpsPageProcessor(IXpsFixedPageReader xpsFixedPageReader, XpsDocHelper docHelper)
		{
			_xpsFixedPageReader = xpsFixedPageReader;
			_docHelper = docHelper;

			// Files are written only when the helper has both an artifacts directory and a file
			// name; otherwise the path fields stay null and every save step returns early.
			if (ArtifactsDir.IsNotEmpty() && FileName.IsNotEmpty())
			{
				// create output directory structure
				if (DebugTools.DevAssert(Directory.Exists(ArtifactsDir)).Failed)
				{
					Directory.CreateDirectory(ArtifactsDir);
				}

				_canSaveFiles = true;
				_documentDir = ArtifactsDir;
				var coreFilename = Path.GetFileNameWithoutExtension(FileName);
				// DocumentNum is read here, so the helper's CurrentDocNum must already be set for
				// this page's document. For example, "report.xps" in document 1, page 3 gives
				// "report_d1_p3", the prefix for all of this page's artifacts.
				_artifactsFileCoreName = string.Format("{0}_d{1}_p{2}", coreFilename, DocumentNum, PageNum);
			}
			else
			{
				_canSaveFiles = false;
				_documentDir = null;
				_artifactsFileCoreName = null;
			}
		}

		private int PageNum => _xpsFixedPageReader.PageNumber;
		private int DocumentNum => _docHelper.CurrentDocNum;
		private string FileName => _docHelper.FileName;
		private string ArtifactsDir => _docHelper.ArtifactsDir;
		private Dictionary<Uri, string> UriToFontName => _docHelper.UriToFontName;
		private Dictionary<Uri, string> UriToImagePath => _docHelper.UriToImagePath;

		internal static XpsPageProcessor Create(IXpsFixedPageReader xpsFixedPageReader, XpsDocHelper docHelper)
		{
			// Returns null unless both the page reader and the helper are non-null.
			if (!DebugTools.DevAssert(xpsFixedPageReader != null && docHelper != null).Passed)
			{
				return null;
			}

			return new XpsPageProcessor(xpsFixedPageReader, docHelper);
		}

		public XDocument ProcessPage()
		{
			var xDocument = XDocument.Load(_xpsFixedPageReader.XmlReader);

			XpsTransformer transformer = XpsTransformer.Create(xDocument);

			Dictionary<Uri, string> uriToFontName = null;

			// Images are extracted before the transform so that UriToImagePath already holds local
			// paths for this page's image URIs when the transformer uses it.
			if (_canSaveFiles)
			{
				ExtractImages();
			}

			transformer.RemoveAndUpdateUnstableData(_canSaveFiles, uriToFontName, UriToImagePath);
			// Both snapshots save the same mutated xDocument, so each one must be taken right
			// after its stage, before the next stage changes the tree.
			SaveReducedDocument(xDocument, "cleaned");
			transformer.ReduceXDocument();
			SaveReducedDocument(xDocument, "reduced");

			return xDocument;
		}

		private void SaveReducedDocument(XDocument xDocument, string reductionLevel)
		{
			if (!_canSaveFiles)
			{
				return;
			}

			var reducedPath = FormatReducedXmlPath(reductionLevel);
			xDocument.Save(reducedPath);
		}

		private string FormatReducedXmlPath(string reductionLevel)
		{
			// For example, the "cleaned" stage gives "<artifacts>/report_d1_p3_cleaned.xml".
			return string.Format("{0}/{1}_{2}.xml", _documentDir, _artifactsFileCoreName, reductionLevel);
		}

		private string FormatImageName(Uri imageUri, int imageCnt)
		{
			var imageExt = Path.GetExtension(imageUri.ToString());
			// An image URI ending in ".png" that is first in numbering gives
			// "report_d1_p3_i1.png".
			return string.Format("{0}_i{1}{2}", _artifactsFileCoreName, imageCnt, imageExt);
		}

		private void SaveImageTofile(string target, Stream imageStream)
		{
			// FileMode.Create overwrites an existing file of the same name from an earlier run.
			using (Stream fileStream = File.Open(Path.Combine(_documentDir, target), FileMode.Create))
			{
				StreamUtils.CopyStream(imageStream, fileStream);
			}
		}

		private void ExtractImages()
		{
			// Numbering continues from the shared map. If earlier pages recorded 2 images, the
			// next new one is i3. URIs already in the map are skipped, so an image reused across
			// pages is written once per helper.
			int imageCnt = UriToImagePath.Count + 1;
			foreach (var xpsImage in _xpsFixedPageReader.Images)
			{
				var imageUri = xpsImage.Uri;
				if (!UriToImagePath.ContainsKey(imageUri))
				{
					var imageName = FormatImageName(imageUri, imageCnt++);
					SaveImageTofile(imageName, xpsImage.GetStream());
					// The map stores a relative "./name" path rather than the full artifacts path.
					UriToImagePath.Add(imageUri, Path.Combine(".", imageName));
				}
			}
		}

		private string FormatFontName(Uri fontUri, int fontCnt)
		{
			var currentExtention = Path.GetExtension(fontUri.ToString());
			var fontExt = GetFontFileExtension(currentExtention);
			return string.Format("{0}_f{1}{2}", _artifactsFileCoreName, fontCnt, fontExt);
		}

		private static string GetFontFileExtension(string currentExtention)
		{
			string fontExt;

			// grab appropriate type information
			switch (currentExtention.ToLower())
			{
				case ".odttf":
					fontExt = ".TTF";
					break;

				case ".odttc":
					fontExt = ".TTC";
					break;

				default:
					DebugTools.FailAssertion("unknown font resource extension");
					fontExt = currentExtention;
					break;
			}

			return fontExt;
		}

		/// <summary>
		///     Copies out fonts from the XPS container into a directory and load it into memory
		///     by default, all these operations will be switched off.
		///     Can be relevant only when debugging the XPS reader to understand any issues with the
		///     systemFonts picked up reliably or not
		/// </summary>
		[Conditional("EXTRACT_FONTS_DEBUG")]
		private void ExtractFonts()
		{
			// expand fonts.. 
			foreach (var xpsFont in _xpsFixedPageReader.Fonts)
			{
				if (!UriToFontName.ContainsKey(xpsFont.Uri))
				{
					using (var targetStream = xpsFont.GetStream())
					{
						var tempPath = Path.Combine(_documentDir, FormatFontName(xpsFont.Uri, UriToFontName.Keys.Count));
						using (var fileStream = File.Open(tempPath, FileMode.Create, FileAccess.Write, FileShare.None))
						{
							if (xpsFont.IsObfuscated)
							{
								XpsFontResolver.CopyUnObfuscateStream(Path.GetFileNameWithoutExtension(xpsFont.Uri.ToString()),
									targetStream, fileStream);
							}
							else
							{
								StreamUtils.CopyStream(targetStream, fileStream);
							}
						}

						var fontFamily = XpsFontResolver.ReadFontFamilyName(tempPath);
						UriToFontName.Add(xpsFont.Uri, fontFamily);
					}
				}
			}
		}
	}
} // namespace Valbeza.TestFramework
