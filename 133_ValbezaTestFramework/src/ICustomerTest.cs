using System.Collections.Generic;
using System.Xml;
using System.Windows.Xps;

namespace Valbeza.TestFramework
{
    /// <summary>
    /// Interface for any type such as our CustomerTest class,
    /// or any other special class that implements this interface
    /// to hold data for an Automated WorksheetConverter Test.
    /// </summary>
    public interface ICustomerTest
    {
        /// <summary>
        /// Raised with an assertion's result and an int.
        /// </summary>
        event System.Action<bool, int> AssertionEvent;

        /// <summary>
        /// Raised for a parsed assertion with its result, three strings and an int.
        /// </summary>
        event System.Action<bool, string, string, string, int> ParsedAssertionEvent;

        event System.Action<bool> MeasuringTimeChanged;

        /// <summary>
        /// Handler supplies an image as a string.
        /// </summary>
        event System.Func<string> RequestImageDelegate;

        /// <summary>
        /// Raised with a message when the test exits.
        /// </summary>
        event System.Action<string> ExitTestEvent;

        /// <summary>
        /// Raised with a message text and a flag.
        /// </summary>
        event System.Action<string, bool> DisplayMessageEvent;

        event System.Action<string> TestFailed;

        /// <summary>
        /// Result of successfully doing an Assert, but updated after every Assert.
        /// </summary>
        bool TestPassed { get; }

        /// <summary>
        /// File name of test, displayed as main identifier on website.  
        /// Alternatively, we are using the Alias attribute
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Display Title for test.
        /// </summary>
        string Title { get; }

        /// <summary>Current status of test.</summary>
        Status? Status { get; }

        /// <summary>Gets the test steps.</summary>
        IEnumerable<ITestStep> TestSteps { get; }

        /// <summary>Alias to identify this unit test.</summary>
        string Alias { get; set; }

        /// <summary>When this is set to true we need to error abort the unit test if a result was unintentionally injured.</summary>
        bool AbortIfInjured { set; }

        /// <summary>Additional attributes for the
        /// WorkResultsConverter_ExecutionResults element
        /// </summary>
        /// <remarks>
        /// Currently used attributes:<br/>
        /// * errorAborted=1
        /// </remarks>
        IDictionary<string, string> Attributes { get; }

        /// <summary>
        /// Adds another ITestStepCall to the current ITestStep.<br/>
        /// Note: This is only meant for functionality in xml reports.
        /// </summary>
        void AddCall(ITestStepCall call);

        /// <summary>
        /// If the xaml/Workstation's output differs from the expected output, convert
        /// the last previously added Action to an Assertion.
        /// </summary>
        /// <param name="expression">Expression such as Value of Control</param>
        /// <param name="expected">Expected value</param>
        /// <param name="actual">Actual value</param>
        /// <param name="assertionOperator">Assertion operator to be used (==, !=, &gt;, &lt;)</param>
        /// <param name="result">True if the assert passed, false otherwise</param>
        void ConvertCurrentActionToAssertion(string expression, string expected, string actual, string assertionOperator, bool result);

        /// <summary>
        /// Adds display text to a new or existing Action, typically for informational purposes.
        /// </summary>
        /// <param name="text">Display text to be added.</param>
        void AddDisplayText(string text);

        /// <summary>
        /// Returns xml element for results file.
        /// </summary>
        /// <param name="ownerDocument">Xml Document owner.</param>
        /// <returns>Returns xml element for results file.</returns>
        XmlNode ToXml(XmlDocument ownerDocument);

        /// <summary>
        /// If an exception was thrown in the Xaml or Workstation's code, convert the Last
        /// previously added Action to a Line Exception.
        /// </summary>
        /// <param name="exception">Exception to be converted to LineException InnerText.</param>
        void ConvertCurrentActionToException(System.Exception exception);

        /// <summary>
        /// When an Assertion does not pass, set the Test as failed.
        /// </summary>
        void SetCurrentStepToFailed();

        /// <summary>
        /// Start stopwatch timer to measure test execution time.
        /// </summary>
        void StartTimer();

        /// <summary>
        /// Stop stopwatch timer to measure test execution time.
        /// </summary>
        void StopTimer();

        /// <summary>
        /// If an unknown command was found while reading the openScript file, 
        /// Add attribute to Current Step to denote this and highlight it
        /// on the website.
        /// </summary>
        /// <param name="command">Unknown Command</param>
        void UnknownCommandCalled(string command);

        /// <summary>
        /// Error exit the unit test to stop any further execution.
        /// Probably due to report within another progam or unexpected event.
        /// </summary>
        /// 
        /// <param name="message">Error message to be included in Results file and web displays</param>
        void AbortTest(string message);

        /// <summary>
        /// Delegate for requesting the instance of API under test from Designer's Test Executioner.
        /// </summary>
        event System.Func<object> RequestApiUnderTest;
    }
}
