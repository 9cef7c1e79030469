/*
 * Gives COM clients the application object under this class id, with IMathcadPrimeApplication3 as
 * the default interface. Every member forwards unchanged to the real subject passed to the public
 * constructor. The MarshalAs attributes fix the COM types that clients see: VARIANT_BOOL for
 * flags, BSTR for strings, and interface pointers for returned objects. Once the wrapper is
 * collected, the finalizer releases the real subject.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.Automation
{
    /// <summary>
    /// The application object a client gets from the class factory. Every call goes to the real
    /// subject, the running desktop application. When the client has let the object go, the
    /// finalizer tells the real subject to release the client's event sinks.
    /// </summary>
    [Guid("A00E8B95-D415-433F-A04E-D298A54A7BB7")]
    [ProgId("MathcadPrime.Application")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IMathcadPrimeApplication3))]
    [ComVisible(true)]
    [Description("Mathcad Prime Application Object")]
    public class Application : IMathcadPrimeApplication, IMathcadPrimeApplication2, IMathcadPrimeApplication3
    {
        /// <summary>
        /// The public constructor assigns this field and throws on null, so a wrapper built by it
        /// always has a subject to forward to.
        /// </summary>
        private readonly IMathcadPrimeApplication3 _realSubjectInstance;

        private IMathcadPrimeApplication3 RealSubjectInstance
        {
            get { return _realSubjectInstance; }
        }

        private Application()
        {
        }

        public Application(IMathcadPrimeApplication3 mathcadPrimeApplication3)
        {
            _realSubjectInstance = mathcadPrimeApplication3;
            // The field is assigned before the check, but the throw keeps an object with a null
            // subject from reaching the caller.
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        ~Application()
        {
            // Event sinks are released before FinalReleaseComObject, because after the final
            // release the subject can no longer be called. The empty catch keeps any failure from
            // escaping the finalizer, where an unhandled exception would end the process.
            try
            {
                (RealSubjectInstance as IReleasableRealSubject)?.ReleaseComEvents();
                // FinalReleaseComObject applies only to runtime callable wrappers, so a managed
                // subject is left to the garbage collector.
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
        /// VariantBool marshals the flag as the Automation VARIANT_BOOL, where true is -1, in both
        /// directions.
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

        public int InitializeEvents([In][MarshalAs(UnmanagedType.Interface)] IMathcadPrimeEvents eventsArg)
        {
            return RealSubjectInstance.InitializeEvents(eventsArg);
        }

        public IMathcadPrimeWorksheets Worksheets
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            get { return RealSubjectInstance.Worksheets; }
        }

        public void CloseAll([In] SaveOption saveOptionArg)
        {
            RealSubjectInstance.CloseAll(saveOptionArg);
        }

        [return: MarshalAs(UnmanagedType.BStr)]
        public string GetVersion()
        {
            return RealSubjectInstance.GetVersion();
        }

        /// <summary>
        /// subscribeAllArg is passed through unchanged. The int results here and in the other event
        /// methods come straight from the real subject.
        /// </summary>
        public int InitializeEvents2([In][MarshalAs(UnmanagedType.Interface)] IMathcadPrimeEvents2 eventsArg, [In][MarshalAs(UnmanagedType.VariantBool)] bool subscribeAllArg)
        {
            return RealSubjectInstance.InitializeEvents2(eventsArg, subscribeAllArg);
        }

        public int SubscribeEvent([In] MathcadPrimeEvents primeEventArg)
        {
            return RealSubjectInstance.SubscribeEvent(primeEventArg);
        }

        public int UnsubscribeEvent([In] MathcadPrimeEvents primeEventArg)
        {
            return RealSubjectInstance.UnsubscribeEvent(primeEventArg);
        }

        [return: MarshalAs(UnmanagedType.Interface)]
        public IMathcadPrimeWorksheetReadonlyOptions CreateWorksheetReadonlyOptions()
        {
            return RealSubjectInstance.CreateWorksheetReadonlyOptions();
        }

        /// <summary>
        /// Takes an options object such as the one CreateWorksheetReadonlyOptions returns, and
        /// passes both the path and the options through untouched.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        public IMathcadPrimeWorksheet3 OpenEx([In][MarshalAs(UnmanagedType.BStr)] string documentPathArg, [In][MarshalAs(UnmanagedType.Interface)] IMathcadPrimeWorksheetReadonlyOptions optionsArg)
        {
            return RealSubjectInstance.OpenEx(documentPathArg, optionsArg);
        }
    }
}
