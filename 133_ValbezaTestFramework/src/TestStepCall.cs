/*
 * Defines the kinds of call a test step records, each of which serialises itself to one XML
 * element: a plain action, an assertion with expected and actual values, operator and result, an
 * embedded image, and an exception tied to an earlier call's expression. Expressions are written
 * as a child element through AddChild, and the other values as attributes.
 */
using System;
using System.Xml;
using Valbeza.Xml;

namespace Valbeza.TestFramework
{
  public class Action : ITestStepCall
  {
    private readonly string _expression;

    public Action(string expression)
    {
      _expression = expression;
    }

    public string Expression => _expression;

    public XmlElement ToXml(XmlDocument ownerDocument)
    {
      // ReSharper disable once AssignNullToNotNullAttribute
      var root = ownerDocument.CreateElement("call");

      root.AddChild("expression", _expression, true);

      return root;
    }
  }

  public class Assertion : ITestStepCall
  {
    private readonly string _expression;

    /// <summary>
    /// These fields are public and writable, so the values written by ToXml are whatever they hold
    /// at serialisation time.
    /// </summary>
    public string Expected;
    public string Actual;
    public string AssertionOperator;
    public bool Result;

    public string Expression => _expression;

    public Assertion(string expression, string expected, string actual, string assertionOperator, bool result)
    {
      _expression = expression;
      Expected = expected;
      Actual = actual;
      AssertionOperator = assertionOperator;
      Result = result;
    }

    public XmlElement ToXml(XmlDocument ownerDocument)
    {
      // ReSharper disable once AssignNullToNotNullAttribute
      var root = ownerDocument.CreateElement("assertion");

      root.AddAttribute("actual", Actual);
      root.AddAttribute("expected", Expected);
      root.AddAttribute("operator", AssertionOperator);
      // Uses the same shared pass and fail texts as steps and tests.
      root.AddAttribute("result", Result ? CustomerTest.PassedText : CustomerTest.FailedText);
      root.AddChild("expression", _expression, true);

      return root;
    }
  }

  internal class TestStepImage : ITestStepCall
  {
    private readonly string _encodedImage;

    public string EncodedImage => _encodedImage;

    public TestStepImage(string? encodedImage)
    {
      // The data-URI prefix lets the src attribute be used directly. A null image produces the
      // prefix with nothing after it.
      _encodedImage = $"data:image/png;base64,{encodedImage}";
    }

    public XmlElement ToXml(XmlDocument ownerDocument)
    {
      // ReSharper disable once AssignNullToNotNullAttribute
      var root = ownerDocument.CreateElement("img");

      root.AddAttribute("alt", "Embedded Image");
      root.AddAttribute("src", _encodedImage);

      return root;
    }
  }

  internal class TestStepCallException : ITestStepCall
  {
    private readonly string _expression;
    private readonly Exception CallException;

    public TestStepCallException(string expression, Exception? exception)
    {
      _expression = expression;
      CallException = exception!;
    }

    public XmlElement ToXml(XmlDocument ownerDocument)
    {
      // ReSharper disable once AssignNullToNotNullAttribute
      var root = ownerDocument.CreateElement("exception");

      // Only the outer exception's short type name is written, not the types of inner exceptions.
      root.AddAttribute("type", CallException.GetType().Name);

      var message = CallException.Message;
      // Walks the inner-exception chain and appends each message after a space, e.g. outer "A"
      // with inner "B", whose own inner is "C", gives "A B C".
      for (var exception = CallException; exception.InnerException != null; exception = exception.InnerException)
      {
        message += " " + exception.InnerException.Message;
      }

      root.AddAttribute("message", message);

      root.AddChild("expression", _expression, true);

      return root;
    }
  }
}
