/*
 * Records one customer test run as an ordered list of steps, each holding calls such as actions,
 * assertions, images and exceptions. Step-level operations always act on the last step, which is
 * created on demand. Outcomes go to the host through events: assertions, displayed messages,
 * failures, exit requests and image or API requests. Title, status and the aborted flag live in
 * the shared Attributes dictionary. StartTimer and StopTimer record the ticks, and ToXml turns
 * everything into a single "test" element.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Xml;
using Valbeza.Xml;

namespace Valbeza.TestFramework
{
  public class CustomerTest : ICustomerTest
  {
    /// <summary>
    /// The line number of the currently executing line of the test script.
    /// </summary>
    private int _currentLineNumber;

    /// <summary>
    /// Every step-level operation goes through this getter. Calls made before any DescribeStep
    /// therefore land in a step with an empty description that is created here; after that, the
    /// most recently added step is the target.
    /// </summary>
    private ITestStep CurrentStep
    {
      get
      {
        if (_testSteps.Count == 0)
        {
          AddStep("");
        }

        return _testSteps[_testSteps.Count - 1];
      }
    }

    /// <summary>
    /// Each read invokes the handler again. With only the default handler subscribed, the result is
    /// null.
    /// </summary>
    public object? ApiUnderTest => RequestApiUnderTest.Invoke();

    public string? Description { get; set; }

    /// <summary>
    /// A test with no steps counts as passed, and a single failed step fails the whole test.
    /// </summary>
    public bool TestPassed
    {
      get
      {
        foreach (var step in _testSteps)
        {
          if (!step.StepPassed)
          {
            return false;
          }
        }
        return true;
      }
    }

    public string? Alias { get; set; }

    /// <summary>
    /// Determines if each step should be measured for time.
    /// </summary>
    private bool _measuringTime;
#pragma warning disable IDE1006
    /// <summary>
    /// Read only by the Status setter. When true, setting Status to Injured aborts the test
    /// immediately.
    /// </summary>
    public bool AbortIfInjured { private get; set; }
#pragma warning restore IDE1006

    public string? FileName { get; set; }

    /// <summary>
    /// Falls back to FileName while no title attribute exists. Setting a title stores it in
    /// Attributes, so ToXml also meets it again in its attribute loop.
    /// </summary>
    public string? Title
    {
      get
      {
        return Attributes.TryGetValue(TitleKey, out var result) ? result : FileName;
      }

      set
      {
        AddAttribute(TitleKey, value);
      }
    }

    private const string TitleKey = "title";

    public void SetStatus(Status status)
    {
      Status = status;
    }

    /// <summary>
    /// These texts are shared by tests, steps and assertions in the XML. Because they are static
    /// and writable, changing one affects every instance.
    /// </summary>
    public static string PassedText = "Passed";
    public static string FailedText = "Failed";
    public static string TestAbortedFormat = "Test Aborted: {0}";
    public static string UnknownCommandText = "Unknown Command";

    public IEnumerable<ITestStep> TestSteps => _testSteps;
    private readonly IList<ITestStep> _testSteps = new List<ITestStep>();
    public long StartTimeTicks { get; private set; }
    public long StopTimeTicks { get; private set; }
    /// <summary>
    /// Each event starts with a no-op handler, so raising it with no subscribers does not throw.
    /// </summary>
    public event Action<bool, int> AssertionEvent = (s, a) => { };
    public event Action<bool> MeasuringTimeChanged = s => { };
    public event Func<string?> RequestImageDelegate = () => { return null; };
    public event Action<bool, string, string, string, int> ParsedAssertionEvent = (s, a, x, z, c) => { };
    public event Func<object?> RequestApiUnderTest = () => { return null; };
    public event Action<string> ExitTestEvent = (s) => { };
    public event Action<string, bool> DisplayMessageEvent = (s, a) => { };
    public event Action<string> TestFailed = s => { };

    public void DescribeTest(string? description)
    {
      Description = description;
    }

    public void DescribeStep(string description)
    {
      AddStep(description);
    }

    public void AddCall(ITestStepCall call)
    {
      CurrentStep.AddCall(call);
    }

    public IDictionary<string, string> Attributes { get; private set; }

    // ReSharper disable once CouldConvertToAutoProperty
    public CustomerTest()
    {
      Attributes = new Dictionary<string, string>();
    }

    /// <summary>
    /// Reports the outcome together with the line number last passed to SetLineNumber, then returns
    /// the same value so the caller can branch on it.
    /// </summary>
    public bool Assert(bool equality)
    {
      AssertionEvent(equality, _currentLineNumber);
      return equality;
    }

    public void ParsedAssert(bool equality, string expression, string actual = "", string expected = "", int lineNumber = -1)
    {
      ParsedAssertionEvent(equality, expression, actual, expected, lineNumber);
    }

    public void AddStep(string description)
    {
      _testSteps.Add(new TestStep(description));
    }

    /// <summary>
    /// An existing value is overwritten, so each attribute name appears only once.
    /// </summary>
    public void AddAttribute(string name, string value)
    {
      if (Attributes.ContainsKey(name))
      {
        Attributes[name] = value;
      }
      else
      {
        Attributes.Add(name, value);
      }
    }

    /// <summary>
    /// The step turns its current action into an assertion record. Unless time is being measured, a
    /// screenshot is then requested, but only when the call just before the assertion is an action.
    /// The image is inserted ahead of the assertion.
    /// </summary>
    public void ConvertCurrentActionToAssertion(string expression, string expected, string actual, string assertionOperator, bool result)
    {
      CurrentStep.ConvertCurrentActionToAssertion(expression, expected, actual, assertionOperator, result);

      if (MeasuringTime)
      {
        return;
      }

      if (CurrentStep.GetPreviousAction() == null)
      {
        return;
      }

      CaptureImage();
    }

    /// <summary>
    /// The setter raises MeasuringTimeChanged only when the value actually changes.
    /// </summary>
    public bool MeasuringTime
    {
      get
      {
        return _measuringTime;
      }

      set
      {
        if (value == _measuringTime)
        {
          return;
        }

        _measuringTime = value;
        MeasuringTimeChanged(_measuringTime);
      }
    }

    public void AddDisplayText(string text)
    {
      AddCall(new Action(text));
    }

    /// <summary>
    /// Any exception from the image handler or from storing the image is swallowed, so a failed
    /// capture does not interrupt the test.
    /// </summary>
    public void CaptureImage()
    {
      try
      {
        CaptureImage(RequestImageDelegate());
      }
      catch
      {
        // ignored
      }
    }

    /// <summary>
    /// A null or empty image leaves the step's calls unchanged.
    /// </summary>
    public void CaptureImage(string encodedImage)
    {
      if (string.IsNullOrEmpty(encodedImage))
      {
        return;
      }

      CurrentStep.SetImageForLastAction(encodedImage);
    }

    /// <summary>
    /// Builds the element in this order: the fixed attributes, each custom attribute, the timing
    /// attributes, the description, and then one child per step. The result comes from TestPassed,
    /// and the machine is the local host name.
    /// </summary>
    public XmlNode ToXml(XmlDocument ownerDocument)
    {
      // ReSharper disable once AssignNullToNotNullAttribute
      var root = ownerDocument.CreateElement("test");

      root.AddAttribute("test-filename", FileName);
      root.AddAttribute("title", Title);
      root.AddAttribute("alias", Alias);
      root.AddAttribute("result", TestPassed ? PassedText : FailedText);
      root.AddAttribute("machine", Dns.GetHostName());

      foreach (var kvp in Attributes)
      {
        root.AddAttribute(kvp.Key, kvp.Value);
      }

      // Ticks that were never set stay 0, which converts to DateTime.MinValue.
      var start = new DateTime(StartTimeTicks);
      var stop = new DateTime(StopTimeTicks);
      root.AddAttribute("start-time", start.ToString("s"));
      root.AddAttribute("end-time", stop.ToString("s"));
      root.AddAttribute("duration", GetDuration(stop.Subtract(start)));

      root.AddChild("description", Description, true);
      foreach (var t in TestSteps)
      {
        root.AppendChild(t.ToXml(ownerDocument));
      }

      return root;
    }

    public void ConvertCurrentActionToException(Exception exception)
    {
      CurrentStep.SetExceptionInformation(exception);
    }

    public void SetCurrentStepToFailed()
    {
      CurrentStep.StepPassed = false;
    }

    /// <summary>
    /// The status is stored as text under StatusKey and parsed case-insensitively. A value that is
    /// not a Status member is reported through DebugTools and yields null.
    /// </summary>
    public Status? Status
    {
      get
      {
        if (!Attributes.ContainsKey(StatusKey))
        {
          return null;
        }

        Status? result = null;
        try
        {
          result = (Status) Enum.Parse(typeof(Status), Attributes[StatusKey], true);
        }
        catch (Exception)
        {
          DebugTools.FailAssertion("There is no such status: {0} for CustomerTest.", Attributes[StatusKey]);
        }

        return result;
      }

      // The value is stored before the Injured check, so the attribute is already Injured when the
      // abort runs.
      private set
      {
        AddAttribute(StatusKey, value.ToString()!);

        if (AbortIfInjured && value is TestFramework.Status.Injured)
        {
          AbortTest("Aborting Injured test");
        }
      }
    }

    /// <summary>
    /// An existing status is kept, and PendingAcceptance is set only when none exists. The aborted
    /// flag is then marked and the current step failed, e.g. the message "Aborting Injured test"
    /// becomes "Test Aborted: Aborting Injured test".
    /// </summary>
    public void AbortTest(string message)
    {
      Status ??= TestFramework.Status.PendingAcceptance;
      AddAttribute(AbortedString, "true");
      FailCurrentTest(string.Format(TestAbortedFormat, message));
    }

    /// <summary>
    /// The step is marked failed before its last call is replaced by the exception, and only then
    /// are TestFailed subscribers notified.
    /// </summary>
    private void FailCurrentTest(string message)
    {
      SetCurrentStepToFailed();
      ConvertCurrentActionToException(new Exception(message));
      TestFailed(message);
    }

    /// <summary>
    /// An error message fails the current step and replaces its last call with an exception record.
    /// Any other message is appended as an action. Subscribers hear about the message in both
    /// cases.
    /// </summary>
    public void DisplayMessage(string message, bool error = false)
    {
      if (error)
      {
        CurrentStep.StepPassed = false;
        ConvertCurrentActionToException(new Exception(message));
      }
      else
      {
        AddCall(new Action(message));
      }

      DisplayMessageEvent(message, error);
    }

    /// <summary>
    /// Only raises ExitTestEvent; no step or status is changed here.
    /// </summary>
    public void ExitTest(string message = "")
    {
      ExitTestEvent(message);
    }

    /// <summary>
    /// Uses local time, and ToXml later formats these ticks as sortable timestamps.
    /// </summary>
    public void StartTimer()
    {
      StartTimeTicks = DateTime.Now.Ticks;
    }

    public void StopTimer()
    {
      StopTimeTicks = DateTime.Now.Ticks;
    }

    /// <summary>
    /// Follows the same sequence as FailCurrentTest, with the command appended to
    /// UnknownCommandText.
    /// </summary>
    public void UnknownCommandCalled(string command)
    {
      CurrentStep.StepPassed = false;
      ConvertCurrentActionToException(new Exception(UnknownCommandText + ": " + command));
      TestFailed(UnknownCommandText + ": " + command);
    }

    public void SetLineNumber(int lineNumber)
    {
      _currentLineNumber = lineNumber;
    }

    /// <summary>
    /// Builds an unpadded hours:minutes:seconds string that omits zero leading parts. For example,
    /// 2 min 7 s gives "2:7" and 1 h 3 min 9 s gives "1:3:9".
    /// </summary>
    private static string GetDuration(TimeSpan timeSpan)
    {
      // ReSharper disable once ComplexConditionExpression
      var result = timeSpan.Seconds.ToString();

      if (timeSpan.Minutes > 0)
      {
        result = timeSpan.Minutes + ":" + result;
      }

      if (timeSpan.Hours > 0)
      {
        result = timeSpan.Hours + ":" + result;
      }

      return result;
    }

#pragma warning disable IDE1006
    /// <summary>
    /// Appends a ready-made step instead of building a TestStep from a description, and is hidden
    /// from editor browsing.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal void AddStep(ITestStep mockStep) => _testSteps.Add(mockStep);
#pragma warning restore IDE1006

    /// <summary>
    /// Attribute key that AbortTest sets to "true".
    /// </summary>
    public static string AbortedString = "aborted";

    public static string StatusKey = "status";
  }
}
