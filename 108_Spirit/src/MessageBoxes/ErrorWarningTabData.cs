/*
 * Holds the content of one tab in the save-and-sync error/warning dialog: general issues, per-item
 * issues, and whether the tab counts as an error, which decides if SaveAndSync is offered.
 */
using System.Collections.Generic;
using Valbeza.Controls.IO;

namespace Spirit.MessageBoxes
{
    public class ErrorWarningTabData
    {
        public ErrorWarningTabData(bool isError, IEnumerable<GeneralIssue> generalIssues, IEnumerable<ItemIssue> itemIssues)
        {
            IsError = isError;
            GeneralIssues = generalIssues;
            ItemIssues = itemIssues;
        }

        public IEnumerable<GeneralIssue> GeneralIssues { get; private set; }
        public IEnumerable<ItemIssue> ItemIssues { get; private set; }
        public bool IsError { get; private set; }
    }
}
