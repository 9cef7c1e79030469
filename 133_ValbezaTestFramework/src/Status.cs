namespace Valbeza.TestFramework
{
   /// <summary>Status of a test, which is the only enum to show on the website's Matrix found in the testFiles.xml file.</summary>
  public enum Status
  {
    /// <summary>Test deferred due to no priority at present.</summary>
    Deferred = 0,

    /// <summary>Test written by Prototype Team to demonstrate a new feature</summary>
    Prototype = 1,

    /// <summary>Unpassed Critical Test</summary>
    Injured = 2,

    /// <summary>The next phase in the life of a test is being proofread by QA team.</summary>
    PendingQa = 3,

    /// <summary>Test assigned / data bug report written with pending alibi</summary>
    PendingDev = 4,

    /// <summary>Dev has completedone/more rounds of revision and the results file is pending Proofread by original PD.</summary>
    PendingPd = 5,

    /// <summary>This Test is in the queue of the next release to be tested, because of written assignment or successful resolution.</summary>
    PendingAcceptance = 6,

    /// <summary>Accepted critical test.</summary>
    CriticalAccepted = 7,

    /// <summary>Test that fails with an error; FeLines counts its failure as an acceptance failure.</summary>
    Error = 8,

    /// <summary>Test that fails; FeLines counts its failure as an acceptance failure.</summary>
    Failure = 9
  }
}
