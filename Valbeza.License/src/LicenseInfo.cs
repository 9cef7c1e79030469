using System;

namespace Valbeza.License
{
    /// <summary>
    /// What a granted licence says about itself.
    /// </summary>
    public class LicenseInfo
    {
        public DateTime? IssueDate { get; set; }

        public string ProductCode { get; set; }

        public string SalesOrderNumber { get; set; }

        public string CustomerNumber { get; set; }

        public string ServiceContractNumber { get; set; }
    }
}
