/*
 * Wraps a read-only-options object for COM clients, forwards SetOptionValue to it and releases the
 * wrapped COM object when the proxy is finalized.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebook.Automation
{
    /// <summary>
    /// Mathcad Prime Engineering Notebook WorksheetReadonlyOptions Object
    /// </summary>
    [ComVisibleAttribute(true)]
    [GuidAttribute(ComClassesGuides.WorksheetReadonlyOptions)]
    [ProgIdAttribute(ComClassesProgIds.WorksheetReadonlyOptions)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComDefaultInterfaceAttribute(typeof(IMathcadPrimeWorksheetReadonlyOptions))]
    [DescriptionAttribute("Mathcad Prime Engineering Notebook WorksheetReadonlyOptions Object")]
    public class WorksheetReadonlyOptions : IProxyComRealSubject<IMathcadPrimeWorksheetReadonlyOptions>, IMathcadPrimeWorksheetReadonlyOptions
    {
        private readonly IMathcadPrimeWorksheetReadonlyOptions _realSubjectInstance;
        /// <summary>
        /// Public through IProxyComRealSubject so managed code in this library can reach the
        /// wrapped object, yet ComVisible(false) keeps it out of what COM clients see.
        /// </summary>
        [ComVisible(false)]
        public IMathcadPrimeWorksheetReadonlyOptions RealSubjectInstance
        {
            get { return _realSubjectInstance; }
        }

        private WorksheetReadonlyOptions()
        {
        }

        /// <summary>
        /// Only a null argument is rejected; any non-null object is stored as given.
        /// </summary>
        internal WorksheetReadonlyOptions(IMathcadPrimeWorksheetReadonlyOptions mathcadPrimeWorksheetReadonlyOptions)
        {
            _realSubjectInstance = mathcadPrimeWorksheetReadonlyOptions;
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        [BrowsableAttribute(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        ~WorksheetReadonlyOptions()
        {
            // Same release as in Worksheet: only a runtime callable wrapper is released, and
            // exceptions stay inside the finalizer.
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

        public int SetOptionValue([In] WorksheetReadonlyOptionNames optionNameArg, [In] object optionValueArg)
        {
            // Option name and value are forwarded untouched; the value's type is not checked here,
            // and the int result comes from the wrapped object.
            return RealSubjectInstance.SetOptionValue(optionNameArg, optionValueArg);
        }
    }
}
