/*
 * Presents a matrix state as an output matrix result through explicit
 * IMathcadPrimeOutputMatrixResult members that forward to the error code, matrix and units
 * inherited from AutomationSpiritMatrixResult. An exception from any of them becomes -1 or null,
 * so callers going through the interface never see a throw.
 */
using System;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;

namespace Spirit.AutomationServiceEngNotePlus
{
    // Только с явным интерфейсом
    public class AutomationSpiritOutputMatrixResult : AutomationSpiritMatrixResult, IMathcadPrimeOutputMatrixResult
    {
        public AutomationSpiritOutputMatrixResult(IUnitedMatrixState matrixState)
            : base(matrixState)
        {
        }

        #region IMathcadPrimeOutputMatrixResult Members

        int IMathcadPrimeOutputMatrixResult.ErrorCode
        {
            get
            {
                try
                {
                    return ErrorCode;
                }
                catch { }
                return -1;
            }
        }

        IMathcadPrimeMatrix IMathcadPrimeOutputMatrixResult.MatrixResult
        {
            get
            {
                try
                {
                    // Returns the wrapper made in the base constructor, which is null when the
                    // state was null.
                    return MatrixResult;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        string IMathcadPrimeOutputMatrixResult.Units
        {
            get
            {
                try
                {
                    return Units;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        #endregion
    }
}
