/*
 * Changes the given XDocument in place, since the method returns nothing.
 */
using System.Xml.Linq;

namespace Valbeza.Controls.Core.Serialization
{
    public interface IXDocumentRepairer
    {
        void RepairXDocument(XDocument xDocument);
    }
}
