using System.Xml.Linq;
using Valbeza.Serialization;
using Valbeza.Xml;
using System.Xml.Schema;

namespace Valbeza.Controls.Core.Serialization
{
	///<summary>
	///See class <see cref="Valbeza.Serialization.XElementSerializable"/> for
	///more information.</summary>
	internal class ResultElementsSerializer : XElementSerializable, IShouldValidate,
											IXDocumentRepairer
	{
		public const string ResultsElemName = "resultsList";

		/// <summary>
		/// Elements go under resultsList in the result namespace.
		/// </summary>
		public ResultElementsSerializer() : base (
			ResultDataSerializer.GetXNameWithResultNameSpace(ResultsElemName), 
			new ResultSerializer()) { }

		///<summary>Defines an XML schema for the XML element this serializer focuses</summary>
		///<returns>A schema of type <see cref="System.Xml.Schema.XmlSchema"/>.</returns>
		public override XmlSchema GetSchema()
		{
			return SchemasManager.Result10.Schema;
		}

		/// <summary>
		/// Output is checked against the result schema on every write, while reads skip validation
		/// and rely on repair instead.
		/// </summary>
		public bool ShouldValidateOnWrite { get { return true; } }

		public bool ShouldValidateOnRead { get { return false; } }

		public void RepairXDocument(XDocument xDocument)
		{
			// Older result documents are brought up to the current form before they are read.
			Result10Repairer.RepairXDocument(xDocument);
		}
	}
}
