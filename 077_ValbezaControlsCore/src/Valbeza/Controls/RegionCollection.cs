/*
 * Serializes a list of WPF UIElements by storing the item count under "count" and each item under
 * its index as a string key. The deserialization constructor reads the count back and re-adds the
 * items in index order.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;

namespace Valbeza.Controls
{
    [Serializable()]
    public class RegionCollection : Valbeza.Wpf.SerializableCollection<UIElement>
    {
        public RegionCollection()
        {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            int Count = this.Count;
            info.AddValue("count", Count);
            for (int i = 0; i < this.Count; i++)
                info.AddValue(i.ToString(), this[i]);
        }

        protected RegionCollection(SerializationInfo info, StreamingContext context)
        {
            int count = (int)info.GetValue("count", typeof(int));
            for (int i = 0; i < count; i++)
            {
                // An entry that does not come back as a UIElement is added as null by the as cast,
                // so the item count is still preserved.
                this.Add(info.GetValue(i.ToString(), typeof(UIElement)) as UIElement);
            }
        }
    }
}
