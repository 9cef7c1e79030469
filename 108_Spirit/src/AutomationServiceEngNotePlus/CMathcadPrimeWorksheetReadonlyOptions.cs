using System.Runtime.InteropServices;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;

namespace Spirit.AutomationServiceEngNotePlus
{
    /// <summary>
    /// The read-only options an automation client makes (CreateWorksheetReadonlyOptions) and opens
    /// a worksheet with (OpenEx).
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class CMathcadPrimeWorksheetReadonlyOptions : CMathcadPrimeWorksheetReadonlyOptionsBase, IMathcadPrimeWorksheetReadonlyOptions
    {
        public int SetOptionValue(WorksheetReadonlyOptionNames optionNameArg, object optionValueArg)
        {
            return SetOptionValue((int)optionNameArg, optionValueArg);
        }
    }
}
