/*
 * Presents a worksheet to COM clients as a proxy that exposes three interface versions through one
 * object, while holding the worksheet it stands for as the newest interface. Scalar and string
 * members pass straight through to that wrapped object. Members that return interfaces wrap each
 * result in a matching proxy class and return null if that wrapping throws. Matrix values travel
 * the other way: SetMatrixValue unwraps a proxy before forwarding, and the finalizer releases the
 * wrapped COM object when the proxy is collected.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebook.Automation
{
    /// <summary>
    /// Mathcad Prime Engineering Notebook Worksheet Object
    /// </summary>
    [ComVisibleAttribute(true)]
    [GuidAttribute(ComClassesGuides.Worksheet)]
    [ProgIdAttribute(ComClassesProgIds.Worksheet)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComDefaultInterfaceAttribute(typeof(IMathcadPrimeWorksheet3))]
    [DescriptionAttribute("Mathcad Prime Engineering Notebook Worksheet Object")]
    public class Worksheet : IMathcadPrimeWorksheet, IMathcadPrimeWorksheet2, IMathcadPrimeWorksheet3
    {
        /// <summary>
        /// Set once by a constructor; each constructor throws rather than leave it null, so members
        /// can dereference it without a check.
        /// </summary>
        private readonly IMathcadPrimeWorksheet3 _realSubjectInstance;
        /// <summary>
        /// Private, so unlike proxies that implement IProxyComRealSubject, other code cannot unwrap
        /// a Worksheet to reach the object inside.
        /// </summary>
        private IMathcadPrimeWorksheet3 RealSubjectInstance
        {
            get { return _realSubjectInstance; }
        }

        /// <summary>
        /// With this constructor private, code outside the class cannot build a Worksheet without a
        /// wrapped object.
        /// </summary>
        private Worksheet()
        {
        }

        /// <summary>
        /// Accepts the oldest interface but stores the newest: the as-cast yields null when the
        /// object does not also implement IMathcadPrimeWorksheet3, so such an object, or a null
        /// one, throws instead of being wrapped.
        /// </summary>
        internal Worksheet(IMathcadPrimeWorksheet mathcadPrimeWorksheet)
        {
            _realSubjectInstance = mathcadPrimeWorksheet as IMathcadPrimeWorksheet3;
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        /// <summary>
        /// Same rule for the second version; Worksheets.Item passes its result through this
        /// overload.
        /// </summary>
        internal Worksheet(IMathcadPrimeWorksheet2 mathcadPrimeWorksheet2)
        {
            _realSubjectInstance = mathcadPrimeWorksheet2 as IMathcadPrimeWorksheet3;
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        /// <summary>
        /// No cast is needed here, so only a null argument is rejected.
        /// </summary>
        internal Worksheet(IMathcadPrimeWorksheet3 mathcadPrimeWorksheet3)
        {
            _realSubjectInstance = mathcadPrimeWorksheet3;
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        /// <summary>
        /// Runs on the finalizer thread when the proxy is collected. Marshal.IsComObject is true
        /// only for a runtime callable wrapper, so a wrapped managed object is left alone;
        /// FinalReleaseComObject drops the wrapper's reference count to zero, after which any other
        /// managed reference to that wrapper can no longer call it. Every exception is swallowed
        /// because one escaping a finalizer ends the process.
        /// </summary>
        [BrowsableAttribute(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        ~Worksheet()
        {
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

        public string Name
        {
            // The MarshalAs attributes fix the COM types on the wire: strings go as BSTR, and
            // booleans as VARIANT_BOOL, where true is -1 and false is 0.
            [return: MarshalAs(UnmanagedType.BStr)]
            get { return RealSubjectInstance.Name; }
        }

        public string FullName
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get { return RealSubjectInstance.FullName; }
        }

        public bool IsReadOnly
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get { return RealSubjectInstance.IsReadOnly; }
        }

        public bool Modified
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get { return RealSubjectInstance.Modified; }
            // The setter forwards the flag unchanged to the wrapped object.
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set { RealSubjectInstance.Modified = value; }
        }

        public void SetTitle([In][MarshalAs(UnmanagedType.BStr)] string titleArg)
        {
            RealSubjectInstance.SetTitle(titleArg);
        }

        public void Save()
        {
            RealSubjectInstance.Save();
        }

        public void SaveAs([In][MarshalAs(UnmanagedType.BStr)] string fileName)
        {
            RealSubjectInstance.SaveAs(fileName);
        }

        public void Synchronize()
        {
            RealSubjectInstance.Synchronize();
        }

        public void PauseCalculation()
        {
            RealSubjectInstance.PauseCalculation();
        }

        public void ResumeCalculation()
        {
            RealSubjectInstance.ResumeCalculation();
        }

        /// <summary>
        /// The int status from the wrapped object is returned as is; this proxy does not interpret
        /// it.
        /// </summary>
        public int SetRealValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg, [In] double valueArg, [In][MarshalAs(UnmanagedType.BStr)] string unitsArg)
        {
            return RealSubjectInstance.SetRealValue(aliasArg, valueArg, unitsArg);
        }

        public IMathcadPrimeInputs Inputs
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            get
            {
                // The wrapped call sits outside the try, so an exception it raises reaches the
                // caller; only a failure while building the Inputs proxy is turned into a null
                // result.
                IMathcadPrimeInputs migAssistantUtilityObj = RealSubjectInstance.Inputs;
                try
                {
                    return new Inputs(migAssistantUtilityObj);
                }
                catch
                {
                }
                // Reached only when the proxy constructor threw, so callers must check for null as
                // well as handle exceptions from the wrapped call.
                return null;
            }
        }

        public IMathcadPrimeOutputs Outputs
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            get
            {
                IMathcadPrimeOutputs migAssistantUtilityObj = RealSubjectInstance.Outputs;
                try
                {
                    return new Outputs(migAssistantUtilityObj);
                }
                catch
                {
                }
                return null;
            }
        }

        [return: MarshalAs(UnmanagedType.Interface)]
        public IMathcadPrimeInputResult InputGetRealValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg)
        {
            // Each Get…Value member below follows the Inputs pattern: the alias is forwarded
            // unchecked and the result is wrapped in the proxy class named after its interface.
            IMathcadPrimeInputResult migAssistantUtilityObj = RealSubjectInstance.InputGetRealValue(aliasArg);
            try
            {
                return new InputResult(migAssistantUtilityObj);
            }
            catch
            {
            }
            return null;
        }

        [return: MarshalAs(UnmanagedType.Interface)]
        public IMathcadPrimeOutputResult OutputGetRealValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg)
        {
            IMathcadPrimeOutputResult migAssistantUtilityObj = RealSubjectInstance.OutputGetRealValue(aliasArg);
            try
            {
                return new OutputResult(migAssistantUtilityObj);
            }
            catch
            {
            }
            return null;
        }

        [return: MarshalAs(UnmanagedType.Interface)]
        public IMathcadPrimeOutputResultAs OutputGetRealValueAs([In][MarshalAs(UnmanagedType.BStr)] string aliasArg, [In][MarshalAs(UnmanagedType.BStr)] string unitsArg)
        {
            // Both alias and units strings go to the wrapped object unchanged; this proxy does no
            // unit handling of its own.
            IMathcadPrimeOutputResultAs migAssistantUtilityObj = RealSubjectInstance.OutputGetRealValueAs(aliasArg, unitsArg);
            try
            {
                return new OutputResultAs(migAssistantUtilityObj);
            }
            catch
            {
            }
            return null;
        }

        [return: MarshalAs(UnmanagedType.Interface)]
        public IMathcadPrimeMatrix CreateMatrix([In] int rowsArg, [In] int columnsArg)
        {
            // Row and column counts are passed on without a range check, so a zero or negative
            // size is left for the wrapped object to accept or reject.
            IMathcadPrimeMatrix migAssistantUtilityObj = RealSubjectInstance.CreateMatrix(rowsArg, columnsArg);
            try
            {
                return new Matrix(migAssistantUtilityObj);
            }
            catch
            {
            }
            return null;
        }

        public int SetMatrixValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg, [In][MarshalAs(UnmanagedType.Interface)] IMathcadPrimeMatrix valueArg, [In][MarshalAs(UnmanagedType.BStr)] string unitsArg)
        {
            // The matrix argument must be a proxy implementing
            // IProxyComRealSubject<IMathcadPrimeMatrix>, because its RealSubjectInstance, not the
            // proxy, is what gets forwarded; for a null argument or any other object the as-cast
            // gives null and reading RealSubjectInstance throws NullReferenceException.
            return RealSubjectInstance.SetMatrixValue(aliasArg, (valueArg as IProxyComRealSubject<IMathcadPrimeMatrix>).RealSubjectInstance, unitsArg);
        }

        [return: MarshalAs(UnmanagedType.Interface)]
        public IMathcadPrimeInputMatrixResult InputGetMatrixValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg)
        {
            IMathcadPrimeInputMatrixResult migAssistantUtilityObj = RealSubjectInstance.InputGetMatrixValue(aliasArg);
            try
            {
                return new InputMatrixResult(migAssistantUtilityObj);
            }
            catch
            {
            }
            return null;
        }

        [return: MarshalAs(UnmanagedType.Interface)]
        public IMathcadPrimeOutputMatrixResult OutputGetMatrixValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg)
        {
            IMathcadPrimeOutputMatrixResult migAssistantUtilityObj = RealSubjectInstance.OutputGetMatrixValue(aliasArg);
            try
            {
                return new OutputMatrixResult(migAssistantUtilityObj);
            }
            catch
            {
            }
            return null;
        }

        [return: MarshalAs(UnmanagedType.Interface)]
        public IMathcadPrimeOutputMatrixResultAs OutputGetMatrixValueAs([In][MarshalAs(UnmanagedType.BStr)] string aliasArg, [In][MarshalAs(UnmanagedType.BStr)] string unitsArg)
        {
            IMathcadPrimeOutputMatrixResultAs migAssistantUtilityObj = RealSubjectInstance.OutputGetMatrixValueAs(aliasArg, unitsArg);
            try
            {
                return new OutputMatrixResultAs(migAssistantUtilityObj);
            }
            catch
            {
            }
            return null;
        }

        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool IsOpen()
        {
            // IsOpen, Activate, Close and GetTitle are plain pass-throughs; the proxy keeps no
            // state beyond its one field.
            return RealSubjectInstance.IsOpen();
        }

        public void Activate()
        {
            RealSubjectInstance.Activate();
        }

        public void Close([In] SaveOption saveOptionArg)
        {
            // The SaveOption value is forwarded as is; closing does not release the wrapped
            // object, which happens only in the finalizer.
            RealSubjectInstance.Close(saveOptionArg);
        }

        [return: MarshalAs(UnmanagedType.BStr)]
        public string GetTitle()
        {
            return RealSubjectInstance.GetTitle();
        }

        /// <summary>
        /// The five Worksheet… string properties below each read and write the wrapped object
        /// directly, with BSTR marshalling both ways.
        /// </summary>
        public string WorksheetTabIcon
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get { return RealSubjectInstance.WorksheetTabIcon; }
            [param: MarshalAs(UnmanagedType.BStr)]
            set { RealSubjectInstance.WorksheetTabIcon = value; }
        }

        public string WorksheetTabName
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get { return RealSubjectInstance.WorksheetTabName; }
            [param: MarshalAs(UnmanagedType.BStr)]
            set { RealSubjectInstance.WorksheetTabName = value; }
        }

        public string WorksheetClosingPrompt
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get { return RealSubjectInstance.WorksheetClosingPrompt; }
            [param: MarshalAs(UnmanagedType.BStr)]
            set { RealSubjectInstance.WorksheetClosingPrompt = value; }
        }

        public string WorksheetDisplayedFilePath
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get { return RealSubjectInstance.WorksheetDisplayedFilePath; }
            [param: MarshalAs(UnmanagedType.BStr)]
            set { RealSubjectInstance.WorksheetDisplayedFilePath = value; }
        }

        public string WorksheetWorkingDirectory
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get { return RealSubjectInstance.WorksheetWorkingDirectory; }
            [param: MarshalAs(UnmanagedType.BStr)]
            set { RealSubjectInstance.WorksheetWorkingDirectory = value; }
        }

        public object GetWorksheetReadOnlyOptionValue([In] WorksheetReadonlyOptionNames optionNameArg)
        {
            // The option value comes back as a plain object and is not wrapped in any proxy.
            return RealSubjectInstance.GetWorksheetReadOnlyOptionValue(optionNameArg);
        }

        public IMathcadPrimeValuesSetter CreateValuesSetter()
        {
            // Wrapped in a ValuesSetter proxy by the same fetch-then-wrap pattern, returning null
            // if the proxy constructor throws.
            IMathcadPrimeValuesSetter migAssistantUtilityObj = RealSubjectInstance.CreateValuesSetter();
            try
            {
                return new ValuesSetter(migAssistantUtilityObj);
            }
            catch
            {
            }
            return null;
        }

        public int SetStringValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg, [In][MarshalAs(UnmanagedType.BStr)] string valueArg)
        {
            // String values are forwarded and returned as plain BSTRs with no proxy, since a
            // string needs no wrapping.
            return RealSubjectInstance.SetStringValue(aliasArg, valueArg);
        }

        [return: MarshalAs(UnmanagedType.BStr)]
        public string InputGetStringValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg)
        {
            return RealSubjectInstance.InputGetStringValue(aliasArg);
        }

        [return: MarshalAs(UnmanagedType.BStr)]
        public string OutputGetStringValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg)
        {
            return RealSubjectInstance.OutputGetStringValue(aliasArg);
        }

        public int SetSExprValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg, [In][MarshalAs(UnmanagedType.BStr)] string sexpressionArg)
        {
            // The sexpressionArg text is forwarded without parsing, and the int status comes
            // straight back.
            return RealSubjectInstance.SetSExprValue(aliasArg, sexpressionArg);
        }

        [return: MarshalAs(UnmanagedType.BStr)]
        public string InputGetSExprValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg)
        {
            return RealSubjectInstance.InputGetSExprValue(aliasArg);
        }

        [return: MarshalAs(UnmanagedType.Interface)]
        public IMathcadPrimeGetValueResult InputGetValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg)
        {
            // Input and output lookups both wrap their result in the same GetValueResult proxy
            // class.
            IMathcadPrimeGetValueResult migAssistantUtilityObj = RealSubjectInstance.InputGetValue(aliasArg);
            try
            {
                return new GetValueResult(migAssistantUtilityObj);
            }
            catch
            {
            }
            return null;
        }

        [return: MarshalAs(UnmanagedType.Interface)]
        public IMathcadPrimeGetValueResult OutputGetValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg)
        {
            IMathcadPrimeGetValueResult migAssistantUtilityObj = RealSubjectInstance.OutputGetValue(aliasArg);
            try
            {
                return new GetValueResult(migAssistantUtilityObj);
            }
            catch
            {
            }
            return null;
        }

        public int DefaultCalculationTimeout
        {
            // No MarshalAs is needed because an int crosses COM as a 32-bit integer by default;
            // the timeout is forwarded without range checks, so zero or negative values reach the
            // wrapped object unchanged.
            get { return RealSubjectInstance.DefaultCalculationTimeout; }
            set { RealSubjectInstance.DefaultCalculationTimeout = value; }
        }

        public void SaveAndPush([In] SaveOption saveOptionArg)
        {
            // Saves through the wrapped object with the given SaveOption; like Close, it changes
            // nothing in the proxy itself.
            RealSubjectInstance.SaveAndPush(saveOptionArg);
        }
    }
}
