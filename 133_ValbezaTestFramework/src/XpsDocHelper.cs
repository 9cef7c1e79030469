/*
 * Opens an XPS file read-only and walks its fixed documents and pages, handing each page to
 * XpsPageProcessor along with this helper. The helper carries the artifacts directory, the current
 * document number, and the font and image URI maps. Instances come only from Create, which returns
 * null when the document or its reader chain is missing. Dispose closes the package and nulls both
 * maps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Linq;
using JetBrains.Annotations;
using System.Windows.Xps.Packaging;

namespace Valbeza.TestFramework
{
  internal class XpsDocHelper : IDisposable
  {
    private readonly XpsDocument _xpsWrappedDoc;
    private string _fileName;
    private readonly string _artifactsDir;

    // Manage internal state related to font family names
    internal Dictionary<Uri, string> UriToFontName { get; private set; }

    // Manage internal state related to image source paths
    internal Dictionary<Uri, string> UriToImagePath { get; private set; }

    /// <summary>
    /// When the DevAssert check fails, the document is closed and the field nulled, which is the
    /// signal Create checks.
    /// </summary>
    private XpsDocHelper(string fileName, string artifactsDir)
    {
      _artifactsDir = artifactsDir;
      _fileName = fileName;
      UriToFontName = new Dictionary<Uri, string>();
      UriToImagePath = new Dictionary<Uri, string>();

      _xpsWrappedDoc = new XpsDocument(fileName, FileAccess.Read);
      if (DebugTools.DevAssert(_xpsWrappedDoc != null
                               && _xpsWrappedDoc.FixedDocumentSequenceReader != null
                               && _xpsWrappedDoc.FixedDocumentSequenceReader.FixedDocuments != null
        ).Failed)
      {
        _xpsWrappedDoc.Close();
        _xpsWrappedDoc = null!;
      }
    }

    /// <summary>
    /// Returns null rather than a helper without a document, so callers must check the result
    /// before use.
    /// </summary>
    public static XpsDocHelper? Create(string fileName, string artifactsDir)
    {
      var result = new XpsDocHelper(fileName, artifactsDir);
      if (result._xpsWrappedDoc == null)
      {
        return null;
      }
      return result;
    }

    /// <summary>
    /// Assumes a helper obtained from Create, whose document is never null.
    /// </summary>
    [NotNull]
    public XpsDocument Document => _xpsWrappedDoc!;

    internal string FileName { get => _fileName; set => _fileName = value; }

    public ReadOnlyCollection<IXpsFixedDocumentReader> FixedDocuments => Document.FixedDocumentSequenceReader.FixedDocuments;

    #region Methods

    public int CurrentDocNum { get; set; }

    internal string ArtifactsDir => _artifactsDir;

    /// <summary>
    /// Starts at startDoc and sets CurrentDocNum to each document's DocumentNumber before
    /// processing all of its pages from the first. This way the processor sees the number of the
    /// document it is in.
    /// </summary>
    public void CreateArtifactsForDocuments(ReadOnlyCollection<IXpsFixedDocumentReader> fixedDocsCollection, int startDoc)
    {
      for (var xpsDocNum = startDoc; xpsDocNum < fixedDocsCollection.Count; ++xpsDocNum)
      {
        CurrentDocNum = fixedDocsCollection[xpsDocNum].DocumentNumber;
        var xpsPages = fixedDocsCollection[xpsDocNum].FixedPages;
        CreateArtifactsForPages(xpsPages, 0);
      }
    }

    public void CreateArtifactsForPages(ReadOnlyCollection<IXpsFixedPageReader> xpsPages, int startPage)
    {
      for (var xpsPageNum = startPage; xpsPageNum < xpsPages.Count; ++xpsPageNum)
      {
        GetPageProcessedDocument(xpsPages[xpsPageNum]);
      }
    }

    /// <summary>
    /// Each call creates a new processor for the page. CreateArtifactsForPages discards the
    /// returned document.
    /// </summary>
    public XDocument GetPageProcessedDocument(IXpsFixedPageReader pageReader)
    {
      return XpsPageProcessor.Create(pageReader, this).ProcessPage();
    }

    #endregion Methods

    #region IDisposable Members

    /// <summary>
    /// The maps are set to null, so any later use of them after disposal fails.
    /// </summary>
    public void Dispose()
    {
      if (_xpsWrappedDoc != null)
      {
        _xpsWrappedDoc.Close();
      }

      UriToFontName = null!;
      UriToImagePath = null!;
    }

    #endregion IDisposable Members
  }
}
