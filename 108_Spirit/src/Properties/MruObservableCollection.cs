/*
 * A named ObservableCollection of MruFileItem, marked so XmlSerializer knows its item type.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Spirit.MruFiles;
namespace Spirit.Properties
{
    [Serializable]
    [XmlInclude(typeof(MruFileItem))]
    public class MruObservableCollection : ObservableCollection<MruFileItem>
    {
    }
}
