/*
 * Declares the steps for a customer test's XML results document: creating it from a title, file
 * name and source, loading it, setting start and end times, and filling it with results.
 */
using System;
using System.Xml;

namespace Valbeza.TestFramework
{
    public interface IResultsXmlGenerator
    {
        void GenerateTestResults(XmlDocument document, ICustomerTest customerTest);

        XmlDocument CreateResultsXmlDocument(string title, string fileName, string source);

        void SetStartTime(XmlDocument doc, DateTime startTime);

        void SetEndTime(XmlDocument doc, DateTime endTime);

        XmlDocument LoadResultsXmlDocument(string fileName);
    }
}
