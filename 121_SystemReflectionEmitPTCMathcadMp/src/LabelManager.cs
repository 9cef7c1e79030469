using System.Collections.Generic;
using System.Reflection.Metadata.Ecma335;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
  /// <summary>
  /// Maps Label values to metadata label handles for one compilation.
  /// </summary>
  internal class LabelManager
  {
    int _id;
    Dictionary<Label, LabelHandle> _labels = new Dictionary<Label, LabelHandle>();

    public LabelManager()
    {
      _id = 0;
    }

    /// <summary>
    /// Resets Id counter and clears labels, it should be
    /// called before the start of the mpl string compilations 
    /// to prevent any labels that may pass acros mpl string
    /// through the same code. It could also be used to free
    /// Label handles Dictionary from garbage.
    /// </summary>
    public void Clear()
    {
      // The counter and the map are reset together so numbering restarts from zero.
      _id = 0;
      _labels.Clear();
    }

    public void AddLabelHandle(Label label, LabelHandle labelHandle)
    {
      // Adding the same label twice throws, because Dictionary.Add rejects duplicate keys.
      _labels.Add(label, labelHandle);
    }

    public LabelHandle GetLabelHandle(Label label)
    {
      // Throws KeyNotFoundException if no handle was added for the label.
      return _labels[label];
    }
  }
}
