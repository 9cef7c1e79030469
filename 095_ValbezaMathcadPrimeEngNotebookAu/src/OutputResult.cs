/*
 * Wraps a scalar output result and forwards its error code, real value and units to the real
 * subject. When the proxy is finalized, it fully releases that subject's runtime wrapper.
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
    [GuidAttribute(ComClassesGuides.OutputResult)]
    [ProgIdAttribute(ComClassesProgIds.OutputResult)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComDefaultInterfaceAttribute(typeof(IMathcadPrimeOutputResult))]
    [DescriptionAttribute("Mathcad Prime Engineering Notebook OutputResult Object")]
    public class OutputResult : IMathcadPrimeOutputResult
    {
        private readonly IMathcadPrimeOutputResult _realSubjectInstance;
        private IMathcadPrimeOutputResult RealSubjectInstance
        {
            get { return _realSubjectInstance; }
        }

        private OutputResult()
        {
        }

        /// <summary>
        /// Only this assembly can build one. Passing null throws a plain Exception, so a
        /// constructed proxy always holds a subject.
        /// </summary>
        internal OutputResult(IMathcadPrimeOutputResult mathcadPrimeOutputResult)
        {
            _realSubjectInstance = mathcadPrimeOutputResult;
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        ~OutputResult()
        {
            try
            {
                // A constructor that threw on null still leaves an object to finalize with a null
                // field, and the null test skips it. Release failures are swallowed, since a
                // finalizer must not throw.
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

        /// <summary>
        /// RealResult is the number only; its units are read separately through Units.
        /// </summary>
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
