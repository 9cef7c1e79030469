namespace Spirit
{
    /// <summary>
    /// What the unit-system dialog asks the dimension dialog for: change a base unit, change,
    /// insert or remove a derived unit.
    /// </summary>
    public enum DialogAction
    {
        BaseChange,
        DerivedChange,
        DerivedInsert,
        DeriveRemove
    }
}
