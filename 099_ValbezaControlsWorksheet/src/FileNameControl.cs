/*
 * Templated text box whose saved region is a fileName field, with a bare placeholder object as its
 * item and the text and formatting from the shared base helper.
 */
using Valbeza.Serialization;


namespace Valbeza.Controls.Worksheet
{
    public class FileNameControl : TemplatedTextBox, IFileNameControl
    {
        public override object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            return new PersistentData.fieldType
                       {
                           Item = new object(),
                           ItemElementName = PersistentData.ItemChoiceType1.fileName,
                           text =  GetRegionTextPersistentData(s11NProvider)
                       };
        }
    }
}
