namespace Engine.Command
{
    /// <summary>
    /// The methods for editing trees.
    /// <list type="HTML">
    /// <item>
    ///  <term>EditRegion::AddAfter</term>
    ///  <description>EditRegion::AddAfter</description>
    /// </item>
    /// <item>
    ///  <term>EditRegion::AddAfterAndSet</term>
    ///  <description>EditRegion::AddAfterAndSet</description>
    /// </item>
    /// <item>
    ///  <term>EditRegion::AddBefore</term>
    ///  <description>EditRegion::AddBefore</description>
    /// </item>
    /// <item>
    ///  <term>EditRegion::AddBeforeAndSet</term>
    ///  <description>EditRegion::AddBeforeAndSet</description>
    /// </item>
    /// <item>
    ///  <term>EditRegion::AddChild</term>
    ///  <description>EditRegion::AddChild</description>
    /// </item>
    /// <item>
    ///  <term>EditRegion::AddChildAndSet</term>
    ///  <description>EditRegion::AddChildAndSet</description>
    /// </item>
    /// <item>
    ///  <term>EditRegion::AddRegionBefore</term>
    ///  <description>EditRegion::AddRegionBefore</description>
    /// </item>
    /// <item>
    ///  <term>EditRegion::AddRegionAfter</term>
    ///  <description>EditRegion::AddRegionAfter</description>
    /// </item>
    /// <item>
    ///  <term>EditRegion::Insert</term>
    ///  <description>EditRegion::Insert</description>
    /// </item>
    /// <item>
    ///  <term>EditRegion::Replace</term>
    ///  <description>EditRegion::Replace</description>
    /// </item>
    /// <item>
    ///  <term>EditRegion::SetValue</term>
    ///  <description>EditRegion::SetValue</description>
    /// </item>
    /// </list>
    /// </summary>
    public enum EditingModeName
    {
        /// <summary>
        /// These names mirror the EditRegion operations listed above; Replace is the default.
        /// </summary>
        AddAfter,
        AddAfterAndSet,
        AddBefore,
        AddBeforeAndSet,
        AddChild,
        AddChildAndSet,
        AddRegionBefore,
        AddRegionAfter,
        Insert,
        Replace,
        SetValue
    }
}
