using System.Runtime.InteropServices;
using Valbeza.MathcadPrime.EngNotebook.Automation;

namespace Spirit.AutomationServiceEngNote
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
