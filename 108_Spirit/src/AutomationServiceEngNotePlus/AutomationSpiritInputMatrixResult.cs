/*
 * Presents a matrix state as an input matrix result, but only through explicit
 * IMathcadPrimeInputMatrixResult members. These forward to the public members inherited from
 * AutomationSpiritMatrixResult and turn any exception into -1 for the error code or null for the
 * matrix and units.
 */
using System;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;

namespace Spirit.AutomationServiceEngNotePlus
{
    // только с явным интерфейсом
    public class AutomationSpiritInputMatrixResult : AutomationSpiritMatrixResult, IMathcadPrimeInputMatrixResult
    {
        public AutomationSpiritInputMatrixResult(IUnitedMatrixState matrixState) : base(matrixState)
        {
        }

        #region IMathcadPrimeInputMatrixResult Members

        int IMathcadPrimeInputMatrixResult.ErrorCode
        {
            get
            {
                try
                {
                    // Unqualified ErrorCode binds to the inherited public property, not to this
                    // explicit member, so the getter does not call itself.
                    return ErrorCode;
                }
                catch { }
                return -1;
            }
        }

        IMathcadPrimeMatrix IMathcadPrimeInputMatrixResult.MatrixResult
        {
            get
            {
                try
                {
                    return MatrixResult;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        string IMathcadPrimeInputMatrixResult.Units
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
