namespace Spirit
{
    /// <summary>
    /// Which document tabs the close-tabs command closes, relative to the active one.
    /// </summary>
    public enum CloseTabCommandEnum
    {
        CloseAll,
        CloseOther,
        CloseToTheRight,
        CloseToTheLeft,
        CloseUnchanged
    }
}
