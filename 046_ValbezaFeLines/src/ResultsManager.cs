/*
 * Builds one XML results document per run and saves it. CreateResultsDoc must come first, because
 * it sets the file name and document that AddTestResults and WriteResults use. The start and end
 * times are taken from DateTime.Now at creation and at write.
 */
using System;
using System.Xml;
using System.IO;
using System.ComponentModel;
using Valbeza.TestFramework;
using Valbeza.IO;

namespace Valbeza.FeLines
{
    public class ResultsManager : IResultsManager
    {
        private readonly IResultsXmlGenerator _resultsXmlGenerator;

        private readonly IFileOperationsProvider _fileOpsProvider;
        
        private XmlDocument _resultsDoc;

        private string _outputFileName;

        public const string FeLinesSourceName = "FeLines";

        /// <summary>
        /// Takes the generator and file provider from the caller instead of creating them, and is
        /// hidden from editor completion.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ResultsManager(IResultsXmlGenerator generator, IFileOperationsProvider provider)
        {
            _resultsXmlGenerator = generator;
            _fileOpsProvider = provider;
        }

        public ResultsManager()
        {
            _resultsXmlGenerator = new ResultsXmlGenerator();
            _fileOpsProvider = new FileOperationsProvider();
        }

        public void CreateResultsDoc(string title, string outputFileName)
        {
            _outputFileName = outputFileName;

            // The check is case-sensitive, so "run" becomes "run.xml" while "run.XML" becomes
            // "run.XML.xml". A null name throws here.
            if (!_outputFileName.EndsWith(".xml"))
            {
                _outputFileName += ".xml";
            }

            _resultsDoc = _resultsXmlGenerator.CreateResultsXmlDocument(title, _outputFileName, FeLinesSourceName);

            _resultsXmlGenerator.SetStartTime(_resultsDoc, DateTime.Now);
        }

        public void AddTestResults(ICustomerTest test)
        {
            _resultsXmlGenerator.GenerateTestResults(_resultsDoc, test);
        }
        
        public void WriteResults()
        {
            _resultsXmlGenerator.SetEndTime(_resultsDoc, DateTime.Now);

            string directory = Path.GetDirectoryName(_outputFileName);

            // A bare file name has an empty directory, so it is written to the current directory
            // with nothing created.
            if (!string.IsNullOrEmpty(directory) && !_fileOpsProvider.DirectoryExists(directory))
            {
                _fileOpsProvider.CreateDirectory(directory);
            }

            using (TextWriter writer = _fileOpsProvider.GetFileWriter(_outputFileName))
            {
                _resultsDoc.Save(writer);
            }
        }
    }
}
