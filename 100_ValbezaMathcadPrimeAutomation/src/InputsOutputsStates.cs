/*
 * Wraps an IMathcadPrimeInputsOutputsStates real subject as a COM object exposing only that
 * interface. The two counts and the four getters pass straight to the subject. The getters return
 * the subject's int result unchanged and let the subject fill their out parameters. The index
 * getters also yield the alias, so a caller can walk 0 to the count and later look a value up by
 * that alias. The finalizer releases the subject when it is a COM object.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.Automation
{
    /// <summary>
    /// Forwards every call to the real subject.
    /// </summary>
    [ComVisibleAttribute(true)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComDefaultInterfaceAttribute(typeof(IMathcadPrimeInputsOutputsStates))]
    [DescriptionAttribute("Mathcad Prime InputsOutputsStates Object")]
    public class InputsOutputsStates : IMathcadPrimeInputsOutputsStates
    {
        private readonly IMathcadPrimeInputsOutputsStates _realSubjectInstance;
        private IMathcadPrimeInputsOutputsStates RealSubjectInstance
        {
            get { return _realSubjectInstance; }
        }

        private InputsOutputsStates()
        {
        }

        /// <summary>
        /// Throws on a null subject, so the forwarding members below never need their own null
        /// check.
        /// </summary>
        public InputsOutputsStates(IMathcadPrimeInputsOutputsStates mathcadPrimeInputsOutputsStates)
        {
            _realSubjectInstance = mathcadPrimeInputsOutputsStates;
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        ~InputsOutputsStates()
        {
            // Exceptions are dropped because one leaving a finalizer would end the process. The
            // IsComObject check keeps FinalReleaseComObject, which rejects non-COM objects, away
            // from a managed subject.
            try
            {
                if (RealSubjectInstance != null && Marshal.IsComObject(RealSubjectInstance))
                {
                    Marshal.FinalReleaseComObject(RealSubjectInstance);
                }
            }
            catch
            {
            }
        }

        public int ScalarInputsCount
        {
            get { return RealSubjectInstance.ScalarInputsCount; }
        }

        public int ScalarOutputsCount
        {
            get { return RealSubjectInstance.ScalarOutputsCount; }
        }

        /// <summary>
        /// Passing the out parameters straight to the subject satisfies the C# rule that each is
        /// assigned before return, with the subject doing the assigning.
        /// </summary>
        public int GetInputScalarStateByIndex([In] int indexArg, [Out] out string aliasArg, [Out] out double valueArg, [Out] out string unitsArg)
        {
            return RealSubjectInstance.GetInputScalarStateByIndex(indexArg, out aliasArg, out valueArg, out unitsArg);
        }

        public int GetOutputScalarStateByIndex([In] int indexArg, [Out] out string aliasArg, [Out] out double valueArg, [Out] out string unitsArg)
        {
            return RealSubjectInstance.GetOutputScalarStateByIndex(indexArg, out aliasArg, out valueArg, out unitsArg);
        }

        public int GetInputScalarStateByAlias([In][MarshalAs(UnmanagedType.BStr)] string aliasArg, [Out] out double valueArg, [Out] out string unitsArg)
        {
            return RealSubjectInstance.GetInputScalarStateByAlias(aliasArg, out valueArg, out unitsArg);
        }

        public int GetOutputScalarStateByAlias([In][MarshalAs(UnmanagedType.BStr)] string aliasArg, [Out] out double valueArg, [Out] out string unitsArg)
        {
            return RealSubjectInstance.GetOutputScalarStateByAlias(aliasArg, out valueArg, out unitsArg);
        }
    }
}
