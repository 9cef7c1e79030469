/*
 * Wraps a scalar output read in caller-chosen units, of the type OutputGetRealValueAs returns. It
 * forwards only the error code and the number. There is no Units member, because the units are
 * those passed to that call.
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
    [GuidAttribute(ComClassesGuides.OutputResultAs)]
    [ProgIdAttribute(ComClassesProgIds.OutputResultAs)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComDefaultInterfaceAttribute(typeof(IMathcadPrimeOutputResultAs))]
    [DescriptionAttribute("Mathcad Prime Engineering Notebook OutputResultAs Object")]
    public class OutputResultAs : IMathcadPrimeOutputResultAs
    {
        private readonly IMathcadPrimeOutputResultAs _realSubjectInstance;
        private IMathcadPrimeOutputResultAs RealSubjectInstance
        {
            get { return _realSubjectInstance; }
        }

        private OutputResultAs()
        {
        }

        /// <summary>
        /// A null subject throws here. The object is still finalized with a null field, which the
        /// finalizer's null test skips.
        /// </summary>
        internal OutputResultAs(IMathcadPrimeOutputResultAs mathcadPrimeOutputResultAs)
        {
            _realSubjectInstance = mathcadPrimeOutputResultAs;
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        ~OutputResultAs()
        {
            try
            {
                // All references on the runtime wrapper are dropped at once, and any failure is
                // swallowed so the finalizer cannot throw.
                if (RealSubjectInstance != null && Marshal.IsComObject(RealSubjectInstance))
                {
                    Marshal.FinalReleaseComObject(RealSubjectInstance);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// ErrorCode is forwarded as is; this proxy does not interpret it, so how to read
        /// RealResult when the code is nonzero is left to the caller.
        /// </summary>
        public int ErrorCode
        {
            get { return RealSubjectInstance.ErrorCode; }
        }

        public double RealResult
        {
            get { return RealSubjectInstance.RealResult; }
        }
    }
}
