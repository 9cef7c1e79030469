using System.Collections.Generic;
using System.Xml;

namespace Valbeza.TestFramework
{
    /// <summary>
    /// Interface for a custom type we created called TestStep which is
    /// comparable to an IExpectedResult in an NUnit Test sheet.<br/>
    /// Each numbered step in the Xaml code Textboxes is one TestStep.  Each TestStep Object
    /// will contain one or more ITestStepCall objects that each list one action and one or more assertions.
    /// </summary>
    public interface ITestStep
    {
        /// <summary>
        /// Settable so a failed assertion can mark the whole step.
        /// </summary>
        bool StepPassed { get; set; }

        string Description { get; }

        IEnumerable<ITestStepCall> Calls { get; }

        /// <summary>
        /// The call that AddCall, assertion conversion and exception information act on.
        /// </summary>
        ITestStepCall CurrentCall { get; }

        void AddCall(ITestStepCall call);

        void ConvertCurrentActionToAssertion(string expression, string expected, string actual, string assertionOperator, bool result);

        /// <summary>
        /// Returns the Action added before the current one.
        /// </summary>
        Action GetPreviousAction();

        /// <summary>
        /// Image data passed as an encoded string.
        /// </summary>
        void SetImageForLastAction(string encodedImage);

        void SetExceptionInformation(System.Exception exception);

        XmlElement ToXml(XmlDocument ownerDocument);
    }
}
