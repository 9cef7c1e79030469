using Valbeza.Controls.Core;

namespace Spirit
{
    /// <summary>
    /// The parameter of <see cref="AppCommands.OpenEngineeringDocument"/> when the document is to
    /// be opened with read-only options (automation's OpenEx); a plain path string opens it with
    /// the defaults.
    /// </summary>
    public class OpenEngineeringDocumentParameter
    {
        public string FilePath { get; set; }

        public DocumentReadonlyOptions ReadonlyOptions { get; set; }
    }
}
