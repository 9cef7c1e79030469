using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebook.Automation
{
    /// <summary>
    /// What closing a worksheet or the application does with unsaved changes; with psoDefault a
    /// worksheet the client controls is closed without saving, any other one asks the user.
    /// </summary>
    [GuidAttribute(ComEnumerationsGuides.SaveOption)]
    [ComVisibleAttribute(true)]
    public enum SaveOption
    {
        psoSave = 0x00,
        psoDiscard = 0x01,
        psoDefault = 0x02,
    }

    /// <summary>
    /// The events a client can subscribe to on the second event sink. PRP_EVENT_PING starts the
    /// timer that pings the client; subscribing to all leaves it out.
    /// </summary>
    [GuidAttribute(ComEnumerationsGuides.MathcadPrimeEvents)]
    [ComVisibleAttribute(true)]
    public enum MathcadPrimeEvents
    {
        PRP_EVENT_WORKSHEET_SAVE = 0x00,
        PRP_EVENT_WORKSHEET_CLOSE = 0x01,
        PRP_EVENT_WORKSHEET_MODIFY = 0x02,
        PRP_EVENT_WORKSHEET_RENAME = 0x03,
        PRP_EVENT_WORKSHEET_INPUTSOUTPUTSSTATES_GENERATED = 0x04,
        PRP_EVENT_WORKSHEET_INPUTSOUTPUTSSTATES_GENERATING = 0x05,
        PRP_EVENT_WORKSHEET_REQUEST_TO_UPDATE_INPUTS = 0x06,
        PRP_EVENT_WORKSHEET_INPUTSOUTPUTS_SELECTED = 0x07,
        PRP_EVENT_EXIT = 0x08,
        PRP_EVENT_PING = 0x09,
    }
}
