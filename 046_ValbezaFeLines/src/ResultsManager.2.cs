using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using Valbeza.TestFramework;
using Valbeza.IO;

namespace Valbeza.FeLines
{
	/// <summary>
	/// This class generates results files.
	/// </summary>
	public class ResultsManager : IResultsManager
	{
		/// <summary>
		/// Name of the source of our result files.
		/// </summary>
		public const string FeLinesSourceName = "FeLines";

		private readonly IResultsXmlGenerator _resultsXmlGenerator; // created during construction
		private readonly IFileOperationsProvider _fileOpsProvider; // created during construction
		private XmlDocument _resultsDoc; // created in CreateResultsDoc
		private string _outputFileName; // set in CreateResultsDoc

		/// <summary>
		/// Constructor for unit testing
		/// </summary>
		/// <param name="generator">Results xml generator</param>
		/// <param name="provider">File operations provider</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ResultsManager(IResultsXmlGenerator generator, IFileOperationsProvider provider)
		{
			_resultsXmlGenerator = generator;
			_fileOpsProvider = provider;
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		public ResultsManager()
		{
			_resultsXmlGenerator = new ResultsXmlGenerator();
			_fileOpsProvider = new FileOperationsProvider();
		}

		/// <summary>
		/// Creates the results document.
		/// </summary>
		/// <param name="title">The title of the suite being tested.</param>
		/// <param name="outputFileName">The file the results go into.</param>
		/// <param name="appendResult">True if appending to existing file</param>
		public void CreateResultsDoc(string title, string outputFileName, bool appendResult = false)
		{
			_outputFileName = outputFileName;
			// The extension check is case-sensitive, so "out.XML" becomes "out.XML.xml".
			if (!_outputFileName.EndsWith(".xml"))
			{
				_outputFileName += ".xml";
			}

			if (appendResult)
			{
				// When appending, an existing document is loaded; if it cannot be loaded a new one
				// is created below.
				_resultsDoc = _resultsXmlGenerator.LoadResultsXmlDocument(_outputFileName);
			}
			// A document from an earlier call is kept, so later calls on the same manager keep
			// using it and its start time.
			if (_resultsDoc == null)
			{
				_resultsDoc = _resultsXmlGenerator.CreateResultsXmlDocument(title,
					_outputFileName, FeLinesSourceName);
				_resultsXmlGenerator.SetStartTime(_resultsDoc, DateTime.Now);
			}
		}

		/// <summary>
		/// Adds the test results to the results document.
		/// </summary>
		/// <param name="test">The test to add.</param>
		public void AddTestResults(ICustomerTest test)
		{
			// CreateResultsDoc must be called first, or the document is null.
			_resultsXmlGenerator.GenerateTestResults(_resultsDoc, test);
		}

		/// <summary>
		/// Writes the test results to the results file.
		/// </summary>
		public void WriteResults()
		{
			// The end time is set on every write, so writing again updates it.
			_resultsXmlGenerator.SetEndTime(_resultsDoc, DateTime.Now);
			string dir = Path.GetDirectoryName(_outputFileName);
			if (!string.IsNullOrEmpty(dir) && !_fileOpsProvider.DirectoryExists(dir))
			{
				_fileOpsProvider.CreateDirectory(dir);
			}
			using (TextWriter writer = _fileOpsProvider.GetFileWriter(_outputFileName))
			{
				_resultsDoc.Save(writer);
			}
		}
	}
}
