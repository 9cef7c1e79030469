using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebookPlus.Automation
{
  /// <summary>
  /// What closing a worksheet or the application does with unsaved changes; with
  /// PromptToSaveChanges a worksheet the client controls is closed without saving, any other one
  /// asks the user.
  /// </summary>
  [Guid(ComEnumerationsGuides.SaveOption), ComVisible(true)]
  public enum SaveOption
  {
    SaveChanges = 0,
    IgnoreChanges = 1,
    PromptToSaveChanges = 2
  }

  /// <summary>
  /// The events a client can subscribe to on the second event sink. MathcadPingEvent starts the
  /// timer that pings the client; subscribing to all leaves it out.
  /// </summary>
  [Guid(ComEnumerationsGuides.MathcadPrimeEvents), ComVisible(true)]
  public enum MathcadPrimeEvents
  {
    MathcadSaveEvent = 0,
    MathcadCloseEvent = 1,
    MathcadModifyEvent = 2,
    MathcadRenameEvent = 3,
    MathcadStatesGeneratedEvent = 4,
    MathcadStatesGeneratingEvent = 5,
    MathcadRequestToUpdateInputsEvent = 6,
    MathcadSelectEvent = 7,
    MathcadExitEvent = 8,
    MathcadPingEvent = 9
  }
}
