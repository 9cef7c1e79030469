/*
 * Wraps a scalar input result and passes its error code, real value and units straight through to
 * the real subject. When the proxy is finalized, it releases that subject's runtime wrapper.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebook.Automation
{
    /// <summary>
    /// Forwards every call to the real subject.
    /// </summary>
    [ComVisibleAttribute(true)]
    [GuidAttribute(ComClassesGuides.InputResult)]
    [ProgIdAttribute(ComClassesProgIds.InputResult)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComDefaultInterfaceAttribute(typeof(IMathcadPrimeInputResult))]
    [DescriptionAttribute("Mathcad Prime Engineering Notebook InputResult Object")]
    public class InputResult : IMathcadPrimeInputResult
    {
        private readonly IMathcadPrimeInputResult _realSubjectInstance;
        private IMathcadPrimeInputResult RealSubjectInstance
        {
            get { return _realSubjectInstance; }
        }

        private InputResult()
        {
        }

        /// <summary>
        /// The constructor is internal, so only this assembly turns a real subject into an
        /// InputResult. A null subject is refused with a plain Exception, so the members below need
        /// no null check.
        /// </summary>
        internal InputResult(IMathcadPrimeInputResult mathcadPrimeInputResult)
        {
            _realSubjectInstance = mathcadPrimeInputResult;
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        ~InputResult()
        {
            try
            {
                // All references held by the runtime wrapper are dropped at once. The empty catch
                // keeps any failure inside the finalizer, where an unhandled exception would end
                // the process.
                if (RealSubjectInstance != null && Marshal.IsComObject(RealSubjectInstance))
                {
                    Marshal.FinalReleaseComObject(RealSubjectInstance);
                }
            }
            catch
            {
            }
        }

        public int ErrorCode
        {
            get { return RealSubjectInstance.ErrorCode; }
        }

        public double RealResult
        {
            get { return RealSubjectInstance.RealResult; }
        }

        public string Units
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get { return RealSubjectInstance.Units; }
        }
    }
}
