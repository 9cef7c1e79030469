/*
 * Serves clients of the older class id and ProgId. Only the first two application interfaces are
 * exposed, with IMathcadPrimeApplication2 as the default. Each member forwards to a real subject
 * typed as that interface and is marshaled the same way as in Application.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.Automation
{
    /// <summary>
    /// The application object of the former class id: only the first two application interfaces,
    /// forwarded to the real subject like Application.
    /// </summary>
    [Guid("A3E4E622-5CFF-4973-96EB-1E3EAB5151C8")]
    [ProgId("MathcadPrime.ApplicationObsolete")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IMathcadPrimeApplication2))]
    [ComVisible(true)]
    [Description("Mathcad Prime Application Object (obsolete)")]
    public class ApplicationObsolete : IMathcadPrimeApplication, IMathcadPrimeApplication2
    {
        /// <summary>
        /// The subject only has to implement IMathcadPrimeApplication2, the widest interface this
        /// class forwards.
        /// </summary>
        private readonly IMathcadPrimeApplication2 _realSubjectInstance;

        private IMathcadPrimeApplication2 RealSubjectInstance
        {
            get { return _realSubjectInstance; }
        }

        private ApplicationObsolete()
        {
        }

        public ApplicationObsolete(IMathcadPrimeApplication2 mathcadPrimeApplication2)
        {
            _realSubjectInstance = mathcadPrimeApplication2;
            // Throws on null after the assignment, so no wrapper with a null subject leaves this
            // constructor.
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        ~ApplicationObsolete()
        {
            // Follows the same order as Application: event sinks first, then the final COM
            // release. Every failure is swallowed so that none escapes the finalizer.
            try
            {
                (RealSubjectInstance as IReleasableRealSubject)?.ReleaseComEvents();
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
        /// The flag is marshaled as the Automation VARIANT_BOOL in both directions.
        /// </summary>
        public bool Visible
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get { return RealSubjectInstance.Visible; }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set { RealSubjectInstance.Visible = value; }
        }

        public void Activate()
        {
            RealSubjectInstance.Activate();
        }

        public void Quit([In] SaveOption saveOptionArg)
        {
            RealSubjectInstance.Quit(saveOptionArg);
        }

        public IMathcadPrimeWorksheet ActiveWorksheet
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            get { return RealSubjectInstance.ActiveWorksheet; }
        }

        [return: MarshalAs(UnmanagedType.Interface)]
        public IMathcadPrimeWorksheet Open([In][MarshalAs(UnmanagedType.BStr)] string documentPathArg)
        {
            return RealSubjectInstance.Open(documentPathArg);
        }

        /// <summary>
        /// This is the only event hookup offered here. InitializeEvents2 and SubscribeEvent are not
        /// part of the interfaces this class implements.
        /// </summary>
        public int InitializeEvents([In][MarshalAs(UnmanagedType.Interface)] IMathcadPrimeEvents eventsArg)
        {
            return RealSubjectInstance.InitializeEvents(eventsArg);
        }
    }
}
