/*
 * Presents a matrix state through explicit IMathcadPrimeOutputMatrixResultAs members that cover
 * only the error code and the matrix. They forward to AutomationSpiritMatrixResult and map
 * exceptions to -1 or null; units stay reachable only through the public base property.
 */
using System;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;

namespace Spirit.AutomationServiceEngNotePlus
{
    public class AutomationSpiritOutputMatrixResultAs : AutomationSpiritMatrixResult, IMathcadPrimeOutputMatrixResultAs
    {
        public AutomationSpiritOutputMatrixResultAs(IUnitedMatrixState matrixState)
            : base(matrixState)
        {
        }

        #region IMathcadPrimeOutputMatrixResultAs Members

        int IMathcadPrimeOutputMatrixResultAs.ErrorCode
        {
            get
            {
                try
                {
                    // Binds to the base's public ErrorCode, not to this explicit member.
                    return ErrorCode;
                }
                catch { }
                return -1;
            }
        }

        IMathcadPrimeMatrix IMathcadPrimeOutputMatrixResultAs.MatrixResult
        {
            get
            {
                try
                {
                    return MatrixResult;
                }
                catch(Exception)
                {
                    return null;
                }
            }
        }
        #endregion
    }
}
