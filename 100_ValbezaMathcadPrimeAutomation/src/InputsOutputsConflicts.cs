/*
 * Wraps an IMathcadPrimeInputsOutputsConflicts real subject so it can be handed out as a COM
 * object exposing only that interface. The four Add methods forward their BSTR strings unchanged:
 * the general ones pass just a message, the item ones also pass the alias the message belongs to.
 * The constructor refuses a null subject, and the finalizer releases the subject when it is a COM
 * object.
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
    [ComDefaultInterfaceAttribute(typeof(IMathcadPrimeInputsOutputsConflicts))]
    [DescriptionAttribute("Mathcad Prime InputsOutputsConflicts Object")]
    public class InputsOutputsConflicts : IMathcadPrimeInputsOutputsConflicts
    {
        private readonly IMathcadPrimeInputsOutputsConflicts _realSubjectInstance;
        private IMathcadPrimeInputsOutputsConflicts RealSubjectInstance
        {
            get { return _realSubjectInstance; }
        }

        private InputsOutputsConflicts()
        {
        }

        /// <summary>
        /// A null subject throws here, so every forwarding method can call RealSubjectInstance
        /// without a null check of its own.
        /// </summary>
        public InputsOutputsConflicts(IMathcadPrimeInputsOutputsConflicts mathcadPrimeInputsOutputsConflicts)
        {
            _realSubjectInstance = mathcadPrimeInputsOutputsConflicts;
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        ~InputsOutputsConflicts()
        {
            // Checks IsComObject because FinalReleaseComObject accepts only runtime callable
            // wrappers; a managed subject is left to the garbage collector. Any exception is
            // dropped, since one escaping a finalizer ends the process.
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

        public void AddGeneralWarning([In][MarshalAs(UnmanagedType.BStr)] string warningArg)
        {
            RealSubjectInstance.AddGeneralWarning(warningArg);
        }

        public void AddGeneralError([In][MarshalAs(UnmanagedType.BStr)] string errorArg)
        {
            RealSubjectInstance.AddGeneralError(errorArg);
        }

        public void AddItemWarning([In][MarshalAs(UnmanagedType.BStr)] string aliasArg, [In][MarshalAs(UnmanagedType.BStr)] string warningArg)
        {
            RealSubjectInstance.AddItemWarning(aliasArg, warningArg);
        }

        public void AddItemError([In][MarshalAs(UnmanagedType.BStr)] string aliasArg, [In][MarshalAs(UnmanagedType.BStr)] string errorArg)
        {
            RealSubjectInstance.AddItemError(aliasArg, errorArg);
        }
    }
}
