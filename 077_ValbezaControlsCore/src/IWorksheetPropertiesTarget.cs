namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Receiver of the changes of the widgets properties.
    /// This is rather alternative approach to the model inspection.
    /// </summary>
    public interface IWorksheetPropertiesTarget
    {
        /// <summary>
        /// Called when property changed in the wekesheet
        /// </summary>
        /// <param name="propertyNames">Property names that have been changed</param>
        /// <param name="oldProperties">Old worksheet under property name</param>
        /// <param name="newProperties">Old worksheet new property name</param>
        void OnWorksheetPropertiesChanged(string[] propertyNames, IWorksheetProperties oldProperties, IWorksheetProperties newProperties);
    }
}
