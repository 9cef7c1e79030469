namespace Valbeza.Controls.Text
{
  /// <summary>
  /// A text region: rich text with embedded items that stands where it is placed on the worksheet
  /// and keeps its own width, unlike a <see cref="Paragraph"/>, which spans the page. It is saved
  /// as a text region that is not a text block, and read back as one.
  /// </summary>
  public class TextRegion : RichTextWithEmbeddedItem
  {
    public TextRegion()
    {
    }

    /// <summary>
    /// Clones the text region with its content.
    /// </summary>
    public override object Clone()
    {
      var cloned = new TextRegion();
      cloned.CloneContent(this, (Valbeza.Controls.Core.IEngineeringDocument)null);
      return cloned;
    }
  }
}
