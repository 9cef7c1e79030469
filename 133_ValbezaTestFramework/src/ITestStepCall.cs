using System.Xml;

namespace Valbeza.TestFramework
{
    /// <summary>
    /// Interface for a Custom class combining a TestStepCall an instance of a method in
    /// some object and its input parameters, if any.
    /// Corresponds to a cell in the TestStepCall column in a NUnit Test sheet.
    /// </summary>
    public interface ITestStepCall
    {
        /// <summary>
        /// Each call writes its own element for the results report, owned by the given document.
        /// </summary>
        XmlElement ToXml(XmlDocument ownerDocument);
    }
}
