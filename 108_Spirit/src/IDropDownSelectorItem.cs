namespace Spirit
{
    /// <summary>
    /// An entry of a <see cref="DropDownSelector"/>: the value it stands for, the header the selector
    /// shows when it is chosen, and its checked state.
    /// </summary>
    public interface IDropDownSelectorItem
    {
        object Value { get; }

        object Header { get; }

        bool IsChecked { get; set; }
    }
}
