namespace Valbeza.Controls.Core
{
    /// <summary>
    /// If object implements this interface and during creation is applied 
    /// InCustomInitialization=true then it won't be initialized during creation.
    /// It is important for printing when we want to do attached property manipulations and not create all objects or loose any state.
    /// </summary>
    public interface ISupportCustomInitialization
    {
        /// <summary>
        /// Gets or sets a value indicating whether [in custom initialization].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [in custom initialization]; otherwise, <c>false</c>.
        /// </value>
        bool InCustomInitialization { get; set; }
    }
}
