// Stand-in for the quality agent, the service that sends the program's usage and crash reports to
// the maker's report server. There is no such server here: a report is gathered but never sent.
using System;

namespace Valbeza.QualityAgentManager
{
    /// <summary>
    /// What a report tells: when it was made and for which installation.
    /// </summary>
    public interface IQualityAgentReportData
    {
        DateTime CreationTime { get; }

        string InstallDirectory { get; }
    }

    public interface IQualityAgentManager
    {
        /// <summary>
        /// Whether reports may be sent at all (the user's opt-out and the licence decide).
        /// </summary>
        bool IsReportSendingEnabled { get; set; }

        void SendReport();

        /// <summary>
        /// Returns whether the report was sent; <paramref name="reportData"/> is the report made.
        /// </summary>
        bool SendReport(out IQualityAgentReportData reportData);
    }

    public class QualityAgentManager : IQualityAgentManager
    {
        private sealed class ReportData : IQualityAgentReportData
        {
            public DateTime CreationTime { get; set; }

            public string InstallDirectory { get; set; }
        }

        private readonly string _installDirectory;

        public QualityAgentManager(string installDirectory)
        {
            _installDirectory = installDirectory;
        }

        public bool IsReportSendingEnabled { get; set; }

        public void SendReport()
        {
            SendReport(out _);
        }

        /// <summary>
        /// Makes the report; with no report server, nothing is sent and false is returned.
        /// </summary>
        public bool SendReport(out IQualityAgentReportData reportData)
        {
            reportData = new ReportData { CreationTime = DateTime.Now, InstallDirectory = _installDirectory };
            return false;
        }
    }
}
