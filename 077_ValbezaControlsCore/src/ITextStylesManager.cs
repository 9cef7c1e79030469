using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using JetBrains.Annotations;
using Valbeza.Core;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Interface for text styles manager.
    /// </summary>
    public interface ITextStylesManager
    {
        /// <summary>
        /// Gets or sets the styles collection.
        /// </summary>
        /// <value>
        /// The styles collection.
        /// </value>
        ObservableCollection<TextStyleData> StylesCollection { get; set; }

        /// <summary>
        /// Occurs when collection of styles change.
        /// Wrapped as a Delegate type for thread marshalling Do Not Remove.
        /// More info: http://stackoverflow.com/questions/839968/is-there-a-simple-way-to-raise-an-event-from-a-background-thread
        /// </summary>
        event Delegate0 StyleCollectionChanged;

        /// <summary>
        /// Loads the work sheet styles.
        /// </summary>
        /// <param name="textStyles">The text styles.</param>
        void LoadWorkSheetStyles([NotNull] IReadOnlyDictionary<string, ITextStyleObject> textStyles);

        /// <summary>
        /// Creates the and add style.
        /// </summary>
        /// <param name="styleName">Name of the style.</param>
        /// <param name="styleKey">The style key.</param>
        /// <param name="style">The style.</param>
        /// <param name="basedOnKey">The based on key.</param>
        /// <returns>Generated unique ID</returns>
        string CreateAndAddStyle(string styleName, string styleKey, Style style, string basedOnKey);

        /// <summary>
        /// Adds the style.
        /// </summary>
        /// <param name="textStyleData">The text style data.</param>
        /// <param name="location">The location.</param>
        void AddStyle(TextStyleData textStyleData, int location = 0);

        /// <summary>
        /// Gets the text style data by name.
        /// </summary>
        /// <param name="styleName">Name of the style.</param>
        /// <returns></returns>
        TextStyleData GetTextStyleDataByName(string styleName);

        /// <summary>
        /// Gets the text style data by key.
        /// </summary>
        /// <param name="styleKey">The style key.</param>
        /// <returns></returns>
        TextStyleData GetTextStyleDataByKey(string styleKey);

        /// <summary>
        /// Gets the text style data by style.
        /// </summary>
        /// <param name="style">The style.</param>
        /// <returns>Retrieves TextStyleData by matching Style object. Only compares equality of TargetType, Setters.Count and Setters values.</returns>
        TextStyleData GetTextStyleDataByStyle(Style style);

        /// <summary>
        /// Determines whether [is unique text style data name] [the specified style name].
        /// </summary>
        /// <param name="styleName">Name of the style.</param>
        /// <returns>
        ///   <c>true</c> if [is unique text style data name] [the specified style name]; otherwise, <c>false</c>.
        /// </returns>
        bool IsUniqueTextStyleDataName(string styleName);

        /// <summary>
        /// Determines whether [is unique style object] [the specified style].
        /// </summary>
        /// <param name="style">The style.</param>
        /// <returns>
        /// <c>true</c> if [is unique style object] [the specified style]; otherwise, <c>false</c>.
        /// </returns>
        bool IsUniqueStyleObject(Style style);

        /// <summary>
        /// Styles the create request.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <returns>Generated unique ID</returns>
        string StyleCreateRequest(TextFormat arg);

        /// <summary>
        /// Removes the style.
        /// </summary>
        /// <param name="textStyleData">The text style data.</param>
        void RemoveStyle(TextStyleData textStyleData);

        /// <summary>
        /// Updates the name of the text style data.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="key">The key.</param>
        /// <param name="style">The style.</param>
        /// <param name="basedOnKey">The based on key.</param>
        void UpdateTextStyleData(string name, string key, Style style, string basedOnKey);

        /// <summary>
        /// Converts to TextStyleDictionary.
        /// </summary>
        /// <param name="basedOnValues">if set to <c>true</c> [based on values].</param>
        /// <returns></returns>
        Dictionary<string, ITextStyleObject> ToTextStyleDictionary(bool basedOnValues = true);

        /// <summary>
        /// Gets the text style changed handler for the current manager.
        /// </summary>
        TextStyleChangedHandler TextStyleChangedHandler { get; }
    }
}
