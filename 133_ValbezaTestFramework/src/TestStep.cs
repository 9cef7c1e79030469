/*
 * Holds one test step's description, pass flag and ordered list of calls; the last call is the one
 * currently being worked on. An action appended by the test is later replaced in place by an
 * assertion or exception record. Images are inserted just before the last call, so ToXml writes
 * the calls in that order under a "step" element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Valbeza.Xml;

namespace Valbeza.TestFramework
{
  public class TestStep : ITestStep
  {
    private readonly string _description; //description will always be the same for a test step
    private readonly IList<ITestStepCall> _calls;

    public string Description => _description;
    public IEnumerable<ITestStepCall> Calls => _calls;

    /// <summary>
    /// The getter returns null for an empty list. The setter replaces the last call instead of
    /// adding one and throws InvalidProgramException when there is none.
    /// </summary>
    public ITestStepCall? CurrentCall
    {
      // ReSharper disable once UnusedMember.Local
      get
      {
        if (_calls.Count == 0)
        {
          return null;
        }

        return _calls[_calls.Count - 1];
      }

      private set
      {
        if (_calls.Count == 0)
        {
          throw new InvalidProgramException("Please call AddCall before attempting to set CurrentCall");
        }

        _calls[_calls.Count - 1] = value!;
      }
    }

    public bool StepPassed { get => _stepPassed; set => _stepPassed = value; }
    private bool _stepPassed = true;

    public TestStep(string description)
    {
      _description = description;
      _calls = new List<ITestStepCall>();
    }

    public void AddCall(ITestStepCall call)
    {
      _calls.Add(call);
    }

    /// <summary>
    /// If the last call is an action, it becomes the assertion; otherwise the assertion is
    /// appended. The pass flag is combined with AND, so one false result keeps the step failed even
    /// when later assertions pass.
    /// </summary>
    public void ConvertCurrentActionToAssertion(string expression, string expected, string actual, string assertionOperator, bool result)
    {
      var assert = new Assertion(expression, expected, actual, assertionOperator, result);

      // ReSharper disable once SuspiciousTypeConversion.Global for unit testing
      if (CurrentCall is Action)
      {
        CurrentCall = assert;
      }
      else
      {
        AddCall(assert);
      }

      _stepPassed &= result;
    }

    /// <summary>
    /// The exception takes its text from the current action's or assertion's expression, or an
    /// empty string for other call kinds, and replaces the last call. On an empty list, nothing is
    /// recorded.
    /// </summary>
    public void SetExceptionInformation(Exception? exception)
    {
      var rawMessage = "";
      if (CurrentCall is Action action)
      {
        rawMessage = action.Expression;
      }
      else if (CurrentCall is Assertion assertion)
      {
        rawMessage = assertion.Expression;
      }

      if (_calls.Count > 0)
      {
        // ReSharper disable once ExpressionIsAlwaysNull
        var testStepCallException = new TestStepCallException(rawMessage, exception);
        // Convert to exception
        CurrentCall = testStepCallException;
      }
    }

    /// <summary>
    /// Looks at the call before the last one and returns it only if it is an action.
    /// </summary>
    public Action? GetPreviousAction()
    {
      if (_calls.Count < 2)
      {
        return null;
      }

      return _calls[_calls.Count - 2] as Action;
    }

    /// <summary>
    /// When calls exist, the image goes before the last one, e.g. [A, B] becomes [A, image, B].
    /// With no calls, it becomes the only one.
    /// </summary>
    public void SetImageForLastAction(string? encodedImage)
    {
      var imageStep = new TestStepImage(encodedImage);

      if (_calls.Count > 0)
      {
        _calls.Insert(_calls.Count - 1, imageStep);
      }
      else
      {
        AddCall(imageStep);
      }
    }

    public XmlElement ToXml(XmlDocument ownerDocument)
    {
      // ReSharper disable once AssignNullToNotNullAttribute
      var root = ownerDocument.CreateElement("step");

      root.AddAttribute("result", _stepPassed ? CustomerTest.PassedText : CustomerTest.FailedText);
      root.AddChild("description", Description, true);
      foreach (var call in _calls)
      {
        root.AppendChild(call.ToXml(ownerDocument));
      }

      return root;
    }
  }
}
