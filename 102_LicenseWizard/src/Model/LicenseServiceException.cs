/*
 * Exception type for license service errors, carrying only a message text.
 */
using System;

namespace LicenseWizard.Model
{
    public class LicenseServiceException : Exception
    {
        public LicenseServiceException(String errorMessage) : base(errorMessage)
        {
        }
    }
}
