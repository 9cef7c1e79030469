using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using Valbeza;
using Valbeza.MathcadPrime.EngNotebook.Automation;

namespace Spirit.AutomationServiceEngNote
{
    /// <summary>
    /// Interface exposed by MathcadPrimeApp.Worksheets.
    /// </summary>
    public class CMathcadPrimeWorksheets : IMathcadPrimeWorksheets
    {
        /// <summary>
        /// Passed unchanged to every worksheet wrapper that Item creates.
        /// </summary>
        private readonly bool _isUiInteractiveModeDisabled;

        /// <summary>
        /// Constructor for the class CMathcadPrimeWorksheets.
        /// </summary>
        /// <param name="isUiInteractiveModeDisabled">Whether the UI interactive mode is disabled.</param>
        public CMathcadPrimeWorksheets(bool isUiInteractiveModeDisabled)
        {
            _isUiInteractiveModeDisabled = isUiInteractiveModeDisabled;
        }

        // Returns the number of worksheets currently open in the application. 
        /// <summary>
        /// Gets the number of worksheets currently open in the application.
        /// </summary>
        /// <returns>Number of worksheets currently open in the application.</returns>
        public int Count
        {
            get
            {
                int retVal = 0;

                try
                {
                    // The count is read inside the delegate so that it runs through InvokeDelegate
                    // at Normal priority, on the UI thread.
                    DelegateFunction0<int> get_Count = DoGetCount;
                    object retObj = MathcadPrimeComServerManager.Instance.InvokeDelegate(get_Count, DispatcherPriority.Normal);
                    if (retObj != null)
                    {
                        // A null result, or any exception from the invoke or this unboxing cast,
                        // leaves the count at 0.
                        retVal = (int)retObj;
                    }
                }
                catch
                {
                    // Do nothing.
                }

                return retVal;
            }
        }

        /// <summary>
        /// Gets the number of worksheets currently open in the application.
        /// </summary>
        /// <returns>Number of worksheets currently open in the application.</returns>
        private static int DoGetCount()
        {
            try
            {
                // A null document list counts as no open worksheets.
                if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList != null)
                {
                    return MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Count;
                }
            }
            catch
            {
                // Do nothing.
            }

            return 0;    
        }

      

 
        /// <summary>
        /// Gets the worksheet at the specified index in the AppWorksheets collection.
        /// </summary>
        /// <param name="indexArg">Index of the worksheet.</param>
        /// <returns>Worksheet with the given index.</returns>
        public IMathcadPrimeWorksheet2 Item(int indexArg)
        {
            try
            {
                // The delegate captures indexArg, so the bounds check and lookup run inside the
                // invoked call.
                DelegateFunction0<IMathcadPrimeWorksheet2> getOpenItemByIndex = delegate {
                                                                              
                                                                              return DoGetOpenItemByIndex(indexArg);
                };

                // If the result is not an IMathcadPrimeWorksheet2, `as` gives null, the same as a
                // failed lookup.
                return MathcadPrimeComServerManager.Instance.InvokeDelegate(getOpenItemByIndex, DispatcherPriority.Normal) as IMathcadPrimeWorksheet2;

            }
            catch
            {
                // Do nothing.
            }

            return null;
        }

        private IMathcadPrimeWorksheet2 DoGetOpenItemByIndex(int index)
        {
            try
            {
                // With 3 open documents, only indexes 0 to 2 are looked up; -1 or 3 return null
                // instead of throwing.
                if (index >= 0 &&
                    MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList != null &&
                    MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Count > index)
                {
                    Valbeza.Controls.Core.IEngineeringDocument pepDoc = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList[index];
                    if (pepDoc != null)
                    {
                        // Each call creates a new wrapper, so two calls with the same index return
                        // different objects.
                        return new CMathcadPrimeWorksheet(pepDoc,_isUiInteractiveModeDisabled);
                    }
                }
            }
            catch
            {
                // Do nothing.
            }

            return null;
        }
    }
}
